/*
 * Maps the SimpleTap element: a Version string and an integer Bitness.
 */
using System;
using System.Xml.Serialization;

namespace Evritra.SimpleTap.TileStore
{
    [Serializable]
    public class SimpleTap
    {
        [XmlElement("Version")]
        public string Version { get; set; }

        [XmlElement("Bitness")]
        public int Bitness { get; set; }
    }
}
