/*
 * A loading screen. Once the BMConsent.Begin callback runs, it scales its background to cover the
 * camera and starts loading the "Play" scene asynchronously. Each frame it then shows load
 * progress as a percent in both the text and the progress bar.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class LoadingHandler : MonoBehaviour {
    public tk2dCamera cam;
    public tk2dProgress progress;
    public TMPro.TextMeshPro progressText;
	
    private AsyncOperation asyncOp;

    private void Start() {
        DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "IN");
        BMConsent.Begin(() => {
            StretchScale();
            asyncOp = Application.LoadLevelAsync("Play");
            Handheld.StartActivityIndicator();
        });
    }

    private void Update() {
        // Stays null until the consent callback runs, so no progress is shown before that.
        if (asyncOp == null) {
            return;
        }

        float progress = asyncOp.progress;
        // Clamping keeps the display at or below 100. For example, 0.45 shows "45%".
        if (progress > 1f) {
            progress = 1;
        }

        int percent = (int)(progress * 100);
        progressText.text = "Gathering Bubbles... " + percent + "%";
        SetProgress(progress * 100);
    }

    private void SetProgress(float progressValue) {
        progress.Percent = progressValue;
    }

    private void StretchScale() {
        Texture tex = GetComponent<Renderer>().sharedMaterial.mainTexture;
        Rect screenRect = cam.ScreenExtents;

        float ratio = (float)tex.width / tex.height;
        float screenRatio = screenRect.width / screenRect.height;

        // The background is scaled to cover the screen. A 2:1 texture on a 1.5 screen 10 high
        // becomes 20 by 10, so the width overflows and the height fits.
        if (ratio > screenRatio) {
            transform.localScale = new Vector3(screenRect.height * ratio, screenRect.height, 1);
        } else {
            transform.localScale = new Vector3(screenRect.width, screenRect.width / ratio, 1);
        }
    }
}
