/*
 * Describes one level's XML: a board root holding item elements with type, x and y attributes, and
 * hint entries with nr, x and y. Parse reads a string into it with XmlSerializer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[XmlRoot("board")]
public class ParisBoard
{
	/// <summary>
	/// With no XmlArray name given, the list is read from a wrapper element named after the field,
	/// hints, holding hint children.
	/// </summary>
	[XmlArrayItemAttribute("hint")]
	public List<Hints> hints;
    /// <summary>
    /// Items sit directly under board, with no wrapper element.
    /// </summary>
    [XmlElement("item")]
    public List<Item> item{ get; set; }

    public static ParisBoard Parse(string text)
    {
		var reader = new StringReader(text);
		var serializer = new XmlSerializer(typeof(ParisBoard));
		return serializer.Deserialize(reader) as ParisBoard;
    }

    public class Item
    {
        [XmlAttribute("type")]
        public int type{ get; set; }
        [XmlAttribute("x")]
        public int x{ get; set; }
        [XmlAttribute("y")]
        public int y{ get; set; }
    }

	public class Hints
	{
		[XmlAttribute("nr")]
		public int nr{ get; set; }
		[XmlAttribute("x")]
		public int x{ get; set; }
		[XmlAttribute("y")]
		public int y{ get; set; }
	}


}
