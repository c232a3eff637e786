/*
 * Wraps one HTTP call to a given address and returns the reply as a string. The one-argument
 * constructor creates the request with default credentials and a SimpleTap user agent. The second
 * constructor also limits the method to GET, POST or DELETE and throws for anything else. The
 * third also encodes the data as UTF-8 form content and writes it to the request stream at once.
 * GetResponse reads the reply to that request for non-GET methods, and for GET it fetches the
 * stored address with a new WebClient instead. Errors there are caught and logged, and the method
 * then returns the reply text it held before, which is empty at first.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.WikipediaNS
{
    class WikipediaWebRequest
    {

        private WebRequest request;
        public String m_Url { get; set; }
        private string responseFromServer = String.Empty;
        private Stream dataStream;
        public String postData = String.Empty;
        private String status;

        public String Status
        {
            get { return status; }
            set { status = value; }
        }

        private byte[] byteArray;

        public WikipediaWebRequest(string url)
        {
            try
            {
                this.request = WebRequest.Create(url);
                this.request.Credentials = CredentialCache.DefaultCredentials;
                if (this.request is HttpWebRequest)
                    ((HttpWebRequest)this.request).UserAgent = "SimpleTap";
                m_Url = url;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        public WikipediaWebRequest(string url, string method)
            : this(url)
        {
            // The comparison is exact and case-sensitive, so "get" or "Post" are rejected.
            if (method.Equals("GET") || method.Equals("POST") || method.Equals("DELETE"))
                this.request.Method = method;
            else throw new Exception("Invalid Method Type");
        }

        public WikipediaWebRequest(string url, string method, string data)
            : this(url, method)
        {
            try
            {
                this.postData = data;
                byteArray = Encoding.UTF8.GetBytes(postData);
                this.request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength is the UTF-8 byte count, which differs from postData.Length for
                // non-ASCII text: "é" is one char but two bytes.
                this.request.ContentLength = byteArray.Length;
                // The body is sent right here in the constructor; GetResponse then reads the reply
                // to this request.
                dataStream = this.request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        public String GetResponse()
        {
            try
            {
                // When the request is null or uses GET, the reply comes from the WebClient path
                // below, using m_Url.
                if (this.request != null && !this.request.Method.Equals("GET"))
                {
                    using (WebResponse response = this.request.GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        responseFromServer = reader.ReadToEnd();
                    }
                    return responseFromServer;
                }
                WebClient wc = new WebClient();
                Uri uri = new Uri(m_Url);
                wc.Credentials = CredentialCache.DefaultCredentials;
                wc.Encoding = Encoding.UTF8;
                wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                wc.Headers.Add("User-agent", "SimpleTap");
                // This is a synchronous download, so it blocks the caller until the reply arrives
                // or fails.
                responseFromServer = wc.DownloadString(uri);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return responseFromServer;
        }
    }
}
