/*
 * Reads and saves messages through one message engine held in a static field, which every instance
 * shares and which must be assigned before either method is called. Exceptions are logged rather
 * than thrown, so callers tell failure apart only by an empty list or a false result.
 */
using System;
using Engine.ModuleInterface;
using Evritra.MCP.Core.Engine;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.MessageCenterPlusNS.Model
{
    public class MessagecenterplusMessage
    {
        public static CMessageEngine m_engine;
        public MessagecenterplusMessage()
        {
        }

        public System.Collections.ArrayList GetMessages()
        {
            // Starts as an empty list so that a failure anywhere below still returns an empty list
            // rather than null.
            System.Collections.ArrayList messages = new System.Collections.ArrayList();
            try
            {
                Evritra.MCP.Core.Message.MessageTypes MessageTypes;
                Evritra.MCP.Core.Configuration.COptionsData OptionsData = Evritra.MCP.Core.Configuration.COptionsData.Create();
                // Bitwise mask that keeps the user's selected message types but clears the
                // Mockingbird flag, whether or not it was set.
                MessageTypes = OptionsData.SelectedMessageTypes & (~Evritra.MCP.Core.Message.MessageTypes.Mockingbird);
                messages = m_engine.GetMessages(MessageTypes, SearchOptions.SortByDisplayDateDesc);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);

            }
            return messages;
        }

        public bool SaveMessages(System.Collections.ArrayList originalmessages)
        {
            bool isSuccess = false;
            try
            {
                m_engine.SaveMessages(originalmessages);
                // Reached only if the engine's save returned without throwing.
                isSuccess = true;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return isSuccess;
        }
    }


}
