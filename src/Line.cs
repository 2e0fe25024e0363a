/*
 * Holds the two endpoint positions, p0 and p1, of a straight segment as serialized component
 * fields.
 */
using UnityEngine;

public class Line : MonoBehaviour {
	public Vector3 p0;
	public Vector3 p1;
}
