using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Interaction logic for CriticalToggle.xaml
    /// </summary>
    public sealed partial class CriticalToggle : UserControl
    {
        /// <summary>
        /// Guards m_bUnloading so IsUnloading reads and writes are serialized across threads.
        /// </summary>
        private readonly object SyncUnloading = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public CriticalToggle(ToggleState startupState)
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);
                // Rethrown because the control cannot work without its named parts; later failures
                // are only logged.
                throw;
            }
            try
            {
                // Only tsTurnOff starts on the right; every other ToggleState value starts on the
                // left.
                if (startupState == ToggleState.tsTurnOff)
                {
                    setSwitchRight();
                }
                else
                {
                    setSwitchLeft();
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            try
            {
                this.m_sbUnload = (Storyboard)FindResource("OnUnloadStoryboard");
                // Captured after the startup position is set, so switchPositionChanged compares
                // against the constructed state rather than the default enum value. If
                // FindResource throws first, this line is skipped and the original position keeps
                // its default.
                this.m_originalSwitchPos = m_switchPos;
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        } // constructor


        public Storyboard m_sbUnload { get; set; }
        private bool m_bUnloading;

        public bool IsUnloading
        {
            get
            {
                bool bRetVal = false;
                lock (SyncUnloading)
                {
                    bRetVal = m_bUnloading;
                }
                return bRetVal;
            }
            private set
            {
                lock (SyncUnloading)
                {
                    m_bUnloading = value;
                }
            }
        }


        // Used for callers to know if the position was changed by checking currentpos != initialposition
        public SwitchPosition m_originalSwitchPos { get; set; }
        public SwitchPosition m_switchPos { get; set; }
        private long m_lLastClickTime;
        public long LastClickTimeLong
        {
            get
            {
                return this.m_lLastClickTime;
            }
            set
            {
                this.m_lLastClickTime = value;
            }
        }

        // checks whether the switch position has been changed
        public bool switchPositionChanged()
        {
            bool retVal = false;
            try
            {
                // True only when the current position differs from the one captured at
                // construction; setting a side twice or setting it back counts as unchanged.
                if (this.m_originalSwitchPos != this.m_switchPos)
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            return retVal;
        }
        // repaint the tile to its "left" switch position
        private void setSwitchLeft()
        {
            try
            {
                // Every set, including the one from the constructor and from Enter, refreshes the
                // last click time, not just real clicks.
                this.LastClickTimeLong = DateTime.Now.Ticks;
                m_switchPos = SwitchPosition.spLeft;
                ImageUtilities.setImage(ref imgWireless, ImageResources.WirelessBarOFF_new);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }


        // repaint the tile to its "right" switch position
        private void setSwitchRight()
        {
            try
            {
                this.LastClickTimeLong = DateTime.Now.Ticks;
                m_switchPos = SwitchPosition.spRight;
                ImageUtilities.setImage(ref imgWireless, ImageResources.WirelessBarON_new);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }


        // Call animation and flag object to inactive
        public void animateUnload()
        {
            try
            {
                // With no storyboard the flag is never set, so IsUnloading stays false and only an
                // error is logged.
                if (m_sbUnload != null)
                {
                    // Set the unloading flag
                    IsUnloading = true;
                    // Call animation
                    m_sbUnload.Begin(this);
                }
                else
                {
                    CLog.writeError("unload storyboard is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }


        // mouse down event for the switch paint
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Stops bubbling tap event to root page.  This allows us the switch pos back
                if (e != null)
                {
                    // MouseDown must be handled as well as MouseUp, otherwise the press still
                    // reaches the parent page.
                    e.Handled = true;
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


        // mouse up event for the switch paint
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Use the actual position of the mouse to test and set
                    if (e.GetPosition(this).X < (this.ActualWidth / 2))
                    {
                        setSwitchLeft();
                    }
                    else
                    {
                        setSwitchRight();
                    }
                    // Stops bubbling tap event to root page.  This allows us the switch pos back
                    e.Handled = true;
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


        // Loaded event of the toggle, everything is added so we can draw the switch elements now
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LastClickTimeLong = DateTime.Now.Ticks;
                StageFakeButtons();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // Key up for the right button, basically looks for "enter" and changes it accordingly
        private void RightSide_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // A null sender is ignored silently, unlike the mouse handlers, which log.
                if (sender != null && e != null)
                {
                    // Enter can also be pressed if left is showing currently
                    if (e.Key == Key.Enter)
                    {
                        setSwitchRight();
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // Key up for the left button, basically looks for "enter" and changes it accordingly
        private void LeftSide_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (sender != null && e != null)
                {
                    // Enter can also be pressed if right is showing currently
                    if (e.Key == Key.Enter)
                    {
                        setSwitchLeft();
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // Setting the keyboard focus on the switch so it can obtain focus from the parent toggle
        private void StageFakeButtons()
        {
            try
            {
                // Focus is taken on load so Enter can reach the halves without an extra click
                // first.
                Keyboard.Focus(this);
                // Divides the control by half so we can draw the fake border
                LeftSide.Width = this.ActualWidth / 2;
                // Sized only once on Loaded; a later resize does not update the halves.
                RightSide.Width = this.ActualWidth / 2;
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }
    }
}
