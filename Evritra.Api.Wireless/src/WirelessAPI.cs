using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;

namespace Evritra.Api.Wireless
{
    /// <summary>
    /// The EventArgs-derived class that contains wireless status information for the GotWirelessStatus event.
    /// </summary>
    public class WirelessEventArgs : EventArgs
    {

        /// <summary>
        /// WirelessEventArgs constructor.
        /// </summary>
        /// <param name="IsApplicable">True of false, depending on whether wireless is applicable on not.</param>
        /// <param name="AreWirelessRadiosEnabled">True of false, depending on whether any of the wireless radios are enabled or not.</param>
        /// <param name="IsWirelessSwitchEnabled">True of false, depending on whether the wifi switch is turned on or off.</param>
        public WirelessEventArgs(bool IsApplicable, bool AreWirelessRadiosEnabled, bool IsWirelessSwitchEnabled)
        {
            this.IsApplicable = IsApplicable;
            this.AreWirelessRadiosEnabled = AreWirelessRadiosEnabled;
            this.IsWirelessSwitchEnabled = IsWirelessSwitchEnabled;
        }
        /// <summary>
        /// Indicates whether wireless is applicable.
        /// </summary>
        public bool IsApplicable { get; private set; }
        /// <summary>
        /// Indicates whether anywireless radio is enabled.
        /// </summary>
        public bool AreWirelessRadiosEnabled { get; private set; }
        /// <summary>
        /// Indicates whether the wifi swtich in turned on worn off.
        /// </summary>
        public bool IsWirelessSwitchEnabled { get; private set; }



    }
    /// <summary>
    /// The class that implements the wireless API.
    /// </summary>
    /// <remarks>
    /// <para>
    ///  You need to include these using statements in your C# project to use the wireless API:
    /// </para>
    /// <para>   using Evritra.Api.Wireless;       </para>
    /// </remarks>
    public class Wireless
    {
        /// <summary>
        /// This delegate defines an event handler that is invoked when the GotWirelessStatus event occurs. Used to report the wireless status when the method GetWirelessStatus is called.
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">The WirelessEventArgs-derived class that contains wireless status information for the GotWirelessStatus event.</param>
        public delegate void GotWirelessStatusHandler(object sender, WirelessEventArgs e);

        // SimpleTap registry values
        private const string SimpleTapRegKey = "Software\\Evritra\\SimpleTap";

        /// <summary>
        /// The subkey of SimpleTap used to store wireless settings. This value is not supposed to change. 
        /// </summary>
        private const string WirelessSubKey = "Wireless";

        /// <summary>
        /// The full path key of the wireless settings used for SimpleTap. This value is not supposed to change. 
        /// </summary>
        private const string WirelessRegKey = "Software\\Evritra\\SimpleTap\\Wireless";

        /// <summary>
        /// The value of SimpleTap\Wireless storing the setting for 802.11 wireless. This value is not supposed to change. 
        /// </summary>
        private const string Wireless80211RegValue = "Wireless802_11";

        /// <summary>
        /// The value of SimpleTap\Wireless storing the setting for Bluetooth. This value is not supposed to change. 
        /// </summary>
        private const string WirelessBluetoothRegValue = "Bluetooth";

        /// <summary>
        /// The value of SimpleTap\Wireless storing the setting for UWB. This value is not supposed to change. 
        /// </summary>
        private const string WirelessUwbRegValue = "Uwb";

        /// <summary>
        /// The value of SimpleTap\Wireless storing the setting for WAN. This value is not supposed to change. 
        /// </summary>
        private const string WirelessWanRegValue = "Wan";

        /// <summary>
        /// The parameters for the wireless control program to turn wireless on. This string is not supposed to change.
        /// </summary>
        private const string WirelessOn = "/WLON";

        /// <summary>
        /// The parameters for the wireless control program to turn Bluetooth on. This string is not supposed to change.
        /// </summary>
        private const string BluetoothOn = "/BTON";

        /// <summary>
        /// The parameters for the wireless control program to turn ultrawideband on. This string is not supposed to change.
        /// </summary>
        private const string UwbOn = "/UWBON";

        /// <summary>
        /// The parameters for the wireless control program to turn wwan on. This string is not supposed to change.
        /// </summary>
        private const string WanOn = "/WANON";

        /// <summary>
        /// The parameters for the wireless control program to turn all the wireless radios off. This string is not supposed to change.
        /// </summary>
        private const string AllOff = "/ALLOFF";

