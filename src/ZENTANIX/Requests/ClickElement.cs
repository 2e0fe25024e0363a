/*
 * Simulates a tap on an element found by its "elementId". It sends a pointer click event at the
 * given x and y and, for tk2d items, also calls SimulateClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZENTANIX.Requests
{
	/// <summary>
	/// Click specific element.
	/// </summary>
	public class ClickElement : JobRequest
	{
		public ClickElement(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
		}

		public string Id
		{
			get
			{
				return (string)Data["elementId"];
			}
		}
		
		public float X
		{
			get
			{
				return Data["x"].AsFloat;
			}
		}
		
		public float Y
		{
			get
			{
				return Data["y"].AsFloat;
			}
		}

		public override JobResponse Process()
		{
			Component hit = GetElementById(Id);

			// Press position and current position are both set to (X, Y), so handlers reading
			// either field get the same point.
			var pointer = new PointerEventData(EventSystem.current) { pressPosition = new Vector2(X, Y), position = new Vector2(X, Y) };
			ExecuteEvents.Execute(hit.gameObject, pointer, ExecuteEvents.pointerClickHandler);

			var item = hit.gameObject.GetComponent<tk2dUIItem>();
			// Both paths can fire on one object: a pointer-click handler and a tk2dUIItem each
			// receive the click.
			if (item != null)
			{
				item.SimulateClick();
			}
			
			return new ZENTANIX.Responses.StringResponse();
		}
	}
}
