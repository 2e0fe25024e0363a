/*
 * Sends analytics events as HTTP GET requests, each made of a fixed device and app header plus
 * per-event "&e=" and "&vN=" pairs, and forwards each logEvent call to FirebaseAnalyticsHelper.
 * Awake captures the header fields and starts a coroutine that drains a PlayerPrefs-backed queue
 * of "|"-terminated entries every 1.5 seconds. Session timing follows Unity lifecycle callbacks:
 * Start and resume reset sessionStartTime, while pause and quit send a "session" event.
 * startStageEvent and endStageEvent share stageName, startTime and loggingStageEvent, and a pause
 * during a stage stores its elapsed time under "DWATT.cielp" so the next startStageEvent reports
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using PriveLio;
using PriveLio.Diagnostics;

public class DWATTHelper : MonoBehaviour {
	static string appID;
	static string version;
	static string OS;
	static string deviceModel;
	static string formatVersion;
	static float startTime;
	/// <summary>
	/// Empty outside a stage; set by startStageEvent, cleared by endStageEvent, and exposed
	/// read-only through StageName.
	/// </summary>
	static string stageName = string.Empty;
	static string storeType;
	public static float sessionStartTime;
	/// <summary>
	/// Appended to both the "v" and "iv" values of every request, so a Prefix of "b" turns version
	/// "1.2" into "1.2b".
	/// </summary>
	static string prefix = string.Empty;
	static string adRevision = string.Empty;
	/// <summary>
	/// True between startStageEvent and endStageEvent; it flags nested stages and tells
	/// OnApplicationPause whether a stage time must be persisted.
	/// </summary>
	static bool loggingStageEvent = false;

	static string analyticsLogURL = "https://a.logs.example/";
	static string analytics2LogURL = "https://a2.logs.example/";

	///////////// Properties //////////////
	public static string StageName {
		get {
			return stageName;
		}
	}

	public static string AdRevision {
		set {
			adRevision = value;
		}
	}

	public static string Prefix {
		set {
			prefix = value;
		}
	}

	/// <summary>
	/// Gets the elapse time after begining the session.
	/// </summary>
	/// <value>The elapse time.</value>
	public static float ElapseTime {
		// Seconds since the last onStartSession, which runs on Start and on every resume.
		get {
			return Time.time - sessionStartTime;
		}
	}
	public static string Version {
		get {
			return version;
		}

		set {
			version = value;
		}
	}

	/// <summary>
	/// Caches the header fields SendLog puts into every request; OS and device model are
	/// URL-escaped once here rather than per request.
	/// </summary>
	void Awake() {
		formatVersion = "2";
		appID = Context.BMPlatform.appID;

		version = NativeInterface.GetBundleVersion();
		OS = WWW.EscapeURL(SystemInfo.operatingSystem);
		deviceModel = WWW.EscapeURL(SystemInfo.deviceModel);
		storeType = Context.BMPlatform.storeType.ToString(); 

		Debug.Log("kiko--去掉判断网络:" + Application.internetReachability);

		StartCoroutine(SendLogQueue());
	}

	void onStartSession() {
		Debugger.Log("DWATTHelper.onStartSession");
		sessionStartTime = Time.time;
	}

	/// <summary>
	/// Builds the "session" event with v1 as seconds in this session, v2 as
	/// Profile.DailySessionTime, v3 as used memory and v4 as FPS, then bumps both session counters
	/// and saves PlayerPrefs. It calls SendLog directly with writeQueue true, so an offline device
	/// queues it, and the IsEU check and Firebase forward of logEvent do not apply.
	/// </summary>
	IEnumerator onEndSession() {
		Debugger.Log("DWATTHelper.onEndSession");
		float elapse = ElapseTime;
		float dailytime = Profile.DailySessionTime;
		float accumtime = Profile.AccumSessionTime;
		Profile.AccumSessionTime = accumtime;  // for using Property
		string param = "&e=session&v1=" + elapse.ToString() + "&v2=" + dailytime.ToString() + "&v3=" + Profile.UsedMemory.ToString() +
			"&v4=" + Profile.FPS;
		Profile.AccumSessionCount ++;
		Profile.DailySessionCount ++;
		PlayerPrefs.Save();

	
		yield return StartCoroutine(DWATTHelper.SendLog(DWATTHelper.analyticsLogURL, param, true));
	}

	void Start() {
		Debugger.Log("DWATTHelper.Start");
		onStartSession();
	}

	/// <summary>
	/// Unity runs this message as a coroutine because it returns IEnumerator. On pause, an open
	/// stage has its elapsed seconds saved under "DWATT.cielp" before the session event is sent; on
	/// resume only the session clock is reset.
	/// </summary>
	IEnumerator OnApplicationPause(bool pause) {
		Debugger.Log("DWATTHelper.OnApplicationPause : " + pause);
		if (pause == true) {
			if (loggingStageEvent) {
				PlayerPrefs.SetFloat("DWATT.cielp", Time.time - startTime);
			}

			yield return StartCoroutine(onEndSession());
		} else {
			onStartSession();
		}
	}

	/// <summary>
	/// Sends the same session event as a pause does.
	/// </summary>
	void OnApplicationQuit() {

		StartCoroutine(onEndSession());
	}

	/// <summary>
	/// When Platform.IsEU() is true the event is dropped entirely, Firebase included. Each extra
	/// argument becomes a numbered value: logEvent("clearinfo", "1", null) gives
	/// "&amp;e=clearinfo&amp;v1=1&amp;v2=", so a null keeps its number with an empty value. Only
	/// "impression" goes to the second URL, and writeQueue false means nothing is queued when
	/// offline.
	/// </summary>
	public static void logEvent(string eventName, params object[] ps)  {

		if (Platform.IsEU ()) {
			Debugger.Log ("DWATTHelper.logEvent - Can't send log to EU users");
			return;
		}


		string param = "&e=" + WWW.EscapeURL(eventName);
		string log = "DWATTHelper.logEvent:" + eventName;
		for(int i=0;i<ps.Length;i++) {
			param += string.Format("&v{0}={1}",i+1, (ps[i] != null ? WWW.EscapeURL(ps[i].ToString()) : string.Empty));
			log += string.Format(" v{0}:{1}",i+1, (ps[i] != null ? ps[i].ToString() : string.Empty));
		}

		string url = eventName != "impression" ? analyticsLogURL : analytics2LogURL;
		TaskManager.StartCoroutine (DWATTHelper.SendLog (url, param, false)); 
		FirebaseAnalyticsHelper.logEvent (eventName, ps);
		Debugger.Log(log);
	}

	/// <summary>
	/// A stage time left by a pause is first reported as "clearinfo" with result "-1" and
	/// Profile.LastStageName, then its key is removed so it is reported once. The assert only flags
	/// a second open stage; the code still overwrites stageName and startTime.
	/// </summary>
	public static void startStageEvent(string stage) {
		if (PlayerPrefs.HasKey("DWATT.cielp")) {
			DWATTHelper.logEvent("clearinfo", "-1", PlayerPrefs.GetFloat("DWATT.cielp").ToString(), Profile.LastStageName, "-1");
			PlayerPrefs.DeleteKey("DWATT.cielp");
		}

		Debugger.Log("DWATTHelper.startStageEvent: " + stage + " T:" + Time.time);
		Debugger.Assert(!loggingStageEvent, "stageEvent can only one at a time! : " + stageName + ":" + stage);

		loggingStageEvent = true;

		stageName = stage;
		Profile.LastStageName = stageName;
		startTime = Time.time;
	}

	/// <summary>
	/// If no stage is open it returns after the assert without logging. A failed stage always
	/// reports starCount -1. Example: started at Time.time 10 and won at 42.5 with 3 stars gives v1
	/// "1", v2 "32.5", v3 the stage name, v4 "3", v5 narrowness. Deleting the key discards any time
	/// a pause saved during this stage, since the finished result replaces it.
	/// </summary>
	public static void endStageEvent(bool state, int starCount = -1, float narrowness = 0.0f) {
		Debugger.Log("DWATTHelper.endStageEvent : " + stageName + " T:" + Time.time + "(" + (Time.time - startTime) + ")");
		Debugger.Assert(loggingStageEvent, "First, call startStageEvent ");

		if (!loggingStageEvent) return;

		loggingStageEvent = false;

		float elapseTime = Time.time - startTime;
		if (!state) {
			starCount = -1;
		}
		DWATTHelper.logEvent("clearinfo", state ? "1" : "0", elapseTime.ToString(), stageName, starCount.ToString(), narrowness.ToString());
		stageName = string.Empty;

		PlayerPrefs.DeleteKey("DWATT.cielp");
	}

	static string EncodeWithKey(string text, string key) {
		byte[] res = new byte[text.Length];

		for(int i=0;i<text.Length;i++) {
			res[i] = (byte)(text[i] ^ key[i % key.Length]);
		}

		return Convert.ToBase64String(res, 0, res.Length);
	}

	/// <summary>
	/// Sends the log to the server.
	/// </summary>
	/// <param name="URL">URL.</param>
	/// <param name="param">Parameter.</param>
	static IEnumerator SendLog(string URL, string param, bool writeQueue) {
		// Only Android and iOS players send or queue anything; on other platforms the event is
		// discarded.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			yield break;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debugger.Log ("DWATTHelper.SendLog NetworkReachability.NotReachable");

			// A leading "|" is stripped, then param plus "|" is appended. The trailing "|" makes
			// Split return one extra empty piece, so with the "< 100" test the queue holds at most
			// 99 entries and later ones are dropped.
			if (writeQueue) {
				string queue = PlayerPrefs.GetString("DWATTLogQueue");
				if (queue != null && queue != string.Empty) {
					if (queue[0].ToString () == "|") {
						queue = queue.Remove (0, 1);
					}
				}

				string[] logs = queue.Split('|');

				if (logs.Length < 100) {
					PlayerPrefs.SetString ("DWATTLogQueue", queue + param + "|");
					PlayerPrefs.Save ();
				}
			}
			yield break;

		}


		string afid = "none";
		string campaign = "none";
		afid = AppsFlyer.getAppsFlyerId ();
		campaign = WWW.EscapeURL(AppsFlyerManager.CampaignName);
		string logParam = "log.xlg?a=" + appID + "&u=" + Profile.UUID + "&aid=" + Profile.ADID + 
			"&v=" + version + prefix + 
			"&f=" + formatVersion + 
			"&s=" + storeType + 
			"&o=" + OS + 
			"&d=" + deviceModel + 
			"&it=" + Profile.InstallTimeStr + 
			"&iv=" + Profile.InstallVersion + prefix + "&ar=" + adRevision + 
			"&afid=" +afid + 
			"&c=" + campaign;

		Debugger.Log("DWATTHelper.SendLog logParam : " + logParam +" Param : "+param);
		// The timestamp is UTC in "yyyy-MM-dd HH:mm:ss" with " GMT" added, then URL-escaped. Only
		// wwwLog.error is logged; a failed online request is not queued again.
		WWW wwwLog = new WWW(URL + logParam + param + "&ts=" + WWW.EscapeURL(DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") + " GMT"));
		yield return wwwLog;
		Debugger.Log("DWATTHelper.SendLog result : " + wwwLog.error);
	}

	/// <summary>
	/// Every 1.5 seconds, unless MyGameManager.isMyGame, it removes the first queued entry and
	/// resends it with writeQueue true, so an entry that meets no connectivity is appended again at
	/// the end. The loop never exits.
	/// </summary>
	static IEnumerator SendLogQueue() {
		while (true) {
			if (!MyGameManager.isMyGame) {
				
				string log = PopLogQueue ();
				if (log != null && log != string.Empty) {
					DeleteLogQueue (log);
					TaskManager.StartCoroutine (DWATTHelper.SendLog (analyticsLogURL, log, true));
				}
			}
			yield return new WaitForSeconds (1.5f);
		}
	}

	/// <summary>
	/// Returns the text before the first "|", or null when the stored queue is empty.
	/// </summary>
	static string PopLogQueue() {
		string queue = PlayerPrefs.GetString("DWATTLogQueue");

		if (queue.Length > 0) {
			Debugger.Log ("DWATTLogQueue:" + queue);
		}

		if (queue != string.Empty) {
			string[] queueArray = queue.Split('|');
			return queueArray[0];
		}

		return null;
	}

	/// <summary>
	/// Replace removes every occurrence of log plus "|", so duplicate entries all leave together;
	/// PlayerPrefs is not saved here.
	/// </summary>
	static void DeleteLogQueue(string log) {
		string queue = PlayerPrefs.GetString("DWATTLogQueue");

		if (queue != string.Empty) {
			string newQueue = queue.Replace (log + "|", string.Empty);
			PlayerPrefs.SetString ("DWATTLogQueue", newQueue);
		}
	}

	/// <summary>
	/// The item helpers share one layout: v1 item, v2 count, v3 total, v4 Profile.LastStageName, v5
	/// where.
	/// </summary>
	public static void logItemUse(string item, int count, int total, string where) {
		DWATTHelper.logEvent ("UncleBill.Use", item, count.ToString(), total.ToString(), Profile.LastStageName, where);
	}

	public static void logItemBuy(string item, int count, int total, string where) {
		DWATTHelper.logEvent ("UncleBill.Buy", item, count.ToString(), total.ToString(), Profile.LastStageName, where);
	}

	public static void logItemEarn(string item, int count, int total, string where) {
		DWATTHelper.logEvent ("UncleBill.Earn", item, count.ToString(), total.ToString(), Profile.LastStageName, where);
	}

}
