/*
 * A JSON array: child nodes by index. An index out of range reads as null.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZENTANIX.SimpleJSON
{
	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public JSONArray()
		{
			this.Tag = JSONBinaryTag.Array;
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				return (aIndex >= 0 && aIndex < this.m_List.Count) ? this.m_List[aIndex] : null;
			}
			set
			{
				if (aIndex >= 0 && aIndex < this.m_List.Count) this.m_List[aIndex] = value;
				else this.m_List.Add(value);
			}
		}

		public override int Count
		{
			get { return this.m_List.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			this.m_List.Add(aItem);
		}

		public override StringBuilder ToJSON(int prefix, StringBuilder builder = null)
		{
			builder = builder ?? new StringBuilder();
			builder.Append('[');
			for (int i = 0; i < this.m_List.Count; i++)
			{
				if (i > 0) builder.Append(',');
				if (this.m_List[i] == null) builder.Append("null");
				else this.m_List[i].ToJSON(prefix + 1, builder);
			}
			return builder.Append(']');
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			aWriter.Write(this.m_List.Count);
			foreach (var node in this.m_List)
			{
				node.Serialize(aWriter);
			}
		}
	}
}
