using JsonFx.Json;

namespace Data
{
	public class PackageRecord
	{
		public bool locked = true;
		public bool isClear;
	}

	/// <summary>
	/// An episode: its entry in the data set's package list, and its levels from
	/// "&lt;name&gt;_package". index is its place in the list, set at run time.
	/// </summary>
	public class Package : ContextBase<PackageRecord>
	{
		public string name;
		public string theme;
		public int unLockStarCount;
		public int unLockCoinCount;
		public int boxState;

		public Level[] levels;
		[JsonIgnore]
		public int index;

		protected override string Key { get { return "package_" + name; } }
	}
}
