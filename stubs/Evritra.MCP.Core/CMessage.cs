// Stand-in for Evritra.MCP.Core.Message (MessageTypes, CMessage, CMessagePolicy), the message
// center's messages and the per-user record of when each was last shown and whether it was
// dismissed. A message is read from and written to its <message> entry in CMessageEngine.MessageFile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Evritra.MCP.Core.Message
{
    [Flags]
    public enum MessageTypes
    {
        Information = 1,
        Update = 2,
        Mockingbird = 4
    }

    public class CMessagePolicy
    {
        public string User { get; set; }
        public DateTime? LastShown { get; set; }
        public bool DoNotShowAgain { get; set; }
    }

    public class CMessage
    {
        /// <summary>The user whose policies the message center keeps.</summary>
        public static string McpUser = Environment.UserName;

        private readonly Dictionary<string, CMessagePolicy> m_Policies = new Dictionary<string, CMessagePolicy>();

        internal CMessage(XElement entry)
        {
            Id = (string)entry.Attribute("id");
            Type = (MessageTypes)Enum.Parse(typeof(MessageTypes), (string)entry.Attribute("type"));
            DisplayDate = (DateTime)entry.Attribute("displayDate");
            HideDoNotShow = (bool?)entry.Attribute("hideDoNotShow") ?? false;
            Title = (string)entry.Element("title");
            Text = (string)entry.Element("text");
            foreach (XElement policy in entry.Elements("policy"))
            {
                AddPolicy(new CMessagePolicy
                {
                    User = (string)policy.Attribute("user"),
                    LastShown = (DateTime?)policy.Attribute("lastShown"),
                    DoNotShowAgain = (bool?)policy.Attribute("doNotShowAgain") ?? false
                });
            }
        }

        public string Id { get; private set; }
        public MessageTypes Type { get; private set; }
        public DateTime DisplayDate { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }

        /// <summary>The message offers no "do not show again" choice.</summary>
        public bool HideDoNotShow { get; set; }

        /// <summary>A copy of the user's policy, or a fresh one when the user has none.</summary>
        public CMessagePolicy GetPolicy(string user)
        {
            CMessagePolicy policy;
            if (!m_Policies.TryGetValue(user, out policy))
            {
                return new CMessagePolicy { User = user };
            }
            return new CMessagePolicy { User = user, LastShown = policy.LastShown, DoNotShowAgain = policy.DoNotShowAgain };
        }

        /// <summary>Stores the policy as its user's, replacing the one before.</summary>
        public void AddPolicy(CMessagePolicy policy)
        {
            m_Policies[policy.User] = policy;
        }

        internal void WriteTo(XElement entry)
        {
            entry.SetAttributeValue("hideDoNotShow", HideDoNotShow);
            entry.Elements("policy").Remove();
            foreach (CMessagePolicy policy in m_Policies.Values)
            {
                entry.Add(new XElement("policy", new XAttribute("user", policy.User),
                    policy.LastShown.HasValue ? new XAttribute("lastShown", policy.LastShown.Value) : null,
                    new XAttribute("doNotShowAgain", policy.DoNotShowAgain)));
            }
        }
    }
}
