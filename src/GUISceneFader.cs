/*
 * Draws a full-screen tinted label whenever fadeColor has visible alpha. FadeIn and FadeOut create
 * the instance on demand and tween fadeColor through HOTween.
 */
using UnityEngine;
using Holoville.HOTween;
using SeltaVex;

public class GUISceneFader : SingletonMonoBehaviour<GUISceneFader>
{
	private GUIStyle backgroundStyle;
	public Color fadeColor = new Color(0f, 0f, 0f, 0.3f);
	
	void Start()
	{
		backgroundStyle = new GUIStyle();
		backgroundStyle.normal.background = BMTool.CreateDummyTexture(32, 32, Color.black);
	}

	public static void ValidateInstance()
	{
		if (null == Instance) {
			PriveLio.GameObjectExt.CreateTemporaryGameObjectWithComponent<GUISceneFader>();
		}
	}

	public static void FadeIn(float sec)
	{
		ValidateInstance();
		// The tween targets the field by its name, so renaming fadeColor breaks fading. Both
		// tweens also set the colour to black whatever tint it had.
		HOTween.To(Instance, sec, "fadeColor", new Color(0, 0, 0, 0));
	}

	public static void FadeOut(float sec, float alpha)
	{
		ValidateInstance();
		HOTween.To(Instance, sec, "fadeColor", new Color(0, 0, 0, alpha));
	}

	void OnGUI()
	{
		// With the default alpha of 0.3 the overlay already shows before any fade.
		if (fadeColor.a > 0f) {
			GUI.color = fadeColor;
			// A low depth draws this label above OnGUI controls that use a higher depth.
			GUI.depth = -1000;
			// The label starts 10 px beyond the left and top edges. At a width of 1920 it spans
			// -10 to 1920 horizontally.
			GUI.Label( new Rect(-10f, -10f, Screen.width + 10, Screen.height + 10),
			           (Texture)null,
			           backgroundStyle);
		}
	}
}
