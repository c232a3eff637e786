/*
 * Supplies configuration to the tile view models. RetrieveCultureInfo looks up a string by key in
 * the shared DalriVik_Impl.TileInfoCollection. RetrieveViewModelInfo loads an XML file found
 * relative to the executing assembly and returns its /ViewModels/ViewModel nodes. Most failures
 * are logged through CLog.writeException and a fallback is returned instead of an exception, so
 * callers must handle an empty string or a null or earlier node list.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Policy;
using System.Xml;
using Evritra.SimpleTapAddOns;
using Evritra.TELREVEX.Core.Logging;
using DalriVik.SimpleTapAddOns.ViewModel;

namespace DalriVik.SimpleTapAddOns.Model
{
    public class CultureInformation
    {
        /// <summary>
        /// Holds the last node list selected by RetrieveViewModelInfo. A failed load returns this
        /// field unchanged, which is null until a load succeeds.
        /// </summary>
        private System.Xml.XmlNodeList m_nodesList;

        /// <summary>
        /// Retiews culture Specifice Control.
        /// </summary>
        /// <param name="nodeName">Name of Node.</param>
		/// <returns>String having Culture Data.</returns>
        public string RetrieveCultureInfo(string nodeName)
        {
            // Stays empty when the key is absent or the lookup throws, for example when the stored
            // value is null and ToString fails inside the try.
            string tempRetreive = string.Empty;
            try
            {               
                if (DalriVik_Impl.TileInfoCollection.Count > 0 && DalriVik_Impl.TileInfoCollection.ContainsKey(nodeName))                
                {
                    tempRetreive = DalriVik_Impl.TileInfoCollection[nodeName].ToString();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unable to retrieve Culture Info", "Evritra Music", ex, 0);
            }
            return tempRetreive;
        }

        XmlDocument xdoc = new XmlDocument();
        public XmlNodeList RetrieveViewModelInfo()
        {
            string AssemblyPath = string.Empty;
            string xpath = string.Empty;
            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities that the file
            // names.
            doc.XmlResolver = null;
            Uri CodeBasePath = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
            // Path is the parent of the assembly's own folder. For an assembly at
            // C:\App\Bin\Tile.dll, GetParent gives C:\App\Bin and GetDirectoryName gives C:\App.
            // Exceptions from these lines are outside the try and reach the caller.
            string Path = System.IO.Path.GetDirectoryName(Directory.GetParent(CodeBasePath.LocalPath).FullName);

            string ListViewToBeInitialized = string.Empty;

            try
            {
                 // FullName is split at its first comma to keep only the simple assembly name, so
                 // the example above loads C:\App\Tile\ListViewModelTV.dat as XML.
                 doc.Load(Path + "\\" + Assembly.GetExecutingAssembly().FullName.ToString().Split(',')[0] + "\\ListViewModelTV.dat");
                 xpath = "/ViewModels/ViewModel";
                 m_nodesList = doc.SelectNodes(xpath);
                 return m_nodesList;
            }

            catch (ArgumentException argumentException)
            {
                CLog.writeException(" The path parameter contains invalid characters, is empty, or contains only white spaces.", "Evritra Video", argumentException, 0);

            }
            catch (PathTooLongException pathTooLongException)
            {
                CLog.writeException("The path parameter is longer than the system-defined maximum length.", "Evritra Video", pathTooLongException, 0);

            }
            catch (FileNotFoundException fileNotFound)
            {
                CLog.writeException("The file specified in filename was not found.", "Evritra Video", fileNotFound, 0);

            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                CLog.writeException("File must be read only or the caller must not have access rights", "Evritra Video", unauthorizedAccessException, 0);

            }
            catch (Exception ex)
            {
                CLog.writeException("Unable to retrieve Culture Info", "Evritra Video", ex, 0);
            }

            return m_nodesList;
        }
    }
}
