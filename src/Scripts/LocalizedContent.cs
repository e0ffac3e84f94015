/*
 * XML model of a string file: a LocalizedContent root holding a strings element of string
 * children, each with a name attribute and its text as value. Parse deserializes a whole document
 * in one call.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class LocalizedContent
{
    [XmlArray]
    [XmlArrayItem("string")]
    public List<LocalizedString> strings { get; set; }

    public static LocalizedContent Parse(string text)
    {
        TextReader reader = new StringReader(text);
        XmlSerializer serializer = new XmlSerializer(typeof(LocalizedContent));
        return (LocalizedContent) serializer.Deserialize(reader);
    }
    public class LocalizedString
    {
        [XmlAttribute("name")]
        public string name { get; set; }
        [XmlText]
        public string value { get; set; }
    }

}
