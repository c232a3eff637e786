using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Evritra.SimpleTapResources;
using StringTables = Evritra.SimpleTapResources.StringTables;

namespace Evritra.SimpleTap.UserControls
{
    /// <summary>
    /// Interaction logic for DataCollectionOptInDialog.xaml
    /// </summary>
    public partial class DataCollectionOptInDialog : Window
    {
        #region Member Variables
        private const int MaxDialogWidth = 640;

        #endregion

        #region Properties
        public bool UserWantsToParticipate
        {
            get 
            {
                // IsChecked is a nullable bool; an indeterminate (null) state counts as not
                // participating.
                if (cbIWantToParticipate.IsChecked == true)
                    return true;
                else
                    return false;
            }
        }

        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public DataCollectionOptInDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Click Handler - Close Dialog when OK is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // No DialogResult is set, so the choice is only available through
            // UserWantsToParticipate.
            this.Close();
        }

        /// <summary>
        /// Hooked up to Loaded handler in View.  Populate Form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbSimpleTapOptInDialogTitle.Text = StringTables.StringTable.OptInDialogTitle;
            tbOptInDialogText.Text = StringTables.StringTable.OptInDialogText;                        
            // Without a cap, SizeToContent gives the text unlimited width and it would not wrap.
            this.tbOptInDialogText.MaxWidth = MaxDialogWidth;
            cbIWantToParticipate.Content = StringTables.StringTable.OptInCheckBoxText;
            btnOK.Content = StringTables.StringTable.ok;            
            // The box starts checked, so UserWantsToParticipate reads true unless the user clears
            // it.
            cbIWantToParticipate.IsChecked = true;
        }
    }
}
