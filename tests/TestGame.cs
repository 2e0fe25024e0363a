using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh game world for a test: a new persistent-data folder, the engine reset, the game's static
/// callbacks to objects of the old world dropped, the platform and the data reloaded.
/// BootToMain then runs the start's own scenes up to MainScene, as the program does.
/// </summary>
public static class TestGame
{
	public static readonly string Repo = FindRepo();

	static string FindRepo()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	public static void Fresh()
	{
		PriveLio.Wallet.current = null; // saved in the old world's folder; else the next wallet's setter saves it into the new one
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Repo, "Assets"));
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", Directory.CreateTempSubdirectory().FullName);
		EngineHost.Reset();
		foreach (var f in typeof(Director).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.IsLiteral))
			f.SetValue(null, Delegate.Combine(((Delegate)f.GetValue(null))?.GetInvocationList().Where(d => !(d.Target is UnityEngine.Object)).ToArray() ?? new Delegate[0]));
		PriveLio.Context.BMPlatform = null;
		// The scene system's state of the old world (current scene and popup, popup stack, caches, history, locks).
		foreach (var f in typeof(Scene).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (f.Name is "currentScene" or "currentPopup" or "hasEnteredFirstScene" or "popupBaseDepth" || f.Name.EndsWith("k__BackingField"))
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			else if (f.Name is "_popupStack" or "_sceneHistory" or "_sceneCache" or "_popupCache" or "_overlayCache")
				f.FieldType.GetMethod("Clear", Type.EmptyTypes).Invoke(f.GetValue(null), null);
		DataContainer<Data.Root>.SetPostfix("MASTER");
		DataContainer<Data.Root>.Reload();
	}

	/// <summary>Boots "Loading" then "Play" with consent already given, until MainScene is entered.</summary>
	public static void BootToMain()
	{
		Fresh();
		GameStart.RegisterAll();
		PriveLio.Platform.IsTOSAgreed = true;
		GameStart.Boot();
		Assert.True(EngineHost.RunUntil(() => Active("MainScene") && Scene.CurrentPopup() == null, 1200), "MainScene not entered");
		EngineHost.RunFrames(60);
	}

	/// <summary>A returning player (level 1 cleared with three stars, level 2 open, today's gifts taken) taps Play
	/// and lands on the world map with the overlay, which it returns.</summary>
	public static GameObject ToMap()
	{
		BootToMain();
		var levels = DataContainer<Data.Root>.Data.packages[0].levels;
		levels[0].record.locked = false; levels[0].record.isClear = true; levels[0].record.starCount = 3;
		levels[1].record.locked = false;
		PlayerPrefs.SetString("REWARD_START", DateTime.Now.AddDays(-10).ToString());
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.AddDays(-10).ToString());
		PlayerPrefs.SetString("dailyRewardDate", DateTime.Now.AddDays(1).ToString());
		Click("MainScene/Form/btn/Play/Button");
		Until(() => Active("SettingOverlay") && Scene.CurrentPopup() == null, "map shown, no popup");
		EngineHost.RunFrames(60);
		return GameObject.Find("UIOverlay/SettingOverlay");
	}

	public static bool Active(string name)
	{
		var go = GameObject.Find(name);
		return go != null && go.activeInHierarchy;
	}

	/// <summary>Clicks a tk2d button by its path, as a press and release at its screen point seen by its entry's camera.</summary>
	public static void Click(string path)
	{
		var go = GameObject.Find(path);
		Assert.True(go != null, path + " not found");
		go.GetComponent<tk2dUIItem>().SimulateClick();
		EngineHost.RunFrames(30);
	}

	/// <summary>Runs frames until cond holds (at most 20 s of game time).</summary>
	public static void Until(Func<bool> cond, string what)
	{
		Assert.True(EngineHost.RunUntil(cond, 1200), what);
	}
}
