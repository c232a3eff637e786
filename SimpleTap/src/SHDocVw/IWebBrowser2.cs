using System.Reflection;
using System.Runtime.InteropServices;

namespace SHDocVw
{
    /// <summary>
    /// The GUID and DispIds must match the COM interface exactly, or calls dispatch to the wrong
    /// member. Only the DispIds count: the members are called through IDispatch, since the
    /// inherited members are not declared here.
    /// </summary>
    [ComImport]
    [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("Name")]
    [TypeIdentifier]
    public interface IWebBrowser2 : IWebBrowserApp, IWebBrowser
    {
        /// <summary>
        /// Optional parameters are passed by reference as VARIANTs; a Missing value leaves them
        /// unset.
        /// </summary>
        [DispId(104)]
        void Navigate([In][MarshalAs(UnmanagedType.BStr)] string URL, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Flags, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object TargetFrameName, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object PostData, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Headers);

        [DispId(106)]
        void Stop();
    }
}
