/*
 * Looks up a UI element by its "elementId" value, blanks the text of its Text component and
 * replies with an empty response.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZENTANIX.Requests
{
	/// <summary>
	/// Clears the text of an element.
	/// </summary>
	public class ClearElementText : JobRequest
	{
		public ClearElementText(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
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

			// Expects the Text component on the found object itself, not on its children.
			hit.GetComponent<UnityEngine.UI.Text>().text = string.Empty;

			return new ZENTANIX.Responses.StringResponse();
		}
	}
}
