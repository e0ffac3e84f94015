/*
 * Holds one Luxor level read from XML: the character rows of the grid, the optional scarab
 * position and direction, and the ordered hint steps. Parse turns the level text straight into
 * this object.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

[XmlRoot ("board")]
public class LuxorBoard {

	[XmlElement("row")]
	public List<String> rows {get;set;}

	[XmlAttribute ("scarabX")]
	public int scarabX {get; set;}

	[XmlAttribute ("scarabY")]
	public int scarabY {get; set;}

	[XmlAttribute ("scarabDir")]
	public String scarabDir {get; set;}

	[XmlArrayItem("hint")]
	public List<LuxorHints> hints {get; set;}
	/// <summary>
	/// One hint step: the block at cell x,y should move by step cells along its own axis.
	/// </summary>
	public class LuxorHints {
		[XmlAttribute("x")]
		public int x {get; set;}

		[XmlAttribute("y")]
		public int y {get; set;}

		[XmlAttribute("step")]
		public int step {get; set;}
	}
	

	public static LuxorBoard Parse(string text){
		System.IO.TextReader reader = new System.IO.StringReader(text);
		XmlSerializer serializer = new XmlSerializer(typeof(LuxorBoard));
		return  (LuxorBoard)serializer.Deserialize(reader);
    }
		
}
