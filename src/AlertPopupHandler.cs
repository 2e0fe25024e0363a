/*
 * Runs a plain alert popup. It plays a sound when the popup opens and when it closes, and closes
 * itself by the name "AlertPopup" from the close button, the OK button or escape.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using static PriveLio.Context;

using Holoville.HOTween;

using Tween = Holoville.HOTween.HOTween;
using TweenParms = Holoville.HOTween.TweenParms;

public class AlertPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    tk2dCamera cam;

    [SerializeField]
    GameObject curtain;
 
    public enum EXIT_RESULT
    {
        STAY,
        RETRY,
        QUIT
    }

    // IHandlerBase implementation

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

    void OnClickClose()
    {
        BMSoundHelper.Play("common_button");
        Scene.ClosePopup("AlertPopup");
    }

    void OnClickOk()
    {
        BMSoundHelper.Play("common_button");
        Scene.ClosePopup("AlertPopup");
    }

    /// <summary>
    /// Escape closes the same popup as the two buttons, but without the button click sound.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup("AlertPopup");
    }
}
