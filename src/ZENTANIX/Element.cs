/*
 * Screen geometry of an element: the world bounds of its renderer, else its collider, else of the
 * renderers below it, projected through the camera of the scene, popup or overlay that holds it
 * (the main camera for anything else). Screen coordinates as Unity's: pixels from the bottom left.
 */
using UnityEngine;

namespace ZENTANIX
{
	public static class Element
	{
		public static Rect ConstructScreenRect(Component element)
		{
			GameObject go = element.gameObject;
			Renderer renderer = go.GetComponent<Renderer>();
			Collider collider = go.GetComponent<Collider>();
			Bounds bounds = (renderer != null) ? renderer.bounds : (collider != null) ? collider.bounds : Scene.GetRenderBound(go);

			Camera cam = Scene.FindCameraForObject(go);
			if (cam == null)
			{
				cam = Camera.main;
			}

			Vector3 a = cam.WorldToScreenPoint(bounds.min);
			Vector3 b = cam.WorldToScreenPoint(bounds.max);
			return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
		}
	}
}
