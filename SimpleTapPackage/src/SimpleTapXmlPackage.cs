using System;
using System.Collections;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Evritra.TELREVEX.Core.Logging;
using FileFuncs = Evritra.SimpleTapResources.FileFuncs;

namespace Evritra.SimpleTap.AddonInfo
{
    /// <summary>
    /// Writes tiles to tile XML in the format TileLoader reads.
    /// </summary>
    public static class SimpleTapXmlPackage
    {
        /// <summary>
        /// Stores a new tile. One without a tile XML gets a file of its own, named after the tile,
        /// in the user's Evritra\SimpleTap folder; its icon is written there as AltImage.
        /// </summary>
        public static bool StoreXmlInfo(TileInfo tileInfo)
        {
            if (null != tileInfo && String.IsNullOrEmpty(tileInfo.XmlFileName))
            {
                string folder = "";
                if (FileFuncs.getSimpleTapUserXmlFilesPath(ref folder))
                {
                    string name = String.Join("_", (tileInfo.TileName ?? "").Split(Path.GetInvalidFileNameChars()));
                    tileInfo.XmlFileName = Path.Combine(folder, name + ".xml");
                }
            }
            return UpdateAndSaveXmlInfo(tileInfo);
        }

        /// <summary>
        /// Writes the tile into its tile XML, in place of the tile of the same Company and
        /// TileName or after the file's other tiles; a missing file is created. An icon named by a
        /// relative AltImage that is not there yet is written beside the XML.
        /// </summary>
        public static bool UpdateAndSaveXmlInfo(TileInfo tileInfo)
        {
            bool bRetVal = false;
            try
            {
                if (null != tileInfo && !String.IsNullOrEmpty(tileInfo.XmlFileName))
                {
                    XmlDocument doc = new XmlDocument();
                    if (File.Exists(tileInfo.XmlFileName))
                    {
                        doc.Load(tileInfo.XmlFileName);
                    }
                    else
                    {
                        doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
                        doc.AppendChild(doc.CreateElement("Tiles"));
                    }

                    XmlElement newTile = writeTile(doc, tileInfo);
                    XmlElement oldTile = null;
                    foreach (XmlElement tile in doc.DocumentElement.SelectNodes("Tile"))
                    {
                        if (sameText(tile["Company"], tileInfo.Company) && sameText(tile["TileName"], tileInfo.TileName))
                        {
                            oldTile = tile;
                        }
                    }
                    if (null != oldTile)
                    {
                        doc.DocumentElement.ReplaceChild(newTile, oldTile);
                    }
                    else
                    {
                        doc.DocumentElement.AppendChild(newTile);
                    }

                    string folder = Path.GetDirectoryName(Path.GetFullPath(tileInfo.XmlFileName));
                    Directory.CreateDirectory(folder);
                    doc.Save(tileInfo.XmlFileName);

                    if (null != tileInfo.Image && !String.IsNullOrEmpty(tileInfo.AltImage) && !Path.IsPathRooted(tileInfo.AltImage))
                    {
                        string imageFile = Path.Combine(folder, tileInfo.AltImage);
                        if (!File.Exists(imageFile))
                        {
                            bool png = ".png".Equals(Path.GetExtension(imageFile), StringComparison.OrdinalIgnoreCase);
                            tileInfo.Image.Save(imageFile, png ? ImageFormat.Png : ImageFormat.Bmp);
                        }
                    }
                    bRetVal = true;
                }
                else
                {
                    CLog.writeError("tileInfo or its XmlFileName is missing", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bRetVal;
        }

        private static bool sameText(XmlElement element, string value)
        {
            return null != element && String.Equals(element.InnerText.Trim(), value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The first declared of the names a value goes by (Plugin, not PLUGIN or Dynamic).
        /// </summary>
        private static string name(Enum value)
        {
            return value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).First(f => value.Equals(f.GetValue(null))).Name;
        }

        private static XmlElement writeTile(XmlDocument doc, TileInfo tileInfo)
        {
            XmlElement tile = doc.CreateElement("Tile");

            if (Guid.Empty != tileInfo.ID) add(tile, "ID", tileInfo.ID.ToString());
            add(tile, "Company", tileInfo.Company);
            add(tile, "TileName", tileInfo.TileName);
            add(tile, "Description", tileInfo.Description);
            add(tile, "Type", name(tileInfo.Type));
            add(tile, "SpecialLauncherType", name(tileInfo.SpecialLauncherType));
            add(tile, "Assembly", tileInfo.Assembly);
            add(tile, "Parameters", tileInfo.Parameters);
            add(tile, "PluginType", tileInfo.PluginType);
            add(tile, "ThirdPartyClassName", tileInfo.ThirdPartyClassName);
            add(tile, "Cultures", tileInfo.Cultures);
            add(tile, "AltImage", tileInfo.AltImage);
            add(tile, "ToggleAltImage", tileInfo.ToggleAltImage);
            add(tile, "BackgroundColor", tileInfo.BackgroundColor);
            add(tile, "ToggleBackgroundColor", tileInfo.ToggleBackgroundColor);
            add(tile, "Workspace", XmlConvert.ToString(tileInfo.Workspace));
            add(tile, "Order", XmlConvert.ToString(tileInfo.Order));
            add(tile, "JoinedGroup", XmlConvert.ToString(tileInfo.JoinedGroup));
            add(tile, "DelayFlyin", XmlConvert.ToString(tileInfo.DelayFlyin));
            add(tile, "Show", XmlConvert.ToString(tileInfo.Show));
            add(tile, "Tablet", XmlConvert.ToString(tileInfo.Tablet));
            add(tile, "EvritraDefault", XmlConvert.ToString(tileInfo.EvritraDefault));
            add(tile, "CriticalToggle", XmlConvert.ToString(tileInfo.CriticalToggle));
            add(tile, "IsUserCreatedTile", XmlConvert.ToString(tileInfo.IsUserCreatedTile));
            add(tile, "DateAdded", XmlConvert.ToString(tileInfo.DateAdded, XmlDateTimeSerializationMode.RoundtripKind));
            if (null != tileInfo.TileVersion) add(tile, "TileVersion", tileInfo.TileVersion.ToString());

            if (null != tileInfo.ContainedBrowser)
            {
                XmlElement browser = add(tile, "ContainedBrowser", container: true);
                add(browser, "Url", tileInfo.ContainedBrowser.Url);
                add(browser, "DefaultMode", tileInfo.ContainedBrowser.DefaultMode.Value.ToString());
                add(browser, "AlternateMode", tileInfo.ContainedBrowser.AlternateMode.Value.ToString());
            }

            if (null != tileInfo.StringTable && tileInfo.StringTable.Count > 0)
            {
                XmlElement stringTable = add(tile, "StringTable", container: true);
                foreach (DictionaryEntry entry in tileInfo.StringTable)
                {
                    XmlElement text = add(stringTable, "String", (string)entry.Value ?? "");
                    text.SetAttribute("Name", (string)entry.Key);
                }
            }
            return tile;
        }

        /// <summary>
        /// Adds an element holding text; a null text (a member not set) adds none. Without text the
        /// element is a container for further elements.
        /// </summary>
        private static XmlElement add(XmlElement parent, string name, string text = null, bool container = false)
        {
            XmlElement element = null;
            if (container || null != text)
            {
                element = parent.OwnerDocument.CreateElement(name);
                if (null != text)
                {
                    element.InnerText = text;
                }
                parent.AppendChild(element);
            }
            return element;
        }
    }
}
