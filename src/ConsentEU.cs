/*
 * Runs the EU consent screen: two toggles for terms and targeted ads, links that open the
 * configured URLs, and a start button. Initialize must run first; it clears both toggles, stores
 * the URLs and fills the company name into the labels. Pressing start with terms checked writes
 * both choices to PriveLio.Platform. It then raises OnDidClickStartPlaying, which BMConsent uses to
 * hide the screen and finish.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsentEU : MonoBehaviour
{
	/// <summary>
	/// Expects one listener at a time; BMConsent adds and removes its handler around each show.
	/// </summary>
	public System.Action OnDidClickStartPlaying;

    // 이용약관동의
    [SerializeField]
    Toggle termsOfServiceToggle;

    // Targeting Ads 이용방침
    [SerializeField]
    Toggle targetingAdsToggle;

    // Start Playing Button 이미지
    [SerializeField]
    Image startButtonImage;

    // enable = 1, disable = 0
    [SerializeField]
    Sprite[] buttonSprites;

    // Terms of Service Label
    [SerializeField]
    Text termsOfServiceCompanyLabel;

    // Personal Label
    [SerializeField]
    Text personalCompanyLabel;

    string termsOfServiceURL;
    string privacyPolicyURL;
    string advertisingPartnersURL;

    public void Initialize(BMConsentSetting setting)
    {
        // Toggle
        termsOfServiceToggle.isOn = false;
        targetingAdsToggle.isOn = false;

        // Start Button
        startButtonImage.sprite = buttonSprites[0];

        // URL
        termsOfServiceURL = setting.termsOfServiceURL;
        privacyPolicyURL = setting.privacyPolicyURL;
        advertisingPartnersURL = setting.advertisingPartnersURL;

        // Company Name
        termsOfServiceCompanyLabel.text = string.Format(termsOfServiceCompanyLabel.text, setting.companyDisplayName);
        // Each label's current text is the format string, with {0} becoming the company name.
        // After one pass the placeholder is gone, and BMConsent calls Initialize only when it
        // creates the instance.
        personalCompanyLabel.text = string.Format(personalCompanyLabel.text, setting.companyDisplayName);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide() 
    {
        this.gameObject.SetActive(false);
    }

    # region Action

    public void OnClickTermsOfSercvicesLink() 
    {
        Application.OpenURL(termsOfServiceURL);
    }

    public void OnClickPrivacyPolicyLink() 
    {
        Application.OpenURL(privacyPolicyURL);
    }

    public void OnClickAdvertisingNetworksAndTheirPartnersLink() 
    {
        Application.OpenURL(advertisingPartnersURL);
    }

    public void OnClickStartPlayingButton() {
        // Nothing happens until terms are checked. The ads choice is optional and is saved as
        // whatever the second toggle shows.
        if (!termsOfServiceToggle.isOn) return;

        PriveLio.Platform.IsTOSAgreed = termsOfServiceToggle.isOn;
        PriveLio.Platform.IsTargetingAdsAgreed = targetingAdsToggle.isOn;

        if (OnDidClickStartPlaying != null) OnDidClickStartPlaying();
    }

    public void OnValueChangeTermsOfServiceToggle() 
    {
        CheckToggleStatus();
    }

    public void OnValueChangeTargetingAdsToggle() 
    {
        CheckToggleStatus();
    }

    # endregion

    /// <summary>
    /// The enabled sprite (index 1) appears only when both toggles are on. With terms on and ads
    /// off it shows index 0, even though start would still proceed.
    /// </summary>
    void CheckToggleStatus() 
    {
        bool isAllAgree = termsOfServiceToggle.isOn && targetingAdsToggle.isOn;
        startButtonImage.sprite = isAllAgree ? buttonSprites[1] : buttonSprites[0];    
    }
}
