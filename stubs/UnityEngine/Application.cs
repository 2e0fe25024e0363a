// Stand-in for the Unity engine's Application, SystemInfo, PlayerPrefs and Debug. Paths come from the
// settings GAME_DATA_PATH / GAME_PERSISTENT_PATH; PlayerPrefs live in <persistentDataPath>/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		static string Setting(string name, string def) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? def : v; }
		public static string dataPath => Path.GetFullPath(Setting("GAME_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), "Assets")));
		public static string persistentDataPath
		{
			get { var p = Path.GetFullPath(Setting("GAME_PERSISTENT_PATH", Path.Combine(Directory.GetCurrentDirectory(), "PersistentData"))); Directory.CreateDirectory(p); return p; }
		}
		// The setting GAME_HTTP_BASE: the scheme and host[:port] every HTTP request of the stand-ins goes to.
		internal static string httpBase => Setting("GAME_HTTP_BASE", "http://127.0.0.1:8080").TrimEnd('/');
		// An Android device: the code takes its device paths (Escape handling, logs) on Android.
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version => "1.0.0";
		public static string identifier => "com.example.bubbleshooter";
		public static string companyName => "DefaultCompany";
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
		public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string msg, LogType type) => logMessageReceived?.Invoke(msg, "", type);
	}

	public static class SystemInfo
	{
		public static string deviceModel => "Headless Device";
		public static string deviceName => "headless";
		public static string operatingSystem => "Android OS 8.0.0 / API-26";
		public static string graphicsDeviceName => "Null Device";
		public static int systemMemorySize => 4096;
	}

	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, float> floats = new Dictionary<string, float>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
		static Store s_store;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Store S
		{
			get
			{
				if (s_store != null) return s_store;
				try { s_store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : null; }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable file: " + e.Message); }
				return s_store ??= new Store();
			}
		}
		internal static void Reload() { s_store = null; }
		static void Clear(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
		public static void SetInt(string key, int value) { Clear(key); S.ints[key] = value; }
		public static void SetFloat(string key, float value) { Clear(key); S.floats[key] = value; }
		public static void SetString(string key, string value) { Clear(key); S.strings[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
		public static void DeleteKey(string key) => Clear(key);
		public static void Save()
		{
			if (s_store == null) return;
			var tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, JsonConvert.SerializeObject(s_store, Formatting.Indented));
			File.Move(tmp, FilePath, true);
		}
	}

	public static class Debug
	{
		static void Write(string level, object message, LogType type)
		{
			var s = message?.ToString() ?? "Null";
			Console.Error.WriteLine("[Unity" + level + "] " + s);
			Application.RaiseLog(s, type);
		}
		public static void Log(object message) => Write("", message, LogType.Log);
		public static void LogWarning(object message) => Write(" warning", message, LogType.Warning);
		public static void LogError(object message) => Write(" error", message, LogType.Error);
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context)
		{
			if (EngineHost.Exceptions.Count < 1000) EngineHost.Exceptions.Add(exception);
			Write(" exception", exception, LogType.Exception);
		}
		public static void Assert(bool condition) { if (!condition) Write(" assert", "Assertion failed", LogType.Assert); }
		public static void Assert(bool condition, object message) { if (!condition) Write(" assert", message, LogType.Assert); }
	}
}
