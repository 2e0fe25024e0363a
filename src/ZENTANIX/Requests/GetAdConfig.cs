/*
 * Serializes the ad manager's configuration, plus its zoneList under a separate key, into compact
 * JSON and returns it as text.
 */
using System.Text;
using JsonFx.Json;
using System.Collections.Generic;

namespace ZENTANIX.Requests
{
	public class GetAdConfig : JobRequest
	{
		public GetAdConfig(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
		}

		public override JobResponse Process()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["config"] = AdManager.Config;
			result["zoneList"] = AdManager.Config.zoneList;
			
			// With PrettyPrint off, the reply stays on a single line without indentation.
			var writerSetting = new JsonWriterSettings();
			writerSetting.PrettyPrint = false;

			var sb = new StringBuilder();

			using (var jw = new JsonWriter(sb, writerSetting))
			{
				jw.Write(result);
			}
			
			return new ZENTANIX.Responses.StringResponse(sb.ToString());
		}
	}
}
