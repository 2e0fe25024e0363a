/*
 * Returns the text of an element found by "elementId", reading a Text component first and an
 * InputField second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZENTANIX.Requests
{
	/// <summary>
	/// Gets an text of element.
	/// </summary>
	public class GetElementText : JobRequest
	{
		public GetElementText(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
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

			Text text = hit.GetComponent<Text>();
			InputField input = hit.GetComponent<InputField>();
			// Stays empty when the object has neither component, so a missing label and an empty
			// one give the same reply.
			string result = string.Empty;
			
			if(text != null)
			{
				result = text.text;
			}
			else if(input != null)
			{
				result = input.text;
			}

			return new ZENTANIX.Responses.StringResponse(result);
		}
	}
}
