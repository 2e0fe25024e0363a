// Stand-in for Unity's Animator, ParticleSystem, SpriteRenderer, TextMesh and AudioSource. Nothing is
// drawn or heard: state is kept, and particle and sound playback run on game time so that
// isPlaying/IsAlive end when Unity's would.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		string state;

		/// <summary>Starts the named state; layer -1 means the first layer holding it, a negative time means from the current point.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = stateName;
		}
	}

	/// <summary>
	/// A one-shot emitter: it plays for duration seconds and its last particles live one lifetime
	/// (1 s) more. A never-played system is not alive.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		const float Lifetime = 1f;
		float startTime = float.NegativeInfinity, stopTime = float.NegativeInfinity;
		bool playing;

		public float duration { get { return 1f; } }
		public Color startColor { get; set; } = Color.white;

		public void Play()
		{
			if (playing && Time.time - startTime < duration) return;
			playing = true;
			startTime = Time.time;
		}

		public void Stop()
		{
			if (!playing) return;
			stopTime = Mathf.Min(Time.time, startTime + duration);
			playing = false;
		}

		public bool IsAlive()
		{
			return Time.time < (playing ? startTime + duration : stopTime) + Lifetime;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Color color { get; set; } = Color.white;
	}

	/// <summary>Plays its clip for the clip's length (forever when looping).</summary>
	public sealed class AudioSource : Behaviour
	{
		float startTime = float.NegativeInfinity;
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return playing && (loop || (clip != null && Time.time - startTime < clip.length)); }
		}

		public void Play() { playing = clip != null; startTime = Time.time; }

		public void PlayOneShot(AudioClip clip) { }

		public void Stop() { playing = false; }
	}
}
