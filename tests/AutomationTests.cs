using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class AutomationTests
{
	// Sends one request line to the running server while the main thread keeps running frames.
	static string Ask(int port, string json)
	{
		var answer = Task.Run(() =>
		{
			using var client = new TcpClient("127.0.0.1", port);
			using var stream = client.GetStream();
			var writer = new StreamWriter(stream) { AutoFlush = true };
			writer.WriteLine(json);
			return new StreamReader(stream).ReadLine();
		});
		// Frames take no wall time here: pace them so the socket thread gets its turn.
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!answer.IsCompleted && clock.Elapsed.TotalSeconds < 20) { EngineHost.Frame(); System.Threading.Thread.Sleep(2); }
		Assert.True(answer.IsCompleted, "no answer to " + json);
		return answer.Result;
	}

	[Fact]
	public void RequestsOverALoopbackSocketDriveTheGame()
	{
		Environment.SetEnvironmentVariable("GAME_AUTOMATION_PORT", "0");
		TestGame.BootToMain();
		int port = GameStart.CreateServer().GetComponent<ZENTANIX.Server>().port;

		string graph = Ask(port, "{\"action\":\"GetSceneGraph\"}");
		Assert.Contains("\"status\":\"ok\"", graph);
		Assert.Contains("MainScene", graph);

		// A new player's Play goes straight to level 1.
		Assert.Contains("\"ok\"", Ask(port, "{\"action\":\"ClickElement\",\"elementId\":\"MainScene/Form/btn/Play/Button:tk2dUIItem\",\"x\":0,\"y\":0}"));
		TestGame.Until(() => TestGame.Active("PlayScene"), "PlayScene not entered");
		Assert.Same(DataContainer<Data.Root>.Data.packages[0].levels[0], DataContainer<Data.Root>.Data.currentLevel);

		Assert.Contains("\"ok\"", Ask(port, "{\"action\":\"ChangeScene\",\"scene\":\"LevelScene\"}"));
		TestGame.Until(() => TestGame.Active("LevelScene") && !TestGame.Active("PlayScene"), "LevelScene not entered");
		Assert.Contains("\"error\"", Ask(port, "{\"action\":\"NoSuchRequest\"}"));
	}

	[Fact]
	public void LoadLevelByIndexLoadsTheSceneAtThatBuildIndex()
	{
		Environment.SetEnvironmentVariable("GAME_AUTOMATION_PORT", "0");
		TestGame.BootToMain();
		int port = GameStart.CreateServer().GetComponent<ZENTANIX.Server>().port;
		Assert.Contains("\"ok\"", Ask(port, "{\"action\":\"LoadLevel\",\"index\":\"0\"}"));
		TestGame.Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Loading", "scene 0 (Loading) not loaded");
	}

	[Fact]
	public void AnIdFromTheSceneGraphAddressesItsObject()
	{
		Environment.SetEnvironmentVariable("GAME_AUTOMATION_PORT", "0");
		TestGame.BootToMain();
		int port = GameStart.CreateServer().GetComponent<ZENTANIX.Server>().port;
		int id = GameObject.Find("MainScene/Form/btn/Play/Button").GetInstanceID();
		Assert.Contains("\"ok\"", Ask(port, "{\"action\":\"ClickElement\",\"elementId\":\"" + id + ":tk2dUIItem\",\"x\":0,\"y\":0}"));
		TestGame.Until(() => TestGame.Active("PlayScene"), "PlayScene not entered");
	}
}
