/*
 * A timed effect that destroys its own GameObject two seconds after Play starts its coroutine.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class LightningFullHandler : BMRecycler {

	public void DoDataExchange() {
	}
	
	public void Play() {
		StartCoroutine( StartAnimation() );
	}

	IEnumerator StartAnimation() {
		yield return new WaitForSeconds(2.0f);

		Debugger.Assert(this != null, "LightningFullHandler  == null");
		if (this != null) {
			Destroy(gameObject);
		}
	}
}
