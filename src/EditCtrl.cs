/*
 * Runs a Unity level editor for a bubble board laid out in offset rows. Each frame, Update paints
 * at the cursor while the left button is held, erases while the right is held, and uses the arrow
 * keys to scroll and zoom the board. Init has to run before painting or LevelLoad. It sizes cells
 * from the camera's visible width, empties and reallocates grid, and rebuilds the background
 * placeholders. Painting, erasing, loading and GetBubbles all share grid. A Wolf bubble fills its
 * neighbour cells with WolfNeighbor markers, and erasing the Wolf removes them too.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;
using System.Linq;
using System.IO;

public class EditCtrl : MonoBehaviour
{
	public Camera viewCamera = null;

	public GameObject board = null;

	/// <summary>
	/// Indexed [x column, y row] with Coordinate.width columns by 100 rows, where null means an
	/// empty cell; every stored handler is parented to board.
	/// </summary>
	BubbleHandler[,] grid;

	/// <summary>
	/// Holds one background placeholder per valid cell; it is filled by DefaultBoardMake and
	/// emptied by Init and Delete.
	/// </summary>
	List<DefaultBoardHandler> defaultBoardWidgets = new List<DefaultBoardHandler>();

	/// <summary>
	/// Acts as the brush: only its c and t are copied into each painted bubble, and Init resets it
	/// to zeros.
	/// </summary>
	public Data.Bubble currentBubble;
	public Data.Level currentLevel;

	/// <summary>
	/// Runs every frame while a key is held, so a held button keeps painting or erasing, and left
	/// takes precedence over right.
	/// </summary>
	void Update()
	{
        // Mouse buttons pick the action; painting and erasing both take the position from the mouse.
        if (Input.GetKey(KeyCode.Mouse0))
		{
			OnMouseLeftDrag(Input.mousePosition);
		}
        else if (Input.GetKey(KeyCode.Mouse1))
        {
			OnMouseRightDrag(Input.mousePosition);
		}

        // These branches form one else-if chain, so only one arrow key acts per frame; each zoom
        // limit is tested before the 0.1 step, so the scale can end up one step past 0.5 or 1.0.
        if (Input.GetKey(KeyCode.DownArrow))
		{
			board.transform.localPosition += Vector3.up * 1;
		}
        else if (Input.GetKey(KeyCode.UpArrow))
        {
			board.transform.localPosition += Vector3.down * 1;
		}

		else if (Input.GetKey(KeyCode.LeftArrow))
        {
			Vector3 scale = board.transform.localScale;
			if(scale.x > 0.5f)
			{
				board.transform.localScale -= Vector3.one * 0.1f;
			}
		}
        else if (Input.GetKey(KeyCode.RightArrow))
        {
			if(board.transform.localScale.x < 1.0f)
			{
				board.transform.localScale += Vector3.one * 0.1f;
			}
		}
	}

	/// <summary>
	/// Needs grid to exist from Init, and every x and y must fall inside width by 100 or the
	/// indexing throws. WolfNeighbor entries come back from the array itself, because GetBubbles
	/// saves them, rather than being rebuilt.
	/// </summary>
	public void LevelLoad(Data.Level _currentLevel)
	{
		currentLevel = _currentLevel;
		for (int i = 0; i < currentLevel.bubbles.Length; i++)
		{
			Vector3 vector = Coordinate.PuzzleToWorld(currentLevel.bubbles[i].x, currentLevel.bubbles[i].y);
			vector.z = 0;
			var bubble = Widget.Create<BubbleHandler>();
			bubble.transform.parent = board.transform;
			bubble.transform.localPosition = vector;
            bubble.transform.localScale = Vector3.one * Coordinate.sizeX;
			bubble.name = "bubble";
			grid[currentLevel.bubbles[i].x, currentLevel.bubbles[i].y] = bubble;
			grid[currentLevel.bubbles[i].x, currentLevel.bubbles[i].y].SetData(currentLevel.bubbles[i], BubbleState.Stay);
		}
	}

	/// <summary>
	/// For example, a view 10 units wide with Coordinate.width 10 gives sizeX 1 and sizeY 0.866.
	/// That factor is about √3/2, the row spacing of closely packed circles.
	/// </summary>
	public void Init()
    {
        Vector2 screenSize = GetScreenSize();

		var sizeX = screenSize.x / Coordinate.width;
		Coordinate.sizeX = 1.0f * sizeX;
		Coordinate.sizeY = 0.866f * sizeX;

		// Grid is null on the first call, so teardown runs only on later calls.
		if (grid != null)
		{
			for (int i = 0; i < Coordinate.width; i++)
			{
				for (int j = 0; j < 100; j++)
				{
					if(grid[i, j] != null)
                    {
						GameObject.Destroy(grid[i, j].gameObject);
						grid[i, j] = null;
					}
				}
			}
		}

		// The fixed 100 rows are the capacity that every loop and bounds check in this class
		// assumes.
		grid = new BubbleHandler[Coordinate.width, 100];

		currentBubble = new Data.Bubble();
		currentBubble.x = 0;
		currentBubble.y = 0;
		currentBubble.c = 0;
		currentBubble.t = 0;

		for (int i = 0; i < defaultBoardWidgets.Count; i++)
		{
			GameObject.Destroy(defaultBoardWidgets[i].gameObject);
		}
		defaultBoardWidgets.Clear();

		// Placeholders are rebuilt after sizeX changes so they match the new cell size.
		DefaultBoardMake();
	}

	/// <summary>
	/// Does the same teardown as Init, but keeps grid allocated and leaves the cell sizes and
	/// currentBubble unchanged.
	/// </summary>
	public void Delete()
	{
        if (grid != null)
        {
            for (int i = 0; i < Coordinate.width; i++)
            {
                for (int j = 0; j < 100; j++)
                {
                    if (grid[i, j] != null)
                    {
                        GameObject.Destroy(grid[i, j].gameObject);
                        grid[i, j] = null;
                    }
                }
            }
        }

        for (int i = 0; i < defaultBoardWidgets.Count; i++)
        {
            GameObject.Destroy(defaultBoardWidgets[i].gameObject);
        }
        defaultBoardWidgets.Clear();
    }

	/// <summary>
	/// Returns the world-space width and height of the view at the near clip plane; Init uses only
	/// x.
	/// </summary>
	Vector2 GetScreenSize()
	{
		Vector3 plb = viewCamera.ViewportToWorldPoint(new Vector3(0, 0, viewCamera.nearClipPlane));
		Vector3 prt = viewCamera.ViewportToWorldPoint(new Vector3(1, 1, viewCamera.nearClipPlane));
		return new Vector2(prt.x - plb.x, prt.y - plb.y);
	}

	/// <summary>
	/// Maps the cursor into board-local space, so scrolling and zoom are accounted for before
	/// converting to a cell. Odd rows hold one fewer cell, matching DefaultBoardMake.
	/// </summary>
	void OnMouseLeftDrag(Vector3 mousePosition)
	{
		Vector3 worldPosition = viewCamera.ScreenToWorldPoint(mousePosition);
		Vector3 localPosition = board.transform.InverseTransformPoint(worldPosition);

		Point point = Coordinate.WorldToPuzzle(localPosition);
		if (point.x < 0 || point.x > (Coordinate.width - 1))
			return;
		if (point.y < 0 || point.y >= (100))
			return;
		if (point.y % 2 == 1 && point.x > (Coordinate.width - 2))
			return;

		var bubble = new Data.Bubble();
		bubble.x = point.x;
		bubble.y = point.y;
		bubble.c = currentBubble.c;
		bubble.t = currentBubble.t;

		// A plain bubble painted onto a plain bubble merges into a two-digit colour, larger digit
		// first. For example, existing 3 plus brush 5 gives 53, and existing 5 plus brush 3 also
		// gives 53. The >9 and equal-colour checks stop a held button from merging again.
		if (bubble.t == BubbleType.None && grid[point.x, point.y] != null && grid[point.x, point.y].bubbleInfo.t == BubbleType.None)
        {
			if (bubble.c == (int) BubbleColor.Random || grid[point.x, point.y].bubbleInfo.c > 9 || grid[point.x, point.y].bubbleInfo.c == bubble.c)
				return;

			if (grid[point.x, point.y].bubbleInfo.c > bubble.c)
			{
				bubble.c = grid[point.x, point.y].bubbleInfo.c * 10 + bubble.c;
			}
			else
			{
				bubble.c = bubble.c * 10 + grid[point.x, point.y].bubbleInfo.c;
			}

			grid[point.x, point.y].SetData(bubble, BubbleState.Stay);
		}
		else if(grid[point.x, point.y] == null)
		{
			// A Wolf needs a one-cell margin and empty neighbours, because every neighbour cell is
			// filled with a marker. Here x runs from 1 to width-2 (width-3 on odd rows) and y from
			// 1 to 98.
			if(bubble.t == BubbleType.Wolf)
            {
				if (point.x < 1 || point.x > (Coordinate.width - 2))
					return;
				if (point.y < 1 || point.y >= (99))
					return;
				if (point.y % 2 == 1 && point.x > (Coordinate.width - 3))
					return;

				var neighbors = Coordinate.GetNeighborPoints(new Point(point.x, point.y));
				for (int i = 0; i < neighbors.Count; i++)
				{
					if(grid[neighbors[i].x, neighbors[i].y] != null)
                    {
						return;
                    }
				}
			}

			Vector3 vector = Coordinate.PuzzleToWorld(point.x, point.y);
			vector.z = 0;
			var bubbleHandler = Widget.Create<BubbleHandler>();
			bubbleHandler.transform.parent = board.transform;
			bubbleHandler.transform.localPosition = vector;
			bubbleHandler.transform.localScale = Vector3.one * Coordinate.sizeX;
			bubbleHandler.name = "bubble";
			grid[point.x, point.y] = bubbleHandler;
			grid[point.x, point.y].SetData(bubble, BubbleState.Stay);

			// The markers use colour 0 and are stored in grid, so they block painting and are
			// saved by GetBubbles.
			if (bubble.t == BubbleType.Wolf)
            {
				var neighbors = Coordinate.GetNeighborPoints(new Point(point.x, point.y));
				for (int i = 0; i < neighbors.Count; i++)
				{
					Data.Bubble neighborBubble = new Data.Bubble();
					neighborBubble.x = neighbors[i].x;
					neighborBubble.y = neighbors[i].y;
					neighborBubble.c = 0;
					neighborBubble.t = BubbleType.WolfNeighbor;

					Vector3 vector2 = Coordinate.PuzzleToWorld(neighborBubble.x, neighborBubble.y);
					vector2.z = 0;
					var bubbleHandler2 = Widget.Create<BubbleHandler>();
					bubbleHandler2.transform.parent = board.transform;
					bubbleHandler2.transform.localPosition = vector2;
					bubbleHandler2.transform.localScale = Vector3.one * Coordinate.sizeX;
					bubbleHandler2.name = "bubble";
					grid[neighborBubble.x, neighborBubble.y] = bubbleHandler2;
					grid[neighborBubble.x, neighborBubble.y].SetData(neighborBubble, BubbleState.Stay);
				}
			}
		}
	}

	/// <summary>
	/// A WolfNeighbor marker cannot be erased directly. Erasing a Wolf also clears its neighbour
	/// cells, which placement left holding only its markers.
	/// </summary>
	void OnMouseRightDrag(Vector3 mousePosition)
	{
		Vector3 worldPosition = viewCamera.ScreenToWorldPoint(mousePosition);
		Vector3 localPosition = board.transform.InverseTransformPoint(worldPosition);

		Point point = Coordinate.WorldToPuzzle(localPosition);
		if (point.x < 0 || point.x > (Coordinate.width - 1))
			return;
		if (point.y % 2 == 1 && point.x > (Coordinate.width - 2))
			return;
		if (point.y < 0 || point.y >= 100)
			return;

		if (grid[point.x, point.y] != null && grid[point.x, point.y].bubbleInfo.t != BubbleType.WolfNeighbor)
        {
			if(grid[point.x, point.y].bubbleInfo.t == BubbleType.Wolf)
            {
				var neighbors = Coordinate.GetNeighborPoints(new Point(point.x, point.y));
				for (int i = 0; i < neighbors.Count; i++)
				{
					if(grid[neighbors[i].x, neighbors[i].y] != null)
                    {
						GameObject.Destroy(grid[neighbors[i].x, neighbors[i].y].gameObject);
						grid[neighbors[i].x, neighbors[i].y] = null;
					}
				}
			}

			GameObject.Destroy(grid[point.x, point.y].gameObject);
			grid[point.x, point.y] = null;
		}
	}

	/// <summary>
	/// Creates width cells on even rows and width-1 cells on odd rows, so 100 rows give
	/// 100*width-50 placeholders, for example 950 when width is 10.
	/// </summary>
	void DefaultBoardMake()
	{
		for (int i = 0; i < 100; i++)
		{
			for (int j = 0; j < Coordinate.width; j++)
			{
				if (i % 2 == 1 && j == Coordinate.width - 1)
					break;

				Vector3 vector = Coordinate.PuzzleToWorld(j, i);
				vector.z = 0;

				DefaultBoardHandler widget = Widget.Create<DefaultBoardHandler>();
				defaultBoardWidgets.Add(widget);
				defaultBoardWidgets[defaultBoardWidgets.Count - 1].transform.parent = board.transform;
				defaultBoardWidgets[defaultBoardWidgets.Count - 1].transform.localPosition = vector;
                defaultBoardWidgets[defaultBoardWidgets.Count - 1].transform.localScale = Vector3.one * Coordinate.sizeX;
                defaultBoardWidgets[defaultBoardWidgets.Count - 1].name = "DefaultBoard";
			}
		}
	}

	/// <summary>
	/// Reads row by row, then column by column, and includes WolfNeighbor markers, so a saved level
	/// keeps them for LevelLoad.
	/// </summary>
	public Data.Bubble[] GetBubbles()
    {
		List<Data.Bubble> bubbles = new List<Data.Bubble>();

		for (int i = 0; i < 100; i++)
		{
			for (int j = 0; j < Coordinate.width; j++)
			{
				if (grid[j, i] != null)
				{
					bubbles.Add(grid[j, i].bubbleInfo);
				}
			}
		}

		return bubbles.ToArray();
    }
}
