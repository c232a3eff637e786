/*
 * Presents the Windows Media Player library's video items as a media source inside a WPF panel,
 * and loads further media sources from DLLs beside its assembly. Initialize creates the player
 * objects and starts a worker that reads video playlists into the playlist box, scans the Videos
 * library folders and watches them for .wmv changes. SetSourceActive then runs a second worker
 * that walks all video media, or the selected playlist, and feeds MediaData items to the list view
 * on the UI thread. When that pass completes, a third worker swaps placeholder thumbnails for
 * frames taken from each video. mediaDataObjects is shared under mediaLock and the file cursor
 * under queryLock, and Initialize must run before SetSourceActive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MediaSourcesTV;
using System.Collections;
using WMPLib;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Evritra.SimpleTapAddOns;
using DalriVik.SimpleTapAddOns.Model;
using DalriVik.SimpleTapAddOns.ViewModel;
using System.Windows.Input;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Shell;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Globalization;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns
{
    /// <summary>
    /// Class - DalriVik_UI
    /// </summary>
    public partial class DalriVik_UI : UserControl, IDisposable, IMediaSource
    {
        #region Properties
        /// <summary>
        /// Button images for the gallery, list, max, maximize and restore states, each in inactive,
        /// active and hover forms. They are loaded when the control loads and swapped by the click
        /// and mouse enter or leave handlers, which compare the current Source by reference to tell
        /// the hover form from the active one.
        /// </summary>
        BitmapImage GalleryInact;
        BitmapImage GalleryAct;
        BitmapImage GalleryHover;
        BitmapImage ListInact;
        BitmapImage ListAct;
        BitmapImage ListHover;
        BitmapImage MaxInact;
        BitmapImage MaxAct;
        BitmapImage MaxHover;
        BitmapImage MaximizeInact;
        BitmapImage MaximizeAct;
        BitmapImage MaximizeHover;
        BitmapImage RestoreInact;
        BitmapImage RestoreAct;
        BitmapImage RestoreHover;

        private List<SourceData> Sources;
        /// <summary>
        /// Holds the most recent plug-in source created while scanning DLLs on load; it is
        /// initialized on the same list view as this control.
        /// </summary>
        IMediaSource obj;

        /// <summary>
        /// View model whose SetMediaPlayerVisibility is called after most navigation actions,
        /// alongside this control's own SetMusicPlayerVisibility.
        /// </summary>
        DalriVikViewModel objDalriVikViewModel = new DalriVikViewModel();

        #region Medial Library & Data

        /// <summary>
        /// Windows Media Player object created in Initialize; its mediaCollection, cast to
        /// IWMPMediaCollection2, is the library that is queried, added to and pruned.
        /// </summary>
        WMPLib.WindowsMediaPlayer mediaplayerclass;
        IWMPMediaCollection2 mediaCollection;
        /// <summary>
        /// Cached query of all media whose MediaType is Video, rebuilt on each later query for all
        /// files so newly added items show up.
        /// </summary>
        IWMPPlaylist AllFilesPlaylist;
        /// <summary>
        /// Result of the playlist collection's getAll, reset to null at the start of every playlist
        /// query.
        /// </summary>
        IWMPPlaylistArray AllPlaylists;
        /// <summary>
        /// Cached once full media access is granted; a refused request is asked again on the next
        /// check.
        /// </summary>
        private bool fullMediaPlayerAccess = false;
        /// <summary>
        /// Maps a file path to its library entry: an IWMPMedia right after it is added, the
        /// MediaData built for it, or null when it could not be added or is not a video. Readers
        /// cast with as MediaData, so a stored IWMPMedia reads as missing and a new MediaData is
        /// built. Writes take mediaLock.
        /// </summary>
        private Hashtable mediaDataObjects;
        /// <summary>
        /// Guards mediaDataObjects and watcherFiles. NewMediaDataObject takes it again while
        /// AddMedia already holds it, which a C# lock allows on the same thread.
        /// </summary>
        private readonly object mediaLock = new object();
        /// <summary>
        /// Held by the GUI worker for its whole pass over queryFiles and by the scan worker while
        /// it resets that query, so the two never move the file cursor at once.
        /// </summary>
        private readonly object queryLock = new object();
        /// <summary>
        /// Reused event arguments raised through SourceWorking when a GUI load starts and when it
        /// completes.
        /// </summary>
        MediaSourcesTV.SourceWorkingEventArgs busy = new MediaSourcesTV.SourceWorkingEventArgs() { IsBusy = true };
        MediaSourcesTV.SourceWorkingEventArgs complete = new MediaSourcesTV.SourceWorkingEventArgs() { IsBusy = false };

        /// <summary>
        /// Timer whose tick stops it and opens the selected playlist's name for editing; Initialize
        /// creates it with a 5 ms interval and leaves it stopped.
        /// </summary>
        private DispatcherTimer newPlaylistTimer;
        /// <summary>
        /// List view passed to Initialize; every column, item, search and launch call of this
        /// source goes through it.
        /// </summary>
        private IMediaListView cf;
        /// <summary>
        /// True while this control is the active source; the GUI worker loop ends and both
        /// ProgressChanged handlers drop items once it turns false.
        /// </summary>
        private bool sourceActive;
        /// <summary>
        /// Videos library loaded in startBackgroundWorker; its folders are both watched and
        /// scanned.
        /// </summary>
        private ShellLibrary shellLibraries;
        /// <summary>
        /// The scan worker reads playlists and scans folders, workerGUI fills the list view, and
        /// PhotoWorker replaces placeholder thumbnails.
        /// </summary>
        private BackgroundWorker worker;
        private BackgroundWorker workerGUI;
        private BackgroundWorker PhotoWorker;
        public Dispatcher photDispatcher;

        /// <summary>
        /// Set while a query method resets a cursor; LoadNextAudioFile and LoadNextAudioPlaylist
        /// sleep in 100 ms steps until it clears.
        /// </summary>
        private bool GettingAudioFiles;
        /// <summary>
        /// Cursor for walking files: the playlist being read, the item last returned and the index
        /// of the next item to read.
        /// </summary>
        private IWMPPlaylist queryFiles;
        private IWMPMedia queryCurrentFile;
        private int queryFilesIndex;
        /// <summary>
        /// The same cursor state for walking playlists.
        /// </summary>
        private IWMPPlaylistArray queryPlaylists;
        private IWMPPlaylist queryCurrentPlaylist;
        private int queryPlaylistIndex;
        /// <summary>
        /// Last thumbnail path chosen by SavePicture or ReplacePicture; ReplacePicture returns it,
        /// so after a failure it returns the value left by an earlier call.
        /// </summary>
        private string currentAlbumImage;

        /// <summary>
        /// Set by sendSourceActiveRequest while a request is in flight and cleared at the end of
        /// SetSourceActive, so a second request is only raised once the first has been handled.
        /// </summary>
        private bool sourceActiveRequest;
        /// <summary>
        /// Set by a playlist double-click so that the first item is launched when the next GUI load
        /// finishes without being cancelled.
        /// </summary>
        private bool launchPlaylist;
        /// <summary>
        /// Marks that a press started on the name of an already selected playlist, which the later
        /// button-down handler turns into edit mode.
        /// </summary>
        private bool editTextBlock;
        /// <summary>
        /// Last plug-in source activated during load.
        /// </summary>
        private IMediaSource last_selected;

        /// <summary>
        /// View state for the maximize and gallery buttons; defaultGridLength keeps the source
        /// column width to return to after maximizing.
        /// </summary>
        private bool isMaximized;
        private MediaSourcesTV.GridLengthAnimation maximizeAnimation;
        private GridLength defaultGridLength;
        private bool isGalleryView;
        /// <summary>
        /// Zero width used as the maximize animation's target and as the value checked when the
        /// animation completes.
        /// </summary>
        private GridLength zeroGridLength = new GridLength(0);

        private delegate string workerdelegate();

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Looks up display text by key for tooltips, labels and the search box placeholder.
        /// </summary>
        CultureInformation objCultureInfo = new CultureInformation();
        /// <summary>
        /// Paths reported by the folder watchers, keyed by full path with the time of the event;
        /// each is removed as soon as it has been handled.
        /// </summary>
        Hashtable watcherFiles = new Hashtable();

        /// <summary>
        /// DalriVik_UI
        /// </summary>
        public DalriVik_UI()
        {
            // Both heights come from the primary screen size; on a screen 1080 pixels high the
            // cover list gets 980 and the right-hand content 1080.
            InitializeComponent();
            //To fix the Album list on 1280x800 Windows Size.
            CoverListView.Height = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height - 100;
            rightcontent.Height = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
        }
        #endregion

        #region Events

        public event EventHandler SourceActive;
        public event EventHandler<ShowContentEventArgs> ShowContent;
        public event EventHandler<ShowContentEventArgs> HideContent;
        public event EventHandler<MediaSourcesTV.SourceWorkingEventArgs> SourceWorking;

        #endregion

        #region Event Handlers

        /// <summary>
        /// DalriVik_Loaded
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void DalriVik_Loaded(object sender, RoutedEventArgs e)
        {
            // Everything below runs inside one try, so an exception at any step, including a
            // failed plug-in load, skips the remaining steps and is only logged.
            try
            {
                // Pack URIs point at images compiled into the DalriVik assembly; the hover forms
                // come from the Rollo files.
                GalleryInact = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/GalleryInact.png"));
                GalleryAct = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/GalleryAct.png"));
                GalleryHover = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/GalleryRollo.png"));
                ListInact = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/ListInact.png"));
                ListAct = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/ListAct.png"));
                ListHover = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/ListRollo.png"));
                MaxInact = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/MaxInact.png"));
                MaxAct = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/MaxAct.png"));
                MaxHover = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/MaxRollo.png"));
                MaximizeInact = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/MaximizeInact.png"));
                MaximizeAct = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/MaximizeAct.png"));
                MaximizeHover = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/MaximizeRollo.png"));
                RestoreInact = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/RestoreInact.png"));
                RestoreAct = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/RestoreAct.png"));
                RestoreHover = new BitmapImage(new Uri(@"pack://application:,,,/DalriVik;component/Images/RestoreRollo.png"));


                // Initial button state: not maximized and in list view, both shown in their active
                // form.
                maxButtonImage1.Source = MaxAct;
                maxButtonImage1.ToolTip = objCultureInfo.RetrieveCultureInfo("maxButton");
                galleryButtonImage.Source = ListAct;

                // Routes presses inside the cover flow to window_MouseDown, which gives it focus.
                this.MouseDown += window_MouseDown;
                // Gives the player control the same list view that this source fills.
                MusicPlayerControl.CoverListView = CoverListView;
                // Sort settings are only defaulted when none are stored yet, to Album ascending; a
                // saved choice is left as it is.
                if (CoverListView.LastSortedColumn == null || CoverListView.LastSortedColumn == string.Empty)
                {
                    CoverListView.SetLastSortedColumn("SortColumn", "Album");
                }
                if (CoverListView.LastSortedDirection == null || CoverListView.LastSortedDirection == string.Empty)
                {
                    CoverListView.SetLastSortedDirection("SortDirection", "Ascending");
                }

                // Busy and complete notifications from the child controls, and below from each
                // plug-in, change this control's cursor.
                UserControl.SourceWorking += MainWindow_SourceWorking;
                MusicPlayerControl.SourceWorking += MainWindow_SourceWorking;
                
                Sources = new List<SourceData>();
                // Finds the folder holding this assembly: CodeBase is a file URI, so its path is
                // unescaped, turning a %20 into a space, and the file name is dropped, leaving the
                // directory searched for DLLs.
                string codebase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codebase);
                string path = Uri.UnescapeDataString(uri.Path);
                path = Path.GetDirectoryName(path);
                DirectoryInfo dir = new DirectoryInfo(path);
                

                // The panel is itself the Media Player Library source.
                Initialize(this.CoverListView);
                // Activating here starts the first GUI load for this source before any plug-in is
                // activated on the same list view.
                SetSourceActive(true);

                // Every DLL in that folder except the WMP interop is loaded and searched for a
                // type named exactly "Source". Each one found is initialized on the same list and
                // made active, and the last instance created stays in obj. An exception from
                // any load or GetTypes jumps to the catch, leaving the labels and tooltips below
                // unset.
                foreach (FileInfo file in dir.GetFiles("*.dll"))
                {
                    // The WMP interop assembly is skipped; every other DLL is loaded into the
                    // process.
                    if (file.Name != "Interop.WMPLib.dll")
                    {
                        Assembly myDLL = Assembly.LoadFrom(file.FullName);
                        Type[] mytypes = myDLL.GetTypes();
                        for (int i = 0; i < mytypes.Length; i++)
                        {
                            if (mytypes[i].Name.Equals("Source"))
                            {
                                // as gives null when the created object is not an IMediaSource;
                                // the search in this DLL then stops without activating anything.
                                obj = Activator.CreateInstance(mytypes[i]) as IMediaSource;
                                if (obj == null)
                                {
                                    break;
                                }
                                obj.SourceWorking += MainWindow_SourceWorking;
                                obj.Initialize(this.CoverListView);
                                obj.SetSourceActive(true);
                                last_selected = obj;
                                break;
                            }
                        }
                    }
                }

                // A separate lookup object fetches the localized labels and tooltips; the max
                // button tooltip set earlier in this handler is replaced here.
                CultureInformation objcultureInfo = new CultureInformation();
                this.searchBox.ToolTip = objcultureInfo.RetrieveCultureInfo("DalriVikUISearchTooltip");
                btnGo.Content = objcultureInfo.RetrieveCultureInfo("DalriVikUIGoContent");
                btnGo.ToolTip = objcultureInfo.RetrieveCultureInfo("DalriVikUIGoTooltip");
                lblHeading.Content = objcultureInfo.RetrieveCultureInfo("DalriVikUIHeadingContent");
                lblHeading.ToolTip = objcultureInfo.RetrieveCultureInfo("DalriVikUIHeadingToolTip");
                imgHeading.ToolTip = objcultureInfo.RetrieveCultureInfo("DalriVikUIImageTooltip");
                maxButtonImage1.ToolTip = objcultureInfo.RetrieveCultureInfo("DalriVikUIMaxTooltip");
                galleryButtonImage.ToolTip = objcultureInfo.RetrieveCultureInfo("DalriVikUIGalleryTooltip");
                maxButtonImage1.ToolTip = objcultureInfo.RetrieveCultureInfo("DalriVikUIMaxTooltip");
                this.searchBox.RoundedLabel.Content = objcultureInfo.RetrieveCultureInfo("DalriVikUISearchTooltip");

            }
            catch(Exception ex)
            {
                // Failures are logged with the handler name and not rethrown, leaving the control
                // partly set up.
                CLog.writeException(ex.Message, "DalriVik_Loaded", ex, 0, null, null);
            }
        }

        #endregion

        #region System Methods

        public Window Owner { get; set; }

        #endregion

            #region IMediaSource Implementation

            /// <summary>
            /// Fixed ordering value reported to the host through IMediaSource.
            /// </summary>
            public int Rank
            {
                get { return 5; }
            }
            /// <summary>
            /// Fixed heading text; unlike the labels set on load it is not looked up by culture.
            /// </summary>
            public string Heading
            {
                get { return "Media Player Library"; }
            }

            /// <summary>
            /// Initialize
            /// </summary>
            /// <param name="mediaListView">mediaListView</param>
            /// <returns>If success returns true else returns false</returns>
            public bool Initialize(IMediaListView mediaListView)
            {
                // Returns true even when a step throws; the failure is only logged, and later
                // steps such as starting the scan worker are skipped.
                try
                {
                    this.cf = mediaListView;
                    // mediaCollection stays null when the player's collection does not support
                    // IWMPMediaCollection2.
                    mediaplayerclass = new WMPLib.WindowsMediaPlayer();
                    if (mediaplayerclass != null)
                        mediaCollection = (mediaplayerclass.mediaCollection as IWMPMediaCollection2);

                    // A fresh table on every Initialize call, so nothing loaded before is found in
                    // it.
                    this.mediaDataObjects = new Hashtable();

                    // The search box starts with the placeholder text that the search handlers
                    // compare against and clear.
                    this.searchBox.Text = this.objCultureInfo.RetrieveCultureInfo("RoundedLabel");
                    this.txtHeadingPanel.Text = this.objCultureInfo.RetrieveCultureInfo("PropHeading");
                    this.searchBox.HorizontalAlignment = HorizontalAlignment.Left;
                    this.searchBox.KeyUp += this.searchBox_KeyUp;

                    // Created stopped; PlaylistTimerTick stops it again on its first tick, so each
                    // start gives a single tick.
                    this.newPlaylistTimer = new DispatcherTimer();
                    this.newPlaylistTimer.Interval = TimeSpan.FromMilliseconds(5);
                    this.newPlaylistTimer.Tick += this.PlaylistTimerTick;
                    this.newPlaylistTimer.Stop();

                    // The scan worker starts right away; the GUI worker is only built here and is
                    // first run by SetSourceActive.
                    startBackgroundWorker();
                    setupBackgroundWorkerGUI();
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "InitializeView", exception, 0, null, null);
                }

                return true;
            }

            /// <summary>
            /// Only asks the GUI worker to stop; the scan and photo workers and the folder watchers
            /// are left running.
            /// </summary>
            public void Uninitialize()
            {
                if (this.workerGUI != null)
                    this.workerGUI.CancelAsync();
            }

            /// <summary>
            /// Disposes and clears the scan and GUI workers and asks a busy PhotoWorker to cancel;
            /// the watchers and player object are not touched here. Errors are logged.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    if (this.worker != null)
                    {
                        this.worker.Dispose();
                        this.worker = null;
                    }

                    if (this.workerGUI != null)
                    {
                        this.workerGUI.Dispose();
                        this.workerGUI = null;
                    }

                    if (this.PhotoWorker != null)
                        if (this.PhotoWorker.IsBusy)
                            this.PhotoWorker.CancelAsync();
                    GC.SuppressFinalize(this);
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "Dispose", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Called with true to load the list and with false when another source takes over.
            /// </summary>
            public void SetSourceActive(bool isActive)
            {
                try
                {
                    if (isActive)
                    {
                        // Every activation starts from an empty list, even when already active,
                        // because the GUI worker refills it from scratch.
                        this.cf.ClearAllItems();
                        // Columns are built only on the switch from inactive to active: a 30-wide
                        // play button column, then Track 36, Title 300, Artist 80, Album 125 and
                        // Genre 80.
                        if (!this.sourceActive)
                        {
                            this.sourceActive = true;
                            this.cf.RemoveAllColumns();
                            this.cf.AddPlayButtonColumnToView(30, false);

                            this.cf.AddColumnToView("Track", 36);
                            this.cf.AddColumnToView("Title", 300);
                            this.cf.AddColumnToView("Artist", 80);
                            this.cf.AddColumnToView("Album", 125);
                            this.cf.AddColumnToView("Genre", 80);
                        }

                        // Nothing is loaded until setupBackgroundWorkerGUI has created the worker
                        // in Initialize.
                        if (this.workerGUI != null)
                        {
                            // A thumbnail pass still running is cancelled and its worker dropped,
                            // since a new pass starts after this load completes.
                            if (this.PhotoWorker != null)
                            {
                                this.PhotoWorker.CancelAsync();
                                this.PhotoWorker = null;
                            }

                            // A running load cannot be started again directly; cancelling it makes
                            // workerGUI_Completed see a cancelled run and start a new one, which
                            // reads the playlist selection again.
                            if (this.workerGUI.IsBusy)
                            {
                                this.workerGUI.CancelAsync();
                            }
                            else
                            {
                                startBackgroundWorkerGUI();
                            }
                        }
                    }
                    else
                    {
                        // Deactivating resets the label inside allmusicButton to normal weight and
                        // the default selection colour.
                        this.sourceActive = false;
                        ((Label)this.allmusicButton.Content).Foreground = MediaColors.DefaultSelection;
                        ((Label)this.allmusicButton.Content).FontWeight = FontWeights.Normal;
                    }

                    // Clearing this lets the next sendSourceActiveRequest raise SourceActive
                    // again.
                    this.sourceActiveRequest = false;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "SetSourceActive", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Event - MediaAdded
            /// </summary>
            public event EventHandler<MediaAddedEventArgs> MediaAdded;

            /// <summary>
            /// Overload for callers that are not the scan worker, such as the folder watchers;
            /// items reach the list view through the dispatcher.
            /// </summary>
            public void AddMedia(object sender, MediaAddedEventArgs eventArgs)
            {
                this.AddMedia(sender, eventArgs, false);
            }

            /// <summary>
            /// AddMedia
            /// </summary>
            /// <param name="sender">sender</param>
            /// <param name="eventArgs">eventArgs</param>
            /// <param name="inWorkerThread">True when called from the background worker</param>
            public void AddMedia(object sender, MediaAddedEventArgs eventArgs, bool inWorkerThread)
            {
                // The whole body runs under mediaLock; the try statement is what the lock guards.
                lock (this.mediaLock)
                try
                {
                    // Any entry already stored for the path is removed, so the file is always
                    // passed to the library's add below.
                    if (mediaDataObjects.ContainsKey(eventArgs.FileName))
                        mediaDataObjects.Remove(eventArgs.FileName);

                    if (mediaDataObjects[eventArgs.FileName] == null)
                    {
                        try
                        {
                            // A failed add leaves a null entry and the file is skipped.
                            mediaDataObjects[eventArgs.FileName] = mediaCollection.add(eventArgs.FileName);
                        }
                        catch
                        {
                            mediaDataObjects[eventArgs.FileName] = null;
                        }

                        if (mediaDataObjects[eventArgs.FileName] != null)
                        {
                            IWMPMedia media = mediaDataObjects[eventArgs.FileName] as IWMPMedia;

                            if (media != null)
                            {
                                // Only media whose MediaType starts with "video", in any case, are
                                // kept; anything else is removed from the library again and its
                                // entry set to null.
                                string mediaType = media.getItemInfo("MediaType");
                                if (mediaType != null && mediaType.StartsWith("video", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Builds the view item from the library attributes.
                                    // SavePicture supplies an existing thumbnail or writes a
                                    // placeholder, and NewMediaDataObject stores this MediaData in
                                    // the table under the media's sourceURL.
                                    MediaData data = this.NewMediaDataObject(media.sourceURL, media.getItemInfo("Title"), media.getItemInfo("Artist"), media.getItemInfo("Album"), media.getItemInfo("Genre"), this.SavePicture(media), media, media.getItemInfo("OriginalIndex"));
                                    if (this.sourceActive && data != null)
                                    {
                                        // On the scan worker, progress code 20 hands the item to
                                        // worker_ProgressChanged on the UI thread; from other
                                        // threads it is queued on the application dispatcher at
                                        // Send priority. Either way nothing is added while the
                                        // source is inactive.
                                        if (inWorkerThread)
                                            this.worker.ReportProgress(20, data);
                                        else
                                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (ThreadStart)delegate()
                                            {
                                                this.cf.AddItemToView(data);
                                            });
                                    }
                                }
                                else
                                {
                                    this.mediaCollection.remove(media, false);
                                    this.mediaDataObjects[eventArgs.FileName] = null;
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "AddMedia", exception, 0, null, null);
                }
            }

            /// <summary>
            /// ReplacePicture
            /// </summary>
            /// <param name="vName">vName</param>
            /// <param name="imgPath">imgPath</param>
            public string ReplacePicture(string vName, string imgPath)
            {
                // Turns a placeholder thumbnail into a frame from the video. A path without the
                // "@@@" marker is already a real thumbnail and is returned as it is.
                try
                {
                    if (imgPath.Contains("@@@"))
                    {
                        // The video is opened with WPF's MediaPlayer, muted, moved 9 seconds in
                        // and played; the calling thread then sleeps 5 seconds so a frame is ready
                        // before it is drawn.
                        MediaPlayer vPlayer = new MediaPlayer();
                        vPlayer.ScrubbingEnabled = true;
                        vPlayer.Open(new Uri(vName));
                        vPlayer.Position = TimeSpan.FromSeconds(9);
                        vPlayer.Play();
                        vPlayer.Volume = 0;
                        vPlayer.IsMuted = true;
                        Thread.Sleep(5000);
                        DrawingVisual dVisual = new DrawingVisual();
                        // The frame is drawn into a 320 by 240 bitmap, the size of every generated
                        // thumbnail.
                        RenderTargetBitmap rBitmap = new RenderTargetBitmap(320, 240, 0, 96, PixelFormats.Default);


                        using (DrawingContext dc = dVisual.RenderOpen())
                        {
                            dc.DrawVideo(vPlayer, new Rect(0, 0, 320, 240));
                        }

                        rBitmap.Render(dVisual);
                        // Example: for vName "C:\Videos\Trip.wmv", position is the last backslash,
                        // videoFileName is "Trip.wmv" and the file becomes "Trip.jpg" in the DalriVik
                        // folder under roaming application data, the same name SavePicture looks
                        // for on later loads.
                        int position = vName.LastIndexOf(@"\");
                        string videoFileName = vName.Substring(position + 1, vName.Length - position - 1);
                        string[] namearry = videoFileName.Split('.');
                        string fileName = namearry[0] + ".jpg";
                        string folderName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Evritra\\SimpleTap\\DalriVik";
                        fileName = Path.Combine(folderName, fileName);
                        // The frame is saved as JPEG under the name SavePicture checks, and the
                        // placeholder file is then deleted so later loads find the real thumbnail.
                        FileStream newFile = new FileStream(fileName, System.IO.FileMode.OpenOrCreate);
                        JpegBitmapEncoder encoder = new JpegBitmapEncoder();

                        encoder.Frames.Add(BitmapFrame.Create(rBitmap));
                        encoder.Save(newFile);
                        newFile.Flush();
                        newFile.Close();

                        if (System.IO.File.Exists(imgPath) == true)
                            System.IO.File.Delete(imgPath);

                        vPlayer.Close();

                        // This new JPEG path is returned, and PhotoWorker_DoWork stores it back
                        // into the item's ImageFile.
                        this.currentAlbumImage = fileName;
                    }
                    else
                        this.currentAlbumImage = imgPath;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "Save Picture", exception, 0, null, null);
                }

                return this.currentAlbumImage ;
            }

            /// <summary>
            /// Chooses the thumbnail path for a library item from its file name. For a source URL
            /// "C:\Videos\Trip.wmv" the base name is "Trip": if Trip.jpg exists in the DalriVik
            /// application data folder that path is returned, otherwise the generic TV image is
            /// written as Trip@@@.jpg and that path returned. Only the text before the first dot is
            /// kept, so "My.Trip.wmv" maps to "My".
            /// </summary>
            private string SavePicture(IWMPMedia m)
            {             

                int position = m.getItemInfo("SourceURl").LastIndexOf(@"\");
                string videoFileName = m.getItemInfo("SourceURl").Substring(position + 1, m.getItemInfo("SourceURl").Length - position - 1);
                string[] namearry = videoFileName.Split('.');
                string folderName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Evritra\\SimpleTap\\DalriVik";

                // The folder is created on first use so both the placeholder and ReplacePicture's
                // JPEG can be written there.
                if (!System.IO.Directory.Exists(folderName))
                    System.IO.Directory.CreateDirectory(folderName);

                // The "@@@" in this name is the marker that PhotoWorker_DoWork and ReplacePicture
                // look for to know a thumbnail still needs a real frame.
                string pngimgstr = Path.Combine(folderName, namearry[0] + @"@@@.jpg");

                string jpgimgstr = Path.Combine(folderName, namearry[0] + ".jpg");


                if (File.Exists(jpgimgstr) == false)
                {
                    BitmapImage bImg = new BitmapImage();
                    bImg.BeginInit();
                    bImg.UriSource = new Uri(@"pack://application:,,,/DalriVik;component/Images/GenericTVLg.png");
                    bImg.EndInit();

                    // The packed image is converted to a System.Drawing.Bitmap so it can be saved
                    // to disk.
                    System.Drawing.Bitmap newBitmap = bitclass.ToWinFormsBitmap(bImg);
                    newBitmap.Save(pngimgstr);
                    this.currentAlbumImage = pngimgstr;

                    return this.currentAlbumImage;
                }
                else
                {
                    this.currentAlbumImage = jpgimgstr;
                    return this.currentAlbumImage;
                }
            }

            /// <summary>
            /// Builds the view item for a video and records it in mediaDataObjects under its file
            /// path, so the GUI worker reuses it on later passes. The track text is parsed in the
            /// current culture: "7" gives 7, while null, empty or "7/12" give 0. If a step throws,
            /// the partly filled object is still returned.
            /// </summary>
            private MediaData NewMediaDataObject(string file, string title, string artist, string album, string genre, string imagefile, object data, string track)
            {
                MediaData vid = new MediaData();

                try
                {
                    vid.Owner = this;
                    vid.FileType = MediaType.Video;
                    vid.File = file;
                    vid.Title = title;
                    vid.Artist = artist;
                    vid.Album = album;
                    vid.Genre = genre;
                    vid.ImageFile = imagefile;
                    vid.Data = data;

                    int trackInt = 0;
                    if (Int32.TryParse(track, NumberStyles.Integer, CultureInfo.CurrentCulture, out trackInt))
                        vid.Track = trackInt;
                    else
                        vid.Track = 0;

                    // Taken again while AddMedia already holds the lock, which a C# lock allows on
                    // the same thread.
                    lock (this.mediaLock)
                        this.mediaDataObjects[file] = vid;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "New Media Data Object", exception, 0, null, null);
                }

                return vid;
            }

            #endregion

            #region Background Workers

            private void startBackgroundWorker()
            {
                try
                {
                    // Loads the Videos library read-only; each of its folders that exists on disk
                    // gets a watcher for .wmv files in it and its subfolders.
                    this.shellLibraries = ShellLibrary.Load(KnownFolders.VideosLibrary, true);

                    foreach (ShellFileSystemFolder shellFolders in this.shellLibraries)
                    {
                        if (Directory.Exists(shellFolders.Path) == true)
                        {
                            FileSystemWatcher watcher = new FileSystemWatcher(shellFolders.Path, "*.wmv");
                            watcher.IncludeSubdirectories = true;
                            // Attribute and last-write changes raise Changed; Created, Renamed and
                            // Changed all end in watcher_FileChanged, which adds the file through
                            // AddMedia.
                            watcher.NotifyFilter = NotifyFilters.Attributes | NotifyFilters.LastWrite;
                            watcher.Created += this.watcher_FileChanged;
                            watcher.Renamed += this.watcher_FileChanged;
                            watcher.Changed += this.watcher_FileChanged;
                            watcher.EnableRaisingEvents = true;
                        }
                    }

                    // The scan worker cannot be cancelled and runs a single time, started at once
                    // from Initialize.
                    worker = new BackgroundWorker();
                    worker.WorkerReportsProgress = true;
                    worker.WorkerSupportsCancellation = false;
                    worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                    worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_Completed);
                    worker.RunWorkerAsync();
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "Start Background Worker", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Runs on the scan worker thread: first the playlists, then a reset of the file query
            /// under queryLock, then a recursive scan of each library folder for .wmv files the
            /// library does not hold yet.
            /// </summary>
            private void worker_DoWork(object sender, DoWorkEventArgs e)
            {
                QueryMediaPlayerForAudioLists();
                while (LoadNextAudioPlaylist())
                {
                    // Playlists named like the localized heading tooltip or "All Video" are left
                    // out; every other playlist with a video item is sent with progress code 10 so
                    // worker_ProgressChanged adds it to the playlist box on the UI thread.
                    if (CurrentAudioPlaylistName != objCultureInfo.RetrieveCultureInfo("DalriVikUIHeadingToolTip") && CurrentAudioPlaylistName != "All Video")
                    {                        
                        PlaylistData list = new PlaylistData();
                        list.Name = CurrentAudioPlaylistName;
                        list.Data = CurrentAudioPlaylistObject;
                        if (worker != null)
                            worker.ReportProgress(10, list);
                    }
                }

                // Waits for any GUI pass holding queryLock, then points queryFiles back at all
                // video media.
                lock (this.queryLock)
                    QueryMediaPlayerForAudioFiles();
                // ScanMusicDirectory logs failures inside each folder itself; the folder loop only
                // runs over the library loaded at start.
                try
                {
                    foreach (ShellFileSystemFolder shellFolders in this.shellLibraries)
                    {
                        ScanMusicDirectory(shellFolders.Path);
                    }
                }
                catch (Exception ex)
                {
                    string str = ex.ToString();
                }
            }

            /// <summary>
            /// Runs on the UI thread when the playlist read and the library scan are done.
            /// </summary>
            private void worker_Completed(object sender, RunWorkerCompletedEventArgs e)
            {
                // Only exceptions thrown out of worker_DoWork, such as a failing playlist read,
                // arrive here.
                if (e.Error != null)
                    CLog.writeException(e.Error.Message, "worker_Completed", e.Error, 0, null, null);
            }

            /// <summary>
            /// Progress values are message codes, not percentages: 10 carries a PlaylistData for
            /// the playlist box, 20 a MediaData for the list view, which is dropped while the
            /// source is inactive.
            /// </summary>
            private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                if (e.ProgressPercentage == 10)
                    this.listboxPlaylist.Items.Add(e.UserState as PlaylistData);
                else if (e.ProgressPercentage == 20 && this.sourceActive)
                {
                    this.cf.AddItemToView(e.UserState as MediaData);
                }
            }
            /// <summary>
            /// Walks a folder and all its subfolders depth-first, adding each .wmv file through the
            /// worker path of AddMedia. An exception is logged and ends the walk of that folder and
            /// its remaining subfolders, while the parent call goes on with the next sibling
            /// folder.
            /// </summary>
            private void ScanMusicDirectory(string musicDir)
            {
                try
                {
                    DirectoryInfo dir = new DirectoryInfo(musicDir);
                    MediaAddedEventArgs eventArgs;

                    foreach (FileInfo file in dir.GetFiles("*.wmv"))
                    {
                        // The library is searched by exact SourceURL, so a file already known
                        // under its full path gives a non-empty result.
                        IWMPPlaylist playlist = this.mediaCollection.getByAttribute("SourceURL", file.FullName);

                        //Add media to library only if it is not there.
                        if (playlist.count != 0)
                        {
                            continue;
                        }

                        eventArgs = new MediaAddedEventArgs();
                        eventArgs.FileName = file.FullName;
                        this.AddMedia(this, eventArgs, true);
                    }

                    foreach (DirectoryInfo subDirs in dir.GetDirectories())
                        ScanMusicDirectory(subDirs.FullName);
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "Scan Music Directory", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Runs on a watcher thread for each .wmv change. Under mediaLock the path is recorded,
            /// the first key of the table is passed to AddMedia and then removed. As every call
            /// adds one path and removes one before releasing the lock, the table is empty between
            /// calls and the path handled is the one just recorded.
            /// </summary>
            private void watcher_FileChanged(object sender, FileSystemEventArgs fsea)
            {
                if (fsea.ChangeType == WatcherChangeTypes.Deleted)
                    return;

                lock (this.mediaLock)
                {
                watcherFiles[fsea.FullPath] = DateTime.Now;
                if (watcherFiles.Count > 0)
                {
                    string fileName = null;

                    ArrayList arryfiles = new ArrayList(this.watcherFiles.Keys);
                    fileName = arryfiles[0] as string;

                    if (fileName != null)
                    {
                        string s1 = null;
                        FileInfo file = new FileInfo(fileName);
                        if (file != null)
                        {
                            MediaAddedEventArgs eventArgs = new MediaAddedEventArgs();
                            eventArgs.FileName = fileName;
                            // The two-argument AddMedia is used because this is not the scan
                            // worker; it re-enters mediaLock and posts the new item to the
                            // dispatcher.
                            this.AddMedia(this, eventArgs);
                        }
                        watcherFiles[fileName] = null;
                        s1 = fileName;

                        if (s1 != null)
                            watcherFiles.Remove(s1);
                    }
                    arryfiles = null;
                }
                }
            }

            /// <summary>
            /// Builds the GUI worker with progress and cancellation but does not start it;
            /// startBackgroundWorkerGUI does.
            /// </summary>
            private void setupBackgroundWorkerGUI()
            {
                this.workerGUI = new BackgroundWorker();

                this.workerGUI.WorkerReportsProgress = true;
                this.workerGUI.WorkerSupportsCancellation = true;

                this.workerGUI.DoWork += new DoWorkEventHandler(this.workerGUI_DoWork);
                this.workerGUI.ProgressChanged += new ProgressChangedEventHandler(this.workerGUI_ProgressChanged);
                this.workerGUI.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.workerGUI_Completed);
            }

            /// <summary>
            /// Starts one load of the list view. It raises SourceWorking as busy, reads the
            /// playlist selection on the UI thread and passes it as the worker argument: a selected
            /// PlaylistData loads that playlist, null loads all video media. RunWorkerAsync throws
            /// if the worker is still busy, so callers start it only when idle or from the
            /// completed handler.
            /// </summary>
            private void startBackgroundWorkerGUI()
            {
                if (this.SourceWorking != null)
                    this.SourceWorking(this, this.busy);

                PlaylistData PlaylistOnXLVideoApp = (PlaylistData)listboxPlaylist.SelectedItem;
                if (PlaylistOnXLVideoApp != null)
                {
                    // Tells the list view whether it is showing a playlist or the whole library.
                    this.cf.CurrentViewIsPlaylist = true;
                }
                else
                {
                    this.cf.CurrentViewIsPlaylist = false;
                }
                this.workerGUI.RunWorkerAsync(PlaylistOnXLVideoApp);
            }

            private void workerGUI_DoWork(object sender, DoWorkEventArgs e)
            {
                try
                {
                    PlaylistData PlaylistOnXLVideoApp;
                    PlaylistOnXLVideoApp = (PlaylistData)e.Argument;
                    // queryLock is held for the whole pass, so the scan worker's reset of the file
                    // query waits until this loop ends.
                    lock (this.queryLock)
                    {
                    // A playlist's Data is its IWMPPlaylist and is walked item by item; otherwise
                    // all video media are walked.
                    if (PlaylistOnXLVideoApp != null)
                    {
                        QueryMediaPlayerForAudioFiles(PlaylistOnXLVideoApp.Data);
                    }
                    else
                    {
                        QueryMediaPlayerForAudioFiles();
                    }
                    // Stops at the end of the query, when the source is deactivated, or once a
                    // cancel has been seen.
                    while (this.sourceActive && this.LoadNextAudioFile() && !e.Cancel)
                    {
                        MediaData data = null;
                        // A cached MediaData is reused; an IWMPMedia left in the table by AddMedia
                        // reads as null here, so a MediaData is built and replaces it.
                        if (CurrentAudioFileSource != null)
                            data = this.mediaDataObjects[CurrentAudioFileSource] as MediaData;

                        if (data == null)
                        {
                            // Arguments are read left to right from the current item; reading
                            // CurrentAudioFileImage runs SavePicture, which can write a
                            // placeholder file.
                            data = this.NewMediaDataObject(CurrentAudioFileSource, GetCurrentAudioFileInfo("Title"), GetCurrentAudioFileInfo("Artist"), GetCurrentAudioFileInfo("Album"), GetCurrentAudioFileInfo("Genre"), CurrentAudioFileImage, CurrentAudioFileObject, GetCurrentAudioFileInfo("OriginalIndex"));
                        }

                        if (this.workerGUI != null)
                        {
                            // A pending cancel becomes e.Cancel so the loop ends and
                            // workerGUI_Completed sees a cancelled run; otherwise the item goes to
                            // workerGUI_ProgressChanged with code 0.
                            if (this.workerGUI.CancellationPending)
                                e.Cancel = true;
                            else
                                this.workerGUI.ReportProgress(0, data);
                        }
                    }
                    }

                    // Code 100 marks a finished pass; workerGUI_ProgressChanged acts only on code
                    // 0, so nothing is added for it.
                    if (this.sourceActive && !e.Cancel && this.workerGUI != null)
                        this.workerGUI.ReportProgress(100);
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "WorkerGUI Do Work", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Runs on the UI thread; items that arrive after the source went inactive are dropped.
            /// </summary>
            private void workerGUI_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                if (this.sourceActive && e.ProgressPercentage == 0)
                {
                    this.cf.AddItemToView(e.UserState as MediaData);
                }
            }

            /// <summary>
            /// Runs on the UI thread after each pass: raises SourceWorking as complete, logs any
            /// error, restarts a cancelled pass or launches the first item after a double-click,
            /// then hooks property change handlers and starts a new thumbnail pass.
            /// </summary>
            private void workerGUI_Completed(object sender, RunWorkerCompletedEventArgs e)
            {
                if (this.SourceWorking != null)
                    this.SourceWorking(this, complete);

                if (e.Error != null)
                    CLog.writeException(e.Error.Message, "workerGUI_Completed", e.Error,0,null,null);

                // Restarting here completes a cancel requested in SetSourceActive; the worker is
                // idle by the time this handler runs, so RunWorkerAsync is allowed.
                if (e.Cancelled)
                    startBackgroundWorkerGUI();
                else if (this.launchPlaylist)
                {
                    // The flag is cleared before launching so each double-click leads to one
                    // launch.
                    this.launchPlaylist = false;
                    this.cf.LaunchItem(0);
                }


                HookupChangeEventHandlers();

                // The thumbnail worker gets the list view's item collection as its argument,
                // copies it before walking, and its results are written back by index on the UI
                // thread.
                PhotoWorker = new BackgroundWorker();
                PhotoWorker.DoWork += new DoWorkEventHandler(PhotoWorker_DoWork);
                PhotoWorker.WorkerReportsProgress = true;
                PhotoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PhotoWorker_RunWorkerCompleted);
                PhotoWorker.WorkerSupportsCancellation = true;
                PhotoWorker.ProgressChanged += new ProgressChangedEventHandler(PhotoWorker_ProgressChanged);
                PhotoWorker.RunWorkerAsync(CoverListView.MyDataCollection);

            }
            /// <summary>
            /// Looks up the changed property by name through reflection and reads its value from
            /// the item.
            /// </summary>
            private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                string propertyName = e.PropertyName;
                MediaData mdata = (MediaData)sender;
                System.Reflection.PropertyInfo outPI = typeof(MediaData).GetProperty(propertyName);
                object value = outPI.GetValue(mdata, null);
            }

            /// <summary>
            /// Subscribes HandlePropertyChanged to each item currently in the list view's
            /// collection.
            /// </summary>
            private void HookupChangeEventHandlers()
            {
                // Hookup the property change event handler
                foreach (MediaData mdata in CoverListView.MyDataCollection)
                {
                    HookupChangeEventHandler(mdata);
                }
            }
            private void HookupChangeEventHandler(MediaData mdata)
            {
                // Hookup the property change event handler
                mdata.PropertyChanged += new PropertyChangedEventHandler(HandlePropertyChanged);
            }

            /// <summary>
            /// Runs on the UI thread. The progress value is the item's index, and writing the item
            /// back into that slot replaces it in the observable collection so the view picks up
            /// its new ImageFile. Reports that arrive after a cancel was requested are ignored.
            /// </summary>
            private void PhotoWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                if (((BackgroundWorker)sender).CancellationPending)
                    return;
                CoverListView.MyDataCollection[e.ProgressPercentage] = (MediaData)e.UserState;
            }

            private void PhotoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {

            }

            /// <summary>
            /// Walks a copy of the collection so changes made on the UI thread do not break the
            /// enumeration. Each item whose ImageFile still has the "@@@" marker gets a frame from
            /// ReplacePicture, which takes at least 5 seconds per video. A pending cancel ends the
            /// loop after a one second pause; otherwise the item is reported with its index as the
            /// progress value.
            /// </summary>
            private void PhotoWorker_DoWork(object sender, DoWorkEventArgs e)
            {
                BackgroundWorker photoWorker = (BackgroundWorker)sender;
                ObservableCollection<MediaData> data = new ObservableCollection<MediaData>((ObservableCollection<MediaData>)e.Argument);
                foreach (MediaData mp in data)
                {
                    // IndexOf returns the first equal item, which matches the item's slot in the
                    // source collection as it was when copied.
                    int position = data.IndexOf(mp);

                    if(mp.ImageFile.Contains("@@@"))
                    {                       

                        mp.ImageFile = ReplacePicture(mp.File, mp.ImageFile);                           
                    }                       

                    if (photoWorker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        System.Threading.Thread.Sleep(1000);

                        break;
                    }
               
                    else
                        photoWorker.ReportProgress(position, mp);
                 
                }
            }

        #endregion

            #region Background Worker : Deasync WMP Calls
            /// <summary>
            /// QueryMediaPlayerForAudioFiles
            /// </summary>
            public void QueryMediaPlayerForAudioFiles()
            {
                this.QueryMediaPlayerForAudioFiles(null);
            }

            /// <summary>
            /// QueryMediaPlayerForAudioFiles
            /// </summary>
            /// <param name="windowsMediaPlayerPlaylist">windowsMediaPlayerPlaylist</param>
            public void QueryMediaPlayerForAudioFiles(object windowsMediaPlayerPlaylist)
            {
                    // Resets the file cursor to the start of either the given playlist, which must
                    // be an IWMPPlaylist, or all video media. GettingAudioFiles stays true
                    // meanwhile so LoadNextAudioFile waits instead of reading a half-reset cursor;
                    // an exception clears it and is logged.
                    try
                    {
                        this.GettingAudioFiles = true;

                        if (windowsMediaPlayerPlaylist == null)
                        {
                            // The first call builds the all-videos query; later calls fetch the
                            // collection again and rebuild it, so media added since are included.
                            if (this.AllFilesPlaylist == null)
                            {
                                if (this.mediaplayerclass != null && this.mediaCollection != null)
                                    this.AllFilesPlaylist = this.mediaCollection.getByAttribute("MediaType", "Video");
                            }
                            else
                            {
                                mediaCollection = (this.mediaplayerclass.mediaCollection as IWMPMediaCollection2);
                                if (mediaCollection != null)
                                    this.AllFilesPlaylist = this.mediaCollection.getByAttribute("MediaType", "Video");
                            }

                            this.queryFiles = AllFilesPlaylist;
                        }
                        else
                            this.queryFiles = (IWMPPlaylist)windowsMediaPlayerPlaylist;

                        this.queryFilesIndex = 0;

                        this.queryCurrentFile = null;

                        this.GettingAudioFiles = false;
                    }
                    catch (Exception exception)
                    {
                        CLog.writeException(exception.Message, "Query Media Player For Audio Files", exception, 0, null, null);
                        this.GettingAudioFiles = false;
                    }
                
            }

            /// <summary>
            /// Moves to the next item whose source file exists on disk and returns true, or returns
            /// false at the end. Example: with three items where the first file has been deleted,
            /// the first call reads items 0 and 1, returns with item 1 current and leaves the index
            /// at 2. Exceptions are logged and give false.
            /// </summary>
            public bool LoadNextAudioFile()
            {
                try
                {
                    // Once DalriVik_Impl.IsClosed is true this returns false straight away, which
                    // ends the worker loops.
                    if (DalriVik_Impl.IsClosed == false)
                    {
                        // Waits while a query method is resetting the cursor.
                        while (this.GettingAudioFiles == true)
                            System.Threading.Thread.Sleep(100);

                        if (this.queryFiles == null || this.queryFilesIndex >= this.queryFiles.count)
                        {
                            this.queryCurrentFile = null;
                            return false;
                        }
                        else
                        {
                            do
                            {
                                // The post-increment reads the item at the index and moves past
                                // it, so the index always names the next unread item.
                                this.queryCurrentFile = this.queryFiles[this.queryFilesIndex++];
                            }
                            while (this.queryCurrentFile != null && System.IO.File.Exists(CurrentAudioFileSource) == false);

                            if (this.queryCurrentFile == null)
                                return false;
                            else
                                return true;
                        }
                    }
                    else
                        return false;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "LoadNextAudio File", exception, 0, null, null);
                }

                return false;
            }

            public void QueryMediaPlayerForAudioLists()
            {
                this.QueryMediaPlayerForAudioLists(null);
            }

            /// <summary>
            /// Resets the playlist cursor. With a null name the full playlist collection is fetched
            /// again; with any other name only the index and current playlist are reset and
            /// queryPlaylists keeps what it held.
            /// </summary>
            public void QueryMediaPlayerForAudioLists(string name)
            {
                try
                {
                    this.AllPlaylists = null;
                    this.GettingAudioFiles = true;

                    if (name == null || name.Length < 0)
                    {
                        if (this.AllPlaylists == null && this.mediaplayerclass != null && this.mediaplayerclass.playlistCollection != null)
                            this.AllPlaylists = this.mediaplayerclass.playlistCollection.getAll();

                        this.queryPlaylists = AllPlaylists;
                    }

                    this.queryPlaylistIndex = 0;
                    this.queryCurrentPlaylist = null;
                    this.GettingAudioFiles = false;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "Query Media Player For Audio Lists", exception, 0, null, null);
                    this.GettingAudioFiles = false;
                }
            }

            /// <summary>
            /// Advances to the next playlist holding an item whose MediaType contains "video" in
            /// any case. Example: with an audio-only playlist at 0 and a mixed one at 1, a call
            /// from index 0 skips the first, returns true with the second current and leaves the
            /// index at 2. With none left it returns false and clears the current playlist. It has
            /// no try, so its exceptions end worker_DoWork and are logged by worker_Completed.
            /// </summary>
            public bool LoadNextAudioPlaylist()
            {
                if (DalriVik_Impl.IsClosed == false)
                {
                    while (this.GettingAudioFiles == true)
                        System.Threading.Thread.Sleep(100);

                    if (this.queryPlaylists == null || this.queryPlaylistIndex >= this.queryPlaylists.count)
                    {
                        this.queryCurrentPlaylist = null;
                        return false;
                    }

                    bool found = false;
                    while (found == false && this.queryPlaylistIndex < this.queryPlaylists.count)
                    {
                        this.queryCurrentPlaylist = this.queryPlaylists.Item(this.queryPlaylistIndex++);
                        // The inner loop stops at the first video item, so a playlist is read only
                        // until one is found.
                        for (int n = 0; found == false && n < this.queryCurrentPlaylist.count; n++)
                            if (this.queryCurrentPlaylist[n].getItemInfo("MediaType").ToUpper(CultureInfo.InvariantCulture).Contains("VIDEO"))
                                found = true;
                    }

                    if (found == false)
                        this.queryCurrentPlaylist = null;

                    return found;
                }
                else
                    return false;
            }

            /// <summary>
            /// Exposes the playlist last found by LoadNextAudioPlaylist; it and the name below are
            /// null before the first call and after the end.
            /// </summary>
            public object CurrentAudioPlaylistObject
            {
                get
                {
                    return this.queryCurrentPlaylist;
                }
            }

            public string CurrentAudioPlaylistName
            {
                get
                {
                    if (this.queryCurrentPlaylist != null)
                        return this.queryCurrentPlaylist.name;
                    else
                        return null;
                }
            }

            /// <summary>
            /// Finds library items of media type Playlist whose Title equals the name and returns
            /// their source URLs, which are the playlist files; no match gives an empty array.
            /// </summary>
            public string[] getAudioPlaylistSourceURLs(string playlistName)
            {
                IWMPPlaylist p = mediaCollection.getByAttributeAndMediaType("Title", playlistName, "Playlist");

                string[] results = new string[p.count];
                for (int n = 0; n < p.count; n++)
                    results[n] = p[n].sourceURL;

                return results;
            }

            public string renameAudioPlaylist(IWMPPlaylist playlist, string newName)
            {
                // Looked up before renaming because the search matches the old Title.
                string[] sources = this.getAudioPlaylistSourceURLs(playlist.name);

                playlist.name = newName;

                foreach (string source in sources)
                {
                    System.IO.TextWriter tw = new System.IO.StreamWriter(source, true);
                    tw.WriteLine("");
                    tw.Close();
                }
                // Returns the name read back from the playlist, which box_endEditMode then shows
                // and stores.
                return playlist.name;
            }

            /// <summary>
            /// Exposes the item last returned by LoadNextAudioFile; the source, attribute and image
            /// accessors below give null when there is none.
            /// </summary>
            public object CurrentAudioFileObject
            {
                get
                {
                    return this.queryCurrentFile;
                }
            }

            public string CurrentAudioFileSource
            {
                get
                {
                    if (this.queryCurrentFile != null)
                        return this.queryCurrentFile.sourceURL;
                    else
                        return null;
                }
            }

            public string GetCurrentAudioFileInfo(string attribute)
            {
                if (this.queryCurrentFile != null)
                    return this.queryCurrentFile.getItemInfo(attribute);
                else
                    return null;
            }

            /// <summary>
            /// Each read runs SavePicture, which may create the thumbnail folder and write a
            /// placeholder, so reading this property touches the file system.
            /// </summary>
            public string CurrentAudioFileImage
            {
                get
                {
                    if (this.queryCurrentFile != null)
                        return SavePicture(this.queryCurrentFile);
                    else
                        return null;
                }
            }
            #endregion

            #region Background Worker : Album Art

            /// <summary>
            /// Gets a value indicating whether FullMediaPlayerAccess.
            /// </summary>
            private bool checkMediaPlayerAccess()
            {
                // Asks for full media access while it has not been granted; box_endEditMode needs
                // it before creating a playlist. An exception while asking counts as refused.
                if (!this.fullMediaPlayerAccess)
                {
                    IWMPSettings2 setting = (mediaplayerclass.settings as IWMPSettings2);
                    if (setting != null)
                    {
                        try
                        {
                            this.fullMediaPlayerAccess = setting.requestMediaAccessRights("full");
                        }
                        catch
                        {
                            this.fullMediaPlayerAccess = false;
                        }
                    }
                }

                return this.fullMediaPlayerAccess;
            }

            /// <summary>
            /// mediaplayerclass_MediaCollectionChange
            /// </summary>
            private void mediaplayerclass_MediaCollectionChange()
            {
            }

            /// <summary>
            /// FindPicture
            /// </summary>
            /// <param name="media">media</param>
            /// <returns>Return File Info</returns>
            private FileInfo FindPicture(IWMPMedia3 media)
            {
                // Locates cached artwork: the first WM/Picture attribute's URL is split at
                // "localhost/", a * is put before the extension of the part after it, and the
                // Internet cache is searched for a match. A URL ending in "localhost/cover.jpg"
                // gives the pattern "cover*.jpg". No picture, no such part or no extension gives
                // null; an ArgumentException gives null, and other exceptions are rethrown only
                // when ExceptionCheck.IsCritical says so.
                IWMPMetadataPicture picture = null;
                try
                {
                    if (media.getAttributeCountByType("WM/Picture", null) > 0)
                    {
                        picture = media.getItemInfoByType("WM/Picture", null, 0) as IWMPMetadataPicture;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (ArgumentException)
                {
                    return null;
                }
                catch (Exception ex)
                {
                    if (ExceptionCheck.IsCritical(ex)) throw;
                }

                // A non-critical exception caught above leaves picture null, so the method returns
                // null.
                if (picture == null)
                    return null;

                string[] result = picture.URL.Split(new string[] { "localhost/" }, StringSplitOptions.None);

                if (result.Length < 2)
                    return null;

                int i = result[1].LastIndexOf('.');
                if (i == -1)
                    return null;

                // The search starts in the Internet cache folder and continues through all of its
                // subfolders.
                return FindPictureURL(result[1].Insert(i, "*"), Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToString());
            }

            /// <summary>
            /// FindPictureURL
            /// </summary>
            /// <param name="image">image</param>
            /// <param name="startDir">startDir</param>
            /// <returns>The first matching file, or null when none is found</returns>
            private FileInfo FindPictureURL(string image, string startDir)
            {
                // Searches depth-first: files matching the wildcard pattern in this folder first,
                // then each subfolder in turn, returning the first hit or null.
                DirectoryInfo dir = new DirectoryInfo(startDir);
                FileInfo fi, retfi;
                FileInfo[] fileinfo;

                fileinfo = dir.GetFiles(image);

                foreach (FileInfo file in fileinfo)
                {
                    fi = file;

                    retfi = fi;

                    return retfi;
                }

                foreach (DirectoryInfo d in dir.GetDirectories())
                {
                    fi = this.FindPictureURL(image, d.FullName);
                    if (fi != null)
                    {
                        retfi = fi;

                        return retfi;
                    }
                }

                return null;
            }
            #endregion

        #region Action Methods

            /// <summary>
            /// sendSourceActiveRequest
            /// </summary>
            private void sendSourceActiveRequest()
            {
                // Removing before adding leaves MainWindow_SourceActive subscribed once, however
                // often this runs.
                this.SourceActive -= MainWindow_SourceActive;
                this.SourceActive += MainWindow_SourceActive;
                // The flag blocks repeat requests until SetSourceActive clears it; because
                // MainWindow_SourceActive runs inside this raise, the flag is normally clear again
                // before the call returns. Any other subscriber to SourceActive receives the same
                // request.
                if (!sourceActiveRequest && this.SourceActive != null)
                {
                    this.sourceActiveRequest = true;
                    this.SourceActive(this, null);
                }
            }
            #endregion

        #region UI Events

            #region PlayList Listbox Events

            /// <summary>
            /// A change to index -1, as made by allmusicButton and the searches, is ignored; a real
            /// selection clears the search, unstyles allmusicButton and requests activation, which
            /// reloads the list from the selected playlist.
            /// </summary>
            private void listboxPlaylist_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
            {
                if (listboxPlaylist.SelectedIndex != -1)
                {
                    this.cf.ClearSearch();
                    ((Label)allmusicButton.Content).Foreground = MediaColors.DefaultSelection;
                    ((Label)allmusicButton.Content).FontWeight = FontWeights.Normal;

                    sendSourceActiveRequest();

                    SetMusicPlayerVisibility();
                    this.objDalriVikViewModel.SetMediaPlayerVisibility();
                }
            }

            private void listboxPlaylist_MouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                // ContainerFromElement maps the clicked element to its ListBoxItem, or null for a
                // click on empty space, which is ignored.
                ListBoxItem item = ItemsControl.ContainerFromElement(this.listboxPlaylist, e.OriginalSource as DependencyObject) as ListBoxItem;

                if (item != null)
                {
                    if (this.MusicPlayerControl.IsVisible == false && this.contentstack.IsVisible)
                    {
                        this.cf.ClearSearch();
                        this.MusicPlayerControl.Visibility = Visibility.Visible;
                        this.contentstack.Visibility = Visibility.Collapsed;
                        this.coverstack.Visibility = Visibility.Visible;
                    }

                    ((Label)allmusicButton.Content).Foreground = MediaColors.DefaultSelection;
                    ((Label)allmusicButton.Content).FontWeight = FontWeights.Normal;
                    if (sender != null && sender is ListBox && (sender as ListBox).SelectedItem != null)
                    {
                        // launchPlaylist makes workerGUI_Completed start playing the first item
                        // once the reload finishes.
                        launchPlaylist = true;
                        sendSourceActiveRequest();
                    }

                    SetMusicPlayerVisibility();
                }
            }

            /// <summary>
            /// Shows all video media: clearing the selection makes startBackgroundWorkerGUI pass no
            /// playlist, and the running thumbnail pass is cancelled before the reload is
            /// requested.
            /// </summary>
            private void allmusicButton_Click(object sender, RoutedEventArgs e)
            {
                this.cf.ClearSearch();
                ((Label)allmusicButton.Content).FontWeight = FontWeights.Normal;
                listboxPlaylist.SelectedIndex = -1;
                if (this.PhotoWorker!= null)
                {
                    this.PhotoWorker.CancelAsync ();
                }
                sendSourceActiveRequest();

                SetMusicPlayerVisibility();
                this.objDalriVikViewModel.SetMediaPlayerVisibility();
            }

            
            /// <summary>
            /// Switches from the content panel to the player and cover panels only when the player
            /// is hidden and the content panel shown; panel one is made visible every time.
            /// </summary>
            private void SetMusicPlayerVisibility()
            {
                if (this.MusicPlayerControl.IsVisible == false && this.contentstack.IsVisible)
                {
                    this.MusicPlayerControl.Visibility = Visibility.Visible;
                    this.contentstack.Visibility = Visibility.Collapsed;
                    this.coverstack.Visibility = Visibility.Visible;
                    
                    this.two.Visibility = Visibility.Hidden;
                    this.three.Visibility = Visibility.Hidden;
                }

                this.one.Visibility = Visibility.Visible;
            }

            /// <summary>
            /// Enter runs the search: empty text clears it, other text filters the list view and
            /// blanks the player's playlist filter label. When the source is inactive the playlist
            /// selection is cleared and activation requested, which reloads all videos.
            /// </summary>
            private void searchBox_KeyUp(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    if (searchBox.Text == null || searchBox.Text.Length == 0)
                    {
                        cf.ClearSearch();
                    }
                    else
                    {
                        cf.SetSearch(searchBox.Text);
                        TextBlock lblPlaylistFilter = (TextBlock)MusicPlayerControl.FindName("labelSelectedTextBlock");
                        lblPlaylistFilter.Text = "";
                      
                        SetMusicPlayerVisibility();
                        this.objDalriVikViewModel.SetMediaPlayerVisibility();
                    }

                    if (!this.sourceActive)
                    {
                        ((Label)this.allmusicButton.Content).FontWeight = FontWeights.Normal;
                        this.listboxPlaylist.SelectedIndex = -1;
                        this.sendSourceActiveRequest();
                    }
                }
            }

            private void Expander_MouseEnter(object sender, MouseEventArgs e)
            {
                this.Cursor = Cursors.Hand;
            }

            private void Expander_MouseLeave(object sender, MouseEventArgs e)
            {
                this.Cursor = Cursors.Arrow;
            }

            private void PlaylistTimerTick(object sender, EventArgs e)
            {
                // Stopping first makes each timer start give one tick; the selected playlist's
                // container is then searched for its first StackPanel to open the name editor.
                this.newPlaylistTimer.Stop();

                if (listboxPlaylist.SelectedIndex != -1)
                {
                    ListBoxItem lbitem = listboxPlaylist.ItemContainerGenerator.ContainerFromIndex(listboxPlaylist.SelectedIndex) as ListBoxItem;

                    box_startEditMode(this.FindVisualChild<StackPanel>(lbitem));
                }
            }

            /// <summary>
            /// Dragging over or dropping on the playlist box only brings the player into view.
            /// </summary>
            private void listboxPlaylist_DragEnter(object sender, DragEventArgs e)
            {
                SetMusicPlayerVisibility();
                this.objDalriVikViewModel.SetMediaPlayerVisibility();
            }

            private void listboxPlaylist_Drop(object sender, DragEventArgs e)
            {
                SetMusicPlayerVisibility();
                this.objDalriVikViewModel.SetMediaPlayerVisibility();
            }

            private void libraryButton_Click(object sender, RoutedEventArgs e)
            {
                // Opens the shell dialog for managing the Videos library, then requests activation
                // so the list is reloaded.
                ShellLibrary.ShowManageLibraryUI(KnownFolders.VideosLibrary, IntPtr.Zero, objCultureInfo.RetrieveCultureInfo("WindowTitle"), objCultureInfo.RetrieveCultureInfo("WindowMessage"), false);

                sendSourceActiveRequest();
                SetMusicPlayerVisibility();
                this.objDalriVikViewModel.SetMediaPlayerVisibility();
            }


            /// <summary>
            /// Walks up the visual tree from the element itself to the nearest ListBoxItem, or null
            /// at the root. The argument must be a DependencyObject, or the cast throws.
            /// </summary>
            private static ListBoxItem FindOwningListBoxItem(object obj)
            {

                DependencyObject dep = (DependencyObject)obj;

                ListBoxItem listBoxItem = dep as ListBoxItem;
                while (dep != null && listBoxItem == null)
                {
                    dep = VisualTreeHelper.GetParent(dep);

                    if (dep != null)
                    {
                        listBoxItem = dep as ListBoxItem;
                    }
                    else
                    {
                        listBoxItem = null;
                    }
                }

                return listBoxItem;
            }

            /// <summary>
            /// Same upward walk, stopping at the nearest StackPanel; the edit methods expect that
            /// panel to hold the name TextBlock first.
            /// </summary>
            private static StackPanel FindOwningStackPanel(object obj)
            {

                DependencyObject dep = (DependencyObject)obj;

                StackPanel stackPanel = dep as StackPanel;
                while (dep != null && stackPanel == null)
                {
                    dep = VisualTreeHelper.GetParent(dep);

                    if (dep != null)
                    {
                        stackPanel = dep as StackPanel;
                    }
                    else
                    {
                        stackPanel = null;
                    }
                }

                return stackPanel;
            }

            /// <summary>
            /// Depth-first search downward: each child is checked and then its whole subtree before
            /// the next child, so the first match in that order is returned; a null start or no
            /// match gives default.
            /// </summary>
            public childItem FindVisualChild<childItem>(object obj) where childItem : DependencyObject
            {
                DependencyObject dep = (DependencyObject)obj;

                for (int i = 0; (dep != null) && (i < VisualTreeHelper.GetChildrenCount(dep)); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(dep, i);
                    childItem item = default(childItem);

                    if (child != null)
                    {
                        item = child as childItem;
                    }

                    if (item == null)
                    {
                        childItem childOfChild = FindVisualChild<childItem>(child);

                        if (childOfChild != null)
                        {
                            return childOfChild;
                        }
                    }
                    else
                    {
                        return item;
                    }
                }
                return default(childItem);
            }

            /// <summary>
            /// The preview event runs before the ListBoxItem handles the press and changes
            /// selection, so IsSelected here tells whether the item was already selected; only a
            /// press on an already selected name arms editing.
            /// </summary>
            private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                editTextBlock = false;

                // Also brings the player into view.
                if (this.MusicPlayerControl.IsVisible == false && this.contentstack.IsVisible)
                {
                    this.MusicPlayerControl.Visibility = Visibility.Visible;
                    this.contentstack.Visibility = Visibility.Collapsed;
                    this.coverstack.Visibility = Visibility.Visible;
                }

                TextBlock block = sender as TextBlock;
                if (block != null)
                {
                    ListBoxItem lbi = FindOwningListBoxItem(sender);
                    if (lbi != null && lbi.IsSelected)
                        editTextBlock = true;
                }
            }

            /// <summary>
            /// Second half of click-to-rename: an armed press opens the editor in the name's
            /// StackPanel and is marked handled when the editor opened.
            /// </summary>
            private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                if (editTextBlock)
                {
                    editTextBlock = false;
                    if (box_startEditMode(FindOwningStackPanel(sender)))
                        e.Handled = true;
                    this.objDalriVikViewModel.SetMediaPlayerVisibility();
                }
            }

            /// <summary>
            /// Enter commits the edit through the same path as losing focus.
            /// </summary>
            private void box_KeyUp(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    box_LostFocus(sender, null);
                    this.objDalriVikViewModel.SetMediaPlayerVisibility();
                }
            }

            private void box_LostFocus(object sender, RoutedEventArgs e)
            {
                TextBox box = sender as TextBox;

                if (box != null)
                {
                    // The handler is removed before committing so each editor commits once,
                    // whichever of Enter or focus loss comes first.
                    box.LostFocus -= new RoutedEventHandler(box_LostFocus);
                    box_endEditMode(FindOwningStackPanel(sender));
                }
            }

            /// <summary>
            /// Places a TextBox with the current name after the hidden TextBlock at Children[0];
            /// box_endEditMode reads it back from Children[1], so the panel must hold only the
            /// TextBlock before editing. Returns false when there is no panel or its first child is
            /// not a TextBlock.
            /// </summary>
            private bool box_startEditMode(StackPanel panel)
            {
                if (panel != null)
                {
                    TextBlock textblock = panel.Children[0] as TextBlock;

                    if (textblock != null)
                    {
                        TextBox box = new TextBox();
                        box.Text = textblock.Text;
                        box.Background = textblock.Background;
                        box.Foreground = textblock.Foreground;
                        box.LostFocus += new RoutedEventHandler(box_LostFocus);
                        box.KeyUp += new KeyEventHandler(box_KeyUp);

                        textblock.Visibility = Visibility.Collapsed;

                        panel.Children.Add(box);
                        box.Focus();

                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Commits the edited name. A playlist entry without an IWMPPlaylist gets a new library
            /// playlist under the typed name when full media access is granted, while an existing
            /// one is renamed and the name read back is used. The name goes to both the
            /// PlaylistData and the TextBlock and the TextBox is removed. A missing panel, item,
            /// TextBox, TextBlock or PlaylistData returns false and leaves the editor in place.
            /// </summary>
            private bool box_endEditMode(StackPanel panel)
            {
                if (panel != null)
                {
                    TextBox box = panel.Children[1] as TextBox;
                    ListBoxItem item = FindOwningListBoxItem(panel);

                    if ((item != null) && (box != null))
                    {
                        TextBlock textblock = panel.Children[0] as TextBlock;
                        PlaylistData playlist = item.DataContext as PlaylistData;

                        if (textblock != null && playlist != null)
                        {
                            string name = playlist.Name;
                            IWMPPlaylist wmpPlaylist = playlist.Data as IWMPPlaylist;

                            if (wmpPlaylist == null)
                            {
                                /* Create playlist in library. */
                                name = box.Text;
                                // Without full access no library playlist is made and Data stays
                                // empty, but the typed name is still shown and stored.
                                if (mediaplayerclass != null && mediaplayerclass.playlistCollection != null && this.checkMediaPlayerAccess())
                                {
                                    playlist.Data = mediaplayerclass.playlistCollection.newPlaylist(name);
                                }

                            }
                            else
                            {
                                name = renameAudioPlaylist(wmpPlaylist, box.Text);
                            }
                            playlist.Name = textblock.Text = name;

                            textblock.Visibility = Visibility.Visible;

                            panel.Children.Remove(box);

                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// F2 on a selected playlist clears the search and opens the name editor; any key also
            /// brings the player into view.
            /// </summary>
            private void listboxPlaylist_KeyUp(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.F2 && listboxPlaylist.SelectedIndex != -1)
                {
                    this.cf.ClearSearch();
                    ListBoxItem lbitem = listboxPlaylist.ItemContainerGenerator.ContainerFromIndex(listboxPlaylist.SelectedIndex) as ListBoxItem;

                    box_startEditMode(this.FindVisualChild<StackPanel>(lbitem));
                    e.Handled = true;
                }

                SetMusicPlayerVisibility();
                this.objDalriVikViewModel.SetMediaPlayerVisibility();
            }
            /// <summary>
            /// Runs the search from the Go button. Text equal to the placeholder, compared without
            /// case, searches with an empty string instead; empty text clears the search. When
            /// inactive the selection is cleared, allmusicButton's label made bold and activation
            /// requested.
            /// </summary>
            private void btnGo_Click(object sender, System.Windows.RoutedEventArgs e)
            {
                if (searchBox.Text == null || searchBox.Text.Length == 0)
                {
                    cf.ClearSearch();
                }
                else
                {
                    if (searchBox.Text.ToLower(CultureInfo.InvariantCulture) == this.objCultureInfo.RetrieveCultureInfo("RoundedLabel").ToLower(CultureInfo.InvariantCulture))
                    {
                        cf.SetSearch("");
                    }
                    else
                    {
                        cf.SetSearch(searchBox.Text);
                        TextBlock lblPlaylistFilter = (TextBlock)MusicPlayerControl.FindName("labelSelectedTextBlock");
                        lblPlaylistFilter.Text = "";
                    }
                    SetMusicPlayerVisibility();
                    this.objDalriVikViewModel.SetMediaPlayerVisibility();
                }

                if (!this.sourceActive)
                {
                    ((Label)this.allmusicButton.Content).FontWeight = FontWeights.Bold;
                    this.listboxPlaylist.SelectedIndex = -1;
                    this.sendSourceActiveRequest();
                }
            }

            #region Define Event Handlers

            /// <summary>
            /// Handles this control's own SourceActive raise from sendSourceActiveRequest by
            /// activating and reloading the list.
            /// </summary>
            private void MainWindow_SourceActive(object sender, EventArgs e)
            {
                try
                {
                    this.SetSourceActive(true);
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "MainWindow_SourceActive", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Collapses the cover list; the HideContent handler below makes it visible again.
            /// </summary>
            private void MainWindow_ShowContent(object sender, ShowContentEventArgs e)
            {
                try
                {
                    CoverListView.Visibility = System.Windows.Visibility.Collapsed;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "MainWindow_ShowContent", exception, 0, null, null);
                }
            }
            private void MainWindow_HideContent(object sender, ShowContentEventArgs e)
            {
                try
                {
                    CoverListView.Visibility = System.Windows.Visibility.Visible;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "MainWindow_HideContent", exception, 0, null, null);
                }
            }
            /// <summary>
            /// Busy shows the app-starting cursor; otherwise Cursor is set to null so the control
            /// no longer sets a cursor of its own.
            /// </summary>
            private void MainWindow_SourceWorking(object sender, MediaSourcesTV.SourceWorkingEventArgs e)
            {
                try
                {
                    if (e.IsBusy)
                    {
                        Cursor = Cursors.AppStarting;
                    }
                    else
                    {
                        Cursor = null;
                    }
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "MainWindow_SourceWorking", exception, 0, null, null);
                }
            }

            #endregion

            #endregion




            /// <summary>
            /// A press inside the cover flow gives it keyboard focus and is marked handled so
            /// enclosing elements do not act on it.
            /// </summary>
            private void window_MouseDown(object sender, MouseButtonEventArgs e)
            {
                try
                {
                    if (this.CoverListView.IsMouseInsideCoverFlow(e))
                    {
                        CoverListView.SetFocusOnCoverFlow();
                        e.Handled = true;
                    }
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "window_MouseDown", exception, 0, null, null);
                }
            }




            /// <summary>
            /// Toggles between normal and maximized. Maximizing remembers the width of
            /// sourceContentColumn, animates it to zero over 250 ms, switches the list to gallery
            /// and swaps the button images, keeping the hover form while the pointer is on the
            /// button. Restoring replays the same animation, which MaximizeAnimationCompleted has
            /// turned around to run from zero back to the remembered width.
            /// </summary>
            private void maxButton_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    CultureInformation PropertyValues = new CultureInformation();
                    if (this.isMaximized)
                    {
                        this.isMaximized = false;
                        this.isGalleryView = false;
                        maxButtonImage1.ToolTip = PropertyValues.RetrieveCultureInfo("DalriVikUIMaxTooltip");

                        sourceContentColumn.BeginAnimation(ColumnDefinition.WidthProperty, this.maximizeAnimation);
                        CoverListView.RestoreListView();
                        if (maxButtonImage1.Source == RestoreHover)
                        {
                            maxButtonImage1.Source = MaxHover;
                        }
                        else
                        {
                            maxButtonImage1.Source = MaxAct;
                        }

                        if (galleryButtonImage.Source == GalleryHover)
                        {
                            galleryButtonImage.Source = ListHover;
                        }
                        else
                        {
                            galleryButtonImage.Source = ListAct;
                        }

                    }
                    else
                    {
                        this.isMaximized = true;
                        // The animation is built once and reused; only From and To change between
                        // runs.
                        if (this.maximizeAnimation == null)
                        {
                            this.maximizeAnimation = new MediaSourcesTV.GridLengthAnimation();
                            this.maximizeAnimation.To = zeroGridLength;
                            this.maximizeAnimation.Duration = TimeSpan.FromMilliseconds(250);
                            this.maximizeAnimation.Completed += MaximizeAnimationCompleted;
                        }

                        // Read on every maximize, so the width in place at that moment is the one
                        // restored.
                        this.defaultGridLength = sourceContentColumn.Width;
                        this.maximizeAnimation.From = this.defaultGridLength;
                        sourceContentColumn.BeginAnimation(ColumnDefinition.WidthProperty, this.maximizeAnimation);
                        isGalleryView = true;
                        CoverListView.MaximizeListView();
                        if (maxButtonImage1.Source == MaxHover)
                        {
                            maxButtonImage1.Source = RestoreHover;
                        }
                        else
                        {
                            maxButtonImage1.Source = RestoreAct;
                        }

                        if (galleryButtonImage.Source == ListHover)
                        {
                            galleryButtonImage.Source = GalleryHover;
                        }
                        else
                        {
                            galleryButtonImage.Source = GalleryAct;
                        }
                        maxButtonImage1.ToolTip = PropertyValues.RetrieveCultureInfo("MinimizeView");
                    }
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "maxButton_Click", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Ends each run by writing its end value into Width and removing the animation, since
            /// a finished animation holding its value would mask later direct changes to Width,
            /// then turns the animation around. After maximizing, Width reads zero, so the next run
            /// goes from zero to defaultGridLength; after restoring it reads the default, so To
            /// returns to zero and From is set afresh on the next maximize.
            /// </summary>
            private void MaximizeAnimationCompleted(object sender, EventArgs e)
            {
                try
                {
                    if (sourceContentColumn.Width != zeroGridLength)
                    {
                        sourceContentColumn.Width = this.defaultGridLength;
                        sourceContentColumn.BeginAnimation(ColumnDefinition.WidthProperty, null);
                        this.maximizeAnimation.To = zeroGridLength;                        
                    }
                    else
                    {
                        sourceContentColumn.Width = zeroGridLength;
                        sourceContentColumn.BeginAnimation(ColumnDefinition.WidthProperty, null);
                        this.maximizeAnimation.From = zeroGridLength;
                        this.maximizeAnimation.To = this.defaultGridLength;                        
                    }
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "MaximizeAnimationCompleted", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Switches between the gallery and list layouts without changing the column width,
            /// keeping the hover image form while the pointer is on the button.
            /// </summary>
            private void galleryButton_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    if (this.isGalleryView)
                    {
                        this.isGalleryView = false;
                        this.CoverListView.RestoreListView();
                        if (galleryButtonImage.Source == GalleryHover)
                        {
                            galleryButtonImage.Source = ListHover;
                        }
                        else
                        {
                            galleryButtonImage.Source = ListAct;
                        }
                    }
                    else
                    {
                        this.isGalleryView = true;
                        this.CoverListView.MaximizeListView();
                        if (galleryButtonImage.Source == ListHover)
                        {
                            galleryButtonImage.Source = GalleryHover;
                        }
                        else
                        {
                            galleryButtonImage.Source = GalleryAct;
                        }
                    }
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "galleryButton_Click", exception, 0, null, null);
                }
            }

            private void setCursorToHand_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
            {
                this.Cursor = Cursors.Hand;
            }

            private void setCursorToNormal_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
                this.Cursor = Cursors.Arrow;
            }

            /// <summary>
            /// Mouse enter shows the hover image for the current state and mouse leave the active
            /// one; the click handlers rely on this to tell whether the pointer is on the button.
            /// </summary>
            private void galleryButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
            {
                try
                {
                    setCursorToHand_MouseEnter(sender, e);
                    if (this.isGalleryView)
                        galleryButtonImage.Source = GalleryHover;
                    else
                        galleryButtonImage.Source = ListHover;
                        
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "galleryButton_MouseEnter", exception, 0, null, null);
                }
            }
            private void galleryButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
                try
                {
                    setCursorToNormal_MouseLeave(sender, e);
                    if (this.isGalleryView)
                        galleryButtonImage.Source = GalleryAct;
                    else
                        galleryButtonImage.Source = ListAct;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "galleryButton_MouseLeave", exception, 0, null, null);
                }
            }

            /// <summary>
            /// Same hover logic for the max button, choosing the restore images while maximized.
            /// </summary>
            private void maxButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
            {
                try
                {
                    setCursorToHand_MouseEnter(sender, e);
                    if (this.isMaximized)
                        maxButtonImage1.Source = RestoreHover;
                    else
                        maxButtonImage1.Source = MaxHover;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "maxButton_MouseEnter", exception, 0, null, null);
                }
            }
            private void maxButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
                try
                {
                    setCursorToNormal_MouseLeave(sender, e);
                    if (this.isMaximized)
                        maxButtonImage1.Source = RestoreAct;
                    else
                        maxButtonImage1.Source = MaxAct;
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "maxButton_MouseLeave", exception, 0, null, null);
                }
            }

            /// <summary>
            /// The maximize button only changes the cursor.
            /// </summary>
            private void maximizeButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
            {
                try
                {
                    setCursorToHand_MouseEnter(sender, e);
                }
                catch (Exception exception)
                {
                    CLog.writeException(exception.Message, "maximizeButton_MouseEnter", exception, 0, null, null);
                }
            }
            private void maximizeButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
                setCursorToNormal_MouseLeave(sender, e);
            }

            private void libraryButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
            {
                this.Cursor = Cursors.Hand;
            }
            private void libraryButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
                this.Cursor = Cursors.Arrow;
            }

            /// <summary>
            /// Clicking the search box clears it when it still shows the placeholder, compared
            /// without case.
            /// </summary>
            private void searchBox_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                if (searchBox.Text.ToLower(CultureInfo.InvariantCulture) == this.objCultureInfo.RetrieveCultureInfo("RoundedLabel").ToLower(CultureInfo.InvariantCulture))
                {
                    searchBox.Text = "";
                }
            }
            /// <summary>
            /// Leaving the search box empty puts the placeholder back; both the preview keyboard
            /// focus event and LostFocus do this.
            /// </summary>
            private void searchBox_PreviewLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
            {
                if (searchBox.Text == string.Empty)
                {
                    searchBox.Text = this.objCultureInfo.RetrieveCultureInfo("RoundedLabel");
                }
            }

            private void searchBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
            {
                if (searchBox.Text == string.Empty)
                {
                    searchBox.Text = this.objCultureInfo.RetrieveCultureInfo("RoundedLabel");
                }
            }
        #endregion
}
}
