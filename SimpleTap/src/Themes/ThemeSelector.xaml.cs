/*
 * Hosts the theme selection view. The code-behind only builds the control from its XAML and adds
 * no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Evritra.SimpleTap.Themes
{
    /// <summary>
    /// Interaction logic for ThemeSelector.xaml
    /// </summary>
    public partial class ThemeSelector : UserControl
    {
        public ThemeSelector()
        {
            InitializeComponent();
        }
    }
}
