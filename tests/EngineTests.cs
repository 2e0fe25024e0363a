// Tests of the engine stand-in behaviours the game's jobs rest on.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class EngineTests
{
	static EngineTests()
	{
		var dir = Path.Combine(Path.GetTempPath(), "engine-tests-" + System.Environment.ProcessId);
		System.Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", dir);
	}

	class Probe : MonoBehaviour
	{
		public List<string> log = new List<string>();
		public Transform child;
		public GameObject outside;
		void Awake() => log.Add("Awake");
		void OnEnable() => log.Add("OnEnable");
		void Start() => log.Add("Start");
		void Update() => log.Add("Update");
		void OnDisable() => log.Add("OnDisable");
		void OnDestroy() => log.Add("OnDestroy");
		void Hit(int n) => log.Add("Hit" + n);

		public IEnumerator Waits()
		{
			log.Add("f" + Time.frameCount);
			yield return null;
			log.Add("f" + Time.frameCount);
			yield return new WaitForSeconds(0.5f);
			log.Add("f" + Time.frameCount);
			yield return Inner();
			log.Add("done" + Time.frameCount);
		}
		IEnumerator Inner() { yield return null; log.Add("inner" + Time.frameCount); }
	}

	[Fact]
	public void LifecycleRunsInUnityOrderAndDestroyedObjectsEqualNull()
	{
		EngineHost.Reset();
		var go = new GameObject("probe");
		var p = go.AddComponent<Probe>();
		EngineHost.RunFrames(2);
		go.SetActive(false);
		EngineHost.Frame();
		go.SetActive(true);
		Object.Destroy(go);
		Assert.False(go == null);
		EngineHost.Frame();
		Assert.Equal("Awake OnEnable Start Update Update OnDisable OnEnable Update OnDisable OnDestroy", string.Join(" ", p.log));
		Assert.True(go == null);
		Assert.True(p == null);
		Assert.False(p);
	}

	[Fact]
	public void CoroutineWaitsForFramesSecondsAndNestedRoutines()
	{
		EngineHost.Reset();
		var p = new GameObject("c").AddComponent<Probe>();
		p.log.Clear();
		p.StartCoroutine(p.Waits());
		EngineHost.RunFrames(40);
		// yield null: next frame; 0.5 s: 30 frames later; the nested routine's own frame, then on at once.
		Assert.Equal("f0 f1 f31 inner32 done32", string.Join(" ", p.log.FindAll(s => !s.StartsWith("U") && !s.StartsWith("S"))));
	}

	[Fact]
	public void SendMessageReachesPrivateMethodWithArgument()
	{
		EngineHost.Reset();
		var p = new GameObject("m").AddComponent<Probe>();
		p.gameObject.SendMessage("Hit", 7);
		Assert.Contains("Hit7", p.log);
	}

	[Fact]
	public void InstantiateRemapsReferencesInsideTheCopy()
	{
		EngineHost.Reset();
		var outside = new GameObject("outside");
		var prefab = EngineHost.MakePrefab("thing");
		var child = new GameObject("child");
		child.transform.SetParent(prefab.transform, false);
		var p = prefab.AddComponent<Probe>();
		p.child = child.transform; p.outside = outside;
		var copy = Object.Instantiate(prefab);
		var cp = copy.GetComponent<Probe>();
		Assert.Equal("thing(Clone)", copy.name);
		Assert.Same(copy.transform.Find("child"), cp.child);
		Assert.Same(outside, cp.outside);
		Assert.Equal(new[] { "Awake", "OnEnable" }, cp.log);
		Assert.Empty(p.log);
		Assert.Null(GameObject.Find("thing"));
	}

	[Fact]
	public void PlayerPrefsSurviveAResetOnlyWhenSaved()
	{
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("coins", 42);
		PlayerPrefs.Save();
		PlayerPrefs.SetString("unsaved", "x");
		EngineHost.Reset();
		Assert.Equal(42, PlayerPrefs.GetInt("coins"));
		Assert.False(PlayerPrefs.HasKey("unsaved"));
	}
}
