/*
 * Closes every open popup one at a time, then moves to the requested scene or popup. It runs as a
 * coroutine, so Process answers at once, before the change happens.
 */
using UnityEngine;
using System.Collections;

namespace ZENTANIX.Requests
{
    public class ChangeScene : JobRequest
    {
        public ChangeScene(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
        {
        }

        public string SceneName
        {
            get
            {
                return (string)Data["scene"];
            }
        }

		public string UnityScene
		{
			get
			{
				return (string)Data["unityScene"];
			}
		}

		public object Param
		{
			get
			{
				return Data["param"];
			}
		}

        public override JobResponse Process()
        {
			TaskManager.StartCoroutine(CoCloseAllPopupThenChangeScene());
            return new ZENTANIX.Responses.StringResponse();
        }

        IEnumerator CoCloseAllPopupThenChangeScene()
        {
            var popup = Scene.CurrentPopup();

            while (popup != null)
            {
                Scene.ClosePopup(popup.name);
                popup = Scene.CurrentPopup();

                // Waits 0.3 seconds after each close, so three stacked popups delay the change by
                // about 0.9 seconds.
                yield return new WaitForSeconds(0.3f);
            }

			// A non-empty "unityScene" takes precedence. Otherwise a name ending in "Popup", such
			// as "ShopPopup", opens as a popup, and any other name changes scene.
			if (!string.IsNullOrEmpty(this.UnityScene))
			{
				Scene.ChangeUnityScene(this.UnityScene, this.SceneName, this.Param);
			}
			else
			{
				if(this.SceneName.EndsWith("Popup"))
				{
					Scene.ShowPopup(this.SceneName, this.Param);
				}
				else
				{
					Scene.ChangeTo(this.SceneName, this.Param);
				}
				
			}
			
        }
    }
}
