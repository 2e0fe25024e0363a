/*
 * Prompts the player to send feedback by mail. Choosing mail sets and saves isOpendReviewMail,
 * calls SendFeedback and closes with true. Close and escape close with false.
 */
using PriveLio;
using UnityEngine;

public class FeedBackPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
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
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
	}

	private void OnClickMail()
	{
        Debug.Log("dev--FeedBackPopupHandler--OnClickMail");
        BMSoundHelper.Play("common_button");
		DataContainer<Data.Root>.Data.tutorialdata.record.isOpendReviewMail = true;
		DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
		SeltaVex.Share.SendFeedback();
		Scene.ClosePopup("FeedBackPopup", true);
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("FeedBackPopup", false);
	}

	private void OnEscape()
	{
		Scene.ClosePopup("FeedBackPopup", false);
	}
}
