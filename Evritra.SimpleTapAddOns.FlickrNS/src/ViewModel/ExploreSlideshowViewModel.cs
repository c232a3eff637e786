using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Slideshow of the Explore photos, one every four seconds, as the photostream slideshow does.
    /// </summary>
    public class ExploreSlideshowViewModel : AggregateTileBaseViewModel
    {
        private FlickrAPI objAPI = new FlickrAPI();
        private AggregateTileBaseViewModel m_AggregateTileBaseViewModel;
        private string m_SourcePath;
        private int selected_index;
        private Visibility playVisibility = Visibility.Hidden;
        private Visibility pauseVisibility;
        private string playToolTip = "Play";
        private string pauseToolTip = "Pause";
        private string backToolTip = "Back";
        private RelayCommand m_SlideShowCommand;
        private RelayCommand m_StartSlideShowCommand;
        private RelayCommand m_BackCommand;
        private RelayCommand m_PauseSlideShowCommand;
        private DispatcherTimer TimerClock;

        /// <summary>
        /// Index of the next photo the timer tick shows; equals the count after the last one.
        /// </summary>
        private int setindex = 0;

        public ExploreSlideshowViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
            m_AggregateTileBaseViewModel = aggregateTileViewModel;
        }

        public string SourcePath
        {
            get { return m_SourcePath; }
            set { m_SourcePath = value; OnPropertyChanged("SourcePath"); }
        }

        public int Selected_index
        {
            get { return selected_index; }
            set { selected_index = value; OnPropertyChanged("Selected_index"); }
        }

        public Visibility PlayVisibility
        {
            get { return playVisibility; }
            set { playVisibility = value; OnPropertyChanged("PlayVisibility"); }
        }

        public Visibility PauseVisibility
        {
            get { return pauseVisibility; }
            set { pauseVisibility = value; OnPropertyChanged("PauseVisibility"); }
        }

        public string PlayToolTip
        {
            get { return playToolTip; }
            set { playToolTip = value; OnPropertyChanged("PlayToolTip"); }
        }

        public string PauseToolTip
        {
            get { return pauseToolTip; }
            set { pauseToolTip = value; OnPropertyChanged("PauseToolTip"); }
        }

        public string BackToolTip
        {
            get { return backToolTip; }
            set { backToolTip = value; OnPropertyChanged("BackToolTip"); }
        }

        public int SlideShowImageSize
        {
            get { return FlickrVariables.SlideShowImageSize; }
        }

        /// <summary>
        /// The photos of the Explore view model in the provider list.
        /// </summary>
        public ObservableCollection<Photo> ExploreCollection
        {
            get { return ((ExploreViewModel)Provider("ExploreViewModel")).ExploreCollection; }
        }

        public RelayCommand SlideShowCommand
        {
            get { return m_SlideShowCommand ?? (m_SlideShowCommand = new RelayCommand((param) => this.SlideShow(param))); }
        }

        public RelayCommand StartSlideShowCommand
        {
            get { return m_StartSlideShowCommand ?? (m_StartSlideShowCommand = new RelayCommand((param) => this.StartSlideSlow())); }
        }

        public RelayCommand BackCommand
        {
            get { return m_BackCommand ?? (m_BackCommand = new RelayCommand((param) => this.PreviousView())); }
        }

        public RelayCommand PauseSlideShowCommand
        {
            get { return m_PauseSlideShowCommand ?? (m_PauseSlideShowCommand = new RelayCommand((param) => this.PauseSlideSlow())); }
        }

        private AggregateTileBaseViewModel Provider(string key)
        {
            ObservableCollection<CustomCollection> providers = (ObservableCollection<CustomCollection>)PanelList.ElementAt(1);
            return providers.Where(temp => temp.Key == key).Select(temp => temp.Value).FirstOrDefault();
        }

        /// <summary>
        /// Stops the show on the photo picked in the strip; Play goes on from there.
        /// </summary>
        public void SlideShow(object args)
        {
            try
            {
                PauseSlideSlow();
                SourcePath = ((CommandParameter<object>)args).CustomParameter.ToString();
                for (int a = 0; a < ExploreCollection.Count; a++)
                {
                    if (ExploreCollection[a].Medium500Source == SourcePath)
                    {
                        setindex = a;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "SlideShow", ex);
            }
        }

        public void StartSlideSlow()
        {
            try
            {
                TimerClock = null;
                if (setindex == ExploreCollection.Count)
                {
                    setindex = 0;
                }
                PlayVisibility = Visibility.Hidden;
                PauseVisibility = Visibility.Visible;
                SetTimer();
                IsExpanded = false;
                ExpanderEnabled = true;
                ((FlickrViewModel)Provider("FlickrViewModel")).SetRectangleWidth(System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width, false);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "StartSlideSlow", ex);
            }
        }

        public void PreviousView()
        {
            try
            {
                ((ExploreViewModel)Provider("ExploreViewModel")).InitialiseRightSideViewBack();
                ((FlickrViewModel)Provider("FlickrViewModel")).SetRectangleWidth(System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width - 400, true);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "PreviousView", ex);
            }
        }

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
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "PauseSlideSlow", ex);
            }
        }

        /// <summary>
        /// Puts this slideshow in the right panel slot and plays from the first photo.
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                m_AggregateTileBaseViewModel.PanelList[Convert.ToInt16(PanelPosition.Right)] = this;
                setindex = 0;
                FlickrVariables.ProcessFlag = "ExploreSlideshow";
                PauseVisibility = Visibility.Visible;
                PlayVisibility = Visibility.Hidden;
                PlayToolTip = objAPI.RetrieveCultureInfo("Play");
                PauseToolTip = objAPI.RetrieveCultureInfo("Pause");
                BackToolTip = objAPI.RetrieveCultureInfo("Back");
                SetTimer();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }
        }

        private void SetTimer()
        {
            if (TimerClock == null)
            {
                TimerClock = new DispatcherTimer();
                TimerClock.Interval = new TimeSpan(0, 0, FlickrVariables.SlideshowSeconds);
                TimerClock.Tick += new EventHandler(TimerClock_Tick);
            }
            TimerClock.IsEnabled = true;
            TimerClock_Tick(null, null);
        }

        /// <summary>
        /// Shows the next photo; pauses when it is the last one.
        /// </summary>
        private void TimerClock_Tick(object sender, EventArgs e)
        {
            try
            {
                if (setindex == ExploreCollection.Count - 1)
                {
                    PauseSlideSlow();
                }
                SourcePath = ExploreCollection[setindex].Medium500Source;
                Selected_index = setindex;
                setindex++;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "TimerClock_Tick", ex);
            }
        }
    }
}
