/*
 * Declares StickyAttribute, an empty marker attribute a property drawer can key on.
 */
using UnityEngine;

namespace ZENTANIX
{
	public class StickyAttribute : PropertyAttribute
	{
	}
}
