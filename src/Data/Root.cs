using UnityEngine;
using PriveLio;
using static PriveLio.Context;
using PriveLio.Diagnostics;

namespace Data {
	/// <summary>
	/// Typed root container, declared only through its DataContainer base.
	/// </summary>
	public class Root : DataContainer<Data.Root>  {
		public Package[] packages;
		public Package currentPackage;
		public Level currentLevel;
		public UserData userdata = new UserData();
		public OptionData options = new OptionData();
		public TutorialData tutorialdata = new TutorialData();
		public Achievement[] achievements;

		/// <summary>
		/// The data set's package list ("packages") and each package's levels ("NAME_package")
		/// come through the JsonFileSystem; the achievements table from Resources; then every
		/// context loads its record.
		/// </summary>
		protected override void Load()
		{
			packages = JsonFx.Json.JsonReader.Deserialize<Package[]>(JsonFx.Json.JsonFileSystem.Read("packages"));
			foreach (Package package in packages) {
				package.levels = JsonFx.Json.JsonReader.Deserialize<Level[]>(JsonFx.Json.JsonFileSystem.Read(package.name + "_package"));
				foreach (Level level in package.levels)
					level.package = package.name;
			}
			achievements = JsonFx.Json.JsonReader.Deserialize<Achievement[]>(UnityEngine.Resources.Load<TextAsset>("achievements").text);
			ContextPoolAdapter.LoadAllContext();
		}

		public int StarCount()
		{
			int count = 0;
			foreach (Package package in packages)
				foreach (Level level in package.levels)
					count += level.record.starCount;
			return count;
		}

		/// <summary>
		/// The number of levels cleared with three stars.
		/// </summary>
		public int PerfectStarCount()
		{
			int count = 0;
			foreach (Package package in packages)
				foreach (Level level in package.levels)
					if (level.record.starCount >= 3) count++;
			return count;
		}
	}
}
