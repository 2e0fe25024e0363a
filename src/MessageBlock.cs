/*
 * Places a fading panel, a circle and a text in front of a camera, scaled to fill its view. Show
 * parents the block to the camera, starts the plane's fade-in and the circle's Round motion, then
 * sizes and centres the children. Hide fades the plane out and deactivates the object only once
 * that fade completes.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using SeltaVex;

public class MessageBlock : MonoBehaviour
{
	public GameObject circle;
	public GameObject message;
	public GameObject plane;
	/// <summary>
	/// Passed to FadeIn as the plane's fade level.
	/// </summary>
	public float fadeTarget = 0.5f;

	public string Text {
		get { return message.GetComponent<TextMesh>().text; }
		set { message.GetComponent<TextMesh>().text = value; }
	}

	/*====================================================================================================

	    Init & Dest

	====================================================================================================*/	

	public void Show(Camera cam)
	{
		transform.parent = cam.transform;
		plane.FadeIn(0.3f, fadeTarget);
		circle.Round(28, 60f, false);
		// After parenting, local z 1 keeps the block one unit in front of the camera.
		transform.localPosition = new Vector3(0f, 0f, 1f);
		UpdateScale(cam);

		// 상하단 위치.
		tk2dCamera c = cam.GetComponent<tk2dCamera>();
		if (c != null) {
			// Inherited configuration, when set, overrides the camera's own settings.
			var setting = (c.InheritConfig == null) ? c.CameraSettings : c.InheritConfig.CameraSettings;
			// With a bottom-left origin the view centre is not local (0,0); extents (0, 0, 640,
			// 960) move the block to (320, 480, 1).
			if(setting.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft) {
				Rect r = c.ScreenExtents;
				transform.localPosition = new Vector3(r.x + (r.width * 0.5f), r.y + r.height * 0.5f, 1f);
			}
		}
	}

	public void Hide()
	{
		plane.FadeOut(0.3f, false, ()=> {
			// Deactivating inside the callback lets the fade finish first.
			gameObject.SetActive(false);
		});
	}

	public void SetPlaneColor(Color color)
	{
		// Renderer.material gives this renderer its own material copy, so other objects sharing it
		// keep their colour.
		plane.GetComponent<Renderer>().material.color = color;
	}

	/*====================================================================================================

	    Private

	====================================================================================================*/

	void UpdateScale(Camera cam)
	{
		Debugger.Assert(cam != null);

		Vector3 scale = GetCameraScale(cam);

		circle.transform.localScale = Vector3.one * scale.x;
		// Text size and its drop below centre both follow view width.
		message.transform.localScale = Vector3.one * (scale.x * 0.022500057f);
		message.transform.localPosition = new Vector3(0f, -0.15f * scale.x, 1f);
		plane.transform.localScale = scale;
	}

	Vector3 GetCameraScale(Camera cam)
	{
		tk2dCamera c = cam.GetComponent<tk2dCamera>();
		if(c!= null)
		{
			Rect rect = c.ScreenExtents;			
			return new Vector3(rect.width, c.ScreenExtents.height, 1f);
		}
		else
		{
			// Orthographic size 5 with aspect 0.5625 gives height 10 and width 5.625.
			float screenHeight = cam.orthographicSize * 2.0f;
			return new Vector3(screenHeight * cam.aspect, screenHeight, 1f);
		}
	}
}
