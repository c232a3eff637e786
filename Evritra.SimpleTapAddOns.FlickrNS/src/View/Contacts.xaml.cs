using System.Windows.Controls;

namespace Evritra.SimpleTapAddOns.FlickrNS.View
{
    /// <summary>
    /// The user's contacts and the photos of the contact picked.
    /// </summary>
    public partial class Contacts : UserControl
    {
        public Contacts()
        {
            InitializeComponent();
        }
    }
}
