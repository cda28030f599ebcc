/*
 * JSON object node that keeps its members in a string-keyed dictionary. Reading a missing key
 * returns a JSONLazyCreator bound to this object and key. Integer indexes walk the dictionary in
 * enumeration order. ToString gives compact JSON text, ToString(prefix) gives an indented form,
 * and Serialize gives a binary form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimpleJSON
{
	public class JSONClass : JSONNode, IEnumerable
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				if (this.m_Dict.ContainsKey(aKey))
				{
					return this.m_Dict[aKey];
				}
				// Nothing is added to the dictionary on this read.
				return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (this.m_Dict.ContainsKey(aKey))
				{
					this.m_Dict[aKey] = value;
				}
				else
				{
					this.m_Dict.Add(aKey, value);
				}
			}
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				// An out-of-range index returns null instead of throwing; the setter ignores it.
				if (aIndex < 0 || aIndex >= this.m_Dict.Count)
				{
					return null;
				}
				// ElementAt walks the dictionary from the start, so each index lookup costs time
				// in proportion to the index.
				return this.m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				if (aIndex < 0 || aIndex >= this.m_Dict.Count)
				{
					return;
				}
				KeyValuePair<string, JSONNode> keyValuePair = this.m_Dict.ElementAt(aIndex);
				this.m_Dict[keyValuePair.Key] = value;
			}
		}

		public override int Count
		{
			get
			{
				return this.m_Dict.Count;
			}
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			// A duplicate key replaces the earlier value.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (this.m_Dict.ContainsKey(aKey))
				{
					this.m_Dict[aKey] = aItem;
				}
				else
				{
					this.m_Dict.Add(aKey, aItem);
				}
			}
			else
			{
				// A null or empty key gets a fresh Guid string as its key, so the item is still
				// stored.
				this.m_Dict.Add(Guid.NewGuid().ToString(), aItem);
			}
		}

		public override JSONNode Remove(string aKey)
		{
			if (!this.m_Dict.ContainsKey(aKey))
			{
				return null;
			}
			JSONNode result = this.m_Dict[aKey];
			this.m_Dict.Remove(aKey);
			return result;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= this.m_Dict.Count)
			{
				return null;
			}
			KeyValuePair<string, JSONNode> keyValuePair = this.m_Dict.ElementAt(aIndex);
			this.m_Dict.Remove(keyValuePair.Key);
			return keyValuePair.Value;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			JSONNode result;
			try
			{
				// First throws when no value matches by reference equality, and the catch turns
				// that into a null result.
				KeyValuePair<string, JSONNode> keyValuePair = (from k in this.m_Dict
				where k.Value == aNode
				select k).First();
				this.m_Dict.Remove(keyValuePair.Key);
				result = aNode;
			}
			catch
			{
				result = null;
			}
			return result;
		}

		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> N in this.m_Dict)
				{
					yield return N.Value;
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> N in this.m_Dict)
			{
				yield return N;
			}
		}

		public override string ToString()
		{
			string text = "{";
			foreach (KeyValuePair<string, JSONNode> entry in this.m_Dict)
			{
				// Only "{" is present before the first entry, and any entry makes the text longer
				// than 2, so commas go only between entries.
				if (text.Length > 2)
				{
					text += ", ";
				}
				text = text + "\"" + JSONNode.Escape(entry.Key) + "\":" + entry.Value.ToString();
			}
			text += "}";
			return text;
		}

		public override string ToString(string aPrefix)
		{
			string text = "{ ";
			foreach (KeyValuePair<string, JSONNode> entry in this.m_Dict)
			{
				// Same rule as ToString, with "{ " as the two-character start.
				if (text.Length > 3)
				{
					text += ", ";
				}
				text = text + "\n" + aPrefix + "   ";
				text = text + "\"" + JSONNode.Escape(entry.Key) + "\" : " + entry.Value.ToString(aPrefix + "   ");
			}
			text = text + "\n" + aPrefix + "}";
			return text;
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			// The Class tag is followed by the entry count, then each key and its node.
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(this.m_Dict.Count);
			foreach (string key in this.m_Dict.Keys)
			{
				aWriter.Write(key);
				this.m_Dict[key].Serialize(aWriter);
			}
		}
	}
}
