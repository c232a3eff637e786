/*
 * Holds one alert as a set of string properties and loads a sequence of alerts from an XML file.
 * GetAlerts reads each item element that has id, label and status attributes and maps them to Id,
 * Title and Category, leaving the other properties null. The result is a deferred LINQ query over
 * a document loaded once, so the filter and projection run again on each enumeration. Null is
 * returned when the file is missing, when it has no item elements, or when loading throws, which
 * is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.LSCNS.Model
{
    public class Alerts
    {
        /// <summary>
        /// These are the XML names GetAlerts reads: item elements and their id, label and status
        /// attributes.
        /// </summary>
        private const string StrItem = "item";
        private const string StrId = "id";
        private const string Strlabel = "label";
        private const string StrStatus = "status";
        /// <summary>
        /// These are the backing fields for the properties below; GetAlerts fills only m_Id,
        /// m_Title and m_Category.
        /// </summary>
        private string m_Id;
        private string m_Type;
        private string m_FixContent;
        private string m_Title;
        private string m_Description;
        private string m_Menu;
        private string m_Category;
        private string m_Module;
        private string m_TargetPipe;
        private string m_RemindMeDate;
        private string m_RemindMeType;
        private string m_Visible;
        private string m_Ignored;
        private string m_Image;

        public IEnumerable<Alerts> GetAlerts(string AlertFilePath)
        {
            IEnumerable<Alerts> AlertSource = null;
            try
            {
                if (File.Exists(AlertFilePath))
                {
                    XDocument XDocAlerts = new XDocument();
                    XDocAlerts = XDocument.Load(AlertFilePath);
                    if (XDocAlerts != null)
                    {
                        // When no item element exists, the method returns null rather than an
                        // empty sequence, so callers must check for null.
                        if (XDocAlerts.Descendants(StrItem).FirstOrDefault() != null)
                        {
                            // Items missing any of the three attributes are skipped, so an item
                            // with id and label but no status yields no Alerts object; label
                            // becomes Title and status becomes Category.
                            AlertSource =
                                    from p in
                                        XDocAlerts.Descendants(StrItem).Where(p => p.Attribute(StrId) != null && p.Attribute(Strlabel) != null && p.Attribute(StrStatus) != null)
                                    select new Alerts
                                    {
                                        Id = p.Attribute(StrId).Value,
                                        Title = p.Attribute(Strlabel).Value,
                                        Category = p.Attribute(StrStatus).Value
                                    };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from loading, such as malformed XML, are logged and null is returned;
                // errors raised later, while the deferred query is enumerated, are not caught
                // here.
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return AlertSource;
        }

        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string FixContent
        {
            get { return m_FixContent; }
            set { m_FixContent = value; }
        }

        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public string Menu
        {
            get { return m_Menu; }
            set { m_Menu = value; }
        }

        public string Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        public string Module
        {
            get { return m_Module; }
            set { m_Module = value; }
        }

        public string TargetPipe
        {
            get { return m_TargetPipe; }
            set { m_TargetPipe = value; }
        }

        public string RemindMeDate
        {
            get { return m_RemindMeDate; }
            set { m_RemindMeDate = value; }
        }

        public string RemindMeType
        {
            get { return m_RemindMeType; }
            set { m_RemindMeType = value; }
        }

        public string Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        public string Ignored
        {
            get { return m_Ignored; }
            set { m_Ignored = value; }
        }

        public string Image
        {
            get { return m_Image; }
            set { m_Image = value; }
        }
    }
}
