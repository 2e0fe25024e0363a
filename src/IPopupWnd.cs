/*
 * Handler of a popup, a direct child of the "PopupWnd" root. Scene sends OnEnterPopup with the
 * ShowPopup parameter (or the popup object) and OnLeavePopup when it closes.
 */
public interface IPopupWnd : IHandlerBase
{
	void OnEnterPopup(object param);
	void OnLeavePopup();
}
