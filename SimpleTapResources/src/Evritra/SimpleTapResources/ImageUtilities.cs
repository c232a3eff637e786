/*
 * Converts GDI+ images into WPF image sources through a native HBITMAP handle. Each method asks a
 * Bitmap for a GDI handle, builds a BitmapSource from it with CreateBitmapSourceFromHBitmap, and
 * frees the handle in a finally block with NativeMethods.DeleteObject, so the handle is released
 * even when the conversion throws. loadBitmap returns the source and lets exceptions propagate.
 * convertImage and setImage first copy a System.Drawing.Image into a new Bitmap, then catch and
 * log any failure, signalling it through an unset Source or a false return.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Evritra.TELREVEX.Core.Logging;
using Image = System.Windows.Controls.Image;

namespace Evritra.SimpleTapResources
{
	public static class ImageUtilities
	{
		public static BitmapSource loadBitmap(Bitmap source)
		{
			// GetHbitmap creates a new GDI handle that the caller must free with DeleteObject.
			IntPtr hBitmap = source.GetHbitmap();
			try
			{
				// IntPtr.Zero as the palette and Int32Rect.Empty as the source rectangle convert
				// the whole bitmap without a palette.
				return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
			}
			finally
			{
				NativeMethods.DeleteObject(hBitmap);
			}
		}
		
        public static Image convertImage(System.Drawing.Image srcBitmap)
        {
            // The Image is created before any check, so a null source or a failed conversion still
            // returns a non-null Image whose Source is unset.
            Image destImage = new Image();
            try
            {
                if (null != destImage)
                {
                    if (null != srcBitmap)
                    {
                        // GetHbitmap exists only on Bitmap, so the source is copied into a Bitmap
                        // that is disposed once its handle has been converted.
                        using (Bitmap bitmap = new Bitmap(srcBitmap))
                        {
                            IntPtr hBitmap = bitmap.GetHbitmap();
                            try
                            {
                                System.Windows.Media.Imaging.BitmapSource bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                                destImage.Source = bs;
                            }
                            finally
                            {
                                NativeMethods.DeleteObject(hBitmap);
                            }
                        }
                    }
                    else
                    {
                        CLog.writeError("srcBitmap is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("destImage is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so callers can only detect them by the
                // missing Source.
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return destImage;
        }

        /// <summary>
        /// Returns true only after the Source is assigned; a null imgSrc, a null imgDest or any
        /// exception leaves it false.
        /// </summary>
        public static bool setImage(ref Image imgDest, System.Drawing.Image imgSrc)
        {
            bool func_rtn = false;
            try
            {
                // A null imgSrc returns false without writing a log entry.
                if (null != imgSrc)
                {
                    if (null == imgDest)
                    {
                        Logging.LogError("imgDest is null");
                    }
                    else
                    {
                        using (Bitmap bitmap = new Bitmap(imgSrc))
                        {
                            IntPtr hBitmap = bitmap.GetHbitmap();
                            try
                            {
                                System.Windows.Media.Imaging.BitmapSource bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                                    IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                                imgDest.Source = bs;
                                func_rtn = true;
                            }
                            finally
                            {
                                NativeMethods.DeleteObject(hBitmap);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogShortException(ex);
            }
            return func_rtn;
        }

		public const double FadeAnimationTime = 250;
	}
}
