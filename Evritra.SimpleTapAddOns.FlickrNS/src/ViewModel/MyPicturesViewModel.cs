/*
 * Lists the image files of one folder, or of the first folder in the Windows Pictures library,
 * into a bindable collection for a pictures panel, and hands a chosen picture on to enlarge and
 * slideshow panels. InitialiseRightSideView sets the shared ProcessFlag and starts a
 * BackgroundWorker. Its DoWork scans the folder off the UI thread and queues each picture add onto
 * the dispatcher, where the add also updates the visibility flags and can install this view model
 * as PanelList[0] of the aggregate view model. A final synchronous dispatcher call records the
 * count and shows the empty state, and the completion handler hides the progress bar. Sibling
 * panels are found by string key in the second entry of PanelList and started through a reflected
 * InitialiseRightSideView call; the progress bar belongs to the FlickrViewModel entry found the
 * same way.
 */
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Interop;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Acts both as an entry in the aggregate's PanelList and as the data context of the picture
    /// list; its own loading code places it into PanelList[0].
    /// </summary>
    public class MyPicturesViewModel : AggregateTileBaseViewModel, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Dispatcher that every FilesList change is marshalled onto, because the collection is
        /// filled from the BackgroundWorker thread; being readonly, it is set only by the
        /// constructor that takes the aggregate view model.
        /// </summary>
        readonly Dispatcher _dispatcher;

        /// <summary>
        /// creating shlLibrary instance
        /// </summary>
        ShellLibrary shellLibraries;

        /// <summary>
        /// Source of the localized Slideshow and NoImages tooltip texts read in both initialise
        /// methods.
        /// </summary>
        FlickrAPI objApi = new FlickrAPI();

        /// <summary>
        /// Starts Hidden so the slideshow button appears only after a queued add has found at least
        /// one picture.
        /// </summary>
        private Visibility viewSlideshowBtn = Visibility.Hidden;

        public Visibility ViewSlideshowBtn
        {
            get { return viewSlideshowBtn; }
            set
            {
                viewSlideshowBtn = value;
                OnPropertyChanged("ViewSlideshowBtn");
            }
        }

        /// <summary>
        /// Aggregate View model variable
        /// </summary>
        AggregateTileBaseViewModel m_AggregateViewModel;

        /// <summary>
        /// Background worker loading the pictures
        /// </summary>
        private BackgroundWorker worker;

        /// <summary>
        /// Picture count written directly by DoWork; the TotalItems setter raises no change
        /// notification.
        /// </summary>
        private int totalItems;
        private Visibility viewMyPictures;
        private Visibility viewNoPictures;
        private string slideshowToolTip;
        private string noImagesToolTip;
        /// <summary>
        /// Folder to scan; while it holds its default empty value, DoWork falls back to the first
        /// folder of the Pictures library.
        /// </summary>
        private string dirDetails = string.Empty;
        /// <summary>
        /// Backing list for FilesList. DoWork replaces it with a fresh collection on each load, and
        /// it stays null until the first load, which InitialiseRightSideViewBack relies on to tell
        /// whether a scan has run.
        /// </summary>
        private ObservableCollection<FileDetail> obsCollectionPhotostream;
        private ObservableCollection<FileDetail> obsCollectionSubPhotostream = new ObservableCollection<FileDetail>();

        public Visibility ViewMyPictures
        {
            get { return viewMyPictures; }
            set
            {
                viewMyPictures = value;
                OnPropertyChanged("ViewMyPictures");
            }
        }

        public Visibility ViewNoPictures
        {
            get { return viewNoPictures; }
            set
            {
                viewNoPictures = value;
                OnPropertyChanged("ViewNoPictures");
            }
        }
        public string SlideshowToolTip
        {
            get { return slideshowToolTip; }
            set
            {
                slideshowToolTip = value;
                OnPropertyChanged("SlideshowToolTip");
            }
        }
        public string NoImagesToolTip
        {
            get { return noImagesToolTip; }
            set
            {
                noImagesToolTip = value;
                OnPropertyChanged("NoImagesToolTip");
            }
        }

        public int TotalItems
        {
            get { return totalItems; }
            set
            {
                totalItems = value;
            }
        }

        public string DirDetails
        {
            get { return dirDetails; }
            set
            {
                dirDetails = value;
            }
        }

        /// <summary>
        /// Get Property for the list of picture files
        /// </summary>
        public ObservableCollection<FileDetail> FilesList
        {
            get
            {
                return obsCollectionPhotostream;
            }
            set
            {
                obsCollectionPhotostream = value;
                OnPropertyChanged("FilesList");
            }
        }

        /// <summary>
        /// for Enlarge pictures view
        /// </summary>
        private RelayCommand m_EnlargeCommand;
        public RelayCommand EnlargeCommand
        {
            get
            {
                // Created on first read and then reused; the bound parameter is forwarded
                // unchanged to EnlargeViewMethod.
                return m_EnlargeCommand ?? (m_EnlargeCommand = new RelayCommand((param) => this.EnlargeViewMethod(param)));
            }
        }

        /// <summary>
        /// for Enlarge slideshow view
        /// </summary>
        private RelayCommand m_EnlargeSlideCommand;
        public RelayCommand EnlargeSlideCommand
        {
            get
            {
                // The command parameter is ignored, because the slideshow always starts from the
                // first listed picture.
                return m_EnlargeSlideCommand ?? (m_EnlargeSlideCommand = new RelayCommand((param) => this.EnlargeSlideViewMethod()));
            }
        }

        /// <summary>
        /// Opens the clicked picture in the enlarge panel. The command parameter must be an
        /// EventCommandParameter whose CustomParameter is the picture's FileDetail; any other shape
        /// makes the cast throw, and the general catch logs it.
        /// </summary>
        private void EnlargeViewMethod(object param)
        {
            try
            {
                FileDetail selectedImageDetails = (FileDetail)((EventCommandParameter<object, RoutedEventArgs>)(param)).CustomParameter;
                if (selectedImageDetails != null)
                {
                    // The second entry of PanelList holds the keyed collection of sibling panels;
                    // with fewer than two entries, ElementAt throws ArgumentOutOfRangeException,
                    // which the general catch logs.
                    if (PanelList.ElementAt(1) != null)
                    {
                        var panelCollection = (from temp in PanelList select temp).ElementAt(1);
                        ObservableCollection<CustomCollection> objectPanelList = (ObservableCollection<CustomCollection>)panelCollection;
                        // Looks the panel up by its string key; if no entry matches, goToViewModel
                        // is null and GetType below throws into the general catch.
                        AggregateTileBaseViewModel goToViewModel = (from temp in objectPanelList.Where(temp => temp.Key.ToString() == "MyPictureEnlargeViewModel") select temp.Value).FirstOrDefault();
                        MyPictureEnlargeViewModel rightclickPanelViewModel;
                        Type dynamicType = goToViewModel.GetType();
                        rightclickPanelViewModel = (MyPictureEnlargeViewModel)goToViewModel;
                        // Path and title are assigned before the reflected call so the enlarge
                        // panel already has them when it initialises.
                        rightclickPanelViewModel.SourcePath = selectedImageDetails.FilePath;
                        rightclickPanelViewModel.Title = selectedImageDetails.FileName;
                        // Invoked by name through reflection; if the panel type has no public
                        // InitialiseRightSideView, GetMethod returns null and Invoke throws into
                        // the general catch.
                        dynamicType.GetMethod("InitialiseRightSideView").Invoke(goToViewModel, null);
                        panelCollection = null;
                        objectPanelList = null;
                        goToViewModel = null;
                    }
                }
            }
            catch (ArgumentNullException argumentNullExceptionObject)
            {
                CLog.writeException(argumentNullExceptionObject.Message, "EnlargeViewMethod", argumentNullExceptionObject, 0L, null, null);
            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "EnlargeViewMethod", exceptionObject, 0L, null, null);
            }
        }

        /// <summary>
        /// Starts the slideshow panel on the first listed picture and then resizes the Flickr view.
        /// An empty or null FilesList makes FilesList[0] throw before SourcePath is assigned, and
        /// the exception is logged.
        /// </summary>
        private void EnlargeSlideViewMethod()
        {
            try
            {
                if (PanelList.ElementAt(1) != null)
                {
                    var panelCollection = (from temp in PanelList select temp).ElementAt(1);
                    ObservableCollection<CustomCollection> objectPanelList =
                        (ObservableCollection<CustomCollection>)panelCollection;
                    AggregateTileBaseViewModel goToViewModel =
                        (from temp in objectPanelList.Where(temp => temp.Key.ToString() == "MyPicturesSlideshowViewModel")
                         select temp.Value).FirstOrDefault();
                    Type dynamicType = goToViewModel.GetType();
                    MyPicturesSlideshowViewModel rightclickPanelViewModel = (MyPicturesSlideshowViewModel)goToViewModel;
                    rightclickPanelViewModel.SourcePath = FilesList[0].FilePath;
                    // The slideshow panel is initialised first; only then is the Flickr panel
                    // fetched from the same keyed collection to adjust the layout.
                    dynamicType.GetMethod("InitialiseRightSideView").Invoke(goToViewModel, null);
                    goToViewModel = (from temp in objectPanelList.Where(temp => temp.Key.ToString() == "FlickrViewModel")
                                     select temp.Value).FirstOrDefault();
                    var leftclickPanelViewModel = (FlickrViewModel)goToViewModel;

                    // Collapses this panel's expander and leaves it enabled before the Flickr view
                    // is resized.
                    IsExpanded = false;
                    ExpanderEnabled = true;
                    // The primary monitor's width in pixels, for example 1920 on a 1920x1080
                    // screen, is passed with false to SetRectangleWidth on the Flickr view.
                    int screenWidth = SystemInformation.PrimaryMonitorSize.Width;
                    leftclickPanelViewModel.SetRectangleWidth(screenWidth, false);
                    panelCollection = null;
                    goToViewModel = null;
                }
            }

            catch (ArgumentNullException argumentNullExceptionObject)
            {
                CLog.writeException(argumentNullExceptionObject.Message, "EnlargeSlideViewMethod", argumentNullExceptionObject, 0L, null, null);
            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "EnlargeSlideViewMethod", exceptionObject, 0L, null, null);
            }
        }
        /// <summary>
        /// Initializes a new instance of the MyPicturesViewModel class.
        /// </summary>
        public MyPicturesViewModel()
        {

        }

        /// <summary>
        /// Initializes a new instance of the MyPicturesViewModel class.
        /// </summary>
        public MyPicturesViewModel(AggregateTileBaseViewModel aggregateViewModel)
        {
            try
            {
                m_AggregateViewModel = aggregateViewModel;
                // Without a WPF Application, the dispatcher of the constructing thread is used
                // instead, so the queued list updates run on the thread that built this object.
                if (System.Windows.Application.Current != null)
                {
                    _dispatcher = System.Windows.Application.Current.Dispatcher;
                }
                else
                {
                    _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                }

            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "MyPicturesViewModel", exceptionObject, 0L, null, null);
            }
        }

        #endregion

        #region Function

        /// <summary>
        /// delegtae function to  Assign Data to Screen
        /// </summary>
        private delegate void workerdelegate();

        /// <summary>
        /// Checks the file name contain valid file extensions or not
        /// </summary>
        /// <param name="filePath">File nameto check</param>
        /// <returns>bool if file name has valid extension or file is there</returns>
        private static bool IsValidImage(string filePath)
        {
            // Requires that the file still exists when tested and that it carries a supported
            // extension.
            return File.Exists(filePath) && IsValidImageExtension(filePath);
        }
        
        /// <summary>
        /// Checks the file name contains supported file extensions or not
        /// </summary>
        /// <param name="filepath">File name to match the extensions</param>
        /// <returns>bool if extension is supported </returns>
        private static bool IsValidImageExtension(string filepath)
        {
            // Path.GetExtension keeps only the last extension with its dot, and ToLower makes the
            // match case-insensitive, so "Trip.2.JPG" yields ".jpg" and passes.
            string Extension = Path.GetExtension(filepath).ToLower();
            //supported file extensions for photos
            switch (Extension)
            {
                // Six extensions are accepted; any other, such as ".tiff" or ".webp", returns
                // false.
                case ".bmp":
                case ".gif":
                case ".jpg":
                case ".jpeg":
                case ".png":
                case ".tif":
                    return true;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Stores the path of files
        /// </summary>
        /// <param name="Location">file path</param>
        public void GetListOfFiles(string Location)
        {
            // Runs on the BackgroundWorker thread when called from DoWork. It only enumerates and
            // filters here, and every change to FilesList is queued onto _dispatcher so the bound
            // collection is touched on its owning thread.
            try
            {
                // A missing folder or a null path throws and is logged, while pictures already
                // queued are still added.
                DirectoryInfo dir = new DirectoryInfo(Location);
                // Counter shared by every queued delegate below and incremented on the dispatcher
                // thread; it limits the visibility refresh to the first three adds.
                int i = 0;
                // GetFiles with "*.*" lists only the top level of the folder, so subfolders are
                // not scanned.
                foreach (var file in dir.GetFiles("*.*"))                                 // Get name of all files
                {
                    if (IsValidImage(file.FullName))
                    {
                        // FileName keeps the text before the first dot, so "beach.trip.jpg" is
                        // listed as "beach"; FilePath is the full path that the enlarge and
                        // slideshow panels later receive.
                        var filedetail = new FileDetail()
                        {
                            FileName = file.Name.Split('.')[0],
                            FilePath = file.FullName
                        };
                        // The FileDetail is built on the worker thread, but the add and every
                        // property change happen inside this delegate on the dispatcher.
                        workerdelegate workerProcess = delegate()        //delegate method
                        {
                            this.FilesList.Add(filedetail);
                            OnPropertyChanged("FilesList");
                            // While ProcessFlag still reads MyPictures, an add that leaves the
                            // list non-empty makes this view model the aggregate's first panel and
                            // hides the progress bar, so the list shows before the whole scan has
                            // finished.
                            if (Evritra.SimpleTapAddOns.FlickrNS.Model.FlickrVariables.ProcessFlag == "MyPictures" && this.FilesList.Count > 0)
                            {
                                m_AggregateViewModel.PanelList[0] = this;
                                SetProgressBarVisibility(false);
                            }
                            // With i starting at 0, the adds that see i as 0, 1 and 2 refresh the
                            // flags; from the fourth add on, i is 3 and this block is skipped.
                            if (i <= 2)
                            {
                                i++;
                                if (this.FilesList.Count == 0)
                                {
                                    this.ViewMyPictures = Visibility.Collapsed;
                                    this.ViewNoPictures = Visibility.Visible;
                                    this.ViewSlideshowBtn = Visibility.Hidden;
                                }
                                else
                                {
                                    this.ViewMyPictures = Visibility.Visible;
                                    this.ViewSlideshowBtn = Visibility.Visible;
                                    this.ViewNoPictures = Visibility.Hidden;
                                    SetProgressBarVisibility(false);
                                }
                            }
                        };
                        // Input priority keeps the adds in enumeration order behind anything
                        // already queued at that priority, and BeginInvoke returns at once, so the
                        // scan never waits for the UI.
                        _dispatcher.BeginInvoke(DispatcherPriority.Input, workerProcess);       //start worker
                    }
                }
            }
            catch (ArgumentNullException argumentNullExceptionObject)
            {
                CLog.writeException(argumentNullExceptionObject.Message, "GetListOfFiles", argumentNullExceptionObject, 0L, null, null);
            }
           
            catch (PathTooLongException pathTooLongObject)
            {
                // A path over the system length limit ends the scan at that file, and pictures
                // queued before it stay in the list.
                CLog.writeException(pathTooLongObject.Message, "GetListOfFiles", pathTooLongObject, 0L, null, null);
            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "GetListOfFiles", exceptionObject, 0L, null, null);
            }
        }

        /// <summary>
        /// set Visiblity of Progress bar  
        /// </summary>
        /// <param name="isvisible"></param>
        public void SetProgressBarVisibility(bool isvisible)
        {
            // Called from the worker thread by DoWork and on the dispatcher by the queued adds and
            // the completion handler. It sets the visibility field of every entry keyed
            // FlickrViewModel and then asks the first such view model to show or hide its progress
            // bar.
            try
            {
                // A null or empty PanelList makes the call do nothing; a list with exactly one
                // entry reaches ElementAt(1), which throws ArgumentOutOfRangeException into its
                // own catch.
                if (PanelList != null)
                { 
                if (PanelList.Count > 0)
                {
                    if (PanelList.ElementAt(1) != null)
                    {
                        var panelCollection = (from temp in PanelList select temp).ElementAt(1);
                        ObservableCollection<CustomCollection> objectPanelList =
                            (ObservableCollection<CustomCollection>)panelCollection;

                        //will set flickr view here, so that if user has changed the pane then also he can see the progress bar
                        FlickrViewModel goToViewModel =
                            (FlickrViewModel)
                                (from temp in objectPanelList.Where(temp => temp.Key.ToString() == "FlickrViewModel")
                                 select temp.Value).FirstOrDefault();
                        // Nothing changes unless a FlickrViewModel entry exists; a value of
                        // another type under that key makes the cast above throw into the general
                        // catch.
                        if (goToViewModel != null)
                        {
                            // Every entry with the FlickrViewModel key gets its visibility field
                            // set, not only the one found above.
                            foreach (CustomCollection customCollectionObject in objectPanelList)
                            {
                                if (customCollectionObject.Key == "FlickrViewModel")
                                {
                                    if (isvisible == true)
                                    {
                                        ((Evritra.SimpleTapAddOns.FlickrNS.ViewModel.FlickrViewModel)
                                            customCollectionObject.Value).visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        ((Evritra.SimpleTapAddOns.FlickrNS.ViewModel.FlickrViewModel)
                                            customCollectionObject.Value).visibility = Visibility.Hidden;
                                    }
                                }
                            }
                            // Only the first matching view model receives the progress bar call
                            // itself.
                            goToViewModel.MakeProgressBarVisibile(isvisible);
                        }
                        panelCollection = null;
                        goToViewModel = null;
                    }
                }
                }
            }
            catch (ArgumentNullException argumentNullExceptionObject)
            {
                CLog.writeException(argumentNullExceptionObject.Message, "SetProgressBarVisibility", argumentNullExceptionObject, 0L, null, null);
            }
            catch (ArgumentOutOfRangeException argumentOutOfRangeExceptionObject)
            {
                CLog.writeException(argumentOutOfRangeExceptionObject.Message, "SetProgressBarVisibility", argumentOutOfRangeExceptionObject, 0L, null, null);
            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "SetProgressBarVisibility", exceptionObject, 0L, null, null);
            }
        }
        
        /// <summary>
        /// Function to Create background thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Shown from the worker thread before scanning starts; the first queued add and
                // the completion handler hide it again.
                SetProgressBarVisibility(true);
                // Replaced through the field, so no FilesList notification is raised here; the
                // first queued add raises it.
                obsCollectionPhotostream = new ObservableCollection<FileDetail>();
                // With DirDetails at its default empty value the Pictures library is used; any
                // other value is taken as the folder to scan.
                if (DirDetails != "" || DirDetails != string.Empty)
                {
                    GetListOfFiles(DirDetails);
                }
                else
                {
                    // Loads the Windows Pictures library read-only and scans only its first
                    // folder, so pictures kept in its other folders are not listed.
                    shellLibraries = ShellLibrary.Load(Microsoft.WindowsAPICodePack.Shell.KnownFolders.PicturesLibrary, true);
                    GetListOfFiles(shellLibraries[0].Path);
                }
                // Reads the count on the dispatcher, queued after the adds at the same priority,
                // so it includes every listed picture.
                _dispatcher.Invoke(DispatcherPriority.Input, (workerdelegate)delegate()
                {
                // Because this runs after all the adds, totalItems holds the full count, for
                // example 12 when the folder contains twelve files with supported extensions.
                totalItems = this.FilesList.Count;
                // An empty folder queues no add at all, so this is where the empty state is shown
                // and, while ProcessFlag still reads MyPictures, where the panel is installed.
                if (this.FilesList.Count == 0)
                {
                    this.ViewMyPictures = Visibility.Collapsed;
                    this.ViewNoPictures = Visibility.Visible;
                    this.ViewSlideshowBtn = Visibility.Hidden;
                    if (Evritra.SimpleTapAddOns.FlickrNS.Model.FlickrVariables.ProcessFlag == "MyPictures")
                    {
                        m_AggregateViewModel.PanelList[0] = this;
                    }
                } 
                });
            }
            catch (ArgumentNullException argumentNullExceptionObject)
            {
                CLog.writeException(argumentNullExceptionObject.Message, "DowWork", argumentNullExceptionObject, 0L, null, null);
            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "DoWork", exceptionObject, 0L, null, null);
            }
        }

        /// <summary>
        /// Function completes thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Runs after DoWork returns, raised through the synchronization context captured
                // by RunWorkerAsync; it hides the progress bar and drops the worker reference.
                SetProgressBarVisibility(false);
                worker = null;
            }
             catch (Exception exceptionObject)
            {
                 CLog.writeException(exceptionObject.Message, "worker_RunWorkerCompleted", exceptionObject, 0L, null, null);
            }
        }

        /// <summary>
        /// this function is called whenever one goes to myphoto panel, 
        /// in order to refresh the with new data.
        /// If data is already availaibe then assign it to viewmodel(myphotoviewmodel)
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                // Any earlier worker reference is dropped, so the test below always passes and
                // each call starts a new scan.
                if (worker != null)
                { 
                    worker = null;
                }
                if (worker == null)
                {
                    // The queued adds and DoWork claim PanelList[0] only while this shared flag
                    // still reads MyPictures.
                    Evritra.SimpleTapAddOns.FlickrNS.Model.FlickrVariables.ProcessFlag = "MyPictures";
                    SlideshowToolTip = objApi.RetrieveCultureInfo("Slideshow");
                    NoImagesToolTip = objApi.RetrieveCultureInfo("NoImages");
                    // The empty message stays hidden until the scan has decided between pictures
                    // and none.
                    this.ViewNoPictures = Visibility.Hidden;
                    OnPropertyChanged("ViewNoPictures");
                    worker = null;
                    // A fresh worker for each load; DoWork runs on a thread-pool thread, and the
                    // completion handler clears this field when it finishes.
                    worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(DoWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "InitialiseRightSideView", exceptionObject, 0L, null, null);
            }
        }
        
        /// <summary>
        /// this function is called whenever one goes back to myphoto panel,In back case nothing new is added 
        /// </summary>
        public void InitialiseRightSideViewBack()
        {
            try
            {
                // FilesList stays null until DoWork first creates it, so a non-null list is reused
                // as it is, without rescanning.
                if (FilesList != null)
                {
                    Evritra.SimpleTapAddOns.FlickrNS.Model.FlickrVariables.ProcessFlag = "MyPictures";
                    SlideshowToolTip = objApi.RetrieveCultureInfo("Slideshow");
                    NoImagesToolTip = objApi.RetrieveCultureInfo("NoImages");
                    // Reinstalls this view model as the aggregate's first panel right away, as the
                    // queued adds would do after a scan.
                    m_AggregateViewModel.PanelList[0] = this;
                }
                else
                {
                    // With no list yet, falls back to a full scan.
                    InitialiseRightSideView();
                }
            }
            catch (InvalidOperationException invalidOperationExceptionObject)
            {
                CLog.writeException(invalidOperationExceptionObject.Message, "InitialiseRightSideViewBack", invalidOperationExceptionObject, 0L, null, null);
            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "InitialiseRightSideViewBack", exceptionObject, 0L, null, null);
            }
        }

        /// <summary>
        /// For releasing Files list
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (worker != null)
                {
                    worker.Dispose();
                }
                // Empties the list the view is bound to before the aggregate view model reference
                // is released.
                FilesList.Clear();
                m_AggregateViewModel = null;
            }
             catch (ArgumentNullException argumentNullExceptionObject)
            {
                 CLog.writeException(argumentNullExceptionObject.Message, "Dispose", argumentNullExceptionObject, 0L, null, null);
            }
            catch (Exception exceptionObject)
            {
                CLog.writeException(exceptionObject.Message, "Dispose", exceptionObject, 0L, null, null);
            }
        }


        #endregion
    }
}
