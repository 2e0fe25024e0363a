/*
 * Returns the GameObject's existing component of type T, adding one only when none is attached.
 */
using UnityEngine;

namespace ZENTANIX
{
    public static class Extensions
	{
        public static T EnsureComponent<T>( this GameObject g ) 
			where T : Component
		{
			T t = g.GetComponent<T>();
			
			if( t == null )
			{
				t = g.AddComponent<T>();
			}
			
			return t;
		}
	}
}
