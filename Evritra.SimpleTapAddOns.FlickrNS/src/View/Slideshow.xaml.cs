using System.Windows.Controls;

namespace Evritra.SimpleTapAddOns.FlickrNS.View
{
    /// <summary>
    /// A slideshow: the photo shown, the strip to pick from, play, pause and back.
    /// </summary>
    public partial class Slideshow : UserControl
    {
        public Slideshow()
        {
            InitializeComponent();
        }
    }
}
