/*
 * XML model of a level: a board root holding repeated row strings and a hints list of index/pos
 * pairs, read by Parse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("board")]

public class rapanuiBoard
{
	[XmlElement("row")]
	public List<string> rows
	{get;set;}
	
	[XmlArrayItem("hint")]
	public List<rapanuiBoard.Hints> hints
	{get;set;}

	public class Hints
	{
		[XmlAttribute("index")]
		public int index
		{get;set;}
		[XmlAttribute("pos")]
		public string pos
		{get;set;}
	}
	
	/// <summary>
	/// Deserializes the whole string; malformed XML makes XmlSerializer throw
	/// InvalidOperationException.
	/// </summary>
	public static rapanuiBoard Parse(string text)
	{
		var serializer= new XmlSerializer(typeof(rapanuiBoard));
		System.IO.TextReader reader= new System.IO.StringReader(text);
		
		return (rapanuiBoard)serializer.Deserialize(reader);
	}
}
