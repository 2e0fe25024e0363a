/*
 * Invokes a public static method chosen by name from the request and returns its value as text.
 * Arguments come from "p1", "p2" and so on, in parameter order. Only string parameters receive
 * them; every other parameter is passed null.
 */
using UnityEngine;
using UnityEngine.UI;
using PriveLio;
using System;
using System.Reflection;
using PriveLio.Diagnostics;

namespace ZENTANIX.Requests
{
	/// <summary>
	/// 정적 메서드 호출.
	/// </summary>
    public class CallStatic : JobRequest
    {
		public CallStatic(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
        {
        }
        
		public string Class
		{
			get { return (string)Data["class"]; }
		}
		
		public string Method
		{
			get { return (string)Data["method"]; }
		}
        
        public override JobResponse Process()
        {
			// Type.GetType resolves plain names only within this assembly and the core library, so
			// other types need an assembly-qualified name.
			Type targetType = Type.GetType(Class);
			Debugger.Assert(targetType != null, "type not found : " + Class);

			MethodInfo methodInfo = targetType.GetMethod(Method);
			Debugger.Assert(methodInfo != null, "method not found : " + Method);

			ParameterInfo[] pinfos = methodInfo.GetParameters();
			object[] parameters = new object[pinfos.Length];

			// For a method taking (string a, int b), a "p1" of "x" yields the argument array ["x",
			// null].
			for (int i = 0; i < pinfos.Length; ++i)
			{
				string key = "p" + (i + 1);
				string data = (string)Data[key];
				ParameterInfo pi = pinfos[i];
				
				if (pi.ParameterType == typeof(string))
				{
					parameters[i] = data;
				}
				else
				{
					parameters[i] = null;
				}
			}

			// A null target makes Invoke call the method as static, and a void or null return
			// produces an empty response.
			object returned = methodInfo.Invoke(null, parameters);

			if (returned != null)
			{
				return new ZENTANIX.Responses.StringResponse(returned.ToString());
			}
			else
			{
				return new ZENTANIX.Responses.StringResponse();
			}
        }
    }
}
