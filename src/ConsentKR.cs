/*
 * Runs the Korean consent screen, where both the terms toggle and the protection-policy toggle
 * must be checked before start does anything. Initialize fills the terms label with the company
 * name, privacy link and contact email. Full agreement is then recorded in PlayerPrefs under
 * BM_TermsAgree before OnDidClickStartPlaying fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsentKR : MonoBehaviour
{
	public System.Action OnDidClickStartPlaying;

    [SerializeField]
    Toggle termsOfServiceToggle;

    [SerializeField]
    Toggle protectionPolicyToggle;

    // Terms of Service Label
    [SerializeField]
    Text termsOfServicesLabel;

    [SerializeField]
    Image startButtonImage;

    // enable = 1, disable = 0
    [SerializeField]
    Sprite[] buttonSprites;

    /// <summary>
    /// Uses the label's own text as the format string: {0} is the company name, {1} the privacy
    /// URL, and {2} and {3} both the contact email.
    /// </summary>
    public void Initialize(BMConsentSetting setting)
    {
        termsOfServiceToggle.isOn = false;
        protectionPolicyToggle.isOn = false;
        
        // Company Name
        termsOfServicesLabel.text = string.Format(termsOfServicesLabel.text, setting.companyDisplayName, setting.privacyPolicyURL, setting.emailAddressForCRM, setting.emailAddressForCRM);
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

    public void OnClickTermsOfServiceToggle() {
        CheckToggleStatus();
    }

    public void OnClickProtectionPolicyToggle() {
        CheckToggleStatus();
    }

    public void OnClickStartPlayingButton() {
        // 모두 체크한 뒤에만 이용할 수 있다.
        if (termsOfServiceToggle.isOn && protectionPolicyToggle.isOn)
        {
            // 이용 약관 체크 정옫 저장
            PlayerPrefs.SetInt("BM_TermsAgree", 1);
            // Written to disk right away, so the agreement persists even if the app closes before
            // the callback finishes.
            PlayerPrefs.Save();

            // Start buttn pressed
            if (OnDidClickStartPlaying != null) OnDidClickStartPlaying();
        }
    }

    # endregion

    /// <summary>
    /// Index 1 is the enabled sprite, shown only when both toggles are on.
    /// </summary>
    void CheckToggleStatus() 
    {
        bool isAllAgree = termsOfServiceToggle.isOn && protectionPolicyToggle.isOn;
        startButtonImage.sprite = isAllAgree ? buttonSprites[1] : buttonSprites[0];    
    }
}
