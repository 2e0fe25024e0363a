/*
 * Holds one JSON scalar as text in m_Data, with Tag telling a plain string apart from numeric
 * kinds. The string constructor and the Value setter mark it as a string, while the number and
 * bool constructors go through the inherited As* setters. ToString always quotes and escapes, and
 * ToJSON writes numbers bare.
 */
using System;
using System.IO;
using System.Text;

namespace ZENTANIX.SimpleJSON
{
	public class JSONData : JSONNode
	{
		private string m_Data;

		public JSONData(string aData)
		{
			this.m_Data = aData;
			this.Tag = JSONBinaryTag.Value;
		}

		public JSONData(float aData)
		{
			this.AsFloat = aData;
		}

		public JSONData(double aData)
		{
			this.AsDouble = aData;
		}

		public JSONData(bool aData)
		{
			this.AsBool = aData;
		}

		public JSONData(int aData)
		{
			this.AsInt = aData;
		}

		public override string Value
		{
			get
			{
				return this.m_Data;
			}
			set
			{
				this.m_Data = value;
				this.Tag = JSONBinaryTag.Value;
			}
		}

		public override string ToString()
		{
			return "\"" + JSONNode.Escape(this.m_Data) + "\"";
		}

		public override string ToString(string aPrefix)
		{
			return "\"" + JSONNode.Escape(this.m_Data) + "\"";
		}

		/// <summary>
		/// Appends to the given builder, or to a new one when it is null, and returns it so calls
		/// can chain. Any tag other than the string or numeric kinds throws.
		/// </summary>
		public override StringBuilder ToJSON(int prefix, StringBuilder builder = null)
		{
			if (builder == null)
			{
				builder = new StringBuilder(4096);
			}
			switch (this.Tag)
			{
			case JSONBinaryTag.Value:
				builder.AppendFormat("\"{0}\"", JSONNode.Escape(this.m_Data));
				break;
			case JSONBinaryTag.IntValue:
			case JSONBinaryTag.DoubleValue:
			case JSONBinaryTag.FloatValue:
				builder.Append(this.m_Data);
				break;
			default:
				throw new NotSupportedException("This shouldn't be here: " + this.Tag.ToString());
			}
			return builder;
		}

		/// <summary>
		/// Tries int, float, double and then bool, in that order. For each, it writes this node's
		/// value into a scratch node and compares the text it gets with m_Data. The first exact
		/// match is written as a one-byte tag plus that binary value. Text that no form reproduces
		/// unchanged falls back to a tagged string.
		/// </summary>
		public override void Serialize(BinaryWriter aWriter)
		{
			JSONData scratch = new JSONData(string.Empty);
			scratch.AsInt = this.AsInt;
			if (scratch.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.IntValue);
				aWriter.Write(this.AsInt);
				return;
			}
			scratch.AsFloat = this.AsFloat;
			if (scratch.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.FloatValue);
				aWriter.Write(this.AsFloat);
				return;
			}
			scratch.AsDouble = this.AsDouble;
			if (scratch.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.DoubleValue);
				aWriter.Write(this.AsDouble);
				return;
			}
			scratch.AsBool = this.AsBool;
			if (scratch.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.BoolValue);
				aWriter.Write(this.AsBool);
				return;
			}
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(this.m_Data);
		}
	}
}
