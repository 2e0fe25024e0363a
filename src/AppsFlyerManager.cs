using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class AppsFlyerManager : MonoBehaviour {
	public string AppKey;
	public string AppID;
	public bool IsInitialized { get; set; }
	
	static string campaign_name = "none";

	public static string CampaignName {
		get { return campaign_name; }
		set { campaign_name = value; }
	}

	public static string PurchaseID {
		get { return purchase_id; }
		set { purchase_id = value; }
	}

	public static string PurchaseItem {
		get { return purchase_item; }
		set { purchase_item = value; }
	}
	
	static string purchase_id = string.Empty;
	static string purchase_item = string.Empty;
	
	bool _isInitialized = false;

	void Awake() {
		if (PriveLio.Platform.IsEU()) {
			if (PriveLio.Platform.IsTOSAgreed) {
				if (!this._isInitialized) {
					this.Initialize();
				}
			}
		} else {
			if (!this._isInitialized) {
				this.Initialize();
			}
		}
	}

	public void Initialize() {
		Debug.Log("sasa--AppsFlyerManager:" + AppKey + "--ID:" + AppID);
		Debug.Log("AppsFlyer::Initialize()");
		PriveLio.Context.AppsFlyerHelper = this;
		
		AppsFlyer.setAppsFlyerKey(AppKey);
		AppsFlyer.setAppID(AppID);
		GameObject go = new GameObject();
		go.name = "AppsFlyerTrackerCallbacks";
		go.AddComponent<AppsFlyerTrackerCallbacks>();
		AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");	
		this._isInitialized = true;
	}
	
	public void TrackingONOFF(bool turnOff) {
		// turnOff : false -> On
		// turnOff : true -> Off
		if (turnOff == false) {
			if (PriveLio.Context.AppsFlyerHelper == null) {
				this.Initialize();
			}
			
#if !UNITY_EDITOR
			Debug.Log("AppsFlyer on");
			AppsFlyer.stopTracking(turnOff);
#endif
		} else {
#if !UNITY_EDITOR
			Debug.Log("AppsFlyer off");
			AppsFlyer.stopTracking(turnOff);
#endif
		}
	}
	
	public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams) {
		AppsFlyerTrackerCallbacks.PurchaseID = extraParams["orderID"];
		AppsFlyerTrackerCallbacks.PurchaseItem = extraParams["item"];
		AppsFlyer.validateReceipt(PriveLio.Context.BMPlatform.storeKey, purchaseData, signature, price, currency, extraParams);
	}
}
