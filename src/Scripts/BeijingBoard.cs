/*
 * Maps a "board" XML document with "rows" of "row" strings and "hints" of plain "hint" strings.
 * Parse deserializes the whole text with XmlSerializer.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("board")]
public class BeijingBoard
{
    [XmlArrayItem("row")]
    public List<string> rows { get; set; } 

    [XmlArray("hints")]
    [XmlArrayItem("hint")]
    public List<string> hints { get; set; }

    public static BeijingBoard Parse(string text)
    {
        TextReader reader = new StringReader(text);
        XmlSerializer serializer = new XmlSerializer(typeof(BeijingBoard));
        return (BeijingBoard)serializer.Deserialize(reader);
    }
}
