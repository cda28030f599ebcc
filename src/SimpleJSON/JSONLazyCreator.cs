namespace SimpleJSON
{
	/// <summary>
	/// What a missing key or index reads as: empty text, 0, false, and equal to null. The first
	/// write through it stores the value in the parent under its key, creating missing parents on
	/// the way, so json["position"]["x"].AsFloat = 1.5f works on an empty object.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;

		// Null for an array slot: the parent then appends.
		private string m_Key;

		// The node this placeholder has stored in its parent, once written.
		private JSONNode m_Created;

		public JSONLazyCreator(JSONNode aNode)
		{
			this.m_Node = aNode;
		}

		public JSONLazyCreator(JSONNode aNode, string aKey)
		{
			this.m_Node = aNode;
			this.m_Key = aKey;
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				return (this.m_Created != null) ? this.m_Created[aKey] : new JSONLazyCreator(this, aKey);
			}
			set
			{
				this.Add(aKey, value);
			}
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				return (this.m_Created != null) ? this.m_Created[aIndex] : new JSONLazyCreator(this);
			}
			set
			{
				this.Add(null, value);
			}
		}

		public override string Value
		{
			get
			{
				return (this.m_Created != null) ? this.m_Created.Value : string.Empty;
			}
			set
			{
				if (this.m_Created != null)
				{
					this.m_Created.Value = value;
					return;
				}
				this.m_Created = new JSONData(value);
				this.m_Node.Add(this.m_Key, this.m_Created);
			}
		}

		/// <summary>
		/// A null key makes this placeholder an array, any other key an object.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			if (this.m_Created == null)
			{
				this.m_Created = (aKey == null) ? (JSONNode)new JSONArray() : new JSONClass();
				this.m_Node.Add(this.m_Key, this.m_Created);
			}
			this.m_Created.Add(aKey, aItem);
		}

		public override string ToString()
		{
			return string.Empty;
		}

		public override string ToString(string aPrefix)
		{
			return string.Empty;
		}
	}
}
