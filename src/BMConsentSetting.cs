/*
 * Holds the company name, three links and a contact email that the consent screens format into
 * their labels and open as URLs.
 */
using UnityEngine;

public class BMConsentSetting : ScriptableObject
{
    public string companyDisplayName;
    public string termsOfServiceURL;
    public string privacyPolicyURL;
    public string advertisingPartnersURL;
    public string emailAddressForCRM;
    
    /// <summary>
    /// Returns false at the first null or empty field and true only when all five are set;
    /// BMConsent checks it after loading.
    /// </summary>
    public bool DidFillEverything()
    {
        if (string.IsNullOrEmpty(companyDisplayName)) return false;
        if (string.IsNullOrEmpty(termsOfServiceURL)) return false;
        if (string.IsNullOrEmpty(privacyPolicyURL)) return false;
        if (string.IsNullOrEmpty(advertisingPartnersURL)) return false;
        if (string.IsNullOrEmpty(emailAddressForCRM)) return false;

        return true;
    }
}
