/*
 * A data holder for one alert about an application event. It carries the application name, the
 * event id and title, a message, separate integer severities for the application and the event,
 * fix content and the time of the alert.
 */
using System;

namespace Evritra.SimpleTapAddOns.LSCNS.Model
{
    public class SBAAlert
    {
        private string m_ApplicationName;
        /// <summary>
        /// The severities are plain integers, and this class gives their values no range or
        /// meaning.
        /// </summary>
        private int m_AppSeverity;
        private int m_EventSeverity;
        private string m_Message;
        private string m_EventTitle;
        private int m_EventId;

        public string ApplicationName
        {
            get { return m_ApplicationName; }
            set { m_ApplicationName = value; }
        }

        public int EventId
        {
            get { return m_EventId; }
            set { m_EventId = value; }
        }

        public string EventTitle
        {
            get { return m_EventTitle; }
            set { m_EventTitle = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public int EventSeverity
        {
            get { return m_EventSeverity; }
            set { m_EventSeverity = value; }
        }

        public int AppSeverity
        {
            get { return m_AppSeverity; }
            set { m_AppSeverity = value; }
        }

        public string FixContent { get; set; }
        /// <summary>
        /// This holds default(DateTime), which is DateTime.MinValue, until it is set.
        /// </summary>
        public DateTime AlertDateTime { get; set; }
    }
}
