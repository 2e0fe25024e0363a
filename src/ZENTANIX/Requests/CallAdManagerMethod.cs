/*
 * Runs an ad command named in the request data and reports whether the ad was shown, as a one-key
 * JSON object. Process dispatches on the "mname" entry. ShowAd picks interstitial or video from
 * "p1" and passes the "p2" zone. The callback's flag becomes the "result" value, which JsonFx
 * serializes into a reused builder.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using JsonFx.Json;
using PriveLio.Diagnostics;

namespace ZENTANIX.Requests
{
    public class CallAdManagerMethod : JobRequest
    {
        /// <summary>
        /// Reused across calls on the same instance; Process empties it instead of allocating a new
        /// one.
        /// </summary>
        public StringBuilder builder;
        public CallAdManagerMethod(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
        {
        }

        public string AdType
        {
            get
            {
                return (string)Data["p1"];
            }
        }

        public string Zone
        {
            get
            {
                return (string)Data["p2"];
            }
        }

        public string Method
        {
            get
            {
                return (string)Data["mname"];
            }
        }

        public override JobResponse Process()
        {
            if(builder == null)
			{
                builder = new StringBuilder();
            }
			else
			{
                builder.Length = 0;
            }
			
			// Stays false unless onShown has run by the time the switch ends, so an unknown
			// method, an unknown ad type or a later callback all produce "False".
			bool result = false;
			
			switch (Method)
			{
				case "show_ad":
					ShowAd(shown => result = shown);
					break;
				default:
					Debugger.LogError("Unknown method name in AdManagerV4 : " + Method);
					break;
			}
			
			Dictionary<string, string> res = new Dictionary<string, string>();
			res["result"] = result.ToString();

			using (JsonWriter jsonWriter = new JsonWriter(builder, new JsonWriterSettings{ PrettyPrint = false }))
			{
				jsonWriter.Write(res);
            }

			return new ZENTANIX.Responses.StringResponse(builder.ToString());
        }
		
		private void ShowAd(System.Action<bool> onShown)
		{
			switch (AdType)
			{
				case "interstitial":
					PriveLio.Context.AdManager.ShowInterstitial(this.Zone, false, onShown);
					break;
				case "video":
					PriveLio.Context.AdManager.ShowVideo(this.Zone, onShown);
					break;
			}
		}
    }
}
