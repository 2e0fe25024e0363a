using UnityEngine;
using Xunit;

public class CoordinateTests
{
	[Fact]
	public void EveryCellRoundTripsThroughIndexAndWorld()
	{
		for (int i = 0; i < Coordinate.width * Coordinate.height; i++) {
			Point p = Coordinate.IndexToPuzzle(i);
			Assert.Equal(i, Coordinate.PuzzleToIndex(p));
			Assert.Equal(p, Coordinate.WorldToPuzzle(Coordinate.PuzzleToWorld(p)));
		}
	}

	[Fact]
	public void NeighboursFollowTheOddRowShift()
	{
		var even = Coordinate.GetNeighborPoints(new Point(3, 2));
		var odd = Coordinate.GetNeighborPoints(new Point(3, 3));
		Assert.Equal(new[] { new Point(2, 2), new Point(4, 2), new Point(2, 3), new Point(3, 3), new Point(2, 1), new Point(3, 1) }, even);
		Assert.Equal(new[] { new Point(2, 3), new Point(4, 3), new Point(3, 4), new Point(4, 4), new Point(3, 2), new Point(4, 2) }, odd);
		// Every neighbour lies one cell width away in the world.
		foreach (var n in even)
			Assert.Equal(Coordinate.sizeX, Vector3.Distance(Coordinate.PuzzleToWorld(n), Coordinate.PuzzleToWorld(3, 2)), 2);
		foreach (var n in odd)
			Assert.Equal(Coordinate.sizeX, Vector3.Distance(Coordinate.PuzzleToWorld(n), Coordinate.PuzzleToWorld(3, 3)), 2);
	}
}
