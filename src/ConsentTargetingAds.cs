/*
 * Runs the later screen where a player changes the targeted-ads choice. Show loads the stored
 * agreement into the toggle, and each toggle change writes straight to PriveLio.Platform. Save only
 * raises OnDidClickSave, so that BMConsent can hide the screen and finish.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ConsentTargetingAds : MonoBehaviour
{
	public System.Action OnDidClickSave;

    // Targeting Ads 이용방침
    [SerializeField]
    Toggle targetingAdsToggle;

    [SerializeField]
    Text termsOfServiceLabel;

    string advertisingPartnersURL;
    string privacyPolicyURL;

    public void Initialize(BMConsentSetting setting)
    {
        // URL
        advertisingPartnersURL = setting.advertisingPartnersURL;
        privacyPolicyURL = setting.privacyPolicyURL;
        
        // Company Name
        termsOfServiceLabel.text = string.Format(termsOfServiceLabel.text, setting.companyDisplayName);
    }

    public void Show()
    {
        // NOTE : EU의 ToggleGroup 기능 구현을 위해 추가 
        if (EventSystem.current == null)
        {
            // Needed here as well because ShowOptOutAdsSetting reaches this screen without going
            // through Begin.
            Instantiate(Resources.Load<EventSystem>("EventSystem"));
        }

        // Synced on every show, so a reused instance reflects the current stored value.
        targetingAdsToggle.isOn = PriveLio.Platform.IsTargetingAdsAgreed;
        this.gameObject.SetActive(true);
    }

    public void Hide() 
    {
        this.gameObject.SetActive(false);
    }

    # region Action

    public void OnClickAdvertisingNetworksAndTheirPartnersLink() 
    {
        Application.OpenURL(advertisingPartnersURL);
    }

    public void OnClickHereLink() 
    {
        Application.OpenURL(privacyPolicyURL);
    }

    public void OnClickTargetingAdsToggle(Toggle toggle) 
    {
        // The choice is stored as soon as the toggle changes, before Save is pressed.
        PriveLio.Platform.IsTargetingAdsAgreed = toggle.isOn;
    }

    public void OnClickSaveButton() 
    {
        if (OnDidClickSave != null) OnDidClickSave();
    }

    #endregion
}
