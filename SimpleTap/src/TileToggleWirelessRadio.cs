/*
 * Turns the wireless radios on and off from a toggle tile, keeping the radio and hardware-switch
 * flags read from a Wireless API object. InitializeTile creates that object and reads status
 * synchronously, which sets IsApplicable. AsyncUpdateStatus instead subscribes to
 * GotWirelessStatus and starts an asynchronous read; its handler stores the flags and queues
 * UpdateUIElements on the dispatcher. doToggle flips State, writes the new radio status and,
 * unless a current-user registry value turns it off, shows a status dialog. openCriticalToggle
 * rereads status, and when the hardware switch is off it shows a message instead of opening the
 * critical toggle.
 */
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;
using System;

using Microsoft.Win32;

using Evritra.SimpleTapResources.StringTables;
using System.Windows;

namespace Evritra.SimpleTap
{
    public class TileToggleWirelessRadio : TileToggle
    {
        /// <summary>
        /// Wireless API wrapper created in InitializeTile; every other method checks it for null
        /// before use.
        /// </summary>
        Evritra.Api.Wireless.Wireless m_wr;
        /// <summary>
        /// Last known radio and hardware-switch states. Synchronous reads, openCriticalToggle and
        /// the async status handler write them, and UpdateUIElements reads them.
        /// </summary>
        bool m_bWirelessRadiosEnabled;
        bool m_bWirelessSwitchEnabled;

        #region Inits
        public TileToggleWirelessRadio(AddonInfo.TileInfo TileInfo)
            : base(TileInfo)
        {
            this.IsTileRemovable = false;
        }

        public override bool InitializeTile()
        {
            m_wr = new Evritra.Api.Wireless.Wireless();
            updateMyStatus(false);
            return this.IsApplicable; 
        }

        public override void InitializeTileUI()
        {
            base.InitializeTileUI();
        }
        #endregion
        #region Clicks

