/*
 * Calls the Flickr REST API over HTTP GET and parses its XML replies, using settings and session
 * values kept in the static FlickrVariables. Each API call follows the same path: build the query
 * from FlickrVariables.FlickrAPIURL and the key, hash a signature string with GetMD5Hash, fetch
 * the body with MakeWebRequest, then load it into an XmlDocument with the resolver disabled.
 * GetAuthToken needs FrobToken set first. It then fills Token, Permissions, Nsid, Username and
 * Fullname, and GetPhotoSizes and GetPhotoInfo read Token to sign their own calls. Errors inside
 * the try blocks are logged through CLog and become null or empty results or leave state
 * unchanged, and a failed request also updates NetStatus through a DNS probe.
 */
namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Evritra.TELREVEX.Core.Logging;

    /// <summary>
    /// Wraps the calls to the flickr REST API.
    /// </summary>
    internal class FlickrAPI
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlickrAPI" /> class.
        /// </summary>
        public FlickrAPI() 
        {
        }

        /// <summary>
        /// Gets the M D5 hash.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Returns formatted get M D5 hash.</returns>
        public string GetMD5Hash(string input)
        {
            // Null is the result whenever hashing fails, so a caller that concatenates it into a
            // URL gets an empty api_sig value.
            string returnResult = null;

            try
            {
                MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
                byte[] md5Bytes;
                // The text is encoded as UTF-8 before hashing, so non-ASCII parameter values are
                // hashed by their UTF-8 bytes.
                md5Bytes = Encoding.UTF8.GetBytes(input);
                md5Bytes = md5Provider.ComputeHash(md5Bytes);

                StringBuilder md5Builder = new StringBuilder();

                if (md5Bytes.Length > 0)
                {
                    foreach (byte singleByte in md5Bytes)
                    {
                        // The "x2" format writes each byte as two lowercase hex digits with zero
                        // padding, so byte 10 becomes "0a" and the 16-byte MD5 digest becomes a
                        // 32-character string.
                        md5Builder.Append(singleByte.ToString("x2").ToLower());
                    }

                    returnResult = md5Builder.ToString();
                }

                md5Provider.Dispose();
            }
            catch (ArgumentNullException ex)
            {
                // A null input raises ArgumentNullException here; like the other handlers, it only
                // logs and leaves the result null.
                CLog.writeException(ex.Message, "GetMD5Hash", ex, 0L, null, null);
            }
            catch (EncoderFallbackException en)
            {
                CLog.writeException(en.Message, "GetMD5Hash", en, 0L, null, null);
            }
            catch (InvalidOperationException iop)
            {
                CLog.writeException(iop.Message, "GetMD5Hash", iop, 0L, null, null);
            }
            catch (ArgumentOutOfRangeException aor)
            {
                CLog.writeException(aor.Message, "GetMD5Hash", aor, 0L, null, null);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "GetMD5Hash", e, 0L, null, null);
            }

            return returnResult;
        }

        /// <summary>
        /// Make a request to a webserver
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Returns a string</returns>
        public string MakeWebRequest(string url)
        {
            // Create runs outside the try block, so an exception from an unusable URL reaches the
            // caller instead of being logged.
            HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
            string strResponse = string.Empty;

            try
            {
                // NetStatus is reset to true at the start of every request, so it describes only
                // the most recent call.
                FlickrVariables.NetStatus = true;
                if (webRequest != null)
                {
                    HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse;

                    if (response != null)
                    {
                        StreamReader stream = new StreamReader(response.GetResponseStream());

                        if (stream != null)
                        {
                            strResponse = stream.ReadToEnd();
                            stream.Dispose();
                            return strResponse;
                        }

                        return null;
                    }

                    return null;
                }

                return null;
            }
            catch (WebException ex)
            {
                CLog.writeException(ex.Message, "MakeWebRequest", ex, 0L, null, null);
                // After a web error, a DNS probe separates lost connectivity from a server-side
                // failure. Only lost connectivity clears NetStatus, so an HTTP error from a
                // reachable server leaves it true.
                if (!CheckConnection())
                {
                    FlickrVariables.NetStatus = false;
                }

                // The exception text is returned in place of a response body, so callers receive
                // it as if it were the server's reply.
                return ex.Message;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "MakeWebRequest", ex, 0L, null, null);

                return ex.Message;
            }
        }

        /// <summary>
        /// Get Photo Sizes
        /// </summary>
        /// <param name="photoID">photo ID</param>
        /// <returns>Returns flickr photo sizes collection  </returns>
        public List<Sizes> GetPhotoSizes(string photoID)
        {
            try
            {
                string url = FlickrVariables.FlickrAPIURL;
                // The signature string is the secret followed by each parameter name and value
                // pasted together without separators, with names in alphabetical order (api_key,
                // auth_token, method, photo_id). For photo "123" the string ends
                // "...methodflickr.photos.getSizesphoto_id123".
                string md5Sig = FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "auth_token" + FlickrVariables.Token + "methodflickr.photos.getSizesphoto_id" + photoID;
                // FlickrAPIURL ends in "?api_key=", so appending ApiKey completes the first query
                // parameter before the rest are added with '&'.
                url += FlickrVariables.ApiKey + "&method=flickr.photos.getSizes&photo_id=" + photoID + "&auth_token=" + FlickrVariables.Token + "&api_sig=" + this.GetMD5Hash(md5Sig);

                string response = this.MakeWebRequest(url);

                XmlDocument xdoc = new XmlDocument();
                // A null resolver stops the document from fetching external resources such as DTDs
                // while the response loads.
                xdoc.XmlResolver = null;
                xdoc.LoadXml(response);

                // Each size element under rsp/sizes becomes one Sizes entry in document order; a
                // reply with no such elements yields an empty list.
                XmlNodeList nodeList = xdoc.SelectNodes("/rsp/sizes/size");

                List<Sizes> sizeslist = new List<Sizes>();

                foreach (XmlNode node in nodeList)
                {
                    Sizes sizeclass = new Sizes();

                    sizeclass.Label = node.Attributes["label"].Value.ToString();
                    // A missing attribute throws NullReferenceException and a non-numeric width
                    // throws FormatException. Either way the general handler returns null, so no
                    // partial list is returned.
                    sizeclass.Width = Convert.ToInt32(node.Attributes["width"].Value);
                    sizeclass.Height = Convert.ToInt32(node.Attributes["height"].Value);
                    sizeclass.Source = node.Attributes["source"].Value.ToString();
                    sizeclass.URL = node.Attributes["url"].Value.ToString();
                    sizeclass.Media = node.Attributes["media"].Value.ToString();

                    sizeslist.Add(sizeclass);
                }

                return sizeslist;
            }
            catch (XmlException xe)
            {
                CLog.writeException(xe.Message, "GetPhotoSizes", xe, 0L, null, null);

                return null;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "GetPhotoSizes", ex, 0L, null, null);

                return null;
            }
        }

        /// <summary>
        /// Get flickr authentication token
        /// </summary>
        public void GetAuthToken()
        {
            try
            {
                string url = FlickrVariables.FlickrAPIURL;
                // This uses the same signing scheme with the parameters api_key, frob and method,
                // so FrobToken must already hold a frob when this runs.
                string method = FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "frob" + FlickrVariables.FrobToken + "methodflickr.auth.getToken";
                url += FlickrVariables.ApiKey + "&frob=" + FlickrVariables.FrobToken + "&method=flickr.auth.getToken&api_sig=" + this.GetMD5Hash(method);

                string webresponse = this.MakeWebRequest(url);

                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(webresponse);
                XmlNodeList nodeList = xdoc.SelectNodes("/rsp/auth");

                // Session fields are written only when the reply contains an auth element, so an
                // error reply leaves the stored session as it was. A missing child element throws
                // midway and leaves the fields assigned before it updated.
                foreach (XmlNode node in nodeList)
                {
                    FlickrVariables.Token = node.SelectNodes("token")[0].InnerText;
                    FlickrVariables.Permissions = node.SelectNodes("perms")[0].InnerText;
                    FlickrVariables.Nsid = node.SelectNodes("user")[0].Attributes["nsid"].Value.ToString();
                    FlickrVariables.Username = node.SelectNodes("user")[0].Attributes["username"].Value.ToString();
                    FlickrVariables.Fullname = node.SelectNodes("user")[0].Attributes["fullname"].Value.ToString();
                }
            }
            catch (XmlException xe)
            {
                CLog.writeException(xe.Message, "GetAuthToken", xe, 0L, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "GetAuthToken", ex, 0L, null, null);
            }
        }

        /// <summary>
        /// Checks flickr authentication token
        /// </summary>
        /// <param name="token">authentication token</param>
        public void CheckAuthToken(string token)
        {
            try
            {
                string url = FlickrVariables.FlickrAPIURL;
                // The signature and query use the caller's token rather than the stored Token. On
                // success, the stored session fields are overwritten with the values from the
                // server's reply.
                string method = FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "auth_token" + token + "methodflickr.auth.checkToken";
                url += FlickrVariables.ApiKey + "&auth_token=" + token + "&method=flickr.auth.checkToken&api_sig=" + this.GetMD5Hash(method);

                string webresponse = this.MakeWebRequest(url);

                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(webresponse);
                XmlNodeList nodeList = xdoc.SelectNodes("/rsp/auth");

                foreach (XmlNode node in nodeList)
                {
                    FlickrVariables.Token = node.SelectNodes("token")[0].InnerText;
                    FlickrVariables.Permissions = node.SelectNodes("perms")[0].InnerText;
                    FlickrVariables.Nsid = node.SelectNodes("user")[0].Attributes["nsid"].Value.ToString();
                    FlickrVariables.Username = node.SelectNodes("user")[0].Attributes["username"].Value.ToString();
                    FlickrVariables.Fullname = node.SelectNodes("user")[0].Attributes["fullname"].Value.ToString();
                }
            }
            catch (XmlException xe)
            {
                CLog.writeException(xe.Message, "CheckAuthToken", xe, 0L, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "CheckAuthToken", ex, 0L, null, null);
            }
        }

        /// <summary>
        /// Gets photo info
        /// </summary>
        /// <param name="photoID">photo ID</param>
        /// <returns>Returns list of photo in a collection</returns>
        public List<PhotoInfo> GetPhotoInfo(string photoID)
        {
            try
            {
                string url = FlickrVariables.FlickrAPIURL;
                string md5Sig = FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "auth_token" + FlickrVariables.Token + "methodflickr.photos.getInfophoto_id" + photoID;
                url += FlickrVariables.ApiKey + "&method=flickr.photos.getInfo&photo_id=" + photoID + "&auth_token=" + FlickrVariables.Token + "&api_sig=" + this.GetMD5Hash(md5Sig);
                string response = this.MakeWebRequest(url);

                // The reply is parsed twice: XElement for the description lookup and XmlDocument
                // for the tag XPath query.
                XElement xelement = XElement.Parse(response);
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(response);
                XmlNodeList tagList = xdoc.SelectNodes("/rsp/photo/tags");
                List<PhotoInfo> photoInfoList = new List<PhotoInfo>();
                string tags = string.Empty;
                // The tag string is built only when the first tags element has child nodes;
                // otherwise Tags ends up empty.
                if (tagList != null && tagList[0].ChildNodes.Count > 0)
                {
                    foreach (XmlNode node in tagList)
                    {
                        for (int i = 0; i < tagList[0].ChildNodes.Count; i++)
                        {
                            // Each tag's text is followed by a comma, so tags "cat" and "sky"
                            // produce "cat,sky,", which is trimmed below.
                            tags += node.ChildNodes[i].InnerText + ",";
                        }
                    }
                }

                // The root of xelement is rsp, so this reads rsp/photo/description. A missing
                // element throws NullReferenceException and the method returns null.
                string photodescription = xelement.Element("photo").Element("description").Value;
                PhotoInfo photoInfo = new PhotoInfo();
                if (tags != string.Empty)
                {
                    // This drops the final comma, so "cat,sky," becomes "cat,sky".
                    photoInfo.Tags = tags.ToString().Substring(0, tags.Length - 1);
                }
                else
                {
                    photoInfo.Tags = tags;
                }

                photoInfo.Description = photodescription;
                // On success the list holds exactly one PhotoInfo.
                photoInfoList.Add(photoInfo);

                return photoInfoList;
            }
            catch (XmlException xe)
            {
                CLog.writeException(xe.Message, "GetPhotoInfo", xe, 0L, null, null);

                return null;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "GetPhotoInfo", ex, 0L, null, null);

                return null;
            }
        }

        /// <summary>
        /// Check Connection
        /// </summary>
        /// <returns>Return boolean value</returns>
        public static bool CheckConnection()
        {
            // Resolving a public host name counts as being online; any exception, including a
            // lookup failure, reports false.
            bool internetStatus = false;
            try
            {
                // GetHostEntry returns the DNS information about the specified DNS host.
                Dns.GetHostEntry("www.google.com");
                internetStatus = true;
            }
            catch (Exception)
            {
                internetStatus = false;
            }

            return internetStatus;
        }

        /// <summary>
        /// Retrieve Culture Specific Info
        /// </summary>
        /// <param name="nodeName">Node name</param>
        /// <returns>Return culture info value</returns>
        public string RetrieveCultureInfo(string nodeName)
        {
            string internetStatus = string.Empty;
            try
            {
                // Returns an empty string when the collection is empty, the key is absent, or the
                // lookup throws.
                if (Flickr.TileInfoCollection.Count > 0 && Flickr.TileInfoCollection.ContainsKey(nodeName))
                {
                    internetStatus = Flickr.TileInfoCollection[nodeName].ToString();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unable to retrieve Culture Info", "Flickr", ex, 0L, null, null);
            }

            return internetStatus;
        }
    }
}
