using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Evritra.SimpleTapAddOns
{
    public static class bitclass
    {
        public static Bitmap ToWinFormsBitmap(this BitmapImage bitmapsource)
        {
            // Converting image format into Bmp format                
            using (var ms = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                // The result is copied into a second Bitmap because a Bitmap built from a stream
                // needs that stream to stay open, and ms is disposed on return.
                enc.Save(ms);
                // Converting Bmp format image into Winform bitmap format for displaying into.Net Pcitrebox
                using (var bitmap = new Bitmap(ms))
                    return new Bitmap(bitmap);
            }
        }
    }
}
