using System;
using System.IO;
using JsonFx.Json;
using Xunit;

public class DataTests
{
	static Data.Root Root { get { return DataContainer<Data.Root>.Data; } }

	public DataTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(TestGame.Repo, "Assets"));
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", Directory.CreateTempSubdirectory().FullName);
		UnityEngine.EngineHost.Reset();
		DataContainer<Data.Root>.SetPostfix("MASTER");
		DataContainer<Data.Root>.Reload();
	}

	[Fact]
	public void MasterLoadsPackagesInOrderAndNumbersLevels()
	{
		Director.InitLevelNumber();
		Assert.Equal(new[] { "episode1", "episode2" }, Array.ConvertAll(Root.packages, p => p.name));
		Assert.Equal(new[] { 10, 20 }, Array.ConvertAll(Root.packages, p => p.levels.Length));
		Assert.Equal(1, Root.packages[1].index);
		Assert.Equal(new[] { 10, 11 }, new[] { Root.packages[1].levels[0].levelNumber, Root.packages[1].levels[1].levelNumber });
		Assert.Equal(19, Root.packages[1].levels[19].num);
		Assert.True(Root.packages[0].levels[0].record.locked);
	}

	[Fact]
	public void SavedLevelRecordIsThereAfterReload()
	{
		Data.Level level = Root.packages[1].levels[3];
		level.record.isClear = true;
		level.record.starCount = 3;
		level.SaveContext();
		DataContainer<Data.Root>.Reload();
		Assert.NotSame(level, Root.packages[1].levels[3]);
		Assert.True(Root.packages[1].levels[3].record.isClear);
		Assert.Equal(3, Root.StarCount());
		Assert.Equal(1, Root.PerfectStarCount());
	}

	[Fact]
	public void LevelFileRoundTripEqualsOriginalWithoutRecord()
	{
		Data.Level level = Root.packages[0].levels[9];
		level.record.isClear = true;
		string cwd = Directory.GetCurrentDirectory(), tmp = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(tmp, "Assets/Data/text/MASTER/split/episode1"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(tmp, "Assets"));
		Directory.SetCurrentDirectory(tmp);
		try {
			LevelFileManager.Save("episode1", 0, level, "update");
			Data.Level back = LevelFileManager.Load("episode1", 0);
			Assert.Equal(JsonWriter.Serialize(level), JsonWriter.Serialize(back));
			Assert.False(back.record.isClear);
			Assert.DoesNotContain("record", File.ReadAllText("Assets/Data/text/MASTER/split/episode1/0.txt"));
		} finally {
			Directory.SetCurrentDirectory(cwd);
		}
	}

	[Fact]
	public void SwitchingPostfixReloadsThatDataSet()
	{
		int masterMoves = Root.packages[0].levels[0].clearCondition.moveCount;
		DataContainer<Data.Root>.SetPostfix("A");
		DataContainer<Data.Root>.Reload();
		Assert.Equal("A", DataContainer<Data.Root>.GetPostfix());
		Assert.Equal(masterMoves + 5, Root.packages[0].levels[0].clearCondition.moveCount);
	}
}
