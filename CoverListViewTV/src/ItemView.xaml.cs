using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MediaSourcesTV;
using Microsoft.Win32;

namespace CoverListViewTV
{
    /// <summary>
    /// The media list a source fills: a list with the columns the source asks for, or, maximized,
    /// a gallery of covers. Both show MyDataCollection through one view that sorts by the last
    /// sorted column and filters by the search text.
    /// </summary>
    public partial class ItemView : UserControl, IMediaListView
    {
        /// <summary>
        /// The sort column and direction are kept here between runs.
        /// </summary>
        private const string SettingsKey = @"Software\Evritra\SimpleTap\CoverListViewTV";

        private readonly ObservableCollection<MediaData> myDataCollection = new ObservableCollection<MediaData>();
        private readonly ListCollectionView view;
        private IDisposable deferredRefresh;
        private string searchText;
        private MediaData playingItem;

        public ItemView()
        {
            InitializeComponent();
            view = (ListCollectionView)CollectionViewSource.GetDefaultView(myDataCollection);
            view.Filter = MatchesSearch;
            listView.ItemsSource = view;
            coverFlow.ItemsSource = view;
            LastSortedColumn = ReadSetting("SortColumn");
            LastSortedDirection = ReadSetting("SortDirection");
            ApplySort();
        }

        public event EventHandler<MediaEventArgs> ItemSelected;
        public event EventHandler<MediaEventArgs> ItemLaunched;
        public event EventHandler<MediaEventArgs> ItemPauseLaunched;
        public event EventHandler<MediaEventArgs> ItemButtonLaunched;

        public ObservableCollection<MediaData> MyDataCollection
        {
            get { return myDataCollection; }
        }

        public string LastSortedColumn { get; private set; }

        public string LastSortedDirection { get; private set; }

        /// <summary>
        /// Stores the column (a MediaData property name) under the setting name and sorts by it.
        /// </summary>
        public void SetLastSortedColumn(string settingName, string column)
        {
            WriteSetting(settingName, column);
            LastSortedColumn = column;
            ApplySort();
        }

        /// <summary>
        /// Stores the direction ("Ascending" or "Descending") under the setting name and sorts by it.
        /// </summary>
        public void SetLastSortedDirection(string settingName, string direction)
        {
            WriteSetting(settingName, direction);
            LastSortedDirection = direction;
            ApplySort();
        }

        public bool IsMouseInsideCoverFlow(MouseButtonEventArgs e)
        {
            if (!coverFlow.IsVisible)
                return false;
            Point point = e.GetPosition(coverFlow);
            return point.X >= 0 && point.Y >= 0 && point.X < coverFlow.ActualWidth && point.Y < coverFlow.ActualHeight;
        }

        public void SetFocusOnCoverFlow()
        {
            coverFlow.Focus();
        }

        /// <summary>
        /// Shows the cover gallery in place of the list.
        /// </summary>
        public void MaximizeListView()
        {
            coverFlow.Visibility = Visibility.Visible;
            listView.Visibility = Visibility.Collapsed;
        }

        public void RestoreListView()
        {
            listView.Visibility = Visibility.Visible;
            coverFlow.Visibility = Visibility.Collapsed;
        }

        #region IMediaListView

        public void ClearAllItems()
        {
            myDataCollection.Clear();
        }

        /// <summary>
        /// Holds the view's sorting and filtering back until EndLoading.
        /// </summary>
        public bool StartLoading()
        {
            if (deferredRefresh == null)
                deferredRefresh = view.DeferRefresh();
            return true;
        }

        public bool EndLoading()
        {
            if (deferredRefresh == null)
                return false;
            deferredRefresh.Dispose();
            deferredRefresh = null;
            return true;
        }

        public bool AddItemToView(MediaData value)
        {
            if (value == null)
                return false;
            myDataCollection.Add(value);
            return true;
        }

        public bool SelectItem(MediaData value)
        {
            listView.SelectedItem = value;
            coverFlow.SelectedItem = value;
            return listView.SelectedItem == value;
        }

        public bool LaunchItem(MediaData value)
        {
            if (value == null)
                return false;
            SelectItem(value);
            Raise(ItemLaunched, value);
            return true;
        }

        /// <summary>
        /// The index counts in the shown order, after sorting and search.
        /// </summary>
        public bool LaunchItem(int itemIndex)
        {
            return LaunchItem(GetItem(itemIndex));
        }

        public void RemoveAllColumns()
        {
            gridView.Columns.Clear();
        }

        public void AddColumnToView(string field, int width)
        {
            gridView.Columns.Add(new GridViewColumn { Header = field, Width = width, DisplayMemberBinding = new Binding(field) });
        }

        public void AddPlayButtonColumnToView(int width)
        {
            AddPlayButtonColumnToView(width, false);
        }

