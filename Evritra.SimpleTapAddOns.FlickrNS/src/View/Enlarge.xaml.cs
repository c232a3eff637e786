using System.Windows.Controls;

namespace Evritra.SimpleTapAddOns.FlickrNS.View
{
    /// <summary>
    /// One photo enlarged, for every enlarge screen.
    /// </summary>
    public partial class Enlarge : UserControl
    {
        public Enlarge()
        {
            InitializeComponent();
        }
    }
}
