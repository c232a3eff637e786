/*
 * Code-behind for the Photostream view; the constructor does nothing but load the layout declared
 * in its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTapAddOns.FlickrNS.ViewModel;


namespace Evritra.SimpleTapAddOns.FlickrNS.View
{
    /// <summary>
    /// Interaction logic for Photostream.xaml
    /// </summary>
    public partial class Photostream : UserControl
    {
        public Photostream()
        {
            InitializeComponent();
        }
    }
}
