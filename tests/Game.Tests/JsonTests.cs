/*
 * Checks the SimpleJSON behaviour the game relies on. It parses host settings through typed
 * accessors, which fall back to defaults on missing keys, and builds objects by writing through
 * chained indexers. It also unwraps a message stored as a quoted string, and reads the leading
 * type byte that binary serialization writes.
 */
using System.IO;
using SimpleJSON;
using Xunit;

public class JsonTests
{
	[Fact]
	public void ParsesSettingsAndBuildsByChainedWrites()
	{
		JSONNode settings = JSON.Parse("{ \"gameType\": \"slide_coins\", \"numberOfCards\": 3, \"coinsPerPoint\": \"0.5\", \"isChallenger\": true, \"list\": [1, \"a\\n\\u0041\"] }");
		Assert.Equal("\"slide_coins\"", settings["gameType"].ToString());
		Assert.Equal(3, settings["numberOfCards"].AsInt);
		Assert.Equal(0.5f, settings["coinsPerPoint"].AsFloat);
		Assert.True(settings["isChallenger"].AsBool);
		Assert.Equal("a\nA", (string)settings["list"][1]);
		Assert.Equal(0, settings["missing"].AsInt);
		Assert.False(settings["missing"]["deeper"].AsBool);

		JSONClass message = new JSONClass();
		message["position"]["x"].AsFloat = 1.5f;
		message["score"].AsInt = 3;
		// Chained writes create the nested object on demand, and typed setters store values as
		// text, so 1.5 and 3 come out quoted.
		Assert.Equal("{\"position\":{\"x\":\"1.5\"}, \"score\":\"3\"}", message.ToString());
	}

	[Fact]
	public void ReadsTheServiceMessageAsNetHelperStripsIt()
	{
		JSONClass position = new JSONClass();
		position["position"]["x"].AsFloat = 1.5f;
		position["position"]["y"].AsFloat = -1.6f;
		JSONClass write = new JSONClass();
		write["message"] = "\"" + position.ToString() + "\"";

		string text = JSON.Parse(write.ToString())["message"].ToString();
		// ToString returns the stored text quoted, and that text was itself wrapped in a quote, so
		// each end carries three extra characters; Substring(3, Length - 6) cuts them away.
		JSONNode read = JSON.Parse(text.Substring(3, text.Length - 6));

		Assert.Equal(1.5f, read["position"]["x"].AsFloat);
		Assert.Equal(-1.6f, read["position"]["y"].AsFloat);
	}

	[Theory]
	[InlineData("12", 4)]
	[InlineData("1.5", 7)]
	[InlineData("true", 6)]
	[InlineData("abc", 3)]
	public void SerializesEachValueWithItsTypeTag(string value, byte tag)
	{
		MemoryStream stream = new MemoryStream();
		new JSONData(value).Serialize(new BinaryWriter(stream));
		// The first byte written is a type tag chosen from the text, so integer, float, boolean
		// and plain string each get their own.
		Assert.Equal(tag, stream.ToArray()[0]);
	}
}
