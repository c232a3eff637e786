/*
 * Reads a browser's profile directory and its bookmarks as a list of BookmarkData.
 */
using System.Collections.Generic;

namespace Evritra.SimpleTap.Wizard
{
    public interface IWebBrowser
    {
        string GetProfileDirectory();
        List<BookmarkData> GetBookmarks();
    }
}
