/*
 * The response kinds: a string (answered as a JSON string, empty by default), an object
 * serialised to JSON, and an error message.
 */
using System.Text;
using JsonFx.Json;
using ZENTANIX.SimpleJSON;

namespace ZENTANIX.Responses
{
	public class StringResponse : JobResponse
	{
		public StringResponse() : this(string.Empty)
		{
		}

		public StringResponse(string text)
		{
			value = "\"" + JSONNode.Escape(text) + "\"";
		}
	}

	public class JSONResponse : JobResponse
	{
		public static JSONResponse FromObject(object obj)
		{
			var sb = new StringBuilder();
			using (var jw = new JsonWriter(sb, new JsonWriterSettings { PrettyPrint = false }))
			{
				jw.Write(obj);
			}
			return new JSONResponse { value = sb.ToString() };
		}
	}

	public class ErrorResponse : JobResponse
	{
		public ErrorResponse(string message)
		{
			status = "error";
			value = "\"" + JSONNode.Escape(message) + "\"";
		}
	}
}
