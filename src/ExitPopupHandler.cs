/*
 * Asks the player to confirm leaving and returns the choice as an EXIT_RESULT through ClosePopup.
 * In the scene named "MainScene" the stay button is shown; in any other scene the retry button
 * takes its place. Close and escape both report STAY.
 */
using PriveLio;
using UnityEngine;

public class ExitPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	/// <summary>
	/// This value is passed as the close result, and the caller acts on it.
	/// </summary>
	public enum EXIT_RESULT
	{
		STAY,
		RETRY,
		QUIT
	}

	[SerializeField]
	private tk2dCamera cam;

	[SerializeField]
	private GameObject curtain;

	public GameObject stay;

	public GameObject retry;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("popup_in");
		// Exactly one of stay and retry is active, chosen by the current scene's name.
		if (Scene.CurrentScene().name == "MainScene")
		{
			stay.SetActive(true);
			retry.SetActive(false);
		}
		else
		{
			stay.SetActive(false);
			retry.SetActive(true);
		}
		OnChinesization();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("ExitPopup", EXIT_RESULT.STAY);
	}

	private void OnClickOk()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("ExitPopup", EXIT_RESULT.QUIT);
	}

	private void OnClickRetry()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("ExitPopup", EXIT_RESULT.RETRY);
	}

	private void OnEscape()
	{
		Scene.ClosePopup("ExitPopup", EXIT_RESULT.STAY);
	}

	private void OnChinesization()
	{
		transform.Find("Form/btn/ok/text").GetComponent<TMPro.TextMeshPro>().text = "退出";
		transform.Find("Form/btn/stay/text").GetComponent<TMPro.TextMeshPro>().text = "一直玩!";
		transform.Find("Form/btn/retry/text").GetComponent<TMPro.TextMeshPro>().text = "重新开始";
		transform.Find("Form/bg/titleBg/title").GetComponent<TMPro.TextMeshPro>().text = "退出游戏吗?";
		transform.Find("Form/bg/inBg2/message").GetComponent<TMPro.TextMeshPro>().text = "你确定?";
	}
}
