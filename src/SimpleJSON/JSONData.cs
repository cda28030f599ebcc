/*
 * Leaf JSON value kept as text. The typed constructors store numbers and bools through the As
 * properties, ToString always quotes the text, numbers included, and Serialize picks a binary tag
 * by round-tripping the text.
 */
using System.IO;

namespace SimpleJSON
{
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

		/// <summary>
		/// Stored as text through AsFloat, so the value is kept in the form that setter writes.
		/// </summary>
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
			// Quotes are added for every value, so an int stored as 5 prints as "5".
			return "\"" + JSONNode.Escape(this.m_Data) + "\"";
		}

		public override string ToString(string aPrefix)
		{
			return "\"" + JSONNode.Escape(this.m_Data) + "\"";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			// Picks the first type that reproduces the stored text exactly, in the order int,
			// float, double, bool, otherwise string. For example "12" is written as int when the
			// int setter writes 12 back as "12".
			JSONData probe = new JSONData(string.Empty);
			probe.AsInt = this.AsInt;
			if (probe.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.IntValue);
				aWriter.Write(this.AsInt);
			}
			else
			{
				probe.AsFloat = this.AsFloat;
				if (probe.m_Data == this.m_Data)
				{
					aWriter.Write((byte)JSONBinaryTag.FloatValue);
					aWriter.Write(this.AsFloat);
				}
				else
				{
					probe.AsDouble = this.AsDouble;
					if (probe.m_Data == this.m_Data)
					{
						aWriter.Write((byte)JSONBinaryTag.DoubleValue);
						aWriter.Write(this.AsDouble);
					}
					else
					{
						probe.AsBool = this.AsBool;
						if (probe.m_Data == this.m_Data)
						{
							aWriter.Write((byte)JSONBinaryTag.BoolValue);
							aWriter.Write(this.AsBool);
						}
						else
						{
							// Any text that matches no typed form, such as "abc", is written as a
							// plain string.
							aWriter.Write((byte)JSONBinaryTag.Value);
							aWriter.Write(this.m_Data);
						}
					}
				}
			}
		}
	}
}
