/*
 * Plays the death or the crack particle system, depending on the flag passed to Play. It then
 * destroys the GameObject after 1.2 seconds.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class WoodCrashHandler : BMRecycler {

	public ParticleSystem crack;
	public ParticleSystem death;
	
	public void DoDataExchange() {
	}

	public void Play(bool isDeath) {
		StartCoroutine( StartAnimation(isDeath) );
	}
	
	IEnumerator StartAnimation(bool isDeath) {
		if (isDeath) {
			death.Play();
		} else {
			crack.Play();
		}
		
		yield return new WaitForSeconds(1.2f);

		Debugger.Assert(this != null, "WoodCrashHandler  == null");
		if (this != null) {
			Destroy(gameObject);
		}
	}
}
