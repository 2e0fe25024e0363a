/*
 * Splits an element id of the form object:component[...] into its parts with regular expressions;
 * a missing component defaults to Transform.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;


namespace ZENTANIX
{
	public static class ElementId
	{
		public static string ObjectPart( string id )
		{
			var match  = Regex.Match( id, @"([^:]+)" );
			var groups = match.Groups;
			return (groups.Count > 1) ? groups[1].Value : null;
		}
		
		public static string ComponentPart( string id )
		{
			// The greedy .* runs up to the last colon, so "Hero:Arm:Animator[2]" gives "Animator",
			// and an id without a colon, or with no type after it, gives "Transform".
			var match  = Regex.Match( id, @".*:([^\[]+)" );
			var groups = match.Groups;
			return (groups.Count > 1 && ! string.IsNullOrEmpty( groups[1].Value )) ? groups[1].Value : "Transform";
		}
		
		public static bool IsSticky( string id )
		{
			return id.Contains( "-" );
		}

		public static bool HasComponentPart( string id )
		{
			return id.Contains( ":" );
		}
	}
}
