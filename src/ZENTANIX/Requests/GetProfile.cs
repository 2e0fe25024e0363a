/*
 * Returns the app's used memory in megabytes as a one-key JSON object under "memory".
 */
using System.Text;
using System.Collections.Generic;
using JsonFx.Json;
using PriveLio;

namespace ZENTANIX.Requests
{
	public class GetProfile : JobRequest
	{
		public GetProfile(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
		}

		public override JobResponse Process()
		{
			PriveLio.Promotion.Configuration cfg = PriveLio.Promotion.Configuration.GetConfig();

			Dictionary<string, object> res = new Dictionary<string, object>();
			// The value is stored as object, so its JSON form follows the native call's return
			// type, unlike the string-only dictionaries elsewhere.
			res["memory"] = PriveLio.NativeInterface.GetUsedMemoryByMegabytes();
			var writerSetting = new JsonWriterSettings();
			writerSetting.PrettyPrint = false;

			var sb = new StringBuilder();

			using (var jw = new JsonWriter(sb, writerSetting))
			{
				jw.Write(res);
			}
			
			return new ZENTANIX.Responses.StringResponse(sb.ToString());
		}
	}
}
