// Stand-in for the Unity engine's UnityEngine.SceneManagement: SceneManager and Scene. A scene is
// loaded by running the builder the host registered under its name (EngineHost.RegisterScene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		SceneManager.Data D { get { var h = m_Handle; return SceneManager.s_scenes.FirstOrDefault(s => s.handle == h); } }
		public int handle => m_Handle;
		public string name => D?.name;
		public string path => D == null ? null : "Assets/Scenes/" + D.name + ".unity";
		public bool isLoaded => D != null && D.loaded;
		public bool IsValid() => D != null;
		public override bool Equals(object o) => o is Scene s && s.m_Handle == m_Handle;
		public override int GetHashCode() => m_Handle;
	}

	public static class SceneManager
	{
		internal class Data { public int handle; public string name; public bool loaded = true; }
		internal static readonly List<Data> s_scenes = new List<Data>();
		internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		internal static readonly List<string> s_order = new List<string>();
		internal static int s_active, s_building, s_nextHandle = 1;
		internal const int ddolHandle = -1;
		internal static double s_loadTime;
		// Objects created now belong to the scene being built, else to the active scene.
		internal static int TargetHandle => s_building != 0 ? s_building : s_active;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		static SceneManager() { Reset(); }
		internal static void Reset()
		{
			s_scenes.Clear(); s_building = 0;
			s_scenes.Add(new Data { handle = s_nextHandle, name = "" });
			s_active = s_nextHandle++;
			s_loadTime = 0;
		}

		public static Scene GetActiveScene() => new Scene(s_active);
		public static Scene GetSceneByName(string name) => new Scene(s_scenes.LastOrDefault(s => s.loaded && s.name == name)?.handle ?? 0);
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.IsValid() || !scene.isLoaded) return false;
			var old = s_active; s_active = scene.handle;
			if (old != s_active) activeSceneChanged?.Invoke(new Scene(old), scene);
			return true;
		}

		// Unity loads the scene in the next frame.
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.Post(() => LoadNow(sceneName, mode));
		// The build index is the order the host registered the scenes in.
		public static void LoadScene(int sceneBuildIndex) => LoadScene(s_order[sceneBuildIndex]);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			void Step()
			{
				if (!op.allowSceneActivation) { op.m_progress = 0.9f; EngineHost.Post(Step); return; }
				LoadNow(sceneName, mode);
				op.Finish();
			}
			EngineHost.Post(Step);
			return op;
		}

		internal static void LoadNow(string name, LoadSceneMode mode)
		{
			if (!s_builders.TryGetValue(name, out var build))
			{
				Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in World.objects.ToArray())
					if (go.m_transform.m_parent == null && !go.m_ddol && !go.m_destroyed) World.DestroyNow(go);
				foreach (var s in s_scenes.ToArray()) if (s.handle != ddolHandle) { s_scenes.Remove(s); sceneUnloaded?.Invoke(new Scene(s.handle)); }
			}
			var d = new Data { handle = s_nextHandle++, name = name };
			s_scenes.Add(d);
			if (mode == LoadSceneMode.Single) { s_active = d.handle; s_loadTime = Time.time; }
			int prev = s_building; s_building = d.handle;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_building = prev; }
			sceneLoaded?.Invoke(new Scene(d.handle), mode);
		}

		public static bool UnloadScene(string sceneName) { var s = GetSceneByName(sceneName); if (!s.IsValid()) return false; UnloadNow(s.handle); return true; }
		static void UnloadNow(int handle)
		{
			foreach (var go in World.objects.ToArray())
				if (go.m_scene == handle && go.m_transform.m_parent == null && !go.m_destroyed) World.DestroyNow(go);
			s_scenes.RemoveAll(s => s.handle == handle);
			if (s_active == handle) s_active = s_scenes.FirstOrDefault(s => s.loaded)?.handle ?? 0;
			sceneUnloaded?.Invoke(new Scene(handle));
		}
	}
}
