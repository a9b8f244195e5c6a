/*
 * Checks the XMLSystem.Xml reader on a games list shaped as the menu reads it: children by name
 * and by index, counts, inner text, enumeration of a Setup's elements, and typed attribute reads.
 */
using XMLSystem.Xml;
using Xunit;

public class XmlTests
{
    [Fact]
    public void GamesListReadsAsTheMenuNeeds()
    {
        var doc = new XmlDocument();
        doc.Load("<Root><Title><Ru>Игры</Ru></Title><Games>"
            + "<Game><Name><Ru>Шарики</Ru></Name><Setup><Slider title=\"t\" min=\"0.5\" value=\"true\"/><Toggle/></Setup></Game>"
            + "<Game><Setup>BallsSetup</Setup></Game></Games></Root>");

        Assert.Equal("Игры", doc["Title"].GetInnerTextValue("Ru"));
        Assert.Equal(2, doc["Games"].Count);
        var game = doc["Games"][0];
        Assert.Equal("Шарики", game["Name"]["Ru"].InnerText);
        // A missing child gives null rather than throwing.
        Assert.Null(game["Scene"]);
        Assert.NotEmpty(game["Setup"].InnerText);
        Assert.Equal("BallsSetup", doc["Games"][1]["Setup"].InnerText);
        Assert.Equal(new[] { "Slider", "Toggle" }, System.Linq.Enumerable.Select(game["Setup"], n => n.Name));

        var slider = game["Setup"]["Slider"];
        Assert.Equal("t", slider.GetValue("title"));
        // A missing attribute reads as empty text.
        Assert.Equal("", slider.GetValue("missing"));
        Assert.Equal(0.5f, slider.GetValue<float>("min"));
        // A missing attribute read as float gives 0, and the text "true" below reads as a bool.
        Assert.Equal(0f, slider.GetValue<float>("max"));
        Assert.True(slider.GetValue<bool>("value"));
    }
}
