/*
 * Main-screen frame that uses the main camera and the base rule that any assigned ad may be
 * impressed at once.
 */
using UnityEngine;

public class CP_FrameMain : CrossPromotionFrame
{
	private void Start()
	{
		this.cam = CrossPromotionManagerV2.Instance.cam_main;
		if (this.rect == null)
		{
			this.rect = base.GetComponent<RectTransform>();
		}
	}
}
