/*
 * User control whose code-behind only loads its XAML-defined layout and adds no behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AddOns;

namespace Evritra.SimpleTap.Controls
{
    public partial class ListApplicationsControl : UserControl
    {
        public ListApplicationsControl()
        {
            // Builds the XAML-declared elements; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
