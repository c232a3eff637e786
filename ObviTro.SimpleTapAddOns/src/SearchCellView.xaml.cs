using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ObviTro.SimpleTapAddOns
{
    /// <summary>
    /// Interaction logic for SearchCellView.xaml
    /// </summary>
    public partial class SearchCellView : UserControl
    {
        private SylaRix_UI parent;		// parent object (see note in constructor)

        /// <summary>
        /// parentObject must not be null, since every mouse press calls back into it.
        /// </summary>
        public SearchCellView(SylaRix_UI parentObject)
        {
            // store off parent object - we need this in callbacks for this class
            // this is more efficient than trying hunt for the parent, and this
            // also guarantees we communicate with the correct object (and not
            // can get confused with instances)
            parent = parentObject;

            InitializeComponent();
        }

        /// <summary>
        /// Tag must hold a boxed int index set by whoever builds the cell. A null or non-int Tag
        /// throws on unboxing before the parent is called.
        /// </summary>
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // we'll let the parent do the work since he can interact with website
            int index = (int) Tag;
            parent.SearchCellViewButton_Click(sender, e, index);
        }
    }
}
