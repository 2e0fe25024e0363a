namespace JsonFx.Json
{
	/// <summary>
	/// The storage in use; until one is set, the local one (ResourceFileSystem: PlayerPrefs and the
	/// data files) serves. Read lets FileNotFoundException escape to the callers that catch it.
	/// </summary>
	public static class JsonFileSystem
	{
		static IJsonFileSystem fileSystem;
		static IJsonFileSystem local = new ResourceFileSystem();

		static IJsonFileSystem Current { get { return fileSystem ?? local; } }

		public static bool HasVaileFileSystem() { return fileSystem != null; }

		public static void SetFileSystem(IJsonFileSystem fs) { fileSystem = fs; }

		public static string Read(string path) { return Current.Read(path); }

		public static string LoadContext(string key) { return Current.LoadContext(key); }

		public static void SaveContext(string key, string content) { Current.SaveContext(key, content); }
	}
}
