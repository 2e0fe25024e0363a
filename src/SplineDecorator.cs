/*
 * Spawns copies of the item prefabs at even steps along the spline, optionally turned to face
 * along the curve, while Clear destroys every child immediately; Build does not clear first, so
 * calling it twice without Clear leaves two sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineDecorator : MonoBehaviour {
	public BezierSpline spline;
	public int frequency;
	public bool lookForward;
	public Transform[] items;
	public Vector3 offset;

	static System.Action<GameObject> destroyChild = (GameObject child) => {
		DestroyImmediate (child);
	};

	public void Clear ()
	{
		// Children are collected into a list first so that destroying them does not change the
		// transform while it is being enumerated.
		List<GameObject> children = new List<GameObject> ();
		foreach (Transform child in transform) {
			children.Add (child.gameObject);
		}

		children.ForEach (destroyChild);
	}

	public void Build () {
		if (frequency <= 0 || items == null || items.Length == 0) {
			return;
		}
		// Example: frequency 2 and 3 items give 6 copies; an open spline steps 1/5 so they span 0
		// to 1, a loop steps 1/6 so the last copy does not land on the first, and a single copy
		// uses 1/1 instead of dividing by zero.
		float stepSize = frequency * items.Length;
		if (spline.Loop || stepSize == 1f) {
			stepSize = 1f / stepSize;
		} else {
			stepSize = 1f / (stepSize - 1f);
		}
		int count = 0;
		for (int p = 0; p < frequency; p++) {
			for (int i = 0; i < items.Length; i++) {
				Transform item = Instantiate(items [i]) as Transform;
				item.name = items [i].name + "_" + count.ToString ();
				Vector3 position = spline.GetPointByDistance(count * stepSize) + offset;
				item.transform.localPosition = position;
				if (lookForward) {
					item.transform.LookAt(position + spline.GetDirection(count * stepSize));
				}
				item.parent = transform;
				count++;
			}
		}
	}
}
