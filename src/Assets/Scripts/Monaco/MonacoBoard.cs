/*
 * Deserializes a level's XML into board rows, dice definitions and hint moves with XmlSerializer;
 * Parse builds the instance from text and throws InvalidOperationException on malformed XML.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("board")]
public class MonacoBoard
{
	public static MonacoBoard Parse(string text)
    {
        TextReader reader = new StringReader(text);
        var serializer = new XmlSerializer(typeof(MonacoBoard));
        return (MonacoBoard)serializer.Deserialize(reader);
    }

    [XmlArray("rows"), XmlArrayItem("row")]
	public List<string> rows { get; set; }
	
	/// <summary>
	/// type and nr stay strings; MonacoController picks a Dice by cell letter and parses these with
	/// int.Parse.
	/// </summary>
	public class Dice
	{
		[XmlAttribute("type")]
		public string type { get; set; }
		
		[XmlAttribute("nr")]
		public string nr { get; set; }
	}
	
	[XmlArray("dices"), XmlArrayItem("dice")]
	public List<Dice> dices { get; set; }

    /// <summary>
    /// Each hint is one move from grid cell (sx, sy) to cell (fx, fy).
    /// </summary>
    public class MonacoHints
    {
        [XmlAttribute("sx")]
        public int sx { get; set; }
        [XmlAttribute("sy")]
        public int sy { get; set; }
        [XmlAttribute("fx")]
        public int fx { get; set; }
        [XmlAttribute("fy")]
        public int fy { get; set; }
    }

    [XmlArray("hints"), XmlArrayItem("hint")]
    public List<MonacoHints> hints { get; set; }
}
