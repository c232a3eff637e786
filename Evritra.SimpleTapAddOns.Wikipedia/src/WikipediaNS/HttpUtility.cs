using System;

namespace Evritra.SimpleTapAddOns.WikipediaNS
{
    /// <summary>
    /// Decodes the addresses of the links clicked in the article browser.
    /// </summary>
    public static class HttpUtility
    {
        /// <summary>
        /// '+' becomes a space and each %XX run is read as UTF-8; null stays null.
        /// </summary>
        public static string UrlDecode(string str)
        {
            if (str == null)
                return null;
            return Uri.UnescapeDataString(str.Replace(Constants.ChrPlus, Constants.ChrEmptyChar));
        }
    }
}
