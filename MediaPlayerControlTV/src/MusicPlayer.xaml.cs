using System;
using System.Windows;
using System.Windows.Controls;
using MediaSourcesTV;

namespace MediaPlayerControlTV
{
    /// <summary>
    /// Plays the items launched in its media list, one after another in the list's order, and
    /// shows the title of the one playing.
    /// </summary>
    public partial class MusicPlayer : UserControl
    {
        private IMediaListView coverListView;
        private MediaData current;

        public MusicPlayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised busy while a file opens and not busy once it plays or fails.
        /// </summary>
        public event EventHandler<SourceWorkingEventArgs> SourceWorking;

        /// <summary>
        /// The list whose launched items this player plays.
        /// </summary>
        public IMediaListView CoverListView
        {
            set
            {
                if (coverListView != null)
                {
                    coverListView.ItemLaunched -= CoverListView_ItemLaunched;
                    coverListView.ItemPauseLaunched -= CoverListView_ItemPauseLaunched;
                }
                coverListView = value;
                if (coverListView != null)
                {
                    coverListView.ItemLaunched += CoverListView_ItemLaunched;
                    coverListView.ItemPauseLaunched += CoverListView_ItemPauseLaunched;
                }
            }
        }

        private void CoverListView_ItemLaunched(object sender, MediaEventArgs e)
        {
            Play(e.Media);
        }

        private void CoverListView_ItemPauseLaunched(object sender, MediaEventArgs e)
        {
            mediaElement.Pause();
            SetPlayingState(PlayingStateType.Paused);
        }

        private void Play(MediaData media)
        {
            SetPlayingState(PlayingStateType.NotPlaying);
            current = media;
            labelSelectedTextBlock.Text = media.Title;
            OnSourceWorking(true);
            mediaElement.Source = new Uri(media.File);
            mediaElement.Play();
            SetPlayingState(PlayingStateType.Playing);
        }

        private void SetPlayingState(PlayingStateType state)
        {
            if (current != null && coverListView != null)
                coverListView.SetItemPlayingState(current, state);
        }

        private void OnSourceWorking(bool isBusy)
        {
            if (SourceWorking != null)
                SourceWorking(this, new SourceWorkingEventArgs { IsBusy = isBusy });
        }

        private void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            OnSourceWorking(false);
        }

        private void mediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            OnSourceWorking(false);
            SetPlayingState(PlayingStateType.NotPlaying);
        }

        /// <summary>
        /// The next item of the list plays when one ends; after the last the player stops.
        /// </summary>
        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            SetPlayingState(PlayingStateType.NotPlaying);
            MediaData next = coverListView == null ? null : coverListView.GetNextItem(current);
            if (next != null)
                coverListView.LaunchItem(next);
            else
                mediaElement.Stop();
        }
    }
}
