using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The photo add-on's web calls, answered by a listener on 127.0.0.1 that the fixed flickr
    /// addresses are mapped to; it checks each request's signature the way the service does.
    /// </summary>
    public class PhotoTests
    {
        private static readonly string BaseUrl;
        private static Func<Dictionary<string, string>, string> reply;
        private static Dictionary<string, string> lastFields;
        private static byte[] lastPhoto;

        private class ToListener : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateHttp(BaseUrl + uri.PathAndQuery.Substring(1));
            }
        }

        static PhotoTests()
        {
            BaseUrl = TestEnvironment.StartListener(Answer);
            WebRequest.RegisterPrefix("https://api.flickr.com/", new ToListener());
        }

        private static void Answer(HttpListenerContext context)
        {
            var fields = new Dictionary<string, string>();
            foreach (string key in context.Request.QueryString)
                fields[key] = context.Request.QueryString[key];
            if (context.Request.HttpMethod == "POST")
            {
                byte[] body;
                using (var memory = new MemoryStream()) { context.Request.InputStream.CopyTo(memory); body = memory.ToArray(); }
                string text = Encoding.GetEncoding("iso-8859-1").GetString(body);
                string boundary = "--" + context.Request.ContentType.Split('=')[1];
                foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    Match m = Regex.Match(part, "^\r?\nContent-Disposition: form-data; ?name=\"([^\"]+)\"(; filename=\"[^\"]+\")?;?\r?\n(?:Content-Type: [^\r\n]+\r?\n)?\r?\n", RegexOptions.Singleline);
                    if (!m.Success) continue;
                    string value = part.Substring(m.Length).TrimEnd('\n').TrimEnd('\r');
                    if (m.Groups[2].Success) lastPhoto = Encoding.GetEncoding("iso-8859-1").GetBytes(value);
                    else fields[m.Groups[1].Value] = value;
                }
            }
            lastFields = fields;
            bool signed = !fields.ContainsKey("api_sig") || fields["api_sig"] == Sign(fields);
            byte[] answer = Encoding.UTF8.GetBytes(signed ? reply(fields) : "<rsp stat=\"fail\"><err code=\"96\" msg=\"Invalid signature\"/></rsp>");
            context.Response.OutputStream.Write(answer, 0, answer.Length);
        }

        private static string Sign(Dictionary<string, string> fields)
        {
            string joined = FlickrVariables.ApiSecret + string.Concat(fields.Where(f => f.Key != "api_sig").OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + f.Value));
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(joined)).Select(b => b.ToString("x2")));
        }

        private const string Auth = "<rsp stat=\"ok\"><auth><token>{0}</token><perms>write</perms><user nsid=\"12@N01\" username=\"ann\" fullname=\"Ann Lee\"/></auth></rsp>";

        [Fact]
        public void GetAuthTokenTradesTheSignedFrobForTokenAndUser()
        {
            FlickrVariables.FrobToken = "frob-1";
            reply = f => f["method"] == "flickr.auth.getToken" && f["frob"] == "frob-1" ? string.Format(Auth, "tok-1") : "<rsp stat=\"fail\"/>";
            new FlickrAPI().GetAuthToken();
            Assert.Equal("tok-1", FlickrVariables.Token);
            Assert.Equal("write", FlickrVariables.Permissions);
            Assert.Equal("12@N01", FlickrVariables.Nsid);
            Assert.Equal("ann", FlickrVariables.Username);
            Assert.Equal("Ann Lee", FlickrVariables.Fullname);
        }

        [Fact]
        public void CheckAuthTokenSendsTheTokenItIsGiven()
        {
            FlickrVariables.Token = "stored";
            reply = f => string.Format(Auth, f["auth_token"]);
            new FlickrAPI().CheckAuthToken("given");
            Assert.Equal("given", lastFields["auth_token"]);
            Assert.Equal("given", FlickrVariables.Token);
        }

        [Fact]
        public void GetPhotoSizesAndInfoReadTheSignedReplies()
        {
            FlickrVariables.Token = "tok-1";
            reply = f => f["method"] == "flickr.photos.getSizes"
                ? "<rsp stat=\"ok\"><sizes><size label=\"Square\" width=\"75\" height=\"75\" source=\"s.jpg\" url=\"u1\" media=\"photo\"/><size label=\"Medium 640\" width=\"640\" height=\"480\" source=\"m.jpg\" url=\"u2\" media=\"photo\"/></sizes></rsp>"
                : "<rsp stat=\"ok\"><photo id=\"" + f["photo_id"] + "\"><description>Bay at dusk</description><tags><tag>sea</tag><tag>sunset</tag></tags></photo></rsp>";

            List<Sizes> sizes = new FlickrAPI().GetPhotoSizes("77");
            Assert.Equal("77", lastFields["photo_id"]);
            Assert.Equal(new[] { "Square", "Medium 640" }, sizes.Select(s => s.Label));
            Assert.Equal(640, sizes[1].Width);
            Assert.Equal(480, sizes[1].Height);
            Assert.Equal("m.jpg", sizes[1].Source);

            PhotoInfo info = new FlickrAPI().GetPhotoInfo("77").Single();
            Assert.Equal("Bay at dusk", info.Description);
            Assert.Equal("sea,sunset", info.Tags);
        }

        [Fact]
        public void FailedReplyGivesNoPhotoInfo()
        {
            reply = f => "<rsp stat=\"fail\"><err code=\"1\" msg=\"Photo not found\"/></rsp>";
            Assert.Null(new FlickrAPI().GetPhotoInfo("404"));
        }

        [Fact]
        public void UploadPhotoSendsASignedMultipartFormWithThePhoto()
        {
            FlickrVariables.Token = "tok-1";
            string image = Path.Combine(TestEnvironment.NewFolder(), "beach.jpg");
            byte[] bytes = Enumerable.Range(0, 600).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(image, bytes);
            lastPhoto = null;
            Uploader.UploadResult = string.Empty;
            reply = f => "<rsp stat=\"ok\"><photoid>9</photoid></rsp>";

            Assert.True(new Uploader().UploadPhoto(image, "Beach", "Low tide", "sea", Uploader.IsPublic.No, Uploader.IsFriend.Undefined, Uploader.IsFamily.Yes));
            for (int wait = 0; wait < 100 && Uploader.UploadResult == string.Empty; wait++) Thread.Sleep(100);

            Assert.Equal(Sign(lastFields), lastFields["api_sig"]);
            Assert.Equal("0", lastFields["is_public"]);
            Assert.Equal("1", lastFields["is_family"]);
            Assert.False(lastFields.ContainsKey("is_friend"));
            Assert.Equal("Beach", lastFields["title"]);
            Assert.Equal(bytes, lastPhoto);
        }

        [Fact]
        public void MyPictureExplorerListsTheImagesOfAFolder()
        {
            string folder = TestEnvironment.NewFolder();
            foreach (string name in new[] { "a.jpg", "B.PNG", "c.tif", "notes.txt", "noext" })
                File.WriteAllText(Path.Combine(folder, name), "x");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "d.jpg"), "x");

            var explorer = new MyPictureExplorer(folder);
            Assert.Equal(new[] { "B", "a", "c" }, explorer.Files.Select(f => f.FileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal(Path.Combine(folder, "a.jpg"), explorer.Files.Single(f => f.FileName == "a").FilePath);

            var unlisted = new MyPictureExplorer(Path.Combine(folder, "missing"));
            Assert.Equal(3, unlisted.GetListOfFiles(folder).Count);
        }
    }
}
