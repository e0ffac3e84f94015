/*
 * XML shape for user data: game elements with name and progress attributes, and achievement
 * elements with a name attribute.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class UserData
{
    [XmlArray]
    [XmlArrayItem("game")]
    public List<Game> games;

    [XmlArray]
    [XmlArrayItem("achievement")]
    public List<Achievement> achievements;

    public class Game
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public int progress;
    }

    public class Achievement
    {
        [XmlAttribute]
        public string name;
    }
}
