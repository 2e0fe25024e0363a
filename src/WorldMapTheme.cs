/*
 * Gives one section of a scrolling world map its ordered level positions and the vertical band it
 * covers. Init first fills levelPositions from a hard-coded coordinate table chosen by index,
 * unless the array already has entries. It then caches the band's top and bottom heights from the
 * top and bottom marker objects. IsViewTheme compares a vertical coordinate against those cached
 * heights, so it gives meaningful answers only after Init has run. The array and the two cached
 * floats are the only state the methods share.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Unity component; it declares no Awake, Start or Update, so nothing here runs on its own, and
/// some other script has to set index and call Init before the positions or IsViewTheme are used.
/// </summary>
public class WorldMapTheme : MonoBehaviour {

	/// <summary>
	/// Selects the coordinate table in SetLevelPosition. Values 0 to 27 each have a case; 28 to 31
	/// share the tables of 12 to 15; any other value, negative ones included, falls through to the
	/// default table. Hidden in the Inspector but still serialized because it is public, so a value
	/// saved with the scene or set by code before Init is the one used.
	/// </summary>
	[HideInInspector]
	public int index;

	/// <summary>
	/// Ordered positions for this theme's levels, read by other code after Init. SetLevelPosition
	/// fills it only when it is empty, so entries saved with the scene or assigned earlier take
	/// priority over the built-in tables. It must be non-null when Init runs because its Length is
	/// read first; Unity's serializer normally supplies an empty array for a serialized public
	/// array field.
	/// </summary>
	[HideInInspector]
	public Vector3[] levelPositions;

	[HideInInspector]
	public List<Vector3> levelPositionsForEditor;

	public BezierSpline path;

	/// <summary>
	/// Marker object for the upper edge of the band. Only its localPosition.y is read, in
	/// SetThemeArea, and it must be assigned before Init or that read fails.
	/// </summary>
	public GameObject top;
	/// <summary>
	/// Marker object for the lower edge of the band, read the same way as top; it must also be
	/// assigned before Init.
	/// </summary>
	public GameObject bottom;

	/// <summary>
	/// Cached band edges. Each is the theme's local y plus a marker's local y, which matches the
	/// marker's height in the theme's parent space only while the theme has no rotation or scale.
	/// Both stay 0 until SetThemeArea runs.
	/// </summary>
	float topPosition;
	float bottomPosition;

	/// <summary>
	/// Order matters: positions are filled first, then the band is cached from the transforms as
	/// they are at that moment. If the theme or a marker moves later, the cached band is stale
	/// until Init runs again. A second call leaves levelPositions alone because it is no longer
	/// empty, and only the band is recomputed.
	/// </summary>
	public void Init () {
		// Depends on index and on whatever levelPositions already holds, and on nothing from
		// SetThemeArea, so these two calls could be swapped without changing either result.
		SetLevelPosition ();
		// Recomputes topPosition and bottomPosition on every call, unlike the positions, which are
		// filled only once.
		SetThemeArea ();
	}

	/// <summary>
	/// Assigns a new array chosen by index. Table sizes differ: index 0 gives 10 positions, 1 to 9
	/// give 20, 10 to 31 give 30, and the default gives 42. Code reading the result should use
	/// Length rather than a fixed count. Every table uses z -3 except the default, which uses z -5.
	/// </summary>
	void SetLevelPosition()
	{
		// Guard that keeps existing data. An empty array continues to the switch; any non-empty
		// array, even one shorter than the matching table, is kept unchanged. A null array would
		// throw here before any case is reached.
		if (levelPositions.Length > 0)
			return;

		// Each case replaces the field with a freshly built array. Literals such as -3.0f and -3f
		// are the same float, and trailing commas in the initializers are legal C#, so the mixed
		// formatting between cases does not change any value.
		switch (index)
		{
		// Index 0: ten positions whose y rises steadily from 3.44 to 16.39. This is the shortest
		// table, so code that indexes levelPositions directly must stay below 10 for this theme.
		case 0:
			levelPositions = new Vector3[] 
			{
				new Vector3 (2.82f, 3.44f, -3.0f),
				new Vector3 (0.79f, 4.45f, -3.0f),
				new Vector3 (-1.48f, 6.04f, -3.0f),
				new Vector3 (-1.52f, 8.46f, -3.0f),
				new Vector3 (0.86f, 9.91f, -3.0f),
				new Vector3 (2.7f, 11.48f, -3.0f),
				new Vector3 (0.55f, 12.81f, -3.0f),
				new Vector3 (-1.9f, 13.85f, -3.0f),
				new Vector3 (-0.48f, 15.57f, -3.0f),
				new Vector3 (2.41f, 16.39f, -3.0f),
			};
			break;
		// Index 1: twenty positions. Overall y climbs from -3.37 to 19.66 but not strictly: the
		// tenth and eleventh entries drop from 11.41 to 11.25, so code should not assume the y
		// values are sorted.
		case 1:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( 4.07f , -3.37f , -3.0f  ),
				new Vector3  ( 4.03f , -1.08f , -3.0f  ),
				new Vector3  ( 2.37f , 1.02f , -3.0f  ),
				new Vector3  ( 0.32f , 2.5f , -3.0f  ),
				new Vector3  ( -2.0f , 3.63f , -3.0f  ),
				new Vector3  ( -3.41f , 5.71f , -3.0f  ),
				new Vector3  ( -1.92f , 7.42f , -3.0f  ),
				new Vector3  ( 0.54f , 8.23f , -3.0f  ),
				new Vector3  ( 2.85f , 9.47f , -3.0f  ),
				new Vector3  ( 1.97f , 11.41f , -3.0f  ),
				new Vector3  ( -0.59f , 11.25f , -3.0f  ),
				new Vector3  ( -2.43f , 12.41f , -3.0f  ),
				new Vector3  ( -0.48f , 13.83f , -3.0f  ),
				new Vector3  ( 2.19f , 13.83f , -3.0f  ),
				new Vector3  ( 3.16f , 15.52f , -3.0f  ),
				new Vector3  ( 0.91f , 16.28f , -3.0f  ),
				new Vector3  ( -1.77f , 16.21f , -3.0f  ),
				new Vector3  ( -3.31f , 17.73f , -3.0f  ),
				new Vector3  ( -1.13f , 19.04f , -3.0f  ),
				new Vector3  ( 1.52f , 19.66f , -3.0f  ),
			};
			break;
		// Index 2: twenty positions, y from -0.17 up to 16.86.
		case 2:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( 3.25f , -0.17f , -3.0f  ),
				new Vector3  ( 2.41f , 1.53f , -3.0f  ),
				new Vector3  ( 0.28f , 2.44f , -3.0f  ),
				new Vector3  ( -2.11f , 2.89f , -3.0f  ),
				new Vector3  ( -2.09f , 4.94f , -3.0f  ),
				new Vector3  ( 0.07f , 5.39f , -3.0f  ),
				new Vector3  ( 2.49f , 5.46f , -3.0f  ),
				new Vector3  ( 4.36f , 6.46f , -3.0f  ),
				new Vector3  ( 2.69f , 7.85f , -3.0f  ),
				new Vector3  ( 0.65f , 8.45f , -3.0f  ),
				new Vector3  ( -1.75f , 8.88f , -3.0f  ),
				new Vector3  ( -3.76f , 10.22f , -3.0f  ),
				new Vector3  ( -2.49f , 11.63f , -3.0f  ),
				new Vector3  ( -0.16f , 11.63f , -3.0f  ),
				new Vector3  ( 2.16f , 11.62f , -3.0f  ),
				new Vector3  ( 3.91f , 12.89f , -3.0f  ),
				new Vector3  ( 2.59f , 14.44f , -3.0f  ),
				new Vector3  ( 0.23f , 14.51f , -3.0f  ),
				new Vector3  ( -2.1f , 14.97f , -3.0f  ),
				new Vector3  ( -2.82f , 16.86f , -3.0f  ),
			};
			break;
		// Index 3: twenty positions, y from 0.74 up to 16.97. The ninth and tenth entries have
		// nearly equal y (9.34, 9.64), and the eleventh dips to 9.09, so ordering is by array
		// index, not by height.
		case 3:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( -1.18f , 0.74f , -3.0f  ),
				new Vector3  ( 0.89f , 0.88f , -3.0f  ),
				new Vector3  ( 3.06f , 1.51f , -3.0f  ),
				new Vector3  ( 3.92f , 3.46f , -3.0f  ),
				new Vector3  ( 2.23f , 4.64f , -3.0f  ),
				new Vector3  ( -0.04f , 4.79f , -3.0f  ),
				new Vector3  ( -2.1f , 5.64f , -3.0f  ),
				new Vector3  ( -3.66f , 7.21f , -3.0f  ),
				new Vector3  ( -3.58f , 9.34f , -3.0f  ),
				new Vector3  ( -1.49f , 9.64f , -3.0f  ),
				new Vector3  ( 0.75f , 9.09f , -3.0f  ),
				new Vector3  ( 2.97f , 9.43f , -3.0f  ),
				new Vector3  ( 3.11f , 11.14f , -3.0f  ),
				new Vector3  ( 1.01f , 12.16f , -3.0f  ),
				new Vector3  ( -1.18f , 12.56f , -3.0f  ),
				new Vector3  ( -3.35f , 13.37f , -3.0f  ),
				new Vector3  ( -3.24f , 15.3f , -3.0f  ),
				new Vector3  ( -1.16f , 15.99f , -3.0f  ),
				new Vector3  ( 1.17f , 16.27f , -3.0f  ),
				new Vector3  ( 3.48f , 16.97f , -3.0f  ),
			};
			break;
		// Index 4: twenty positions, y from -2.13 up to 17.51.
		case 4:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( 3.84f , -2.13f , -3.0f  ),
				new Vector3  ( 2.67f , -0.92f , -3.0f  ),
				new Vector3  ( 0.83f , 0.04f , -3.0f  ),
				new Vector3  ( -1.11f , 0.61f , -3.0f  ),
				new Vector3  ( -2.58f , 2.05f , -3.0f  ),
				new Vector3  ( -1.8f , 3.59f , -3.0f  ),
				new Vector3  ( 0.13f , 4.36f , -3.0f  ),
				new Vector3  ( 2.05f , 4.91f , -3.0f  ),
				new Vector3  ( 3.48f , 6.27f , -3.0f  ),
				new Vector3  ( 2.84f , 8.0f , -3.0f  ),
				new Vector3  ( 1.05f , 8.6f , -3.0f  ),
				new Vector3  ( -0.96f , 9.08f , -3.0f  ),
				new Vector3  ( -2.97f , 9.54f , -3.0f  ),
				new Vector3  ( -4.27f , 10.95f , -3.0f  ),
				new Vector3  ( -3.15f , 12.46f , -3.0f  ),
				new Vector3  ( -1.39f , 13.32f , -3.0f  ),
				new Vector3  ( 0.75f , 13.79f , -3.0f  ),
				new Vector3  ( 2.6f , 14.61f , -3.0f  ),
				new Vector3  ( 3.57f , 16.22f , -3.0f  ),
				new Vector3  ( 1.92f , 17.51f , -3.0f  ),
			};
			break;
		// Index 5: twenty positions, y from -2.08 up to 14.99.
		case 5:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( -0.2f , -2.08f , -3.0f  ),
				new Vector3  ( -1.71f , -1.47f , -3.0f  ),
				new Vector3  ( -2.47f , 0.31f , -3.0f  ),
				new Vector3  ( -0.91f , 1.43f , -3.0f  ),
				new Vector3  ( 1.25f , 1.76f , -3.0f  ),
				new Vector3  ( 3.29f , 2.02f , -3.0f  ),
				new Vector3  ( 4.11f , 3.64f , -3.0f  ),
				new Vector3  ( 2.47f , 4.48f , -3.0f  ),
				new Vector3  ( 0.54f , 4.67f , -3.0f  ),
				new Vector3  ( -1.62f , 4.76f , -3.0f  ),
				new Vector3  ( -3.54f , 5.54f , -3.0f  ),
				new Vector3  ( -3.74f , 7.27f , -3.0f  ),
				new Vector3  ( -2.12f , 8.45f , -3.0f  ),
				new Vector3  ( -0.35f , 9.26f , -3.0f  ),
				new Vector3  ( 1.6f , 10.11f , -3.0f  ),
				new Vector3  ( 3.34f , 11.26f , -3.0f  ),
				new Vector3  ( 3.07f , 13.01f , -3.0f  ),
				new Vector3  ( 1.11f , 13.42f , -3.0f  ),
				new Vector3  ( -0.93f , 13.69f , -3.0f  ),
				new Vector3  ( -2.6f , 14.99f , -3.0f  ),
			};
			break;
			
		// Index 6: twenty positions, y from -1.82 up to 20.73.
		case 6:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( -2.16f , -1.82f , -3.0f  ),
				new Vector3  ( -0.46f , -1.01f , -3.0f  ),
				new Vector3  ( 1.5f , -0.46f , -3.0f  ),
				new Vector3  ( 3.22f , 0.64f , -3.0f  ),
				new Vector3  ( 3.58f , 2.55f , -3.0f  ),
				new Vector3  ( 2.12f , 3.71f , -3.0f  ),
				new Vector3  ( 0.07f , 4.56f , -3.0f  ),
				new Vector3  ( -1.85f , 5.38f , -3.0f  ),
				new Vector3  ( -2.65f , 7.13f , -3.0f  ),
				new Vector3  ( -1.83f , 9.0f , -3.0f  ),
				new Vector3  ( -0.05f , 10.12f , -3.0f  ),
				new Vector3  ( 1.86f , 10.93f , -3.0f  ),
				new Vector3  ( 3.5f , 12.17f , -3.0f  ),
				new Vector3  ( 3.31f , 14.05f , -3.0f  ),
				new Vector3  ( 1.54f , 15.05f , -3.0f  ),
				new Vector3  ( -0.48f , 15.53f , -3.0f  ),
				new Vector3  ( -1.86f , 16.95f , -3.0f  ),
				new Vector3  ( -0.57f , 18.39f , -3.0f  ),
				new Vector3  ( 1.4f , 19.28f , -3.0f  ),
				new Vector3  ( 3.05f , 20.73f , -3.0f  ),
			};
			break;
			
		// Index 7: twenty positions, y from 2.36 up to 19.95.
		case 7:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( 4.03f , 2.36f , -3.0f  ),
				new Vector3  ( 2.72f , 3.78f , -3.0f  ),
				new Vector3  ( 0.8f , 4.41f , -3.0f  ),
				new Vector3  ( -1.39f , 4.81f , -3.0f  ),
				new Vector3  ( -3.25f , 5.76f , -3.0f  ),
				new Vector3  ( -3.32f , 7.66f , -3.0f  ),
				new Vector3  ( -1.64f , 8.81f , -3.0f  ),
				new Vector3  ( 0.41f , 9.26f , -3.0f  ),
				new Vector3  ( 2.42f , 9.81f , -3.0f  ),
				new Vector3  ( 4.43f , 10.75f , -3.0f  ),
				new Vector3  ( 4.0f , 12.43f , -3.0f  ),
				new Vector3  ( 2.02f , 12.95f , -3.0f  ),
				new Vector3  ( -0.18f , 13.2f , -3.0f  ),
				new Vector3  ( -2.31f , 13.43f , -3.0f  ),
				new Vector3  ( -4.03f , 14.46f , -3.0f  ),
				new Vector3  ( -3.48f , 16.2f , -3.0f  ),
				new Vector3  ( -1.58f , 16.93f , -3.0f  ),
				new Vector3  ( 0.49f , 17.37f , -3.0f  ),
				new Vector3  ( 2.59f , 18.03f , -3.0f  ),
				new Vector3  ( 3.77f , 19.95f , -3.0f  ),
			};
			break;
		// Index 8: twenty positions, y from 2.75 up to 21.0.
		case 8:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( 4.27f , 2.75f , -3.0f  ),
				new Vector3  ( 3.29f , 4.23f , -3.0f  ),
				new Vector3  ( 1.79f , 5.28f , -3.0f  ),
				new Vector3  ( 0.02f , 5.83f , -3.0f  ),
				new Vector3  ( -1.92f , 6.46f , -3.0f  ),
				new Vector3  ( -3.35f , 7.76f , -3.0f  ),
				new Vector3  ( -2.64f , 9.43f , -3.0f  ),
				new Vector3  ( -1.21f , 10.58f , -3.0f  ),
				new Vector3  ( 0.76f , 11.46f , -3.0f  ),
				new Vector3  ( 2.42f , 12.4f , -3.0f  ),
				new Vector3  ( 3.4f , 13.83f , -3.0f  ),
				new Vector3  ( 2.25f , 15.25f , -3.0f  ),
				new Vector3  ( 0.41f , 15.85f , -3.0f  ),
				new Vector3  ( -1.59f , 16.25f , -3.0f  ),
				new Vector3  ( -3.47f , 16.73f , -3.0f  ),
				new Vector3  ( -4.48f , 18.29f , -3.0f  ),
				new Vector3  ( -3.03f , 19.41f , -3.0f  ),
				new Vector3  ( -1.16f , 19.77f , -3.0f  ),
				new Vector3  ( 0.84f , 20.03f , -3.0f  ),
				new Vector3  ( 2.67f , 21.0f , -3.0f  ),
			};
			break;
		// Index 9: twenty positions, y from 3.02 up to 20.63. The blank line at the start of the
		// initializer has no effect on the array.
		case 9:
			levelPositions = new Vector3[] 
			{

				new Vector3  ( 3.32f , 3.02f , -3.0f  ),
				new Vector3  ( 3.68f , 4.66f , -3.0f  ),
				new Vector3  ( 4.08f , 6.48f , -3.0f  ),
				new Vector3  ( 3.12f , 8.0f , -3.0f  ),
				new Vector3  ( 1.37f , 8.68f , -3.0f  ),
				new Vector3  ( -0.48f , 8.78f , -3.0f  ),
				new Vector3  ( -2.31f , 9.21f , -3.0f  ),
				new Vector3  ( -3.07f , 10.89f , -3.0f  ),
				new Vector3  ( -1.95f , 12.12f , -3.0f  ),
				new Vector3  ( -0.39f , 12.8f , -3.0f  ),
				new Vector3  ( 1.69f , 13.21f , -3.0f  ),
				new Vector3  ( 3.56f , 13.68f , -3.0f  ),
				new Vector3  ( 4.37f , 14.98f , -3.0f  ),
				new Vector3  ( 3.57f , 16.68f , -3.0f  ),
				new Vector3  ( 1.85f , 16.98f , -3.0f  ),
				new Vector3  ( -0.01f , 16.74f , -3.0f  ),
				new Vector3  ( -2.01f , 16.52f , -3.0f  ),
				new Vector3  ( -3.55f , 17.61f , -3.0f  ),
				new Vector3  ( -2.62f , 19.2f , -3.0f  ),
				new Vector3  ( -1.12f , 20.63f , -3.0f  ),
			};
			break;
		// Index 10: the first of the thirty-entry tables, y from -1.62 up to 24.07. From here on
		// the tables hold half again as many positions as indices 1 to 9.
		case 10:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( 0.22f , -1.62f , -3.0f  ),
				new Vector3  ( 1.78f , -0.89f , -3.0f  ),
				new Vector3  ( 3.53f , 0.23f , -3.0f  ),
				new Vector3  ( 4.63f , 1.96f , -3.0f  ),
				new Vector3  ( 4.1f , 3.85f , -3.0f  ),
				new Vector3  ( 2.18f , 4.3f , -3.0f  ),
				new Vector3  ( 0.31f , 3.47f , -3.0f  ),
				new Vector3  ( -1.72f , 2.69f , -3.0f  ),
				new Vector3  ( -3.54f , 3.69f , -3.0f  ),
				new Vector3  ( -3.37f , 5.73f , -3.0f  ),
				new Vector3  ( -1.77f , 6.94f , -3.0f  ),
				new Vector3  ( 0.28f , 7.18f , -3.0f  ),
				new Vector3  ( 2.33f , 7.8f , -3.0f  ),
				new Vector3  ( 3.18f , 9.32f , -3.0f  ),
				new Vector3  ( 1.69f , 10.66f , -3.0f  ),
				new Vector3  ( -0.34f , 10.59f , -3.0f  ),
				new Vector3  ( -2.52f , 10.49f , -3.0f  ),
				new Vector3  ( -3.98f , 11.84f , -3.0f  ),
				new Vector3  ( -3.37f , 13.83f , -3.0f  ),
				new Vector3  ( -1.45f , 14.63f , -3.0f  ),
				new Vector3  ( 0.51f , 15.02f , -3.0f  ),
				new Vector3  ( 2.62f , 15.62f , -3.0f  ),
				new Vector3  ( 3.98f , 16.97f , -3.0f  ),
				new Vector3  ( 3.21f , 18.85f , -3.0f  ),
				new Vector3  ( 1.2f , 19.44f , -3.0f  ),
				new Vector3  ( -0.82f , 19.61f , -3.0f  ),
				new Vector3  ( -2.92f , 20.04f , -3.0f  ),
				new Vector3  ( -4.39f , 21.43f , -3.0f  ),
				new Vector3  ( -3.6f , 23.2f , -3.0f  ),
				new Vector3  ( -1.45f , 24.07f , -3.0f  ),
			};
			break;
		// Index 11: thirty positions, y from -2.94 up to 28.81.
		case 11:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( 0.41f , -2.94f , -3.0f  ),
				new Vector3  ( 2.05f , -1.59f , -3.0f  ),
				new Vector3  ( 3.0f , 0.29f , -3.0f  ),
				new Vector3  ( 0.92f , 0.93f , -3.0f  ),
				new Vector3  ( -1.33f , 0.81f , -3.0f  ),
				new Vector3  ( -3.55f , 1.54f , -3.0f  ),
				new Vector3  ( -3.84f , 3.68f , -3.0f  ),
				new Vector3  ( -1.66f , 4.39f , -3.0f  ),
				new Vector3  ( 0.54f , 5.06f , -3.0f  ),
				new Vector3  ( 2.5f , 6.21f , -3.0f  ),
				new Vector3  ( 3.74f , 8.22f , -3.0f  ),
				new Vector3  ( 2.4f , 9.78f , -3.0f  ),
				new Vector3  ( 0.18f , 9.94f , -3.0f  ),
				new Vector3  ( -2.21f , 9.93f , -3.0f  ),
				new Vector3  ( -4.04f , 11.22f , -3.0f  ),
				new Vector3  ( -3.15f , 13.24f , -3.0f  ),
				new Vector3  ( -1.09f , 14.12f , -3.0f  ),
				new Vector3  ( 1.26f , 14.29f , -3.0f  ),
				new Vector3  ( 3.5f , 15.03f , -3.0f  ),
				new Vector3  ( 2.67f , 16.7f , -3.0f  ),
				new Vector3  ( 0.32f , 17.23f , -3.0f  ),
				new Vector3  ( -1.75f , 18.31f , -3.0f  ),
				new Vector3  ( -3.38f , 19.8f , -3.0f  ),
				new Vector3  ( -3.5f , 22.09f , -3.0f  ),
				new Vector3  ( -1.45f , 22.87f , -3.0f  ),
				new Vector3  ( 0.84f , 22.97f , -3.0f  ),
				new Vector3  ( 3.14f , 23.69f , -3.0f  ),
				new Vector3  ( 2.21f , 25.41f , -3.0f  ),
				new Vector3  ( 0.11f , 26.44f , -3.0f  ),
				new Vector3  ( -0.4f , 28.81f , -3.0f  ),
			};
			break;
		// Indices 12 and 28 share this thirty-entry table, y from 0.96 up to 20.78. Editing it
		// changes both themes. For example, index 28 yields an array whose first element is
		// (-2.55, 0.96, -3).
		case 12:
		case 28:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( -2.55f , 0.96f , -3.0f  ),
				new Vector3  ( -0.96f , 0.59f , -3.0f  ),
				new Vector3  ( 1.31f , 0.6f , -3.0f  ),
				new Vector3  ( 3.35f , 1.5f , -3.0f  ),
				new Vector3  ( 4.2f , 3.37f , -3.0f  ),
				new Vector3  ( 2.58f , 4.43f , -3.0f  ),
				new Vector3  ( 0.61f , 3.51f , -3.0f  ),
				new Vector3  ( -1.48f , 3.44f , -3.0f  ),
				new Vector3  ( -3.26f , 4.56f , -3.0f  ),
				new Vector3  ( -3.97f , 6.73f , -3.0f  ),
				new Vector3  ( -2.27f , 7.68f , -3.0f  ),
				new Vector3  ( -0.25f , 7.45f , -3.0f  ),
				new Vector3  ( 1.89f , 7.28f , -3.0f  ),
				new Vector3  ( 4.21f , 7.67f , -3.0f  ),
				new Vector3  ( 4.56f , 9.48f , -3.0f  ),
				new Vector3  ( 2.72f , 10.46f , -3.0f  ),
				new Vector3  ( 0.67f , 10.41f , -3.0f  ),
				new Vector3  ( -1.42f , 10.25f , -3.0f  ),
				new Vector3  ( -3.59f , 10.95f , -3.0f  ),
				new Vector3  ( -3.36f , 12.77f , -3.0f  ),
				new Vector3  ( -1.47f , 13.53f , -3.0f  ),
				new Vector3  ( 0.65f , 14.08f , -3.0f  ),
				new Vector3  ( 2.87f , 14.69f , -3.0f  ),
				new Vector3  ( 4.06f , 16.29f , -3.0f  ),
				new Vector3  ( 2.63f , 17.52f , -3.0f  ),
				new Vector3  ( 0.47f , 17.58f , -3.0f  ),
				new Vector3  ( -1.81f , 17.85f , -3.0f  ),
				new Vector3  ( -3.02f , 19.38f , -3.0f  ),
				new Vector3  ( -1.34f , 20.5f , -3.0f  ),
				new Vector3  ( 1.01f , 20.78f , -3.0f  ),
			};
			break;
		// Indices 13 and 29 share this thirty-entry table, y from -1.67 up to 23.56. For example,
		// index 29 yields first element (2.38, -1.67, -3) and last element (-0.65, 23.56, -3).
		case 13:
		case 29:
			levelPositions = new Vector3[] 
			{
				new Vector3  ( 2.38f , -1.67f , -3.0f  ),
				new Vector3  ( 3.62f , -0.14f , -3.0f  ),
				new Vector3  ( 2.48f , 1.51f , -3.0f  ),
				new Vector3  ( 0.21f , 2.1f , -3.0f  ),
				new Vector3  ( -2.03f , 2.61f , -3.0f  ),
				new Vector3  ( -3.65f , 4.08f , -3.0f  ),
				new Vector3  ( -2.59f , 5.7f , -3.0f  ),
				new Vector3  ( -0.35f , 5.26f , -3.0f  ),
				new Vector3  ( 1.98f , 5.42f , -3.0f  ),
				new Vector3  ( 3.64f , 6.72f , -3.0f  ),
				new Vector3  ( 2.62f , 8.45f , -3.0f  ),
				new Vector3  ( 0.54f , 8.95f , -3.0f  ),
				new Vector3  ( -1.84f , 8.98f , -3.0f  ),
				new Vector3  ( -3.84f , 9.83f , -3.0f  ),
				new Vector3  ( -4.05f , 12.02f , -3.0f  ),
				new Vector3  ( -2.52f , 13.49f , -3.0f  ),
				new Vector3  ( -0.46f , 13.55f , -3.0f  ),
				new Vector3  ( 1.8f , 13.19f , -3.0f  ),
				new Vector3  ( 3.8f , 13.95f , -3.0f  ),
				new Vector3  ( 3.17f , 16.0f , -3.0f  ),
				new Vector3  ( 0.96f , 16.35f , -3.0f  ),
				new Vector3  ( -1.28f , 16.55f , -3.0f  ),
				new Vector3  ( -3.39f , 17.28f , -3.0f  ),
				new Vector3  ( -3.75f , 19.33f , -3.0f  ),
				new Vector3  ( -1.77f , 20.15f , -3.0f  ),
				new Vector3  ( 0.39f , 19.7f , -3.0f  ),
				new Vector3  ( 2.61f , 19.44f , -3.0f  ),
				new Vector3  ( 3.27f , 21.19f , -3.0f  ),
				new Vector3  ( 1.27f , 22.13f , -3.0f  ),
				new Vector3  ( -0.65f , 23.56f , -3.0f  ),
			};
			break;
		// Indices 14 and 30 share this thirty-entry table, y from 2.87 up to 42.35, a taller span
		// than the tables before it.
		case 14:
		case 30:
			levelPositions = new Vector3[] 
			{
				new Vector3(2.44f, 2.87f, -3f),
				new Vector3(0.82f, 4.25f, -3f),
				new Vector3(-1.29f, 5.83f, -3f),
				new Vector3(-2f, 8.1f, -3f),
				new Vector3(0.01f, 9.79f, -3f),
				new Vector3(2.48f, 10.71f, -3f),
				new Vector3(1.55f, 12.44f, -3f),
				new Vector3(-0.97f, 12.92f, -3f),
				new Vector3(-2.12f, 14.95f, -3f),
				new Vector3(0.08f, 15.9f, -3f),
				new Vector3(2.52f, 16.54f, -3f),
				new Vector3(4.54f, 18.36f, -3f),
				new Vector3(3.51f, 20.46f, -3f),
				new Vector3(1.05f, 21.06f, -3f),
				new Vector3(-0.97f, 22.16f, -3f),
				new Vector3(-0.7f, 24.53f, -3f),
				new Vector3(-2.68f, 26.14f, -3f),
				new Vector3(-2.61f, 28.34f, -3f),
				new Vector3(-0.18f, 29.26f, -3f),
				new Vector3(2.21f, 30.08f, -3f),
				new Vector3(2.41f, 32.04f, -3f),
				new Vector3(-0.1f, 32.59f, -3f),
				new Vector3(-1.13f, 34.48f, -3f),
				new Vector3(1.3f, 35.03f, -3f),
				new Vector3(2.51f, 36.71f, -3f),
				new Vector3(0.24f, 37.64f, -3f),
				new Vector3(-2.29f, 38.2f, -3f),
				new Vector3(-2.13f, 40.34f, -3f),
				new Vector3(0.18f, 41.28f, -3f),
				new Vector3(2.96f, 42.35f, -3f),
			};
			break;
		// Indices 15 and 31 share this thirty-entry table, y from 5.75 up to 38.26. This is the
		// last shared pair; 32 and higher go to the default table.
		case 15:
		case 31:
			levelPositions = new Vector3[] 
			{
				new Vector3(2.65f, 5.75f, -3f),
				new Vector3(0.28f, 6.37f, -3f),
				new Vector3(-1.94f, 7.96f, -3f),
				new Vector3(-0.03f, 9.41f, -3f),
				new Vector3(2.83f, 9.5f, -3f),
				new Vector3(3.92f, 11.42f, -3f),
				new Vector3(1.61f, 12.63f, -3f),
				new Vector3(-1.21f, 12.97f, -3f),
				new Vector3(-3.46f, 14.43f, -3f),
				new Vector3(-1.4f, 15.64f, -3f),
				new Vector3(1.4f, 15.59f, -3f),
				new Vector3(3.56f, 17.08f, -3f),
				new Vector3(1.84f, 18.87f, -3f),
				new Vector3(-0.86f, 18.87f, -3f),
				new Vector3(-3.4f, 20.16f, -3f),
				new Vector3(-2.4f, 22.18f, -3f),
				new Vector3(0.28f, 22.17f, -3f),
				new Vector3(2.97f, 23.03f, -3f),
				new Vector3(3.16f, 25.19f, -3f),
				new Vector3(0.5f, 25.69f, -3f),
				new Vector3(-2.04f, 26.84f, -3f),
				new Vector3(-3.89f, 28.93f, -3f),
				new Vector3(-2.07f, 30.36f, -3f),
				new Vector3(0.69f, 30.04f, -3f),
				new Vector3(3.18f, 30.94f, -3f),
				new Vector3(1.85f, 33.06f, -3f),
				new Vector3(-0.78f, 34.04f, -3f),
				new Vector3(-2.24f, 35.98f, -3f),
				new Vector3(0.2f, 37.05f, -3f),
				new Vector3(3.05f, 38.26f, -3f),
			};
			break;
		// Index 16: thirty positions, y from -0.21 up to 33.67.
		case 16:
			levelPositions = new Vector3[] 
			{
				new Vector3(2.34f, -0.21f, -3f),
				new Vector3(0.05f, 0.19f, -3f),
				new Vector3(-2.01f, 1.25f, -3f),
				new Vector3(-2.16f, 3.29f, -3f),
				new Vector3(0.03f, 4.33f, -3f),
				new Vector3(2.33f, 5.06f, -3f),
				new Vector3(3.57f, 7.08f, -3f),
				new Vector3(1.83f, 8.39f, -3f),
				new Vector3(-0.54f, 9f, -3f),
				new Vector3(-2.97f, 9.54f, -3f),
				new Vector3(-4.15f, 11.33f, -3f),
				new Vector3(-2.45f, 12.89f, -3f),
				new Vector3(-0.05f, 13.59f, -3f),
				new Vector3(2.35f, 14.43f, -3f),
				new Vector3(3.54f, 16.32f, -3f),
				new Vector3(1.63f, 17.56f, -3f),
				new Vector3(-0.75f, 17.77f, -3f),
				new Vector3(-2.4f, 19.23f, -3f),
				new Vector3(-0.62f, 20.74f, -3f),
				new Vector3(1.63f, 21.6f, -3f),
				new Vector3(3.51f, 22.98f, -3f),
				new Vector3(2.28f, 24.62f, -3f),
				new Vector3(-0.16f, 24.84f, -3f),
				new Vector3(-2.52f, 25.53f, -3f),
				new Vector3(-3.18f, 27.55f, -3f),
				new Vector3(-1.24f, 28.73f, -3f),
				new Vector3(0.92f, 29.66f, -3f),
				new Vector3(2.68f, 31.2f, -3f),
				new Vector3(0.91f, 32.57f, -3f),
				new Vector3(-1.53f, 33.67f, -3f),
			};
			break;
		// Index 17: thirty positions, y from -2.32 up to 38.09.
		case 17:
			levelPositions = new Vector3[] 
			{
				new Vector3(-2.59f, -2.32f, -3f),
				new Vector3(-0.51f, -1.3f, -3f),
				new Vector3(2.07f, -0.6f, -3f),
				new Vector3(3.83f, 1.29f, -3f),
				new Vector3(2.88f, 3.3f, -3f),
				new Vector3(0.29f, 4.36f, -3f),
				new Vector3(-2.16f, 5.31f, -3f),
				new Vector3(-2.94f, 7.68f, -3f),
				new Vector3(-1.38f, 9.7f, -3f),
				new Vector3(1.15f, 10.54f, -3f),
				new Vector3(3.47f, 11.69f, -3f),
				new Vector3(3.24f, 14.12f, -3f),
				new Vector3(0.92f, 15.22f, -3f),
				new Vector3(-1.35f, 16.48f, -3f),
				new Vector3(-0.95f, 18.76f, -3f),
				new Vector3(1.6f, 19.6f, -3f),
				new Vector3(3.48f, 21.27f, -3f),
				new Vector3(3.47f, 23.61f, -3f),
				new Vector3(0.96f, 24.59f, -3f),
				new Vector3(-1.56f, 25.21f, -3f),
				new Vector3(-3.38f, 26.98f, -3f),
				new Vector3(-1.95f, 28.9f, -3f),
				new Vector3(0.7f, 29.47f, -3f),
				new Vector3(3f, 30.58f, -3f),
				new Vector3(2.61f, 32.52f, -3f),
				new Vector3(0.18f, 33.19f, -3f),
				new Vector3(-2.57f, 33.86f, -3f),
				new Vector3(-3.23f, 36.13f, -3f),
				new Vector3(-0.92f, 37.28f, -3f),
				new Vector3(1.71f, 38.09f, -3f),
			};
			break;
		// Index 18: thirty positions starting high at y 10.93 and reaching 51.2, one of the
		// tallest spans in the switch.
		case 18:
			levelPositions = new Vector3[] 
			{
				new Vector3(3.75f, 10.93f, -3f),
				new Vector3(3.73f, 13.15f, -3f),
				new Vector3(2.23f, 15.23f, -3f),
				new Vector3(0.1f, 16.4f, -3f),
				new Vector3(-2.27f, 17.41f, -3f),
				new Vector3(-2.92f, 19.57f, -3f),
				new Vector3(-0.95f, 21.01f, -3f),
				new Vector3(1.33f, 21.83f, -3f),
				new Vector3(3.39f, 23.4f, -3f),
				new Vector3(2.54f, 25.52f, -3f),
				new Vector3(0.17f, 26.22f, -3f),
				new Vector3(-2.31f, 26.82f, -3f),
				new Vector3(-4.18f, 28.32f, -3f),
				new Vector3(-2.57f, 29.91f, -3f),
				new Vector3(-0.21f, 30.58f, -3f),
				new Vector3(2.27f, 31.62f, -3f),
				new Vector3(3.79f, 33.53f, -3f),
				new Vector3(3.97f, 35.96f, -3f),
				new Vector3(2.76f, 38.16f, -3f),
				new Vector3(0.46f, 39.02f, -3f),
				new Vector3(-1.93f, 39.76f, -3f),
				new Vector3(-1.72f, 42.08f, -3f),
				new Vector3(0.35f, 43.43f, -3f),
				new Vector3(2.89f, 43.89f, -3f),
				new Vector3(4.21f, 45.75f, -3f),
				new Vector3(2.39f, 46.96f, -3f),
				new Vector3(-0.04f, 46.58f, -3f),
				new Vector3(-2.61f, 47.06f, -3f),
				new Vector3(-1.89f, 49.19f, -3f),
				new Vector3(-0.19f, 51.2f, -3f),
			};
			break;
		// Index 19: thirty positions, y from 6.9 up to 50.51. The twenty-fourth entry (42.99) sits
		// below the twenty-third (43.43).
		case 19:
			levelPositions = new Vector3[] 
			{
				new Vector3(-1.66f, 6.9f, -3f),
				new Vector3(-0.21f, 8.89f, -3f),
				new Vector3(2.24f, 10.38f, -3f),
				new Vector3(2.03f, 12.93f, -3f),
				new Vector3(-0.5f, 14.05f, -3f),
				new Vector3(-3f, 15.39f, -3f),
				new Vector3(-3.09f, 17.92f, -3f),
				new Vector3(-0.58f, 19.21f, -3f),
				new Vector3(1.97f, 20.26f, -3f),
				new Vector3(3.85f, 22.31f, -3f),
				new Vector3(1.72f, 23.86f, -3f),
				new Vector3(-0.91f, 24.59f, -3f),
				new Vector3(-3.42f, 26.06f, -3f),
				new Vector3(-2.78f, 28.54f, -3f),
				new Vector3(-0.19f, 29.75f, -3f),
				new Vector3(1.78f, 31.75f, -3f),
				new Vector3(0.16f, 33.63f, -3f),
				new Vector3(-2.46f, 34.76f, -3f),
				new Vector3(-2.32f, 37.08f, -3f),
				new Vector3(0.47f, 37.95f, -3f),
				new Vector3(2.87f, 39.38f, -3f),
				new Vector3(3.94f, 41.89f, -3f),
				new Vector3(1.78f, 43.43f, -3f),
				new Vector3(-1.09f, 42.99f, -3f),
				new Vector3(-3.72f, 43.72f, -3f),
				new Vector3(-3.08f, 46.13f, -3f),
				new Vector3(-0.59f, 47.24f, -3f),
				new Vector3(2.35f, 47.74f, -3f),
				new Vector3(2.72f, 49.88f, -3f),
				new Vector3(-0.23f, 50.51f, -3f),
			};
			break;
		// Index 20: thirty positions, y from 3.88 up to 34.14.
		case 20:
			levelPositions = new Vector3[] 
			{
				new Vector3(-2.82f, 3.88f, -3f),
				new Vector3(-1.95f, 5.62f, -3f),
				new Vector3(0.19f, 6.72f, -3f),
				new Vector3(2.65f, 7.27f, -3f),
				new Vector3(3.43f, 9.28f, -3f),
				new Vector3(1.2f, 9.89f, -3f),
				new Vector3(-1.04f, 10.94f, -3f),
				new Vector3(-1.26f, 13.08f, -3f),
				new Vector3(-0.89f, 15.63f, -3f),
				new Vector3(0.75f, 17.19f, -3f),
				new Vector3(3.07f, 18.1f, -3f),
				new Vector3(3.77f, 20.03f, -3f),
				new Vector3(1.7f, 20.67f, -3f),
				new Vector3(-0.71f, 20.38f, -3f),
				new Vector3(-2.92f, 21.33f, -3f),
				new Vector3(-4f, 23.4f, -3f),
				new Vector3(-2.06f, 24.51f, -3f),
				new Vector3(0.25f, 24.65f, -3f),
				new Vector3(2.71f, 24.55f, -3f),
				new Vector3(4.27f, 25.6f, -3f),
				new Vector3(2.51f, 27.08f, -3f),
				new Vector3(0.21f, 26.87f, -3f),
				new Vector3(-2.36f, 26.82f, -3f),
				new Vector3(-4.15f, 28f, -3f),
				new Vector3(-2.84f, 29.78f, -3f),
				new Vector3(-0.57f, 30.18f, -3f),
				new Vector3(1.86f, 30.47f, -3f),
				new Vector3(3.37f, 32.11f, -3f),
				new Vector3(2.06f, 33.82f, -3f),
				new Vector3(-0.6f, 34.14f, -3f),
			};
			break;
		// Index 21: thirty positions written on a single line, y from 4.51 up to 48.87. The
		// one-line layout does not change the values.
		case 21:
			levelPositions = new Vector3[] 
			{

				new Vector3(-2.41f, 4.51f, -3f), new Vector3(-0.53f, 5.82f, -3f), new Vector3(2.41f, 6.71f, -3f), new Vector3(1.7f, 8.89f, -3f), new Vector3(-0.49f, 10.44f, -3f), new Vector3(-2.75f, 11.88f, -3f), new Vector3(-1.58f, 13.84f, -3f), new Vector3(1.2f, 14.07f, -3f), new Vector3(3.02f, 15.92f, -3f), new Vector3(1.09f, 17.74f, -3f), new Vector3(-1.5f, 18.15f, -3f), new Vector3(-3.53f, 20.05f, -3f), new Vector3(-2.22f, 22.14f, -3f), new Vector3(0.48f, 22.58f, -3f), new Vector3(3.24f, 23.04f, -3f), new Vector3(3.26f, 24.91f, -3f), new Vector3(0.6f, 25.01f, -3f), new Vector3(-2.01f, 25.61f, -3f), new Vector3(-3.99f, 27.61f, -3f), new Vector3(-3.28f, 30.15f, -3f), new Vector3(-0.87f, 31.34f, -3f), new Vector3(0.11f, 33.77f, -3f), new Vector3(0.59f, 36.55f, -3f), new Vector3(-0.81f, 38.76f, -3f), new Vector3(-1.98f, 41.18f, -3f), new Vector3(0.33f, 42.91f, -3f), new Vector3(2.59f, 44.4f, -3f), new Vector3(1.14f, 46.3f, -3f), new Vector3(-1.49f, 47.3f, -3f), new Vector3(0.31f, 48.87f, -3f),
			};
			break;
		// Index 22: thirty positions on one line, y from 9.66 up to 48.29.
		case 22:
			levelPositions = new Vector3[] 
			{
				new Vector3(2.21f, 9.66f, -3f), new Vector3(4.19f, 11.51f, -3f), new Vector3(2.99f, 13.19f, -3f), new Vector3(0.02f, 14.2f, -3f), new Vector3(0.06f, 15.75f, -3f), new Vector3(2.18f, 16.83f, -3f), new Vector3(-0.41f, 17.89f, -3f), new Vector3(-3.24f, 19.45f, -3f), new Vector3(-2.1f, 21.86f, -3f), new Vector3(0.69f, 22.98f, -3f), new Vector3(2.72f, 24.44f, -3f), new Vector3(0.2f, 25.64f, -3f), new Vector3(-1.67f, 27.06f, -3f), new Vector3(1.07f, 27.71f, -3f), new Vector3(3.02f, 29.25f, -3f), new Vector3(0.39f, 29.85f, -3f), new Vector3(-2.69f, 30.39f, -3f), new Vector3(-3.03f, 32.5f, -3f), new Vector3(-0.4f, 33.74f, -3f), new Vector3(2.49f, 34.7f, -3f), new Vector3(3.61f, 37.16f, -3f), new Vector3(1.55f, 38.31f, -3f), new Vector3(-1.9f, 39.36f, -3f), new Vector3(0.03f, 40.96f, -3f), new Vector3(2.81f, 42.05f, -3f), new Vector3(1.95f, 43.84f, -3f), new Vector3(-0.72f, 45.03f, -3f), new Vector3(-3.24f, 46.91f, -3f), new Vector3(-0.29f, 47.71f, -3f), new Vector3(2.95f, 48.29f, -3f),
			};
			break;
		// Index 23: thirty positions on one line, y from 1.97 up to 39.9.
		case 23:
			levelPositions = new Vector3[] 
			{
				new Vector3(3.82f, 1.97f, -3f), new Vector3(1.62f, 2.5f, -3f), new Vector3(-1.17f, 3.26f, -3f), new Vector3(-3.24f, 5.08f, -3f), new Vector3(-0.93f, 6.33f, -3f), new Vector3(1.94f, 6.53f, -3f), new Vector3(4.02f, 7.7f, -3f), new Vector3(2.35f, 9.27f, -3f), new Vector3(-0.15f, 9.99f, -3f), new Vector3(-2.08f, 11.6f, -3f), new Vector3(-3.58f, 14.45f, -3f), new Vector3(-0.99f, 15.19f, -3f), new Vector3(1.96f, 15.33f, -3f), new Vector3(2.99f, 16.83f, -3f), new Vector3(0.39f, 17.44f, -3f), new Vector3(-1.99f, 18.9f, -3f), new Vector3(-3.3f, 20.43f, -3f), new Vector3(-0.64f, 20.91f, -3f), new Vector3(2.01f, 22.1f, -3f), new Vector3(4.08f, 23.25f, -3f), new Vector3(2.22f, 25.32f, -3f), new Vector3(-0.45f, 26.19f, -3f), new Vector3(-1.68f, 28.54f, -3f), new Vector3(0.2f, 30.43f, -3f), new Vector3(2.52f, 32.11f, -3f), new Vector3(1.92f, 34.32f, -3f), new Vector3(-0.72f, 35.07f, -3f), new Vector3(-3.3f, 36.42f, -3f), new Vector3(-2.18f, 38.89f, -3f), new Vector3(0.7f, 39.9f, -3f),
			};
			break;
		// Index 24: thirty positions on one line, y from -0.53 up to 42.77.
		case 24:
			levelPositions = new Vector3[] 
			{
				new Vector3(2.6f, -0.53f, -3f), new Vector3(2.35f, 1.53f, -3f), new Vector3(-0.13f, 2.19f, -3f), new Vector3(-2.1f, 3.63f, -3f), new Vector3(-0.27f, 5.36f, -3f), new Vector3(2.39f, 5.83f, -3f), new Vector3(3.58f, 7.98f, -3f), new Vector3(1.48f, 8.96f, -3f), new Vector3(-1.15f, 9.24f, -3f), new Vector3(-3.83f, 10.1f, -3f), new Vector3(-2.94f, 12.28f, -3f), new Vector3(-0.62f, 13.49f, -3f), new Vector3(1.07f, 15.22f, -3f), new Vector3(-0.57f, 17.24f, -3f), new Vector3(-2.71f, 18.85f, -3f), new Vector3(-2.12f, 21.24f, -3f), new Vector3(0.46f, 21.51f, -3f), new Vector3(2.62f, 23f, -3f), new Vector3(3.73f, 24.93f, -3f), new Vector3(2.08f, 26.78f, -3f), new Vector3(-0.4f, 27.82f, -3f), new Vector3(-2.49f, 29.18f, -3f), new Vector3(-1.64f, 31.44f, -3f), new Vector3(0.47f, 32.96f, -3f), new Vector3(2.88f, 34.53f, -3f), new Vector3(2.65f, 36.59f, -3f), new Vector3(0.52f, 37.93f, -3f), new Vector3(-1.79f, 39.63f, -3f), new Vector3(-0.22f, 41.17f, -3f), new Vector3(2.23f, 42.77f, -3f),
			};
			break;
		// Index 25: thirty positions on one line, y from 6.09 up to 44.53.
		case 25:
			levelPositions = new Vector3[] 
			{
				new Vector3(3.66f, 6.09f, -3f), new Vector3(3.34f, 7.87f, -3f), new Vector3(0.94f, 8.81f, -3f), new Vector3(-1.81f, 9.45f, -3f), new Vector3(-3.78f, 11.17f, -3f), new Vector3(-1.98f, 12.86f, -3f), new Vector3(0.73f, 13.53f, -3f), new Vector3(3.36f, 14.42f, -3f), new Vector3(3.37f, 16.49f, -3f), new Vector3(0.88f, 17.31f, -3f), new Vector3(-1.86f, 17.84f, -3f), new Vector3(-3.7f, 19.46f, -3f), new Vector3(-1.75f, 21.1f, -3f), new Vector3(0.87f, 21.87f, -3f), new Vector3(3.45f, 22.64f, -3f), new Vector3(4.8f, 24.89f, -3f), new Vector3(4.03f, 27.24f, -3f), new Vector3(1.93f, 29.04f, -3f), new Vector3(-0.61f, 29.77f, -3f), new Vector3(-3.12f, 31.11f, -3f), new Vector3(-2.69f, 33.45f, -3f), new Vector3(-0.5f, 34.81f, -3f), new Vector3(2.14f, 35.74f, -3f), new Vector3(3.29f, 38.04f, -3f), new Vector3(1.17f, 39.23f, -3f), new Vector3(-1.37f, 39.98f, -3f), new Vector3(-4.06f, 41.21f, -3f), new Vector3(-2.77f, 42.96f, -3f), new Vector3(-0.14f, 43.44f, -3f), new Vector3(2.71f, 44.53f, -3f),
			};
			break;
		// Index 26: thirty positions on one line, y from 8.91 up to 50.49.
		case 26:
			levelPositions = new Vector3[] 
			{
				new Vector3(2.53f, 8.91f, -3f), new Vector3(3.22f, 11.21f, -3f), new Vector3(1.61f, 12.87f, -3f), new Vector3(-0.94f, 13.63f, -3f), new Vector3(-2.85f, 15.17f, -3f), new Vector3(-1.3f, 16.85f, -3f), new Vector3(1.17f, 17.7f, -3f), new Vector3(3.55f, 18.66f, -3f), new Vector3(3.44f, 20.64f, -3f), new Vector3(1.11f, 21.38f, -3f), new Vector3(-1.53f, 21.03f, -3f), new Vector3(-2.37f, 22.28f, -3f), new Vector3(-0.41f, 23.96f, -3f), new Vector3(-0.18f, 26.44f, -3f), new Vector3(-0.38f, 29.16f, -3f), new Vector3(-2.18f, 30.51f, -3f), new Vector3(-1.03f, 31.57f, -3f), new Vector3(1.33f, 32.4f, -3f), new Vector3(2.8f, 34.62f, -3f), new Vector3(1.23f, 36.38f, -3f), new Vector3(-1.16f, 37.17f, -3f), new Vector3(-3.32f, 38.71f, -3f), new Vector3(-3.31f, 40.87f, -3f), new Vector3(-1.02f, 41.88f, -3f), new Vector3(1.55f, 42.94f, -3f), new Vector3(3.38f, 44.83f, -3f), new Vector3(2.21f, 46.56f, -3f), new Vector3(-0.37f, 47.31f, -3f), new Vector3(-2.46f, 48.45f, -3f), new Vector3(-4.51f, 50.49f, -3f),
			};
			break;
		// Index 27: thirty positions on one line, y from 4.61 up to 37.99. This is the last index
		// with a table of its own.
		case 27:
			levelPositions = new Vector3[] 
			{
				new Vector3(-2.4f, 4.61f, -3f), new Vector3(-0.57f, 5.78f, -3f), new Vector3(1.43f, 7.22f, -3f), new Vector3(1.26f, 9.23f, -3f), new Vector3(-1.05f, 9.86f, -3f), new Vector3(-3.46f, 10.93f, -3f), new Vector3(-3.22f, 12.62f, -3f), new Vector3(-0.91f, 13.43f, -3f), new Vector3(1.33f, 14.26f, -3f), new Vector3(2.98f, 16.02f, -3f), new Vector3(3.26f, 18.53f, -3f), new Vector3(1.21f, 19.25f, -3f), new Vector3(-1.14f, 19.05f, -3f), new Vector3(-3.71f, 19.01f, -3f), new Vector3(-4.52f, 21.2f, -3f), new Vector3(-2.55f, 22.63f, -3f), new Vector3(-0.14f, 23.33f, -3f), new Vector3(2.22f, 23.6f, -3f), new Vector3(4.19f, 24.64f, -3f), new Vector3(2.36f, 25.54f, -3f), new Vector3(0.05f, 26.16f, -3f), new Vector3(-2.17f, 27.44f, -3f), new Vector3(-3.69f, 29.38f, -3f), new Vector3(-3f, 31.11f, -3f), new Vector3(-0.73f, 31.65f, -3f), new Vector3(1.71f, 32.1f, -3f), new Vector3(3.62f, 33.57f, -3f), new Vector3(2.09f, 34.72f, -3f), new Vector3(-0.26f, 35.33f, -3f), new Vector3(-0.89f, 37.99f, -3f),
			};
			break;
		// Catches every index without a case: negative values and anything from 32 up. For
		// example, index 40 or -1 both end up with this table.
		default:
			// Forty-two positions with y from 3.56 up to 45.14. Unlike every other table, z is -5
			// rather than -3, so themes that land here place their positions at a different depth
			// from all the others.
			levelPositions = new Vector3[] 
			{
				new Vector3(-0.47f, 3.56f, -5f), new Vector3(1.73f, 3.4f, -5f), new Vector3(4.21f, 4.16f, -5f), new Vector3(4.44f, 6.55f, -5f), new Vector3(2.42f, 7.46f, -5f), new Vector3(-0.08f, 7.08f, -5f), new Vector3(-2.82f, 6.91f, -5f), new Vector3(-4.47f, 8.43f, -5f), new Vector3(-3.7f, 10.98f, -5f), new Vector3(-1.31f, 11.04f, -5f), new Vector3(1.29f, 10.6f, -5f), new Vector3(3.85f, 11.1f, -5f), new Vector3(4.36f, 13.65f, -5f), new Vector3(2.14f, 14.4f, -5f), new Vector3(-0.4f, 14.6f, -5f), new Vector3(-2.71f, 15.55f, -5f), new Vector3(-4.27f, 17.76f, -5f), new Vector3(-2.89f, 19.8f, -5f), new Vector3(-0.59f, 20.88f, -5f), new Vector3(1.91f, 21.88f, -5f), new Vector3(3.54f, 23.32f, -5f), new Vector3(3.92f, 26.22f, -5f), new Vector3(1.97f, 27.42f, -5f), new Vector3(-0.54f, 27.14f, -5f), new Vector3(-3.28f, 27.12f, -5f), new Vector3(-4.77f, 28.87f, -5f), new Vector3(-3.56f, 31.01f, -5f), new Vector3(-1.15f, 30.86f, -5f), new Vector3(1.5f, 30.52f, -5f), new Vector3(3.91f, 31.32f, -5f), new Vector3(4.46f, 33.89f, -5f), new Vector3(2.36f, 34.93f, -5f), new Vector3(-0.15f, 34.58f, -5f), new Vector3(-2.89f, 34.38f, -5f), new Vector3(-4.53f, 35.89f, -5f), new Vector3(-3.31f, 38.07f, -5f), new Vector3(-0.84f, 38.13f, -5f), new Vector3(1.65f, 38.61f, -5f), new Vector3(3.47f, 40.14f, -5f), new Vector3(3.71f, 42.88f, -5f), new Vector3(1.58f, 44.21f, -5f), new Vector3(-1.27f, 45.14f, -5f),
			};
			break;		
		}
	}

	/// <summary>
	/// Caches the band edges so IsViewTheme does only two comparisons per call. It reads
	/// localPosition and not world position, so the result is in the space of the theme's parent,
	/// assuming the theme itself is unrotated and unscaled.
	/// </summary>
	void SetThemeArea()
	{
		// Example: theme at local y 20 with top at local y 15 gives topPosition 35. Nothing
		// requires top to be above bottom; if it is lower, the band is empty.
		topPosition = this.transform.localPosition.y + top.transform.localPosition.y; 
		// Continuing the example: bottom at local y -5 gives bottomPosition 15, so the band is
		// [15, 35].
		bottomPosition = this.transform.localPosition.y + bottom.transform.localPosition.y;
	}

	/// <summary>
	/// Returns whether viewPoint lies in the cached band, with both ends inclusive. With the band
	/// [15, 35], inputs 15, 30 and 35 return true and 14.9 or 40 return false. Before Init both
	/// edges are 0, so only exactly 0 returns true. If topPosition is below bottomPosition, every
	/// input returns false.
	/// </summary>
	public bool IsViewTheme(float viewPoint)
	{
		// Inclusive on both sides, so a point exactly on a shared edge between two stacked themes
		// reports true for both.
		if (this.bottomPosition <= viewPoint && viewPoint <= this.topPosition)
			return true;
		else
			return false;
	}
}
