/*
 * Lists the request commands recorded by the Server component on the "AppiumServer" object. They
 * are joined with ", " and wrapped in JSON under "commands". The server is looked up once in the
 * constructor, so an instance created before that GameObject exists keeps replying with an empty
 * string. GetCommandListToString and Process share one builder, and the joined text is copied out
 * before the builder is cleared for the JSON.
 */
using System.Text;
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;

namespace ZENTANIX.Requests
{
	public class GetUnityCommandList : JobRequest
	{
		private Server serverObject;
		private StringBuilder builder;

		public GetUnityCommandList(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
			GameObject serverGameObject = GameObject.Find("AppiumServer");
			if (serverGameObject != null)
			{
				serverObject = serverGameObject.GetComponent<Server>();
			}
		}

		public override JobResponse Process()
		{
			string result = string.Empty;

			if (serverObject != null)
			{
				result = GetCommandListToString();
			}

			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic["commands"] = result;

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
				jw.Write(dic);
			}

			return new ZENTANIX.Responses.StringResponse(builder.ToString());
		}
		
		private string GetCommandListToString()
		{
			List<string> commandList = serverObject.requestCommands;

			if (builder == null)
			{
				builder = new StringBuilder();
			}
			else
			{
				builder.Length = 0;
			}

			foreach (string command in commandList)
			{
				builder.Append(command);
				// Each command gets a trailing ", ", so ["a", "b"] gives "a, b, ".
				builder.Append(", ");
			}

			return builder.ToString();
		}
	}
}
