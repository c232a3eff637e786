/*
 * A list control that fills one observable collection from one of three sources: Start Menu
 * shortcuts, Recent-folder shortcuts, or the default browser's bookmarks. For shortcuts it gathers
 * at most 75 .lnk paths with a depth-first walk, resolves each target through the Windows Script
 * Host, and keeps only targets that are local and exist. Each loader clears the collection first,
 * so the list shows one source at a time. The selection handler stores the chosen item in
 * selectedFileInfo for the hosting page to read, and bookmark items refresh the view when their
 * properties change.
 */
using System;
using System.Windows.Controls;
using IWshRuntimeLibrary;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Data;
using System.ComponentModel;
using WBM;
using System.Runtime.CompilerServices;
using Evritra.SimpleTapResources.File;

namespace Evritra.SimpleTap.Wizard
{
    public partial class RecentFilesControl : UserControl
    {
        private const String ALL_LNK_FILES = "*.lnk";
        private const int faviconRequestsAtOnce = 5;


        #region Public Variables

        #region Variables
        private ObservableCollection<FileInformation> _fileInformationColletion = new ObservableCollection<FileInformation>();

        public FileInformation selectedFileInfo { get; set; }

        /// <summary>
        /// Set by the hosting page after its background connectivity check; false until then.
        /// </summary>
        public Boolean CanMakeInternetRequests { get; set; }

        #endregion
        #region Collections

        /// <summary>
        /// Locks on the collection object itself. Because the setter replaces that object, later
        /// locks use the new instance.
        /// </summary>
        public ObservableCollection<FileInformation> ObservedCollection
        {
            get 
            {
                lock (_fileInformationColletion)
                {
                    return _fileInformationColletion;
                }
            }

            set
            {
                lock (_fileInformationColletion)
                {
                    _fileInformationColletion = value;
                }
            }
        }
#endregion
        #endregion
        /// <summary>
        /// Start Menu shortcuts are loaded before InitializeComponent, so the collection is already
        /// filled when the XAML parts are created.
        /// </summary>
        public RecentFilesControl()
        {
            CanMakeInternetRequests = false;
            getRecentProgramFiles();
            InitializeComponent();
        }

        #region Public Functions

        public void getRecentProgramFiles()
        {
            // Clears, then refills synchronously on the calling thread.
            ObservedCollection.Clear();
            List<string> filesRecursive = getFilesRecursive(Environment.GetFolderPath( Environment.SpecialFolder.StartMenu), ALL_LNK_FILES);
            getAllFilesInformation(filesRecursive);
        }

        public void getRecentDocuments()
        {
            ObservedCollection.Clear();
            List<string> filesRecursive = getFilesRecursive(Environment.GetFolderPath(Environment.SpecialFolder.Recent), ALL_LNK_FILES);
            getAllFilesInformation(filesRecursive);
        }
        private void ListBox_ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refresh rebuilds the default view of the list's source so that a changed bookmark
            // item is shown again with its new values.
            ListCollectionView collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(RecentFilesList.ItemsSource);

            if (null != collectionView)
            {
                collectionView.Refresh();
                RecentFilesList.UpdateLayout();
            }
        }
        public void getRecentURLs()
        {
            try
            {
                ObservedCollection.Clear();

                // A bookmark that fails to convert is logged and skipped. A failure getting the
                // browser or its bookmarks leaves the list empty or partly filled.
                IWebBrowser defaultBrowser = BrowserHelper.GetDefaultBrowserObject();
                List<BookmarkData> bookmarkData = defaultBrowser.GetBookmarks();
                FileInformation fileInformation;

                foreach (BookmarkData bookmark in bookmarkData)
                {
                    try
                    {
                        fileInformation = new FileInformation(bookmark);

                        // Only bookmark items subscribe to property changes; shortcut items do
                        // not.
                        fileInformation.PropertyChanged += new PropertyChangedEventHandler(ListBox_ItemPropertyChanged);
                        ObservedCollection.Add(fileInformation);
                    }
                    catch (Exception ex)
                    {
                        CLog.writeException("Unhandled exception: Processing bookmark", TilesLogInfo.methodName() , ex);
                    }
                }
                RecentFilesList.UpdateLayout();
            }
            catch (Exception ex)
            { 
                CLog.writeException("Unhandled exception - Loading control with bookmarks", TilesLogInfo.methodName(), ex);
            }
        }
        #endregion
        #region Private functions

