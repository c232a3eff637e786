using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    [SuppressMessage("ReSharper", "UnusedMethodReturnValue.Local")]
    public sealed partial class Slider
    {
        /// <summary>
        /// Track clicks are mapped onto 0..280 pixels before scaling to the 0..100 range of the
        /// slider, so one pixel is about 0.36 value units.
        /// </summary>
        private const int iMaxClickPosition = 280;
        /// <summary>
        /// Every button press, key press, track click and timer tick moves the value by this
        /// amount; Minimum and Maximum clamp the result.
        /// </summary>
        private const int iSliderStep = 5;

        private DelegateGetCurrentSliderValue m_DelegateGetCurrentValue;
        private DelegateSetValue m_DelegateSetValue;
        private DelegateValueChanged m_DelegateValueChanged;
        private DelegateRemoveSlider m_DelegateRemoveSlider;

        private Storyboard m_sbUnload;
        private DispatcherTimer m_timerMoveSlider;
        /// <summary>
        /// Set in the constructor so that the first ValueChanged, raised when SliderLoaded copies
        /// in the current value, is not written back through the setter delegate.
        /// </summary>
        private bool m_bFirstRun;

        // The last time we have clicked on the slider control
        // We need to wait for this time to be able to unload the slider so all events are prcessed already
        private readonly object SyncLastClickTime = new object();
        /// <summary>
        /// Ticks of the last mouse-up anywhere on the control, read and written under
        /// SyncLastClickTime so readers on other threads see a whole 64-bit value.
        /// </summary>
        private long m_lLastClickTimeAsync;
        /// <summary>
        /// Starts at construction time, so a caller comparing against it never sees zero before the
        /// first click.
        /// </summary>
        public long LastClickTime
        {
            get
            {
                long lTemp;
                lock (SyncLastClickTime)
                {
                    lTemp = m_lLastClickTimeAsync;
                }
                return lTemp;
            }
            private set
            {
                lock (SyncLastClickTime)
                {
                    m_lLastClickTimeAsync = value;
                }
            }
        }


        /// <summary>
        /// Any null delegate is simply left unset; the handlers that need it log an error instead
        /// of throwing. A failure in InitializeComponent is logged and rethrown, since the control
        /// cannot work without its XAML parts.
        /// </summary>
        public Slider(DelegateGetCurrentSliderValue getCurrentValue, DelegateSetValue setValue, 
            DelegateValueChanged valueChanged,
            DelegateRemoveSlider removeSlider)
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
                throw;
            }

            try
            {
                if (getCurrentValue != null) m_DelegateGetCurrentValue = new DelegateGetCurrentSliderValue(getCurrentValue);
                if (setValue != null) m_DelegateSetValue = new DelegateSetValue(setValue);
                if (valueChanged != null) m_DelegateValueChanged = new DelegateValueChanged(valueChanged);
                if (removeSlider != null) m_DelegateRemoveSlider = new DelegateRemoveSlider(removeSlider);

                // Initialising to now gives pending input a full window after creation before the
                // control is treated as idle.
                LastClickTime = DateTime.Now.Ticks;     
                m_bFirstRun = true;

                // fetch storyboard
                m_sbUnload = (Storyboard)FindResource("StoryboardUnload");
            }
            catch (Exception ex)
            {
                CLog.writeException ( "Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        /// <summary>
        /// animate unloading the slider
        /// calls "UnloadSliderCompleted" when animation is completed
        /// </summary>
        public void animateUnload()
        {
            try
            {
                if (m_sbUnload != null)
                {
                    // run storyboard for unload
                    m_sbUnload.Completed += UnloadSliderCompleted;
                    m_sbUnload.Begin(this);
                }
                else
                {
                    CLog.writeError("unload storyboard is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// called when slider unload animation is completed
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void UnloadSliderCompleted(object sender, EventArgs e)
        {            
            try
            {
                if (m_DelegateRemoveSlider != null)
                {
                    m_DelegateRemoveSlider();
                }
                else
                {
                    CLog.writeError("delegate removeSlider is null", TilesLogInfo.methodName());
                }

                // initialize ActiveSlider to null MUST BE VERY LAST ACTION!!!
                if (SimpleTapStatus.ActiveWorkspaceIsValid) EvritraDefaultTiles.ActiveSlider = null;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// called when slider is loaded
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void SliderLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // set the current slider value
                if (m_DelegateGetCurrentValue != null)
                {
                    // This assignment raises SliderValueChanged, which m_bFirstRun suppresses so
                    // the value just read is not sent straight back.
                    slider.Value = m_DelegateGetCurrentValue();
                }
                else
                {
                    CLog.writeError("delegate getCurrentValue is null", TilesLogInfo.methodName());
                }

                // set keyboard focus to slider
                Keyboard.Focus(this);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// called when slider value has changed, update brightness
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // first run is triggered by slider.setvalue, ignore it
                if (m_bFirstRun == false)
                {
                    // set new brightness value
                    if (m_DelegateSetValue != null)
                    {
                        m_DelegateSetValue((int)slider.Value);
                    }
                    else
                    {
                        CLog.writeError("delegate setValue is null", TilesLogInfo.methodName());
                    }
                }
                // Cleared after every call, so only one change is ever skipped.
                m_bFirstRun = false;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// called when right part of slider is pressed (increase brightness)
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void OnMouseDownRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // increase slider value
                slider.Value += iSliderStep;
                // start slider timer
                startSliderTimer(iSliderStep);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        /// <summary>
        /// called when left part of slider is pressed (decrease brightness)
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void OnMouseDownLeft(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // decrease slider value
                slider.Value -= iSliderStep;
                // start slider timer
                startSliderTimer(-iSliderStep);
            }
            catch (Exception ex)
            {
                CLog.writeException ( "Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        /// <summary>
        /// starts/restarts timer for slider which updates brightness
        /// </summary>
        /// <param name="iValueChange">new value for slider, used updating</param>
        private void startSliderTimer(int iValueChange)
        {
            try
            {
                // start the timer which handles brightness update when slider button is hold
                if (m_timerMoveSlider == null)
                {
                    m_timerMoveSlider = new DispatcherTimer();
                    m_timerMoveSlider.Tick += dispatcherTimer_Tick;
                    m_timerMoveSlider.Interval = new TimeSpan(0, 0, 0, 0, 200);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            try
            {
                if (m_timerMoveSlider != null)
                {
                    if (!m_timerMoveSlider.IsEnabled)
                    {
                        // The signed step is carried in Tag; the tick handler casts it back to
                        // int, so it must always be an int.
                        m_timerMoveSlider.Tag = iValueChange;
                        m_timerMoveSlider.Start();
                    }
                    else
                    {
                        CLog.writeError("timer in use", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("timer is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException ( "Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        /// <summary>
        /// updates slider by value in timer tag
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (m_timerMoveSlider != null)
                {
                    double dIncreaseValue = (int)m_timerMoveSlider.Tag;
                    if ((dIncreaseValue > 0 && slider.Value < slider.Maximum) || (dIncreaseValue < 0 && slider.Value > slider.Minimum))
                    {
                        // increase slider value
                        slider.Value += dIncreaseValue;
                    }
                    else
                    {
                        // left or right border reached, stop the timer
                        m_timerMoveSlider.Stop();
                    }
                }
                else
                {
                    CLog.writeError("timer is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException ( "Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        /// <summary>
        /// called when mouse button is released on right side (increasing brightness)
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void OnMouseUpRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // stop slider timer
                if (m_timerMoveSlider != null)
                {
                    m_timerMoveSlider.Stop();
                }
                else
                {
                    CLog.writeError("timer is null", TilesLogInfo.methodName());
                }

                // update ui
                if (m_DelegateValueChanged != null) m_DelegateValueChanged();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        /// <summary>
        /// called when mouse button is released on left side (decreasing brightness)
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void OnMouseUpLeft(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // stop slider timer
                if (m_timerMoveSlider != null)
                {
                    m_timerMoveSlider.Stop();
                }
                else
                {
                    CLog.writeError("timer is null", TilesLogInfo.methodName());
                }

                // update ui
                if (m_DelegateValueChanged != null) m_DelegateValueChanged();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// called when left/right border of slider is pressed
        /// moves the slider by 1 value change
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">at least position of mouse pointer relative to slider</param>
        private void OnTrackButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // correct slider value
                Boolean bDecrease = false;
                if (e != null)
                {
                    // obtain position of clicked point
                    double dPosition = e.GetPosition(this).X;
                    // The offsets move the pointer X from control coordinates into track
                    // coordinates. For example, X = 100 gives 210, and 210 / 280 * 100 = 75.
                    dPosition = dPosition + 150 - 40;
                    if (dPosition < 0)
                    {
                        dPosition = 0;
                    }
                    else if (dPosition > iMaxClickPosition)
                    {
                        dPosition = iMaxClickPosition;
                    }
                    double dClickedSliderValue = (dPosition / iMaxClickPosition) * 100;

                    // A click at exactly the current value counts as an increase.
                    if (dClickedSliderValue < slider.Value)
                    {
                        bDecrease = true;
                    }

                    slider.Value += bDecrease ? -iSliderStep : iSliderStep;
                }
                else
                {
                    CLog.writeError("argument e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// called when left/right border of slider is released
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void OnTrackButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // update ui
                if (m_DelegateValueChanged != null) m_DelegateValueChanged();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private void OnDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                // update ui
                if (m_DelegateValueChanged != null) m_DelegateValueChanged();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }            
        }

        /// <summary>
        /// Unhooking the tick handler keeps a timer that is still running from moving the value of
        /// a control that is no longer shown.
        /// </summary>
        private void SliderControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_timerMoveSlider != null)
                {
                    m_timerMoveSlider.Tick -= dispatcherTimer_Tick;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Each release records the time, and the event is marked handled so that clicks inside the
        /// slider do not also reach the handlers of the tiles behind it.
        /// </summary>
        private void SliderControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // save last click time
            LastClickTime = DateTime.Now.Ticks;

            if (e != null)
            {
                // We do want to react here because we want to know the click time of slider area,
                // so don't let the event bubble up to the tiles event handler
                e.Handled = true;
            }
            else
            {
                CLog.writeError("argument e is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// Return stands in for a click: a synthetic down and up are raised on the button, so the
        /// keyboard goes through the same step, timer and notify path as the mouse.
        /// </summary>
        private void Decrement_OnKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender != null && e != null && e.Key == Key.Return)
                {
                    var elem = sender as ContentControl;

                    if (elem != null)
                    {
                        var eventArg = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
                        {
                            RoutedEvent = Mouse.MouseDownEvent,
                            Source = elem
                        };
                        
                        var eventArg2 = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
                        {
                            RoutedEvent = Mouse.MouseUpEvent,
                            Source = elem
                        };

                        // The up must follow the down, or the repeat timer started by the down
                        // would keep running.
                        elem.RaiseEvent(eventArg);
                        elem.RaiseEvent(eventArg2);

                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        private void Increment_OnKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender != null && e != null && e.Key == Key.Return)
                {
                    var elem = sender as ContentControl;

                    if (elem != null)
                    {
                        var eventArg = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
                        {
                            RoutedEvent = Mouse.MouseDownEvent,
                            Source = elem
                        };

                        var eventArg2 = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
                        {
                            RoutedEvent = Mouse.MouseUpEvent,
                            Source = elem
                        };

                        elem.RaiseEvent(eventArg);
                        elem.RaiseEvent(eventArg2);

                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


    }
}
