/*
 * Contract for the list control that a media source fills and drives. It covers clearing and
 * loading MediaData items, defining columns, selecting and launching items, stepping through them,
 * searching, and hosting extra UI elements. The view reports selections and the different kinds of
 * launch through its events, so a source can react to what the user does.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MediaSourcesTV
{
    public interface IMediaListView
    {
        void ClearAllItems();
        bool StartLoading();
        bool EndLoading();
        bool AddItemToView(MediaData value);
        bool SelectItem(MediaData value);
        bool LaunchItem(MediaData value);
        /// <summary>
        /// Launches an item by its position in the list instead of by its MediaData reference.
        /// </summary>
        bool LaunchItem(int itemIndex);
        void RemoveAllColumns();
        void AddColumnToView(string field, int width);
        void AddPlayButtonColumnToView(int width);
        void AddPlayButtonColumnToView(int width, bool alwaysShowPlayButtons);
        void AddBuyButtonColumnToView(int width);
        DateTime CurrentViewTime { get; set; }
        DateTime CurrentViewContentTime { get; set; }
        bool CurrentViewIsPlaylist { get; set; }
        MediaData GetItem(int index);
        /// <summary>
        /// Neighbour lookups relative to a given item, for moving backward or forward through the
        /// list.
        /// </summary>
        MediaData GetPreviousItem(MediaData value);
        MediaData GetNextItem(MediaData value);
        /// <summary>
        /// Sets the PlayingStateType shown for an item, such as Playing or Paused.
        /// </summary>
        void SetItemPlayingState(MediaData value, PlayingStateType state);
        void ScrollItemIntoView(object item);

        void ClearSearch();
        bool SetSearch(string value);

        Brush CoverBackground { get; set; }

        int Add(UIElement element);
        void Remove(UIElement element);

        void AddExtraContentToListView(UIElement control);
        void RemoveExtraContentFromListView();

        ListView ListViewObject { get; }

        event EventHandler<MediaEventArgs> ItemSelected;
        event EventHandler<MediaEventArgs> ItemLaunched;
        event EventHandler<MediaEventArgs> ItemPauseLaunched;
        event EventHandler<MediaEventArgs> ItemButtonLaunched;
    }
}
