/*
 * Turns on one of three effect objects. Only the duo effect tints its particles, shows a colored
 * bubble and destroys itself after one second.
 */
using UnityEngine;

public class MatchAnimationHandler : BMRecycler {
	public GameObject matchEffect;
	public GameObject rainbowEffect;

	public GameObject duoMatchEffect;
	public ParticleSystem duoPak;
	public GameObject[] colorBubbles;
	private Color[] duoMatchColors = {
		new Color32(255, 24, 86, 255),
		new Color32(138, 255, 6, 255),
		new Color32(4, 180, 251, 255),
		new Color32(241, 255, 6, 255),
		new Color32(253, 92, 255, 255),
		new Color32(255, 111, 0, 255)
	};
	
	public void DoDataExchange() {
	}

	public void StartAnimation() {
		matchEffect.SetActive(true);
	}

	public void StartRainbowAnimation() {
		rainbowEffect.SetActive(true);
	}

	public void StartDuoAnimation(int color) {
		// color indexes both duoMatchColors and colorBubbles, so it must be between 0 and 5 and
		// also within colorBubbles.
		duoPak.startColor = duoMatchColors[color];
		colorBubbles[color].SetActive(true);
		duoMatchEffect.SetActive(true);
		
		Invoke("Destroy", 1f);
	}
	
	private void Destroy() {
		Destroy(gameObject);
	}
}
