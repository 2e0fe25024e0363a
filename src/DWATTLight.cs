/*
 * Sends the same event format as DWATTHelper without a MonoBehaviour: a static constructor fills
 * the header once, and logEvent forwards to FirebaseAnalyticsHelper and fires a request at once.
 * There is no queue and no session or stage tracking, and requests are not awaited, so skipped or
 * failed events are lost.
 */
using UnityEngine;
using System;

using PriveLio;


public static class DWATTLight {
	static string appID;
	static string version;
	static string OS;
	static string deviceModel;
	static string formatVersion;
	static string storeType; 
	static string prefix = string.Empty;


	static string analyticsLogURL = "https://a.logs.example/";
	static string analytics2LogURL = "https://a2.logs.example/";

	static DWATTLight() {
		formatVersion = "2";
		// The app id is the last dot-separated part of the bundle identifier, so
		// "com.example.game" gives "game".
		string[] tokens = NativeInterface.GetBundleIdentifier ().Split ('.');
		appID = tokens [tokens.Length - 1];
		version = NativeInterface.GetBundleVersion();
		OS = WWW.EscapeURL(SystemInfo.operatingSystem);
		deviceModel = WWW.EscapeURL(SystemInfo.deviceModel);
		// Store type is fixed to GoogleStore rather than read from the platform context.
		storeType = PlatformContext.StoreType.GoogleStore.ToString();
	}

	public static string Prefix{
		set{
			prefix = value;
		}
	}



	/// <summary>
	/// Uses the same EU check and v1..vN numbering as DWATTHelper.logEvent; Firebase receives the
	/// event even when SendLog then skips the request.
	/// </summary>
	public static void logEvent(string eventName, params object[] ps)  {
		if (Platform.IsEU ()) {
			Debug.Log ("DWATTLight.logEvent - Can't send log to EU users");
			return;
		}

		string param = "&e=" + WWW.EscapeURL(eventName);
		string log = "DWATTLight.logEvent:" + eventName;
		string url = eventName != "impression" ? analyticsLogURL : analytics2LogURL;
		for(int i=0;i<ps.Length;i++) {
			param += string.Format("&v{0}={1}",i+1, (ps[i] != null ? WWW.EscapeURL(ps[i].ToString()) : string.Empty));
			log += string.Format(" v{0}:{1}",i+1, (ps[i] != null ? ps[i].ToString() : string.Empty));
		}

		FirebaseAnalyticsHelper.logEvent (eventName, ps);

		Debug.Log(log);
		SendLog (url, param);
	}

	/// <summary>
	/// Skipped when offline or when MyGameManager.isMyGame. There is no platform check, and the
	/// header leaves out ad revision, AppsFlyer id and campaign. The WWW object is not kept, so the
	/// result is never read.
	/// </summary>
	static void SendLog(string URL, string param) {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		if (MyGameManager.isMyGame) {
			return;
		}

		string logParam = "log.xlg?a=" + appID + "&u=" + Profile.UUID + "&aid=" + Profile.ADID + "&v=" + version + prefix + "&f=" + formatVersion +
			"&s=" + storeType + "&o=" + OS + "&d=" + deviceModel + "&it=" + Profile.InstallTimeStr + "&iv=" + Profile.InstallVersion + prefix;

		Debug.Log("DWATTLight.SendLog logParam : " + logParam +" Param : "+param);
		new WWW(URL + logParam + param + "&ts=" + WWW.EscapeURL(DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") + " GMT"));
	}

	static string EncodeWithKey(string text, string key) {
		byte[] res = new byte[text.Length];

		for(int i=0;i<text.Length;i++) {
			res[i] = (byte)(text[i] ^ key[i % key.Length]);
		}

		return Convert.ToBase64String(res, 0, res.Length);
	}
}
