/*
 * Mutable holder for score, stars, pop and drop combo counters, their multiplier tables and
 * recorded positions, with no methods of its own.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScoreInfo
{
	public int[] popComboMultiple = new int[]{0, 1, 2, 3, 4, 5, 6};
	public int[] dropComboMultiple = new int[]{2, 4, 6};

	public int score = 0;
	public int star = 0;

	/// <summary>
	/// Starts at -1, not 0.
	/// </summary>
	public int popCombo = -1;
	public int popScore = 0;

	public int dropCombo = -1;
	public int dropScore = 0;

	public List<Vector3> popComboPositions = new List<Vector3>();
	public List<Vector3> dropComboPositions = new List<Vector3>();
}
