/*
 * Opens a popup named by the "popup" entry, with no parameter. It replies with the name of the
 * popup now on top, or with a fixed failure message.
 */
namespace ZENTANIX.Requests
{
	/// <summary>
	/// Open popup.
	/// </summary>
    public class OpenPopup : JobRequest
    {
        public OpenPopup(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
        {
        }

        public string PopupName
        {
            get
            {
                return (string)Data["popup"];
            }
        }

        public override JobResponse Process()
        {
			bool result = false;
			
			result = Scene.ShowPopup(this.PopupName, null);

			if (result)
			{
				// Reads the current popup after showing, so the reply names whatever popup is on
				// top at that moment.
				return new ZENTANIX.Responses.StringResponse(Scene.CurrentPopup().name);
			}
			else
			{
				return new ZENTANIX.Responses.StringResponse("Popup Open failed");
			}
        }
    }
}