        /// <summary>
        /// Access Connections Path
        /// </summary>
        private const string m_strPathAccessConnections = @"Evritra\Access Connections";

        /// <summary>
        /// Access Connections File Name
        /// </summary>
        private const string m_strFileNameAccessConnections = "acfnf5.exe";

        /// <summary>
        /// HotKey Path
        /// </summary>
        private const string m_strPathHotkey = @"Evritra\Hotkey";

        /// <summary>
        /// HotKey File Name
        /// </summary>
        private const string m_strFileNameHotkey = "tpfnf5.exe";

        /// <summary>
        /// The parameters for the wireless control program to get the wireless status. This string is not supposed to change.
        /// </summary>
        private const string m_strGetWirelessStatusParameter = "/GETALLSTAT";

        /// <summary>
        /// The event informing subscribers that the wireless status was gotten.
        /// </summary>
        public event GotWirelessStatusHandler GotWirelessStatus;

        /// <summary>
        /// Path to the wireless control program. This is initialized in the constructor and must not change.
        /// </summary>
        private string m_strPath;

        /// <summary>
        /// Name of the wireless control program. This is initialized in the constructor and must not change.
        /// </summary>
        private string m_strFileName;

        /// <summary>
        /// Indicates whether the Bluetooth radio is enabled or not. This is set up by the GetWirelessStatus method.
        /// </summary>
        private bool m_bBluetoothEnabled;

        /// <summary>
        /// Indicates whether the 802.11 radio is enabled or not. This is set up by the GetWirelessStatus method.
        /// </summary>
        private bool m_bWireless802_11Enabled;

        /// <summary>
        /// Indicates whether the WWAN is enabled or not. This is set up by the GetWirelessStatus method.
        /// </summary>
        private bool m_bWanEnabled;

        /// <summary>
        /// Indicates whether the UWB radio is enabled or not. This is set up by the GetWirelessStatus method.
        /// </summary>
        private bool m_bUwbEnabled;

        /// <summary>
        /// Timeout interval for synchronous calls.
        /// </summary>
        /// <remarks>
        /// <para>
        ///  The value given is in seconds. You should make its value as small as possible (to freeze any calling application for as short
        ///  a time as possible), while still allowing enough time to turn wireless on or off.
        /// </para>
        /// </remarks>
        int m_iTimeoutSeconds = 5;

        /// <summary>
        ///  Timeout interval for asynchronous calls..
        /// </summary>
        /// <remarks>
        /// <para>
        ///  The value given is in seconds.
        /// </para>
        /// </remarks>
        int m_iAsyncTimeoutSeconds = 60;

