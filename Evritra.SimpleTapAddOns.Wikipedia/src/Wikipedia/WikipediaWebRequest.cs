using Evritra.TELREVEX.Core.Logging;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Evritra.SimpleTapAddOns.Wikipedia
{

    /** Wikipedia WebRequest
      * This class is used to make REST calls to the Wikipedia
      * servers.
      */
    class WikipediaWebRequest
    {
        /// <summary>
        /// Created by the constructors. It stays null when the URL cannot be parsed, because that
        /// error is only logged.
        /// </summary>
        WebRequest request;
        private Stream dataStream;
        private String status;

        public String Status
        {
            get { return status; }
            set { status = value; }
        }

        private byte[] byteArray;
        public string postData = String.Empty;
        private string responseFromServer = String.Empty;


        /**
         * The Constructor with a single argument creates a WebRequest object with
         * the URL passed.
         * @param url The Wikipedia URI.
         * @note The REST verb is defaulted to GET and no request body is created.
         */
        public WikipediaWebRequest(string url)
        {
            // Failure is logged, not thrown, which leaves request null and m_Url unset.
            try
            {
                request = WebRequest.Create(url);
                request.Credentials = System.Net.CredentialCache.DefaultCredentials;
                if (request is HttpWebRequest)
                    ((HttpWebRequest)request).UserAgent = "SimpleTap";
                m_Url = url;
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "WikipediaWebRequest Single Argument Constructor", e);
            }
        }

        /**
         * The Constructor with a two arguments creates a WebRequest object 
         * with the mentoned url and REST verb type.
         * @param url The Wikipedia URI.
         * @param method The request REST verb.
         * @note The REST verb can be one of GET, POST and DELETE. This constructor
         * creates a WebRequest object with the mentoned url and REST verb. No request body
         * is created.
         */
        public WikipediaWebRequest(string url, string method)
            : this(url)
        {
            // The comparison is exact and case-sensitive, so "get" is rejected. This error throws,
            // unlike URL errors, which are only logged.
            if (method.Equals(Constants.getString) || method.Equals(Constants.postString) || method.Equals(Constants.deleteString))
                request.Method = method;
            else
                throw new Exception(Constants.exceptionString);   // Invalid Method Type
        }

        /**
         * The Constructor with a three arguments creates a WebRequest object 
         * with the mentoned url, request body and REST verb type.
         * @param url The Wikipedia URI.
         * @param method The request REST verb.
         * @param data The request body.
         * @note The REST verb can be one of GET, POST and DELETE. This constructor
         * creates a WebRequest object with the mentoned url and REST verb and writes
         * the data as the request body.
         */
        public WikipediaWebRequest(string url, string method, string data)
            : this(url, method)
        {
            try
            {
                postData = data;
                // ContentLength counts UTF-8 bytes, not characters: "é" is one character but two
                // bytes.
                byteArray = Encoding.UTF8.GetBytes(postData);
                request.ContentType = Constants.contentTypeString;
                request.ContentLength = byteArray.Length;

                // Get the request stream and write the request data to it.
                dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                // The body is sent during construction, and closing the stream finishes the write.
                dataStream.Close();
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "WikipediaWebRequest Three Arguments Constructor", e);
            }
        }

        public string m_Url
        {
            get;
            set;
        }

        /**
         *  This method returns the response from the Wikipedia Server
         */
        public string GetResponse()
        {
            // Reads the reply to the request built by the constructor, with its configured method,
            // blocking the calling thread until the reply or an error arrives.
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    responseFromServer = reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                // On failure the last stored reply is returned, which is empty until a call
                // succeeds.
                CLog.writeException(e.Message, "GetResponse Method", e);
            }
            return responseFromServer;
        }
    } // end class
}
