/*
 * Takes a tile pattern name typed by the user and passes it to the shared SimpleTap desktop. On
 * load, it sets localized captions and focuses the input box.
 */
using Evritra.SimpleTapResources.StringTables;
using System.Windows;
using System.Windows.Controls;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Interaction logic for UserPrompt.xaml
    /// </summary>
    public partial class UserPrompt : UserControl
    {
        public UserPrompt()
        {
            InitializeComponent();
        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            string tilePatterns = _Response.Text;
            // If the input is empty or the desktop is invalid, nothing is saved and the popup
            // stays open.
            if (!string.IsNullOrEmpty(tilePatterns) && SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                SimpleTapStatus.SimpleTapDesktop.SaveTilePatterns(tilePatterns);
                SimpleTapStatus.Toolbar.CloseToolbarPopup(false);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DoneButton.Content = StringTable.done;
            _Caption.Content = StringTable.saveCurrentTilePattern;
            _Response.Focus();
        }
    }
}
