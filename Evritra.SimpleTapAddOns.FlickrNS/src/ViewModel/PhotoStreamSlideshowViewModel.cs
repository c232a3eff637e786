/*
 * Runs a timed photo slideshow for a panel view. It reads its photo list from a PhotoViewModel
 * stored under the key "PhotoViewModel" in the second entry of PanelList, and shows one photo at a
 * time by setting SourcePath and Selected_index while switching the play and pause buttons. A
 * DispatcherTimer calls TimerClock_Tick every FlickrVariables.SlideshowSeconds seconds, and
 * setindex is the shared cursor of the next photo: SlideShow sets it when a photo is clicked,
 * InitialiseRightSideView resets it, and StartSlideSlow wraps it to zero. InitialiseRightSideView
 * needs the constructor that takes the parent AggregateTileBaseViewModel, and play and back also
 * resize the FlickrViewModel's rectangle in the same panel. The public methods catch and log
 * exceptions through CLog rather than rethrowing.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Using for the slideshow of public photos 
    /// </summary>
    public class PhotoStreamSlideshowViewModel : AggregateTileBaseViewModel, IDisposable
    {
        #region Variables

        /// <summary>
        /// Used only to look up localized tooltip text in InitialiseRightSideView.
        /// </summary>
        private FlickrAPI objAPI = new FlickrAPI();

        /// <summary>
        /// Parent tile model whose PanelList receives the slideshow; it is set only by the
        /// aggregate constructor and cleared in Dispose.
        /// </summary>
        private AggregateTileBaseViewModel m_AggregateTileBaseViewModel;
        private string m_SourcePath;
        /// <summary>
        /// Index of the photo last shown by a tick, raised to the view through Selected_index.
        /// </summary>
        private int selected_index;
        /// <summary>
        /// Next starts enabled and Previous disabled; both are exposed as bindable properties.
        /// </summary>
        private bool nextEnable = true;
        private bool prevEnable;
        /// <summary>
        /// Play starts hidden, and pauseVisibility keeps the enum default, Visible, so a fresh
        /// slideshow shows the pause button.
        /// </summary>
        private Visibility playVisibility = Visibility.Hidden;
        private Visibility pauseVisibility;
        /// <summary>
        /// English defaults, replaced with localized text from objAPI in InitialiseRightSideView.
        /// </summary>
        private string playToolTip = "Play";
        private string pauseToolTip = "Pause";
        private string backToolTip = "Back";

        /// <summary>
        /// Backing fields for the commands, which the properties below build on first read.
        /// </summary>
        private RelayCommand m_SlideShowCommand;
        private RelayCommand m_StartSlideShowCommand;
        private RelayCommand m_BackCommand;
        private RelayCommand m_PauseSlideShowCommand;
        /// <summary>
        /// Created by SetTimer, and set to null by StartSlideSlow and Dispose so that the next
        /// SetTimer builds a new timer.
        /// </summary>
        private DispatcherTimer TimerClock;

        /// <summary>
        /// Holds the last list returned by the PhotostreamCollection getter, which overwrites it on
        /// every read.
        /// </summary>
        private ObservableCollection<Photo> photoStreamCollection = new ObservableCollection<Photo>();
        private int slideShowImageSize = FlickrVariables.SlideShowImageSize; //Set default image size of the right panel flickr image

        /// <summary>
        /// Cursor of the next photo to show. TimerClock_Tick reads it and then increments it, so
        /// after the last photo it equals the photo count; with 4 photos the ticks show 0, 1, 2 and
        /// 3 and leave it at 4.
        /// </summary>
        int setindex = 0;

        #endregion

        #region Add In & bind commands

        /// <summary>
        /// Gets or sets the source path of the displayed photo.
        /// </summary>
        public string SourcePath
        {
            get
            {
                return m_SourcePath;
            }
            set
            {
                m_SourcePath = value;
                // Raises the change on every set, even when the value is the same; the view binds
                // to it to show the current image.
                OnPropertyChanged("SourcePath");
            }
        }

        public int Selected_index
        {
            get { return selected_index; }
            set
            {
                selected_index = value;
                OnPropertyChanged("Selected_index");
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
                OnPropertyChanged("NextEnable");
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
                OnPropertyChanged("PrevEnable");
            }
        }

        public Visibility PlayVisibility
        {
            get { return playVisibility; }
            set
            {
                playVisibility = value;
                OnPropertyChanged("PlayVisibility");
            }
        }

        public Visibility PauseVisibility
        {
            get { return pauseVisibility; }
            set
            {
                pauseVisibility = value;
                OnPropertyChanged("PauseVisibility");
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
                OnPropertyChanged("PlayToolTip");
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
                OnPropertyChanged("PauseToolTip");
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
                OnPropertyChanged("BackToolTip");
            }
        }

        public ObservableCollection<Photo> PhotostreamCollection
        {
            get
            {
                // Enumerable.ElementAt throws ArgumentOutOfRangeException when PanelList has fewer
                // than two entries; the callers catch this.
                if (PanelList.ElementAt(1) != null)
                {
                    // The identity Select leaves the sequence unchanged, so this is the same
                    // second entry, cast to a collection of keyed entries for that panel's view
                    // models.
                    object panel = PanelList.Select(temp => temp).ElementAt(1);

                    ObservableCollection<CustomCollection> data = (ObservableCollection<CustomCollection>)panel;

                    // Matches the entry by the string form of its key; the slideshow then plays
                    // whatever list that model's PhotostreamCollection returns.
                    PhotoViewModel test = (PhotoViewModel)(data.Where(temp => temp.Key.ToString() == "PhotoViewModel").Select(temp => temp.Value)).FirstOrDefault();

                    // Each read repeats this lookup and replaces the field, so a caller that reads
                    // Count and the indexer separately runs the lookup once per read.
                    photoStreamCollection = test.PhotostreamCollection;
                    return photoStreamCollection;
                }
                return null;
            }
        }

        /// <summary>
        /// Fixed at construction from FlickrVariables; there is no setter.
        /// </summary>
        public int SlideShowImageSize
        {
            get
            {
                return slideShowImageSize;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor with no parameter
        /// </summary>
        public PhotoStreamSlideshowViewModel()
        {

        }

        /// <summary>
        /// Constructor with SourcePath
        /// </summary>
        /// <param name="sourcepath"></param>
        public PhotoStreamSlideshowViewModel(string sourcepath)
        {

            try
            {
                // Writes the field directly, so no change notification is raised during
                // construction.
                m_SourcePath = sourcepath;
            }
            catch (Exception ex)
            {

                CLog.writeException(ex.Message, "PhotoStreamSlideshowViewModel", ex);
            }
        }

        /// <summary>
        /// Constructor with Aggregatetileviewmodel
        /// </summary>
        /// <param name="aggregateTileViewModel"></param>
        public PhotoStreamSlideshowViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {

            try
            {
                // InitialiseRightSideView needs this reference, because it places the slideshow
                // into the parent's PanelList.
                m_AggregateTileBaseViewModel = aggregateTileViewModel;
            }
            catch (Exception ex)
            {

                CLog.writeException(ex.Message, "PhotoStreamSlideshowViewModel", ex);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// SlideShowCommand for the event of SlideShowCommand of Xaml
        /// </summary>
        public RelayCommand SlideShowCommand
        {
            get
            {
                if (m_SlideShowCommand == null)
                {
                    // Created once and cached, and passes its parameter to SlideShow, which
                    // expects a CommandParameter<object>.
                    m_SlideShowCommand = new RelayCommand((param) => this.SlideShow(param));
                }

                return m_SlideShowCommand;
            }
        }

        /// <summary>
        /// StartSlideShowCommand for the event StartSlideSlow of Xaml
        /// </summary>
        public RelayCommand StartSlideShowCommand
        {
            get
            {
                if (m_StartSlideShowCommand == null)
                {
                    // The parameter is ignored here, as it is by the back and pause commands.
                    m_StartSlideShowCommand = new RelayCommand((param) => this.StartSlideSlow());
                }

                return m_StartSlideShowCommand;
            }
        }

        /// <summary>
        ///  BackCommand for the event  PreviousView of Xaml
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                if (m_BackCommand == null)
                {
                    m_BackCommand = new RelayCommand((param) => this.PreviousView());
                }

                return m_BackCommand;
            }
        }

        /// <summary>
        ///  PauseSlideShowCommand for the event  PauseSlideSlow of Xaml
        /// </summary>
        public RelayCommand PauseSlideShowCommand
        {
            get
            {
                if (m_PauseSlideShowCommand == null)
                {
                    m_PauseSlideShowCommand = new RelayCommand((param) => this.PauseSlideSlow());
                }

                return m_PauseSlideShowCommand;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// This method call when click any public photos list in photostreamxaml
        /// </summary>
        /// <param name="args"></param>
        public void SlideShow(object args)
        {
            try
            {
                // Stops any running timer first, so the next tick does not replace the clicked
                // photo.
                PauseSlideSlow();
                // If args is not a CommandParameter<object>, the cast throws, the exception is
                // logged below, and SourcePath and setindex stay as they were.
                SourcePath = (((CommandParameter<object>)args).CustomParameter).ToString();

                // Finds the first photo whose Medium500Source equals the clicked path; if none
                // matches, setindex keeps its old value. When play is pressed next, the first tick
                // shows this same photo and then moves on to the following ones.
                for (int a = 0; a < PhotostreamCollection.Count; a++)
                {
                    if (PhotostreamCollection[a].Medium500Source == SourcePath)
                    {
                        setindex = a;
                        break;
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                CLog.writeException(ex.Message, "SlideShow", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "SlideShow", ex);
            }
        }

        /// <summary>
        /// This method start the slideshow for publicphotos 
        /// </summary>
        public void StartSlideSlow()
        {
            try
            {
                // Dropping the reference makes SetTimer create a new timer and attach its handler,
                // instead of re-enabling the old timer.
                TimerClock = null;
                // Wraps a finished run: with 5 photos the last tick leaves setindex at 5, which is
                // reset here so play restarts from photo 0. Only exact equality with the count
                // resets it; any other value is used as it is.
                if (setindex == PhotostreamCollection.Count)
                {
                    setindex = 0;
                }

                PlayVisibility = Visibility.Hidden;
                PauseVisibility = Visibility.Visible;
                // SetTimer shows the photo at setindex at once and then advances one photo per
                // interval.
                SetTimer();

                if (PanelList.ElementAt(1) != null)
                {
                    object panel = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> data = (ObservableCollection<CustomCollection>)panel;
                    FlickrViewModel test = (FlickrViewModel)(data.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => temp.Value)).FirstOrDefault();
                    // Collapses the expander and widens the FlickrViewModel rectangle to the full
                    // width of the primary monitor; PreviousView sets it back to that width less
                    // 400.
                    IsExpanded = false;
                    ExpanderEnabled = true;
                    int screenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                    test.SetRectangleWidth(screenWidth, false);
                }


            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "StartSlideSlow", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "StartSlideSlow", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "StartSlideSlow", ex);
            }
        }

        /// <summary>
        /// This method call when clicking back button in slideshow
        /// </summary>
        public void PreviousView()
        {
            try
            {
                if (PanelList.ElementAt(1) != null)
                {
                    object panel = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> data = (ObservableCollection<CustomCollection>)panel;
                    PhotoViewModel test = (PhotoViewModel)(data.Where(temp => temp.Key.ToString() == "PhotoViewModel").Select(temp => temp.Value)).FirstOrDefault();
                    // Hands the right side back to the PhotoViewModel before the rectangle is
                    // resized.
                    test.InitialiseRightSideViewBack();
                    
                    FlickrViewModel Flickrtest = (FlickrViewModel)(data.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => temp.Value)).FirstOrDefault();
                    // For example, a width of 1920 gives 1520; the flag passed here is true, where
                    // StartSlideSlow passes false.
                    int screenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width - 400;                      
                    Flickrtest.SetRectangleWidth(screenWidth, true);
                }

            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "PreviousView", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "PreviousView", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "PreviousView", ex);
            }
        }

        /// <summary>
        /// Stops the timer without discarding it and switches the buttons to show Play. Before any
        /// timer exists it does nothing, so the buttons stay as they are. TimerClock_Tick also
        /// calls it on the last photo.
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
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "PauseSlideSlow", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "PauseSlideSlow", ex);
            }
        }

        /// <summary>
        /// Clears the field's collection and refills it, in order, with the photos of the given
        /// PhotoViewModel.
        /// </summary>
        private void collection(PhotoViewModel test)
        {
            photoStreamCollection.Clear();
            foreach (Photo temp in test.PhotostreamCollection)
            {
                photoStreamCollection.Add(temp);
            }
        }

        /// <summary>
        /// This method initialize right side view based on clicked slideshow icon in the top
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                object panel = PanelList.Select(temp => temp).ElementAt(1);
                ObservableCollection<CustomCollection> data = (ObservableCollection<CustomCollection>)panel;
                PhotoStreamSlideshowViewModel test = (PhotoStreamSlideshowViewModel)(data.Where(temp => temp.Key.ToString() == "PhotoStreamSlideshowViewModel").Select(temp => temp.Value)).FirstOrDefault();

                // Needs the parent set by the aggregate constructor; without it the null reference
                // is caught and logged below, and none of the later steps run. Convert.ToInt16
                // turns the Right enum value into its numeric list index.
                m_AggregateTileBaseViewModel.PanelList[Convert.ToInt16(AggregateTileBaseViewModel.PanelPosition.Right)] = test;
                // Always starts from the first photo, where StartSlideSlow resumes from setindex.
                setindex = 0;
                FlickrVariables.ProcessFlag = "YouSlideshow";
                PauseVisibility = Visibility.Visible;
                PlayVisibility = Visibility.Hidden;

                PlayToolTip = objAPI.RetrieveCultureInfo("Play");
                PauseToolTip = objAPI.RetrieveCultureInfo("Pause");
                BackToolTip = objAPI.RetrieveCultureInfo("Back");

                // TimerClock may already exist at this point, in which case SetTimer only
                // re-enables it.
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
        /// This method set the timer to start the slideshow
        /// </summary>
        private void SetTimer()
        {
            try
            {
                // The Tick handler is attached only when the timer is created, so re-enabling it
                // never adds a second subscription.
                if (TimerClock == null)
                {
                    TimerClock = new DispatcherTimer();
                    // The interval is FlickrVariables.SlideshowSeconds whole seconds, and setting
                    // IsEnabled starts the DispatcherTimer from this point.
                    TimerClock.Interval = new TimeSpan(0, 0, FlickrVariables.SlideshowSeconds);
                    TimerClock.IsEnabled = true;
                    TimerClock.Tick += new EventHandler(TimerClock_Tick);
                }
                else
                {
                    TimerClock.IsEnabled = true;
                }

                // Shows a photo at once instead of waiting one full interval for the first tick.
                TimerClock_Tick(null, null);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "SetTimer", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "SetTimer", ex);
            }
        }

        /// <summary>
        /// SlideShow timer events for every tick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TimerClock_Tick(object sender, EventArgs e)
        {
            try
            {
                // Reading PhotostreamCollection repeats the panel lookup in its getter.
                int count = PhotostreamCollection.Count;

                // Stops the timer on the last photo so the show ends there. With 3 photos, the
                // ticks show 0 and 1; then at setindex 2 the timer stops, photo 2 is shown, and
                // setindex becomes 3.
                if (setindex == count - 1)
                {
                    PauseSlideSlow();
                }

                // When setindex is past the end, for example on an empty list, the indexer throws
                // ArgumentOutOfRangeException. That exception is logged, and setindex is not
                // advanced.
                SourcePath = PhotostreamCollection[setindex].Medium500Source;

                Selected_index = setindex;

                setindex++;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "TimerClock_Tick", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "TimerClock_Tick", ex);
            }
        }

        /// <summary>
        /// Dispose methdod
        /// </summary>
        public void Dispose()
        {
            try
            {
                // This collection may be the PhotoViewModel's own list, taken from the
                // PhotostreamCollection getter, so it is let go rather than cleared.
                photoStreamCollection = null;
                // Clearing the parent reference means InitialiseRightSideView can no longer place
                // the slideshow after Dispose.
                m_AggregateTileBaseViewModel = null;
                if (TimerClock != null)
                {
                    TimerClock.Stop();
                    // A new delegate for the same method on the same instance compares equal, so
                    // this detaches the handler that SetTimer attached, and the timer no longer
                    // refers to this object.
                    TimerClock.Tick -= new EventHandler(TimerClock_Tick);
                    TimerClock = null;
                }
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "Dispose", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "Dispose", ex);
            }
        }
        #endregion
    }
}
