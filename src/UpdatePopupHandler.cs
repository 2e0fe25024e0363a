/*
 * Minimal popup handler whose only behavior is closing the update popup by name through Scene.
 */
using System.CodeDom.Compiler;
using UnityEngine;

public class UpdatePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	[SerializeField]
	private Camera cam;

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

	private void Close()
	{
		Scene.ClosePopup("UpdatePopup", null);
	}
}
