/*
 * Sends a pointer click carrying the request's x and y to the GameObject of the first Server
 * component found in the scene, then returns an empty response.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZENTANIX.Requests
{
	/// <summary>
	/// Complex tap element.
	/// </summary>
	public class ComplexTapElement : JobRequest
	{
		public ComplexTapElement(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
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
			// FindObjectOfType returns a single active instance, so the event targets that
			// Server's object whatever lies under (X, Y).
			var hit = UnityEngine.Object.FindObjectOfType<Server>();

			var pointer = new PointerEventData(EventSystem.current) { pressPosition = new Vector2(X, Y), position = new Vector2(X, Y) };

			ExecuteEvents.Execute(hit.gameObject, pointer, ExecuteEvents.pointerClickHandler);
			
			return new ZENTANIX.Responses.StringResponse();
		}
	}
}
