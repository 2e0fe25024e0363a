/*
 * Runs the consent screen for regions other than Korea and the EU: one terms toggle, links to the
 * configured URLs, and a start button. Initialize clears the toggle, sets the disabled sprite,
 * stores the URLs and puts the company name into the label. Start records only the terms agreement
 * in PriveLio.Platform and raises OnDidClickStartPlaying. The targeted-ads choice is left untouched
 * here.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsentWorld : MonoBehaviour
{
	public System.Action OnDidClickStartPlaying;

    // 이용약관동의
    [SerializeField]
    Toggle termsOfServiceToggle;

    // Start Playing Button 이미지
    [SerializeField]
    Image startButtonImage;

    // enable = 1, disable = 0
    [SerializeField]
    Sprite[] buttonSprites;

    // Terms of Service Label
    [SerializeField]
    Text termsOfServiceLabel;

    string termsOfServiceURL;
    string privacyPolicyURL;
    string advertisingPartnersURL;

    public void Initialize(BMConsentSetting setting)
    {
        // Toggle
        termsOfServiceToggle.isOn = false;

        // Start Button
        startButtonImage.sprite = buttonSprites[0];

        // URL
        termsOfServiceURL = setting.termsOfServiceURL;
        privacyPolicyURL = setting.privacyPolicyURL;
        advertisingPartnersURL = setting.advertisingPartnersURL;

        // Company Name
        termsOfServiceLabel.text = string.Format(termsOfServiceLabel.text, setting.companyDisplayName);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide() 
    {
        this.gameObject.SetActive(false);
    }

    #region Action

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
        // Ignored until the terms toggle is on, so this line only ever sets IsTOSAgreed to true.
        if (!termsOfServiceToggle.isOn) return;

        PriveLio.Platform.IsTOSAgreed = termsOfServiceToggle.isOn;

        if (OnDidClickStartPlaying != null) OnDidClickStartPlaying();
    }

    public void OnValueChangeTermsOfServiceToggle() 
    {
        CheckToggleStatus();
    }

    #endregion

    /// <summary>
    /// With a single toggle the sprite tracks it directly: on gives index 1 and off gives index 0.
    /// </summary>
    void CheckToggleStatus() 
    {
        bool isAllAgree = termsOfServiceToggle.isOn;
        startButtonImage.sprite = isAllAgree ? buttonSprites[1] : buttonSprites[0];    
    }
}
