/*
 * Static entry point that hands JSON text straight to JSONNode.Parse.
 */
using UnityEngine;

namespace ZENTANIX.SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
