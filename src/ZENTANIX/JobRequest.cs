/*
 * Base of the automation requests. Each request class is built from the request's JSON object
 * (Data) and answers with Process, which the Server runs on the main thread.
 * GetElementById resolves an element id "object:Component[n]": the object part is a game object
 * name or path (GameObject.Find), or, for a sticky id, the instance id of one object (scene
 * objects have negative instance ids, hence the "-"); the component part names the component's
 * type or a base type (Transform when absent) and [n] picks the n-th such component (default 0).
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using ZENTANIX.SimpleJSON;

namespace ZENTANIX
{
	public abstract class JobRequest
	{
		public JSONClass Data { get; private set; }

		protected JobRequest(JSONClass json)
		{
			Data = json;
		}

		public abstract JobResponse Process();

		public static Component GetElementById(string id)
		{
			string objectPart = ElementId.ObjectPart(id);
			string componentPart = ElementId.ComponentPart(id).Trim();
			Match index = Regex.Match(id, @"\[(\d+)\]");
			int n = index.Success ? int.Parse(index.Groups[1].Value) : 0;

			GameObject go = null;
			int instanceId;
			if (ElementId.IsSticky(objectPart) && int.TryParse(objectPart, out instanceId))
			{
				foreach (GameObject candidate in UnityEngine.Object.FindObjectsOfType<GameObject>())
				{
					if (candidate.GetInstanceID() == instanceId) go = candidate;
				}
			}
			else
			{
				go = GameObject.Find(objectPart);
			}

			if (go != null)
			{
				foreach (Component component in go.GetComponents<Component>())
				{
					for (Type t = component.GetType(); t != null; t = t.BaseType)
					{
						if (t.Name != componentPart) continue;
						if (n-- == 0) return component;
						break;
					}
				}
			}
			throw new ArgumentException("element not found: " + id);
		}
	}
}
