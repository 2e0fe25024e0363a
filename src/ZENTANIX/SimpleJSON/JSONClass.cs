/*
 * A JSON object: named child nodes in insertion order. A missing key reads as null.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZENTANIX.SimpleJSON
{
	public class JSONClass : JSONNode
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public JSONClass()
		{
			this.Tag = JSONBinaryTag.Class;
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return this.m_Dict.TryGetValue(aKey, out node) ? node : null;
			}
			set
			{
				this.m_Dict[aKey] = value;
			}
		}

		public override int Count
		{
			get { return this.m_Dict.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			this.m_Dict[aKey ?? System.Guid.NewGuid().ToString()] = aItem;
		}

		public override StringBuilder ToJSON(int prefix, StringBuilder builder = null)
		{
			builder = builder ?? new StringBuilder();
			builder.Append('{');
			bool first = true;
			foreach (var pair in this.m_Dict)
			{
				if (!first) builder.Append(',');
				first = false;
				builder.Append('\"').Append(JSONNode.Escape(pair.Key)).Append("\":");
				if (pair.Value == null) builder.Append("null");
				else pair.Value.ToJSON(prefix + 1, builder);
			}
			return builder.Append('}');
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(this.m_Dict.Count);
			foreach (var pair in this.m_Dict)
			{
				aWriter.Write(pair.Key);
				pair.Value.Serialize(aWriter);
			}
		}
	}
}
