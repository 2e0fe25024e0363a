/*
 * Runs a popup whose OK button sets isOpendReview in the tutorial data, saves that record, calls
 * UncleBill.OpenStore and then closes the popup with true. Close and Escape only close it with
 * false, and Escape plays no sound.
 */
using PriveLio;
using PriveLio.Store;
using Holoville.HOTween;
using UnityEngine;

public class RatePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    [SerializeField] private tk2dCamera cam;

    [SerializeField] private GameObject curtain;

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

    private void OnClickOk()
    {
        BMSoundHelper.Play("common_button");
        DataContainer<Data.Root>.Data.tutorialdata.record.isOpendReview = true;
        DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
        UncleBill.OpenStore(null, true);
        Scene.ClosePopup("RatePopup", true);
    }

    private void OnClickClose()
    {
        BMSoundHelper.Play("common_button");
        Scene.ClosePopup("RatePopup", false);
    }


    private void OnEscape()
    {
        Scene.ClosePopup("RatePopup", false);
    }
}