        public override bool doToggle()
        {
            bool bRetVal = false;
            bool showWirelessDlg = true;
            try
            {
                // showWirelessDlg starts true, so the dialog is shown unless the
                // ShowWirelessStatus value turns it off. A failed read is only logged and does not
                // stop the toggle.
                RegistryFuncs.getRegistryBool(Microsoft.Win32.Registry.CurrentUser, "ShowWirelessStatus", ref showWirelessDlg, true);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            try
            {
                // State is set before SetWirelessStatus is called. The dialog then shows the new
                // state whether or not that call succeeded.
                if (this.State == ToggleState.tsOff)
                {
                    this.State = ToggleState.tsOn;
                    if (m_wr != null)
                    {
                        bRetVal = m_wr.SetWirelessStatus(true);

                        if (showWirelessDlg)
                        {
                            WirelessRadioStatusDlg wrsDlg = new WirelessRadioStatusDlg(ToggleState.tsOn);
                            wrsDlg.ShowDialog();
                        }
                    }
                    else
                    {
                        CLog.writeError("wireless object is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    this.State = ToggleState.tsOff;
                    if (m_wr != null)
                    {
                        bRetVal = m_wr.SetWirelessStatus(false);

                        if (showWirelessDlg)
                        {
                            WirelessRadioStatusDlg wrsDlg = new WirelessRadioStatusDlg(ToggleState.tsOff);
                            wrsDlg.ShowDialog();
                        }
                    }
                    else
                    {
                        CLog.writeError("wireless object is null", TilesLogInfo.methodName());
                    }
                }
                // base.doToggle runs only when the write reports success, and that result is
                // returned to the caller.
                if (bRetVal)
                {
                    base.doToggle(); 
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bRetVal; 
        }

        public override bool openCriticalToggle()
        {
            bool isOpened = false;
            try
            {
                if (m_wr != null)
                {
                    // Rereads status synchronously so the switch check below uses current values;
                    // this also refreshes IsApplicable.
                    this.IsApplicable = m_wr.GetWirelessStatus(ref m_bWirelessRadiosEnabled, ref m_bWirelessSwitchEnabled);

                    // With the hardware switch off, only the message is shown and the method
                    // returns false.
                    if (!m_bWirelessSwitchEnabled)
                    {
                        MessageBox.Show(StringTable.wirelessHardwareSwitchDisabled, StringTable.evritraSimpletap, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else if (TileInfo != null)
                    {
                        // A new CriticalToggle is built from the current State only when TileInfo
                        // asks for one. Otherwise whatever CriticalToggle already holds decides
                        // whether the flyout opens.
                        if (TileInfo.CriticalToggle)
                        {
                            this.CriticalToggle = new CriticalToggle(State);
                        }

                        if (this.CriticalToggle != null)
                        {
                            isOpened = true;
                            // The flyout is marked open only when there is a valid active
                            // workspace; isOpened is true in either case.
                            if (SimpleTapStatus.ActiveWorkspaceIsValid)
                            {
                                SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen = true;
                            }
                        }
                        else
                        {
                            CLog.writeError("critical toggle is null", TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        CLog.writeError("TileInfo is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("m_wr is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return isOpened;
            
        }

        #endregion

        #region Data
        public override void AsyncUpdateStatus()
        {
            // The result arrives later through m_wr_GotWirelessStatus, not when this call returns.
            updateMyStatus(true);
        }
        public override void updateStatus()
        {
            try
            {
                updateMyStatus(false);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private void updateMyStatus(bool Async)
        {
            try
            {
                if (m_wr != null)
                {
                    if (Async)
                    {
                        // The handler is removed before being added again, so each status event
                        // runs it only once.
                        m_wr.GotWirelessStatus -= new Evritra.Api.Wireless.Wireless.GotWirelessStatusHandler(m_wr_GotWirelessStatus);
                        // The handler is added again on every asynchronous refresh, so it must
                        // stay removed first to keep a single subscription.
                        m_wr.GotWirelessStatus += new Evritra.Api.Wireless.Wireless.GotWirelessStatusHandler(m_wr_GotWirelessStatus);
                        m_wr.AsyncGetWirelessStatus();
                    }
                    else
                    {
                        // The synchronous path updates only IsApplicable and the two flags; State
                        // and images are not touched here.
                        this.IsApplicable = m_wr.GetWirelessStatus(ref m_bWirelessRadiosEnabled, ref m_bWirelessSwitchEnabled);
                    }
                }
                else
                {
                    CLog.writeError("wireless object is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

        }

        void m_wr_GotWirelessStatus(object sender, Api.Wireless.WirelessEventArgs args)
        {
            try
            {
                // If args is null, the flags keep their earlier values, and the UI below is still
                // refreshed from them.
                if (args != null)
                {
                    this.IsApplicable = args.IsApplicable;
                    m_bWirelessRadiosEnabled = args.AreWirelessRadiosEnabled;
                    m_bWirelessSwitchEnabled = args.IsWirelessSwitchEnabled;
                }
                else
                {
                    CLog.writeError("args is null", TilesLogInfo.methodName());
                }

                // BeginInvoke queues the UI update on the tile's Dispatcher, so this handler
                // returns without waiting, and the elements are changed on that dispatcher's
                // thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateUIElements();
                }));
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        void UpdateUIElements()
        {
            // Radios enabled gives tsOn and disabled gives tsOff, whatever the switch flag says.
            if (m_bWirelessRadiosEnabled)
            {
                this.State = ToggleState.tsOn;
            }
            else
            {
                this.State = ToggleState.tsOff;
            }

            // With the switch on, the normal toggle image is used. With it off, and only when the
            // tile is applicable, the icon becomes the switch-off image and the background comes
            // from TileInfo.
            if (m_bWirelessSwitchEnabled)
            {
                setToggleImage();
            }
            else if (TileInfo != null)
            {
                if (this.IsApplicable)
                {
                    System.Windows.Controls.Image icon = this.imgIcon;
                    ImageUtilities.setImage(ref icon, ImageResources.WirelessSwitchOff_Icon2);
                    this.imgIcon = icon;
                    ImageUtilities.setImage(ref this.imgBackground, TileInfo.ToggleBackgroundImage);
                }
            }
            else
            {
                CLog.writeError("TileInfo is null", TilesLogInfo.methodName());
            }
        }
        #endregion
    }
}
