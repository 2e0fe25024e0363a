/*
 * Base of the SimpleJSON tree: a node is an object (JSONClass), an array (JSONArray) or a scalar
 * kept as text (JSONData). Indexers and Add are only meaningful on the containers; the As*
 * accessors read and write the scalar text. Parse reads JSON text into a tree, JSON null becoming
 * a C# null entry; ToString writes the tree back as compact JSON text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZENTANIX.SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}

	public abstract class JSONNode
	{
		public virtual JSONBinaryTag Tag { get; set; }

		public virtual string Value { get { return string.Empty; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual void Add(string aKey, JSONNode aItem) { }

		public virtual string ToString(string aPrefix) { return ToString(); }
		public override string ToString() { return ToJSON(0).ToString(); }
		public abstract StringBuilder ToJSON(int prefix, StringBuilder builder = null);
		public abstract void Serialize(BinaryWriter aWriter);

		// The setters write the text first, since JSONData's Value setter resets Tag to Value.
		public int AsInt
		{
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); Tag = JSONBinaryTag.IntValue; }
		}

		public float AsFloat
		{
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); Tag = JSONBinaryTag.FloatValue; }
		}

		public double AsDouble
		{
			get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); Tag = JSONBinaryTag.DoubleValue; }
		}

		// Kept as the text "true"/"false" under the string tag, which JSONData.ToJSON can write.
		public bool AsBool
		{
			get { bool v; return bool.TryParse(Value, out v) ? v : AsInt != 0; }
			set { Value = value ? "true" : "false"; }
		}

		public static implicit operator string(JSONNode d)
		{
			return ((object)d == null) ? null : d.Value;
		}

		public static string Escape(string aText)
		{
			var sb = new StringBuilder();
			foreach (char c in aText ?? string.Empty)
			{
				switch (c)
				{
				case '\\': sb.Append("\\\\"); break;
				case '\"': sb.Append("\\\""); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
				}
			}
			return sb.ToString();
		}

		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			JSONNode node = ParseValue(aJSON, ref i);
			if (Peek(aJSON, ref i, false) != '\0') throw new FormatException("JSON: unexpected text at " + i);
			return node;
		}

		// Skips white space and returns the next character, or '\0' at the end.
		static char Peek(string s, ref int i, bool required = true)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
			if (i < s.Length) return s[i];
			if (required) throw new FormatException("JSON: unexpected end");
			return '\0';
		}

		static void Expect(string s, ref int i, char c)
		{
			if (Peek(s, ref i) != c) throw new FormatException("JSON: '" + c + "' expected at " + i);
			i++;
		}

		static JSONNode ParseValue(string s, ref int i)
		{
			char c = Peek(s, ref i);
			if (c == '{' || c == '[')
			{
				JSONNode container = (c == '{') ? (JSONNode)new JSONClass() : new JSONArray();
				char close = (c == '{') ? '}' : ']';
				i++;
				if (Peek(s, ref i) == close) { i++; return container; }
				while (true)
				{
					string key = null;
					if (close == '}') { key = ParseString(s, ref i); Expect(s, ref i, ':'); }
					container.Add(key, ParseValue(s, ref i));
					if (Peek(s, ref i) == ',') { i++; continue; }
					Expect(s, ref i, close);
					return container;
				}
			}
			if (c == '\"') return new JSONData(ParseString(s, ref i));
			int start = i;
			while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
			string token = s.Substring(start, i - start);
			double d;
			if (token == "null") return null;
			if (token == "true" || token == "false") return new JSONData(token == "true");
			if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw new FormatException("JSON: bad value at " + start);
			var number = new JSONData(token);
			number.Tag = (token.IndexOfAny(new[] { '.', 'e', 'E' }) < 0) ? JSONBinaryTag.IntValue : JSONBinaryTag.DoubleValue;
			return number;
		}

		static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '\"');
			var sb = new StringBuilder();
			while (true)
			{
				if (i >= s.Length) throw new FormatException("JSON: unterminated string");
				char c = s[i++];
				if (c == '\"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (i >= s.Length) throw new FormatException("JSON: unterminated string");
				c = s[i++];
				switch (c)
				{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
				default: sb.Append(c); break;
				}
			}
		}
	}
}
