/*
 * Asks whether the player enjoys the game and reports the answer as a string result: "Rate" for
 * review, "FeedBack" for mail and "Close" otherwise. The caller decides which follow-up popup, if
 * any, to open.
 */
using PriveLio;
using UnityEngine;

public class HavingFunPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	[SerializeField]
	private UnityEngine.Camera cam;

	[SerializeField]
	private GameObject curtain;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("popup_in");
		OnChinesization();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
	}

	private void OnClickReview()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("HavingFunPopup", "Rate");
	}

	private void OnClickMail()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("HavingFunPopup", "FeedBack");
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("HavingFunPopup", "Close");
	}

	private void OnEscape()
	{
		// Escape reports the same "Close" result as the close button.
		Scene.ClosePopup("HavingFunPopup", "Close");
	}

	private void OnChinesization()
	{
		// Labels are found by hierarchy path. If a path is missing, Find returns null and
		// GetComponent throws.
		transform.Find("Form/bg/title-bg/title").GetComponent<TMPro.TextMeshPro>().text = "玩的开心?";
		transform.Find("Form/bg/bg-in2/message").GetComponent<TMPro.TextMeshPro>().text = "你喜欢保护泡泡龙吗?";
		transform.Find("Form/btn/notreally/text").GetComponent<TMPro.TextMeshPro>().text = "不完全";
		transform.Find("Form/btn/loveit/text").GetComponent<TMPro.TextMeshPro>().text = "很喜欢!";
	}
}
