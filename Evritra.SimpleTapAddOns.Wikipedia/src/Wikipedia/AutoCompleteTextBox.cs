/*
 * Turns a separate TextBox, set as TargetControl, into a search box whose popup lists suggestions
 * fetched over HTTP. TargetControl_Changed moves the key and focus handlers from the old box to
 * the new one. Text-changing keys and focus arrival call Suggest, which starts an asynchronous
 * download that fills lstBox inside pop. Only the request held in currentRequest may update the
 * list, so clearing that field discards a pending reply. Enter, Tab, or a selection or
 * double-click while focus is inside the popup copies the chosen item into the target box and
 * closes the popup.
 */
#pragma warning disable 1591

namespace Evritra.SimpleTapAddOns.Wikipedia {
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Reflection;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Interaction logic for AutoCompleteTextBox.xaml
    /// </summary>
    public partial class AutoCompleteTextBox : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Bubbling routed event raised from lstBox_SelectionChanged and lstBox_MouseDoubleClick,
        /// so a parent element can handle it without holding a reference to this control.
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AutoCompleteTextBox));

        /// <summary>
        /// Defaults to true. On commit, the Tab path then moves focus Next, while SetTextAndHide
        /// requests First.
        /// </summary>
        public static readonly DependencyProperty MovesFocusProperty = DependencyProperty.Register("MovesFocus", typeof(bool), typeof(AutoCompleteTextBox), new UIPropertyMetadata(true));

        /// <summary>
        /// The validate callback rejects any non-null object that is not a TextBox, and
        /// TargetControl_Changed rewires the event handlers on every change.
        /// </summary>
        public static readonly DependencyProperty TargetControlProperty = DependencyProperty.Register("TargetControl", typeof(TextBox), typeof(AutoCompleteTextBox), new UIPropertyMetadata(null, TargetControl_Changed), TargetControl_Validate);

        /// <summary>
        /// Default 3, validated to be zero or more. Suggest closes the popup while the target text
        /// is shorter, for example "ab" with the default.
        /// </summary>
        public static readonly DependencyProperty MinTypedCharactersProperty = DependencyProperty.Register("MinTypedCharacters", typeof(int), typeof(AutoCompleteTextBox), new UIPropertyMetadata(3), Validate_MinTypedCharacters);

        /// <summary>
        /// Default 10, validated to be greater than zero.
        /// </summary>
        public static readonly DependencyProperty MaxResultsProperty = DependencyProperty.Register("MaxResults", typeof(int), typeof(AutoCompleteTextBox), new UIPropertyMetadata(10), Validate_MaxResults);
        
        /// <summary>
        /// SelectionChanged Event
        /// </summary>
        public event System.Windows.RoutedEventHandler SelectionChanged
        {
            add
            {
                this.AddHandler(SelectionChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(SelectionChangedEvent, value);
            }
        }
        
        private void RaiseSelectionChangedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(AutoCompleteTextBox.SelectionChangedEvent);
            RaiseEvent(newEventArgs);
        }
        
        /// <summary>
        /// A method that raises the SelectionChanged event
        /// </summary>
        protected void OnSelectionChanged()
        {
            RaiseSelectionChangedEvent();
        }
        
        /// <summary>
        /// MovesFocus determines whether the focus moves to the next control after the value is selected from the dropdown.
        /// </summary>
        public bool MovesFocus
        {
            get
            {
                return ((bool)(GetValue(AutoCompleteTextBox.MovesFocusProperty)));
            }
            set
            {
                this.SetValue(AutoCompleteTextBox.MovesFocusProperty, value);
            }
        }
        
        /// <summary>
        /// The control whose text is used to look up suggestions
        /// </summary>
        public TextBox TargetControl
        {
            get
            {
                return ((TextBox)(GetValue(AutoCompleteTextBox.TargetControlProperty)));
            }
            set
            {
                SetValue(TargetControlProperty, value);
            }
        }
        
        /// <summary>
        /// Accepts null, which detaches, or a TextBox. Any other object fails validation, so
        /// SetValue throws an ArgumentException.
        /// </summary>
        private static bool TargetControl_Validate(object value)
        {
            TextBox tb = value as TextBox;

            if (tb == null && value != null)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Removes this control's five handlers from the old box before adding them to the new one,
        /// so an earlier box stops driving the popup and no handler is attached twice. The popup is
        /// also re-anchored to the new box. Removing with fresh delegate instances works because
        /// delegates compare equal by target and method.
        /// </summary>
        private static void TargetControl_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(e.OldValue != e.NewValue)
            {
                AutoCompleteTextBox atb = d as AutoCompleteTextBox;
                TextBox oldTb = e.OldValue as TextBox;
                TextBox newTb = e.NewValue as TextBox;


                if (oldTb != null)
                {
                    oldTb.LostFocus -= new RoutedEventHandler(atb.TargetControl_LostFocus);
                    
                    oldTb.GotFocus -= new RoutedEventHandler(atb.TargetControl_GotFocus);
                    
                    oldTb.KeyUp -= new KeyEventHandler(atb.TargetControl_KeyUp);

                    oldTb.PreviewKeyUp -= new KeyEventHandler(atb.TargetControl_PreviewKeyUp);

                    oldTb.PreviewKeyDown -= new KeyEventHandler(atb.TargetControl_PreviewKeyDown);
                }
                

                if (newTb != null && atb != null)
                {
                    atb.pop.PlacementTarget = newTb;
                    
                    newTb.LostFocus += new RoutedEventHandler(atb.TargetControl_LostFocus);
                    
                    newTb.GotFocus += new RoutedEventHandler(atb.TargetControl_GotFocus);

                    newTb.KeyUp += new KeyEventHandler(atb.TargetControl_KeyUp);
                    
                    newTb.PreviewKeyUp += new KeyEventHandler(atb.TargetControl_PreviewKeyUp);

                    newTb.PreviewKeyDown += new KeyEventHandler(atb.TargetControl_PreviewKeyDown);

                }

            }
        }
        
        /// <summary>
        /// Runs before the TextBox handles Tab. With a suggestion selected, it commits the
        /// suggestion and marks the key handled, which cancels the default Tab navigation, so focus
        /// moves only through the explicit MoveFocus when MovesFocus is true. Unlike
        /// SetTextAndHide, this path leaves itemsSelected false.
        /// </summary>
        private void TargetControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab && lstBox.SelectedItem != null)
            {
                pop.IsOpen = false;
                currentRequest = null;
                // With DisplayMemberPath empty, the item's ToString is used. Otherwise reflection
                // reads the public property of that name, so a path of "Title" reads item.Title.
                // Suggest fills the list with strings, which suit the empty path.
                TargetControl.Text = String.IsNullOrEmpty(DisplayMemberPath) ? lstBox.SelectedItem.ToString() : lstBox.SelectedItem.GetType().GetProperty(DisplayMemberPath).GetValue(lstBox.SelectedItem, null).ToString();

                if (MovesFocus)
                    TargetControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// Runs on key-up, so the target text already includes the keystroke when Suggest reads it.
        /// Escape closes the popup and clears the selection, so a following Enter or Tab commits
        /// nothing.
        /// </summary>
        private void TargetControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                pop.IsOpen = false;
                lstBox.SelectedItem = null;
                e.Handled = true;
            }
            if (IsTextChangingKey(e.Key))
                Suggest();
        }
        
        /// <summary>
        /// Set by SetTextAndHide after a commit and cleared by the next GotFocus, so returning
        /// focus to the box right after a pick does not query again for the same text.
        /// </summary>
        public bool itemsSelected;
        
        /// <summary>
        /// Shared converter that IsTextChangingKey uses to turn a Key into its display name.
        /// </summary>
        private KeyConverter conv = new System.Windows.Input.KeyConverter();

        /// <summary>
        /// The WebClient of the most recent Suggest call. Completions from any other client are
        /// ignored, and setting this to null discards the reply of the client in flight.
        /// </summary>
        private System.Net.WebClient currentRequest;
        


        /// <summary>
        /// InitializeComponent must run first because it creates the pop and lstBox elements that
        /// the rest of the class uses.
        /// </summary>
        public AutoCompleteTextBox()
        {
            InitializeComponent();
            itemsSelected = false;
            if (TargetControl != null)
                pop.PlacementTarget = TargetControl;
        }
        
        /// <summary>
        /// Character keys are recognised by the length of their name: KeyConverter gives "A" for
        /// Key.A, one character, so it counts, while Key.Left gives "Left", so it does not. Arrow
        /// keys and Enter, handled in TargetControl_KeyUp, therefore never start a new search.
        /// </summary>
        private bool IsTextChangingKey(Key key)
        {
            // Is the key Backspace or Delete?  They change text without generating a TextChanged event.
            if (key == Key.Back || key == Key.Delete)
                return true;

            // Convert the pressed Key into a string
            string keyStr = (string)conv.ConvertTo(key, typeof(string));

            // Is it a single, non-control character?
            return keyStr.Length == 1;
        }
        
        /// <summary>
        /// Up and Down move the list selection within bounds while focus stays in the box. With
        /// nothing selected (index -1), Up does nothing and Down selects index 0. Enter commits
        /// through SetTextAndHide.
        /// </summary>
        private void TargetControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (lstBox.SelectedIndex > 0)
                {
                    lstBox.SelectedIndex -= 1;
                    lstBox.ScrollIntoView(lstBox.SelectedItem);
                }
            }

            if (e.Key == Key.Down)
            {
                if (lstBox.SelectedIndex < lstBox.Items.Count - 1)
                {
                    lstBox.SelectedIndex += 1;
                    lstBox.ScrollIntoView(lstBox.SelectedItem);
                }
            }

            if (e.Key == Key.Enter)
            {
                SetTextAndHide();
            }

        }
        
        /// <summary>
        /// Clears currentRequest first, so a reply still downloading cannot reopen the popup after
        /// a pick. The text is copied and itemsSelected set only when an item is selected; with
        /// none, the popup just closes.
        /// </summary>
        public void SetTextAndHide()
        {
            pop.IsOpen = false;
            currentRequest = null;
            if (lstBox.SelectedItem != null)
            {
                TargetControl.Text = String.IsNullOrEmpty(DisplayMemberPath) ? lstBox.SelectedItem.ToString() : lstBox.SelectedItem.GetType().GetProperty(DisplayMemberPath).GetValue(lstBox.SelectedItem, null).ToString();

                itemsSelected = true;

                if (MovesFocus)
                    TargetControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
        }
        
        /// <summary>
        /// After a commit this skips exactly one Suggest and consumes the flag. Any other arrival
        /// of focus queries again for the current text.
        /// </summary>
        private void TargetControl_GotFocus(object sender, RoutedEventArgs e)
        {
            if (itemsSelected)
            {
                itemsSelected = false;
                return;
            }

            Suggest();
        }
        
        /// <summary>
        /// Keeps the popup open when focus has moved into it, such as by a click in the list, so
        /// that selection can still be committed.
        /// </summary>
        private void TargetControl_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!pop.IsKeyboardFocusWithin)
                pop.IsOpen = false;
        }
        

        /// <summary>
        /// Display Suggestions
        /// </summary>
        private void Suggest()
        {
            if (TargetControl == null)
                return;
        
            // Below the threshold, the list empties and currentRequest is cleared, so a reply for
            // an earlier, longer text is ignored. For example, backspacing "berl" to "be" under
            // the default of 3 closes the popup.
            if(TargetControl.Text.Length < MinTypedCharacters)
            {
                pop.IsOpen = false;
                currentRequest = null;
                lstBox.ItemsSource = null;
                return;
            }

            // The older client's completion then arrives marked Cancelled, and
            // wc_DownloadStringCompleted drops it anyway because currentRequest now names the new
            // client.
            if (currentRequest != null)
                currentRequest.CancelAsync();
            System.Net.WebClient wc = new System.Net.WebClient();
            currentRequest = wc;
            // The address is the string-table entries keyed by searchUrlPart1 and searchUrlPart2,
            // followed by the target text in lower case. A missing entry contributes an empty
            // string.
            System.Uri uri = new System.Uri(Wikipedia_Impl.RetrieveCultureInfo(Constants.searchUrlPart1) + Wikipedia_Impl.RetrieveCultureInfo(Constants.searchUrlPart2) + TargetControl.Text.ToLower());
            wc.Credentials = System.Net.CredentialCache.DefaultCredentials;
            wc.Encoding = System.Text.Encoding.UTF8;
            wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            wc.Headers.Add("User-agent", "SimpleTap");
            // Each call starts its own request, and only the latest request's completion
            // replaces the list.
            wc.DownloadStringAsync(uri);
            wc.DownloadStringCompleted += new System.Net.DownloadStringCompletedEventHandler(wc_DownloadStringCompleted);
        }

        /// <summary>
        /// WebClient raises this through the synchronization context captured when the download
        /// started, here the UI thread, so lstBox and pop can be updated directly.
        /// </summary>
        private void wc_DownloadStringCompleted(object sender, System.Net.DownloadStringCompletedEventArgs e)
        {
            if (sender != currentRequest)
                return;
            List<string> suggestionCollection = new List<string>();
            // A failed or cancelled download yields an empty string, so the list stays empty and
            // the popup closes.
            string jsonString = (e.Error == null && !e.Cancelled) ? e.Result.ToString() : String.Empty;
            
            if (!String.IsNullOrEmpty(jsonString))
            {
                // The decoded root is cast to an ArrayList, and its element at index 1 to another
                // ArrayList of suggestions. Non-empty entries are kept in order, so a decoded
                // ["ber", ["Berlin", "", "Bern"]] gives Berlin, Bern.
                System.Collections.ArrayList arrayCollection = (System.Collections.ArrayList)JSON.JsonDecode(jsonString);
                if (arrayCollection != null && arrayCollection.Count > 0)
                {
                    System.Collections.ArrayList arrayCollection2 = (System.Collections.ArrayList)arrayCollection[1];
                    for (int i = 0; i < arrayCollection2.Count; i++)
                    {
                        if (arrayCollection2[i].ToString() != String.Empty)
                        {
                            suggestionCollection.Add(arrayCollection2[i].ToString());
                        }
                    }
                }
            }

            if(suggestionCollection != null)
            {
                // Setting ItemsSource replaces the list. The first suggestion is preselected so
                // Enter or Tab takes the top match at once, and an empty result closes the popup
                // with VerticalOffset reset to 0.
                lstBox.ItemsSource = suggestionCollection;
                
                if (lstBox.Items.Count > 0)
                {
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

            // More than 16 suggestions (for example 17) fix the list at 250 units tall so it
            // scrolls. With 16 or fewer, NaN lets the list size to its content.
            if (lstBox.Items.Count > 16)
            {
                lstBox.Height = 250;
            }
            else
            {
                lstBox.Height = Double.NaN;
            }
        }
        
        /// <summary>
        /// Minumum length of string to be typed before suggesting
        /// </summary>
        public int MinTypedCharacters
        {
            get { return (int)GetValue(MinTypedCharactersProperty); }
            set { SetValue(MinTypedCharactersProperty, value); }
        }

        /// <summary>
        /// The value must already be a boxed int, so a long or a string is rejected rather than
        /// converted. Negative values also fail.
        /// </summary>
        private static bool Validate_MinTypedCharacters(object value)
        {
            if (!(value is int))
                return false;

            int Int_MinTypedCharacters = System.Convert.ToInt32(value);

            if (Int_MinTypedCharacters < 0)
                return false;

            return true;
        }
        
        /// <summary>
        /// Maximum number of results to display in the drop down
        /// </summary>
        public int MaxResults
        {
            get { return (int)GetValue(MaxResultsProperty); }
            set { SetValue(MaxResultsProperty, value); }
        }

        /// <summary>
        /// Same checks as Validate_MinTypedCharacters, except zero is also rejected, so the
        /// smallest allowed value is 1.
        /// </summary>
        private static bool Validate_MaxResults(object value)
        {
            if (!(value is int))
                return false;

            int Int_MaxResults = System.Convert.ToInt32(value);

            if (Int_MaxResults <= 0)
                return false;

            return true;
        }
        
        /// <summary>
        /// get the total items that are there for the selection
        /// </summary>
        public int AvailableSuggestions
        {
            get { return lstBox.Items.Count; }
        }

        public AutoCompleteEventHandler SearchMethod
        {
            get;
            set;
        }
        
        /// <summary>
        /// Sets the value that should be populated into the autocompleted field. 
        /// </summary>
        public string DisplayMemberPath
        {
            // Forwarded to lstBox, which displays that property of each item. The commit paths
            // read the same property by reflection, so it must name a public property of the item
            // type.
            get
            {
                return lstBox.DisplayMemberPath;
            }
            set
            {
                lstBox.DisplayMemberPath = value;
            }
        }
        
        public string SelectedValuePath
        {
            get
            {
                return lstBox.SelectedValuePath;
            }
            set
            {
                lstBox.SelectedValuePath = value;
            }
        }
        
        /// <summary>
        /// Setting this notifies SelectedIndex. Changes made by the list itself notify only
        /// SelectedItem and SelectedValue, through lstBox_SelectionChanged.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return lstBox.SelectedIndex;
            }
            set
            {
                lstBox.SelectedIndex = value;
                NotifyPropertyChanged("SelectedIndex");

            }

        }

        public object SelectedItem
        {
            get
            {
                return lstBox.SelectedItem;
            }
            set
            {
                lstBox.SelectedItem = value;
                NotifyPropertyChanged(Constants.selectedItemString);
            }
        }

        public object SelectedValue
        {
            get
            {
                return lstBox.SelectedValue;
            }
            set
            {
                lstBox.SelectedValue = value;
                NotifyPropertyChanged(Constants.selectedValueString);
            }
        }
        
        public PopupAnimation PopupAnimation
        {
            get
            {
                return pop.PopupAnimation;
            }
            set
            {
                pop.PopupAnimation = value;
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        

        /// <summary>
        /// Every selection change notifies both bound selection properties and raises the routed
        /// event. The text is committed only while keyboard focus is inside the popup, so arrow-key
        /// moves from the target box and the preselect in wc_DownloadStringCompleted leave the text
        /// alone.
        /// </summary>
        private void lstBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            NotifyPropertyChanged(Constants.selectedItemString);
            NotifyPropertyChanged(Constants.selectedValueString);
            RaiseSelectionChangedEvent();
            if (pop.IsKeyboardFocusWithin)
            {
                SetTextAndHide();
            }
        }

        /// <summary>
        /// Repeats lstBox_SelectionChanged, so double-clicking the item that is already selected,
        /// which raises no selection change, still commits it.
        /// </summary>
        private void lstBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            NotifyPropertyChanged(Constants.selectedItemString);
            NotifyPropertyChanged(Constants.selectedValueString);
            RaiseSelectionChangedEvent();
            if (pop.IsKeyboardFocusWithin)
            {
                SetTextAndHide();
            }
        }
    }
}

#pragma warning restore 1591
