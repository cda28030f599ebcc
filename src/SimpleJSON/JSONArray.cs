/*
 * Represents a JSON array as a list of child nodes, where string keys are ignored. A keyed write
 * appends, and a keyed read returns a lazy placeholder. An out-of-range index read also returns a
 * placeholder bound to this array, and an out-of-range index write appends. ToString gives compact
 * or indented text, and Serialize writes a binary form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public JSONArray ()
		{
		}
		public override JSONNode this [int aIndex] {
			get {
				if (aIndex < 0 || aIndex >= m_List.Count)
					return new JSONLazyCreator (this);
				return m_List [aIndex];
			}
			set {
				// An index past the end appends instead of padding: on an empty array, a[5] = x
				// puts x at index 0.
				if (aIndex < 0 || aIndex >= m_List.Count)
					m_List.Add (value);
				else
					m_List [aIndex] = value;
			}
		}
		public override JSONNode this [string aKey] {
			get {
				return new JSONLazyCreator (this);
			}
			set {
				m_List.Add (value);
			}
		}
		public override int Count {
			get {
				return m_List.Count;
			}
		}

		public override void Add (string aKey, JSONNode aItem)
		{
			m_List.Add (aItem);
		}
		
		public override JSONNode Remove (int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
				return null;
			var tmp = m_List [aIndex];
			m_List.RemoveAt (aIndex);
			return tmp;
		}

		public override JSONNode Remove (JSONNode aNode)
		{
			m_List.Remove (aNode);
			// Returns the node it was given, whether or not it was found in the list.
			return aNode;
		}
		
		public override IEnumerable<JSONNode> Childs {
			get {
				foreach (JSONNode N in m_List)
					yield return N;
			}
		}
		
		public IEnumerator GetEnumerator ()
		{
			foreach (JSONNode N in m_List)
				yield return N;
		}
		
		
		public override string ToString ()
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List) {
				// tmp starts as "[ " (length 2), so the separator is added only after the first
				// element.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += N.ToString ();
			}
			tmp += " ]";
			return tmp;
		}
		public override string ToString (string aPrefix)
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List) {
				// The length is at most 3 only before the first element, so every later element is
				// preceded by a comma.
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
				tmp += N.ToString (aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "]";
			return tmp;
		}
		
		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			// The layout is a tag byte, a 4-byte count, and then each child serialized
			// recursively.
			aWriter.Write ((byte)JSONBinaryTag.Array);
			aWriter.Write (m_List.Count);
			for (int i = 0; i < m_List.Count; i++) {
				m_List [i].Serialize (aWriter);
			}
		}
	}	
}
