using System;
using System.Collections.Generic;

using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Evritra.Api.DisplayBrightness;
using Evritra.SimpleTap;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap.AddonInfo;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// The TileSliderBrightness class derives from the TileSlider
    /// class and is used to control the behavior of the brightness tile
    /// launcher at runtime.
    /// </summary>
    public class TileSliderBrightness : TileSlider
    {
        // The possible range of brightness values
        private const int iMaxBrightness = 100;

        // brightness interface instance
        private DisplayBrightness m_db;

        // the initial window background brush
        private System.Windows.Media.Brush m_initialBackgroundBrush;

        /// <summary>
        /// Extra visual shown with the slider. It is created in createSliderControl, added after
        /// the base open succeeds, unloaded in closeSlider and removed in removeSlider.
        /// </summary>
        private BrightnessEllipse m_be;

        /// <summary>
        /// Create an instance of the TileSliderBrightness class, configure some behaviors associated with it.
        /// </summary>
        public TileSliderBrightness(TileInfo TileInfo)
            : base(TileInfo)
        {
            this.IsTileRemovable = false; // because then which tile will allow the user to adjust brightness?
        }

        /// <summary>
        /// Performs some initialization set up.  Could not be put in the constructor because the 
        /// base class constructor needs to be called first.
        /// </summary>
        public override bool InitializeTile()
        {
            // If construction or the check throws, IsApplicable keeps its prior value and that
            // value is returned.
            try
            {
                // Create brightness interface instance
                m_db = new DisplayBrightness();

                if (null != m_db)
                {
                    // Logs only when the existence check takes longer than the threshold of 50.
                    PerfTimer dbDoesInterfaceExistPT = new PerfTimer("IsApplicable: " + TileName, 50);
                    // Check if the adapter is applicable
                    IsApplicable = m_db.DoesInterfaceExist();
                    dbDoesInterfaceExistPT.LogIfElapsedTimeGreaterThanThreshold();
                }
                else
                {
                    CLog.writeError("m_db is null", TilesLogInfo.methodName());
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            // Exit with status
            return IsApplicable;
        }

        public override void InitializeTileUI()
        {
            base.InitializeTileUI();
        }

        /// <summary>
        /// Get the current brightness level.
        /// </summary>
        /// <returns>The brightness level expressed as a percentage</returns>
        public int getCurrentBrightness()
        {
            // Full brightness is reported when the interface is missing or the read throws.
            int iBrightness = iMaxBrightness;

            try
            {
                if (null != m_db)
                {
                    // If GetBrightness does not write the ref argument, 0 is returned.
                    int iBr = 0;
                    m_db.GetBrightness(ref iBr);

                    iBrightness = iBr;
                }
                else
                {
                    CLog.writeError("brightness object is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return iBrightness;
        }

        /// <summary>
        /// Set the current brightness level.
        /// </summary>
        /// <param name="iBrightness">A percentage representation of the desired brightness.</param>
        public void setBrightness(int iBrightness)
        {
            try
            {
                if (null != m_db)
                {
                    // The value is passed on unchecked. The slider's minimum of 0 is set in
                    // createSliderControl.
                    m_db.SetBrightness(iBrightness);
                }
                else
                {
                    CLog.writeError("brightness object is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Override TileSlider's closeSlider function to do tile specific cleanup.
        /// </summary>
        /// <param name="bAutoClose">Is this close operation automatic or because of user action?</param>
        /// <returns>True if the slider was open and is being closed.</returns>
        public override bool closeSlider(bool bAutoClose)
        {
            bool bReturn = true;

            // Logs when closing takes longer than the threshold of 200.
            PerfTimer cpt = new PerfTimer("Close: " + TileName, 200);

            try
            {
                bReturn = base.closeSlider(bAutoClose);

                // The ellipse is unloaded only when the base actually closed an open slider, so a
                // repeated close does nothing extra.
                if (true == bReturn)
                {
                    if (null != m_be)
                    {
                        m_be.animateUnload();
                    }
                    else
                    {
                        CLog.writeError("brightness ellipse is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            cpt.LogIfElapsedTimeGreaterThanThreshold();

            return bReturn;
        }

        /// <summary>
        /// Function to tell this TileInteractive to draw its SimpleTap control, if necessary.
        /// (And also tile-specific elements.)
        /// </summary>
        /// <returns>True if the slider was opened.</returns>
        public override bool openSlider()
        {
            bool bReturn = false;

            try
            {
                // The threshold comes from the tile's MaxOpenTimeInMs.
                PerfTimer topt = new PerfTimer("Open: " + TileName, MaxOpenTimeInMs);

                Canvas c = (Canvas)this.Parent;
                if (null != c)
                {
                    // m_be is created inside this call through createSliderControl, so it can only
                    // be added afterwards. It is added after the slider and so comes later in the
                    // canvas children.
                    if (true == base.openSlider())
                    {
                        if (null != m_be)
                        {
                            c.Children.Add(m_be);
                        }
                        else
                        {
                            CLog.writeError("brightness ellipse is null", TilesLogInfo.methodName());
                        }

                        bReturn = true;

                        if (SimpleTapStatus.ActiveWorkspaceIsValid == true)
                        {
                            SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen = true;
                        }
                    }
                }
                else
                {
                    CLog.writeError("parent is null", TilesLogInfo.methodName());
                }

                topt.LogIfElapsedTimeGreaterThanThreshold();
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bReturn;
        }

        /// <summary>
        /// Call the base class removal, then do the removal necessary for the
        /// tile-specific UI.
        /// </summary>
        public void removeSlider()
        {
            // Passed to the Slider in createSliderControl. Inside this class the name binds to
            // this method, so both the base removal and the ellipse removal happen.
            try
            {
                // The base resets Slider and the state first. Because the base catches its own
                // errors, the ellipse is still removed afterwards.
                base.removeSlider();

                Canvas c = (Canvas)this.Parent;
                if (null != c)
                {
                    if (null != m_be)
                    {
                        // m_be is not cleared here, so it stays referenced until the next open
                        // replaces it.
                        this.Dispatcher.Invoke(new System.Action(() =>
                        {
                            c.Children.Remove(m_be);
                        }));
                    }
                    else
                    {
                        CLog.writeError("brightness ellipse is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("parent is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Create the control used to adjust brightness.
        /// </summary>
        /// <param name="x">Left position.</param>
        /// <param name="y">Top position.</param>
        public override void createSliderControl(int x, int y)
        {
            try
            {
                // The slider receives the brightness read and write methods and this tile's
                // removeSlider.
                Slider = new Slider(getCurrentBrightness, setBrightness, null, removeSlider);

                if (null != Slider)
                {
                    // Set the minimum for the brightness slider
                    Slider.slider.Minimum = 0;

                    // Placed at the tile's own canvas coordinates, passed in by openSlider.
                    m_be = new BrightnessEllipse(x, y);
                    if(null != m_be)
                    {
                        // Make sure the image appears on top of the following tiles
                        Panel.SetZIndex(this.Slider, 10);


                        // The window brush is swapped before the timer starts. resetWindowBrush,
                        // called from removeSlider, restores it.
                        setWindowBrush();

                        // create the timer to use to close the slider
                        SliderTimer = new System.Timers.Timer();
                        if (null != SliderTimer)
                        {
                            // A new timer is made on every open. At 1000 ms per tick the base idle
                            // check runs once a second, and the base closeSlider stops it.
                            SliderTimer.Elapsed += new System.Timers.ElapsedEventHandler(closeSliderIfIdleTimer);
                            SliderTimer.Interval = TileSlider.m_iSliderTimerInterval;
                            SliderTimer.Start();
                        }
                        else
                        {
                            CLog.writeError("m_sliderTimer is null", TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        CLog.writeError("m_be is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("m_slider is null", TilesLogInfo.methodName());
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Much of the code to set the window brush was originally inline in the
        /// click behavior, but recording and playback relies on it.  Better to
        /// separate it out as a function.
        /// </summary>
        public override void setWindowBrush()
        {
            // If the window is null or the exit event is already set, nothing changes and
            // m_initialBackgroundBrush keeps whatever it held before.
            try
            {
                if (null != Startup.m_tcw)
                {
                    // Check if the shutdown event is set so that we
                    // do not access the window being disposed
                    if (!TouchWatermarkWindow.EventApplicationExit.WaitOne(0))
                    {
                        // Save the current background brush
                        m_initialBackgroundBrush = Startup.m_tcw.Background;

                        // Provide a transparent brush
                        // This is done to work-around the following WPF bugs: 
                        //       - Uncaught exception in InputManagerSite.GetTarget that can cause 
                        //           the application to hang:
                        //            http://stackoverflow.com/questions/5571589/exception-in-wpf-app
                        //            http://connect.microsoft.com/VisualStudio/feedback/details/308442/wpf-application-hang-on-file-exit-menu-item-click-when-a-modal-window-is-close
                        //       - Intermittent hang on window close (after Window.Close() is called
                        //            and before the window is built):
                        //            http://groups.google.com/group/microsoft.public.dotnet.framework.windowsforms.controls/browse_thread/thread/7e11fe6396a029f1?pli=1
                        //            http://connect.microsoft.com/VisualStudio/feedback/details/621450/programa-crashes-when-messagebox-is-displayed-after-a-child-window-has-been-closed
                        //            http://connect.microsoft.com/VisualStudio/feedback/details/702908/hang-on-window-close-intermittent-and-which-is-problematic-for-us
                        //       - Hang on window close / application exit
                        //            http://connect.microsoft.com/VisualStudio/feedback/details/557049/hang-at-close-of-application-while-loop-execution-engine-exception-comes-infinitely-for-1-access-violation-exceptions-with-no-inner-exception
                        //      The work-around of making the brush 1-alpha is being used because the 
                        //      alternative of using DX/SW rendering is not viable since the app 
                        //      renders as a black rectangle with no contents inside.

                        SolidColorBrush sc = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 0, 0, 0));
                        if (null != sc)
                        {
                            Startup.m_tcw.Background = sc;
                        }
                        else
                        {
                            CLog.writeError("SolidColorBrush is null", TilesLogInfo.methodName());
                        }
                    }
                }
                else
                {
                    CLog.writeError("window is null", TilesLogInfo.methodName());
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        public override void resetWindowBrush()
        {
            try
            {
                if (null != Startup.m_tcw)
                {
                    // Check if the shutdown event is set so that we
                    // do not access the window being disposed
                    if (!TouchWatermarkWindow.EventApplicationExit.WaitOne(0))
                    {
                        // Only a SolidColorBrush can be restored. Any other saved brush, or none,
                        // is logged and the window keeps the alpha-1 brush. A fresh brush of the
                        // same colour is assigned, not the saved instance.
                        SolidColorBrush scb = this.m_initialBackgroundBrush as SolidColorBrush;
                        if (null != scb)
                        {
                            Startup.m_tcw.Background = new SolidColorBrush(scb.Color);
                        }
                        else
                        {
                            CLog.writeError("scb is null", TilesLogInfo.methodName());
                        }
                    }
                }
                else
                {
                    CLog.writeError("window is null", TilesLogInfo.methodName());
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        public override int SliderStatus
        {
            get
            {
                // Defaults to full brightness, matching getCurrentBrightness.
                int iStatus = iMaxBrightness;

                try
                {
                    iStatus = getCurrentBrightness();
                }

                catch (Exception ex)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                }

                return iStatus;
            }
        }
    }
}
