// Stand-in for Unity's UnityEngine.Video.VideoPlayer. Nothing is decoded or drawn: Play prepares the
// player at once (prepareCompleted, started) and the video then runs for a fixed length of game
// time, after which loopPointReached is raised and playback stops (or restarts when looping).
namespace UnityEngine.Video
{
	public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
	public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

	public sealed class VideoPlayer : MonoBehaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		/// <summary>Play length, in seconds, of every video here.</summary>
		const double Length = 3.0;

		public VideoRenderMode renderMode { get; set; }
		public VideoAudioOutputMode audioOutputMode { get; set; }
		public Renderer targetMaterialRenderer { get; set; }
		public string url { get { return m_Url; } set { m_Url = value; isPrepared = false; isPlaying = false; time = 0; } }
		public bool isLooping { get; set; }
		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public double time { get; set; }
		public double length { get { return Length; } }

		public event EventHandler prepareCompleted;
		public event EventHandler started;
		public event EventHandler loopPointReached;

		string m_Url;

		public void Prepare()
		{
			if (isPrepared) return;
			isPrepared = true;
			if (prepareCompleted != null) prepareCompleted(this);
		}

		public void Play()
		{
			Prepare();
			if (isPlaying) return;
			isPlaying = true;
			if (started != null) started(this);
		}

		void Update()
		{
			if (!isPlaying) return;
			time += Time.deltaTime;
			if (time < Length) return;
			time = 0;
			if (!isLooping) isPlaying = false;
			if (loopPointReached != null) loopPointReached(this);
		}
	}
}
