using System.IO;

namespace SimpleJSON
{
	/// <summary>
	/// Leaf node that stores every value as text. The numeric and bool constructors go through the
	/// As* setters, so the stored text is whatever those setters write.
	/// </summary>
	public class JSONData : JSONNode
	{
		private string m_Data;

		public override string Value
		{
			get
			{
				return this.m_Data;
			}
			set
			{
				this.m_Data = value;
			}
		}

		public JSONData(string aData)
		{
			this.m_Data = aData;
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

		public override string ToString()
		{
			// Always quoted, even for numbers, so numbers come out as JSON strings.
			return "\"" + JSONNode.Escape(this.m_Data) + "\"";
		}

		public override string ToString(string aPrefix)
		{
			return "\"" + JSONNode.Escape(this.m_Data) + "\"";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			// Picks the first type that reproduces the stored text exactly, in the order int (4),
			// float (7), double (5), bool (6), otherwise string (3). For example "12" is written
			// as int when the int setter writes 12 back as "12".
			JSONData jSONData = new JSONData(string.Empty);
			jSONData.AsInt = this.AsInt;
			if (jSONData.m_Data == this.m_Data)
			{
				aWriter.Write((byte)4);
				aWriter.Write(this.AsInt);
			}
			else
			{
				jSONData.AsFloat = this.AsFloat;
				if (jSONData.m_Data == this.m_Data)
				{
					aWriter.Write((byte)7);
					aWriter.Write(this.AsFloat);
				}
				else
				{
					jSONData.AsDouble = this.AsDouble;
					if (jSONData.m_Data == this.m_Data)
					{
						aWriter.Write((byte)5);
						aWriter.Write(this.AsDouble);
					}
					else
					{
						jSONData.AsBool = this.AsBool;
						if (jSONData.m_Data == this.m_Data)
						{
							aWriter.Write((byte)6);
							aWriter.Write(this.AsBool);
						}
						else
						{
							aWriter.Write((byte)3);
							aWriter.Write(this.m_Data);
						}
					}
				}
			}
		}
	}
}
