using UnityEngine;

namespace ZENTANIX.Requests
{
	/// <summary>
	/// Closes the current popup and returns the name of the next one.
	/// </summary>
	public class ClosePopup : JobRequest
	{
		public ClosePopup(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
		}

		public override JobResponse Process()
		{
			string result = string.Empty;
			GameObject gobj = Scene.CurrentPopup();
			if (gobj != null)
			{
				Scene.ClosePopup(gobj.name);
				gobj = Scene.CurrentPopup();
				if (gobj != null)
				{
					result = gobj.name;
				}
			}

			return new ZENTANIX.Responses.StringResponse(result);
		}
	}
}