        /// <summary>
        /// The class constructor. Need to assign this object to a variable in order for this wireless API to work.
        /// </summary>
        public Wireless()
        {
            // Any failure here is logged and swallowed, so construction always succeeds and an
            // unusable instance is only detectable by the empty path and file name fields.
            try
            {
                // Program Files folder
                string strProgramFilesPath = null;
                try
                {
                    // On a 64-bit OS a 32-bit process gets the x86 Program Files folder from
                    // GetFolderPath, so ProgramW6432 is read instead to reach the native folder
                    // where the utilities are installed.
                    if (Environment.Is64BitOperatingSystem == true )
                    {
                        strProgramFilesPath = FileFuncs.safeExpandEnvironmentVariables("%ProgramW6432%");
                    }
                    else
                    {
                        strProgramFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    }
                }
                catch (Exception Ex)
                {
                    // If the folder lookup throws, the path stays null and the search below is
                    // skipped, leaving the instance without a control program.
                    CLog.writeException("unhandled exception in GetFolderPath", TilesLogInfo.methodName(), Ex, 0, null, null);
                }

                // Search the default install locations.
                if (string.IsNullOrWhiteSpace(strProgramFilesPath) == false)
                {
                    string strTemp;
                    string strFile;

                    // Access Connections
                    strTemp = System.IO.Path.Combine(strProgramFilesPath, m_strPathAccessConnections);
                    strFile = System.IO.Path.Combine(strTemp, m_strFileNameAccessConnections);
                    // Access Connections wins when both utilities are installed; the Hotkey
                    // utility is only tried when its file is absent.
                    if ((string.IsNullOrWhiteSpace(strFile) == false) && (File.Exists(strFile) == true))
                    {
                        m_strPath = strTemp;
                        m_strFileName = m_strFileNameAccessConnections;
                    }
                    else
                    {
                        strTemp = System.IO.Path.Combine(strProgramFilesPath, m_strPathHotkey);
                        strFile = System.IO.Path.Combine(strTemp, m_strFileNameHotkey);
                        if ((string.IsNullOrWhiteSpace(strFile) == false) && (File.Exists(strFile) == true))
                        {
                            m_strPath = strTemp;
                            m_strFileName = m_strFileNameHotkey;
                        }
                    }
                }

                // Make sure we ended up with something.
                if ((string.IsNullOrEmpty(m_strPath)) || string.IsNullOrEmpty(m_strFileName))
                {
                    // Every later call checks these two fields and does nothing when either is
                    // empty, so this log line is the only sign the instance will be inert.
                    CLog.writeError("no method exists to enable/disable wireless", TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception in constructor", TilesLogInfo.methodName(), e, 0, null, null);
            }
        }

        /// <summary>
        /// The structure giving the values that can be OR'ed together to get the wireless status flags.
        /// </summary>
        [Flags]
        enum WirelessRCFlags
        {
            /// <summary>
            /// These bits are tested against the control program's exit code after /GETALLSTAT.
            /// Each radio has an Exists bit and an Enabled bit, and the Enabled bit only counts
            /// when its Exists bit is also set.
            /// </summary>
            WirelessSwitchExists    = 0x01000000,
            WirelessSwitchEnabled   = 0x02000000,

            BluetoothExists         = 0x00000080,
            BluetoothEnabled        = 0x00000001,

            WiFiExists              = 0x00008000,
            WiFiEnabled             = 0x00000100,

            WANExists               = 0x00800000,
            WANEnabled              = 0x00010000,

            UWBExists               = 0x10000000,
            UWBEnabled              = 0x04000000
        };

        /// <summary>
        /// This method turns wireless on or off.
        /// </summary>
        /// <param name="bEnableWireless">True to turn wireless on, false to turns it off. If you turn wireless on, the radios whose saved states in the HKCU\Software\Evritra\SimpleTap\Wireless registry
        /// values are on (or missing) are turned on, and these values are deleted; when you turn wireless off, the states of the wireless radios are saved in these same values and all the wireless radios are turned off.
        /// </param>
        /// <returns>True if no exception occurs, otherwise false.
        /// </returns>
        public bool SetWirelessStatus(bool bEnableWireless)
        {
            bool bSuccess = false;

            try
            {
                // With no control program found, this returns false without touching the registry
                // or starting any process.
                if (string.IsNullOrEmpty(m_strPath) == false && string.IsNullOrEmpty(m_strFileName) == false)
                {
                    if (true == bEnableWireless)
                    {
                        // Get the wireless info.
                        string strRegPath = WirelessRegKey;
                        // CreateSubKey opens the key or creates it, so a first enable with no
                        // saved states still gets a key and falls back to the defaults below.
                        RegistryKey tilesWirelessKey = Registry.CurrentUser.CreateSubKey(strRegPath);
                        if (tilesWirelessKey != null)
                        {
                            int i802_11Enabled = 0;
                            int iBluetoothEnabled = 0;
                            int iUwbEnabled = 0;
                            int iWanEnabled = 0;
                            // A missing value defaults to 1, so a radio with no saved state is
                            // turned on. A value of another type throws on the cast; the counters
                            // left unread stay 0, so those radios stay off.
                            try
                            {
                                i802_11Enabled = (int)tilesWirelessKey.GetValue(Wireless80211RegValue, 1);
                                iBluetoothEnabled = (int)tilesWirelessKey.GetValue(WirelessBluetoothRegValue, 1);
                                iUwbEnabled = (int)tilesWirelessKey.GetValue(WirelessUwbRegValue, 1);
                                iWanEnabled = (int)tilesWirelessKey.GetValue(WirelessWanRegValue, 1);
                            }
                            catch (Exception Ex)
                            {
                                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), Ex, 0, null, null);
                            }
                            tilesWirelessKey.Close();

                            ProcessStartInfo psi = new ProcessStartInfo();
                            if (psi != null)
                            {
                                psi.WorkingDirectory = m_strPath;
                                psi.FileName = m_strFileName;

                                // The radios are switched on one at a time, each waiting up to the
                                // synchronous timeout, so a full enable can block the caller for
                                // about four times five seconds, or 20 seconds.
                                if (i802_11Enabled != 0)
                                {
                                    psi.Arguments = WirelessOn;
                                    Process process = Process.Start(psi);
                                    if (process != null)
                                    {
                                        // A timeout is only logged. The process is closed without
                                        // being ended and the next radio is started anyway.
                                        if (process.WaitForExit(m_iTimeoutSeconds * 1000) == false)
                                        {
                                            CLog.writeError("/WLON process did not exit in time", TilesLogInfo.methodName(), 0, null, null);
                                        }
                                        process.Close();
                                        process.Dispose();
                                    }
                                }

                                if (iBluetoothEnabled != 0)
                                {
                                    psi.Arguments = BluetoothOn;
                                    Process process = Process.Start(psi);
                                    if (process != null)
                                    {
                                        if (process.WaitForExit(m_iTimeoutSeconds * 1000) == false)
                                        {
                                            CLog.writeError("/BTON process did not exit in time", TilesLogInfo.methodName(), 0, null, null);
                                        }
                                        process.Close();
                                        process.Dispose();
                                    }
                                }

                                if (iUwbEnabled != 0)
                                {
                                    psi.Arguments = UwbOn;
                                    Process process = Process.Start(psi);
                                    if (process != null && process.WaitForExit(m_iTimeoutSeconds * 1000) == false)
                                    {
                                        CLog.writeError("/UWBON process did not exit in time", TilesLogInfo.methodName(), 0, null, null);
                                    }
                                    if (process != null)
                                    {
                                        process.Close();
                                        process.Dispose();
                                    }
                                }

                                if (iWanEnabled != 0)
                                {
                                    psi.Arguments = WanOn;
                                    Process process = Process.Start(psi);
                                    if (process != null && process.WaitForExit(m_iTimeoutSeconds * 1000) == false)
                                    {
                                        CLog.writeError("/WANON process did not exit in time", TilesLogInfo.methodName(), 0, null, null);
                                    }
                                    if (process != null)
                                    {
                                        process.Close();
                                        process.Dispose();
                                    }
                                }


                                // This key is no longer needed.
                                strRegPath = SimpleTapRegKey;
                                // The whole Wireless subkey is deleted once the radios are back
                                // on, so the next enable with nothing saved turns every radio on
                                // by default.
                                RegistryKey tilesKey = Registry.CurrentUser.OpenSubKey(strRegPath, true);
                                if (tilesKey != null)
                                {
                                    try
                                    {
                                        // With the second argument false, a missing subkey is not
                                        // an error, so enabling twice in a row does not throw
                                        // here.
                                        tilesKey.DeleteSubKey(WirelessSubKey, false);
                                    }
                                    catch (Exception Ex)
                                    {
                                        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), Ex, 0, null, null);
                                    }
                                    tilesKey.Close();
                                }
                                else
                                {
                                    CLog.writeError("tilesKey (for deleting in enabling branch) is null", TilesLogInfo.methodName(), 0, null, null);
                                }
                            }
                            else
                            {
                                CLog.writeError("psi is null", TilesLogInfo.methodName(), 0, null, null);
                            }
                        }
                        else
                        {
                            CLog.writeError("tilesWirelessKey is null", TilesLogInfo.methodName(), 0, null, null);
                        }
                    }
                    else
                    {
                        ProcessStartInfo psi = new ProcessStartInfo();
                        if (psi != null)
                        {
                            psi.WorkingDirectory = m_strPath;
                            psi.FileName = m_strFileName;

                            // /ALLOFF is started but not waited on, so this call returns while the
                            // radios may still be switching off.
                            psi.Arguments = AllOff;
                            Process process = Process.Start(psi);
                            if (process != null)
                            {
                                string strRegPath = WirelessRegKey;
                                // The saved states come from the fields last filled by
                                // GetWirelessStatus. If it was never called on this instance they
                                // are all false, and the next enable turns no radio on.
                                RegistryKey tilesWirelessKey = Registry.CurrentUser.CreateSubKey(strRegPath);
                                if (tilesWirelessKey != null)
                                {
                                    try
                                    {
                                        // Each bool is stored as a DWORD, true as 1 and false as
                                        // 0, which matches the int reads and the nonzero tests in
                                        // the enabling branch.
                                        tilesWirelessKey.SetValue(Wireless80211RegValue, m_bWireless802_11Enabled, RegistryValueKind.DWord);
                                        tilesWirelessKey.SetValue(WirelessBluetoothRegValue, m_bBluetoothEnabled, RegistryValueKind.DWord);
                                        tilesWirelessKey.SetValue(WirelessUwbRegValue, m_bUwbEnabled, RegistryValueKind.DWord);
                                        tilesWirelessKey.SetValue(WirelessWanRegValue, m_bWanEnabled, RegistryValueKind.DWord);
                                    }
                                    catch (Exception Ex)
                                    {
                                        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), Ex, 0, null, null);
                                    }
                                    tilesWirelessKey.Close();
                                }
                                else
                                {
                                    CLog.writeError("tilesWirelessKey is null (in disable wireless branch)", TilesLogInfo.methodName(), 0, null, null);
                                }
                                process.Close();
                                process.Dispose();
                            }
                        }
                        else
                        {
                            CLog.writeError("psi is null", TilesLogInfo.methodName(), 0, null, null);
                        }

                    }
                    // Success only means no exception was thrown. Timeouts, a missing registry key
                    // or a failed start still return true.
                    bSuccess = true;
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }

            return bSuccess;
        }

        /// <summary>
        /// Starts a thread to get the wireless status. This method does not wait for the method to return. The results are reported by the GotWirelessStatus event.
        /// </summary>
        public void AsyncGetWirelessStatus()
        {
            // The thread is started with default settings and not tracked, so the event fires on
            // this worker thread and handlers must marshal to a UI thread themselves.
            Thread thread = new Thread(new ThreadStart(GetWirelessStatus));
            thread.Start();
        }

        /// <summary>
        /// This method is run in a thread by the AsyncGetWirelessStatus method. It fires the GotWirelessStatus event when the status is retrieved;
        /// the status is in the WirelessEventArgs argument.
        /// </summary>
        private void GetWirelessStatus()
        {
            bool bWirelessEnabled = false;
            bool bWirelessSwitchEnabled = false;

            // The success flag is passed on as IsApplicable, so a failed query shows up as not
            // applicable, with both other flags false.
            bool bTheStatusWasGotten = GetWirelessStatus(ref bWirelessEnabled, ref bWirelessSwitchEnabled);

            // The event field is read twice, so a handler removed by another thread in between can
            // make the raise throw a NullReferenceException.
            if (GotWirelessStatus != null)
            {
                WirelessEventArgs wea = new WirelessEventArgs(bTheStatusWasGotten, bWirelessEnabled, bWirelessSwitchEnabled);
                GotWirelessStatus(this, wea);
            }
            else
            {
                CLog.writeError("GotWirelessStatus event handler is null", TilesLogInfo.methodName(), 0, null, null);
            }
        }

        /// <summary>
        /// This method returns the wireless status via output parameters.
        /// </summary>
        /// <param name="bWirelessEnabled">True if any of the wireless radios is supposed to be on, false if wireless is supposed to all be off.</param>
        /// <param name="bWirelessSwitchEnabled">True if the wifi switch is supposed to be on, false if wireless is supposed to be turned off.</param>
        /// <returns>True if the method ran, false if it could not find the status because of some error; in the case of an error, look in the log
        /// for additional information.</returns>
        public bool GetWirelessStatus(ref bool bWirelessEnabled, ref bool bWirelessSwitchEnabled)
        {
            bool bSuccess = false;
            // The switch output is not reset here. On paths that set neither output, such as a
            // timeout or failed start, it keeps the caller's value.
            bWirelessEnabled = false;

            try
            {
                if (!string.IsNullOrEmpty(m_strPath) && !string.IsNullOrEmpty(m_strFileName))
                {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    if (psi != null)
                    {
                        psi.WorkingDirectory = m_strPath;
                        psi.FileName = m_strFileName;
                        psi.Arguments = m_strGetWirelessStatusParameter;
                        Process process = Process.Start(psi);
                        if (process != null)
                        {
                            // This uses the longer asynchronous timeout even when called directly,
                            // so a synchronous caller can block for up to 60 seconds.
                            if (process.WaitForExit(m_iAsyncTimeoutSeconds * 1000) != false)
                            {
                                // Set up the WirelessRCFlags enumeration as the value of the variable e.
                                UInt64 e = (UInt64)process.ExitCode;
                                bool bWirelessSwitchExists = false;
                                bool bBluetoothExists = false;
                                // The radio fields are cleared before decoding so a radio reported
                                // absent is saved as off the next time wireless is disabled.
                                m_bBluetoothEnabled = false;
                                bool bWiFiExists = false;
                                m_bWireless802_11Enabled = false;
                                bool bWANExists = false;
                                m_bWanEnabled = false;
                                bool bUWBExists = false;
                                m_bUwbEnabled = false;

                                // Now set up the status variables from the e enumeration flag bits.
                                if (0 != (e & (UInt64)WirelessRCFlags.WirelessSwitchExists))
                                {
                                    bWirelessSwitchExists = true;
                                    if (0 != (e & (UInt64)WirelessRCFlags.WirelessSwitchEnabled))
                                    {
                                        bWirelessSwitchEnabled = true;
                                    }
                                    else
                                    {
                                        bWirelessSwitchEnabled = false;
                                    }
                                }
                                else
                                {
                                    // With no hardware switch present, the switch is reported as
                                    // on so it never blocks the radio check below.
                                    bWirelessSwitchExists = false;
                                    bWirelessSwitchEnabled = true;
                                }

                                if (0 != (e & (UInt64)WirelessRCFlags.BluetoothExists))
                                {
                                    bBluetoothExists = true;
                                    if (0 != (e & (UInt64)WirelessRCFlags.BluetoothEnabled))
                                    {
                                        m_bBluetoothEnabled = true;
                                    }
                                }
                                else
                                {
                                    bBluetoothExists = false;
                                }

                                if (0 != (e & (UInt64)WirelessRCFlags.WiFiExists))
                                {
                                    bWiFiExists = true;
                                    if (0 != (e & (UInt64)WirelessRCFlags.WiFiEnabled))
                                    {
                                        m_bWireless802_11Enabled = true;
                                    }
                                }
                                else
                                {
                                    bWiFiExists = false;
                                }

                                if (0 != (e & (UInt64)WirelessRCFlags.WANExists))
                                {
                                    bWANExists = true;
                                    if (0 != (e & (UInt64)WirelessRCFlags.WANEnabled))
                                    {
                                        m_bWanEnabled = true;
                                    }
                                }
                                else
                                {
                                    bWANExists = false;
                                }

                                if (0 != (e & (UInt64)WirelessRCFlags.UWBExists))
                                {
                                    bUWBExists = true;
                                    if (0 != (e & (UInt64)WirelessRCFlags.UWBEnabled))
                                    {
                                        m_bUwbEnabled = true;
                                    }
                                }
                                else
                                {
                                    bUWBExists = false;
                                }

                                // We have all the flags now. Determine whether any wireless radios are enabled, and whether the wifi switch is enabled.
                                if ((bWirelessSwitchExists == false) || bWirelessSwitchExists && (bWirelessSwitchEnabled == true))
                                {
                                    // Either the WirelessSwitch does not exist, or it exists, and the wireless swtich is turned on.
                                    bSuccess = true;
                                    if (bWiFiExists && m_bWireless802_11Enabled)
                                    {
                                        bWirelessEnabled = true;
                                    }
                                    if (bBluetoothExists && m_bBluetoothEnabled)
                                    {
                                        bWirelessEnabled = true;
                                    }
                                    if (bWANExists && m_bWanEnabled)
                                    {
                                        bWirelessEnabled = true;
                                    }
                                    if (bUWBExists && m_bUwbEnabled)
                                    {
                                        bWirelessEnabled = true;
                                    }
                                }
                                else if (bWirelessSwitchExists && (bWirelessSwitchEnabled == false))
                                {
                                    bSuccess = true;
                                    bWirelessEnabled = false;
                                    bWirelessSwitchEnabled = false;
                                }
                            }
                            else
                            {
                                // On a timeout the method returns false and leaves the radio
                                // fields cleared, so a later disable would save every radio as
                                // off.
                                CLog.writeError("process did not exit in time", TilesLogInfo.methodName(), 0, null, null);
                            }
                            if (process != null)
                            {
                                process.Close();
                                process.Dispose();
                            }
                        }
                        else
                        {
                            CLog.writeError("could not start process", TilesLogInfo.methodName(), 0, null, null);
                        }
                    }
                    else
                    {
                        CLog.writeError("psi is null", TilesLogInfo.methodName(), 0, null, null);
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }

            return bSuccess;
        }
    }
}
