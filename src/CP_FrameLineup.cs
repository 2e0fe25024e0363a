/*
 * Lineup frame that logs an impression only once all four corners of its rect project inside the
 * screen, as seen by the lineup camera.
 */
using System;
using UnityEngine;

public class CP_FrameLineup : CrossPromotionFrame
{
	/// <summary>
	/// Rect.zero marks it as not yet computed. It is filled on first use and then shared by every
	/// instance.
	/// </summary>
	private static Rect _screenBounds;

	private Rect ScreenBounds
	{
		get
		{
			if (CP_FrameLineup._screenBounds == Rect.zero)
			{
				CP_FrameLineup._screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);
			}
			return CP_FrameLineup._screenBounds;
		}
	}

	private void Start()
	{
		this.cam = CrossPromotionManagerV2.Instance.cam_lineup;
		if (this.rect == null)
		{
			this.rect = base.GetComponent<RectTransform>();
		}
	}

	protected override bool CanImpress()
	{
		return this.IsFullyVisibleFrom(this.rect, this.cam);
	}

	/// <summary>
	/// Projects each world corner through the camera and counts those whose x and y fall inside the
	/// screen rect. The result is 0 to 4.
	/// </summary>
	private int CountCornersVisibleFrom(RectTransform rectTransform, Camera camera)
	{
		Vector3[] corners = new Vector3[4];
		rectTransform.GetWorldCorners(corners);
		int count = 0;
		for (int i = 0; i < corners.Length; i++)
		{
			Vector3 screenPoint = camera.WorldToScreenPoint(corners[i]);
			if (this.ScreenBounds.Contains(screenPoint))
			{
				count++;
			}
		}
		return count;
	}

	private bool IsFullyVisibleFrom(RectTransform rectTransform, Camera camera)
	{
		return this.CountCornersVisibleFrom(rectTransform, camera) == 4;
	}

	private bool IsVisibleFrom(RectTransform rectTransform, Camera camera)
	{
		return this.CountCornersVisibleFrom(rectTransform, camera) > 0;
	}
}
