/*
 * Plays a media file named by the constructor argument, with a close image and a replay image
 * whose bitmaps change on mouse events. When playback ends, the player fades to quarter opacity
 * while the replay image fades in and becomes enabled. Pressing the replay image fades the player
 * back up. Once that fade finishes, the handler reloads the same source to play it again, while
 * the replay image fades out and is disabled. Escape, or releasing the mouse over the close image,
 * closes the window. Each handler logs exceptions instead of letting them escape, except a failing
 * InitializeComponent, which is rethrown.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap.Tutorial
{
    /// <summary>
    /// TutorialWindow.xaml 的交互逻辑
    /// </summary>
    public sealed partial class TutorialWindow : Window
    {
        /// <summary>
        /// A null or empty strParam only logs an error, and InitializeComponent is not called in
        /// that case.
        /// </summary>
        public TutorialWindow(string strParam)
        {
            if (!string.IsNullOrEmpty(strParam))
            {
                try
                {
                    InitializeComponent();
                }
                catch (Exception ex)
                {
                    CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
                    // Rethrown so construction fails outright instead of leaving the named
                    // elements unset.
                    throw;
                }

                try
                {
                    // Path.Combine joins a relative strParam to the folder holding the executing
                    // assembly; if strParam is an absolute path, the result is strParam itself.
                    string strFullName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), strParam);

                    // A missing file leaves m_player.Source unset, so nothing loads, and the
                    // replay reload below skips its null source.
                    if (File.Exists(strFullName))
                    {
                        m_player.Source = new Uri(strFullName);
                    }
                    else
                    {
                        CLog.writeError("File '" + strFullName + "' not found", TilesLogInfo.methodName(), 0, null, null);
                    }


                    ShowInTaskbar = false;
                }
                catch (Exception ex)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
                }
            }
            else
            {
                CLog.writeError("strParam is null or empty", TilesLogInfo.methodName(), 0, null, null);
            }
        }
        /// <summary>
        /// The pressed image is shown on mouse down, but the window only closes on mouse up, in
        /// OnMouseUpCloseBtn.
        /// </summary>
        private void OnMouseDownCloseBtn(object sender, MouseButtonEventArgs e)
        {
            try 
            {
                setImage(imgClose, ImageResources.closeclicked);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        private void OnMouseEnterCloseBtn(object sender, MouseEventArgs e)
        {
            try
            {
                setImage(imgClose, ImageResources.closerollo);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        private void OnMouseLeaveCloseBtn(object sender, MouseEventArgs e)
        {
            try
            {
                setImage(imgClose, ImageResources.closeact);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        private void OnMouseUpCloseBtn(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Converts a System.Drawing image into a WPF BitmapSource through a GDI bitmap handle. A
        /// null control or image is logged, and the control keeps its current source.
        /// </summary>
        private static void setImage(Image control, System.Drawing.Image img)
        {
            try
            {
                if (null == control)
                {
                    CLog.writeError("control is null", TilesLogInfo.methodName(), 0, null, null);
                }
                else if (null == img)
                {
                    CLog.writeError("img is null", TilesLogInfo.methodName(), 0, null, null);
                }
                else
                {
                    using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(img))
                    {
                        // GetHbitmap creates a new GDI object that belongs to the caller, so one
                        // is created on every hover or press.
                        IntPtr hBitmap = bmp.GetHbitmap();
                        try
                        {
                            BitmapSource bmpSrc = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                            control.Source = bmpSrc;
                        }
                        finally
                        {
                            // Runs in finally, so the GDI handle is released even when building
                            // the BitmapSource throws.
                            NativeMethods.DeleteObject(hBitmap);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Checks the live keyboard state instead of e.Key, so the window closes on any key press
        /// that arrives while Escape is held down.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (Keyboard.IsKeyDown(Key.Escape))
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        private void imgReplay_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                setImage(imgReplay, ImageResources.PlayRollo);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        private void imgReplay_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                setImage(imgReplay, ImageResources.PlayAct);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Runs when playback finishes; the animations hold their end values, leaving the player
        /// dimmed and the replay image visible.
        /// </summary>
        private void m_player_MediaEnded(object sender, RoutedEventArgs e)
        {
            try 
            {
                // Fades from 1 to 0.25 opacity over one second.
                DoubleAnimation animationPlayer = new DoubleAnimation(1, 0.25, new Duration(TimeSpan.FromSeconds(1)));
                m_player.BeginAnimation(OpacityProperty, animationPlayer);

                DoubleAnimation animationImgReplay = new DoubleAnimation(0.0, 1, new Duration(TimeSpan.FromSeconds(1)));
                imgReplay.BeginAnimation(OpacityProperty, animationImgReplay);
                // Enabled here so the replay image can take the mouse down that restarts playback.
                imgReplay.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Restarts playback: rewinds, fades the player back in, then reloads the source.
        /// </summary>
        private void imgReplay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a target value is given, so the fade starts from the current animated
                // opacity, 0.25 after MediaEnded, and rises to 1 over half a second.
                DoubleAnimation animationPlayer = new DoubleAnimation(1, new Duration(TimeSpan.FromSeconds(0.5)));
                // Reassigns a new Uri built from the same string once the fade completes, which
                // makes the element load the media again from the start.
                animationPlayer.Completed += delegate(object sender2, EventArgs e2)
                {
                    if (null != m_player.Source)
                    {
                        m_player.Source = new Uri(m_player.Source.OriginalString);
                    }
                };
                // Rewinds to the start before the fade begins.
                m_player.Position = new TimeSpan(0);
                m_player.BeginAnimation(OpacityProperty, animationPlayer);

                // Fades the replay image out; disabling it below keeps it from taking mouse input
                // until the next MediaEnded.
                DoubleAnimation animationImgReplay = new DoubleAnimation(0.0, new Duration(TimeSpan.FromSeconds(0.5)));
                imgReplay.BeginAnimation(OpacityProperty, animationImgReplay);
                imgReplay.IsEnabled = false;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }
    }
}
