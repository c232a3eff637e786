using System;
using System.Collections.Generic;


using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Threading;

using Evritra.SimpleTap;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;
using Evritra.Api.Wireless;
using Evritra.Api.KeyboardLight;
using Evritra.Api.TouchScreen;
using Evritra.Api.DisplayBrightness;
using Evritra.Api.CoreAudio;
using Evritra.Api.Lock;
using Evritra.TELREVEX.CustomerFeedback.Manager;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// The TileSlider class is an abstract base class for those tiles
    /// that utilize sliders.
    /// </summary>
    public abstract class TileSlider : TileInteractive
    {
        /// <summary>
        /// The pixels from the top of the slider to the top of the icon.
        /// </summary>
        private const int SLIDER_TOP_OFFSET = 12;

        /// <summary>
        /// The pixels from the left of the slider to the left of the icon.
        /// </summary>
        private const int SLIDER_LEFT_OFFSET = 8;

        /// <summary>
        /// How wide the movable area of the slider should be
        /// </summary>
        public const int SLIDER_WIDTH = 300;

        /// <summary>
        /// How wide the decorative ends of the slider are
        /// </summary>
        public const int SLIDER_END_WIDTH = 40;

        /// <summary>
        /// The middle point of one of the decorative ends of the slider
        /// </summary>
        private const int SLIDER_END_MIDDLE = 20;

        /// <summary>
        /// Time interval in ms for how frequently to check if the slider should be closed.
        /// </summary>
        protected const int m_iSliderTimerInterval = 1000;

        /// <summary>
        /// Time in ms that since the user last interacted with the slider that it will be
        /// closed appropriately.
        /// </summary>
        private const int m_iSliderTimerTotal = 3000;

        /// <summary>
        /// The open slider for this tile, if there is one
        /// </summary>
        private Slider m_slider;
        /// <summary>
        /// Null whenever no slider is shown. openSlider needs both this null and the Closed state
        /// before it creates a new slider.
        /// </summary>
        public Slider Slider
        {
            get { return m_slider; }
            set { m_slider = value; }
        }

        /// <summary>
        /// A timer for controlling when the slider should automatically close itself.
        /// </summary>
        private System.Timers.Timer m_sliderTimer;
        /// <summary>
        /// There is one timer per opened slider, created by the derived tile. closeSlider stops it
        /// before unloading so no idle check runs during teardown.
        /// </summary>
        protected System.Timers.Timer SliderTimer
        {
            get { return m_sliderTimer; }
            set { m_sliderTimer = value; }
        }

        /// <summary>
        /// Lifecycle: Closed to Open in openSlider, Open to Closing in closeSlider, Closing to
        /// Closed in removeSlider. Only Closed allows a new slider, so a reopen during the unload
        /// is refused.
        /// </summary>
        private enum SliderState
        {
            stateClosing = 0,
            stateOpen,
            stateClosed
        }

        // Do not modify from within the gets or sets
        private SliderState m_sliderStateAsync = SliderState.stateClosed;
        private readonly object SyncSliderState = new Object();

        /// <summary>
        /// Each read and write is locked because the idle check runs on a timer thread while open
        /// and close run on the UI thread. A read followed by a write is not atomic as a pair.
        /// </summary>
        private SliderState m_SliderState
        {
            get
            {
                SliderState ss;

                lock (SyncSliderState)
                {
                    ss = m_sliderStateAsync;
                }

                return ss;
            }
            set
            {
                lock (SyncSliderState)
                {
                    m_sliderStateAsync = value;
                }
            }
        }

        // This method cannot fail
        protected TileSlider(TileInfo TileInfo)
            : base(TileInfo)
        {

        }

        public virtual void setWindowBrush()
        {
        }

        public virtual void resetWindowBrush()
        {
        }
        
        /// <summary>
        /// Create the SimpleTap slider associated with this tile.
        /// </summary>
        public virtual bool openSlider()
        {
            bool bReturn = false;

            try
            {
                // Opens only when nothing is shown and no close is pending. Otherwise it returns
                // false without logging.
                if (m_SliderState == SliderState.stateClosed && null == Slider)
                {
                    // A parent that is not a Canvas throws here and is caught below, returning
                    // false.
                    Canvas c = (Canvas)this.Parent;
                    if (null != c)
                    {
                        // The derived class sets Slider here. If it stays null, the state remains
                        // Closed and nothing is added.
                        createSliderControl((int)Canvas.GetLeft(this), (int)Canvas.GetTop(this));
                        if (null != Slider)
                        {
                            c.Children.Add(Slider);
                            System.Windows.Controls.Canvas.SetTop(Slider, System.Windows.Controls.Canvas.GetTop(this) - SLIDER_TOP_OFFSET);
                            System.Windows.Controls.Canvas.SetLeft(Slider, System.Windows.Controls.Canvas.GetLeft(this) + SLIDER_LEFT_OFFSET);
                            // The full width is the movable track plus both end images, e.g. 300 +
                            // 40 + 40 = 380 when each end is 40 wide.
                            moveSliderOnScreen(SLIDER_WIDTH + (int)Slider.imgLeft.Width + (int)Slider.imgRight.Width);

                            // Set only after the slider is on the canvas, so closeSlider unloads
                            // only a slider that was actually added.
                            m_SliderState = SliderState.stateOpen;

                            if (SimpleTapStatus.ActiveWorkspaceIsValid == true)
                            {
                                SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen = true;
                            }

                            bReturn = true;
                        }
                        else
                        {
                            CLog.writeError("slider is null", TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        CLog.writeError("parent is null", TilesLogInfo.methodName());
                    }
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bReturn;
        }

        /// <summary>
        /// Whenever it becomes time to close the SimpleTap slider, but since it relies on
        /// an external timing mechanism to get the tile into the UI thread, use this function.
        /// </summary>
        protected void closeSliderIfIdleTimer(object source, ElapsedEventArgs e)
        {
            // Raised on a worker thread once per timer interval. A slider closes on the first tick
            // more than 3000 ms after its last click, so between 3 and about 4 seconds with a 1000
            // ms interval.
            long lNow;

            try
            {

                if (null != Slider)
                {
                    if (null != Startup.m_tcw)
                    {


                        lNow = DateTime.Now.Ticks;
                        // Closes only if the slider was clicked at least once (a LastClickTime of
                        // 0 never auto-closes), no mouse button is held, and the last click is
                        // older than 3000 ms in ticks.
                        if (((0 != Slider.LastClickTime) && false == MouseMethods.isMouseButtonDown(Startup.m_tcw) && (lNow - (m_iSliderTimerTotal * TileData.TICKS_PER_MS) > Slider.LastClickTime)))
                        {
                            // closeSlider touches UI elements, so it runs on the UI thread. Invoke
                            // blocks, so the fade below starts only after the close has run.
                            this.Dispatcher.Invoke(new System.Action(() =>
                            {
                                closeSlider(true);
                            }));

                            if (SimpleTapStatus.ActiveWorkspaceIsValid == true)
                            {
                                SimpleTapStatus.ActiveWorkspace.FadeNonActiveTilesToNormal();
                            }
                        }
                    }
                    else
                    {
                        CLog.writeError("tcw is null", TilesLogInfo.methodName());
                    }
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

        }

        /// <summary>
        /// Tell the SimpleTap slider to close itself.
        /// </summary>
        public virtual bool closeSlider(bool bAutoClose)
        {
            bool bRemove = true;


            // Stop the timer
            try
            {
                // Kept in its own try so a failure here still lets the slider be unloaded below.
                if (null != SliderTimer)
                {
                    SliderTimer.Stop();
                }
                else
                {
                    CLog.writeError("slider timer is null", TilesLogInfo.methodName());
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            // Then deal with the slider itself
            try
            {
                if (m_SliderState == SliderState.stateOpen)
                {
                    if (null != Slider)
                    {
                        drawSliderStatus();
                        Slider.animateUnload();

                        if (SimpleTapStatus.ActiveWorkspaceIsValid == true)
                        {
                            SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen = false;
                        }
                    }
                    else
                    {
                        CLog.writeError("slider is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    // Not open: nothing is unloaded and the caller gets false, which derived tiles
                    // use to skip their own cleanup.
                    bRemove = false;
                }

                m_SliderState = SliderState.stateClosing;  // Will be set to stateClosed when the slider is removed
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bRemove;
        }

        /// <summary>
        /// Move the slider around the screen as necessary to make sure it is
        /// completely on-screen.
        /// </summary>
        /// <param name="iFinalWidth">Number of pixels wide the slider will be.</param>
        private void moveSliderOnScreen(int iFinalWidth)
        {
            try
            {
                if (null != Slider)
                {

                    // With a width of 380, iMiddle is 190. A left of 100 gives 100 - 190 + 40 =
                    // -50, so left becomes 150. On a 1366-pixel screen a left of 1250 gives 1440,
                    // so left becomes 1366 - 190 - 20 = 1156.
                    int iMiddle = iFinalWidth / 2;
                    double dLeft = System.Windows.Controls.Canvas.GetLeft(Slider);

                    // If it is off the left side of the screen, center on the left edge
                    if (((dLeft - iMiddle) + SLIDER_END_WIDTH) < 0)
                    {
                        System.Windows.Controls.Canvas.SetLeft(Slider, (iMiddle - SLIDER_END_WIDTH));
                    }

                    // If it is off the right side of the screen, center on the right edge

                    if ((System.Windows.Controls.Canvas.GetLeft(Slider) + iMiddle) > SystemParameters.PrimaryScreenWidth)
                    {
                        // This reads the position after the left correction, so when both checks
                        // apply the right edge wins. Only the primary screen width is considered.
                        System.Windows.Controls.Canvas.SetLeft(Slider, ((SystemParameters.PrimaryScreenWidth - iMiddle) - SLIDER_END_MIDDLE));
                    }
                }
                else
                {
                    CLog.writeError("slider is null", TilesLogInfo.methodName());
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Remove the dataset associated with a slider, set the reference to the slider to null.
        /// </summary>
        protected void removeSlider()
        {
            try
            {
                // Only a slider in Closing is detached. In every state the block below still
                // clears Slider and sets Closed.
                if (SliderState.stateClosing == m_SliderState)
                {
                    // This NEEDS to be kept separated out due to the synchronization requirements

                    if (null != Slider)
                    {
                        Canvas c = (Canvas)this.Parent;
                        if (null != c)
                        {
                            // Dispatcher.Invoke lets this run from any thread. The window brush is
                            // restored before the slider leaves the canvas.
                            this.Dispatcher.Invoke(new System.Action(() =>
                            {
                                resetWindowBrush();
                            }));
                            this.Dispatcher.Invoke(new System.Action(() =>
                            {
                                c.Children.Remove(Slider);
                            }));
                        }
                        else
                        {
                            CLog.writeError("parent is null", TilesLogInfo.methodName());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }


            // Kept in a separate try so the reference and state are reset even if detaching
            // failed, letting the tile open again.
            try
            {
                Slider = null;

                m_SliderState = SliderState.stateClosed;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
       }

        /// <summary>
        /// Create the slider control for this tile.
        /// </summary>
        /// <param name="x">Left position.</param>
        /// <param name="y">Top position.</param>
        public abstract void createSliderControl(int x, int y);

        public abstract int SliderStatus { get; }
    }
}
