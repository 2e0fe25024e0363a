/*
 * Shows a localized thank-you message. The close button and escape both close the popup with a
 * null result.
 */
using PriveLio;
using UnityEngine;

public class HavingFunCompletePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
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

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		// A null result tells the caller there is no choice to act on.
		Scene.ClosePopup("HavingFunCompletePopup", null);
	}

	private void OnEscape()
	{
		Scene.ClosePopup("HavingFunCompletePopup", null);
	}

	private void OnChinesization()
	{
		transform.Find("Form/bg/title-bg/title").GetComponent<TMPro.TextMeshPro>().text = "感谢!";
		transform.Find("Form/bg/bg-in2/message").GetComponent<TMPro.TextMeshPro>().text = "谢谢你的支持!";
		transform.Find("Form/btn/ok/text").GetComponent<TMPro.TextMeshPro>().text = "确定";
	}
}
