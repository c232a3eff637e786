/*
 * Finds the user's default browser and reads its bookmarks, and fetches favicons for a list of
 * entries. BrowserHelper reads the ProgId of the per-user .htm handler from the registry and maps
 * it to an IWebBrowser implementation, with InternetExplorer as the fallback. InternetExplorer
 * parses .url shortcut files in the Favorites folder, and MozillaFirefox queries a temporary copy
 * of the places.sqlite database in the first profile. IconRetrievalQueue starts a fixed number of
 * favicon downloads, and each completion or expiry starts the next one. Completed bitmaps become
 * WPF ImageSources on the FileInformation, and finished or stale downloaders are disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap.Wizard
{
    internal class BrowserHelper
    {
        /// <summary>
        /// These ProgId constants are compared with EndsWith, so any ProgId ending in one of them
        /// maps to that browser class.
        /// </summary>
        private static string programIdFirefox = "FirefoxHTML";
        private static string programIdInternetExplorer = "IE.AssocFile.HTM";
        private static string regValProgId = "Progid";
        /// <summary>
        /// Opened under HKEY_CURRENT_USER; its Progid value names the user's chosen handler for
        /// .htm files.
        /// </summary>
        private static string regKeyUserChoice = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.htm\UserChoice";

        /// <summary>
        /// Returns an empty string when the value is missing or the read throws; both cases are
        /// logged.
        /// </summary>
        public static string GetDefaultBrowserProgId()
        {
            string progId = string.Empty;

            try
            {
                //Get default browser progId
                RegistryFuncs.getRegistryString(Registry.CurrentUser, regKeyUserChoice, regValProgId, ref progId);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception:Getting Reg key FileExts\\.htm\\UserChoice\\Progid ", TilesLogInfo.methodName(), e);
            }

            if (string.IsNullOrEmpty(progId))
            {
                CLog.writeError("No value in reg key FileExts\\.htm\\UserChoice\\Progid", TilesLogInfo.methodName());
            }

            return progId;
        }

        /// <summary>
        /// A ProgId ending in "FirefoxHTML" gives MozillaFirefox; an empty ProgId, one ending in
        /// "IE.AssocFile.HTM", or any other value gives InternetExplorer.
        /// </summary>
        public static IWebBrowser GetDefaultBrowserObject()
        {
            string progId = GetDefaultBrowserProgId();

            if (!string.IsNullOrEmpty(progId))
            {
                if (progId.EndsWith(programIdFirefox))
                {
                    return new MozillaFirefox();
                }
                if (progId.EndsWith(programIdInternetExplorer))
                {
                    return new InternetExplorer();
                }
            }

            return new InternetExplorer();
        }
    }
    
    /// <summary>
    /// Downloads favicons for FileInformation items, with at most requestsAtOnce started at first,
    /// then one new request per finished or expired request.
    /// </summary>
    public class IconRetrievalQueue
    {
        /// <summary>
        /// The constructor fills this in reverse, so Pop returns items in collection order: [A,B,C]
        /// is pushed C,B,A and A comes out first.
        /// </summary>
        Stack<FileInformation> _queue;
        int _requestsAtOnce = 0;
        /// <summary>
        /// Pending downloaders keyed by their item; if the same FileInformation is started again
        /// while still pending, Add in Next throws.
        /// </summary>
        Dictionary<FileInformation, DownloadFuncs> _disposalQueue;

        public IconRetrievalQueue(ObservableCollection<FileInformation> collection, int requestsAtOnce)
        {
            _requestsAtOnce = requestsAtOnce;
            _queue = new Stack<FileInformation>();
            _disposalQueue = new Dictionary<FileInformation, DownloadFuncs>();

            for (int i = collection.Count - 1; i >= 0; i--)
            {
                _queue.Push(collection[i]);
            }
        }

        /// <summary>
        /// Calls Next requestsAtOnce times; zero or a negative value starts nothing, and a value
        /// larger than the queue just empties it.
        /// </summary>
        public void Start()
        {
            for (int i = 1; i <= _requestsAtOnce; i++)
            {
                Next();
            }
        }

        /// <summary>
        /// Consumes one item. A null item or an empty FilePath starts no download and does not call
        /// Next again, so that slot is not refilled. A downloader whose start failed is still
        /// recorded and timestamped, so FlushExpiredRequests can dispose it later.
        /// </summary>
        private void Next()
        {
            if (_queue.Count > 0)
            {
                FileInformation information = _queue.Pop();
                if (information != null)
                {
                    if (!string.IsNullOrEmpty(information.FilePath))
                    {
                        DownloadFuncs downloader = new DownloadFuncs(DownloadComplete, information);
                        if (!downloader.downloadFavIcon(information.FilePath))
                        {
                            CLog.writeError("Failed starting download", TilesLogInfo.methodName());
                        }
                        information.DateLastAccessed = DateTime.Now;
                        _disposalQueue.Add(information, downloader);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes downloaders older than secondsToExpire and starts a replacement for each one.
        /// Keys are collected first because removing from a Dictionary while enumerating it throws.
        /// The cast truncates, so 3.9 s counts as 3 and is kept, while 4.0 s is removed. It runs
        /// only after a successful icon in DownloadComplete.
        /// </summary>
        private void FlushExpiredRequests()
        {
            int secondsToExpire = 3;
            List<FileInformation> removals = new List<FileInformation>();
            if (_disposalQueue != null)
            {
                if (_disposalQueue.Count > 0)
                {
                    foreach (KeyValuePair<FileInformation, DownloadFuncs> download in _disposalQueue)
                    {
                        DateTime accessed = download.Key.DateLastAccessed;
                        int difference = (int)DateTime.Now.Subtract(accessed).TotalSeconds;
                        if (difference > secondsToExpire)
                        {
                            removals.Add(download.Key);
                        }
                    }
                    foreach (FileInformation removal in removals)
                    {
                        if (_disposalQueue.ContainsKey(removal))
                        {
                            DownloadFuncs funcs = _disposalQueue[removal];
                            if (funcs != null)
                            {
                                funcs.Dispose();
                                _disposalQueue.Remove(removal);
                                //This information did not complete. Probably some extended error happeneed IE. Lets move to next.
                                Next();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Next runs first so the slot is refilled even if the code below throws. With a null item
        /// or bitmap, the downloader stays in _disposalQueue until a later flush finds it expired.
        /// </summary>
        private void DownloadComplete(FileInformation fileinfo, Bitmap favIcon)
        {
            //This should be called first, in case the callback encounters some bad coding.
            Next();

            if (fileinfo != null)
            {
                if (favIcon != null)
                {
                    try
                    {
                        // The HBITMAP from GetHbitmap is freed once the image source is created.
                        IntPtr hBitmap = favIcon.GetHbitmap();
                        ImageSource icon;
                        try
                        {
                            // The source is sized to the bitmap's own width and height.
                            icon = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(favIcon.Width, favIcon.Height));
                        }
                        finally
                        {
                            NativeMethods.DeleteObject(hBitmap);
                        }
                        fileinfo.FileIcon = icon;
                        // The finished downloader is disposed and removed before the stale-request
                        // sweep, so it is not counted as expired; any failure here is logged.
                        if (_disposalQueue.ContainsKey(fileinfo))
                        {
                            _disposalQueue[fileinfo].Dispose();
                            _disposalQueue.Remove(fileinfo);
                        }

                        FlushExpiredRequests();
                    }
                    catch (Exception e)
                    {
                        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Reads bookmarks from .url shortcut files in the current user's Favorites folder.
    /// </summary>
    public class InternetExplorer : IWebBrowser
    {
        private const string shortcutKeyUrl = "URL=";
        private const string shortcutKeyIcon = "IconFile=";
        private const string bookmarkSearchPattern = "*{0}";
        private const string bookmarkFileExtension = ".url";
        /// <summary>
        /// ExtractInformation skips larger files without reading them.
        /// </summary>
        private const int maxFileSizeBytes = 1024;
        public InternetExplorer()
        {
        }

        /// <summary>
        /// Returns the folder that contains the users IE favorites
        /// </summary>
        /// <returns></returns>
        public string GetProfileDirectory()
        {
            // Remains null if GetFolderPath throws, and null is also returned when the folder is
            // empty or missing.
            string profilePath = null;

            try
            {
                // On Windows XP this will be Documents And Settings\[UserName]\Favorites
                // On windows Vista & 7 this will be Users\[UserName]\Favorites
                profilePath = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);

                //check if folder is ok
                if (string.IsNullOrEmpty(profilePath) || !Directory.Exists(profilePath))
                {
                    CLog.writeError("Favorites folder not found", TilesLogInfo.methodName());
                    return null;
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception: Getting IE favorites dir", TilesLogInfo.methodName(), e);
            }

            return profilePath;
        }

        /// <summary>
        /// Gets the user's bookmarks
        /// </summary>
        /// <returns></returns>
        public List<BookmarkData> GetBookmarks()
        {
            // If the folder cannot be found, Directory.GetFiles throws, the catch logs it, and the
            // empty list is returned.
            List<BookmarkData> bookmarks = new List<BookmarkData>();

            try
            {
                List<string> bookmarkPaths = GetBookmarkFilePaths();
                if (bookmarkPaths.Count > 0)
                {
                    foreach (string filePath in bookmarkPaths)
                    {
                        BookmarkData bookmark = ExtractInformation(filePath);
                        if (bookmark != null) bookmarks.Add(bookmark);

                    }
                }
                else
                {
                    CLog.writeError("Zero favorites found for IE", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception: Getting IE bookmarks", TilesLogInfo.methodName(), e);
            }

            return bookmarks;
        }

        /// <summary>
        /// Takes every file at the top level whatever its extension, plus only "*.url" files one
        /// folder deep; deeper folders are not searched. ExtractInformation rechecks the extension,
        /// so non-.url files are dropped there.
        /// </summary>
        private List<string> GetBookmarkFilePaths()
        {
            List<string> bookmarkPaths = new List<string>();

            string directoryPath = GetProfileDirectory();

            //Get all the std files in the directory
            bookmarkPaths.AddRange(Directory.GetFiles(directoryPath));

            //Also search inside each folder for any shortcuts
            string searchPattern = string.Format(CultureInfo.CurrentCulture, bookmarkSearchPattern,bookmarkFileExtension);
            foreach (string childFolder in Directory.GetDirectories(directoryPath))
            {
                bookmarkPaths.AddRange(Directory.GetFiles(childFolder, searchPattern));
            }

            return bookmarkPaths;
        }

        /// <summary>
        /// Attempt to pull out the title, URL, and if available, the website icon
        /// </summary>
        /// <returns></returns>
        private BookmarkData ExtractInformation(string filePath)
        {
            BookmarkData bookmarkData = null;
            try
            {
                var fileInfo = new FileInfo(filePath);
                // Only .url files of at most 1024 bytes are parsed; if a file is gone, Length
                // throws and the catch returns null.
                if (fileInfo.Length <= maxFileSizeBytes &&
                    fileInfo.Extension.Equals(bookmarkFileExtension, StringComparison.InvariantCultureIgnoreCase) &&
                     fileInfo.Exists)
                {
                    using (var file = new StreamReader(filePath))
                    {
                        string line = string.Empty;
                        string url = string.Empty;
                        string icon = string.Empty;

                        while ((line = file.ReadLine()) != null)
                        {
                            if (line.StartsWith(shortcutKeyUrl, StringComparison.InvariantCultureIgnoreCase)
                                && line.Length > shortcutKeyUrl.Length)
                            {
                                url = line.Substring(shortcutKeyUrl.Length);
                            }

                            if (line.StartsWith(shortcutKeyIcon, StringComparison.InvariantCultureIgnoreCase)
                                && line.Length > shortcutKeyIcon.Length)
                            {
                                icon = line.Substring(shortcutKeyIcon.Length);
                            }
                        }

                        // The title is the file name without extension, and icon may stay empty;
                        // files with no URL give null.
                        if (!string.IsNullOrEmpty(url))
                            bookmarkData = new BookmarkData(System.IO.Path.GetFileNameWithoutExtension(filePath), url, icon);
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception: Extracting info from .URL file", TilesLogInfo.methodName(), e);
                bookmarkData = null;
            }

            return bookmarkData;
        }
    }
    
    /// <summary>
    /// Reads the 100 most-visited bookmarks from the places.sqlite database of the first matching
    /// profile.
    /// </summary>
    public class MozillaFirefox : IWebBrowser
    {
        private readonly string _pathToProfileFormat;
        private readonly string _pathToDatabaseFormat;
        private readonly string _profileDirPattern;
        private readonly string _databaseConnectionFormat;
        private readonly string _SQLSelectStatement;

        public MozillaFirefox()
        {
            _pathToProfileFormat = "{0}\\Mozilla\\Firefox\\Profiles";
            _pathToDatabaseFormat = "{0}\\places.sqlite";
            _profileDirPattern = "*.default";
            _databaseConnectionFormat = "Data Source={0};Version=3;Compress=True;Read Only=False;";

            // Left-joins moz_favicons so bookmarks without an icon still come back, with a null
            // icon_url; only moz_bookmarks rows of type 1 are selected, highest visit_count first.
            _SQLSelectStatement =
                        @"SELECT 
                            moz_places.id,
                            moz_places.title,
                            moz_places.url,
                            moz_places.visit_count, 
                            moz_places.favicon_id,
                            moz_favicons.url AS icon_url,
                            moz_favicons.mime_type
                        FROM 
                            moz_bookmarks 
                        INNER JOIN moz_places ON moz_bookmarks.fk = moz_places.id
                        LEFT JOIN moz_favicons ON moz_places.favicon_id = moz_favicons.id
                        WHERE 
                            moz_bookmarks.type = 1
                        ORDER BY visit_count DESC
                        LIMIT 100";
        }

        /// <summary>
        /// Returns the firefox default profile folder.
        /// </summary>
        /// <returns></returns>
        public string GetProfileDirectory()
        {
            string firefoxProfileDir = string.Empty;
            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string pathToProfileFolder = string.Format(_pathToProfileFormat, appDataFolder);

            if (Directory.Exists(pathToProfileFolder))
            {
                var dirs = Directory.GetDirectories(pathToProfileFolder, _profileDirPattern);
                // Null when no folder matches the pattern; an empty string is returned when the
                // Profiles folder itself is absent.
                firefoxProfileDir = dirs.FirstOrDefault();
            }

            return firefoxProfileDir;
        }

        /// <summary>
        /// Retrieves all bookmarks from your default firefox profile
        /// </summary>
        /// <returns></returns>
        public List<BookmarkData> GetBookmarks()
        {
            List<BookmarkData> bookmarks = new List<BookmarkData>();

            //Get profile folder
            string firefoxProfileDir = GetProfileDirectory();

            //Snag bookmarks from bookmarks file
            string pathToDb = string.Format(_pathToDatabaseFormat, firefoxProfileDir);
            // When the database file is not found, the method returns the empty list.
            if (File.Exists(pathToDb))
            {
                //Copy db to temp file so that firefox can still be opened
                string tempDb = System.IO.Path.GetTempFileName();
                string connectionString = string.Format(_databaseConnectionFormat, tempDb);
                File.Copy(pathToDb, tempDb, true);

                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteCommand selectBookmarks = conn.CreateCommand();
                    conn.Open();
                    selectBookmarks.CommandText = _SQLSelectStatement;
                    SQLiteDataReader dataReader = selectBookmarks.ExecuteReader();

                    while (dataReader.Read())
                    {
                        string title = dataReader["title"] as string;
                        string url = dataReader["url"] as string;

                        // The as casts turn DBNull into null, so rows with no title or URL, or
                        // with a URL that fails IsWellFormedUriString, are skipped.
                        if (!String.IsNullOrEmpty(title) 
                            && !String.IsNullOrEmpty(url) 
                            && Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
                        {
                            // A DBNull icon_url from the left join becomes an empty string through
                            // ToString.
                            bookmarks.Add(new BookmarkData(title, url, dataReader["icon_url"].ToString()));
                        }
                    }
                    // The connection is closed before the delete so the temporary file is
                    // released.
                    conn.Close();

                    //Delete temp file
                    File.Delete(tempDb);
                }
            }

            return bookmarks;
        }

    }
}
