using System.Collections.Generic;

/// <summary>
/// Loads or saves every context of the data (user data, options, tutorial, achievements,
/// packages, levels) through the JsonFileSystem in use.
/// </summary>
public static class ContextPoolAdapter
{
	public static void LoadAllContext() { foreach (Data.IContext c in All()) c.LoadContext(); }

	public static void SaveAllContext() { foreach (Data.IContext c in All()) c.SaveContext(); }

	static IEnumerable<Data.IContext> All()
	{
		Data.Root root = DataContainer<Data.Root>.Data;
		yield return root.userdata;
		yield return root.options;
		yield return root.tutorialdata;
		foreach (Data.Achievement a in root.achievements) yield return a;
		foreach (Data.Package p in root.packages) {
			yield return p;
			foreach (Data.Level l in p.levels) yield return l;
		}
	}
}
