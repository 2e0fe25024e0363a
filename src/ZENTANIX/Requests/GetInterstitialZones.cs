/*
 * Answers every request with an empty string response, and gathers no zone data.
 */
using JsonFx.Json;

namespace ZENTANIX.Requests
{
	public class GetInterstitialZones : JobRequest
	{
		public GetInterstitialZones(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
		}

		public override JobResponse Process()
		{
			return new ZENTANIX.Responses.StringResponse();
		}
	}
}
