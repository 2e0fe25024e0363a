using JsonFx.Json;

namespace Data
{
	public interface IContext
	{
		void LoadContext();
		void SaveContext();
	}

	/// <summary>
	/// A part of the data whose record (the player's state for it) is kept in the JsonFileSystem
	/// under Key. Nothing stored yet ("" locally, null from Playtomic) gives a fresh record.
	/// </summary>
	public abstract class ContextBase<R> : IContext where R : new()
	{
		[JsonIgnore]
		public R record = new R();

		protected abstract string Key { get; }

		public void LoadContext()
		{
			string content = JsonFileSystem.LoadContext(Key);
			record = string.IsNullOrEmpty(content) ? new R() : JsonReader.Deserialize<R>(content);
		}

		public void SaveContext()
		{
			JsonFileSystem.SaveContext(Key, JsonWriter.Serialize(record));
		}
	}
}
