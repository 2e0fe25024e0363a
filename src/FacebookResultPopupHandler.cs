/*
 * Shows the success view or the failure view from a bool parameter, keeping exactly one of the two
 * active.
 */
using PriveLio;
using UnityEngine;

public class FacebookResultPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	[SerializeField]
	private UnityEngine.Camera cam;

	[SerializeField]
	private GameObject curtain;

	public GameObject success;

	public GameObject fail;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		// The parameter must be a boxed bool, or the cast throws.
		bool flag = (bool)param;
		success.SetActive(flag);
		fail.SetActive(!flag);
	}

	public void OnLeavePopup()
	{
	}

	private void OnClosePopup()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("FacebookResultPopup");
	}
}
