// The host side of the engine stand-in (what the Unity player does around the scripts): resets the
// world, registers scene builders and prefabs, loads scenes, runs frames, feeds input, pauses and quits.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();
		static readonly List<Action> s_posted = new List<Action>();
		static GameObject s_mouseTarget;

		public static bool QuitRequested { get; set; }
		// Exceptions scripts threw (Unity logs them and goes on); tests may check it is empty.
		public static List<Exception> Exceptions { get; } = new List<Exception>();

		// Destroys every object (DontDestroyOnLoad ones too), clears time, input, coroutines and posted
		// actions, and reloads PlayerPrefs from disk. Registered scenes and prefabs stay.
		public static void Reset()
		{
			foreach (var go in World.objects.ToArray())
				if (!go.m_destroyed && go.m_transform.m_parent == null) World.DestroyNow(go);
			World.objects.Clear(); World.behaviours.Clear(); World.coroutines.Clear(); World.invokes.Clear();
			World.pendingDestroys.Clear(); World.placeholders.Clear(); World.inFrame = false; World.phase = 0;
			lock (s_posted) s_posted.Clear();
			Time.Reset(); Input.Reset(); Screen.Reset(); SceneManager.Reset();
			PlayerPrefs.Reload();
			QuitRequested = false; s_mouseTarget = null;
			Exceptions.Clear();
		}

		public static void RegisterScene(string name, Action build)
		{
			SceneManager.s_builders[name] = build;
			if (!SceneManager.s_order.Contains(name)) SceneManager.s_order.Add(name);
		}
		public static void RegisterPrefab(string name, GameObject prefab) => s_prefabs[name] = prefab;
		// Any other asset Resources.Load should find under a path.
		public static void RegisterAsset(string path, Object asset) => s_prefabs[path] = asset;
		// A template object outside every scene (no lifecycle, not found by Find), registered under name.
		public static GameObject MakePrefab(string name)
		{
			var go = new GameObject(name, false);
			RegisterPrefab(name, go);
			return go;
		}

		public static void LoadScene(string name) => SceneManager.LoadNow(name, LoadSceneMode.Single);

		// Thread-safe: runs on the main thread at the start of the next frame.
		public static void Post(Action a) { lock (s_posted) s_posted.Add(a); }

		public static void Press(Vector2 screenPos) => Input.Enqueue(0, screenPos, KeyCode.None);
		public static void Move(Vector2 screenPos) => Input.Enqueue(1, screenPos, KeyCode.None);
		public static void Release(Vector2 screenPos) => Input.Enqueue(2, screenPos, KeyCode.None);
		public static void Click(Vector2 screenPos) { Press(screenPos); Release(screenPos); }
		public static void KeyDown(KeyCode key) => Input.Enqueue(3, Vector2.zero, key);
		public static void KeyUp(KeyCode key) => Input.Enqueue(4, Vector2.zero, key);
		public static void Key(KeyCode key) { KeyDown(key); KeyUp(key); }

		public static void Quit()
		{
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
		static void Broadcast(string message, object arg)
		{
			foreach (var mb in World.behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_go.activeInHierarchy) World.Call(mb, message, arg, arg != null);
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static bool RunUntil(Func<bool> cond, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (cond()) return true; Frame(); }
			return cond();
		}

		// One frame of 1/60 s: posted actions, input, Start, Update, invokes and coroutines, LateUpdate,
		// OnGUI, end-of-frame coroutines, then deferred Destroy.
		public static void Frame()
		{
			World.inFrame = true; World.phase = 0;
			try
			{
				Time.Advance();
				Action[] posted;
				lock (s_posted) { posted = s_posted.ToArray(); s_posted.Clear(); }
				foreach (var a in posted)
					try { a(); } catch (Exception e) { Debug.LogException(e); }
				Input.Update();
				MouseEvents();
				for (int pass = 0; pass < 10; pass++)
				{
					var starting = World.behaviours.Where(b => b.m_running && !b.m_started).ToArray();
					if (starting.Length == 0) break;
					foreach (var mb in starting)
						if (mb.m_running && !mb.m_started) { mb.m_started = true; World.Call(mb, "Start"); }
				}
				Each("Update");
				foreach (var inv in World.invokes.ToArray())
				{
					if (Time.time < inv.due || !World.invokes.Remove(inv) || inv.mb.m_destroyed) continue;
					if (inv.rate >= 0f) World.invokes.Add((inv.mb, inv.method, inv.due + Mathf.Max(inv.rate, Time.Step), inv.rate));
					if (!World.Call(inv.mb, inv.method)) Debug.LogError($"Trying to Invoke method: {inv.mb.GetType().Name}.{inv.method} couldn't be called.");
				}
				foreach (var co in World.coroutines.ToArray()) if (co.Ready(false)) co.Run();
				Each("LateUpdate");
				Each("OnGUI");
				World.phase = 1;
				foreach (var co in World.coroutines.ToArray()) if (co.Ready(true)) co.Run();
				var due = World.pendingDestroys.Where(d => d.due <= Time.time).ToList();
				World.pendingDestroys.RemoveAll(d => d.due <= Time.time);
				foreach (var d in due) World.DestroyNow(d.obj);
			}
			finally { World.inFrame = false; World.phase = 0; }
		}
		static void Each(string message)
		{
			foreach (var mb in World.behaviours.ToArray())
				if (mb.m_running && mb.m_started && !mb.m_destroyed && World.FindMethod(mb.GetType(), message, 0) != null)
					World.Call(mb, message);
		}
		// OnMouseDown / OnMouseUp to the collider under the pointer, through the cameras by depth.
		static void MouseEvents()
		{
			if (Input.GetMouseButtonDown(0))
			{
				s_mouseTarget = null;
				foreach (var cam in Camera.allCameras.OrderByDescending(c => c.depth))
					if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, cam.farClipPlane, cam.cullingMask))
					{
						s_mouseTarget = hit.collider.gameObject;
						s_mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
						break;
					}
			}
			if (Input.GetMouseButtonUp(0) && s_mouseTarget != null)
			{
				var t = s_mouseTarget; s_mouseTarget = null;
				t.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
