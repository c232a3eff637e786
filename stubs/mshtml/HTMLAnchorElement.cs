// Stand-in for mshtml.HTMLAnchorElement of the MSHTML interop library: a link in the page.
namespace mshtml
{
    public class HTMLAnchorElement
    {
        /// <summary>
        /// The address the link leads to.
        /// </summary>
        public string href { get; set; }

        /// <summary>
        /// The frame or window the link opens in.
        /// </summary>
        public string target { get; set; }
    }
}
