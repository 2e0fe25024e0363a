/*
 * Exposes a Flurry-style static API whose methods only write debug messages or do nothing, so no
 * call reaches a native SDK; getAgentVersion returns a constant. FlurryHelper routes all its calls
 * here.
 */
using UnityEngine;
using System.Collections.Generic;


public static class FlurryAgentAndroid
{
	static AndroidJavaClass cls_FlurryAgentAndroid;
	

	/// <summary>
	/// The key is never logged: only "***" when set, or an empty string when null or empty.
	/// </summary>
	public static void init(string apiKey)
	{ 

		Debug.Log("kiko--初始化APIKEy：" + (string.IsNullOrEmpty(apiKey) ? string.Empty : "***"));
	}
	
	
	/// <summary>
	/// startSession, endSession and logEvent have empty bodies, so sessions and events are not
	/// recorded.
	/// </summary>
	public static void startSession(string apiKey) 
	{
	}
	
	
	public static void endSession() 
	{
	}
	
	public static void setVersionName(string versionName)
	{
		Debug.Log("kiko-FlurryAgentAndroid-setVersionName："+versionName); 
	}
	
	/// <summary>
	/// Returns 1 in every case; FlurryHelper.getAgentVersion passes it through.
	/// </summary>
	public static int getAgentVersion()
	{
		Debug.Log("kiko-FlurryAgentAndroid-getAgentVersion：");
		return 1;
	}
	
	public static void setReportLocation(bool reportLocation)
	{
		Debug.Log("kiko-FlurryAgentAndroid-setReportLocation");
	}

	public static void logEvent(string eventId, System.Collections.Generic.Dictionary<string, string> parameters, bool timed)
	{
	}

	public static void endTimedEvent(string eventId, System.Collections.Generic.Dictionary<string, string> notUsed)
	{
		Debug.Log("kiko-FlurryAgentAndroid-endTimedEvent");
	}

	public static void logError(string errorId, string message)
	{
		Debug.Log("kiko-FlurryAgentAndroid-logError");
	}

	public static void setSessionContinueSeconds(int sec)
	{
		Debug.Log("kiko-FlurryAgentAndroid-setSessionContinueSeconds");
	}

	public static void setLogEnabled(bool enabled)
	{
		Debug.Log("kiko-FlurryAgentAndroid-setLogEnabled");
	}

	/// <summary>
	/// Writes the user id into the log as given; FlurryHelper.Awake passes Profile.ADID.
	/// </summary>
	public static void setUserID(string userId)
	{
		Debug.Log("kiko-FlurryAgentAndroid-setUserID:" + userId);
	}
	
}
