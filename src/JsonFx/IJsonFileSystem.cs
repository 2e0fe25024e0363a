namespace JsonFx.Json
{
	/// <summary>
	/// Storage behind JsonFileSystem: contexts (saved records) by key, and data files by path.
	/// </summary>
	public interface IJsonFileSystem
	{
		string LoadContext(string key);
		void SaveContext(string key, string content);
		string Read(string path);
		void Write(string path, string content);
	}
}
