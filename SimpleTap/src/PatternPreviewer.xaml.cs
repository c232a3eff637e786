/*
 * A WPF user control that shows one tile pattern's thumbnail and label and draws an orange frame
 * while it is selected. A click on it is passed on to the single handler stored through Selected.
 * Its delete button asks SimpleTapStatus's desktop to remove the pattern named by RegistryName,
 * then sets DeleteClicked to true; nothing in this control sets that flag back to false.
 */
namespace Evritra.SimpleTap {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.IO.Compression;

    /// <summary>
    /// Interaction logic for PatternPreviewer.xaml
    /// </summary>
    public partial class PatternPreviewer : System.Windows.Controls.UserControl {
        private bool m_Selected;
        /// <summary>
        /// Backs Selected directly, so assigning Selected replaces any earlier handler instead of
        /// adding to it.
        /// </summary>
        private event PatternSelectedControlHandler m_UserSelectedControlEvent;

        public bool DeleteClicked {
            get;
            set;
        }
        
        public string FriendlyName {
            get {
                // Reads the label's Content through ToString, so whatever was last stored there is
                // returned as text.
                return PatternName.Content.ToString();
            }
            set {
                PatternName.Content = value;
            }
        }
        public string RegistryName {
            get;
            set;
        }
        public PatternSelectedControlHandler Selected {
            get {
                return m_UserSelectedControlEvent;
            }
            set {
                m_UserSelectedControlEvent = value;
            }
        }

        public bool isSelected {
            get {
                return m_Selected;
            }

            // The setter does not compare with the old value; each assignment redraws the frame,
            // orange for true and transparent for false.
            set {
                m_Selected = value;
                if (m_Selected) {
                    SelectionFrame.BorderBrush = Brushes.Orange;
                } else {
                    SelectionFrame.BorderBrush = Brushes.Transparent;
                }
            }
        }


        public PatternPreviewer() {
            InitializeComponent();
        }

        public bool SetThumbnailImage(System.Windows.Media.Imaging.BitmapSource patternThumbnail) {
            bool retVal = false;
            this.thumbnail.Source = patternThumbnail;
            return retVal;
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The handler runs only when sender, arguments and handler are all non-null. It
            // receives this control rather than the button as its sender.
            if ((sender != null) && (e != null) && (Selected != null)) {
                Selected(this, e);
            }
        }

        private void ButtonDelete_Click(object sender, System.Windows.RoutedEventArgs e) {
            // When the desktop is not valid or RegistryName is empty, nothing is deleted and
            // DeleteClicked keeps its value.
            if (SimpleTapStatus.SimpleTapDesktopIsValid && !string.IsNullOrEmpty(RegistryName)) {
                SimpleTapStatus.SimpleTapDesktop.DeleteTilePattern(RegistryName);
                // The flag is set only after the delete call returns.
                DeleteClicked = true;
            }
        }
    }
}
