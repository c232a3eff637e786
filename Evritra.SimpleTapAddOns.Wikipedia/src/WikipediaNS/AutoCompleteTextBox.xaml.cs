using System;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Reflection;
using System.Windows.Markup;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.WikipediaNS
{
    public partial class AutoCompleteTextBox : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged, System.Windows.Markup.IComponentConnector
    {
        #region Events

        // Create and implement a SelectionChanged event which is fired whenever the selection changes in the list box.
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AutoCompleteTextBox));

        public event RoutedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        // Dispatch a new routed event when selection has changed.
        private void RaiseSelectionChangedEvent()
        {
            try
            {
                RoutedEventArgs args = new RoutedEventArgs(AutoCompleteTextBox.SelectionChangedEvent);
                RaiseEvent(args);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        // Raises the SelectionChanged event.
        protected void OnSelectionChanged()
        {
            try
            {
                RaiseSelectionChangedEvent();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #endregion

        #region Public Properties

        // Movesfocus property determines whether focus should shift from the text box after a selection is made.
        public static readonly DependencyProperty MovesFocusProperty = DependencyProperty.Register("MovesFocus", typeof (bool), typeof (AutoCompleteTextBox), new UIPropertyMetadata(true));

        public bool MovesFocus
        {
            get { return (bool) GetValue(MovesFocusProperty); }
            set { SetValue(MovesFocusProperty, value); }
        }

        // Targetcontrol property contains a reference to the inner text box.
        public static readonly DependencyProperty TargetControlProperty = DependencyProperty.Register("TargetControl", typeof(TextBox), typeof(AutoCompleteTextBox), new UIPropertyMetadata(null, new PropertyChangedCallback(TargetControl_Changed)), new ValidateValueCallback(TargetControl_Validate));

        public TextBox TargetControl
        {
            get { return (TextBox) GetValue(TargetControlProperty); }
            set { SetValue(TargetControlProperty, value); }
        }

        // Make sure the object placed into the target control is indeed a textbox
        private static bool TargetControl_Validate(object value)
        {
            TextBox tb = value as TextBox;
            if (tb == null && value != null)
                return false;
            return true;
        }

        // When the text box is changed unhook the unhook event handlers (if the old text box was not null).  Hook new event handlers into the text box.
        private static void TargetControl_Changed(DependencyObject inputDo, DependencyPropertyChangedEventArgs e)
        {
            // Runs only when the box really changes; the handlers come off the old box first, so
            // no text box keeps calling into this control twice.
            if (e.OldValue != e.NewValue)
            {
                // Setup do and oldvalue in a convenient way
                AutoCompleteTextBox act = inputDo as AutoCompleteTextBox;
                TextBox oldValue = e.OldValue as TextBox;
                TextBox newTb = e.NewValue as TextBox;

                // Remove event handlers from the old value
                if (oldValue != null)
                {
                    oldValue.LostFocus -= act.TargetControl_LostFocus;
                    oldValue.GotFocus -= act.TargetControl_GotFocus;
                    oldValue.KeyUp    -= act.TargetControl_KeyUp;
                    oldValue.PreviewKeyUp   -= act.TargetControl_PreviewKeyUp;
                    oldValue.PreviewKeyDown -= act.TargetControl_PreviewKeyDown;
                }

                // Without a text box nothing is hooked and the popup keeps its old placement
                // target.
                if (newTb != null && act != null)
                {
                    // Setup the placement target for the popup
                    act.pop.PlacementTarget = newTb;

                    // Add event handlers into the new target control
                    newTb.LostFocus         += act.TargetControl_LostFocus;
                    newTb.GotFocus          += act.TargetControl_GotFocus;
                    newTb.KeyUp             += act.TargetControl_KeyUp;
                    newTb.PreviewKeyUp      += act.TargetControl_PreviewKeyUp;
                    newTb.PreviewKeyDown    += act.TargetControl_PreviewKeyDown;
                }
            }
        }

        private void TargetControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // If tab is pressed set the text in the text box to be the selected value (if there is one)
            if (e.Key == Key.Tab && lstBox.SelectedItem != null)
            {
                pop.IsOpen = false;
                currentRequest = null;
                // With DisplayMemberPath set, the text is read by reflection from that property of
                // the item, so the property must exist on the item's type.
                TargetControl.Text = string.IsNullOrEmpty(DisplayMemberPath) ? lstBox.SelectedItem.ToString() : lstBox.SelectedItem.GetType().GetProperty(DisplayMemberPath).GetValue(lstBox.SelectedItem, null).ToString();

                if (MovesFocus)
                    TargetControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                // Marking Tab handled stops the default move, so focus moves at most once, through
                // MovesFocus.
                e.Handled = true;
            }
        }

        private void TargetControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Escape should close and reset the listbox
            if (e.Key == Key.Escape)
            {
                pop.IsOpen = false;
                lstBox.SelectedItem = null;
                e.Handled = true;
            }

            // Suggest only if keyboard input affected the textbox
            if (IsTextChangingKey(e.Key))
                Suggest();
        }

        private KeyConverter conv = new KeyConverter();

        private WebClient currentRequest;

        /// <summary>
        /// Back and Delete count as edits; any other key counts only if KeyConverter names it with
        /// a single character, so arrows, Escape and Return start no search.
        /// </summary>
        private bool IsTextChangingKey(Key key)
        {
            if (key == Key.Back || key == Key.Delete)
                return true;

            string c = (string)conv.ConvertTo(key, typeof(string));

            return c.Length == 1;
        }

        private void TargetControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Down arrow will navigate down the list of answers
            // up moves up
            // return selects the item, closes the menu, and moves to the next control.
            // these things should happen regardless of whether the keyboard focus is in the box or the listview

            if (e.Key == Key.Up && lstBox.SelectedIndex > 0)
            {
                lstBox.SelectedIndex--;
                lstBox.ScrollIntoView(lstBox.SelectedItem);
            }

            if (e.Key == Key.Down && lstBox.SelectedIndex < lstBox.Items.Count - 1)
            {
                lstBox.SelectedIndex++;
                lstBox.ScrollIntoView(lstBox.SelectedItem);
            }

            // Return always hides the popup, even with nothing selected.
            if (e.Key == Key.Return)
                SetTextAndHide();
        }

        #endregion

        #region Text Box EventHandlers

        /// <summary>
        /// itemsSelected is set only when text was copied in, so the focus return that follows does
        /// not open a new search.
        /// </summary>
        public void SetTextAndHide()
        {
            pop.IsOpen = false;
            currentRequest = null;

            if (lstBox.SelectedItem != null)
            {
                TargetControl.Text = string.IsNullOrEmpty(DisplayMemberPath) ? lstBox.SelectedItem.ToString() : lstBox.SelectedItem.GetType().GetProperty(DisplayMemberPath).GetValue(lstBox.SelectedItem, null).ToString();
                itemsSelected = true;

                if (MovesFocus)
                    TargetControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
        }

        private void TargetControl_GotFocus(object sender, RoutedEventArgs e)
        {
            // The flag is used up by one GotFocus; the next time focus arrives a search runs
            // again.
            if (itemsSelected)
            {
                itemsSelected = false;
            }
            else
            {
                Suggest();
            }
        }

        private void TargetControl_LostFocus(object sender, RoutedEventArgs e)
        {
            // Focus moving into the popup's own list must not close it, or a click on a suggestion
            // would be lost.
            if (!pop.IsKeyboardFocusWithin)
                pop.IsOpen = false;
        }

        private void Suggest()
        {
            if (TargetControl == null)
                return;

            #region new

            // Below MinTypedCharacters, old suggestions are cleared so none is left from a longer
            // text. With the default of 3, "ab" gives nothing and "abc" searches.
            if (TargetControl.Text.Length < MinTypedCharacters)
            {
                pop.IsOpen = false;
                currentRequest = null;
                lstBox.ItemsSource = null;
                return;
            }

#endregion

            // Every call makes a new client and cancels the one before it; only the latest
            // request's result replaces the list.
            if (currentRequest != null)
                currentRequest.CancelAsync();
            WebClient wc = new WebClient();
            currentRequest = wc;
            // The address is the two string table parts plus the lower-cased text, escaped.
            Uri uri = new Uri(Wikipedia_Impl.RetrieveCultureInfo("SearchUrlPart1") + Wikipedia_Impl.RetrieveCultureInfo("SearchUrlPart2") + Uri.EscapeDataString(TargetControl.Text.ToLower()));            
            wc.Credentials = CredentialCache.DefaultCredentials;
            wc.Encoding = Encoding.UTF8;
            wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            wc.Headers.Add("User-agent", "SimpleTap");
            wc.DownloadStringAsync(uri);
            wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(wc_DownloadStringCompleted);
        }

        void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {          
            if (sender != currentRequest)
                return;
            List<string> list = new List<string>();
            // Failed or cancelled requests count as empty, so the popup closes.
            String str = (e.Error == null && !e.Cancelled) ? e.Result.ToString() : String.Empty;
            if (!String.IsNullOrEmpty(str))
            {
                ArrayList jsonDecode = (ArrayList)JSON.JsonDecode(str);
                if (jsonDecode != null && jsonDecode.Count > 0)
                {
                    // The reply is read as a JSON array whose second item is the list of terms;
                    // entries with empty text are dropped.
                    ArrayList arrayList = (ArrayList)jsonDecode[1];
                    for (Int32 i = 0; i < arrayList.Count; i++)
                    {
                        if (arrayList[i].ToString() != string.Empty)
                            list.Add(arrayList[i].ToString());
                    }
                }
            }
            if (list != null)
            {
                lstBox.ItemsSource = list;
                if (lstBox.Items.Count > 0)
                {
                    // The first suggestion is selected at once, so Return or Tab takes it with no
                    // arrow key needed.
                    lstBox.SelectedIndex = 0;
                    pop.IsOpen = true;
                }
                else
                {
                    pop.VerticalOffset = 0;
                    pop.IsOpen = false;
                }
            }
            else
            {
                pop.VerticalOffset = 0;
                pop.IsOpen = false;
            }
            // More than 16 items caps the list at 250 units tall; otherwise NaN lets it size to
            // its content.
            if (lstBox.Items.Count > 16)
            {
                lstBox.Height = 250;
            }
            else
            {
                lstBox.Height = Double.NaN;
            }
        }

        #endregion

        #region DependencyPropeties

        // Minimum number of characters a user must type before a search is performed.
        public int MinTypedCharacters
        {
            get { return (int)GetValue(MinTypedCharactersProperty); }
            set { SetValue(MinTypedCharactersProperty, value); }
        }

        public static readonly DependencyProperty MinTypedCharactersProperty = DependencyProperty.Register("MinTypedCharacters", typeof(Int32), typeof(AutoCompleteTextBox), new UIPropertyMetadata(3), new ValidateValueCallback(Validate_MinTypedCharacters));

        /// <summary>
        /// Zero is allowed, so with 0 even an empty box searches.
        /// </summary>
        private static bool Validate_MinTypedCharacters(object value)
        {
            if (!(value is Int32))
                return false;
            int i = Convert.ToInt32(value);
            if (i < 0)
                return false;
            return true;
        }

        // Maximum number of results to return
        public static readonly DependencyProperty MaxResultsProperty = DependencyProperty.Register("MaxResults", typeof(int), typeof(AutoCompleteTextBox), new UIPropertyMetadata(10), new ValidateValueCallback(Validate_MaxResults));

        public int MaxResults
        {
            get { return (int)GetValue(MaxResultsProperty); }
            set { SetValue(MaxResultsProperty, value); }
        }

        // Maximum results should be greater then 0.  If enter negative numbers, 0, or any non numerical characters validation will fail
        private static bool Validate_MaxResults(object value)
        {
            if (!(value is Int32))
                return false;
            int i = Convert.ToInt32(value);
            // Zero is refused here, unlike MinTypedCharacters.
            if (i <= 0)
                return false;
            return true;
        }

        #endregion

        #region Public

        // Determines how many suggestions are available (so context menus can watch the list box)
        public int AvailableSuggestions
        {
            get
            {
                return lstBox.Items.Count;
            }
        }

        public AutoCompleteEventHandler SearchMethod { get; set; }

        #region Passthrough properties for the inner list box

        // All of the below properties pass their "get" and "set" down to the same properties in the inner list box; some raise PropertyChanged events from the "set"

        // Display member is the property tat is displayed in the box
        public string DisplayMemberPath
        {
            get { return lstBox.DisplayMemberPath; }
            set { lstBox.DisplayMemberPath = value; }
        }

        // Value will be the value of the selected field (very similar to display member)
        public string SelectedValuePath
        {
            get { return lstBox.SelectedValuePath; }
            set { lstBox.SelectedValuePath = value; }
        }

        // The currently selected index
        public int SelectedIndex
        {
            get { return lstBox.SelectedIndex; }
            // Setting the list's own index fires LstBox_SelectionChanged too, so listeners may get
            // the change twice.
            set { lstBox.SelectedIndex = value; NotifyPropertyChanged("SelectedIndex"); }
        }

        // The currently selected item
        public object SelectedItem
        {
            get { return lstBox.SelectedItem; }
            set { lstBox.SelectedItem = value; NotifyPropertyChanged("SelectedItem"); }
        }

        //The actual value of the currently selected item - similar in nature to display member
        public object SelectedValue
        {
            get { return lstBox.SelectedValue; }
            set { lstBox.SelectedValue = value; NotifyPropertyChanged("SelectedValue"); }
        }

        //The animation effect of the popup
        public PopupAnimation PopupAnimation
        {
            get { return pop.PopupAnimation; }
            set { pop.PopupAnimation = value; }
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Public and set by SetTextAndHide; it tells TargetControl_GotFocus to skip one search.
        /// </summary>
        public bool itemsSelected;

        #endregion

        public AutoCompleteTextBox()
        {
            try
            {
                InitializeComponent();
                itemsSelected = false;

                // TargetControl is the default null here, so placement is normally set later in
                // TargetControl_Changed.
                if (TargetControl != null)
                    pop.PlacementTarget = TargetControl;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #region Implement INotifyPropertyChanged Interface

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Hook up the list box's events

        private void LstBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                NotifyPropertyChanged("SelectedItem");
                NotifyPropertyChanged("SelectedValue");

                RaiseSelectionChangedEvent();

                // A change is taken into the text box only while the popup holds keyboard focus,
                // so arrows moved from the text box just highlight.
                if (pop.IsKeyboardFocusWithin)
                    SetTextAndHide();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        private void LstBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                NotifyPropertyChanged("SelectedItem");
                NotifyPropertyChanged("SelectedValue");

                RaiseSelectionChangedEvent();

                if (pop.IsKeyboardFocusWithin)
                    SetTextAndHide();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #endregion
    }
}
