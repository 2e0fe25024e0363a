/*
 * Holds a parking destination as a world position and a Point.
 */
using UnityEngine;


public class ParkingStateInfo
{
	public Vector3 destPosition = Vector3.zero;
	public Point destPoint = new Point(0, 0);
}
