// Stand-in for Evritra.MCP.Core.Engine.CMessageEngine and Engine.ModuleInterface.SearchOptions, the
// message center's engine. The messages live in one XML file, MessageFile:
//   <messages selectedTypes="Information, Update">
//     <message id="1" type="Information" displayDate="2024-05-01T10:00:00" hideDoNotShow="false">
//       <title>...</title><text>...</text>
//       <policy user="name" lastShown="2024-05-02T09:00:00" doNotShowAgain="false" />
//     </message>
//   </messages>
// No file gives no messages; an entry that can't be read is logged and left out.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evritra.MCP.Core.Message;
using Evritra.MCP.Core.MessageControl;
using Evritra.TELREVEX.Core.Logging;

namespace Engine.ModuleInterface
{
    public enum SearchOptions
    {
        SortByDisplayDateDesc
    }
}

namespace Evritra.MCP.Core.Engine
{
    public class CMessageEngine
    {
        public static string MessageFile = Path.Combine(Path.GetDirectoryName(typeof(CMessageEngine).Assembly.Location), "MCPMessages.xml");

        internal static XDocument Load()
        {
            return File.Exists(MessageFile) ? XDocument.Load(MessageFile) : new XDocument(new XElement("messages"));
        }

        /// <summary>The messages of the given types, newest display date first.</summary>
        public ArrayList GetMessages(MessageTypes types, global::Engine.ModuleInterface.SearchOptions options)
        {
            var messages = Load().Root.Elements("message").Select(Read).Where(m => m != null && (m.Type & types) != 0);
            if (options == global::Engine.ModuleInterface.SearchOptions.SortByDisplayDateDesc)
            {
                messages = messages.OrderByDescending(m => m.DisplayDate);
            }
            return new ArrayList(messages.ToList());
        }

        private static CMessage Read(XElement entry)
        {
            try
            {
                return new CMessage(entry);
            }
            catch (Exception ex)
            {
                CLog.writeException("Message skipped: " + entry.Attribute("id"), TilesLogInfo.methodName(), ex);
                return null;
            }
        }

        /// <summary>Writes the policies and flags of the given messages back to their entries in the file.</summary>
        public void SaveMessages(ArrayList messages)
        {
            XDocument document = Load();
            foreach (CMessage message in messages)
            {
                XElement entry = document.Root.Elements("message").FirstOrDefault(e => (string)e.Attribute("id") == message.Id);
                if (entry != null)
                {
                    message.WriteTo(entry);
                }
            }
            document.Save(MessageFile);
        }

        public static CMessageControl CreateMessageControl()
        {
            return new CMessageControl();
        }
    }
}
