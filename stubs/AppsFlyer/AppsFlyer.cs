// Stand-in for the AppsFlyer Unity plugin (global static class AppsFlyer). Logs each call and keeps
// the key, app id and tracking switch it was given. No attribution service here: receipts are not
// validated (no callback), and the AppsFlyer id is empty.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static string AppsFlyerKey { get; private set; }
    public static string AppID { get; private set; }
    public static bool TrackingStopped { get; private set; }

    public static void setAppsFlyerKey(string key) { AppsFlyerKey = key; Debug.Log("AppsFlyer.setAppsFlyerKey " + key); }
    public static void setAppID(string appID) { AppID = appID; Debug.Log("AppsFlyer.setAppID " + appID); }
    public static void stopTracking(bool isStopped) { TrackingStopped = isStopped; Debug.Log("AppsFlyer.stopTracking " + isStopped); }

    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
        => Debug.Log("AppsFlyer.createValidateInAppListener " + aObject + " " + callbackMethod + "/" + callbackFailedMethod);

    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams)
        => Debug.Log("AppsFlyer.validateReceipt (stand-in, not validated) " + price + " " + currency);

    /// <summary>The device's AppsFlyer id; empty: no AppsFlyer service here.</summary>
    public static string getAppsFlyerId() => "";
}
