using System.Windows.Controls;

namespace Evritra.SimpleTapAddOns.FlickrNS.View
{
    /// <summary>
    /// The Explore photos of a day, with the date picker and the pager.
    /// </summary>
    public partial class Explore : UserControl
    {
        public Explore()
        {
            InitializeComponent();
        }
    }
}
