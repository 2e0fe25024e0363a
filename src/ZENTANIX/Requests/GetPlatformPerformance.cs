/*
 * Reads the stored "boottime" float from PlayerPrefs and returns it in a compact JSON object,
 * formatted to two decimals.
 */
using System.Collections.Generic;
using JsonFx.Json;
using System.Text;
using UnityEngine;

namespace ZENTANIX.Requests
{
	public class GetPlatformPerformance : JobRequest
	{
		StringBuilder builder;

		public GetPlatformPerformance(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
		}

		public override JobResponse Process()
		{
			// N2 adds group separators and two decimals in the current culture. So 1234.5 becomes
			// "1,234.50" under English settings, and a missing key gives "0.00".
			var result = string.Format("{0:N2}", PlayerPrefs.GetFloat("boottime", 0));

			Dictionary<string, string> res = new Dictionary<string, string>();
			res["boottime"] = result;
			
			var writerSetting = new JsonWriterSettings();
			writerSetting.PrettyPrint = false;

			if (builder != null)
			{
				builder.Length = 0;
			}
			else
			{
				builder = new StringBuilder();
			}

			using (var jw = new JsonWriter(builder, writerSetting))
			{
				jw.Write(res);
			}

			return new ZENTANIX.Responses.StringResponse(builder.ToString());
		}
	}
}
