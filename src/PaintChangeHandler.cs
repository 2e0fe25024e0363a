/*
 * An effect object that destroys itself two seconds after StartAnimation.
 */
using UnityEngine;

public class PaintChangeHandler : BMRecycler {
	
	public void DoDataExchange() {
	}

	public void StartAnimation() {
		Invoke("Destroy", 2f);
	}

	private void Destroy() {
		Destroy(gameObject);
	}
}
