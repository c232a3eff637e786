/*
 * Maps the AddOns XML root, which holds SimpleTap version info, a group Guid and repeated AddOn
 * elements. It converts that data to and from XmlDocument through XmlSerializer. Both conversions
 * log and swallow exceptions and return an empty collection or an empty document instead, so
 * callers always get an object back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.TileStore
{
    [Serializable]
    [XmlRoot("AddOns")]
    public class AddonCollection {
        [XmlElement("SimpleTap")]
        public SimpleTap SimpleTapInfo { get; set; }

        [XmlElement("GroupID")]
        public Guid GroupID { get; set; }

        /// <summary>
        /// XmlElement on a list makes each Addon a bare AddOn child of the root, with no wrapping
        /// element.
        /// </summary>
        [XmlElement("AddOn")]
        public List<Addon> Addons { get; set; }

        /// <summary>
        /// Starts Addons as an empty list, so a new collection, or the fallback from a failed
        /// Deserialize, has an empty list rather than null.
        /// </summary>
        public AddonCollection()
        {
            Addons = new List<Addon>();
        }

        #region XML Serialization / Deserialization
        public static AddonCollection Deserialize(XmlDocument xml)
        {
            AddonCollection addons = new AddonCollection();

            try
            {
                string outerXml = xml.OuterXml;
                StringReader sr = new StringReader(outerXml);
                using (XmlReader xmlReader = XmlReader.Create(sr))
                {
                    // Skips the declaration and any whitespace so the reader sits on the root
                    // element before deserializing.
                    xmlReader.MoveToContent();
                    // Deserialize a new XML to complex Object with a specific class
                    XmlSerializer ser = new XmlSerializer(typeof(AddonCollection));
                    addons = (AddonCollection)ser.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception",TilesLogInfo.methodName(),ex);
            }
            return addons;
        }

        /// <summary>
        /// Serializes into a memory stream, rewinds it and loads the text back into a new
        /// XmlDocument.
        /// </summary>
        public static XmlDocument Serialize(AddonCollection addons)
        {
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                // Serialize the complex C# to XML
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                XmlSerializer serializer = new XmlSerializer(typeof(AddonCollection));
                serializer.Serialize(writer, addons);

                stream.Position = 0;
                StreamReader reader = new StreamReader(stream);
                XmlDocument xml = new XmlDocument();
                xml.Load(reader);
                xmlDocument = xml;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception",TilesLogInfo.methodName(),ex);
            }

            return xmlDocument;
        }
        #endregion
    }

}
