/*
 * Every node type shares these indexers, Value, Count, Childs, Add and Remove, which here do
 * nothing or give null, empty or zero, so a subclass overrides only what fits it. The As*
 * accessors and the string conversions all go through Value. Parse builds a tree in one pass,
 * keeping the open containers on a stack and attaching each new container or value to the one on
 * top.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// Base of all nodes. Every value is kept as text; the As* properties parse and write it with
	/// the invariant culture, so numbers read the same in every language.
	/// </summary>
	public class JSONNode
	{
		/// <summary>
		/// A node that is not a container gives null for any key or index, so a second index on
		/// that result throws, and writes to it are ignored.
		/// </summary>
		public virtual JSONNode this[string aKey]
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public virtual JSONNode this[int aIndex]
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public virtual string Value
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		public virtual int Count
		{
			get
			{
				return 0;
			}
		}

		public virtual IEnumerable<JSONNode> Childs
		{
			get
			{
				yield break;
			}
		}

		public virtual void Add(string aKey, JSONNode aItem)
		{
		}

		public virtual JSONNode Remove(string aKey)
		{
			return null;
		}

		public virtual JSONNode Remove(int aIndex)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode aNode)
		{
			return aNode;
		}

		public override string ToString()
		{
			return "JSONNode";
		}

		public virtual string ToString(string aPrefix)
		{
			return this.ToString();
		}

		public virtual void Serialize(BinaryWriter aWriter)
		{
		}

		// Unparsable text reads as 0 or false.
		public virtual int AsInt
		{
			get
			{
				int result;
				// NumberStyles.Integer takes a sign and surrounding white space but no decimal
				// point or exponent, so "3.0" and "1e3" read as 0.
				return int.TryParse(this.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
			}
			set
			{
				this.Value = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		public virtual float AsFloat
		{
			get
			{
				float result;
				// NumberStyles.Float takes a decimal point and an exponent but no group
				// separators, so "1,5" reads as 0 whatever the device language.
				return float.TryParse(this.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
			}
			set
			{
				this.Value = value.ToString("R", CultureInfo.InvariantCulture);
			}
		}

		public virtual double AsDouble
		{
			get
			{
				double result;
				return double.TryParse(this.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
			}
			set
			{
				this.Value = value.ToString("R", CultureInfo.InvariantCulture);
			}
		}

		public virtual bool AsBool
		{
			get
			{
				bool result;
				// Case does not matter, so "True" reads as true, but "1" and "yes" read as false.
				return bool.TryParse(this.Value, out result) && result;
			}
			set
			{
				this.Value = value ? "true" : "false";
			}
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return object.ReferenceEquals(d, null) ? null : d.Value;
		}

		// Reference equality, except that a lazy placeholder (a missing key) equals null.
		public static bool operator ==(JSONNode a, object b)
		{
			// Comparing b, typed object, with null uses reference equality and cannot recurse into
			// this operator. Only a placeholder on the left counts: json["x"] == null is true for
			// a missing key, while null == json["x"] compares references and is false.
			if (b == null && a is JSONLazyCreator)
			{
				return true;
			}
			return object.ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static string Escape(string aText)
		{
			StringBuilder sb = new StringBuilder();
			// Only these seven characters are escaped; other control characters pass through
			// unchanged, and null text gives empty text.
			foreach (char c in aText ?? string.Empty)
			{
				switch (c)
				{
				case '\\': sb.Append("\\\\"); break;
				case '"': sb.Append("\\\""); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Objects become JSONClass, arrays JSONArray, and quoted strings or bare tokens (numbers,
		/// true, false) JSONData holding their text. White space outside quotes is skipped, and
		/// outside quotes a backslash is dropped with the character after it, so text such as
		/// {\"x\":\"1.5\"} reads as {x:1.5}.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			Stack<JSONNode> stack = new Stack<JSONNode>();
			JSONNode root = null;
			StringBuilder token = new StringBuilder();
			string tokenName = string.Empty;
			bool inQuotes = false;
			// This is set once a quote opens within the current value, so "" still yields an empty
			// value though no text was collected.
			bool quoted = false;
			for (int i = 0; i < aJSON.Length; i++)
			{
				char c = aJSON[i];
				if (inQuotes)
				{
					if (c == '"')
					{
						inQuotes = false;
						continue;
					}
					if (c == '\\' && i + 1 < aJSON.Length)
					{
						c = aJSON[++i];
						switch (c)
						{
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'u':
							c = (char)int.Parse(aJSON.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier);
							i += 4;
							break;
						}
					}
					token.Append(c);
					continue;
				}
				switch (c)
				{
				case '{':
				case '[':
					JSONNode node = (c == '{') ? (JSONNode)new JSONClass() : new JSONArray();
					// A nested container is attached at once under the pending key; at top level
					// only the first container becomes root.
					if (stack.Count > 0)
					{
						stack.Peek().Add(tokenName, node);
					}
					else if (root == null)
					{
						root = node;
					}
					stack.Push(node);
					tokenName = string.Empty;
					token.Length = 0;
					quoted = false;
					break;
				case ',':
				case '}':
				case ']':
					// A value is added only if text was collected or quotes were seen, so [] and a
					// trailing comma add nothing; in {"a":1} the '}' adds "1" under "a" and then
					// pops.
					if (stack.Count > 0 && (token.Length > 0 || quoted))
					{
						stack.Peek().Add(tokenName, new JSONData(token.ToString()));
					}
					if (c != ',' && stack.Count > 0)
					{
						stack.Pop();
					}
					tokenName = string.Empty;
					token.Length = 0;
					quoted = false;
					break;
				case ':':
					tokenName = token.ToString();
					token.Length = 0;
					quoted = false;
					break;
				case '"':
					inQuotes = true;
					quoted = true;
					break;
				case '\\':
					i++;
					break;
				default:
					if (!char.IsWhiteSpace(c))
					{
						token.Append(c);
					}
					break;
				}
			}
			// Input with no container, such as 42, returns that single value; empty or blank input
			// returns null.
			if (root == null && (token.Length > 0 || quoted))
			{
				return new JSONData(token.ToString());
			}
			return root;
		}
	}
}
