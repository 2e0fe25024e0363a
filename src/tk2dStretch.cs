/*
 * Scales this object uniformly so its rendered bounds cover the tk2d camera's screen extents
 * without changing the aspect ratio.
 */
using UnityEngine;

using SeltaVex;

public class tk2dStretch : MonoBehaviour 
{
	public tk2dCamera cam;

	void Start() 
	{
		StretchScale();
	}

	public void StretchScale()
	{
		// Scale is reset to one first, so the measured bounds are unscaled and repeated calls do
		// not compound.
		gameObject.transform.localScale = Vector3.one;
		Bounds bg_bound = GetRenderBound(gameObject);
		Rect screen_rect = cam.ScreenExtents;
		float bg_ratio;
		bg_ratio = bg_bound.size.x / bg_bound.size.y;
		float screen_ratio = screen_rect.width / screen_rect.height;
		// The axis that would leave a gap is the one that gets matched: a 20×10 background on a
		// 16×9 screen has ratio 2 > 1.78, so it scales by 9/10 to 18×9, which covers the width of
		// 16.
		if( bg_ratio > screen_ratio )
		{
			transform.localScale = transform.localScale * ( screen_rect.height / bg_bound.size.y );
		}
		else
		{
			transform.localScale = transform.localScale * ( screen_rect.width / bg_bound.size.x );
		}
	}
	
	Bounds GetRenderBound(GameObject go)
	{	
		// Starts as a zero-size box at the object's position, so that point is always inside the
		// result.
		Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
		
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) 
		{
			bounds.Encapsulate(r.bounds);
		}
		
		return bounds;
	}
}
