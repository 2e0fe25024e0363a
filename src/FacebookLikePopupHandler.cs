/*
 * Offers coins for opening the game's Facebook page. Both the open and decline choices set a flag
 * in the tutorial record, save it, log an analytics event and close. The plain close button
 * records nothing.
 */
using PriveLio;
using UnityEngine;

public class FacebookLikePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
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
	}

	public void OnLeavePopup()
	{
	}

	private void OnClickOpenLike()
	{
		BMSoundHelper.Play("common_button");
		// The recover point is set before Application.OpenURL leaves the app.
		Platform.SetRecoverPoint("BunnyPopLike");
		Application.OpenURL("https://www.facebook.com/profile.php?id=0000000000000000");
		DataContainer<Data.Root>.Data.tutorialdata.record.isOpendFacebookLike = true;
		DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
		// The 40 coins are granted as soon as the page is opened.
		Wallet.Gain("bunnycoin", 40, "facebookLike");
		DWATTHelper.logEvent("FacebookLike", "true", string.Empty);
		Scene.ClosePopup("FacebookLikePopup");
	}

	private void OnClickNoThanks()
	{
		BMSoundHelper.Play("common_button");
		DataContainer<Data.Root>.Data.tutorialdata.record.isClosedFacebookLike = true;
		DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
		DWATTHelper.logEvent("FacebookLike", "false", string.Empty);
		Scene.ClosePopup("FacebookLikePopup");
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("FacebookLikePopup");
	}

	private void OnEscape()
	{
		Scene.ClosePopup("FacebookLikePopup");
	}
}
