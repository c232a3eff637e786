using System;
using System.Collections;
using System.Net;
using System.Text;
using Evritra.SimpleTapAddOns.WikipediaNS;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The Wikipedia add-on's suggestion replies and its web request, answered by a listener on
    /// 127.0.0.1.
    /// </summary>
    public class WikipediaTests
    {
        private static readonly string BaseUrl;
        private static volatile int status = 200;
        private static string lastUserAgent;
        private static string lastMethod;

        static WikipediaTests()
        {
            BaseUrl = TestEnvironment.StartListener(context =>
            {
                lastUserAgent = context.Request.Headers["User-agent"];
                lastMethod = context.Request.HttpMethod;
                context.Response.StatusCode = status;
                byte[] body = Encoding.UTF8.GetBytes("[\"" + context.Request.QueryString["search"] + "\",[\"Zürich\"]]");
                context.Response.OutputStream.Write(body, 0, body.Length);
            });
        }

        [Fact]
        public void SuggestionReplyDecodesToNestedArrayListsWithUnescapedStringsAndNumbers()
        {
            var reply = (ArrayList)JSON.JsonDecode(" [\"zur\", [\"Zurich\", \"Say \\\"hi\\\"\\tA\\u00e9\\/\", \"\"], [-2.5e2, 7, true, null], {\"n\": []}] ");

            Assert.Equal("zur", reply[0]);
            Assert.Equal(new ArrayList { "Zurich", "Say \"hi\"\tAé/", "" }, (ArrayList)reply[1]);
            Assert.Equal(new ArrayList { -250.0, 7.0, true, null }, (ArrayList)reply[2]);
            Assert.IsType<ArrayList>(((Hashtable)reply[3])["n"]);
        }

        [Fact]
        public void BadJsonGivesNull()
        {
            Assert.Null(JSON.JsonDecode("[\"zur\", [\"Zuri"));
            Assert.Null(JSON.JsonDecode("[\"a\" \"b\"]"));
            Assert.Null(JSON.JsonDecode("[\"a\\q\"]"));
            Assert.Null(JSON.JsonDecode("[1] trailing"));
            Assert.Null(JSON.JsonDecode("<html>offline</html>"));
        }

        [Fact]
        public void GetResponseFetchesTheReplyAndKeepsTheLastGoodOneWhenTheServerFails()
        {
            var request = new WikipediaWebRequest(BaseUrl + "w/api.php?search=zur", "GET");
            try
            {
                Assert.Equal("[\"zur\",[\"Zürich\"]]", request.GetResponse());
                Assert.Equal("SimpleTap", lastUserAgent);
                Assert.Equal("GET", lastMethod);

                status = 500;
                Assert.Equal("[\"zur\",[\"Zürich\"]]", request.GetResponse());
                Assert.Equal("", new WikipediaWebRequest(BaseUrl + "w/api.php?search=abc").GetResponse());
            }
            finally
            {
                status = 200;
            }
        }
    }
}
