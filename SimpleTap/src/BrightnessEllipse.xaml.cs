/*
 * Full-screen overlay that places an ellipse near a tile and can fade it out on request. The
 * constructor builds the XAML, looks up the OnUnloadStoryboard resource and sizes the shapes, and
 * animateUnload later plays that storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Interaction logic for BrightnessEllipse.xaml
    /// </summary>
    public sealed partial class BrightnessEllipse : UserControl
    {
        public const int TILE_CENTER_WIDTH = 50;
        public const int TILE_CENTER_HEIGHT = 50;
        public Storyboard UnloadSB { get; set; }


        /// <summary>
        /// iXCenter and iYCenter are each offset by 50, so (100, 200) puts the ellipse centre at
        /// (150, 250).
        /// </summary>
        public BrightnessEllipse(int iXCenter, int iYCenter)
        {
            try
            {
                // A failure here is logged and rethrown, so a half-built control is never
                // returned.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception",
                    TilesLogInfo.methodName(),
                    ex);
                throw;
            }

            // Failures in this block are only logged, so the control can exist with UnloadSB null;
            // animateUnload checks for that case.
            try
            {
                UnloadSB = (Storyboard)this.FindResource(
                    "OnUnloadStoryboard");
                myEllipse.Center = new Point(
                    iXCenter + TILE_CENTER_WIDTH,
                    iYCenter + TILE_CENTER_HEIGHT);
                // The rectangle spans the whole primary screen from its top-left corner.
                myRectangle.Rect = new Rect(
                    0,
                    0,
                    SystemParameters.PrimaryScreenWidth,
                    SystemParameters.PrimaryScreenHeight);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception",
                    TilesLogInfo.methodName(),
                    ex);
            }
        }

        public void animateUnload()
        {
            try
            {
                if (UnloadSB != null)
                {
                    // Passing this control makes the storyboard resolve its targets within it.
                    UnloadSB.Begin(this);
                }
                else
                {
                    Evritra.TELREVEX.Core.Logging.CLog.writeError(
                        "unload storyboard is null",
                        TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception",
                    TilesLogInfo.methodName(),
                    ex);
            }
        }
    }
}
