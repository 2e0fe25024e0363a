/*
 * Holds the bubble board as a two-dimensional array of BubbleHandler cells, creates and places
 * bubbles into it, and answers queries about what is left on it. Most queries walk the columns
 * from index 0 upward and stop at the first fully empty column once the index has reached
 * initCols, so gaps inside the initial layout don't end a scan early. Init must run first because
 * it allocates the array, and Set grows the array when a placement lands past the last column.
 * GetUnLinkBubble temporarily rewrites bubble states to Link and Unlink to find bubbles cut off
 * from column 0 and clouds, then resets them to Stay. Set and SetRemainGhost together hold a decoy
 * ghost that a placed bubble covered, and later put it back or destroy it.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;

/// <summary>
/// Cells are addressed grid[x, y], with x the row in 0 to 10 and y the column, and every bubble
/// GameObject is parented to this transform.
/// </summary>
public class BubbleGrid : MonoBehaviour
{
    /// <summary>
    /// Allocated by Init and replaced by ExtendGrid; a null entry means an empty cell.
    /// </summary>
    private BubbleHandler[,] grid;
    /// <summary>
    /// Decoy ghost that Set found in a cell it overwrote, kept only until SetRemainGhost restores
    /// or destroys it; a second covered decoy replaces the reference to the first.
    /// </summary>
    private BubbleHandler remainGhostBubble;

    /// <summary>
    /// Set to 11 by Init and ExtendGrid; it is 0 until the first Init.
    /// </summary>
    private int rows;
    /// <summary>
    /// Starts at 100 after Init and grows by 50 with each ExtendGrid.
    /// </summary>
    private int cols;
    /// <summary>
    /// One past the largest column passed to Create since the last Init; with initCols 6, an empty
    /// column 3 is passed over by the scans but an empty column 6 ends them.
    /// </summary>
    private int initCols;
    /// <summary>
    /// Fraction of Coordinate.sizeX used as the hit radius in IsCollidingBubble.
    /// </summary>
    private float collisionRate = 0.59f;

    public void Init()
    {
        // Destroys the previous board's GameObjects; on the first call rows and cols are still 0,
        // so the null grid is never touched. Destroy here takes a GameObject, so it resolves to
        // UnityEngine.Object.Destroy rather than this class's Destroy(Point).
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                if (grid[i, j] != null)
                    Destroy(grid[i, j].gameObject);
            }
        }
        // Resets to an 11 by 100 board and forgets both the layout width and any held decoy ghost;
        // Create then fills cells.
        rows = 11;
        cols = 100;
        initCols = 0;
        grid = new BubbleHandler[rows, cols];
        remainGhostBubble = null;
    }

    public BubbleHandler[,] Grid
    {
        get
        {
            return grid;
        }
    }

    public void ExtendGrid()
    {
        // Copies every cell into a buffer 50 columns wider, then copies that buffer into a fresh
        // array of the new size, so bubbles keep their [x, y] and the new columns are null; e.g.
        // 100 columns become 150 with columns 100 to 149 empty.
        var tempGrid = new BubbleHandler[rows, cols + 50];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                tempGrid[i, j] = grid[i, j];
            }
        }
        rows = 11;
        cols += 50;
        grid = new BubbleHandler[rows, cols];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                grid[i, j] = tempGrid[i, j];
            }
        }
    }

    public int GetRemainCount()
    {
        // Counts occupied cells in the scanned columns; the break comes after a column is counted,
        // and the empty column that stops the scan adds nothing.
        int remainCount = 0;
        for (int j = 0; j < cols; j++)
        {
            var emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                }
                else
                {
                    remainCount++;
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return remainCount;
    }

    public int GetRemainBabyCount()
    {
        // Same column scan as GetRemainCount, counting only kBabyRabbit bubbles.
        int remainCount = 0;
        for (int j = 0; j < cols; j++)
        {
            var emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kBabyRabbit)
                        remainCount++;
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return remainCount;
    }

    public int GetRemainCarrotCount()
    {
        // Same scan, counting only kNeedItem_carrot bubbles.
        int remainCount = 0;
        for (int j = 0; j < cols; j++)
        {
            var emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kNeedItem_carrot)
                        remainCount++;
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return remainCount;
    }

    public int GetRemainWolfCount()
    {
        // Same scan, counting only kWolf bubbles.
        int remainCount = 0;
        for (int j = 0; j < cols; j++)
        {
            var emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kWolf)
                        remainCount++;
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return remainCount;
    }

    public BubbleHandler GetWolf()
    {
        // Returns the first kWolf in column order, then row order within a column, or null if none
        // lies before the scan stops.
        for (int j = 0; j < cols; j++)
        {
            var emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kWolf)
                        return grid[i, j];
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return null;
    }

    public List<Point> GetVacantPoints()
    {
        // Collects every empty cell that touches an occupied one, walking all rows and columns
        // with no early stop.
        var points = new List<Point>();
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                if (grid[i, j] != null)
                {
                    List<Point> _points = Coordinate.GetNeighborPoints(new Point(i, j));
                    for (int m = 0; m < _points.Count; m++)
                    {
                        // Drops points with negative x, points in column 0 and points at or past
                        // cols. It also drops rows past the end of the column: x may run to rows -
                        // 2 (0 to 9) in odd columns and to rows - 1 (0 to 10) in even ones.
                        if (_points[m].x < 0 || _points[m].y < 1 || (_points[m].y % 2 == 1 && _points[m].x >= rows - 1) || (_points[m].y % 2 == 0 && _points[m].x >= rows) || _points[m].y >= cols)
                            continue;

                        if (grid[_points[m].x, _points[m].y] == null)
                        {
                            // Contains keeps each vacant point in the list once, even when several
                            // occupied cells border it.
                            if (!points.Contains(new Point(_points[m].x, _points[m].y)))
                                points.Add(new Point(_points[m].x, _points[m].y));
                        }
                    }
                }
            }
        }
        return points;
    }


    public List<int> GetRemainColor(int calculateColorLineCount)
    {
        var color = new List<int>();

        // The recent columns are read first: the last calculateColorLineCount columns up to the
        // highest occupied one, clamped at 0. For example, GetHighY 20 and a count of 8 give
        // standardY 12, so columns 12 onward are read first.
        var standardY = GetHighY() - calculateColorLineCount;
        standardY = standardY > 0 ? standardY : 0;

        for (int i = 0; i < rows; i++)
        {
            for (int j = standardY; j < cols; j++)
            {
                if (grid[i, j] == null)
                    continue;
                // Only the types accepted by IsRemainTarget contribute a colour.
                if (IsRemainTarget(grid[i, j].bubbleInfo.t))
                {
                    // Colour values above 9 pack two colours as tens and units, so 53 adds 3 and
                    // then 5; each colour is listed once.
                    if (!color.Contains(grid[i, j].bubbleInfo.c % 10))
                        color.Add(grid[i, j].bubbleInfo.c % 10);
                    if (grid[i, j].bubbleInfo.c > 9)
                    {
                        if (!color.Contains(grid[i, j].bubbleInfo.c / 10))
                            color.Add(grid[i, j].bubbleInfo.c / 10);
                    }
                }
            }
        }
        // If the recent columns gave no colour, columns 0 to standardY - 1 are read the same way,
        // so an empty list means neither range holds a qualifying bubble.
        if (color.Count > 0)
            return color;

        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < standardY; j++)
            {
                if (grid[i, j] == null)
                    continue;
                if (IsRemainTarget(grid[i, j].bubbleInfo.t))
                {
                    if (!color.Contains(grid[i, j].bubbleInfo.c % 10))
                        color.Add(grid[i, j].bubbleInfo.c % 10);
                    if (grid[i, j].bubbleInfo.c > 9)
                    {
                        if (!color.Contains(grid[i, j].bubbleInfo.c / 10))
                            color.Add(grid[i, j].bubbleInfo.c / 10);
                    }
                }
            }
        }



        return color;
    }

    /// <summary>
    /// True for the six types whose colour counts in GetRemainColor; every other type is ignored.
    /// </summary>
    private bool IsRemainTarget(int type)
    {
        switch (type)
        {
            case BubbleType.kDefault:
            case BubbleType.kMorph:
            case BubbleType.kBabyRabbit:
            case BubbleType.kGhostBubbles:
            case BubbleType.kDecoyGhost:
            case BubbleType.kEvent:
                return true;
        }
        return false;
    }

    public List<BubbleHandler> GetRemainBubbles()
    {
        // Lists bubbles in column-then-row order, using the same stopping rule as the counting
        // methods.
        var bubbles = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            var emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                }
                else
                {
                    bubbles.Add(grid[i, j]);
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return bubbles;
    }

    public void SetRemainGhost()
    {
        // Puts the decoy ghost saved by Set back in the cell recorded in its own bubbleInfo if
        // that cell is now empty; otherwise its GameObject is destroyed. The reference is cleared
        // in both cases, and nothing happens when no ghost is held.
        if (remainGhostBubble != null)
        {
            if (grid[remainGhostBubble.bubbleInfo.x, remainGhostBubble.bubbleInfo.y] == null)
            {
                grid[remainGhostBubble.bubbleInfo.x, remainGhostBubble.bubbleInfo.y] = remainGhostBubble;
                remainGhostBubble = null;
            }
            else
            {
                Destroy(remainGhostBubble.gameObject);
                remainGhostBubble = null;
            }
        }
    }

    public void SetAllDropState()
    {
        // Marks every bubble reached by the column scan as Drop, so GetDropBubbles returns them
        // afterwards.
        List<BubbleHandler> bubbles = GetRemainBubbles();
        for (int i = 0; i < bubbles.Count; i++)
        {
            bubbles[i].state = BubbleState.Drop;
        }
    }



    public int GetHighY()
    {
        // Returns the largest column index that holds any bubble within the scanned columns; the
        // result is 0 both for an empty board and for one whose bubbles all sit in column 0.
        int lastY = 0;
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (j >= lastY)
                    {
                        lastY = j;
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return lastY;
    }

    public List<BubbleHandler> GetUnLinkBubble()
    {
        // First pass: Stay bubbles in column 0 become Link and seed the fill. Every cloud is also
        // a seed, turned to Link if it was Stay. Other Stay bubbles become Unlink, and bubbles in
        // any other state keep that state.
        List<BubbleHandler> linkBubbles = new List<BubbleHandler>();


        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    // A column-0 bubble that is not Stay falls through to the later branches, so
                    // it anchors the fill only if it is a cloud.
                    if (j == 0 && grid[i, 0].state == BubbleState.Stay)
                    {
                        linkBubbles.Add(grid[i, 0]);
                        grid[i, 0].state = BubbleState.Link;
                    }
                    else if (grid[i, j].bubbleInfo.t == BubbleType.kCloud)
                    {
                        linkBubbles.Add(grid[i, j]);
                        if (grid[i, j].state == BubbleState.Stay)
                            grid[i, j].state = BubbleState.Link;
                    }
                    else
                    {
                        if (grid[i, j].state != BubbleState.Stay)
                        {
                            // Match and blast states are kept; such bubbles are neither anchors
                            // nor linked, so they break connections in the fill.
                            continue;
                        }
                        else
                        {
                            grid[i, j].state = BubbleState.Unlink;
                        }
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }

        // Breadth-first fill: the list grows while it is walked and Count is re-read on each pass,
        // so newly linked neighbours are expanded in turn. Only Unlink neighbours are taken, and
        // switching them to Link first keeps any bubble from being added twice.
        for (int k = 0; k < linkBubbles.Count; k++)
        {
            List<Point> neighbors = Coordinate.GetNeighborPoints(new Point(linkBubbles[k].bubbleInfo.x, linkBubbles[k].bubbleInfo.y));
            for (int n = 0; n < neighbors.Count; n++)
            {
                BubbleHandler neighbor = Get(neighbors[n]);
                if (neighbor != null && (neighbor.state == BubbleState.Unlink))
                {
                    neighbor.state = BubbleState.Link;
                    linkBubbles.Add(neighbor);
                }
            }
        }


        // Bubbles still marked Unlink were not reached from any anchor, and they form the result.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].state == BubbleState.Unlink)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }


        // Returns Link and Unlink bubbles to Stay so the temporary marks don't persist; the
        // returned bubbles are therefore in Stay when the caller receives them.
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].state == BubbleState.Link || grid[i, j].state == BubbleState.Unlink)
                    {
                        grid[i, j].state = BubbleState.Stay;
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }

        return result;
    }

    public List<BubbleHandler> GetUnLinkCloud()
    {
        // Returns clouds with no neighbouring bubble in Stay; a cloud with no neighbours at all
        // qualifies, and neighbours in states such as Match or Drop don't hold a cloud.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            var emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kCloud)
                    {
                        var neighbors = GetNeighborBubbles(grid[i, j]);
                        bool purchase = false;
                        for (int n = 0; n < neighbors.Count; n++)
                        {
                            if (neighbors[n].state == BubbleState.Stay)
                            {
                                purchase = true;
                                break;
                            }
                        }
                        if (purchase == false)
                        {
                            result.Add(grid[i, j]);
                        }
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }

    public void Create(Bubble bubble, int[] color, bool isEvent = false)
    {
        // Builds the bubble's data from a copy of x, y and c. bubble.x and bubble.y must lie
        // inside the grid, since the cell is indexed directly, and a handler already there is
        // replaced without being destroyed.
        var v3 = Coordinate.PuzzleToWorld(bubble.x, bubble.y);
        v3.z = 0.0f;

        Bubble d = new Bubble();
        d.x = bubble.x;
        d.y = bubble.y;
        d.c = bubble.c;

        // Widens initCols to cover this column; e.g. a bubble at y 7 raises it to at least 8.
        if ((bubble.y + 1) > initCols)
        {
            initCols = bubble.y + 1;
        }

        // isEvent replaces the stored type with kEvent.
        if (isEvent)
        {
            d.t = BubbleType.kEvent;
        }
        else
        {
            d.t = bubble.t;
        }
        // A two-colour bubble picks two different colours from the given list and packs them
        // larger first, e.g. 3 and 5 give 53; the list needs at least two entries or the second
        // pick fails. The type then becomes kDefault.
        if (d.t == BubbleType.kDefaultTwoColor) 
        {
            var templist = new List<int>(color);
            var first = templist[Random.Range(0, templist.Count)];
            templist.Remove(first);
            var second = templist[Random.Range(0, templist.Count)];

            if (first > second)
            {
                d.c = first * 10 + second;
            }
            else
            {
                d.c = second * 10 + first;
            }
            d.t = BubbleType.kDefault; 
        }
        #region 실수로 color -> c -> Color로 바꾸는 바람에, 색이 변경됨.. 이렇게 해결.
        else if (d.t == BubbleType.kMorph || d.c == BubbleType.kChange_imoticonCarrot)
        {
            // For kMorph, or when the colour value equals kChange_imoticonCarrot, the colour is
            // drawn at random from the given list, which must then be non-empty.
            d.c = color[Random.Range(0, color.Length)];
        }
        #endregion



        // The handler is parented to the grid, positioned from its puzzle coordinates and scaled
        // uniformly by Coordinate.sizeX; a wolf is shifted 0.2 along negative z, so it sits at a
        // different depth from other bubbles.
        BubbleHandler bubbleHandler = Widget.Create<BubbleHandler>();
        bubbleHandler.transform.parent = this.transform;
        bubbleHandler.transform.localPosition = v3;
        if (d.t == BubbleType.kWolf)
            bubbleHandler.transform.localPosition += Vector3.back * 0.2f;
        bubbleHandler.name = "bubble";
        bubbleHandler.SetData(d, BubbleState.Stay);
        bubbleHandler.transform.localScale = Vector3.one * Coordinate.sizeX;
        grid[bubble.x, bubble.y] = bubbleHandler;
    }

    public BubbleHandler Get(Point point)
    {
        // Any point outside rows by cols gives null, so neighbour lookups at the edges need no
        // checks of their own; unlike GetVacantPoints, this check does not shorten odd columns.
        if (point.x < 0 || point.y < 0 || point.x >= rows || point.y >= cols)
        {
            return null;
        }
        return grid[point.x, point.y];
    }

    public List<BubbleHandler> GetNeighborBubbles(BubbleHandler bubble)
    {
        var result = new List<BubbleHandler>();
        // Keeps only the neighbour points that hold a bubble, in the order given by
        // Coordinate.GetNeighborPoints.
        var neighbors = Coordinate.GetNeighborPoints(new Point(bubble.bubbleInfo.x, bubble.bubbleInfo.y));
        for (int n = 0; n < neighbors.Count; n++)
        {
            if (Get(neighbors[n]) != null)
            {
                result.Add(Get(neighbors[n]));

            }
        }
        return result;
    }

    public void Set(Point point, BubbleHandler bubble)
    {
        // A decoy ghost in the target cell is saved before being overwritten so SetRemainGhost can
        // deal with it later; the column test comes first so the lookup never indexes past cols.
        if (point.y < cols && grid[point.x, point.y] != null && grid[point.x, point.y].bubbleInfo.t == BubbleType.kDecoyGhost)
        {
            remainGhostBubble = grid[point.x, point.y];
        }
        // Growth is a single step of 50 columns, so point.y must be below cols + 50.
        if (point.y >= cols)
        {
            ExtendGrid();
        }

        // Rewrites bubbleInfo x and y so later neighbour and ghost lookups use the new cell;
        // initCols is not changed here.
        bubble.transform.parent = this.transform;
        var v3 = Coordinate.PuzzleToWorld(point);
        bubble.transform.localPosition = v3;
        bubble.bubbleInfo.x = point.x;
        bubble.bubbleInfo.y = point.y;
        bubble.name = "bubble";
        grid[point.x, point.y] = bubble;


    }

    public void Destroy(Point point)
    {
        // Only clears the cell; the bubble's GameObject stays alive for the caller to animate or
        // remove.
        if (grid[point.x, point.y] == null)
            return;

        grid[point.x, point.y] = null;
    }

    public List<BubbleHandler> GetCloudBubbles()
    {
        // Selects by the Cloud state, not by the kCloud type that GetUnLinkBubble and
        // GetUnLinkCloud test.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].state == BubbleState.Cloud)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }


    public List<BubbleHandler> GetMatchBubbles()
    {
        // Collects bubbles in any of seven match or special states; GetSpecialBubbles returns only
        // the Lightning, Firecracker and Fire subset.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].state == BubbleState.Match || grid[i, j].state == BubbleState.FireMatch || grid[i, j].state == BubbleState.FirecrackerMatch || grid[i, j].state == BubbleState.LightningMatch || grid[i, j].state == BubbleState.Lightning || grid[i, j].state == BubbleState.Firecracker || grid[i, j].state == BubbleState.Fire)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }
    public List<BubbleHandler> GetSpecialBubbles()
    {
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].state == BubbleState.Lightning || grid[i, j].state == BubbleState.Firecracker || grid[i, j].state == BubbleState.Fire)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }
    public List<BubbleHandler> GetDropBubbles()
    {
        // Returns the bubbles that SetAllDropState or other callers marked Drop.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].state == BubbleState.Drop)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }

    public List<BubbleHandler> GetMorphBubbles()
    {
        // Selects by type rather than state, like the two change queries that follow.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kMorph)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }

    public List<BubbleHandler> GetChangeSpikeBubbles()
    {
        // Both spike-mother change types.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kChange_defaultToSpikeMother1 || grid[i, j].bubbleInfo.t == BubbleType.kChange_defaultToSpikeMother2)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }
    public List<BubbleHandler> GetChangeBubbles()
    {
        // Combines what GetMorphBubbles and GetChangeSpikeBubbles select, in a single scan.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kMorph || grid[i, j].bubbleInfo.t == BubbleType.kChange_defaultToSpikeMother1 || grid[i, j].bubbleInfo.t == BubbleType.kChange_defaultToSpikeMother2)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }

    public List<BubbleHandler> GetGhostBubbles()
    {
        // Both ghost kinds, real and decoy.
        List<BubbleHandler> result = new List<BubbleHandler>();
        for (int j = 0; j < cols; j++)
        {
            int emptyCount = 0;
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    emptyCount++;
                    continue;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kGhostBubbles || grid[i, j].bubbleInfo.t == BubbleType.kDecoyGhost)
                    {
                        result.Add(grid[i, j]);
                    }
                }
            }
            if (j >= initCols && emptyCount == rows)
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns true when a bubble near the midpoint of startPos to endPos lies within the hit
    /// radius of that line.
    /// </summary>
    public bool IsCollidingBubble(Vector3 startPos, Vector3 endPos)
    {
        // Record 시 startPos -> 아이템 중심, endPos -> tailBone에 뭐시기 계산 로직 포함된 상태
        Vector3 middlePos = (startPos + endPos) / 2f;
        // 유니티 공간상에 떨어진 bubble의 면적이 아닌 LocalSpace 이므로 변환 필요함 
        Point bubblePoint = Coordinate.WorldToPuzzle(transform.InverseTransformPoint(middlePos));
        // With collisionRate 0.59, a sizeX of 1 gives a radius of 0.59, a little over half a cell.
        float radius = Coordinate.sizeX * collisionRate;

        BubbleHandler bubble;
        // Only the midpoint's cell and its neighbours are tested, so bubbles farther along a long
        // segment are not considered. Each cell's centre is taken as the grid's position plus its
        // local puzzle offset.
        var neighborPoints = Coordinate.GetNeighborPoints(bubblePoint);
        neighborPoints.Add(bubblePoint);

        for (int i = 0, count = neighborPoints.Count; i < count; i++)
        {
            bubble = Get(neighborPoints[i]);

            // 버블 직선범위 안에 들어온다면 return true.곧 부딪힌 것으로 판정
            if (bubble != null && bubble.bubbleInfo.t != BubbleType.kDecoyGhost && Coordinate.GetDistancePointToLine(transform.position + Coordinate.PuzzleToWorld(neighborPoints[i]), startPos, endPos) <= radius)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 아이스 버블 그리드 연출
    /// </summary>
    /// <param name="colNumber">열넘버 입니다. 이버블이 열넘버까지 떨어져서 그리드에 저장될때 해당열만 연출하도록 하기위함입니다.</param>
    public void SetIceShine(int colNumber)
    {
        // Covers up to ten columns ending at colNumber, clamped at 0; e.g. colNumber 14 gives
        // columns 5 to 14 and colNumber 4 gives 0 to 4. colNumber must be below cols, since the
        // upper end is not clamped.
        for (int j = Mathf.Max(colNumber - 9, 0); j <= colNumber; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                if (grid[i, j] == null)
                {
                    continue;
                }
                else
                {
                    if (grid[i, j].bubbleInfo.t == BubbleType.kIce)
                    {
                        if (grid[i, j] != null)
                            grid[i, j].SetIceShine();
                    }
                }
            }
        }
    }
}
