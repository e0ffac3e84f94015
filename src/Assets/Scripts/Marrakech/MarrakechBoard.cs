/*
 * Holds one Marrakech level read from XML: the target and starting layouts as lists of row
 * strings, and the hint cells. Parse deserializes it straight from the level text.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

[XmlRoot ("board")]
public class MarrakechBoard {

	[XmlArrayItem("row")]
	public List<String> target{get;set;}

	[XmlArrayItem("row")]
	public List<String> init{get;set;}

	[XmlArrayItem("hint")]
	public List<MarrakechHints> hints{get;set;}
	public class MarrakechHints {
		[XmlAttribute("x")]
		public int x {get; set;}

		[XmlAttribute("y")]
		public int y {get; set;}
	}
	

	public static MarrakechBoard Parse(string text){
		System.IO.TextReader reader = new System.IO.StringReader(text);
		XmlSerializer serializer = new XmlSerializer(typeof(MarrakechBoard));
		return  (MarrakechBoard)serializer.Deserialize(reader);
    }
		
}
