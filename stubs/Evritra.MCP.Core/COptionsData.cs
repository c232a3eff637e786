// Stand-in for Evritra.MCP.Core.Configuration.COptionsData, the message center's options: the
// message types the user chose, the selectedTypes attribute of CMessageEngine.MessageFile (every
// type when it names none).
using System;
using System.Linq;
using Evritra.MCP.Core.Engine;
using Evritra.MCP.Core.Message;

namespace Evritra.MCP.Core.Configuration
{
    public class COptionsData
    {
        public MessageTypes SelectedMessageTypes { get; private set; }

        public static COptionsData Create()
        {
            string selected = (string)CMessageEngine.Load().Root.Attribute("selectedTypes");
            MessageTypes all = Enum.GetValues(typeof(MessageTypes)).Cast<MessageTypes>().Aggregate((a, b) => a | b);
            return new COptionsData { SelectedMessageTypes = selected == null ? all : (MessageTypes)Enum.Parse(typeof(MessageTypes), selected) };
        }
    }
}
