/*
 * Handler of an overlay, a direct child of the "UIOverlay" root. The message names keep their
 * original spelling ("Overay"), as Scene sends them by name.
 */
public interface IUIOverlay : IHandlerBase
{
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}
