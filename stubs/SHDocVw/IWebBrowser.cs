// Stand-in for SHDocVw.IWebBrowser and SHDocVw.IWebBrowserApp, the base interfaces of the
// browser control's IWebBrowser2 (Internet Explorer's type library). The main program calls
// only IWebBrowser2's own members, through IDispatch, so the bases declare none.
using System.Runtime.InteropServices;

namespace SHDocVw
{
    [ComImport]
    [Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowser
    {
    }

    [ComImport]
    [Guid("0002DF05-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowserApp : IWebBrowser
    {
    }
}
