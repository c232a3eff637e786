// Stand-in for mshtml.HTMLDocument, mshtml.IHTMLEventObj and mshtml.HTMLDocumentEvents2_onclickEventHandler
// of the MSHTML interop library: a page's document, which calls its click handler with the event.
namespace mshtml
{
    /// <summary>
    /// Called for a click anywhere in the document; false cancels the click's own action.
    /// </summary>
    public delegate bool HTMLDocumentEvents2_onclickEventHandler(IHTMLEventObj pEvtObj);

    /// <summary>
    /// The event handed to a handler: the element the click landed on.
    /// </summary>
    public interface IHTMLEventObj
    {
        object srcElement { get; }
    }

    public class HTMLDocument
    {
        /// <summary>
        /// The handler the page calls for each click.
        /// </summary>
        public HTMLDocumentEvents2_onclickEventHandler onclick { get; set; }
    }
}
