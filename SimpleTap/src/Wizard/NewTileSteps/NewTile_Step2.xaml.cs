/*
 * The wizard page where the user picks what a new tile points at: a file, a program or a web
 * address. OnActivate takes the shared tile data, fills the recent-items list for the tile's
 * target type, and shows either the browse button or the address box. A list selection, a browse
 * dialog or a typed address writes title, path and icon into that tile data, and UpdateTilePreview
 * then pushes icon and title into the wizard's preview and re-checks the Finish button. For URLs
 * the favicon downloads asynchronously, and only the newest download's result is applied. A
 * background worker started in the constructor checks connectivity once and tells the list control
 * whether it may make web requests.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;
using Evritra.TELREVEX.Core.Logging;
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace Evritra.SimpleTap.Wizard.NewTileSteps
{
    public partial class NewTile_Step2 : UserControl, IStepWizardPage
    {
        #region Member Variables
        /// <summary>
        /// Set by OnActivate from the data passed in. It is kept across activations when a later
        /// call passes something that is not NewTileData.
        /// </summary>
        private NewTileData _tileData;
        private NewTileWizard _wizard;
        /// <summary>
        /// The favicon download started most recently. The download callback compares itself to
        /// this field by reference, so results from older downloads are dropped.
        /// </summary>
        private DownloadFuncs m_downloadFuncs = null;

        private BackgroundWorker _backgroundWorker = null;
        private bool _isConnectedToInternet;
        private bool _hasInternetConnectionBeenChecked;
        /// <summary>
        /// Checked on first read, then cached for the life of the page. The first read may happen
        /// on the background worker or in UpdateTilePreview; later reads return the stored value
        /// without checking again.
        /// </summary>
        private bool InternetConnection
        {
            get
            {
                if (_hasInternetConnectionBeenChecked == false)
                {
                    _isConnectedToInternet = new InternetConnectivity().IsConnected;
                    _hasInternetConnectionBeenChecked = true;
                }
                return _isConnectedToInternet;
            }
        }
        Bitmap _defaultBookmarkIcon = null;
        #endregion
        public NewTile_Step2(NewTileWizard wizard )
        {
            this.InitializeComponent();
            _wizard = wizard;

            if (null != recentFilesListControl)
            {
                this.recentFilesListControl.RecentFilesList.SelectionChanged += new SelectionChangedEventHandler(this.CollectionChanged);
            }
            StartInternetCheck();
        }

        /// <summary>
        /// Built on first use from the icon NativeMethods.GetIcon returns for the name
        /// "invalid.html", converted to a Bitmap; the Icon itself is disposed by the using block.
        /// If GetIcon returns null, this returns null and tries again on the next read.
        /// </summary>
        public Bitmap DefaultBookmarkIcon
        {
            get
            {
                if (_defaultBookmarkIcon == null)
                {
                    using (Icon icon = NativeMethods.GetIcon("invalid.html", false))
                    {
                        if (icon != null)
                            _defaultBookmarkIcon = icon.ToBitmap();
                    }
                }
                return _defaultBookmarkIcon;
            }
        }
        #region IStepWizardPage Members
        private void DownloadComplete(System.Drawing.Bitmap FavIcon)
        {
            // m_downloadFuncs is replaced on every URL preview. UpdateTilePreview only forwards
            // the result of the most recent download to this method.
            if (null != m_downloadFuncs)
            {
                // A null favicon leaves the tile with the icon it already has, normally
                // DefaultBookmarkIcon set by the caller.
                if (null != FavIcon)
                {
                    _tileData.TileIcon = FavIcon;
                    _wizard.preview.SetIcon(_tileData.TileIcon);
                    // The icon changed, so the Finish button's state is evaluated again.
                    _wizard.UpdateFinishButtonAbleness();
                }
                else
                {
                    CLog.writeError("FavIcon is null", TilesLogInfo.methodName());
                }
            }
            else
            {
                CLog.writeError("m_downloadFuncs is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// Ask each type to handle the case that it needs to change the wizard as new selections are made
        /// </summary>
        private void UpdateTilePreview()
        {
            switch (_tileData.TileTargetType)
            {
                // Files and programs replace whatever icon the caller set with the icon associated
                // with the target path. Callers may pass DefaultBookmarkIcon, but it never
                // survives here for these types.
                case TileTarget.File:
                    // When selecting a directory, one of the recent lnk files does not get an icon.  This is used to make it work.
                    _tileData.TileIcon = FileFuncs.getFileAssociatedIcon(_tileData.TargetPath);

                    _wizard.preview.SetIcon(_tileData.TileIcon);
                    break;
                case TileTarget.Program:
                    {
                        _tileData.TileIcon = FileFuncs.getFileAssociatedIcon(_tileData.TargetPath);
                        _wizard.preview.SetIcon(_tileData.TileIcon);
                    }
                    break;
                // The current icon, usually the default bookmark icon, is shown at once; the
                // favicon may replace it later.
                case TileTarget.Url:
                    _wizard.preview.SetIcon(_tileData.TileIcon);
                    // The local is declared before the lambda and assigned after, so the lambda
                    // can compare its own instance with m_downloadFuncs. Example: the user picks
                    // site A, then site B; if A's favicon arrives after B's download started, A's
                    // instance no longer matches and its icon is ignored.
                    DownloadFuncs downloadFuncs = null;
                    downloadFuncs = new DownloadFuncs(icon =>
                    {
                        if (ReferenceEquals(downloadFuncs, m_downloadFuncs))
                            DownloadComplete(icon);
                    });
                    m_downloadFuncs = downloadFuncs;
                    // Without a connection no download starts and the tile keeps its current icon.
                    if(InternetConnection)
                    {
                      if (m_downloadFuncs.downloadFavIcon(_tileData.TargetPath) == false)
                      {
                          CLog.writeError("Failed to start favicon download", TilesLogInfo.methodName());
                      }
                    }
                    break;
            }

            // Runs for every target type, including any that the switch above does not handle.
            _wizard.UpdateFinishButtonAbleness();  // enable the Finish button, if possible
            _wizard.preview.SetTitleOfLaunchItem(_tileData.TileTitle);  // set the title of the preview

        }

        private void CollectionChanged(object sender, SelectionChangedEventArgs e )
        {
            // Reads the item stored by the list control's own selection handler rather than the
            // event arguments.
            if (null != this.recentFilesListControl && null != this.recentFilesListControl.selectedFileInfo)
            {
                FileInformation fileInfo = this.recentFilesListControl.selectedFileInfo;

                if (fileInfo != null && string.IsNullOrEmpty(fileInfo.FilePath) == false)
                {
                    // Resets the typed address so the address box does not disagree with the list
                    // selection.
                    ResetManualWebAddress();

                    // A bookmark or shortcut without a display name is titled with its path.
                    _tileData.TileTitle = string.IsNullOrEmpty(fileInfo.DisplayName) ? fileInfo.FilePath : fileInfo.DisplayName;
                    _tileData.TargetPath = fileInfo.FilePath;
                    // For files and programs UpdateTilePreview replaces this at once with the
                    // associated icon; for URLs it stays until a favicon arrives.
                    _tileData.TileIcon = DefaultBookmarkIcon; // start with a default until it can be retrieved
                    UpdateTilePreview();
                }
            }
        }


        /// <summary>
        /// Called when this page becomes the current page.  Put any UI updates that are needed turning this page on
        /// here.
        /// </summary>
        /// <param name="data">Can be null, or not valid data, if this is not the first time this page is activated,
        /// or if the user has left this page, returned to a previous page then returned to this page.</param>
        /// <returns>True, if there is no error.</returns>
        public bool OnActivate( object data )
        {
            // This stays false when no tile data is available, neither passed in nor kept from an
            // earlier activation.
            Boolean refreshedRecentFilesControl = false;
            // Returns true only when tile data is available and the list refill did not throw.
            try
            {
                if (null != _wizard && null != _wizard.BrowseButton)
                {
                    _wizard.BrowseButton.IsEnabled = true;
                }
                this.Focus();
                // Data that is not NewTileData is ignored and the tile data from the previous
                // activation is used.
                NewTileData newTileData = data as NewTileData;
                if (null != newTileData)
                {
                    _tileData = newTileData;
                }
                if (null != _tileData)
                {
                    // Program targets have no case of their own and fall to the default branch,
                    // which lists Start Menu shortcuts.
                    switch (_tileData.TileTargetType)
                    {
                        case TileTarget.File:
                            {
                                if (null != recentFilesListControl)
                                {
                                    this.recentFilesListControl.getRecentDocuments();
                                }
                                ManualSelectionIsForWeb(false);
                                refreshedRecentFilesControl = true;
                            }
                            break;

                        case TileTarget.Url:
                            {
                                if (null != recentFilesListControl)
                                {
                                    var dispatcher = this.Dispatcher;
                                    // Bookmarks are loaded through Dispatcher.BeginInvoke, so the
                                    // list fills on the UI thread after OnActivate has returned
                                    // rather than during it.
                                    dispatcher.BeginInvoke(new Action(() => { recentFilesListControl.getRecentURLs(); }));
                                }
                                ManualSelectionIsForWeb(true);

                                refreshedRecentFilesControl = true;
                            }
                            break;

                        default:
                            {
                                if (null != recentFilesListControl)
                                {
                                    this.recentFilesListControl.getRecentProgramFiles();
                                }
                                ManualSelectionIsForWeb(false);
                                refreshedRecentFilesControl = true;
                            }
                            break;
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception makes activation report failure, even if part of the refresh
                // already ran.
                refreshedRecentFilesControl = false;
                CLog.writeException("Unhandled exception-Activating Step 2", TilesLogInfo.methodName(), e);
            }
            return refreshedRecentFilesControl;
        }



        #endregion

        #region IStepWizardPage Members

        /// <summary>
        /// This page never blocks navigation in either direction.
        /// </summary>
        public bool OnNext(object data)
        {
            return true;
        }

        public bool OnBack(object data)
        {
            return true;
        
        }
        #endregion

        #region Private Functions


        #region Button Clicks and selects

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            if (null != e && null != sender)
            {
                if (null != _tileData)
                {
                    string path = string.Empty;
                    // URL tiles open no dialog, so path stays empty and the File.Exists check
                    // below changes nothing.
                    switch (_tileData.TileTargetType)
                    {
                        case TileTarget.File:
                            path = this.BrowseForFile();
                            break;

                        case TileTarget.Program:
                            path = this.BrowseForProgram();
                            break;
                    }

                    // A cancelled dialog returns an empty string, which fails this check and
                    // leaves the tile unchanged.
                    if (System.IO.File.Exists(path))
                    {
                        FileInformation fileInformation = new FileInformation(path);

                        _tileData.TileTitle = fileInformation.DisplayName;
                        _tileData.TargetPath = fileInformation.FilePath;
                        UpdateTilePreview();
                        // Clears the list selection so the list does not show an item other than
                        // the browsed file.
                        recentFilesListControl.RecentFilesList.SelectedIndex = -1;  
                    }
                }
                // Marked handled whether or not tile data exists or a file was chosen.
                e.Handled = true;
            }
        }

        private void WebAddressInput_Focused(object sender, RoutedEventArgs e)
        {
            if (null != e && null != sender)
            {
                string text = WebAddressInput.Text.Trim();
                // Whitespace-only text counts as empty and is replaced by the default address-bar
                // text.
                if (string.IsNullOrEmpty(text))
                {
                    WebAddressInput.Text = StringTable.addressBarDefault;
                }
            }
        }
        private void WebAddressInputSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (null != e && null != sender && string.IsNullOrEmpty(WebAddressInput.Text) == false)
            {
                this.SubmitWebAddress(WebAddressInput.Text);
            }
        }
        private void WebAddressInput_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the Return key submits; other keys are left to the text box.
            if (null != sender && null != e && e.Key == System.Windows.Input.Key.Return)
            {
                this.SubmitWebAddress(WebAddressInput.Text);
            }
        }

        private void SubmitWebAddress(string address)
        {
            if (string.IsNullOrEmpty(address) == false)
            {
                // The trimmed address becomes both the target path and the title, for example "
                // example.org " gives "example.org" for each.
                string tempAddress = address.Trim();
                _tileData.TargetPath = tempAddress;
                _tileData.TileTitle = tempAddress;
                // Default icon until a favicon download, if any, replaces it.
                _tileData.TileIcon = DefaultBookmarkIcon;
                // Clears the list selection so the typed address is the only source of the tile's
                // target.
                recentFilesListControl.RecentFilesList.SelectedIndex = -1;

                UpdateTilePreview();
            }
        }
        private void ResetManualWebAddress()
        {
            WebAddressInput.Text = StringTable.addressBarDefault;
        }


        /// <summary>
        /// The selected item in the recent items list is either for the recent programs or the recent documents.
        /// This function determines which of those are used
        /// </summary>
        /// <param name="isWeb">True, if the selected item is for a URL</param>
        private void ManualSelectionIsForWeb( bool isWeb )
        {
            // File and program tiles show the browse area; web tiles show the address box and its
            // message instead.
            ManualBrowseForFile.Visibility = isWeb ? Visibility.Collapsed : Visibility.Visible;
            ManualWebAddress.Visibility = isWeb ? Visibility.Visible : Visibility.Collapsed;
            EnterAddressMessage.Visibility = isWeb ? Visibility.Visible : Visibility.Collapsed;

            // Every switch of mode also resets the address text.
            ResetManualWebAddress();
        }
        #endregion


        private string OpenBrowse(string initialDir, string filter)
        {
            string path = string.Empty;
            // Uses the Windows Forms file dialog. Returns an empty string when the dialog is
            // cancelled, and the initial directory is only set when it exists.
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Multiselect = false;
            openFileDialog1.Filter = filter;
            if (Directory.Exists(initialDir))
            {
                openFileDialog1.InitialDirectory = initialDir;
            }
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = openFileDialog1.FileName;
            }

            return path;
        }



        /// <summary>
        /// Browses for a file
        /// </summary>
        /// <returns>The desired file, or empty if a file was not selected.</returns>
        private string BrowseForFile()
        {

            // The pattern pair is passed as the format argument into the localized browseAllFiles
            // text, which must produce a complete "label|pattern" filter string.
            return OpenBrowse(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                 StringTable.browseAllFiles, "(*.*)|*.*"));
        }

        /// <summary>
        /// Browses for a program
        /// </summary>
        /// <returns>The desired file, or empty if a file was not selected.</returns>
        private string BrowseForProgram()
        {
            // Same approach for programs: executables, command scripts and batch files, starting
            // in the Program Files folder.
            return OpenBrowse(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), 
                string.Format(System.Globalization.CultureInfo.CurrentCulture,
                 StringTable.browseProgramFiles, "(*.exe;*.cmd;*.bat)|*.exe;*.bat;*.cmd"));
        }

        private void StartInternetCheck()
        {
            // start a background thread to check if we can access the internet...
            _backgroundWorker = new BackgroundWorker();
            // DoWork runs on a thread-pool thread. The list control keeps CanMakeInternetRequests
            // false until this sets it.
            _backgroundWorker.DoWork += (s, args) =>
            {
                if (null != this.recentFilesListControl)
                    this.recentFilesListControl.CanMakeInternetRequests = InternetConnection;
            };

            _backgroundWorker.RunWorkerCompleted += (s, args) =>
            {
                // The worker is disposed once its single run has finished; it is not reused.
                _backgroundWorker.Dispose();
            };
            
            _backgroundWorker.RunWorkerAsync();
        }

        private void WebAddressInput_MouseUp( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            // Right-clicks open the text box's context menu explicitly, anchored to the text box.
            if (null != sender && null != e && e.ChangedButton == System.Windows.Input.MouseButton.Right && null != WebAddressInput && null != WebAddressInput.ContextMenu)
            {
                WebAddressInput.ContextMenu.PlacementTarget = WebAddressInput;
                WebAddressInput.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Checking marks the tile as an IframeBrowser launcher and swaps which of the two icons is
        /// visible; unchecking sets InvalidBrowser and reverses the swap. Both handlers do nothing
        /// before tile data exists.
        /// </summary>
        private void IsContainedBrowser_Checked(object sender, RoutedEventArgs e)
        {
			if (_tileData != null)
            {
                _tileData.LauncherTile = SpecialLauncherTile.IframeBrowser;
                ContainedBrowserIconOff.Visibility = Visibility.Visible;
                ContainedBrowserIconOn.Visibility = Visibility.Collapsed;				
            }
        }

        private void IsContainedBrowser_Unchecked(object sender, RoutedEventArgs e)
        {
			if (_tileData != null)
            {
                _tileData.LauncherTile = SpecialLauncherTile.InvalidBrowser;
                ContainedBrowserIconOff.Visibility = Visibility.Collapsed;
                ContainedBrowserIconOn.Visibility = Visibility.Visible;				
			}
        }

        #endregion
    }
}
