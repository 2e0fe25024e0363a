/*
 * Turns a ScrollRect into a horizontal pager. Pages are laid out left to right inside the content,
 * and the content is moved to the negated x of a page to bring that page into view. On release,
 * the drag callbacks pick the target page, and Update eases the content toward destination
 * whenever no drag is running. Every scroll change recomputes which pages overlap the view, fires
 * the appear and disappear callbacks and refreshes the dot indicators. Awake collects the existing
 * children as pages, and AddPage and RemovePage rearrange them later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;


[RequireComponent(typeof(ScrollRect))]
public class UScrollPage : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
	public enum INDICATOR_POSITION {
		TOP,
		BOTTOM
	}
	
	[Tooltip("Gap between pages")]
	public int pageGap = 0;
	[Tooltip("Swipe speed")]
	public float transferSpeed = 10f;
	[Tooltip("Movement per second for fast swipe")]
	public float swipeMoveThreshold = 5f;
	[Tooltip("Duration sec for fast swipe")]
	public float swipeTimeThreshold = 0.3f;
	[Tooltip("Use indicator")]
	public bool useIndicator = false;
	[Tooltip("Gap between indicators")]
	public float indicatorGap = 0;
	[Tooltip("Distance between indicators and scroll")]
	public float indicatorFromScroll = 10f;
	[Tooltip("Indicator Position")]
	public INDICATOR_POSITION indicatorPosition = INDICATOR_POSITION.BOTTOM;
	[Tooltip("Selected indicator")]
	public Sprite indicatorSelected = null;
	[Tooltip("Unselected indicator")]
	public Sprite indicatorUnselected = null;

	/// <summary>
	/// Called with page index and transform when a page starts overlapping the scroll view;
	/// onDisappearPage is called when it stops.
	/// </summary>
	public Action<int, RectTransform> onAppearPage = null;
	public Action<int, RectTransform> onDisappearPage = null;
	
	private bool dragging = false;
	private float downValue = 0f;	//	Swipe. Value when drag begins
	private float pressTime = 0f;	//	Swipe. Time press
	/// <summary>
	/// The closest page at drag start; on release it tells a short flick apart from a drag that
	/// already reached another page.
	/// </summary>
	private int beginDragIndex = -1;

	/// <summary>
	/// Target that Update eases the content toward; the CurrentIndex setter, MoveTo and the
	/// empty-content reset change it.
	/// </summary>
	private Vector3 destination;
	/// <summary>
	/// Indices overlapping the view at the last InvalidatePages, kept to diff against the next set.
	/// </summary>
	private List<int> visiblePages = new List<int>();
	private List<RectTransform> pages = new List<RectTransform>();
	private List<Toggle> indicators = new List<Toggle>();
	private ScrollRect scrollRect = null;
	private RectTransform content = null;
	private ToggleGroup indicatorRoot = null;
	/// <summary>
	/// Pixel size of indicatorSelected's texture rect; it stays zero when no selected sprite is
	/// set, which stacks all dots on one spot.
	/// </summary>
	private Vector2 indicatorSize;
	private RectTransform scrollRectTF = null;
	
	public int CurrentIndex {
		get {
			if (content == null) {
				Debug.LogError("UScrollPage.CurrentIndex : Content is null.");
				return -1;
			}
			
			// Nearest page to the negated content position; -1 when there are no pages.
			return GetClosestIndex();
		}
		
		// Out-of-range values are ignored. Content and destination are both set, so the move is
		// instant and Update has nothing left to ease.
		set {
			if (value < 0 || value >= pages.Count) {
				return;
			}
			
			Vector3 cp = pages[value].localPosition;
			// Content moves opposite to the page: to show a page at local x = 400, content goes to
			// x = -400.
			cp.x = cp.x * -1f;
			content.localPosition = cp;
			destination = content.localPosition;
		}
	}
	public int PageCount {
		get {
			return pages.Count;
		}
	}
	
	private void Awake() {
		Initialize();
	}

	private void Start() {
		//	Pages are added in 'Awake'
		//	Invalidate all of existing pages
		InvalidatePages();
	}
	
	private void OnEnable() {
		InvalidatePages();
		scrollRect.onValueChanged.AddListener(OnValueChanged);
	}
	
	private void OnDisable() {
		scrollRect.onValueChanged.RemoveListener(OnValueChanged);
	}
	
	private void Update() {
		if (!dragging) {
			// The factor transferSpeed * deltaTime moves a fixed fraction per frame, about a sixth
			// of the remaining distance at 10 and 60 fps, so the motion eases out.
			content.localPosition = Vector3.Lerp(content.localPosition, destination, transferSpeed * Time.deltaTime);
			// Lerp alone only approaches the target, so the content snaps once the distance counts
			// as zero.
			if (Mathf.Approximately(0f, Vector3.Distance(content.localPosition, destination))) {
				content.localPosition = destination;
			}
		}
	}
	
	private void OnValueChanged(Vector2 v) {
		InvalidatePages();
	}

	public void AddPage(RectTransform page) {
		// A new page sits at the last page's anchored x plus its width plus pageGap; the first
		// page goes at half the view width. With an 800-wide view, a last page at 400 that is 800
		// wide and a gap of 20, the next page lands at 1220.
		float pagePosX = 0f;
		if (pages.Count > 0) {
			RectTransform rt = pages[pages.Count - 1];
			pagePosX = rt.anchoredPosition.x + rt.sizeDelta.x + pageGap;
		} else {
			pagePosX = scrollRectTF.sizeDelta.x * 0.5f;
		}

		// Anchors at the content's left middle make anchoredPosition.x a distance from the
		// content's left edge.
		page.SetParent(content, false);
		page.pivot = new Vector2(0.5f, 0.5f);
		page.anchorMin = new Vector2(0f, 0.5f);
		page.anchorMax = new Vector2(0f, 0.5f);
		page.anchoredPosition = new Vector2(pagePosX, 0);
		pages.Add(page);
		InvalidateContentSize();
		
		if (useIndicator) {
			BuildIndicator();
		}
		
		// Only the first page snaps the view; later additions leave the current position alone.
		if (pages.Count == 1) {
			CurrentIndex = 0;
		}
	}
	
	public RectTransform RemovePage(int index) {
		if (index < 0 || index >= pages.Count) {
			Debug.LogError("UScrollPage.RemovePage : Out of index");
			return null;
		}
		
		RectTransform removedRT = pages[index];
		pages.RemoveAt(index);
		// The removed page leaves the visible set, and the indices after it shift down one, so the
		// next InvalidatePages compares the same pages.
		if (visiblePages.Remove(index) && onDisappearPage != null) {
			onDisappearPage(index, removedRT);
		}
		for (int i = 0; i < visiblePages.Count; ++i) {
			if (visiblePages[i] > index) {
				--visiblePages[i];
			}
		}
		// The removed page is detached and returned, and the caller owns it from then on.
		removedRT.SetParent(null, false);
		ArrangePages();
		
		if (useIndicator) {
			BuildIndicator();
		}
		
		return removedRT;
	}
	
	public void MoveTo(int index) {
		if (pages.Count == 0) {
			return;
		}
		
		Vector3 cp = content.localPosition;
		if (Mathf.Approximately(cp.x, pages[index].localPosition.x)) {
			return;
		}

		Vector3 pp = pages[index].localPosition;
		pp.x = pp.x * -1f;
		// Only destination changes, so Update eases the content there over the following frames,
		// unlike the instant CurrentIndex setter that MoveNext and MovePrev use.
		destination = pp;
	}
	
	public void MoveNext() {
		int nextIdx = CurrentIndex + 1;
		if (nextIdx >= pages.Count) {
			return;
		}
		
		CurrentIndex = nextIdx;
	}

	public void MovePrev() {
		int prevIdx = CurrentIndex - 1;
		if (prevIdx < 0) {
			return;
		}
		
		CurrentIndex = prevIdx;
	}
	
	public void OnBeginDrag(PointerEventData eventData) {
		dragging = true;
		beginDragIndex = CurrentIndex;
		// Start x and real time of the drag feed the speed estimate in FastSwipe.
		downValue = content.localPosition.x;
		pressTime = Time.realtimeSinceStartup;
	}
	
	public void OnDrag(PointerEventData eventData) {
		
	}
	
	public void OnEndDrag(PointerEventData eventData) {
		dragging = false;
		
		// If the drag already made another page the closest, the pager settles there. Otherwise a
		// release within swipeTimeThreshold may still flip one page, and a slower one snaps back.
		if (beginDragIndex == CurrentIndex) {
			//	Swipe
			float durationSec = Time.realtimeSinceStartup - pressTime;
			if (durationSec < swipeTimeThreshold) {
				FastSwipe(durationSec);
			} else {
				MoveTo(CurrentIndex);
			}
		} else {
			MoveTo(CurrentIndex);
		}
	}

	private void Initialize() {
		scrollRect = gameObject.GetComponent<ScrollRect>();
		scrollRectTF = scrollRect.transform as RectTransform;
		
		if (indicatorSelected != null) {
			indicatorSize = indicatorSelected.textureRect.size;
		}
		
		if (scrollRect.content == null) {
			Debug.LogError("UScrollPage.Start : Content is null.");
			return;
		}
		
		// No inertia and no elastic bounds, so the ScrollRect neither glides on nor pulls back
		// against the pager's own easing in Update.
		scrollRect.inertia = false;
		scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		
		content = scrollRect.content;
		// With the content pivot on its left edge, a page's local x matches its anchored x
		// measured from that edge.
		content.pivot = new Vector2(0f, 0.5f);
		content.anchorMin = new Vector2(0.5f, 0.5f);
		content.anchorMax = new Vector2(0.5f, 0.5f);
		for (int i = 0; i < content.childCount; ++i) {
			RectTransform rt = content.GetChild(i).GetComponent<RectTransform>();
			rt.pivot = new Vector2(0.5f, 0.5f);
			rt.anchorMin = new Vector2(0f, 0.5f);
			rt.anchorMax = new Vector2(0f, 0.5f);
			pages.Add(rt);
		}
		
		ArrangePages();
		
		if (useIndicator) {
			BuildIndicator();
		}
	}

	private void ArrangePages() {
		// Applies the AddPage rule to every page: three 800-wide pages in an 800-wide view with a
		// gap of 20 land at 400, 1220 and 2040.
		float nextPos = scrollRectTF.sizeDelta.x * 0.5f;
		for (int i = 0; i < pages.Count; ++i) {
			if (i > 0) {
				nextPos += pageGap;
			}
			
			pages[i].anchoredPosition = new Vector2(nextPos, 0f);
			nextPos += pages[i].sizeDelta.x;
		}	//	End for
		
		InvalidateContentSize();
		
		// Re-snaps to whichever page is now closest, so a removal does not leave the view between
		// pages.
		CurrentIndex = GetClosestIndex();
	}
	
	private int GetClosestIndex() {
		int closestIndex = -1;
		float closestDistance = Mathf.Infinity;
		
		for (int i = 0; i < pages.Count; ++i) {
			Vector3 cp = content.localPosition;
			// The negated content x is the point the CurrentIndex setter lines up with a page.
			cp.x = cp.x * -1f;
			float distance = Vector3.Distance(cp, pages[i].localPosition);
			if (distance < closestDistance) {
				closestIndex = i;
				closestDistance = distance;
			}
		}
		
		return closestIndex;
	}

	private void FastSwipe(float movementSec) {
		// Average drag speed per second scaled to one frame: 200 units in 0.2 s at a deltaTime of
		// 1/60 gives about 16.7, which is then compared with swipeMoveThreshold.
		float moveX = (content.localPosition.x - downValue) / movementSec * Time.deltaTime;
		float movePos = Mathf.Abs(moveX);
		if (movePos > swipeMoveThreshold) {
			// Content moving left means a swipe toward the next page; the index is clamped at both
			// ends.
			if (moveX < 0) {
				MoveTo(Mathf.Min(pages.Count - 1, CurrentIndex + 1));
			} else {
				MoveTo(Mathf.Max(0, CurrentIndex - 1));
			}
		}
	}
	
	private List<int> GetVisiblePageIndices() {
		List<int> visiblePages = new List<int>();
		
		Rect scrollViewRect = GetWorldRect(scrollRectTF);
		for (int i = 0; i < pages.Count; ++i) {
			Rect pageRect = GetWorldRect(pages[i]);
			if (scrollViewRect.Overlaps(pageRect)) {
				visiblePages.Add(i);
			}
		}
		
		return visiblePages;
	}
	
	private Rect GetWorldRect(RectTransform rt) {
		Vector3[] cornerArray = new Vector3[4];
		rt.GetWorldCorners(cornerArray);
		// GetWorldCorners returns bottom-left, top-left, top-right and bottom-right, so width
		// comes from the top edge and height from the left edge.
		return new Rect(cornerArray[1].x, cornerArray[1].y, Vector3.Distance(cornerArray[1], cornerArray[2]), Vector3.Distance(cornerArray[0], cornerArray[1]));
	}
	
	private void InvalidateContentSize() {
		if (pages.Count > 0) {
			float screenWidth = scrollRectTF.sizeDelta.x * 0.5f;
			// The content ends half a view past the last page, so that page can still be centred:
			// a last page at 2040 in an 800-wide view gives a width of 2440.
			float contentWidth = pages[pages.Count - 1].anchoredPosition.x + screenWidth;
			content.sizeDelta = new Vector2(contentWidth, scrollRectTF.sizeDelta.y);
		} else {
			// With no pages the content goes back to its anchor and destination follows, so Update
			// does not pull it elsewhere.
			content.anchoredPosition = Vector2.zero;
			content.sizeDelta = scrollRectTF.sizeDelta;
			destination = content.localPosition;
		}
	}
	
	private void InvalidatePages() {
		List<int> currVisiblePages = GetVisiblePageIndices();
		// Fires appear for indices newly overlapping the view and disappear for those no longer
		// overlapping, then stores the current set.
		for (int i = 0; i < currVisiblePages.Count; ++i) {
			if (visiblePages.Contains(currVisiblePages[i])) {
				continue;
			}
			
			if (onAppearPage != null) {
				onAppearPage(currVisiblePages[i], pages[currVisiblePages[i]]);
			}
		}
		
		for (int i = 0; i < visiblePages.Count; ++i) {
			if (currVisiblePages.Contains(visiblePages[i])) {
				continue;
			}
			
			if (onDisappearPage != null) {
				onDisappearPage(visiblePages[i], pages[visiblePages[i]]);
			}
		}
		
		visiblePages.Clear();
		visiblePages.AddRange(currVisiblePages);
		
		UpdateIndicator();
	}
	
	private void BuildIndicator() {
		if (indicatorRoot == null) {
			indicatorRoot = CreateIndicatorToggleGroup();
			
			// The row sits half the view height plus indicatorFromScroll above or below the view,
			// offset by the view's own anchored y because the group is the view's sibling; a
			// 400-high view with a distance of 10 at the bottom gives -210 plus that y.
			float indicatorPosY = scrollRectTF.sizeDelta.y * 0.5f;
			if (indicatorPosition == INDICATOR_POSITION.TOP) {
				indicatorPosY = indicatorPosY + indicatorFromScroll;
			} else {
				indicatorPosY = indicatorPosY * -1f;
				indicatorPosY = indicatorPosY - indicatorFromScroll;
			}
			indicatorPosY = indicatorPosY + scrollRectTF.anchoredPosition.y;
			(indicatorRoot.transform as RectTransform).anchoredPosition = new Vector2(0f, indicatorPosY);
		}
		
		// Adds or destroys dots from the end until there is one per page.
		while (indicators.Count != pages.Count) {
			if (pages.Count > indicators.Count) {
				indicators.Add(CreateIndicatorToggle(indicatorRoot));
			} else if (pages.Count < indicators.Count) {
				Destroy(indicators[indicators.Count - 1].gameObject);
				indicators.RemoveAt(indicators.Count - 1);
			}
		}
		
		// Dots are spaced indicatorSize.x plus indicatorGap apart: three dots 20 wide with no gap
		// sit at -30, -10 and 10.
		float curPosX = (indicators.Count * indicatorSize.x + (indicators.Count - 1) * indicatorGap) * -0.5f;
		for (int i = 0; i < indicators.Count; ++i) {
			RectTransform rt = indicators[i].transform as RectTransform;
			rt.anchoredPosition = new Vector2(curPosX + i * (indicatorSize.x + indicatorGap), 0f);
		}
	}
	
	private void UpdateIndicator() {
		int selected = CurrentIndex;
		for (int i = 0; i < indicators.Count; ++i) {
			// Each dot is set directly, so only the current page's dot is on, and none is on when
			// CurrentIndex is -1.
			indicators[i].isOn = i == selected;
		}
	}
	
	private ToggleGroup CreateIndicatorToggleGroup() {
		GameObject go = new GameObject("Indicators");
		RectTransform rt = go.AddComponent<RectTransform>();
		// Parented beside the scroll view rather than inside it, so the dots do not move with the
		// content.
		rt.SetParent(scrollRectTF.parent, false);
		rt.anchoredPosition = Vector2.zero;
		
		ToggleGroup tgg = go.AddComponent<ToggleGroup>();
		return tgg;
	}
	
	private Toggle CreateIndicatorToggle(ToggleGroup tgg) {
		GameObject go = new GameObject("Indicator");
		RectTransform rt = go.AddComponent<RectTransform>();
		rt.SetParent(tgg.transform, false);
		rt.anchoredPosition = Vector2.zero;
		rt.sizeDelta = indicatorSize;
		
		Image bgImg = CreateToggleImage("Background", indicatorUnselected, rt);
		Image markImg = CreateToggleImage("Mark", indicatorSelected, bgImg.transform as RectTransform);
		
		Toggle t = go.AddComponent<Toggle>();
		// Not interactable, so the dots only show the page and taps on them change nothing.
		t.interactable = false;
		t.transition = Selectable.Transition.None;
		// The mark image is the toggle's graphic and shows over the unselected background when on.
		t.graphic = markImg;
		t.group = tgg;
		return t;
	}
	
	private Image CreateToggleImage(string name, Sprite sprite, RectTransform parent) {
		GameObject go = new GameObject(name);
		RectTransform rt = go.AddComponent<RectTransform>();
		rt.SetParent(parent, false);
		rt.anchoredPosition = Vector2.zero;
		rt.sizeDelta = sprite.bounds.size;
		
		go.AddComponent<CanvasRenderer>();
		Image i = go.AddComponent<Image>();
		i.sprite = sprite;
		i.preserveAspect = true;
		i.SetNativeSize();
		
		return i;
	}
}
