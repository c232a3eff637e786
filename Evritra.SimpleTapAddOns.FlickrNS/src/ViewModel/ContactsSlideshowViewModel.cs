/*
 * Drives a timed photo slideshow over the photos held by the contacts view model, shown in the
 * right-hand panel of an aggregated tile view. Sibling view models are found at run time by key in
 * the collection stored at index 1 of PanelList, and the photo list is looked up there again on
 * every read of ContactsCollection. InitialiseRightSideView and StartSlideShow start a
 * DispatcherTimer through SetTimer. Each tick publishes the photo at setindex through SourcePath
 * and advances the index, and the timer pauses itself at the last photo. SlideShow jumps to a
 * clicked photo, PreviousView hands the panel back to the contacts view, and Dispose stops the
 * timer and drops references.
 */
#region NameSpace Region

using System;
using System.Linq;
using System.Windows.Input;
using System.IO;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Microsoft.Win32;
using System.Drawing;
using System.Collections.ObjectModel;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapAddOns.FlickrNS.View;

#endregion

#region Class Region

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// ContactsSlideshowViewmodel class for handling commands and events in Flickr Contacts Slideshow
    /// </summary>
    public class ContactsSlideshowViewModel : AggregateTileBaseViewModel, IDisposable
    {
        #region Local Variable Declaration
        /// <summary>
        /// Used only to look up the localised tooltip text for the Play, Pause and Back buttons in
        /// InitialiseRightSideView.
        /// </summary>
        private Evritra.SimpleTapAddOns.FlickrNS.Model.FlickrAPI objAPI = new FlickrAPI();
        /// <summary>
        /// Host view model whose PanelList receives the slideshow in its right slot. Only the
        /// constructor taking an AggregateTileBaseViewModel sets it, so after the other
        /// constructors InitialiseRightSideView hits null and just logs the exception.
        /// </summary>
        private AggregateTileBaseViewModel m_AggregateTileBaseViewModel;
        /// <summary>
        /// Source Path of Photo to be displayed
        /// </summary>
        private string m_SourcePath;
        /// <summary>
        /// NextEnable Flag to determine if next is enabled or disabled.
        /// </summary>
        private bool nextEnable = true;
        /// <summary>
        /// PrevEnable Flag to determine if prev is enabled or disabled.
        /// </summary>
        private bool prevEnable;
        /// <summary>
        /// Selected_index New Index for Going through the photos
        /// </summary>
        private int selected_index;
        /// <summary>
        /// PlayVisibility Playbutton visibility 
        /// </summary>
        private System.Windows.Visibility playVisibility = System.Windows.Visibility.Hidden;
        /// <summary>
        /// PauseVisibility Pausebutton visibility
        /// </summary>
        private System.Windows.Visibility pauseVisibility;
        /// <summary>
        /// PlayToolTip Play Button ToolTip
        /// </summary>
        private string playToolTip = "Play";
        /// <summary>
        /// PauseToolTip Pause Button ToolTip
        /// </summary>
        private string pauseToolTip = "Pause";
        /// <summary>
        /// BackToolTip Back Button ToolTip
        /// </summary>
        private string backToolTip = "Back";
        /// <summary>
        /// SlideShowImageSize Current Image size of slideshow
        /// </summary>
        private int slideShowImageSize = FlickrVariables.SlideShowImageSize;
        /// <summary>
        /// Index of the photo shown next in the slideshow
        /// </summary>
        private int setindex;

        #endregion

        #region Property Region
        /// <summary>
        /// Medium500Source URL of the photo on screen. The change notification lets the bound image
        /// reload, and SlideShow matches this value against the collection to find the photo's
        /// index.
        /// </summary>
        public string SourcePath
        {
            get { return m_SourcePath; }
            set
            {
                m_SourcePath = value;
                OnPropertyChanged("SourcePath");
            }
        }

        public bool NextEnable
        {
            get { return nextEnable; }
            set
            {
                nextEnable = value;
                OnPropertyChanged("NextEnable");
            }
        }

        public bool PrevEnable
        {
            get { return prevEnable; }
            set
            {
                prevEnable = value;
                OnPropertyChanged("PrevEnable");
            }
        }
        /// <summary>
        /// Index of the photo last shown, published for the view. setindex holds the next one, so
        /// after each successful tick setindex equals Selected_index + 1.
        /// </summary>
        public int Selected_index
        {
            get { return selected_index; }
            set
            {
                selected_index = value;
                OnPropertyChanged("Selected_index");
            }
        }

        /// <summary>
        /// Play and Pause visibilities are set as an opposite pair throughout this class: Pause
        /// shows while the timer runs, and Play shows once PauseSlideSlow has stopped it. Initially
        /// Pause is visible, because Visible is the enum default.
        /// </summary>
        public System.Windows.Visibility PlayVisibility
        {
            get { return playVisibility; }
            set
            {
                playVisibility = value;
                OnPropertyChanged("PlayVisibility");
            }
        }

        public System.Windows.Visibility PauseVisibility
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
            get { return playToolTip; }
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
            get { return backToolTip; }
            set
            {
                backToolTip = value;
                OnPropertyChanged("BackToolTip");
            }
        }

        /// <summary>
        /// ContactsCollection Get Photos for current  Slide ViewModel
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Photo> ContactsCollection
        {
            get
            {
                // Recomputed on every read. The PanelList entry at index 1 is taken as the
                // collection of sibling view models keyed by name, and the one keyed
                // ContactsViewModel supplies PhotostreamCollection1. Fewer than two panels throws
                // ArgumentOutOfRangeException, and a missing key gives null and then a
                // NullReferenceException, both left to the caller's catch.
                var slideshowView = from temp in PanelList select temp;
                ObservableCollection<CustomCollection> newcol = (ObservableCollection<CustomCollection>)slideshowView.ElementAt(1);
                ContactsViewModel contactsViewModel = (ContactsViewModel)(from temp in newcol where temp.Key.ToString() == "ContactsViewModel" select temp.Value).FirstOrDefault();
                // The result is also kept in the field so Dispose has a reference to drop. Because
                // the getter reassigns it, reading the property after Dispose fills it again.
                contactsCollection = contactsViewModel.PhotostreamCollection1;
                slideshowView = null;
                contactsViewModel = null;
                newcol = null;
                return contactsCollection;
            }
        }
        /// <summary>
        /// The initial empty collection is replaced by the first read of ContactsCollection.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Photo> contactsCollection = new ObservableCollection<Photo>();

        /// <summary>
        /// Read-only. The field was copied from FlickrVariables.SlideShowImageSize when this
        /// instance was created, so later changes to that setting do not show here.
        /// </summary>
        public int SlideShowImageSize
        {
            get { return slideShowImageSize; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ContactsSlideshowViewModel()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sourcepath">sourcepath</param>
        public ContactsSlideshowViewModel(string sourcepath)
        {
            try
            {
                // Writes the field directly, so no PropertyChanged notification is raised for this
                // initial path.
                m_SourcePath = sourcepath;
            }
            catch (Exception e)
            {                
                CLog.writeException(e.Message, "ContactsSlideshowViewModel", e);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateTileViewModel">aggregateTileViewModel</param>
        public ContactsSlideshowViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
            try
            {
                m_AggregateTileBaseViewModel = aggregateTileViewModel;
            }
            catch (Exception e)
            {                
                CLog.writeException(e.Message, "ContactsSlideshowViewModel", e);
            }
        }

        #endregion

        #region Commands 

        private RelayCommand m_SlideShowCommand;

        /// <summary>
        /// SlideShowCommand to play photos in Slideshow
        /// </summary>
        public RelayCommand SlideShowCommand
        {
            get
            {
                // Created lazily once and reused, so every read of the property returns the same
                // command instance.
                if (m_SlideShowCommand == null)
                    m_SlideShowCommand = new RelayCommand((param) => SlideShow(param));
                return m_SlideShowCommand;
            }
        }

        private RelayCommand m_StartSlideShowCommand;

        /// <summary>
        /// StartSlideShowCommand to Start SlideShowCommand
        /// </summary>
        public RelayCommand StartSlideShowCommand
        {
            get
            {
                // The command parameter is ignored; StartSlideShow resumes from the current
                // setindex.
                if (m_StartSlideShowCommand == null)
                    m_StartSlideShowCommand = new RelayCommand((param) => StartSlideShow());
                return m_StartSlideShowCommand;
            }
        }

        private RelayCommand m_BackCommand;

        /// <summary>
        /// BackCommand to Go back to Original View
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                if (m_BackCommand == null)
                    m_BackCommand = new RelayCommand((param) => PreviousView());
                return m_BackCommand;
            }
        }

        private RelayCommand m_PauseSlideShowCommand;

        /// <summary>
        /// PauseSlideShowCommand to Pause Slideshow
        /// </summary>
        public RelayCommand PauseSlideShowCommand
        {
            get
            {
                // Pausing when no timer exists yet does nothing.
                if (m_PauseSlideShowCommand == null)
                    m_PauseSlideShowCommand = new RelayCommand((param) => PauseSlideSlow());
                return m_PauseSlideShowCommand;
            }
        }

        /// <summary>
        /// To Navigate to Slideshow when clicked on any photo in Flickr Contacts
        /// </summary>
        /// <param name="args">args</param>
        public void SlideShow(object args)
        {   
            try
            {                
                // Stops any running slideshow first, so a tick does not replace the clicked photo
                // straight away.
                PauseSlideSlow();
                // The parameter must be a CommandParameter<object>; anything else throws
                // InvalidCastException, which the general catch logs.
                SourcePath = ((CommandParameter<object>)args).CustomParameter.ToString();
                // Finds the clicked photo by URL so a later StartSlideShow continues from it. If
                // no photo matches, setindex keeps its previous value. Each iteration reads
                // ContactsCollection twice, and each read repeats the PanelList lookup.
                for (int i = 0; i < ContactsCollection.Count; i++)
                {
                    if (ContactsCollection[i].Medium500Source == SourcePath)
                    {
                        setindex = i;
                        break;
                    }
                }
            }
            catch (NullReferenceException nullReferenceExcep)
            {
                CLog.writeException(nullReferenceExcep.Message, "SlideShow", nullReferenceExcep);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "SlideShow", e);
            }
        }

        /// <summary>
        /// Starts the slideshow
        /// </summary>
        public void StartSlideShow()
        {
            try
            {
                // Dropping the reference makes SetTimer build a new timer using the current
                // FlickrVariables.SlideshowSeconds interval.
                TimerClock = null;
                // setindex equals Count once the last photo has been shown, because
                // TimerClock_Tick increments after display, and restarting then wraps to the first
                // photo. Example with 3 photos: the tick that shows index 2 pauses and leaves
                // setindex at 3, so this sets it to 0.
                if (setindex == ContactsCollection.Count)
                {
                    setindex = 0;
                }
                else
                {
                    setindex = setindex++;
                }
                PlayVisibility = System.Windows.Visibility.Hidden;
                PauseVisibility = System.Windows.Visibility.Visible;
                // SetTimer also ticks once immediately, so the photo at setindex appears without
                // waiting a full interval.
                SetTimer();
                // ElementAt(1) throws ArgumentOutOfRangeException when PanelList has fewer than
                // two entries. That exception is caught and logged below, after the timer has
                // already started.
                if ((from temp in PanelList select temp).ElementAt(1) != null)
                {
                    var flickrView = from temp in PanelList select temp;
                    ObservableCollection<CustomCollection> newcol = (ObservableCollection<CustomCollection>)flickrView.ElementAt(1);
                    // viewModel is null if no entry is keyed FlickrViewModel, and the
                    // SetRectangleWidth call below then throws and is logged.
                    AggregateTileBaseViewModel viewModel = (from temp in newcol where temp.Key.ToString() == "FlickrViewModel" select temp.Value).FirstOrDefault();                    
                    IsExpanded = false;
                    ExpanderEnabled = true;
                    // PrimaryMonitorSize.ToString() gives text such as {Width=1920, Height=1080}.
                    // Splitting on ',' and then on '=' leaves 1920, the full screen width, which
                    // is passed with false to the Flickr view model's SetRectangleWidth.
                    string[] resolution = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.ToString().Split(',');
                    string[] formattedResolution = resolution[0].ToString().Split('=');
                    int screenWidth = Convert.ToInt32(formattedResolution[1]);
                    ((FlickrViewModel)viewModel).SetRectangleWidth(screenWidth, false);
                    flickrView = null;
                }
            }
            catch (ArgumentNullException argumentNull)
            {
                CLog.writeException(argumentNull.Message, "StartSlideShow", argumentNull);
            }
            catch (ArgumentOutOfRangeException argumentOutOfRange)
            {
                CLog.writeException(argumentOutOfRange.Message, "StartSlideShow", argumentOutOfRange);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "StartSlideShow", e);
            }

        }

        /// <summary>
        /// Sets the navigations to the previous view
        /// </summary>
        public void PreviousView()
        {
            try
            {
                // This check only guards against a null entry; a missing entry makes ElementAt
                // throw, and the exception is logged.
                if ((from temp in PanelList select temp).ElementAt(1) != null)
                {
                    var slideShowView = from temp in PanelList select temp;
                    ObservableCollection<CustomCollection> newcol = (ObservableCollection<CustomCollection>)slideShowView.ElementAt(1);
                    ContactsViewModel viewFlickrModel = (ContactsViewModel)(from temp in newcol where temp.Key.ToString() == "ContactsViewModel" select temp.Value).FirstOrDefault();
                    // Asks the contacts view model to restore its own right-side view.
                    viewFlickrModel.InitialiseRightSideViewBack();
                    FlickrViewModel viewModel = (FlickrViewModel)(from temp in newcol where temp.Key.ToString() == "FlickrViewModel" select temp.Value).FirstOrDefault();
                    // Unlike StartSlideShow, the width here is read directly and reduced by 400:
                    // on a 1920-pixel screen, SetRectangleWidth receives 1520 with true.
                    int screenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width - 400;
                    viewModel.SetRectangleWidth(screenWidth, true);
                    slideShowView = null;
                }
            }
            catch (ArgumentNullException argumentNull)
            {
                CLog.writeException(argumentNull.Message, "PreviousView", argumentNull);
            }
            catch (ArgumentOutOfRangeException argumentOutOfRange)
            {
                CLog.writeException(argumentOutOfRange.Message, "PreviousView", argumentOutOfRange);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "PreviousView", e);
            }

        }

        /// <summary>
        /// Pauses the Slideshow
        /// </summary>
        public void PauseSlideSlow()
        {
            try
            {
                // With no timer yet, nothing happens and the button visibilities stay as they are.
                if (TimerClock != null)
                {
                    TimerClock.Stop();
                    // Showing Play lets the user resume through StartSlideShowCommand.
                    PlayVisibility = System.Windows.Visibility.Visible;
                    PauseVisibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (ArgumentOutOfRangeException argumentOutOfRange)
            {
                CLog.writeException(argumentOutOfRange.Message, "PauseSlideSlow", argumentOutOfRange);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "PauseSlideSlow", e);
            }
        }
        /// <summary>
        /// Initialises the Control in the right side of the aggregated view
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                // Finds the view model registered under ContactsSlideshowViewModel in panel 1 and
                // places it in the host's right slot. The settings that follow apply to this
                // instance.
                var slideShowView = from temp in PanelList select temp;
                ObservableCollection<CustomCollection> newcol = (ObservableCollection<CustomCollection>)slideShowView.ElementAt(1);
                ContactsSlideshowViewModel viewModel = (ContactsSlideshowViewModel)(from temp in newcol where temp.Key.ToString() == "ContactsSlideshowViewModel" select temp.Value).FirstOrDefault();
                this.m_AggregateTileBaseViewModel.PanelList[Convert.ToInt16(PanelPosition.Right)] = viewModel;
                // Restarts from the first photo.
                setindex = 0;
                // Records ContactsSlideshow in the shared FlickrVariables.ProcessFlag.
                FlickrVariables.ProcessFlag = "ContactsSlideshow";
                PauseVisibility = Visibility.Visible;
                PlayVisibility = Visibility.Hidden;
                PlayToolTip = objAPI.RetrieveCultureInfo("Play");
                PauseToolTip = objAPI.RetrieveCultureInfo("Pause");
                BackToolTip = objAPI.RetrieveCultureInfo("Back");
                // Starts the timer, which shows photo 0 at once through the immediate tick.
                SetTimer();
            }
            catch (ArgumentNullException argumentNull)
            {
                CLog.writeException(argumentNull.Message, "InitialiseRightSideView", argumentNull);
            }
            catch (ArgumentOutOfRangeException argumentOutOfRange)
            {
                CLog.writeException(argumentOutOfRange.Message, "InitialiseRightSideView", argumentOutOfRange);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "InitialiseRightSideView", e);
            }

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// For Moving through the images using timer
        /// </summary>
        private System.Windows.Threading.DispatcherTimer TimerClock = null;
        /// <summary>
        /// Timer Set 
        /// </summary>
        private void SetTimer()
        {
            try
            {
                // A timer is created only while the reference is null, and Tick is attached only
                // in this branch, so re-enabling an existing timer does not add a second handler.
                if (TimerClock == null)
                {
                    TimerClock = new System.Windows.Threading.DispatcherTimer();
                    // The interval is FlickrVariables.SlideshowSeconds whole seconds, read when
                    // the timer is created; a value of 5 gives a tick every 5 seconds.
                    TimerClock.Interval = new TimeSpan(0, 0, FlickrVariables.SlideshowSeconds); //Time Handling
                    TimerClock.IsEnabled = true;
                    TimerClock.Tick += new EventHandler(TimerClock_Tick);
                }
                else { TimerClock.IsEnabled = true; }
                // Calls the handler directly so the current photo appears at once instead of after
                // the first interval. Null arguments are fine because the handler does not use
                // them.
                TimerClock_Tick(null, null);
            }
            catch (ArgumentOutOfRangeException argumentOutOfRange)
            {
                CLog.writeException(argumentOutOfRange.Message, "SetTimer", argumentOutOfRange);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "SetTimer", e);
            }
        }

        /// <summary>
        /// TimerClock for changing image in SlideshowControl View
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void TimerClock_Tick(object sender, EventArgs e)
        {
            try
            {
                // The count is read once here, but the indexer below reads ContactsCollection
                // again.
                var contactsCount = ContactsCollection.Count;
                // Reaching the last index stops the timer before that photo is shown, so the last
                // photo stays on screen and Play becomes visible.
                if (setindex == contactsCount - 1)
                {
                    PauseSlideSlow();
                }
                // With an empty collection, or with setindex past the end, this indexer throws
                // ArgumentOutOfRangeException. The exception is logged and setindex is left
                // unchanged.
                SourcePath = ContactsCollection[setindex].Medium500Source;
                Selected_index = setindex;
                // Advancing after display makes setindex name the next photo. After the last photo
                // it equals Count, which StartSlideShow wraps back to 0.
                setindex = setindex + 1;
            }
            catch (ArgumentOutOfRangeException argumentOutOfRange)
            {
                CLog.writeException(argumentOutOfRange.Message, "TimerClock_Tick", argumentOutOfRange);
            }
            catch (Exception exception)
            {
                CLog.writeException(exception.Message, "TimerClock_Tick", exception);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public void Dispose()
        {
            try
            {
                 if (contactsCollection != null)
                 {
                     // Once ContactsCollection has been read, this field refers to the contacts
                     // view model's PhotostreamCollection1. Only the reference is dropped, so that
                     // shared collection keeps its photos.
                     contactsCollection = null;
                 }
                 // Releases the host reference. InitialiseRightSideView needs it, so it cannot
                 // succeed after Dispose.
                 m_AggregateTileBaseViewModel = null;
                 if (TimerClock != null)
                 {
                     // Stopping the timer and unhooking Tick keeps the dispatcher from calling
                     // into this instance after disposal. The -= works because delegates for the
                     // same method and target compare equal.
                     TimerClock.Stop();
                     TimerClock.Tick -= new EventHandler(TimerClock_Tick);
                     TimerClock = null;
                 }
            }
            catch (ArgumentNullException argumentNull)
            {
                CLog.writeException(argumentNull.Message, "Dispose", argumentNull);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "Dispose", e);
            }
        }

        #endregion
    }
}
#endregion
