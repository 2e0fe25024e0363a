using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Xunit;

// The level editor on a copy of the data (working directory and GAME_DATA_PATH in a temp folder).
public class EditorTests : IDisposable
{
	static readonly string Repo = TestGame.Repo;
	readonly string cwd = Directory.GetCurrentDirectory();
	readonly List<string> logs = new List<string>();
	readonly string tmp = Directory.CreateTempSubdirectory().FullName;
	EditSceneHandler editor;

	public EditorTests()
	{
		foreach (string f in Directory.GetFiles(Path.Combine(Repo, "Assets"), "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(tmp, Path.GetRelativePath(Repo, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		Directory.SetCurrentDirectory(tmp);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(tmp, "Assets"));
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", Directory.CreateTempSubdirectory().FullName);
		EngineHost.Reset();
		DataContainer<Data.Root>.SetPostfix("MASTER");
		DataContainer<Data.Root>.Reload();
		Application.logMessageReceived += OnLog;
	}

	void OnLog(string msg, string trace, LogType type) => logs.Add(msg);

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Directory.SetCurrentDirectory(cwd);
	}

	// The EditScene entry as the start builds it, entered on a package and a 1-based level.
	EditLevelConditions Open(string package, int level)
	{
		GameStart.RegisterAll();
		editor = GameStart.BuildEntry(new GameObject("GameScene"), "EditScene", 0f, 1).GetComponent<EditSceneHandler>();
		editor.conditions.packageName = package;
		editor.conditions.levelIndex = level;
		editor.OnEnterScene(null);
		return editor.conditions;
	}

	// The start's game booted to MainScene, then its EditScene entered as Scene.ChangeTo does.
	EditLevelConditions Enter(string package, int level)
	{
		TestGame.BootToMain(); // drops every static callback: the log too
		Application.logMessageReceived += OnLog;
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(tmp, "Assets"));
		editor = GameObject.Find("GameScene").transform.Find("EditScene").GetComponent<EditSceneHandler>();
		editor.conditions.packageName = package;
		editor.conditions.levelIndex = level;
		Scene.ChangeTo("EditScene");
		TestGame.Until(() => TestGame.Active("EditScene") && !TestGame.Active("MainScene"), "EditScene not entered");
		return editor.conditions;
	}

	Vector2 Cell(int x, int y) => editor.editCtrl.viewCamera.WorldToScreenPoint(editor.editCtrl.board.transform.TransformPoint(Coordinate.PuzzleToWorld(x, y)));

	// The designer's lines on the program's standard input, as the start hands them on.
	const string C = "GameScene/EditScene/conditions:EditLevelConditions";
	static void Line(string line) => HostInput.Line(line);

	void Mouse(int button, int x, int y)
	{
		Vector2 p = Cell(x, y);
		Line(FormattableString.Invariant($"mouse {button} {p.x} {p.y}"));
		EngineHost.RunFrames(2);
	}

	void Paint(string brush, int x, int y)
	{
		editor.SendMessage(brush);
		Mouse(0, x, y);
	}

	static string Bubbles(Data.Level level) => JsonWriter.Serialize(level.bubbles);
	static Data.Level Level(string package, int i) => LevelFileManager.Load(package, i);
	int BoardCount() => editor.editCtrl.board.GetComponentsInChildren<BubbleHandler>().Length;

	[Fact]
	public void OpensPackageFromSplitFilesAndDrawsTheLevel()
	{
		LevelFileManager.SplitPackage2Level("episode2");
		var conditions = Open("episode2", 3);
		Data.Level level = Level("episode2", 2);
		Assert.Equal(20, conditions.levelLength);
		Assert.Equal("DataSet : MASTER", editor.dataSet.text);
		Assert.Equal(level.bubbles.Length, BoardCount());
		Assert.Equal(level.clearCondition.moveCount, conditions.move);
	}

	[Fact]
	public void PaintStackAndWolfOnANewPackageThenSaveLoadsBack()
	{
		var conditions = Open("episode9", 1);
		Paint("OnClickGreen", 5, 0);
		Paint("OnClickRed", 5, 0);
		Paint("OnClickWolf", 5, 3);
		Line($"call {C} SaveLevel 0");
		Data.Level saved = Level("episode9", 0);
		Assert.Equal(1, conditions.levelLength);
		Assert.Equal(10, saved.bubbles.Single(b => b.x == 5 && b.y == 0).c);
		Assert.Equal(1100, saved.bubbles.Single(b => b.x == 5 && b.y == 3).t);
		Assert.Equal(6, saved.bubbles.Count(b => b.t == 1101));
		Assert.Equal(Bubbles(saved), JsonWriter.Serialize(editor.editCtrl.GetBubbles()));
	}

