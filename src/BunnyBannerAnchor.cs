/*
 * Finds the world-space Y of the bottom edge of the usable layout, raised by the ad banner's
 * height unless the player is ad-free, and places or spaces widgets against it. The banner height
 * is read and converted to world units only on the first call and cached in static fields, so
 * later camera or banner changes are not picked up.
 */
using UnityEngine;

public static class BunnyBannerAnchor {
	private static bool isSet = false;
	private static Vector2 fullScreenSize = Vector2.zero;
	private static float bannerHeightToWorldPointY = 0f;

	public static float GetBannerPositionY()
	{
		if (!isSet)
		{
			fullScreenSize = GetFullScreenSize ();
			int height = AdManager.GetBannerHeightInPixel ();
			// ScreenToWorldPoint gives the world Y of the banner's top pixel row; adding half the
			// view height turns it into a height above the bottom edge when the camera is centred
			// on Y 0.
			bannerHeightToWorldPointY = Camera.main.ScreenToWorldPoint (new Vector3 (0f, height, 0f)).y + (fullScreenSize.y / 2f);
			isSet = true;
		}
		// Example: a 10-unit-tall view returns -5 for ad-free players and -4 when the banner is 1
		// unit tall.
		if (PriveLio.Store.UncleBill.IsRich || PriveLio.Wallet.GetItemCount ("adfree") > 0) {
			return -Mathf.Abs (fullScreenSize.y) / 2f;
		} else {
			return -Mathf.Abs (fullScreenSize.y) / 2f + bannerHeightToWorldPointY;
		}
	}

	public static Vector2 GetScreenSize()
	{
		Vector3 min = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 0f, Camera.main.nearClipPlane));
		Vector3 max = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 1f, Camera.main.nearClipPlane));
		min.y = GetBannerPositionY ();
		return new Vector2 (max.x - min.x, max.y - min.y);
	}

	public static Vector2 GetFullScreenSize()
	{
		Vector3 min = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 0f, Camera.main.nearClipPlane));
		Vector3 max = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 1f, Camera.main.nearClipPlane));
		return new Vector2 (max.x - min.x, max.y - min.y);
	}

	public static float GetWidgetInterval(GameObject topMask, GameObject bottomMask, float originalwidgetInterval)
	{
		Vector3 topMaskLocalPosition = topMask.transform.localPosition;
		float apart = (Mathf.Abs(topMaskLocalPosition.y - 2f) + Mathf.Abs(bottomMask.transform.localPosition.y));

		// Example: apart 7 and interval 2 give quotient 3 and 7/4 = 1.75; the result is always
		// below the original interval and splits the span evenly.
		int quotient = (int)(apart / originalwidgetInterval);
		return apart / (quotient + 1);
	}

	public static void SetBottomPosition(GameObject bottom)
	{
		float positionY = BunnyBannerAnchor.GetBannerPositionY();
		bottom.transform.localPosition = new Vector3(bottom.transform.localPosition.x, positionY, bottom.transform.localPosition.z);
	}
}
