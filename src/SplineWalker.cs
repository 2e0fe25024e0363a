/*
 * Moves the object along the spline each frame, advancing progress by deltaTime/duration within
 * 0..1; past the end it clamps for Once, wraps for Loop, and otherwise reflects and runs backward
 * until it passes 0, then reflects forward again.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour {
	public BezierSpline spline;
	public float duration;
	public bool lookForward;
	public SplineWalkerMode mode;

	private float progress;
	private bool goingForward = true;

	private void Update () {
		if (goingForward) {
			progress += Time.deltaTime / duration;
			if (progress > 1f) {
				if (mode == SplineWalkerMode.Once) {
					progress = 1f;
				} else if (mode == SplineWalkerMode.Loop) {
					progress -= 1f;
				} else {
					// Example: progress 1.1 reflects to 0.9, so no time is lost at the turn.
					progress = 2f - progress;
					goingForward = false;
				}
			}
		} else {
			progress -= Time.deltaTime / duration;
			if (progress < 0f) {
				progress = -progress;
				goingForward = true;
			}
		}

		Vector3 position = spline.GetPoint(progress);
		transform.position = position;
		if (lookForward) {
			transform.LookAt(position + spline.GetDirection(progress));
		}
	}
}