	[Fact]
	public void RightButtonErasesWolfWithRingAndScrollsPastTheLastRow()
	{
		Open("episode9", 1);
		editor.SendMessage("OnClickClear");
		Paint("OnClickWolf", 5, 3);
		Mouse(1, 5, 3);
		Assert.Equal(0, BoardCount());
		EngineHost.KeyDown(KeyCode.DownArrow);
		EngineHost.RunFrames(70);
		Assert.True(editor.editCtrl.board.transform.localPosition.y > 60f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LeftButtonHeldWithNoTouchPaintsWhereTheMouseIs()
	{
		Open("episode9", 1);
		editor.SendMessage("OnClickRed");
		EngineHost.Move(Cell(3, 2));
		EngineHost.Key(KeyCode.Mouse0); // a mouse's button, as the Unity editor gives it: no touch
		EngineHost.RunFrames(2);
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal("[{\"x\":3,\"y\":2,\"c\":0,\"t\":0}]", JsonWriter.Serialize(editor.editCtrl.GetBubbles()));
	}

	[Fact]
	public void ArrowLinesScrollTheBoardOneUnitAndZoomItWithinHalfToWhole()
	{
		Open("episode9", 1);
		var board = editor.editCtrl.board.transform;
		Line("DownArrow");
		EngineHost.RunFrames(2);
		Assert.Equal(5.6f, board.localPosition.y, 3);
		Paint("OnClickRed", 3, 20); // below the screen before the scroll
		Assert.Equal("[{\"x\":3,\"y\":20,\"c\":0,\"t\":0}]", JsonWriter.Serialize(editor.editCtrl.GetBubbles()));
		foreach (var (key, scale) in new[] { ("RightArrow", 1f), ("LeftArrow", 0.9f), ("RightArrow", 1f) })
		{
			Line(key);
			EngineHost.RunFrames(2);
			Assert.Equal(scale, board.localScale.x, 3);
		}
	}

	[Fact]
	public void InspectorAndMouseLinesMakeTheSavedLevelAndABadLineChangesNothing()
	{
		LevelFileManager.SplitPackage2Level("episode1");
		Open("episode1", 1);
		foreach (string line in new[] { "move 25", "clearType GetBaby", "babyCount 1", "moove 3", "move x" })
			Line($"set {C} {line}");
		Paint("OnClickRed", 3, 12);
		Paint("OnClickBaby", 5, 12);
		Mouse(1, 5, 6);
		Line($"call {C} SaveLevel 0");
		Data.Level saved = Level("episode1", 0);
		Assert.Equal((25, true, 1), (saved.clearCondition.moveCount, saved.clearCondition.isGetBaby, saved.clearCondition.getBabyCount));
		Assert.Equal("[{\"x\":3,\"y\":12,\"c\":0,\"t\":0},{\"x\":5,\"y\":12,\"c\":0,\"t\":1000}]", JsonWriter.Serialize(saved.bubbles.Where(b => b.y > 6).ToArray()));
		Assert.DoesNotContain(saved.bubbles, b => b.x == 5 && b.y == 6);
		Assert.Contains(logs, l => l.Contains("no field moove on EditLevelConditions"));
	}

	[Fact]
	public void NewAppendsABlankLevelAndACopySavesOverAnother()
	{
		LevelFileManager.SplitPackage2Level("episode1");
		string old4 = Bubbles(Level("episode1", 4));
		var conditions = Open("episode1", 1);
		Line($"call {C} New 10");
		Assert.Equal((11, 11), (conditions.levelLength, conditions.levelIndex));
		Assert.Empty(Level("episode1", 10).bubbles);
		Line($"call {C} CopyLevel 0 4");
		Line($"call {C} SaveLevel 10");
		Assert.Equal(old4, Bubbles(Level("episode1", 10)));
	}

	[Fact]
	public void InsertShiftsTheFollowingFiles()
	{
		LevelFileManager.SplitPackage2Level("episode1");
		string old2 = Bubbles(Level("episode1", 2)), old9 = Bubbles(Level("episode1", 9));
		var conditions = Open("episode1", 1);
		Line($"call {C} Add 2");
		Assert.Equal(11, conditions.levelLength);
		Assert.Empty(Level("episode1", 2).bubbles);
		Assert.Equal((old2, 3), (Bubbles(Level("episode1", 3)), Level("episode1", 3).num));
		Assert.Equal(old9, Bubbles(Level("episode1", 10)));
		Assert.Equal(3, conditions.levelIndex);
	}

	[Fact]
	public void DeleteClosesTheGap()
	{
		LevelFileManager.SplitPackage2Level("episode1");
		string old3 = Bubbles(Level("episode1", 3));
		var conditions = Open("episode1", 1);
		Line($"call {C} DeleteLevel 2");
		Assert.Equal(9, conditions.levelLength);
		Assert.Equal((old3, 2), (Bubbles(Level("episode1", 2)), Level("episode1", 2).num));
		Assert.False(File.Exists("Assets/Data/text/MASTER/split/episode1/9.txt"));
	}

	[Fact]
	public void SwapExchangesTwoLevels()
	{
		LevelFileManager.SplitPackage2Level("episode1");
		string old1 = Bubbles(Level("episode1", 1)), old4 = Bubbles(Level("episode1", 4));
		Open("episode1", 1);
		Line($"call {C} ChangeLevel 1 4");
		Assert.Equal((old4, 1), (Bubbles(Level("episode1", 1)), Level("episode1", 1).num));
		Assert.Equal((old1, 4), (Bubbles(Level("episode1", 4)), Level("episode1", 4).num));
	}

	[Fact]
	public void SplitThenMergeGivesBackThePackages()
	{
		string path = "Assets/Data/text/MASTER/episode2_package.txt";
		string before = JsonWriter.Serialize(JsonReader.Deserialize<Data.Level[]>(File.ReadAllText(path)));
		LevelFileManager.SplitPackage2Level(null);
		File.WriteAllText(path, "[]");
		LevelFileManager.MergeLevel2Package(null);
		Assert.Equal(before, JsonWriter.Serialize(JsonReader.Deserialize<Data.Level[]>(File.ReadAllText(path))));
		Assert.Equal(20, Directory.GetFiles("Assets/Data/text/MASTER/split/episode2").Length);
	}

	[Fact]
	public void SaveRefusesAStackWhoseLowerColourIsNotConfigured()
	{
		LevelFileManager.SplitPackage2Level("episode1");
		string file = File.ReadAllText("Assets/Data/text/MASTER/split/episode1/0.txt");
		Open("episode1", 1);
		editor.SendMessage("OnClickClear");
		Line($"set {C} color Blue,Green");
		Paint("OnClickBlue", 5, 0);
		Paint("OnClickRed", 5, 0);
		Line($"call {C} SaveLevel 0");
		Assert.Contains(logs, l => l.Contains("Platform.SystemAlert [존재하지 않음] 보드에 Red 컬러가 존재."));
		Assert.Equal(file, File.ReadAllText("Assets/Data/text/MASTER/split/episode1/0.txt"));
	}

	[Fact]
	public void FromMainTheEditorOpensAndTheBackKeyAsksAndReturns()
	{
		LevelFileManager.SplitPackage2Level("episode1");
		Enter("episode1", 2);
		Assert.Equal("DataSet : MASTER", editor.dataSet.text);
		Assert.Equal(Level("episode1", 1).bubbles.Length, BoardCount());
		EngineHost.Key(KeyCode.Escape);
		TestGame.Until(() => TestGame.Active("MainScene") && !TestGame.Active("EditScene"), "back key did not return to MainScene");
		Assert.Contains(logs, l => l.Contains("Platform.SystemAlert [경고]"));
	}

	[Fact]
	public void PlaySavesTheShownLevelPlaysItAndReturnsToTheEditor()
	{
		LevelFileManager.SplitPackage2Level("episode1");
		string first = File.ReadAllText("Assets/Data/text/MASTER/split/episode1/0.txt");
		var conditions = Enter("episode1", 1);
		Line($"call {C} LoadLevel 3");
		Paint("OnClickRed", 5, 5);
		TestGame.Click("GameScene/EditScene/Form/btn/Play");
		TestGame.Until(() => TestGame.Active("PlayScene") && !TestGame.Active("EditScene"), "PlayScene not entered");
		Assert.Equal(2, DataContainer<Data.Root>.Data.currentLevel.num);
		Assert.Contains(Level("episode1", 2).bubbles, b => b.x == 5 && b.y == 5);
		Assert.Equal(first, File.ReadAllText("Assets/Data/text/MASTER/split/episode1/0.txt"));
		var play = GameObject.Find("GameScene/PlayScene").GetComponent<PlaySceneHandler>();
		TestGame.Until(() => play.puzzleCtrl.shooterState == ShooterState.AimEnable && Scene.CurrentPopup() == null, "PlayScene not aiming");
		EngineHost.Key(KeyCode.Escape);
		TestGame.Until(() => TestGame.Active("ExitPopup") && !Scene.IsPopupShowing, "ExitPopup not shown");
		TestGame.Click("PopupWnd/ExitPopup/Form/btn/ok");
		TestGame.Until(() => TestGame.Active("EditScene") && !TestGame.Active("PlayScene"), "did not return to the editor");
		Assert.Equal(3, conditions.levelIndex);
	}
}
