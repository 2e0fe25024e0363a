/*
 * Shows the level-failed popup after requesting an interstitial ad. It picks the background, the
 * character and the mission text from the level's clear condition. The close result is true for
 * retry and false for close or escape. Each close first checks IsPopupOpen so a repeated press
 * does not close the popup twice.
 */
using PriveLio;
using UnityEngine;

public class FailPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	public tk2dSprite bg_in;

	public GameObject wolf;

	public GameObject baby;

	public GameObject carrots;

	public tk2dSlicedSprite bg;

	public TMPro.TextMeshPro missionText;

	private Data.Level level;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
        Debug.Log("dev--广告闯关失败");
		MyAdvertisementManager.OnShowInnerAds(5);//闯关失败插屏广告
		BMSoundHelper.Play("popup_in");
		// The parameter must be a Data.Level, or the cast throws.
		level = (Data.Level)param;
		baby.SetActive(false);
		carrots.SetActive(false);
		wolf.SetActive(false);
		OnChinesization();
		// Baby rescue is checked before the wolf kill, so a level with both flags shows the baby
		// version. Carrots are the fallback when neither flag is set.
		if (level.clearCondition.isGetBaby)
		{
			bg.spriteName = "bg_popup_normal-out";
			bg_in.spriteName = "bg_cha-fail";
			baby.SetActive(true);
			missionText.text = "你没能救下\n所有的\n小兔子…";
		}
		else if (level.clearCondition.isKillWolf)
		{
			bg.spriteName = "bg_popup_boss-out";
			bg_in.spriteName = "bg_cha-wolf";
			wolf.SetActive(true);
			missionText.text = "你没能打败\n那只狼…";
		}
		else
		{
			bg.spriteName = "bg_popup_normal-out";
			bg_in.spriteName = "bg_cha-fail";
			carrots.SetActive(true);
			missionText.text = "你没能把\n胡萝卜\n都收齐...";
		}
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
	}

	private void OnClickRetry()
	{
        Debug.Log("dev--广告FailPopupHandler重新开始");
        BMSoundHelper.Play("common_button");
		if (Scene.IsPopupOpen("FailPopup"))
		{
			Scene.ClosePopup("FailPopup", true);
		}
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		if (Scene.IsPopupOpen("FailPopup"))
		{
			Scene.ClosePopup("FailPopup", false);
		}
	}

	private void OnEscape()
	{
		if (Scene.IsPopupOpen("FailPopup"))
		{
			Scene.ClosePopup("FailPopup", false);
		}
	}

	private void OnChinesization()
	{
		transform.Find("Form/bg/title-bg/level").GetComponent<TMPro.TextMeshPro>().text = "失败";
		transform.Find("Form/btn/Retry/text").GetComponent<TMPro.TextMeshPro>().text = "重新开始";
	}
}
