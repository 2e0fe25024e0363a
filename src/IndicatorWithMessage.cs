/*
 * Shows a full-screen dark overlay with a centred message while the device's native activity
 * indicator spins, and removes both on Hide. A single shared instance is created lazily by
 * Initialize on a new object carrying a screen-space overlay Canvas. Adding the component runs
 * Awake at once, which builds the panel and text children before Show writes the message. Show and
 * Hide are static and always act through that one instance.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using UnityEngine.UI;

/// <summary>
/// 안드로이드 로딩 표시와 함게 메시지를 표시합니다.
/// </summary>
public class IndicatorWithMessage : MonoBehaviour
{
	public string Text {
		get { return message.text; }
		set {
			Debugger.Assert(message != null, "IndicatorWithMessage.Text : Message is null.");
			message.text = value;
		}
	}

	static IndicatorWithMessage instance;
	Text message;

	/*====================================================================================================

	    Init & Dest

	====================================================================================================*/

	void Awake()
	{
		// Awake skips building when the text already exists, so the panel and text are made at
		// most once per component.
		if (message != null) return;

		GameObject panelObj = new GameObject("Panel");
		RectTransform panel = panelObj.AddComponent<RectTransform>();
		panel.SetParent(GetComponent<RectTransform>(), false);
		// Zero offsets with anchors 0 to 1 stretch the panel over the whole parent canvas, which
		// covers the full screen.
		panel.pivot = Vector2.one * 0.5f;
		panel.anchorMin = Vector2.zero;
		panel.anchorMax = Vector2.one;
		panel.offsetMin = Vector2.zero;
		panel.offsetMax = Vector2.zero;

		panelObj.AddComponent<CanvasRenderer>();
		Image panelImage = panelObj.AddComponent<Image>();
		// Alpha 0.8 dims the game behind the message without hiding it completely.
		panelImage.color = new Color(0f, 0f, 0f, 0.8f);

		GameObject textObj = new GameObject("Text");
		RectTransform text = textObj.AddComponent<RectTransform>();
		text.SetParent(panel, false);
		text.pivot = Vector2.one * 0.5f;
		// Anchors at vertical middle spanning full width keep the text centred across the screen.
		text.anchorMin = new Vector2(0f, 0.5f);
		text.anchorMax = new Vector2(1f, 0.5f);

		textObj.AddComponent<CanvasRenderer>();
		message = textObj.AddComponent<Text>();
		// The font comes from the Resources path "SystemFont"; if that asset is missing or not a
		// Font, the cast yields null.
		message.font = Resources.Load("SystemFont") as Font;
		message.alignment = TextAnchor.MiddleCenter;
		// Best fit shrinks long messages to fit, never growing past size 30.
		message.resizeTextForBestFit = true;
		message.resizeTextMaxSize = 30;
		message.color = Color.white;

		// The style is set once, before any StartActivityIndicator call.
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
	}

	/*====================================================================================================

	    Public

	====================================================================================================*/

	public static void Show(string message)
	{
		if (instance == null) {
			// Even Hide creates the overlay first, so instance is never null below.
			Initialize();
		}

		instance.gameObject.SetActive(true);
		instance.Text = message;
		// The spinner is drawn by the platform, separate from this canvas.
		Handheld.StartActivityIndicator();
	}

	public static void Hide()
	{
		if (instance == null) {
			Initialize();
		}

		Handheld.StopActivityIndicator();
		instance.gameObject.SetActive(false);
	}

	/*====================================================================================================

	    Static

	====================================================================================================*/	

	static void Initialize()
	{
		if (instance != null) return;

		GameObject obj = new GameObject("__IndicatorWithMessage__");
		RectTransform rt = obj.AddComponent<RectTransform>();

		Canvas c = obj.AddComponent<Canvas>();
		c.renderMode = RenderMode.ScreenSpaceOverlay;

		// AddComponent triggers Awake immediately on this active object, so message is ready when
		// Show sets Text.
		instance = obj.AddComponent<IndicatorWithMessage>();
	}
}
