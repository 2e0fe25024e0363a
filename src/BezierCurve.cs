using UnityEngine;

/// <summary>
/// Four control points in local space; GetPoint and GetVelocity throw if points has fewer than
/// four.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    public Vector3[] points;

    /** Get a point on the curve at parameter t (between 0 and 1). */
	public Vector3 GetPoint (float t) 
    {
		return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
	}
	
    /** Get the speed (derivative) of the curve at parameter t (between 0 and 1). */
    public Vector3 GetVelocity(float t)
    {
		// Subtracting the transformed origin turns the point transform into a direction transform
		// with scale and rotation, without translation.
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
	}
	
    /** Get the direction (normalised) of the curve at parameter t (between 0 and 1). */
    public Vector3 GetDirection(float t)
    {
		return GetVelocity(t).normalized;
	}

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, giving a straight
    /// default curve.
    /// </summary>
    public void Reset()
    {
        points = new Vector3[] {
			new Vector3(1f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(3f, 0f, 0f),
			new Vector3(4f, 0f, 0f)
		};
    }
}
