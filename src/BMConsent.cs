/*
 * Shows the first-launch consent screen and later the targeted-ads settings screen, then runs a
 * stored callback. Begin skips straight to the callback when terms are already agreed. Otherwise
 * it picks the Korean screen by locale, then the EU or world screen by region. The screen
 * instances are created lazily as children of a single BMConsent found or loaded through Instance,
 * and all of them share one settings asset. Each screen's button event leads back to
 * FinishConsent, which unlocks the scene and invokes the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class BMConsent : MonoBehaviour
{
    #region Private field

    /// <summary>
    /// Run by FinishConsent. Each call to Begin or ShowOptOutAdsSetting replaces it, and a null
    /// value is allowed and simply skipped.
    /// </summary>
    static System.Action _callback;
    
    /// <summary>
    /// Each screen is created on first show and reused afterwards, so its Initialize runs only once
    /// per instance.
    /// </summary>
    ConsentEU consentEU;
    ConsentKR consentKR;

    ConsentWorld consentWorld;

    ConsentTargetingAds consentTargetingAds;

    static BMConsent _instance;
    /// <summary>
    /// Loaded once from Resources, using the application's company name as the asset name, and
    /// passed to every screen's Initialize.
    /// </summary>
    static BMConsentSetting _settingInstance;

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Runs on every enable, so the reference resolution follows the orientation at that moment,
    /// not later rotations.
    /// </summary>
    void OnEnable()
    {
        UpdateUIWithOrientation(Screen.orientation);
    }

    #endregion

    #region Public property

    public static BMConsent Instance
    {
        get
        {
            // Lookup order is the existing scene object first, then the BMConsent prefab from
            // Resources; the settings asset is loaded on the same first access.
            if (_instance == null) 
            {
                _instance = (BMConsent)FindObjectOfType(typeof(BMConsent));
                // With more than one BMConsent in the scene, this returns the found one at once
                // and skips the settings load below.
                if (FindObjectsOfType(typeof(BMConsent)).Length > 1)
                {
                    return _instance;
                }
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load<BMConsent>("BMConsent"));
                }
                if (_settingInstance == null)
                {
                    string scriptableObjectName = Application.companyName;
                    _settingInstance = Instantiate(Resources.Load<BMConsentSetting>(scriptableObjectName));
                    PriveLio.Diagnostics.Debugger.Assert(_settingInstance.DidFillEverything(), "BMConsent : Fill everything!");
                }
            }

            return _instance;
        }
    }

    #endregion

    #region Public method

    public static void Begin(System.Action callback) 
    {
        // Paired with Scene.Unlock in FinishConsent, which every path out of Begin reaches, either
        // at once or after a screen's start button.
        Scene.Lock();
        _callback = callback;
        // NOTE : EU의 ToggleGroup 기능 구현을 위해 추가 
        if (EventSystem.current == null)
        {
            Instantiate(Resources.Load<EventSystem>("EventSystem"));
        }

        ScreenOrientation orientation = Screen.orientation;
        // Once terms are agreed, no screen is shown and the callback runs right away.
        if (PriveLio.Platform.IsTOSAgreed)
        {
            Instance.FinishConsent();
            return;
        }

        // The locale check comes before the EU check, so a locale containing KR gets the Korean
        // screen even where IsEU would be true.
        bool isKR = PriveLio.NativeInterface.GetCurrentLocaleID().Contains("KR");
        if (isKR)
        {
            Instance.ShowTOSKR(orientation);
            return;
        }

        if (PriveLio.Platform.IsEU())
        {
            Instance.ShowTOSEU(orientation);
        } else 
        {
            Instance.ShowTOSWorld();
        }
    }

    /// <summary>
    /// The callback is optional and replaces any earlier one; the lock taken here is released when
    /// Save is pressed.
    /// </summary>
    public static void ShowOptOutAdsSetting(System.Action callback = null)
    {
        Scene.Lock();
        _callback = callback;
        Instance.ShowTargetingAds();
    }

    #endregion

    #region Private method

    void ShowTOSEU(ScreenOrientation orientation) 
    {
         if (consentEU == null) 
        {
            // The prefab name carries the orientation, e.g. Portrait loads ConsentEU_Portrait. It
            // is only read when the screen is first created, so later calls reuse the first
            // layout.
            string resourceName = "ConsentEU_" + orientation.ToString();
            consentEU = Instantiate(Resources.Load<ConsentEU>(resourceName), transform, false);
            consentEU.Initialize(_settingInstance);
        }

        // Added on every show and removed again in the click handler, so each show leaves exactly
        // one handler that fires once.
        consentEU.OnDidClickStartPlaying += OnDidClickStartPlayingEU;
        consentEU.Show();
    }

    void ShowTOSKR(ScreenOrientation orientation) 
    {
        if (consentKR == null) 
        {
            string resourceName = "ConsentKR_" + orientation.ToString();
            consentKR = Instantiate(Resources.Load<ConsentKR>(resourceName), transform, false);
            consentKR.Initialize(_settingInstance);
        }

        consentKR.OnDidClickStartPlaying += OnDidClickStartPlayingKR;
        consentKR.Show();
    }

    void ShowTOSWorld()
    {
        if (consentWorld == null)
        {
            // The world screen has a single prefab whatever the orientation.
            consentWorld = Instantiate(Resources.Load<ConsentWorld>("ConsentWorld"), transform, false);
            consentWorld.Initialize(_settingInstance);
        }

        consentWorld.OnDidClickStartPlaying += OnDidClickStartPlayingWorld;
        consentWorld.Show();
    }

    void ShowTargetingAds()
    {
        if (consentTargetingAds == null)
        {
            consentTargetingAds = Instantiate(Resources.Load<ConsentTargetingAds>("ConsentTargetingAds"), transform, false);
            consentTargetingAds.Initialize(_settingInstance);
        }

        consentTargetingAds.Show();
        // Subscribed after Show; the save handler unsubscribes it before finishing.
        consentTargetingAds.OnDidClickSave += OnDidClickSaveTargetingAds;
        
    }

    #endregion

    #region Action

    void OnDidClickStartPlayingEU() 
    {
        consentEU.OnDidClickStartPlaying -= OnDidClickStartPlayingEU;
        consentEU.Hide();

        FinishConsent();
    }

    void OnDidClickStartPlayingKR() 
    {
        consentKR.OnDidClickStartPlaying -= OnDidClickStartPlayingKR;
        consentKR.Hide();

        FinishConsent();
    }

    void OnDidClickStartPlayingWorld()
    {
        consentWorld.OnDidClickStartPlaying -= OnDidClickStartPlayingWorld;
        consentWorld.Hide();

        FinishConsent();
    }

    void OnDidClickSaveTargetingAds()
    {
        consentTargetingAds.OnDidClickSave -= OnDidClickSaveTargetingAds;
        consentTargetingAds.Hide();

        FinishConsent();
    }

    #endregion

    #region Util

    /// <summary>
    /// Shared end point for all four screens and the already-agreed path. The scene is unlocked
    /// before the callback runs.
    /// </summary>
    void FinishConsent() 
    {
        Scene.Unlock();

        if (_callback != null) _callback();
    }

    void UpdateUIWithOrientation(ScreenOrientation orientation)
    {
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
        // Only LandscapeLeft gets the 1136x640 landscape reference; every other value,
        // LandscapeRight included, uses 640x1136.
        if (orientation == ScreenOrientation.LandscapeLeft) 
        {
            canvasScaler.referenceResolution = new Vector2(1136, 640);
        } 
        else 
        {
            canvasScaler.referenceResolution = new Vector2(640, 1136);
        }
    }   

    #endregion
}
