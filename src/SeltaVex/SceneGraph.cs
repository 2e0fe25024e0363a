/*
 * A snapshot of the running scene for the automation: the root objects that are active, each with
 * its whole tree below. Every node gives the object's name, instance id (usable as a sticky element
 * id), whether it is active in the hierarchy, its component type names, the text shown by its
 * TextMeshPro, tk2dTextMesh or TextMesh (null when none), and its children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVex
{
	public class SceneGraph
	{
		public List<Node> roots = new List<Node>();

		public class Node
		{
			public string name;
			public int id;
			public bool active;
			public List<string> components = new List<string>();
			public string text;
			public List<Node> children = new List<Node>();
		}

		public static SceneGraph Get
		{
			get
			{
				var graph = new SceneGraph();
				foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
				{
					if (go.transform.parent == null)
					{
						graph.roots.Add(Build(go));
					}
				}
				graph.roots.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
				return graph;
			}
		}

		static Node Build(GameObject go)
		{
			var node = new Node { name = go.name, id = go.GetInstanceID(), active = go.activeInHierarchy };
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c != null) node.components.Add(c.GetType().Name);
			}
			var tmp = go.GetComponent<TMPro.TextMeshPro>();
			var tk = go.GetComponent<tk2dTextMesh>();
			var tm = go.GetComponent<TextMesh>();
			node.text = (tmp != null) ? tmp.text : (tk != null) ? tk.text : (tm != null) ? tm.text : null;
			for (int i = 0; i < go.transform.childCount; ++i)
			{
				node.children.Add(Build(go.transform.GetChild(i).gameObject));
			}
			return node;
		}
	}
}
