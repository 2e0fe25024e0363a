/*
 * Returns the names of all shop items as one comma-joined string inside a JSON object under
 * "items". getAllItemsToString and Process share one builder. The list is built and copied out by
 * ToString first, and only then is the builder cleared for the JSON text, so that order must hold.
 */
using System.Text;
using JsonFx.Json;
using System.Collections.Generic;
using PriveLio;

namespace ZENTANIX.Requests
{
	public class GetAllShopItems : JobRequest
	{
		public StringBuilder builder;
		public GetAllShopItems(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
		{
			
		}

		public override JobResponse Process()
		{
			string result = getAllItemsToString();

			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic["items"] = result;

			var writerSetting = new JsonWriterSettings();
			writerSetting.PrettyPrint = false;

			if (builder == null)
			{
				builder = new StringBuilder();
			}
			else
			{
				builder.Length = 0;
			}

			using (var jw = new JsonWriter(builder, writerSetting))
			{
				jw.Write(dic);
			}

			return new ZENTANIX.Responses.StringResponse(builder.ToString());
		}
		
		private string getAllItemsToString()
		{
			PriveLio.ShopItem[] shopItems = Context.UncleBill.shopItems;

			if (builder == null)
			{
				builder = new StringBuilder();
			}
			else
			{
				builder.Length = 0;
			}

			foreach (PriveLio.ShopItem shopItem in shopItems)
			{
				builder.Append(shopItem.name);
				// Every name is followed by a comma, so items A and B give "A,B,", and an empty
				// list gives an empty string.
				builder.Append(',');
			}

			return builder.ToString();
		}
	}
}
