/*
 * Receives the AppsFlyer SDK's callbacks by GameObject name and method name, turning attribution
 * data into a campaign name and receipt-validation results into purchase events. Conversion data
 * sets AppsFlyerManager.CampaignName, then a coroutine waits for Firebase before storing it as a
 * user property. PurchaseID and PurchaseItem are shared static state:
 * AppsFlyerManager.validateReceipt fills them before starting validation, and whichever result
 * callback arrives logs against them and clears them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class AppsFlyerTrackerCallbacks : MonoBehaviour {
	public UnityEngine.UI.Text callbacks;
	
	/// <summary>
	/// Static, so the values survive from the validateReceipt call until the later callback reaches
	/// this component.
	/// </summary>
	static string purchase_id = string.Empty;
	static string purchase_item = string.Empty;
	
	public static string PurchaseID {
		get { return purchase_id; }
		set { purchase_id = value; }
	}
	
	public static string PurchaseItem {
		get { return purchase_item; }
		set { purchase_item = value; }
	}
	
	void Awake () {
		// Keeps this object across scene loads so the callback target created and named in
		// AppsFlyerManager.Initialize stays present.
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start () {
		Debug.Log("AppsFlyerTrackerCallbacks on Start");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// For iOS 9 Deeplinking support
	public void onAppOpenAttribution(string validateResult) {
		
	}
	
	public void onAppOpenAttributionFailure(string error) {
		
	}
	
	// For iOS & Android
	public void didReceiveConversionData(string conversionData) {
		Debug.Log("AppsFlyerTrackerCallbacks::didReceiveConversionData");
		Dictionary<string, string> reader = JsonReader.Deserialize(conversionData, typeof(Dictionary<string, string>)) as Dictionary<string, string>;
		// The comparison is exact and case-sensitive, so only af_status "Organic" maps to
		// "organic"; a value such as "Non-organic" or "organic" takes the campaign key's value
		// instead.
		if(!string.Equals(reader["af_status"], "Organic")) {
			AppsFlyerManager.CampaignName = reader["campaign"];
		} else {
			AppsFlyerManager.CampaignName = "organic";
		}

		// Runs on TaskManager rather than on this component, so the user property is set later,
		// not within this callback.
		TaskManager.StartCoroutine(CoInitCampaignNameForFirebase());
	}
	
	// For iOS & Android
	IEnumerator CoInitCampaignNameForFirebase() {
		// Polls once per frame until the platform's Firebase check has finished, with no timeout.
		while(false == PriveLio.Platform.FinishedCheckFirebase) {
			yield return null;
		}
		
		// If Firebase could not be made usable, the campaign name is kept only in
		// AppsFlyerManager.CampaignName.
		if(false == PriveLio.Platform.CheckAndFixedFirebase) {
			PriveLio.Diagnostics.Debugger.Log("Can not use Firebasere in AppsFlyerTrackerCallbacks...");
			yield break;
		}
		
		Firebase.Analytics.FirebaseAnalytics.SetUserProperty("c", AppsFlyerManager.CampaignName);
	}
	
	// For iOS & Android
	public void didReceiveConversionDataWithError(string error) {
		Debug.Log("AppsFlyerTrackerCallbacks::didRecieveConversionDataWithError");
	}
	
	// For iOS & Android
	public void didFinishValidateReceipt(string validateResult) {
		// 에러가 발생하지 않으면 이 메서드로 오기 때문에 validateReceiptError처럼 실패로그는 없다
		// 이 메서드로 오면 로그는 항상 success이다
		
		if(false == string.IsNullOrEmpty(PurchaseID) && false == string.IsNullOrEmpty(PurchaseItem)) {
			DWATTHelper.logEvent("UncleBill.Buy.ValidationApple", PurchaseItem, PurchaseID, "success");
		} else {
			PriveLio.Diagnostics.Debugger.Log("AppsFlyerTrackerCallbacks.didFinishValidateReceipt::dart log failed");
		}
		
		// Clearing both values ends the pending purchase, so a duplicate or unmatched callback
		// falls into the diagnostic branch above.
		PurchaseItem = string.Empty;
		PurchaseID = string.Empty;
	}
	
	// For iOS & Android
	public void didFinishValidateReceiptWithError(string error) {
		if(false == string.IsNullOrEmpty(PurchaseID) && false == string.IsNullOrEmpty(PurchaseItem)) {
			// The SDK's error text is passed as an extra argument, which the success branch lacks.
			DWATTHelper.logEvent("UncleBill.Buy.ValidationApple", PurchaseItem, PurchaseID, "fail", error);
		} else {
			PriveLio.Diagnostics.Debugger.Log("AppsFlyerTrackerCallbacks.didFinishValidateReceiptWithError::dart log failed");
		}
		
		PurchaseItem = string.Empty;
		PurchaseID = string.Empty;
	}
	
	//Android Only
	public void onInAppBillingSuccess() {
		if(false == string.IsNullOrEmpty(PurchaseID) && false == string.IsNullOrEmpty(PurchaseItem)) {
			// Same pairing rule as the didFinishValidateReceipt pair, but logged under the
			// ValidationGoogle event; these two methods are the ones registered in
			// AppsFlyerManager.Initialize.
			DWATTHelper.logEvent("UncleBill.Buy.ValidationGoogle", PurchaseItem, PurchaseID, "success");
		} else {
			PriveLio.Diagnostics.Debugger.Log("AppsFlyerTrackerCallbacks.onInAppBillingSuccess::dart log failed");
		}
		
		PurchaseItem = string.Empty;
		PurchaseID = string.Empty;
	}
	
	//Android Only
	public void onInAppBillingFailure(string error) {
		if(false == string.IsNullOrEmpty(PurchaseID) && false == string.IsNullOrEmpty(PurchaseItem)) {
			DWATTHelper.logEvent("UncleBill.Buy.ValidationGoogle", PurchaseItem, PurchaseID, "fail", error);
		} else {
			PriveLio.Diagnostics.Debugger.Log("AppsFlyerTrackerCallbacks.onInAppBillingFailure::dart log failed");
		}

		PurchaseItem = string.Empty;
		PurchaseID = string.Empty;
	}
	
	//Invite Link Generated
	public void onInviteLinkGenerated(string link) {
		printCallback ("AppsFlyerTrackerCallbacks:: generated userInviteLink " + link);
	}
	
	private void printCallback (string str) {
		// Appends each message as a new line to the assigned Text, so the display accumulates
		// every invite link received.
		callbacks.text = callbacks.text + str + "\n";
	}
}