        #region Button Clicks

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null != sender && null != e)
            {
                // When the selection is cleared, SelectedItem is null, so selectedFileInfo becomes
                // null as well.
                selectedFileInfo =(FileInformation) RecentFilesList.SelectedItem;
            }
        }
        #endregion
        /// <summary>
        /// Checks to make sure the file is not a network share location.
        /// Reads for both UNC default types.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private bool IsFileOnLocalDrive( string filePath)
        {
            bool isLocal = true;
            if(string.IsNullOrWhiteSpace( filePath) == false)
            {
                // Paths starting with two forward or two back slashes count as network shares:
                // "\\server\share\a.doc" gives false, "C:\a.doc" gives true. Null or blank paths
                // give true.
                if( filePath.StartsWith("//", StringComparison.OrdinalIgnoreCase ) ||
                    filePath.StartsWith("\\\\", StringComparison.OrdinalIgnoreCase))
                {
                    isLocal = false;
                }
            }
            return isLocal;
        }


        /// <summary>
        /// Takes collection of fileName.lnk and creates list of FileInformation
        /// </summary>
        private void getAllFilesInformation( List<string> listRecentFiles)
        {
            try
            {
                if (null != listRecentFiles)
                {
                    foreach (string fileName in listRecentFiles)
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(fileName) == false)
                            {
                                string targetPath = getTargetFileFromLNKfile(fileName);
                                // A shortcut is kept only if its target is non-empty, not on a
                                // share, and exists; the rest are dropped without logging.
                                if (string.IsNullOrEmpty(targetPath) == false && IsFileOnLocalDrive(targetPath) && System.IO.File.Exists(targetPath))
                                {
                                    // get the date the icon was last accessed...
                                    DateTime lastAccessTime = System.IO.File.GetLastAccessTime(targetPath);
                                    ObservedCollection.Add(new FileInformation(fileName, targetPath, lastAccessTime));
                                }
                            }
                            else
                            {
                                CLog.writeError("FilePath is invalid: " + fileName, TilesLogInfo.methodName());
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failing shortcut is logged and skipped, and the loop continues
                            // with the next one.
                            CLog.writeException("Unhandled exception: Processing: " + fileName, TilesLogInfo.methodName(), ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);

            }

        }

        /// <summary>
        /// Collects the target path embedded in the shortcut
        /// </summary>
        /// <param name="strLNKFile">The LNK file. </param>
        /// <returns>fully qualified path to target file</returns>
        private string getTargetFileFromLNKfile(string strLNKFile)
        {
            string targetFile = null;
            if (string.IsNullOrEmpty(strLNKFile) == false)
            {
                var shell = new WshShell();
                // CreateShortcut on an existing .lnk path opens that shortcut so its target can be
                // read.
                WshShortcut myShortcutBase = (WshShortcut)shell.CreateShortcut(strLNKFile);
                targetFile = myShortcutBase.TargetPath.ToString();

                if (string.IsNullOrEmpty(targetFile))
                {
                    // An empty target falls back to the .lnk path itself, which then still has to
                    // pass the existence check.
                    targetFile = strLNKFile;  // this is needed for folders
                }
            }

            return targetFile;
        }


        /// <summary>
        /// Returns all the files from a parent file recursively
        /// </summary>
        /// <param name="directory">places to check for files</param>
        /// <param name="extensionFile">The type of files to look for</param>
        private List<string> getFilesRecursive(string directory, string extensionFile)
        {
            // The Stack makes the walk depth-first, with the last pushed subdirectory visited
            // first. The limit is checked before a directory's files are added, so the list can
            // pass 75 and is cut back at the end. Example: 70 found, next directory adds 10 for
            // 80; the next pop sees 80 > 75 and stops; the first 75 are returned. At exactly 75
            // the walk continues.
            const int maxFilesToFind = 75;


            // Holds files found
            var result = new List<String>();

            // keeps the locations to look for files...
            var queueForRecursiveSearch = new Stack<String>();
            // Start recursive searching
            for (queueForRecursiveSearch.Push(directory);
                 queueForRecursiveSearch.Count > 0; )
            {
                // Get new directory name
                var tempDir = queueForRecursiveSearch.Pop();

                try
                {
                    if (result.Count > maxFilesToFind)
                        break; 
                    
                    // Do recursive processing
                    result.AddRange(Directory.GetFiles(tempDir, extensionFile));

                    foreach (var nextDir in Directory.GetDirectories(tempDir))
                    {
                        queueForRecursiveSearch.Push(nextDir);
                    }
                }
                catch (Exception ex)
                {
                    // A directory that cannot be read is logged and skipped; if listing its files
                    // fails, its subdirectories are never pushed.
                    CLog.writeException("Unhandled exception: processing LNK file", TilesLogInfo.methodName(), ex);
                }
            }

            // Return all found files
            return (result.Count > maxFilesToFind) ? (result.GetRange(0,maxFilesToFind)) : result;
        }
     
        
        #endregion



    }
}
