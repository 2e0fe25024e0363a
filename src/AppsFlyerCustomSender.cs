/*
 * Builds click and impression URLs for an ad-attribution service and requests them from a
 * coroutine. Each sender fills in the fixed pid, cost model and currency in the caller's
 * dictionary, checks that every required key is present, and chooses the URL path by whether appid
 * contains a digit. It then appends every other pair with the value escaped. SendEventLog makes
 * the request only when the device is online and the EU terms condition is met.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class AppsFlyerCustomSender
{
    private static string clickURL = "http://app.appsflyer.com/";
    private static string impressionURL = "http://impression.appsflyer.com/";
    private static string pubid = "privelio";
    private static string cost_model = "CPI";
    private static string cost_currency = "USD";
    /// <summary>
    /// All keys must be present. Callers must supply appid, af_siteid, af_ad, af_cost_value and c,
    /// because the senders fill in only the other three.
    /// </summary>
    private static List<string> keys = new List<string>
    {
        "appid",
        "af_siteid",
        "af_ad",
        "pid",
        "af_cost_model",
        "af_cost_currency",
        "af_cost_value",
        "c"
    };
    /// <summary>
    /// Read once, when the class is first initialized, and reused for every impression.
    /// </summary>
    private static string adid = PriveLio.NativeInterface.StaticAdvertiserIdentifier();


    /// <summary>
    /// Returns false at the first missing key. Values are not checked, so empty strings pass.
    /// </summary>
    public static bool ValidateParameters(Dictionary<string, string> param)
    {
        foreach (var key in keys)
        {
            if (param.ContainsKey(key) == false)
            {
                Debug.Log("AppsFlyerCustomSender.ValidateParameters::paramters are invalid!!! (" + key + ")");
                return false;
            }
        }

        return true;
    }

    public static void SendCPImpressionEvent(Dictionary<string, string> ps)
    {
        // Writes into the caller's dictionary, overwriting any values it already had for these
        // keys.
        ps["pid"] = pubid;
        ps["af_cost_model"] = cost_model;
        ps["af_cost_currency"] = cost_currency;

        bool isValid = ValidateParameters(ps);
        if (isValid == false)
        {
            Debug.Log("AppsFlyerCustomSender.SendCPImpressionEvent::paramters are invalid!!!");
            return;
        }

        string strURL = string.Empty;
        string debug = string.Empty;
        // Appid "123456" gives "id123456?&advertising_id=…", while an appid without digits, such
        // as "com.example.game", gives "com.example.game?&idfa=…".
        if (Regex.IsMatch(ps["appid"], "\\d"))
        {
            // as ios.
            strURL = string.Format("id{0}?", ps["appid"]);
            debug = "id" + ps["appid"];

            // put advertising id.
            strURL += string.Format("&advertising_id={0}", WWW.EscapeURL(adid));
            debug += " advertising_id : " + adid;
        }
        else
        {
            // as android.
            strURL = string.Format("{0}?", ps["appid"]);
            debug = ps["appid"];

            // put idfa.
            strURL += string.Format("&idfa={0}", WWW.EscapeURL(adid));
            debug += " idfa : " + adid;
        }

        // Pairs follow the dictionary's enumeration order. Appid is skipped because it is already
        // in the path, and keys are appended without escaping.
        foreach (var pair in ps)
        {
            if (pair.Key != "appid")
            {
                strURL += string.Format("&{0}={1}", pair.Key, WWW.EscapeURL(pair.Value));
                debug += " " + pair.Key + " : " + pair.Value;
            }
        }
        Debug.Log("AppsFlyerCustomSender.SendCPImpressionEvent::send to appsflyer. " + debug);

        TaskManager.StartCoroutine(SendEventLog(impressionURL, strURL));
    }

    public static void SendCPClickEvent(Dictionary<string, string> ps)
    {
        ps["pid"] = pubid;
        ps["af_cost_model"] = cost_model;
        ps["af_cost_currency"] = cost_currency;

        bool isValid = ValidateParameters(ps);
        if (isValid == false)
        {
            Debug.Log("AppsFlyerCustomSender.SendCPClickEvent::parameters are invalid!!!");
            return;
        }

        string strURL = string.Empty;
        string debug = string.Empty;
        // Same path rule as for impressions, but the click URL carries no device identifier.
        if (Regex.IsMatch(ps["appid"], "\\d"))
        {
            // as ios.
            strURL = string.Format("id{0}?", ps["appid"]);
            debug = "id" + ps["appid"];
        }
        else
        {
            // as android.
            strURL = string.Format("{0}?", ps["appid"]);
            debug = ps["appid"];
        }

        foreach (var pair in ps)
        {
            if (pair.Key != "appid")
            {
                strURL += string.Format("&{0}={1}", pair.Key, WWW.EscapeURL(pair.Value));
                debug += " " + pair.Key + ":" + pair.Value;
            }
        }
        Debug.Log("AppsFlyerCustomSender.SendCPClickEvent::send to appsflyer. " + debug);

        TaskManager.StartCoroutine(SendEventLog(clickURL, strURL));
    }

   
    static IEnumerator SendEventLog(string URL, string param)
    {
        // When offline, the code only logs and no request is made or retried.
        if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("devuser-SendEventLog-判断网路状态：" + UnityEngine.Application.internetReachability);

        }
        else
        {

            // EU users who have not agreed to the terms get no request.
            if (PriveLio.Platform.IsEU() && !PriveLio.Platform.IsTOSAgreed)
            {
                Debug.Log("DWATTLight.SendLog GDPR not agreed");
            }
            else
            {
                WWW wwwLog = new WWW(URL + param);
                // Yielding the WWW suspends the coroutine until the request ends; the error logged
                // afterwards is empty when it succeeded.
                yield return wwwLog;

                Debug.Log("AppsFlyerCustomSender.SendLog result : " + wwwLog.error);
            }
        }

    }
}
