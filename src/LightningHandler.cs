/*
 * Play starts the sprite animation, then destroys the GameObject after 0.8 seconds, whether or not
 * the clip has finished.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class LightningHandler : BMRecycler {

	public tk2dSpriteAnimator animator;
	
	public void DoDataExchange() {
	}

	public void Play() {
		StartCoroutine( StartAnimation() );
	}
	
	IEnumerator StartAnimation() {
		animator.Play();

		yield return new WaitForSeconds(0.8f);

		Debugger.Assert(this != null, "LightningHandler  == null");
		if (this != null) {
			Destroy(gameObject);
		}
	}
}
