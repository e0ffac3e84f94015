/*
 * Maps the level XML onto objects: a "board" root with "rows" of "row" strings, "blocks" of
 * "block" elements carrying type and count, and "hints" of "hint" elements carrying cell, type and
 * rotation. Parse reads a whole document with XmlSerializer, which throws
 * InvalidOperationException on XML that doesn't match.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("board")]
public class AntwerpBoard
{
    [XmlArrayItem("row")]
    public List<string> rows { get; set; } 

    [XmlArrayItem("block")]
    public List<Block> blocks { get; set; }

    [XmlArray("hints")]
    [XmlArrayItem("hint")]
    public List<Hints> hints { get; set; }

    public class Block
    {
        [XmlAttribute("type")]
        public string type { get; set; }

        [XmlAttribute("nr")]
        public int nr { get; set; }
    }

    public class Hints
    {
        [XmlAttribute("x")]
        public int x { get; set; }

        [XmlAttribute("y")]
        public int y { get; set; }

        [XmlAttribute("type")]
        public string type { get; set; }

        [XmlAttribute("rot")]
        public int rot { get; set; }
    }

    public static AntwerpBoard Parse(string text)
    {
        TextReader reader = new StringReader(text);
        XmlSerializer serializer = new XmlSerializer(typeof(AntwerpBoard));
        return (AntwerpBoard)serializer.Deserialize(reader); 
    }


}
