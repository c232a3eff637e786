/*
 * Shows a small window reporting whether the wireless radio is on or off, based on the ToggleState
 * passed to the constructor, and lets the user opt out of seeing it again. The constructor picks a
 * green or red tile, an on or off icon and matching status text, fills the other labels from the
 * string table and focuses OK. Clicking OK writes false under the ShowWirelessStatus registry
 * value when the checkbox is ticked, then closes.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;

#endregion

namespace Evritra.SimpleTap
{
    public sealed partial class WirelessRadioStatusDlg : Window
    {
        /// <summary>
        /// Registry value name that OnClickOK sets to false when the user asks not to see the
        /// window again.
        /// </summary>
        private const string SHOW_WIRELESS_STATUS_REG = "ShowWirelessStatus";

        /// <summary>
        /// True only for ToggleState.On; used once to choose the tile, icon and text.
        /// </summary>
        private bool m_bEnabled = true;

        public WirelessRadioStatusDlg(ToggleState state)
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
                // Rethrown because the named controls used below would not exist; later setup
                // failures are only logged, so the window still opens.
                throw;
            }

            try
            {
                if (state == ToggleState.On)
                {
                    m_bEnabled = true;
                }
                else
                {
                    m_bEnabled = false;
                }

                if (m_bEnabled == true)
                {
                    ImageUtilities.setImage(ref imgTile, ImageResources.green);
                    ImageUtilities.setImage(ref imgIcon, ImageResources.WirelessOn);
                    textStatus.Text = StringTable.wirelessOn2;
                }
                else
                {
                    ImageUtilities.setImage(ref imgTile, ImageResources.red);
                    ImageUtilities.setImage(ref imgIcon, ImageResources.WirelessOff);
                    textStatus.Text = StringTable.wirelessOff;
                }

                Title = StringTable.wirelessRadioStatus;
                textStatus2.Text = StringTable.wirelessModifyHowTo;

                btnOK.Content = StringTable.ok;
                textDontShow.Text = StringTable.dontShow;

                //Start the window at the center of its owner
                this.Owner = Startup.m_tcw;

                btnOK.Focus();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private void OnClickOK(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null (indeterminate) checkbox counts as unchecked, so only an explicit tick
                // suppresses the window.
                bool bDontShow = chkDontShow.IsChecked != null ? (bool)chkDontShow.IsChecked : false;
                if (bDontShow == true)
                {
                    Evritra.SimpleTapResources.RegistryFuncs.setRegistryBool(SHOW_WIRELESS_STATUS_REG, false);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            // Closing has its own try, so the window still closes when the registry write throws.
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private void OnMouseUpDontShow(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clicking the label flips the checkbox like clicking the box itself; an
                // indeterminate null stays null.
                chkDontShow.IsChecked = chkDontShow.IsChecked == null ? null : !chkDontShow.IsChecked;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
			//Exit by ESC Key
                if (Keyboard.IsKeyDown(Key.Escape))
                {
                    // Keyboard.IsKeyDown reads the live keyboard rather than e.Key, so any
                    // key-down while Escape is held closes the window; nothing is written to the
                    // registry on this path.
                    Close();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
    }
}
