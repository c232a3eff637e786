/*
 * Code-behind for the MyPictures view, whose constructor only loads its XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTapAddOns.FlickrNS.ViewModel;

namespace Evritra.SimpleTapAddOns.FlickrNS.View
{
    /// <summary>
    /// Interaction logic for MyPictures.xaml
    /// </summary>
    public partial class MyPictures : UserControl
    {
        public MyPictures()
        {
            InitializeComponent();
        }
    }
}
