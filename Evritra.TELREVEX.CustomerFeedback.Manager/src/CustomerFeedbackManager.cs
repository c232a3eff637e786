using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using Evritra.SimpleTapResources;
using Microsoft.Win32;

namespace Evritra.TELREVEX.CustomerFeedback.Manager
{
    /// <summary>
    /// Customer feedback: the program logs usage events into a queue on disk (one XML request a
    /// file, in the user's local application data, Evritra\CustomerFeedback\Queue); the agent
    /// uploads the queue to the analytics server and removes what the server took. The machine id
    /// is kept under HKLM, the user id under HKCU, in Software\Evritra\CustomerFeedback. A value
    /// ServerUrl there, when set, names the server instead of the event's own serverUrl.
    /// </summary>
    public static class CustomerFeedbackManager
    {
        private const string FeedbackKey = @"Software\Evritra\CustomerFeedback";
        private const string MachineIdName = "MachineId";
        private const string UserIdName = "UserId";
        private const string ServerUrlName = "ServerUrl";

        private static readonly object queueLock = new object();

        private static string QueueFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Evritra\CustomerFeedback\Queue".Replace('\\', Path.DirectorySeparatorChar)); }
        }

        /// <summary>
        /// The machine's id, a Guid made by Install; Guid.Empty until then.
        /// </summary>
        public static string MachineId
        {
            get
            {
                string id = ReadValue(Registry.LocalMachine, MachineIdName);
                return string.IsNullOrEmpty(id) ? Guid.Empty.ToString() : id;
            }
        }

        /// <summary>
        /// The user's id, a Guid made the first time it is asked for.
        /// </summary>
        public static string UserId
        {
            get
            {
                string id = ReadValue(Registry.CurrentUser, UserIdName);
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(FeedbackKey))
                    {
                        key.SetValue(UserIdName, id);
                    }
                }
                return id;
            }
        }

        /// <summary>
        /// Creates the machine id (kept when there is one) and the queue.
        /// </summary>
        public static void Install()
        {
            try
            {
                if (string.IsNullOrEmpty(ReadValue(Registry.LocalMachine, MachineIdName)))
                {
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(FeedbackKey))
                    {
                        key.SetValue(MachineIdName, Guid.NewGuid().ToString());
                    }
                }
                Directory.CreateDirectory(QueueFolder);
            }
            catch (Exception ex)
            {
                Log.writeException("Install failed", Log.methodName(), ex);
            }
        }

        /// <summary>
        /// Removes the machine id and the queue with the events not yet sent.
        /// </summary>
        public static void Uninstall()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(FeedbackKey, true))
                {
                    if (key != null)
                    {
                        key.DeleteValue(MachineIdName, false);
                    }
                }
                if (Directory.Exists(QueueFolder))
                {
                    Directory.Delete(QueueFolder, true);
                }
            }
            catch (Exception ex)
            {
                Log.writeException("Uninstall failed", Log.methodName(), ex);
            }
        }

        /// <summary>
        /// Queues one event for the named consumer as an XML request whose elements are the
        /// event's keys. The request is written whole before it takes its queue name; a refused
        /// one leaves nothing in the queue.
        /// </summary>
        public static void LogEvent(string consumerAssembly, Dictionary<string, string> data)
        {
            try
            {
                lock (queueLock)
                {
                    Directory.CreateDirectory(QueueFolder);
                    string file = Path.Combine(QueueFolder, DateTime.UtcNow.Ticks.ToString("D19") + "-" + Guid.NewGuid().ToString("N") + ".xml");
                    string partFile = Path.ChangeExtension(file, ".part");
                    try
                    {
                        using (XmlWriter writer = XmlWriter.Create(partFile))
                        {
                            writer.WriteStartElement("request");
                            writer.WriteAttributeString("consumer", consumerAssembly);
                            foreach (KeyValuePair<string, string> pair in data)
                            {
                                writer.WriteElementString(pair.Key, pair.Value);
                            }
                            writer.WriteEndElement();
                        }
                        System.IO.File.Move(partFile, file);
                    }
                    finally
                    {
                        System.IO.File.Delete(partFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.writeException("Event not queued", Log.methodName(), ex);
            }
        }

        /// <summary>
        /// Posts the queued events, oldest first, and removes each one the server accepts; the
        /// first failure stops the upload and leaves the rest for the next run. A file that is no
        /// readable request is set aside (renamed *.bad) and the rest are posted.
        /// </summary>
        public static void UploadEvents()
        {
            lock (queueLock)
            {
                if (!Directory.Exists(QueueFolder))
                {
                    return;
                }
                string[] files = Directory.GetFiles(QueueFolder, "*.xml");
                Array.Sort(files, StringComparer.Ordinal);
                string serverUrl = ReadValue(Registry.LocalMachine, ServerUrlName);
                foreach (string file in files)
                {
                    try
                    {
                        XmlDocument request = new XmlDocument();
                        try
                        {
                            request.Load(file);
                        }
                        catch (XmlException ex)
                        {
                            Log.writeException("Unreadable event set aside: " + file, Log.methodName(), ex);
                            System.IO.File.Move(file, Path.ChangeExtension(file, ".bad"));
                            continue;
                        }
                        XmlNode eventUrl = request.DocumentElement.SelectSingleNode("serverUrl");
                        string url = serverUrl ?? (eventUrl != null ? eventUrl.InnerText : SimpleTapFuncs.PRODUCTION_SERVER_URL);
                        using (WebClient client = new WebClient())
                        {
                            client.Headers[HttpRequestHeader.ContentType] = "text/xml";
                            client.UploadString(url, "POST", request.OuterXml);
                        }
                        System.IO.File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        Log.writeException("Upload failed, events kept", Log.methodName(), ex);
                        return;
                    }
                }
            }
        }

        private static string ReadValue(RegistryKey hive, string name)
        {
            using (RegistryKey key = hive.OpenSubKey(FeedbackKey))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }
    }
}
