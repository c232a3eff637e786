/*
 * Code-behind for the tile's panel, which ShowUI in DralaFen_Impl creates before wiring its close
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Evritra.SimpleTapAddOns.LSCNS.Model;
namespace Evritra.SimpleTapAddOns.LSCNS
{   
    public partial class DralaFen_UI : UserControl
    {
        public DralaFen_UI()
        {
            // Builds the markup elements, so closeButton exists before ShowUI attaches its MouseUp
            // handler.
            InitializeComponent();            
        } 
    }
}
