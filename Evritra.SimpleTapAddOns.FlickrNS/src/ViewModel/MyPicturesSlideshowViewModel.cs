/*
 * Runs a timed slideshow over the picture list owned by the MyPicturesViewModel that is registered
 * in the shared panel list, and keeps play, pause and back buttons in step with it. FileCollection
 * fetches that list by key from entry 1 of PanelList. Each timer tick starts a BackgroundWorker
 * whose DoWork publishes the current path and index and advances setindex. The completion handler
 * hides the progress bar and clears the worker. InitialiseRightSideView starts the show from the
 * first image, SlideShow pauses and selects an image, StartSlideSlow resumes, PauseSlideSlow stops
 * and PreviousView leaves the view; these methods log exceptions through CLog instead of throwing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.SimpleTapAddOns.FlickrNS.View;
using Evritra.SimpleTapAddOns.FlickrNS.ViewModel;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.WindowsAPICodePack.Shell;
using System.Windows.Threading;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.SimpleTapAddOns.FlickrNS.View;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using System.Linq;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    public class MyPicturesSlideshowViewModel : AggregateTileBaseViewModel, IDisposable
    {
        /// <summary>
        /// Used only to fetch the localized tooltip texts in InitialiseRightSideView.
        /// </summary>
        FlickrAPI objAPI = new FlickrAPI();
        #region FIELDS
        #endregion
        #region Properties
        /// <summary>
        /// Parent view model whose PanelList receives this slideshow in InitialiseRightSideView; it
        /// is set only by the constructor that takes an AggregateTileBaseViewModel.
        /// </summary>
        AggregateTileBaseViewModel m_AggregateTileBaseViewModel;
        private string m_SourcePath;
        private bool nextEnable = true;
       
        private bool prevEnable;
       
        /// <summary>
        /// Play starts hidden and pauseVisibility keeps the enum default, which is Visible, so a
        /// new instance shows the Pause button, matching a show that is already running.
        /// </summary>
        private Visibility playVisibility = Visibility.Hidden;
        private Visibility pauseVisibility;
       
        private string playToolTip = "Play";
        private int selected_index;
        private string pauseToolTip = "Pause";
        private string backToolTip = "Back";
        private RelayCommand m_SlideShowCommand;
        private RelayCommand m_StartSlideShowCommand;
        /// <summary>
        /// Replaced by the FileCollection getter with the picture view model's own list instance,
        /// so after the first read it is usually that shared list rather than this initial empty
        /// one.
        /// </summary>
        private ObservableCollection<FileDetail> fileCollection = new ObservableCollection<FileDetail>();
        private RelayCommand m_BackCommand;
        private RelayCommand m_PauseSlideShowCommand;
        /// <summary>
        /// Null until SetTimer runs; while it is null, PauseSlideSlow does nothing.
        /// </summary>
        private DispatcherTimer TimerClock;
        /// <summary>
        /// Index of the next image to show. DoWork advances it, SlideShow sets it to the clicked
        /// image, InitialiseRightSideView resets it to 0, and StartSlideSlow wraps it from Count
        /// back to 0.
        /// </summary>
        private int setindex;
        /// <summary>
        /// Read once when the instance is created, so later changes to
        /// FlickrVariables.SlideShowImageSize do not reach this read-only property.
        /// </summary>
        private int slideShowImageSize = FlickrVariables.SlideShowImageSize;
        /// <summary>
        /// Non-null only while a slideshow step is running; TimerClock_Tick checks it so that steps
        /// never overlap.
        /// </summary>
        private BackgroundWorker worker;
        public string SourcePath
        {
            get { return m_SourcePath; }
            set
            {
                m_SourcePath = value;
                this.OnPropertyChanged("SourcePath");
            }
        }

        public bool NextEnable
        {
            get
            {
                return nextEnable;
            }
            set
            {
                nextEnable = value;
                this.OnPropertyChanged("NextEnable");
            }
        }

        public bool PrevEnable
        {
            get
            {
                return prevEnable;
            }
            set
            {
                prevEnable = value;
                this.OnPropertyChanged("PrevEnable");
            }
        }

        public Visibility PlayVisibility
        {
            get
            {
                return playVisibility;
            }
            set
            {
                playVisibility = value;
                this.OnPropertyChanged("PlayVisibility");
            }
        }

        public Visibility PauseVisibility
        {
            get
            {
                return pauseVisibility;
            }
            set
            {
                pauseVisibility = value;
                this.OnPropertyChanged("PauseVisibility");
            }
        }

        public string PlayToolTip
        {
            get
            {
                return playToolTip;
            }
            set
            {
                playToolTip = value;
                this.OnPropertyChanged("PlayToolTip");
            }
        }

        public string PauseToolTip
        {
            get
            {
                return pauseToolTip;
            }
            set
            {
                pauseToolTip = value;
                this.OnPropertyChanged("PauseToolTip");
            }
        }

        public string BackToolTip
        {
            get
            {
                return backToolTip;
            }
            set
            {
                backToolTip = value;
                this.OnPropertyChanged("BackToolTip");
            }
        }

        /// <summary>
        /// Has no setter; each read fetches the list again, so callers always see the picture
        /// panel's current FilesList.
        /// </summary>
        public ObservableCollection<FileDetail> FileCollection
        {

            get
            {


                // ElementAt(1) needs at least two panel entries; with fewer it throws
                // ArgumentOutOfRangeException, which this getter does not catch, so the exception
                // reaches the caller's own catch block.
                if (PanelList.Select(temp => temp).ElementAt(1) != null)
                {
                    dynamic cols = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> DataWrapper = cols as ObservableCollection<CustomCollection>;
                    // If no entry has the key "MyPicturesViewModel", or its value is another type,
                    // this is null and the next line throws NullReferenceException.
                    MyPicturesViewModel MyPicturesViewModel = DataWrapper.Where(temp => temp.Key.ToString() == "MyPicturesViewModel").Select(temp => { return temp.Value; }).FirstOrDefault() as MyPicturesViewModel;
                    fileCollection = MyPicturesViewModel.FilesList;

                    return fileCollection;
                }

                else
                {
                    return null;
                }
            }
        }

        public int Selected_index
        {
            get
            {
                return selected_index;
            }
            set
            {
                selected_index = value;
                this.OnPropertyChanged("Selected_index");
            }
        }


        public int SlideShowImageSize
        {
            get
            {
                return slideShowImageSize;
            }
            
        }
        #endregion Properties

        #region CONSTRUCTOR
        /// <summary>
        /// Leaves the parent reference null, so InitialiseRightSideView on an instance made this
        /// way fails and only logs the error.
        /// </summary>
        public MyPicturesSlideshowViewModel()
        {

        }
        public MyPicturesSlideshowViewModel(string sourcepath)
        {

            try
            {
                this.m_SourcePath = sourcepath;
            }
            catch (Exception exception)
            {

                CLog.writeException(exception.Message, "MyPicturesSlideshowViewModel", exception);
            }




        }

        public MyPicturesSlideshowViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {

            try
            {
                m_AggregateTileBaseViewModel = aggregateTileViewModel;
            }
            catch (Exception exception)
            {

                CLog.writeException(exception.Message, "MyPicturesSlideshowViewModel", exception);
            }

          

        }
        #endregion

        #region COMMANDS
        /// <summary>
        /// Commands are created lazily on first read and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public RelayCommand SlideShowCommand
        {
            get
            {
                if (m_SlideShowCommand == null)
                    m_SlideShowCommand = new RelayCommand(param => this.SlideShow(param));
                return m_SlideShowCommand;
            }
        }
        public RelayCommand StartSlideShowCommand
        {
            get
            {
                // StartSlideShowCommand, BackCommand and PauseSlideShowCommand ignore their
                // command parameter.
                if (m_StartSlideShowCommand == null)
                    m_StartSlideShowCommand = new RelayCommand(param => this.StartSlideSlow());
                return m_StartSlideShowCommand;
            }
        }
        
       
        public RelayCommand BackCommand
        {
            get
            {
                if (m_BackCommand == null)
                    m_BackCommand = new RelayCommand(param => this.PreviousView());
                return m_BackCommand;
            }
        }
        public RelayCommand PauseSlideShowCommand
        {
            get
            {
                if (m_PauseSlideShowCommand == null)
                    m_PauseSlideShowCommand = new RelayCommand(param => this.PauseSlideSlow());
                return m_PauseSlideShowCommand;
            }
        }
        #endregion COMMANDS

        #region METHODS

        /// <summary>
        /// Stops playback and selects the picture whose FilePath equals the command's custom
        /// parameter, so the next step shows that picture. If no path matches, setindex keeps its
        /// old value.
        /// </summary>
        public void SlideShow(object args)
        {
            try
            {
                // Pausing comes first, so no tick can advance setindex while the new position is
                // being found.
                this.PauseSlideSlow();
                SourcePath = ((CommandParameter<object>)(args)).CustomParameter.ToString();

                for (int i = 0; i < FileCollection.Count; i++)
                {
                    if (FileCollection[i].FilePath == SourcePath)
                    {
                        setindex = i;
                        break;
                    }
                }
            }
            catch (NullReferenceException exception)
            {

                CLog.writeException(exception.Message, "SlideShow", exception);
            }
            catch (Exception exception)
            {

                CLog.writeException(exception.Message, "SlideShow", exception);
            }
           
        }

        public void StartSlideSlow()
        {
            try
            {
                // Dropping the reference makes SetTimer build a new DispatcherTimer with the
                // current SlideshowSeconds instead of re-enabling the old one.
                TimerClock = null;
                // After the last image DoWork leaves setindex equal to Count. Example: with 3
                // files, steps show indexes 0, 1 and 2, setindex ends at 3, and this resets it to
                // 0 so the show restarts from the first picture.
                if (setindex == FileCollection.Count)
                {
                    setindex = 0;
                }

                PlayVisibility = Visibility.Hidden;
                PauseVisibility = Visibility.Visible;


                // SetTimer also runs one step at once, so the first image appears without waiting
                // a full interval.
                SetTimer();
                if (PanelList.Select(temp => temp).ElementAt(1) != null)
                {
                    dynamic cols = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> DataWrapper = cols as ObservableCollection<CustomCollection>;
                    FlickrViewModel FlickrViewModel = DataWrapper.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => { return temp.Value; }).FirstOrDefault() as FlickrViewModel;
                    IsExpanded = false;
                    ExpanderEnabled = true;
                    // While playing, the Flickr view's rectangle gets the full primary monitor
                    // width and the expander is collapsed.
                    int width = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                    FlickrViewModel.SetRectangleWidth(width,false);
                    
                    
                }
            }
            catch (ArgumentNullException obj)
            {
                CLog.writeException(obj.Message, "StartSlideSlow", obj);
            }
            catch (ArgumentOutOfRangeException obj)
            {
                CLog.writeException(obj.Message, "StartSlideSlow", obj);
            }
            catch (Exception obj)
            {
                CLog.writeException(obj.Message, "StartSlideSlow", obj);
            }
        }

       
        /// <summary>
        /// Returns to the picture list. The picture view model rebuilds its right-side view, and
        /// the Flickr rectangle is narrowed by 400 pixels, for example 1920 becomes 1520, with the
        /// flag passed as true, the opposite of StartSlideSlow.
        /// </summary>
        public void PreviousView()
        {
            try
            {
                if (PanelList.Select(temp => temp).ElementAt(1) != null)
                {
                    dynamic cols = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> DataWrapper = cols as ObservableCollection<CustomCollection>;
                    MyPicturesViewModel MyPicturesViewModel = DataWrapper.Where(temp => temp.Key.ToString() == "MyPicturesViewModel").Select(temp => { return temp.Value; }).FirstOrDefault() as MyPicturesViewModel;
                    MyPicturesViewModel.InitialiseRightSideViewBack();
                    FlickrViewModel FlickrViewModel = DataWrapper.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => { return temp.Value; }).FirstOrDefault() as FlickrViewModel;
                    int width = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width - 400;
                    FlickrViewModel.SetRectangleWidth(width, true);

                }
            }
            catch (ArgumentNullException obj)
            {
                CLog.writeException(obj.Message, "PreviousView", obj);
            }
            catch (ArgumentOutOfRangeException obj)
            {
                CLog.writeException(obj.Message, "PreviousView", obj);
            }
            catch (Exception obj)
            {
                CLog.writeException(obj.Message, "PreviousView", obj);
            }
        }
        /// <summary>
        /// The timer is stopped but kept, so SetTimer can re-enable the same instance later. Button
        /// visibility changes only when a timer exists.
        /// </summary>
        public void PauseSlideSlow()
        {
            try
            {
                if (TimerClock != null)
                {
                    TimerClock.Stop();
                    PlayVisibility = Visibility.Visible;
                    PauseVisibility = Visibility.Hidden;
                }
            }
            catch (ArgumentOutOfRangeException obj)
            {
                CLog.writeException(obj.Message, "PauseSlideSlow", obj);
            }
            catch (Exception obj)
            {
                CLog.writeException(obj.Message, "PauseSlideSlow", obj);
            }
        }

        /// <summary>
        /// Empties the cached fileCollection and then adds every FileDetail from the given view
        /// model's FilesList, in order.
        /// </summary>
        private void collection(MyPicturesViewModel test)
        {
            fileCollection.Clear();
            foreach (FileDetail item in test.FilesList)
            {
                fileCollection.Add(item);
            }
        }

        /// <summary>
        /// Puts the slideshow instance registered under the key "MyPicturesSlideshowViewModel" into
        /// the parent's right panel slot, not necessarily this instance. It then rewinds to the
        /// first picture, loads localized tooltips and starts playing.
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                dynamic cols = PanelList.Select(temp => temp).ElementAt(1);
                ObservableCollection<CustomCollection> DataWrapper = cols as ObservableCollection<CustomCollection>;
                MyPicturesSlideshowViewModel mypicturesshortstories = DataWrapper.Where(temp => temp.Key.ToString() == "MyPicturesSlideshowViewModel").Select(temp => { return temp.Value; }).FirstOrDefault() as MyPicturesSlideshowViewModel;
                // Needs m_AggregateTileBaseViewModel, which only the aggregate constructor sets;
                // if it is null, a NullReferenceException is raised here and logged by the last
                // catch.
                m_AggregateTileBaseViewModel.PanelList[Convert.ToInt16(PanelPosition.Right)] = mypicturesshortstories;
                this.setindex = 0;
                // Shared process flag that marks the slideshow as the active view for code that
                // reads FlickrVariables.
                FlickrVariables.ProcessFlag = "MyPicturesSlideshow";
                PauseVisibility = Visibility.Visible;
                PlayVisibility = Visibility.Hidden;
                PlayToolTip = objAPI.RetrieveCultureInfo("Play");
                PauseToolTip = objAPI.RetrieveCultureInfo("Pause");
                BackToolTip = objAPI.RetrieveCultureInfo("Back");
                SetTimer();

            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }

        }

        /// <summary>
        /// Creates the timer on first use, or re-enables the existing one, and then runs one step
        /// at once. Example: with SlideshowSeconds set to 5, the first image appears now and the
        /// next ones every 5 seconds.
        /// </summary>
        private void SetTimer()
        {
            try
            {
                if (TimerClock == null)
                {


                    TimerClock = new DispatcherTimer();
                    // The value is taken as whole seconds; a negative value makes the
                    // DispatcherTimer Interval setter throw ArgumentOutOfRangeException, which the
                    // first catch logs.
                    TimerClock.Interval = new TimeSpan(0, 0, FlickrVariables.SlideshowSeconds);
                    // Enabling a DispatcherTimer starts it; the handler is attached on the next
                    // line, before the dispatcher can raise the first Tick.
                    TimerClock.IsEnabled = true;
                    // Subscribed only when the timer is created, so re-enabling does not attach
                    // the handler twice.
                    TimerClock.Tick += TimerClock_Tick; 
                }
                else
                {

                    TimerClock.IsEnabled = true;
                }
                TimerClock_Tick(null, null);
            }
            catch (ArgumentOutOfRangeException obj)
            {
                CLog.writeException(obj.Message, "SetTimer", obj);
            }
            catch (Exception obj)
            {
                CLog.writeException(obj.Message, "SetTimer", obj);
            }
            
        }

        /// <summary>
        /// A tick that arrives while a worker is still running is dropped, not queued, so a slow
        /// step delays the show instead of skipping images.
        /// </summary>
        private void TimerClock_Tick(object sender, EventArgs e)
        {
            try
            {
                if (worker == null)
                {
                    worker = new BackgroundWorker();
                    worker.DoWork += DoWork;
                    worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                    worker.RunWorkerAsync();

                }
            }

            catch (ArgumentOutOfRangeException obj)
            {
                CLog.writeException(obj.Message, "TimerClock_Tick", obj);

            }
            catch (Exception obj)
            {
                CLog.writeException(obj.Message, "TimerClock_Tick", obj);
            }

        }

        /// <summary>
        /// BackgroundWorker raises this on the context that started it, the dispatcher thread here,
        /// because ticks run there. Clearing worker lets the next tick start a new step.
        /// </summary>
        public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                SetProgressBarVisibility(false);
                worker = null;
            }

            catch (Exception obj)
            {
                CLog.writeException(obj.Message, "worker_RunWorkerCompleted", obj);

            }
        }

        /// <summary>
        /// Shows or hides the Flickr view's progress indicator. It sets the visibility field on
        /// each panel entry keyed "FlickrViewModel", then calls MakeProgressBarVisibile on the
        /// first such entry.
        /// </summary>
        public void SetProgressBarVisibility(bool isvisible)
        {
            try
            {

                // These checks prevent a null or empty panel list from reaching ElementAt; a list
                // with exactly one entry still throws in ElementAt(1), and the exception is logged
                // below.
                if (PanelList != null && PanelList.Count > 0 && PanelList.Select(temp => temp).ElementAt(1) != null)
                {
                    dynamic cols = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> DataWrapper = cols as ObservableCollection<CustomCollection>;
                    FlickrViewModel FlickrRecentViewModel = DataWrapper.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => { return temp.Value; }).FirstOrDefault() as FlickrViewModel;
                    // If no Flickr view model is registered, the call changes nothing.
                    if (FlickrRecentViewModel != null)
                    {
                        foreach (CustomCollection item in DataWrapper)
                        {
                            if (item.Key == "FlickrViewModel")
                            {
                                if (isvisible)
                                {
                                    ((FlickrViewModel)item.Value).visibility = Visibility.Visible;
                                }
                                else
                                {
                                    ((FlickrViewModel)item.Value).visibility = Visibility.Hidden;
                                }
                            }
                        }
                        FlickrRecentViewModel.MakeProgressBarVisibile(isvisible);
                    }
                }
            }
            catch (ArgumentNullException obj)
            {
                CLog.writeException(obj.Message, "SetProgressBarVisibility", obj);
            }
            catch (ArgumentOutOfRangeException obj)
            {
                CLog.writeException(obj.Message, "SetProgressBarVisibility", obj);
            }
            catch (Exception obj)
            {
                CLog.writeException(obj.Message, "SetProgressBarVisibility", obj);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread and advances the show by one image by publishing SourcePath
        /// and Selected_index, which raise PropertyChanged for the view.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                SetProgressBarVisibility(true);


                int count = FileCollection.Count;
                // When the image about to be shown is the last one, the timer is stopped first, so
                // this image stays on screen and Play is offered again. With an empty list, count
                // - 1 is -1, the test fails and the indexer below throws, which the general catch
                // logs.
                if (setindex == count - 1)
                {
                    this.PauseSlideSlow();
                }
                this.SourcePath = FileCollection[setindex].FilePath;
                this.Selected_index = setindex;
                // After the last image this leaves setindex equal to Count, which StartSlideSlow
                // resets to 0.
                setindex++;
            }
            catch (ArgumentNullException objArgument)
            {

                CLog.writeException(objArgument.Message, "DowWork", objArgument);
            }
            catch (Exception objArgument)
            {
                CLog.writeException(objArgument.Message, "DowWork", objArgument);

            }
        }
        #endregion METHODS

        #region IDisposable Members

        /// <summary>
        /// Drops the cached list, the parent reference and the timer.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Removing the Tick handler drops the timer's delegate to this instance, so a
                // disposed instance no longer receives ticks.
                if (TimerClock != null)
                {
                    TimerClock.Stop();
                    TimerClock.Tick -= TimerClock_Tick;
                    TimerClock = null;
                }
                if (fileCollection != null)
                {
                    // fileCollection may be the very FilesList instance from MyPicturesViewModel,
                    // since the FileCollection getter assigns it directly, so only the reference
                    // is replaced and the picture panel's list is left intact.
                    fileCollection = new ObservableCollection<FileDetail>();
                }
                // After this, InitialiseRightSideView can no longer place the slideshow in a
                // panel; a call only logs a NullReferenceException.
                m_AggregateTileBaseViewModel = null;
            }
            catch (ArgumentNullException objArgument)
            {

                CLog.writeException(objArgument.Message, "Dispose", objArgument);
            }
            catch (Exception objArgument)
            {
                CLog.writeException(objArgument.Message, "Dispose", objArgument);

            }
        }

        #endregion
    }
}
