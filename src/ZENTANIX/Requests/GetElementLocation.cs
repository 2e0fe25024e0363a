/*
 * Reports the screen position of an element found by its "elementId" as JSON, with integer x and y
 * and a z of zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZENTANIX.Requests
{
	/// <summary>
	/// Gets the location of the specific element.
	/// </summary>
	public class GetElementLocation : JobRequest
	{
		public GetElementLocation(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
		}

		public string Id
		{
			get
			{
				return (string)Data["elementId"];
			}
		}

		public override JobResponse Process()
		{
			Component hit = GetElementById(Id);
			
			Rect screenRect = Element.ConstructScreenRect(hit);
			Vector3 pos = new Vector3
			{
				x = screenRect.x,
				y = screenRect.y,
				z = 0
			};
			
			// The int casts drop the fraction toward zero, so a rect at x 12.7 reports 12.
			return Responses.JSONResponse.FromObject(new
            {
                x = (int)(pos.x),
                y = (int)(pos.y),
                z = (int)(pos.z)
			});
		}
	}
}
