using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ObviTro.SimpleTapAddOns
{
    /// <summary>
    /// Interaction logic for SearchCellNextView.xaml
    /// </summary>
    public partial class SearchCellNextView : UserControl
    {
        private SylaRix_UI parent;		// parent object (see note in constructor)

        /// <summary>
        /// parentObject must not be null, because the MouseDown handler dereferences it without a
        /// check.
        /// </summary>
        public SearchCellNextView(SylaRix_UI parentObject)
        {
            // store off parent object - we need this in callbacks for this class
            // this is more efficient than trying hunt for the parent, and this
            // also guarantees we communicate with the correct object (and not
            // can get confused with instances)
            parent = parentObject;

            InitializeComponent();
        }

        /// <summary>
        /// Unlike SearchCellView, no Tag index is read: every press on this cell goes to the same
        /// parent callback.
        /// </summary>
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // let the parent do the work since he can interact with website
            parent.SearchCellViewNextButton_Click(sender, e);
        }
    }
}
