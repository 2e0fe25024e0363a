/*
 * Sends analytics events to Firebase Analytics and tracks play sessions and stage attempts in a
 * Unity scene object. Static logEvent is the single gate: it drops everything for EU users who
 * have not agreed to the terms, turns dots in the event name into underscores, and sends the
 * arguments as string parameters v1..vN. Awake starts a coroutine that waits for Platform's
 * Firebase check before setting the user id and version properties. Stage tracking keeps shared
 * static state: startStageEvent and endStageEvent must alternate. A pause during a stage stores
 * its elapsed time in PlayerPrefs so the next startStageEvent can report it as unfinished.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;

using Firebase.Analytics;
using Firebase.Messaging;

public class FirebaseAnalyticsHelper : MonoBehaviour
{
    void Awake()
    {
        // CoInitProperty is static but needs this object's StartCoroutine to run, so it stops if
        // the object is destroyed first.
        StartCoroutine(CoInitProperty());
    }

    void onStartSession() {
        Debugger.Log("FirebaseAnalytics.onStartSession");
        // ElapseTime measures from this value, so it restarts at Start and on every resume from
        // pause.
        sessionStartTime = Time.time;
    }

    IEnumerator onEndSession() {
        Debugger.Log("FirebaseAnalytics.onEndSession");
        float elapseTime = ElapseTime;
        float dailySessionTime = Profile.DailySessionTime;
        float accumSessionTime = Profile.AccumSessionTime;
        Profile.AccumSessionTime = accumSessionTime;
        Profile.AccumSessionCount++;
        Profile.DailySessionCount++;
        PlayerPrefs.Save();
        // The four values become parameters v1..v4 of the "session" event.
        logEvent("session",
            elapseTime.ToString(),      
            dailySessionTime.ToString(),
            Profile.UsedMemory.ToString(),
            Profile.FPS.ToString());

        // The whole body runs in the first step, so the event is sent as soon as the coroutine is
        // started.
        yield break;
    }

    static IEnumerator CoInitProperty() {
        Debugger.Log("CoInitProperty in FirebaseAnalyticsHelper...");
        if(Platform.IsEU() && !Platform.IsTOSAgreed) {
            Debugger.Log("FirebaseAnalytics.logEvent - EU users who don't consent can't use FirebaseAnalyticsHelper");
            yield break;
        }

        // Polls once per frame with no timeout; if the check never finishes, the user properties
        // are never set.
        while(true) {
            if(Platform.FinishedCheckFirebase)
                break;

            yield return null;
        }

        if(Platform.CheckAndFixedFirebase == false) {
            Debugger.Log("Can not use Firebasere in FirebaseAnalyticsHelper...");
            yield break;
        }

        FirebaseAnalytics.SetUserId(Profile.ADID);
        // prefix is read only here, so a Prefix set after this point does not reach these two
        // properties.
        FirebaseAnalytics.SetUserProperty("iv", Profile.InstallVersion + prefix);
        FirebaseAnalytics.SetUserProperty("v", Application.version + prefix);

        Debugger.Log("Complete CoInitProperty in FirebaseAnalyticsHelper...");
    }

    void Start()
    {
        Debugger.Log("FirebaseAnalytics.Start");
        onStartSession();
    }

    /// <summary>
    /// Unity accepts an IEnumerator here and runs it as a coroutine.
    /// </summary>
    IEnumerator OnApplicationPause(bool pause) {
        Debugger.Log("FirebaseAnalytics.OnApplicationPause " + pause);

        if(!pause)
            onStartSession();
        else {
            // Saves the time spent so far in a running stage, e.g. started at 30 and paused at 75
            // stores 45, for startStageEvent to report later.
            if(loggingStageEvent)
                PlayerPrefs.SetFloat("FirebaseAnalytics.cielp", Time.time - startTime);

            yield return StartCoroutine(onEndSession());
        }
    }

    void OnApplicationQuit() {
        StartCoroutine(onEndSession());
        if (quitFunctions != null)
            quitFunctions();
        if (Platform.CheckAndFixedFirebase) {
            if (tokenReceivedHandler == null)
            {
                tokenReceivedHandler = new System.EventHandler<Firebase.Messaging.TokenReceivedEventArgs>(PriveLio.Platform.OnFIRTokenReceived);
            }
            // Removing works even with a newly made handler, because delegates to the same static
            // method compare equal.
            Firebase.Messaging.FirebaseMessaging.TokenReceived -= tokenReceivedHandler;
            Firebase.FirebaseApp.DefaultInstance.Dispose();
        }
    }

    /// <summary>
    /// Each call adds another action, so the same call made twice logs the event twice at quit.
    /// </summary>
    public static void logApplicationQuitEvent(string eventName, params object[] ps) {
        quitFunctions += () => {
            logEvent(eventName, ps);
        };
    }

    public static void logEvent(string eventName, params object[] ps) {
        if(Platform.IsEU() && !Platform.IsTOSAgreed) {
            Debugger.Log("FirebaseAnalytics.logEvent - EU users who don't consent can't use FirebaseAnalyticsHelper");
            return;
        }
            
        // For example "UncleBill.Use" is sent as "UncleBill_Use".
        eventName = eventName.Replace(".", "_");

        string log = "FirebaseAnalytics.logEvent:" + eventName;
        // Builds only the debug text, e.g. " v1:a v2:"; a null argument shows as empty.
        for(int i = 0; i < ps.Length; i++) {
            log += string.Format(" v{0}:{1}", i+1, ps[i] != null ? ps[i].ToString() : string.Empty);
        }

        LogEventToFirebase(eventName, ps);

        Debugger.Log(log);            
    }

    static void LogEventToFirebase(string eventName, params object[] ps) {
        // The event is dropped, not queued, when Firebase is not usable.
        if(Platform.CheckAndFixedFirebase == false) {
            Debugger.LogError("Can not use Firebasere at LogEventToFirebase...");
            return;
        }

        Parameter[] paramValues = new Parameter[ps.Length];
        for(int i = 0; i < ps.Length; i++) {
            paramValues[i] = new Parameter("v" + (i+1), ps[i] != null ? ps[i].ToString() : string.Empty);
        }

        FirebaseAnalytics.LogEvent(eventName, paramValues);
    }

	static IEnumerator CoLogEventToFirebase(string eventName, params object[] ps) {
        // Checks after each one-second wait, at most ten times, then goes on to the usable check
        // whether or not the check finished.
        int MAX_COUNT = 10;
		while (MAX_COUNT > 0) {
            --MAX_COUNT;
			yield return new WaitForSeconds(1);
            if(Platform.FinishedCheckFirebase) {
                break;
            }
            Debugger.Log("Trying to check Firebasere...");
		}

        if(Platform.CheckAndFixedFirebase == false) {
            Debugger.Log("Can not use Firebasere at CoLogEventToFirebase...");
            yield break;
        }

        Parameter[] paramValues = new Parameter[ps.Length];
        for(int i = 0; i < ps.Length; i++) {
            paramValues[i] = new Parameter("v" + (i+1), ps[i] != null ? ps[i].ToString() : string.Empty);
        }

        FirebaseAnalytics.LogEvent(eventName, paramValues);
    }

    public static string StageName { get { return stageName; } }

    static string stageName = string.Empty;
    static string prefix = string.Empty;
    public static string Prefix { set { prefix = value; } }

    static float startTime;

    public static float sessionStartTime;
    public static float ElapseTime { get { return Time.time - sessionStartTime; } }

    /// <summary>
    /// A saved pause time is reported first as "clearinfo" with result "-1" and stars "-1", under
    /// the stage name stored by the previous start.
    /// </summary>
    public static void startStageEvent(string stage) {
        if(PlayerPrefs.HasKey("FirebaseAnalytics.cielp")) {
            logEvent("clearinfo", 
                "-1",
                PlayerPrefs.GetFloat("FirebaseAnalytics.cielp").ToString(),
                Profile.LastStageName,
                (-1).ToString());
            
            PlayerPrefs.DeleteKey("FirebaseAnalytics.cielp");
        }
        
        Debugger.Log("FirebaseAnalytics.startStageEvent: " + stage + " T:" + Time.time);
        // Assert only reports; execution goes on and replaces the running stage.
        Debugger.Assert(!loggingStageEvent, "stageEvent can only one at a time! : " + stageName + ":" + stage);

        loggingStageEvent = true;
        stageName = stage;
        Profile.LastStageName = stageName;
        startTime = Time.time;        
    }

    static bool loggingStageEvent = false;

    /// <summary>
    /// Example: start at 10 and end at 52.5 with state true and 3 stars sends "1", "42.5", the
    /// stage name, "3". With state false it sends "0" and stars "-1".
    /// </summary>
    public static void endStageEvent(bool state, int starCount = -1) {
        Debugger.Log("FirebaseAnalytics.endStageEvent : " + stageName + " T:" + Time.time + "(" + (Time.time - startTime) + ")");
        Debugger.Assert(loggingStageEvent, "First, call startStageEvent ");

        // An end without a matching start logs nothing.
        if(!loggingStageEvent) return;

        loggingStageEvent = false;

        float elapseTime = Time.time - startTime;

        if(!state) starCount = -1;
        logEvent("clearinfo",
            !state ? "0" : "1",
            elapseTime.ToString(),
            stageName,
            starCount.ToString());

        stageName = string.Empty;
        // Clears any time saved by a pause during this stage so it is not reported again on the
        // next start.
        PlayerPrefs.DeleteKey("FirebaseAnalytics.cielp");
    }

    /// <summary>
    /// v4 is the last started stage, which keeps its value after the stage ends.
    /// </summary>
    public static void logItemUse(string item, int count, int total, string where) {
        logEvent("UncleBill.Use", 
            item,
            count.ToString(),
            total.ToString(),
            Profile.LastStageName,
            where
        );
    }

    public static void logItemBuy(string item, int count, int total, string where) {
        logEvent("UncleBill.Buy", 
            item,
            count.ToString(),
            total.ToString(),
            Profile.LastStageName,
            where
        );
    }

    public static void logItemEarn(string item, int count, int total, string where) {
        logEvent("UncleBill.Earn", 
            item,
            count.ToString(),
            total.ToString(),
            Profile.LastStageName,
            where
        );
    }
    /// <summary>
    /// Actions added by logApplicationQuitEvent; they run in OnApplicationQuit after the session
    /// event.
    /// </summary>
    private static event System.Action quitFunctions;
    /// <summary>
    /// Built lazily at quit and used only to unsubscribe the token listener.
    /// </summary>
    private static System.EventHandler<Firebase.Messaging.TokenReceivedEventArgs> tokenReceivedHandler;
}
