/*
 * Maps one AddOn XML element: the version strings, name, company and a Guid ID, each read from a
 * child element of the same name.
 */
using System;
using System.Xml.Serialization;

namespace Evritra.SimpleTap.TileStore
{
    [Serializable]
    public class Addon
    {
        [XmlElement("CurrentVersion")]
        public string CurrentVersion { get; set; }

        [XmlElement("UpdateVersion")]
        public string UpdateVersion { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("Company")]
        public string Company { get; set; }

        [XmlElement("ID")]
        public Guid ID { get; set; }
    }
}
