/*
 * Drives the settings menu popup, whose button set depends on the scene name passed as the
 * parameter. OnEnterPopup shows or hides buttons, collects the ones that should fan out into
 * items, stacks them at the menu button and starts a coroutine that slides them out. Toggle
 * handlers flip the sound and notification settings and call SetBtn to redraw the on/off icons.
 * Closing runs the reverse slide first and closes MenuPopup only from that animation's completion
 * callback. The curtain object is shown for the length of each slide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Holoville.HOTween;
using UnityEngine;

public class MenuPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;

	public GameObject bottom;

	public GameObject bg;

	public tk2dSprite menu;
	public tk2dSprite bgm;
	public tk2dSprite sfx;
	public tk2dSprite notice;
	public tk2dSprite feedback;
	public tk2dSprite exit;
	public tk2dSprite gamecenter;
	public tk2dSprite menuIcon;
	public tk2dSprite bgmIcon;
	public tk2dSprite sfxIcon;
	public tk2dSprite noticeIcon;
	public tk2dSprite gamecenterIcon;
	/// <summary>
	/// Holds the buttons that take part in the open and close slides, in fan-out order. It is
	/// rebuilt on every entry, and an item's index decides how far it travels.
	/// </summary>
	private List<GameObject> items = new List<GameObject>();

	private string sceneName = string.Empty;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{

		// The parameter must be a string; a null here would make the Equals calls below throw.
		sceneName = (string)param;

		bg.SetActive(true);

		notice.gameObject.SetActive(false);
		feedback.gameObject.SetActive(false);
		gamecenter.gameObject.SetActive(false);
		exit.gameObject.SetActive(true);

		// bgm and sfx are always the first two entries and each scene branch appends the rest. A
		// scene name matching no branch leaves only these two sliding, while exit stays active in
		// place.
		items.Clear();
		items.Add(bgm.gameObject);
		items.Add(sfx.gameObject);

		menuIcon.spriteName = "icon_list";
		// In PlayScene the list is bgm, sfx, exit, so exit slides (2 + 1) × 1.7 = 5.1 units.
		if (sceneName.Equals("PlayScene"))
		{
            notice.gameObject.SetActive(false);
            feedback.gameObject.SetActive(false);
            gamecenter.gameObject.SetActive(false);
			items.Add(exit.gameObject);
			menuIcon.spriteName = "icon_menu";
		}
		else if (sceneName.Equals("LevelScene"))
		{
			gamecenter.gameObject.SetActive(false);
			items.Add(notice.gameObject);
			items.Add(feedback.gameObject);
			items.Add(exit.gameObject);
		}
		else if (sceneName.Equals("MainScene"))
		{
			// MainScene has no exit button, so gamecenter lands at index 4 and slides 5 × 1.7 =
			// 8.5 units; its icon follows the platform store.
			items.Add(notice.gameObject);
			exit.gameObject.SetActive(false);
			items.Add(feedback.gameObject);
			items.Add(gamecenter.gameObject);

			if (PriveLio.Platform.Info.storeType == PlatformContext.StoreType.AppleStore)
			{
				gamecenterIcon.spriteName = "icon_gamecenter";
			}
			else
			{
				gamecenterIcon.spriteName = "icon_googleplay";
			}
		}

		BunnyBannerAnchor.SetBottomPosition (bottom);

		// The order matters: icons are set first, then the buttons are stacked at the menu
		// position, and only then does the open animation read each localPosition to build its
		// slide target.
		SetBtn();
		InitBtnPosition();
		StartCoroutine(CoBtnOpenAnimation());

		OnChinesization ();

		Debug.Log ("lordetec-广告点击暂停按钮-MenuPopupHandler--OnEnterPopup:" + sceneName);
        MyAdvertisementManager.OnShowInnerAds(Condition.Pause);
	}

	public void OnLeavePopup()
	{
	}

	private void InitBtnPosition()
	{
		// Each button is placed at the menu button's position, one unit further along +z than the
		// one before, so the stacked buttons sit at distinct depths.
		bgm.transform.localPosition = menu.transform.localPosition + Vector3.forward * 1;
		sfx.transform.localPosition = menu.transform.localPosition + Vector3.forward * 2;

		feedback.transform.localPosition = menu.transform.localPosition + Vector3.forward * 3;
		exit.transform.localPosition = menu.transform.localPosition + Vector3.forward * 4;
		gamecenter.transform.localPosition = menu.transform.localPosition + Vector3.forward * 5;
	}

	private IEnumerator CoBtnOpenAnimation()
	{
		curtain.SetActive(true);
		// Each target is the current position plus (i + 1) × 1.7 to the right, e.g. index 0 moves
		// 1.7 units and index 1 moves 3.4.
		for (int i = 0;i < items.Count;i++)
		{
			HOTween.To(items[i].transform, 0.2f,
			            new TweenParms().Prop("localPosition", items[i].transform.localPosition + Vector3.right * (i+1) * 1.7f));
		}
		yield return new WaitForSeconds(0.2f);
		curtain.SetActive(false);
	}

	private IEnumerator CoBtnCloseAnimation(Action end)
	{
		curtain.SetActive(true);

		for (int i = 0;i < items.Count;i++)
		{
			// Return targets use the item's list index for depth, (i + 1) units forward of the
			// menu button, rather than the fixed per-button offsets used by InitBtnPosition.
			HOTween.To(items[i].transform, 0.2f,
			            new TweenParms().Prop("localPosition",  menu.transform.localPosition + Vector3.forward * (i + 1)));
		}

		yield return new WaitForSeconds(0.2f);

		// The completion callback runs after the 0.2 s wait and before the curtain is hidden.
		if (end != null)
			end();

		curtain.SetActive(false);
	}

	private void OnClickSettingBgm()
	{
        Debug.Log("lordetec--MenuPopupHandler--OnClickSettingBgm");
        // The flag is flipped before Director applies it, so the music reflects the new state;
        // SetBtn then redraws the icon.
        BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
		Director.Instance.BGMSetting();
		BMSoundHelper.Play("common_button");
		SetBtn();
	}

	private void OnClickSettingSfx()
	{
        Debug.Log("lordetec--MenuPopupHandler--OnClickSettingSfx");
        BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
		BMSoundHelper.Play("common_button");
		SetBtn();
	}

	private void OnClickSettingNotice()
	{
        Debug.Log("lordetec--MenuPopupHandler--OnClickSettingNotice");
        BMSoundHelper.Play("common_button");
		// The notification option is saved at once, then alarms are registered or all removed to
		// match it.
		DataContainer<Data.Root>.Data.options.record.notice = !DataContainer<Data.Root>.Data.options.record.notice;
        DataContainer<Data.Root>.Data.options.SaveContext();
		
		if (DataContainer<Data.Root>.Data.options.record.notice)
		{
			BunnyPopAlarm.RegisterAlarm();
		}
		else
		{
			BunnyPopAlarm.AllUnRegister();
		}
		SetBtn();
	}

	private void OnClickFeedBack()
	{
        Debug.Log("lordetec--MenuPopupHandler--OnClickFeedBack");
        BMSoundHelper.Play("common_button");
		SeltaVex.Share.SendFeedback();
		OnClickClose();
	}

	private void OnClickExit()
	{
        Debug.Log("lordetec--MenuPopupHandler--OnClickExit");
        // bg is hidden before leaving. Only PlayScene and LevelScene act further: the first
        // notifies PlaySceneHandler and the second returns to MainScene.
        bg.SetActive(false);
		BMSoundHelper.Play("common_button");
		if (sceneName.Equals("PlayScene"))
		{
			Scene.SendMessage<PlaySceneHandler>("OnClickExit",null);
			OnClickClose();
		}
		else if (sceneName.Equals("LevelScene"))
		{
			Scene.ChangeTo("MainScene");
			OnClickClose();
		}
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		// Scene.ClosePopup waits for the animation's completion callback, so the buttons finish
		// sliding back before the popup closes.
		StartCoroutine(CoBtnCloseAnimation(() => { 
            Scene.ClosePopup("MenuPopup"); 
        }));
	}

	private void OnClickAchievement()
	{
        Debug.Log("lordetec--MenuPopupHandler--OnClickAchievement");
        BMSoundHelper.Play("common_button");
		// Outside the Apple store, this handler only opens GooglePlayPopup.
		if (PriveLio.Platform.Info.storeType != PlatformContext.StoreType.AppleStore)
		{
			Scene.ShowPopup("GooglePlayPopup");
		    return;
		}

		if (PriveLio.Context.SocialPlatformBase.Authenticated)
		{
			AchievementReporter.SyncSocial();
			AchievementReporter.SyncLeader();
			PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
			return;
		}

		// The scene stays locked with the loading state until the authentication callback runs.
		// That callback unlocks on both outcomes before acting on the result.
		Scene.Lock("Loading");
		PriveLio.Context.SocialPlatformBase.Authenticate((success) =>
		{
			Scene.Unlock();
			if (success)
			{
				AchievementReporter.SyncSocial();
				AchievementReporter.SyncLeader();
				PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
				PriveLio.Context.SocialPlatformBase.Authenticate(null);
			}
			else
			{
				Debug.LogWarning("SocialInit Fail");
			}
		});
	}

	private void OnClickChangeConsentStatus()
	{
        Debug.Log("lordetec--MenuPopupHandler--OnClickChangeConsentStatus");
        BMSoundHelper.Play("common_button");
		BMConsent.ShowOptOutAdsSetting(null);
	}

	void SetBtn()
	{
        // The icons come only from the current settings, so calling this after any toggle keeps
        // them in sync.
        bgmIcon.spriteName = BMSoundHelper.EnableBGM ? "icon_bgm_on" : "icon_bgm_off";
        sfxIcon.spriteName = BMSoundHelper.EnableSFX ? "icon_sfx_on" : "icon_sfx_off";
		noticeIcon.spriteName = DataContainer<Data.Root>.Data.options.record.notice ? "icon_noti_on" : "icon_noti_off";
	}

	void OnEscape()
	{
        Debug.Log("lordetec--MenuPopupHandler--OnEscape");
        OnClickClose();
	}

	// 多语言
	void OnChinesization()
	{
		// Transform.Find returns null if this child path is absent, which would make the
		// GetComponent call throw.
		Transform myTransform = transform.Find("Form/bottom/consent/label");
		TMPro.TextMeshPro myText = myTransform.GetComponent<TMPro.TextMeshPro>();
		myText.text = "";
	}

}
