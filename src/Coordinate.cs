/*
 * Converts a board cell between a flat index, a (column, row) Point and a world position on an
 * offset hexagonal grid width columns wide, where rows step down by sizeY and odd rows shift right
 * by half a cell. It also lists neighbour cells, grows them into rings, and offers
 * point-to-segment distance and segment intersection helpers. Neighbour lists are not clipped to
 * the board, so callers must range-check them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Coordinate {
	public static int width = 11;
	public static int height = 16;
	public static float sizeX = 1f;
	public static float sizeY = 0.866f;

	#region INDEX
	public static Point IndexToPuzzle(int index)
	{
		Point point;
		// Example with width 11: index 25 gives column 3, row 2.
		point.x = index % width;
		point.y = index / width;

		return point;
	}
	#endregion

	#region PUZZLE
	public static int PuzzleToIndex(int x, int y)
	{
		return x + (y * width);
	}

	public static int PuzzleToIndex(Point point)
	{
		return PuzzleToIndex (point.x, point.y);
	}

	public static Point WorldToPuzzle(Vector3 position)
	{
		Point p;

		// Rows grow downward, so Y -1.732 rounds to row 2.
		p.y = -(int)Mathf.Round (position.y / sizeY);

		if (p.y % 2 == 0) {
			// Removes the odd-row shift and the centring to invert PuzzleToWorld; example: X 0 on
			// an even row gives 0 + 5.5 - 0.5 = 5, the middle column.
			p.x = (int)Mathf.Round((position.x - sizeX*0f) / sizeX + (width/2f) - 0.5f);	// -0.5f는 RoundToInt대체 용도
		} else {
			p.x = (int)Mathf.Round((position.x - sizeX/2f) / sizeX + (width/2f) - 0.5f);
		}

		return p;
	}

	public static Vector3 PuzzleToWorld(Point point)
	{
		return PuzzleToWorld (point.x, point.y);
	}

	public static Vector3 PuzzleToWorld(int x, int y)
	{
		Vector3 position = Vector3.zero;
		position.y = -(y * sizeY);
		if (y % 2 == 0) {
			// Columns are centred on X 0: with width 11, column 0 sits at -5 on even rows and -4.5
			// on odd rows.
			position.x = (x - width/2f + 0.5f) * sizeX;
		} else {
			position.x = (x - width/2f + 0.5f) * sizeX + (sizeX/2f);
		}
		position.z = 0f;

		return position;
	}
	#endregion

	#region NEIGHBOR
	public static List<Point> GetNeighborPoints(Point point)
	{
		List<Point> points = new List<Point>();

		points.Add (new Point (point.x - 1, point.y));
		points.Add (new Point (point.x + 1, point.y));
		// Diagonal neighbours use columns x-1 and x on even rows but x and x+1 on odd rows,
		// matching the odd-row shift; example: (3,2) gets (2,3), (3,3), (2,1) and (3,1).
		if (point.y % 2 == 0) {
			points.Add (new Point (point.x - 1, point.y + 1));
			points.Add (new Point (point.x, point.y + 1));

			points.Add (new Point (point.x - 1, point.y - 1));
			points.Add (new Point (point.x, point.y - 1));
		} else {
			points.Add (new Point (point.x, point.y + 1));
			points.Add (new Point (point.x + 1, point.y + 1));
			
			points.Add (new Point (point.x, point.y - 1));
			points.Add (new Point (point.x + 1, point.y - 1));
		}

		return points;
	}

	/// <summary>
	/// Each pass expands every point gathered before it began, adding neighbours not yet present by
	/// Point equality, so the rings grow outward; from count 2 on, the start point itself reappears
	/// as a neighbour of its neighbours, and count 1 or less returns ring 1 alone.
	/// </summary>
	public static List<Point> GetNeighbor2Points(Point point, int count = 1)
	{
		List<Point> points = GetNeighborPoints (point);	// ring 1
		for (int cnt = 1; cnt < count; cnt++) {
			int pointsCount = points.Count;
			for (int in_i = 0; in_i < pointsCount; in_i++) {
				List<Point> neighborPoints = GetNeighborPoints(points[in_i]);
				for (int in_j = 0; in_j < neighborPoints.Count; in_j++) {
					if (points.FindIndex (item => item == neighborPoints [in_j]) < 0) {
						points.Add (neighborPoints [in_j]);
					}
				}
			}
		}
		return points;
	}
	#endregion

	public static float GetDistancePointToLine(Vector2 vPoint, Vector2 vStart, Vector2 vEnd)
	{
		float length = (vEnd - vStart).magnitude;
		// R is the projection of the point onto the segment as a fraction of its length, and a
		// foot outside the segment yields the 999 sentinel. Example: point (1,1) and segment (0,0)
		// to (2,0) give R 0.5, foot (1,0), distance 1.
		float R = (((vPoint.x - vStart.x) * (vEnd.x - vStart.x)) + ((vPoint.y - vStart.y) * (vEnd.y - vStart.y))) / (length*length);
		if(R < 0f || R > 1.0f)
			return 999f;
		Vector2 s;
		s.x = vStart.x + (R * (vEnd.x - vStart.x));
		s.y = vStart.y + (R * (vEnd.y - vStart.y));
		float distance = (s-vPoint).magnitude;
		return distance;
	}

	public static Vector3 GetIntersectPoint(Vector2 AP1, Vector2 AP2, Vector2 BP1, Vector2 BP2)
	{
		float Ua, Ub;
		// denominator is the cross product of the two directions, zero for parallel lines; Ua and Ub
		// locate the crossing along each segment and must lie in 0..1, with Vector3.zero standing
		// for no intersection. Example: (0,0)-(2,2) against (0,2)-(2,0) gives denominator -8, Ua 0.5,
		// point (1,1).
		float denominator = ((BP2.y - BP1.y) * (AP2.x - AP1.x)) - ((BP2.x - BP1.x) * (AP2.y - AP1.y));
		if (denominator == 0) {
			return Vector3.zero;
		}
		float UaTop = ((BP2.x - BP1.x) * (AP1.y - BP1.y)) - ((BP2.y - BP1.y) * (AP1.x - BP1.x));
		float UbTop = ((AP2.x - AP1.x) * (AP1.y - BP1.y)) - ((AP2.y - AP1.y) * (AP1.x - BP1.x));
		Ua = UaTop / denominator;
		Ub = UbTop / denominator;
		if (Ua < 0d || Ua > 1d || Ub < 0d || Ub > 1d) {
			return Vector3.zero;
		}
		if (UaTop == 0f && UbTop == 0f) {
			return Vector3.zero;
		}

		return new Vector3 (AP1.x + (Ua * (AP2.x - AP1.x)), AP1.y + (Ua * (AP2.y - AP1.y)), 0f);
	}
}
