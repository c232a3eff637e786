/*
 * Uploads one local image to the Flickr upload service as a signed multipart POST and reports the
 * outcome through the static UploadResult. UploadPhoto turns the privacy options into "0"/"1"
 * text, hashes the signature string with objApi, builds the whole body in memory, stores it in
 * contents and starts the request asynchronously. GetReqCallback writes contents to the request
 * stream and starts the response; GetRespCallback reads the reply, checks its stat attribute
 * through XmlStatus and replaces UploadResult with a looked-up message. A true return from
 * UploadPhoto means only that sending began.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;

namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    public class Uploader
    {
        #region Public Enumerations

        /// <summary>
        /// Undefined leaves the field out of the form and out of the signature.
        /// </summary>
        public enum IsPublic   { Undefined = 2, No = 0, Yes = 1 };
        public enum IsFriend  { Undefined = 2, No = 0, Yes = 1 };
        public enum IsFamily  { Undefined = 2, No = 0, Yes = 1 };

        #endregion

        #region Private Members

        /// <summary>
        /// Used for the signature hash and for the message lookups that fill UploadResult.
        /// </summary>
        FlickrAPI objApi = new FlickrAPI();

        /// <summary>
        /// Static, so every Uploader shares one result and two uploads in flight overwrite each
        /// other. It keeps its previous value after UploadPhoto returns, until one of the
        /// asynchronous callbacks sets it.
        /// </summary>
        public static string UploadResult { 
            set { m_UploadResult = value; } 
            get { return m_UploadResult; } 
        }
        static string m_UploadResult=string.Empty; 

        /// <summary>
        /// These defaults never reach a request, because every UploadPhoto call assigns all three
        /// before they are used.
        /// </summary>
        string is_Public = "1";
        string is_Family = "1";
        string is_Friend = "1";

        /// <summary>
        /// The finished request body, written by UploadPhoto and read later by GetReqCallback. A
        /// second UploadPhoto call on the same instance before the first callback runs replaces it.
        /// </summary>
        private byte[] contents;
        #endregion

        /********************************************************************************************
         * Method Name:XmlStatus
         * Return:      Bool
         * Arguments:   xmlDoc:Used to retrieve the response after uploading image.
         * Usage:       To retrieve the status whether the photo is uploaded successfully or not.
         * ******************************************************************************************/
        public bool XmlStatus(XmlDocument xmlDoc)
        {
            try
            {
                // With no rsp element, status stays empty and the result is false. A missing stat
                // attribute throws NullReferenceException, which the last catch turns into false.
                // Only the exact text "ok" counts as success, so "fail" returns false.
                XmlNodeList rspNodes = xmlDoc.SelectNodes("/rsp");
                string status = string.Empty;
                foreach (XmlNode rspNode in rspNodes)
                {
                    status = rspNode.Attributes["stat"].Value.ToString();
                }
                if (status == "ok")
                    return true;
                else
                    return false;
            }
            catch (XmlException ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "XmlStatus", ex);
                return false;
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "XmlStatus", ex);
                return false;
            }
        }


        /********************************************************************************************
         * Method Name:UploadPhoto
         * Return:      Bool
         * Arguments:   imagePath, title, description, tags and the privacy settings of the photo.
         * Usage:       To build the signed upload request and start sending the photo.   
         * ******************************************************************************************/
        public bool UploadPhoto(string imagePath, string title = "",
            string description = "", string tags = "", IsPublic isPublic = IsPublic.Yes,
            IsFriend isFriend = IsFriend.No, IsFamily isFamily = IsFamily.No)
        {
            try
            {
                // Turns "C:\Pics\a.jpg" into "C:/Pics/a.jpg", and that form is used both to read
                // the file and as the uploaded filename; a null imagePath throws here and returns
                // false.
                string fileName = imagePath.ToString().Replace('\\', '/');
                // Undefined falls to the else branch and sets "0", but the signature and the form
                // both leave the field out in that case, so that value is never sent.
                if (isPublic == IsPublic.Yes)
                {
                    is_Public = "1";
                }
                else
                {
                    is_Public = "0";
                }
                if (isFriend == IsFriend.Yes)
                {
                    is_Friend = "1";
                }
                else
                {
                    is_Friend = "0";
                }
                if (isFamily == IsFamily.Yes)
                {
                    is_Family = "1";
                }
                else
                {
                    is_Family = "0";
                }
                // The signed parameters are joined as secret then name+value pairs in alphabetical
                // order (api_key, auth_token, content_type, description, is_family, is_friend,
                // is_public, tags, title), each privacy flag only when it is sent; renaming, adding
                // or reordering a field means changing this string to match, or the signature is
                // rejected.
                string ApiSigParameters = FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "auth_token" + FlickrVariables.Token + "content_type1description" + description
                    + (isFamily != IsFamily.Undefined ? "is_family" + is_Family : "")
                    + (isFriend != IsFriend.Undefined ? "is_friend" + is_Friend : "")
                    + (isPublic != IsPublic.Undefined ? "is_public" + is_Public : "") + "tags" + tags + "title" + title;
                // With the default flags (public Yes, friend No, family No), title "T" and empty
                // description and tags, the hashed text is the secret, "api_key", the key,
                // "auth_token", the token, then
                // "content_type1descriptionis_family0is_friend0is_public1tagstitleT".
                string api_sig = objApi.GetMD5Hash(ApiSigParameters);

                // A fresh GUID per upload serves as the boundary. Each part opens with "--" plus
                // the boundary, and the body ends with "--" plus the boundary plus "--".
                var boundry = Guid.NewGuid().ToString(); 
                var newLine = "--" + boundry;
                var endBoundary = "--" + boundry + "--";

                var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api.flickr.com/services/upload/");
                httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundry; 

                var postData = new StringBuilder(); 

                // Each field is written the same way: separator, Content-Disposition header, blank
                // line, then value.
                postData.AppendLine(newLine);
                postData.AppendLine("Content-Disposition: form-data;name=\"api_key\";");
                postData.AppendLine();
                postData.AppendLine(FlickrVariables.ApiKey);
                postData.AppendLine(newLine);
                postData.AppendLine("Content-Disposition: form-data;name=\"auth_token\";");
                postData.AppendLine();
                postData.AppendLine(FlickrVariables.Token);
                postData.AppendLine(newLine);
                postData.AppendLine("Content-Disposition: form-data;name=\"api_sig\";");
                postData.AppendLine();
                postData.AppendLine(api_sig);
                postData.AppendLine(newLine);
                postData.AppendLine("Content-Disposition: form-data;name=\"title\";");
                postData.AppendLine();
                postData.AppendLine(title);
                postData.AppendLine(newLine);
                postData.AppendLine("Content-Disposition: form-data;name=\"description\";");
                postData.AppendLine();
                postData.AppendLine(description);
                postData.AppendLine(newLine);
                postData.AppendLine("Content-Disposition: form-data;name=\"content_type\";");
                postData.AppendLine();
                postData.AppendLine("1");
                postData.AppendLine(newLine);
                postData.AppendLine("Content-Disposition: form-data; name=\"tags\";");
                postData.AppendLine();
                postData.AppendLine(tags);
                // This separator already opens the next part, so each optional block and the photo
                // part start right after a separator.
                postData.AppendLine(newLine);

                // In the form the flags follow the order public, family, friend; the signature
                // string keeps its own fixed order either way.
                if (isPublic != IsPublic.Undefined)
                {
                    postData.AppendLine("Content-Disposition: form-data; name=\"is_public\";");
                    postData.AppendLine();

                    if (isPublic == IsPublic.Yes)
                    {
                        postData.AppendLine("1");
                    }
                    else
                    {
                        postData.AppendLine("0");
                    }

                    postData.AppendLine(newLine);
                }
                if (isFamily != IsFamily.Undefined)
                {
                    postData.AppendLine("Content-Disposition: form-data; name=\"is_family\";");
                    postData.AppendLine();

                    if (isFamily == IsFamily.Yes)
                    {
                        postData.AppendLine("1");
                    }
                    else
                    {
                        postData.AppendLine("0");
                    }

                    postData.AppendLine(newLine);
                }
                if (isFriend != IsFriend.Undefined)
                {
                    postData.AppendLine("Content-Disposition: form-data; name=\"is_friend\";");
                    postData.AppendLine();

                    if (isFriend == IsFriend.Yes)
                    {
                        postData.AppendLine("1");
                    }
                    else
                    {
                        postData.AppendLine("0");
                    }

                    postData.AppendLine(newLine);
                }

                var wc = new WebClient();
                // Reads the entire image into memory before anything is sent.
                var pdata = wc.DownloadData(fileName);
                postData.AppendLine("Content-Disposition: form-data; name=\"photo\"; filename=\"" + fileName + "\"");
                // The part is labelled image/jpeg for every file, whatever its extension.
                postData.AppendLine("Content-Type: image/jpeg");
                postData.AppendLine();
                // ISO-8859-1 maps each byte 0 to 255 to exactly one character and back, so
                // encoding the body again below reproduces the file bytes; byte 0xFF becomes 'ÿ'
                // and then 0xFF again. Text fields go through the same encoding, so characters
                // outside Latin-1 are replaced.
                postData.AppendLine(Encoding.GetEncoding("iso-8859-1").GetString(pdata, 0, pdata.Length));
                postData.AppendLine(newLine);
                postData.AppendLine(endBoundary);

                contents = Encoding.GetEncoding("iso-8859-1").GetBytes(postData.ToString());

                httpWebRequest.Method = "POST";
                // Returns at once, and GetReqCallback runs later with the request in AsyncState.
                httpWebRequest.BeginGetRequestStream(new AsyncCallback(GetReqCallback), httpWebRequest);
                
                return true;
            }
            catch (WebException WebExp)
            {
                // Only failures while building or starting the request land here; errors during
                // sending are reported through UploadResult instead.
                Evritra.TELREVEX.Core.Logging.CLog.writeException(WebExp.Message, "UploadPhoto", WebExp);
                return false;
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "UploadPhoto", ex);
                return false;
            }
        }

        /********************************************************************************************
         * Method Name:GetReqCallback
         * Arguments:   Parameters got while uploading the image.
         * Usage:       Request to upload image.
         * ******************************************************************************************/
        private void GetReqCallback(IAsyncResult asyncResult)
        {
            try
            {
                var httpWebRequest = (HttpWebRequest)asyncResult.AsyncState;
                if (httpWebRequest != null)
                {
                    // The whole body is written in one call and the stream is closed before asking
                    // for the response, because the request is not complete until the stream is
                    // closed.
                    var requestStream = httpWebRequest.EndGetRequestStream(asyncResult);
                    if (requestStream != null)
                    {
                        requestStream.Write(contents, 0, contents.Length);
                        requestStream.Close();
                        httpWebRequest.BeginGetResponse(new AsyncCallback(GetRespCallback), httpWebRequest);
                    }
                }
            }
            catch (System.Net.WebException WebExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(WebExp.Message, "GetReqCallback", WebExp);
                // Neither callback returns a value, so these messages in UploadResult are the
                // caller's only failure signal after UploadPhoto returned true.
                UploadResult = objApi.RetrieveCultureInfo("NetConnectionMsg");
            }
            catch (System.ArgumentNullException ArgExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ArgExp.Message, "GetReqCallback", ArgExp);
                UploadResult = objApi.RetrieveCultureInfo("UploadFailure");
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "GetReqCallback", ex);
                UploadResult = objApi.RetrieveCultureInfo("UploadFailure");
            }
        }

        /********************************************************************************************
         * Method Name:GetRespCallback
         * Arguments:   Response after uploading image.
         * Usage:       To get the status whether the image was uploaded or not.
         * ******************************************************************************************/
        private void GetRespCallback(IAsyncResult asyncResult)
        {
            try
            {
                var httpWebRequest = (HttpWebRequest)asyncResult.AsyncState;
                if (httpWebRequest != null)
                {
                    // EndGetResponse throws WebException both for failed connections and for HTTP
                    // error statuses, so both end up as the connection message.
                    var webResponse = (HttpWebResponse)httpWebRequest.EndGetResponse(asyncResult);
                    if (webResponse != null)
                    {
                        using (var streamReader = new StreamReader(webResponse.GetResponseStream()))
                        {
                            // The raw reply text is stored first and replaced by a message shortly
                            // after, so a reader polling UploadResult in between can see the XML
                            // itself.
                            UploadResult = streamReader.ReadToEnd();
                        }
                        string result = UploadResult;
                        {
                            var doc = new XmlDocument();
                            // A reply that is not XML makes LoadXml throw here, outside XmlStatus,
                            // so it reaches the last catch and becomes the failure message.
                            doc.LoadXml(result);
                            {
                                bool status = XmlStatus(doc);
                                if (status)
                                {
                                    UploadResult = objApi.RetrieveCultureInfo("UploadSuccess");
                                }
                                else
                                {
                                    UploadResult = objApi.RetrieveCultureInfo("UploadFailure");
                                }
                            }
                        }
                    }
                }

            }
            catch (System.Net.WebException WebExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(WebExp.Message, "GetRespCallback", WebExp);
                UploadResult = objApi.RetrieveCultureInfo("NetConnectionMsg");
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "GetRespCallback", ex);
                UploadResult = objApi.RetrieveCultureInfo("UploadFailure");
            }
        }
    }
}
