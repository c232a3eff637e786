/*
 * A WPF user control that previews a new tile, showing an icon scaled to its bitmap's pixel size
 * over a background built from a color string. SetIcon(string) loads a bitmap from a file path and
 * passes it to SetIcon(Bitmap), and SetColor fills the tile preview.
 */
namespace Evritra.SimpleTap.Wizard
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using Drawing = System.Drawing;
    using IO = System.IO;
    using Evritra.SimpleTapResources;
    using Evritra.TELREVEX.Core.Logging;
    using TilesLogInfo = Evritra.SimpleTap.TilesLogInfo;
    using Evritra.SimpleTap.AddonInfo;

    /// <summary>
    /// Interaction logic for NewTile.xaml
    /// </summary>
    public partial class NewTile : UserControl
    {
        public NewTile()
        {
            InitializeComponent();
        }

        public void SetIcon(Drawing.Bitmap image)
        {
            // A null bitmap is ignored, leaving the current icon in place.
            if (image != null)
            {
                PreviewIcon.Source = null;
                ImageUtilities.setImage(ref PreviewIcon, image);
                // The control takes the bitmap's pixel size, so a 48x48 bitmap gives a 48x48
                // preview.
                PreviewIcon.Width = image.Width;
                PreviewIcon.Height = image.Height;
            }

        }

        public void SetIcon(string imagePath)
        {
            try
            {
                // Blank or missing paths are skipped silently.
                if (!string.IsNullOrWhiteSpace(imagePath) && IO.File.Exists(imagePath))
                {
                    // A failed decode or cast falls into the catch below.
                    var image = (Drawing.Bitmap)Drawing.Image.FromFile(imagePath);
                    SetIcon(image);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so a bad file never reaches the caller.
                CLog.writeException("unhandled exception",
                        TilesLogInfo.methodName(), ex);
            }

        }

        public void SetColor(string color)
        {
            // A null or empty color leaves the background unchanged, while whitespace still
            // reaches the lookup.
            if (!string.IsNullOrEmpty(color))
            {
                Drawing.Image colorImage = TileInfo.getTileToggleBackgroundColor(color);
                ImageUtilities.setImage(ref PreviewTile, colorImage);
            }
        }

    }
}
