/*
 * A chain of cubic Bezier curves through local control points: 4 for the first curve and 3 more for
 * each next one, which starts at the last point of the one before. t runs 0..1 over the whole chain,
 * each curve taking an equal share; GetPointByDistance instead goes by length along the chain.
 * Points are returned in world space.
 */
using UnityEngine;

public class BezierSpline : MonoBehaviour
{
	public Vector3[] points;
	/// <summary>
	/// The chain ends where it starts.
	/// </summary>
	public bool Loop;

	int CurveCount { get { return (points.Length - 1) / 3; } }

	// Index of the first control point of the curve holding t; t becomes local to that curve.
	int GetCurve(ref float t)
	{
		if (t >= 1f)
		{
			t = 1f;
			return (CurveCount - 1) * 3;
		}
		t = Mathf.Clamp01(t) * CurveCount;
		int curve = (int)t;
		t -= curve;
		return curve * 3;
	}

	public Vector3 GetPoint(float t)
	{
		int i = GetCurve(ref t);
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}

	public Vector3 GetVelocity(float t)
	{
		int i = GetCurve(ref t);
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t)) - transform.position;
	}

	public Vector3 GetDirection(float t)
	{
		return GetVelocity(t).normalized;
	}

	/// <summary>
	/// The point at that share (0..1) of the chain's length, measured over 100 straight steps per
	/// curve.
	/// </summary>
	public Vector3 GetPointByDistance(float distance)
	{
		int steps = 100 * CurveCount;
		var lengths = new float[steps + 1];
		Vector3 prev = GetPoint(0f);
		for (int i = 1; i <= steps; ++i)
		{
			Vector3 p = GetPoint((float)i / steps);
			lengths[i] = lengths[i - 1] + Vector3.Distance(prev, p);
			prev = p;
		}

		float target = Mathf.Clamp01(distance) * lengths[steps];
		int k = 1;
		while (k < steps && lengths[k] < target)
			k++;
		float segment = lengths[k] - lengths[k - 1];
		float part = segment > 0f ? (target - lengths[k - 1]) / segment : 0f;
		return GetPoint((k - 1 + part) / steps);
	}
}
