/*
 * Plays the Animator state named "missile", then destroys its own GameObject after two seconds.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class RocketHandler : BMRecycler {
	public Animator animator;

	public void DoDataExchange() {
	}

	public void Play() {
		StartCoroutine( StartAnimation() );
	}
	
	IEnumerator StartAnimation() {
		animator.Play("missile");

		yield return new WaitForSeconds(2.0f);

		Debugger.Assert(this != null, "RocketHandler  == null");
		if (this != null) {
			Destroy(gameObject);
		}
	}
}
