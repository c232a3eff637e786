using System.Windows.Controls;

namespace Evritra.SimpleTap.Controls.Browser
{
    /// <summary>
    /// A turning ring shown while the embedded browser loads a page.
    /// </summary>
    public partial class SpinningAnimation : UserControl
    {
        public SpinningAnimation()
        {
            InitializeComponent();
        }
    }
}
