/*
 * Code-behind for the user control that ShowUI creates; its constructor only loads the
 * markup-defined content.
 */
#pragma warning disable 1591

namespace Evritra.SimpleTapAddOns.LSC {
    
    
    /// <summary>
    /// DralaFen_UI
    /// </summary>
    public partial class DralaFen_UI : System.Windows.Controls.UserControl {
        
        public DralaFen_UI() {
            InitializeComponent();
        }
    }
}
