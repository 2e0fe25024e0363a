/*
 * Registers itself as Context.Flurry and drives FlurryAgentAndroid sessions from Unity lifecycle
 * callbacks. Awake initializes with a tablet or phone key, Start and resume start a session, and
 * pause and quit end it. The static methods pass straight through to FlurryAgentAndroid, so their
 * effect is whatever that class does.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;

public class FlurryHelper : MonoBehaviour
{

	/*	*******************************
		You need change each apiKey.
	 	*******************************/
	public string API_KEY;
	/// <summary>
	/// Chosen over API_KEY when NativeInterface.IsTablet() is true, both at init and at every
	/// session start; the asserts in Awake expect both to be set.
	/// </summary>
	public string API_KEY_tablet;

	/// <summary>
	/// setUserID runs before init. The asserts only report a missing key, and init still runs with
	/// it.
	/// </summary>
	void Awake()
	{
		Context.Flurry = this;

		setUserID(Profile.ADID);

		Debugger.Assert(!string.IsNullOrEmpty(API_KEY_tablet), "FlurryHelper.onStartSession API_KEY_tablet not set");
		Debugger.Assert(!string.IsNullOrEmpty(API_KEY), "FlurryHelper.onStartSession API_KEY_tablet not set");

		if (NativeInterface.IsTablet())
		{
			FlurryAgentAndroid.init(API_KEY_tablet);
		}
		else
		{
			FlurryAgentAndroid.init(API_KEY);
		}
	}


	/// <summary>
	/// Re-evaluates IsTablet on every start, so each session uses the same key choice as Awake.
	/// </summary>
	void onStartSession()
	{
		if (NativeInterface.IsTablet())
		{
			FlurryAgentAndroid.startSession(API_KEY_tablet);
		}
		else
		{
			FlurryAgentAndroid.startSession(API_KEY);
		}
	}

	void onEndSession()
	{
		FlurryAgentAndroid.endSession();
	}

	void Start()
	{
		onStartSession();
	}

	/// <summary>
	/// Pause and resume map one-to-one to ending and starting a session.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{			
			onEndSession();
		}
		else
		{
			onStartSession();
		}
	}

	void OnApplicationQuit()
	{
		onEndSession();
	}

	public static void setVersionName(string versionName)
	{
		FlurryAgentAndroid.setVersionName(versionName);
	}
	
	public static int getAgentVersion()
	{
		return FlurryAgentAndroid.getAgentVersion();
	}
	
	public static void setLogEnabled(bool enabled)
	{
		FlurryAgentAndroid.setLogEnabled(enabled);
	}
	
	public static void setReportLocation(bool reportLocation)
	{
		FlurryAgentAndroid.setReportLocation(reportLocation);
	}

	public static void setSessionContinueSeconds(int sec)
	{
		FlurryAgentAndroid.setSessionContinueSeconds(sec);
	}

	/// <summary>
	/// parameters and timed default to null and false and are passed on unchanged.
	/// </summary>
	public static void logEvent(string eventId, Dictionary<string, string> parameters = null, bool timed = false)
	{
		FlurryAgentAndroid.logEvent(eventId, parameters, timed);
	}

	public static void endTimedEvent(string eventId, Dictionary<string, string> parameters = null)
	{
		FlurryAgentAndroid.endTimedEvent(eventId, parameters);
	}

	public static void logError(string errorId, string message)
	{
		FlurryAgentAndroid.logError(errorId, message);
	}

	public static void setUserID(string userId)
	{
		FlurryAgentAndroid.setUserID(userId);
	}

}