        public void AddPlayButtonColumnToView(int width, bool alwaysShowPlayButtons)
        {
            string template = alwaysShowPlayButtons ? "PlayButtonAlways" : "PlayButtonSelected";
            gridView.Columns.Add(new GridViewColumn { Width = width, CellTemplate = (DataTemplate)FindResource(template) });
        }

        public void AddBuyButtonColumnToView(int width)
        {
            gridView.Columns.Add(new GridViewColumn { Width = width, CellTemplate = (DataTemplate)FindResource("BuyButton") });
        }

        public DateTime CurrentViewTime { get; set; }

        public DateTime CurrentViewContentTime { get; set; }

        public bool CurrentViewIsPlaylist { get; set; }

        public MediaData GetItem(int index)
        {
            if (index < 0 || index >= view.Count)
                return null;
            return view.GetItemAt(index) as MediaData;
        }

        public MediaData GetPreviousItem(MediaData value)
        {
            int index = view.IndexOf(value);
            return index < 0 ? null : GetItem(index - 1);
        }

        public MediaData GetNextItem(MediaData value)
        {
            int index = view.IndexOf(value);
            return index < 0 ? null : GetItem(index + 1);
        }

        /// <summary>
        /// The playing item is selected and scrolled into view; a play button on it then pauses.
        /// </summary>
        public void SetItemPlayingState(MediaData value, PlayingStateType state)
        {
            if (state == PlayingStateType.Playing)
            {
                playingItem = value;
                SelectItem(value);
                ScrollItemIntoView(value);
            }
            else if (value == playingItem)
            {
                playingItem = null;
            }
        }

        public void ScrollItemIntoView(object item)
        {
            if (item == null)
                return;
            listView.ScrollIntoView(item);
            coverFlow.ScrollIntoView(item);
        }

        public void ClearSearch()
        {
            searchText = null;
            view.Refresh();
        }

        /// <summary>
        /// Shows only the items whose title, artist, album or genre holds the text, in any case.
        /// </summary>
        public bool SetSearch(string value)
        {
            searchText = value;
            view.Refresh();
            return view.Count > 0;
        }

        public Brush CoverBackground
        {
            get { return coverFlow.Background; }
            set { coverFlow.Background = value; }
        }

        /// <summary>
        /// Lays the element over the list and returns its index among the added elements.
        /// </summary>
        public int Add(UIElement element)
        {
            return overlay.Children.Add(element);
        }

        public void Remove(UIElement element)
        {
            overlay.Children.Remove(element);
        }

        /// <summary>
        /// Shows the control above the list.
        /// </summary>
        public void AddExtraContentToListView(UIElement control)
        {
            extraContent.Content = control;
        }

        public void RemoveExtraContentFromListView()
        {
            extraContent.Content = null;
        }

        public ListView ListViewObject
        {
            get { return listView; }
        }

        #endregion

        #region Event handlers

        private void Items_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MediaData item = ((Selector)sender).SelectedItem as MediaData;
            if (item != null)
                Raise(ItemSelected, item);
        }

        private void Items_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject container = ItemsControl.ContainerFromElement((ItemsControl)sender, e.OriginalSource as DependencyObject);
            if (container != null)
                LaunchItem(((Selector)sender).ItemContainerGenerator.ItemFromContainer(container) as MediaData);
        }

        /// <summary>
        /// A play button on the playing item asks to pause it; on any other item it launches it.
        /// </summary>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            MediaData item = ((FrameworkElement)sender).DataContext as MediaData;
            if (item != null && item == playingItem)
                Raise(ItemPauseLaunched, item);
            else
                LaunchItem(item);
        }

        private void BuyButton_Click(object sender, RoutedEventArgs e)
        {
            MediaData item = ((FrameworkElement)sender).DataContext as MediaData;
            if (item != null)
                Raise(ItemButtonLaunched, item);
        }

        #endregion

        private void Raise(EventHandler<MediaEventArgs> handler, MediaData item)
        {
            if (handler != null)
                handler(this, new MediaEventArgs { Media = item });
        }

        private bool MatchesSearch(object item)
        {
            if (string.IsNullOrEmpty(searchText))
                return true;
            MediaData data = (MediaData)item;
            foreach (string field in new[] { data.Title, data.Artist, data.Album, data.Genre })
            {
                if (field != null && CultureInfo.CurrentCulture.CompareInfo.IndexOf(field, searchText, CompareOptions.IgnoreCase) >= 0)
                    return true;
            }
            return false;
        }

        private void ApplySort()
        {
            view.SortDescriptions.Clear();
            if (!string.IsNullOrEmpty(LastSortedColumn))
            {
                ListSortDirection direction = LastSortedDirection == "Descending" ? ListSortDirection.Descending : ListSortDirection.Ascending;
                view.SortDescriptions.Add(new SortDescription(LastSortedColumn, direction));
            }
        }

        private static string ReadSetting(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }

        private static void WriteSetting(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                key.SetValue(name, value);
            }
        }
    }
}
