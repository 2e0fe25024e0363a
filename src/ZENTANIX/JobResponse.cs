/*
 * The answer to one request, written by the Server as one line:
 * {"status":"ok","value":<JSON value>} or, for a failed request, {"status":"error","value":"<message>"}.
 */
namespace ZENTANIX
{
	public class JobResponse
	{
		public string status = "ok";

		/// <summary>The value as JSON text.</summary>
		public string value = "null";

		public override string ToString()
		{
			return "{\"status\":\"" + status + "\",\"value\":" + value + "}";
		}
	}
}
