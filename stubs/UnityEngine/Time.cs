// Stand-in for the Unity engine's Time, Screen and Input: fixed frames of 1/60 s; screen 720 x 1280;
// mouse, touches and keys set by the host (EngineHost.Press/Move/Release/Key...).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 60f;
		static double s_time, s_unscaled, s_real;
		internal static void Reset()
		{
			s_time = s_unscaled = s_real = 0; frameCount = 0; timeScale = 1f; maximumDeltaTime = 1f / 3f; fixedDeltaTime = 0.02f;
			deltaTime = Step; unscaledDeltaTime = Step;
		}
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Step;
			deltaTime = Mathf.Min(Step, maximumDeltaTime) * timeScale;
			s_time += deltaTime; s_unscaled += Step; s_real += Step;
		}
		public static float deltaTime { get; private set; } = Step;
		public static float unscaledDeltaTime { get; private set; } = Step;
		public static float time => (float)s_time;
		public static float realtimeSinceStartup => (float)s_real;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		public static int width { get; internal set; } = 720;
		public static int height { get; internal set; } = 1280;
		public static float dpi { get; internal set; } = 320f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		internal static void Reset() { width = 720; height = 1280; dpi = 320f; orientation = ScreenOrientation.Portrait; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
		PageUp = 280, PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}

	public static class Input
	{
		// Host events queue; each frame applies them in order, at most one press/release per device.
		internal static readonly List<(int kind, Vector2 pos, KeyCode key)> s_queue = new List<(int, Vector2, KeyCode)>();
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static bool s_pressed;
		static Vector2 s_pos, s_prevPos;
		static Touch[] s_touches = new Touch[0];

		internal static void Reset()
		{
			lock (s_queue) s_queue.Clear();
			s_keys.Clear(); s_down.Clear(); s_up.Clear(); s_pressed = false; s_pos = s_prevPos = Vector2.zero; s_touches = new Touch[0];
			multiTouchEnabled = true;
		}
		internal static void Enqueue(int kind, Vector2 pos, KeyCode key) { lock (s_queue) s_queue.Add((kind, pos, key)); }

		// Called once per frame before scripts run. kind: 0 press, 1 move, 2 release, 3 key down, 4 key up.
		internal static void Update()
		{
			s_down.Clear(); s_up.Clear();
			bool wasPressed = s_pressed, pointerChanged = false;
			s_prevPos = s_pos;
			lock (s_queue)
			{
				int n = 0;
				foreach (var e in s_queue)
				{
					if (e.kind <= 2 && pointerChanged) break;
					if (e.kind >= 3 && (s_down.Contains(e.key) || s_up.Contains(e.key))) break;
					switch (e.kind)
					{
						case 0: if (!s_pressed) { s_pressed = true; pointerChanged = true; s_down.Add(KeyCode.Mouse0); s_keys.Add(KeyCode.Mouse0); } s_pos = e.pos; s_prevPos = e.pos; break;
						case 1: s_pos = e.pos; break;
						case 2: s_pos = e.pos; if (s_pressed) { s_pressed = false; pointerChanged = true; s_up.Add(KeyCode.Mouse0); s_keys.Remove(KeyCode.Mouse0); } break;
						case 3: if (s_keys.Add(e.key)) s_down.Add(e.key); break;
						case 4: if (s_keys.Remove(e.key)) s_up.Add(e.key); break;
					}
					n++;
				}
				s_queue.RemoveRange(0, n);
			}
			if (s_pressed || s_up.Contains(KeyCode.Mouse0))
			{
				var phase = s_down.Contains(KeyCode.Mouse0) ? TouchPhase.Began : s_up.Contains(KeyCode.Mouse0) ? TouchPhase.Ended
					: s_pos != s_prevPos ? TouchPhase.Moved : TouchPhase.Stationary;
				s_touches = new[] { new Touch { fingerId = 0, position = s_pos, rawPosition = s_pos, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : s_pos - s_prevPos, deltaTime = Time.deltaTime, tapCount = 1, phase = phase } };
			}
			else s_touches = new Touch[0];
		}

		public static Vector3 mousePosition => new Vector3(s_pos.x, s_pos.y, 0f);
		public static bool GetMouseButton(int button) => button == 0 && s_pressed;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_down.Contains(KeyCode.Mouse0);
		public static bool GetMouseButtonUp(int button) => button == 0 && s_up.Contains(KeyCode.Mouse0);
		public static Touch GetTouch(int index) => s_touches[index];
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetKey(KeyCode key) => s_keys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
		public static bool GetKeyUp(string name) => GetKeyUp(KeyOf(name));
		// Unity's key names: "a", "1", "escape", "space", "return", "up", "left shift", "mouse 0", ...
		static KeyCode KeyOf(string name)
		{
			name = name.ToLowerInvariant();
			if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
			switch (name)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
				case "mouse 0": return KeyCode.Mouse0;
				case "mouse 1": return KeyCode.Mouse1;
			}
			var n = name.Replace(" ", "");
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (k.ToString().ToLowerInvariant() == n) return k;
			throw new ArgumentException($"Input Key named: {name} is unknown");
		}
	}
}
