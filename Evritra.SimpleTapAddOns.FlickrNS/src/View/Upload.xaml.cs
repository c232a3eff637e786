/*
 * Lets the user pick an image file and previews it. The browse button clears earlier messages and
 * shows an OpenFileDialog. It copies the chosen path into the Image control's Text and loads that
 * path as a BitmapImage into Uploaded_Image. A failed load shows the exception message in
 * ImageError instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Evritra.SimpleTapAddOns.FlickrNS.ViewModel;

namespace Evritra.SimpleTapAddOns.FlickrNS.View
{
    /// <summary>
    /// Interaction logic for Upload.xaml
    /// </summary>
    public partial class Upload : UserControl
    {
        public Upload()
        {
            InitializeComponent();
        }

        private void btnFileDialog_Click(object sender, RoutedEventArgs e)
        {
            // Both messages are cleared before the dialog opens, so stale text is gone even when
            // the user cancels.
            UploadResult.Text = string.Empty;
            ImageError.Text = string.Empty;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".PNG,.JPG,.GIF,.BMP,.JPEG";

            if (openFileDialog.ShowDialog() == true)
            {
                Image.Text = openFileDialog.FileName;
                try
                {
                    Uploaded_Image.Source = new BitmapImage(new Uri(Image.Text, UriKind.RelativeOrAbsolute));
                }
                catch (Exception ex)
                {
                    ImageError.Text = ex.Message;
                }
            }
        }
    }
}
