/// <summary>
/// Holds the one loaded T of the current data set (postfix: the folder under Data/text, "MASTER"
/// by default). Data loads on first use, so the postfix must be set before; Reload points the
/// file reads (ResourceFileSystem.subPath) at the set's folder and loads it again.
/// </summary>
public class DataContainer<T> where T : DataContainer<T>, new()
{
	static T data;
	static string postfix = "MASTER";

	public static T Data { get { if (data == null) Reload(); return data; } }

	public static string GetPostfix() { return postfix; }

	public static void SetPostfix(string name) { postfix = name ?? ""; }

	public static void Reload()
	{
		ResourceFileSystem.subPath = postfix;
		data = new T();
		data.Load();
	}

	protected virtual void Load() {}
}
