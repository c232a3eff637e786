using System;
using System.Net;
using System.Text;
using Evritra.SimpleTapAddOns.WikipediaNS;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The Wikipedia add-on's web request, answered by a listener on 127.0.0.1.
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
