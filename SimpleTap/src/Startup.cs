using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTap.UserControls;
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// The application: reads the command line, then makes the tile window and the watermark in
    /// the order the launch mode needs (a normal start shows the tiles and makes the watermark
    /// once they are up; a /WATERMARK start shows the watermark and loads the tiles hidden), and
    /// shows, hides and closes them for the rest of the program.
    /// </summary>
    public sealed class Startup : Application
    {
        private const int FadeOutTimeInMs = 300;
        private const string ToolbarGuideValue = "ShowToolbarGuide";

        /// <summary>
        /// The main full-screen window with the tiles.
        /// </summary>
        public static TileContainerWindow m_tcw;

        /// <summary>
        /// The floating watermark window that brings the tiles back.
        /// </summary>
        public static TouchWatermarkWindow m_twm;

        /// <summary>
        /// Set by the self-update check thread when the server has a newer installer.
        /// </summary>
        public static volatile bool m_bUpdateIsAvailable;

        private static bool s_bInitialUserInterfaceReady;

        /// <summary>
        /// True while the program stays running with its tiles hidden (a watermark start, or the
        /// watermark switched on); otherwise hiding the tiles ends the program.
        /// </summary>
        public static bool KeepAlive { get; set; }

        /// <summary>
        /// Set once closeTiles has begun the shutdown.
        /// </summary>
        internal static bool IsShuttingDown { get; private set; }

        /// <summary>
        /// The tile named by /DELETETILE= (company\tile or the path of its XML), deleted once the
        /// tiles are loaded (ActionToDoWhenLaunched.DeleteTile).
        /// </summary>
        internal static string TileToDelete { get; private set; }

        /// <summary>
        /// The tile XML named by /INSTALLADDON=, whose tiles are installed once the others are
        /// loaded.
        /// </summary>
        internal static string TileToInstall { get; private set; }

        public Startup()
        {
            // Styles the code looks up by key, reached from every window.
            Resources.MergedDictionaries.Add((ResourceDictionary)LoadComponent(new Uri("/SimpleTap;component/src/Resources/SharedStyles.xaml", UriKind.Relative)));
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            try
            {
                List<string> shortcuts = new List<string>();
                bool bCleanup = false;
                bool bSilent = false;
                ReadCommandLine(e.Args, shortcuts, ref bCleanup, ref bSilent);

                if (bCleanup)
                {
                    // The uninstaller's call: the per-user start-at-logon tasks go, nothing starts.
                    StartupTasks.RemovePerUserStartupTasks();
                    closeTiles();
                    return;
                }

                SimpleTapStatus.Orientation = SimpleTapStatus.CalcScreenOrientation();
                SimpleTapStatus.InTabletMode = (ScreenOrientation.Portrait == SimpleTapStatus.Orientation);
                SimpleTapStatus.MinResolution = Math.Min(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
                SimpleTapStatus.UserPatterns = Pattern.ReadUserPatterns();

                // Files handed over by the shell become tiles before the tiles are read, so the
                // start picks them up with the others.
                foreach (string shortcut in shortcuts)
                {
                    StoreShortcutTile(shortcut);
                }
                if (bSilent && shortcuts.Count > 0)
                {
                    closeTiles();
                    return;
                }

                KeepAlive = SimpleTapStatus.LaunchedInWatermarkMode || GetWatermarkStatus();
                LaunchSettings.InitTouchPad();

                if (SimpleTapStatus.LaunchedInWatermarkMode)
                {
                    // Tiles stay hidden until the watermark is used; the watermark's load
                    // animation makes the tile window (TouchWatermark.LoadAnimationCompleted).
                    TouchWatermarkWindow.EventWatermarkWindowVisible.Set();
                    CreateWatermarkWindow();
                }
                else
                {
                    AskForDataCollectionOptIn();
                    CreateTileContainerWindow();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        #region Windows

        /// <summary>
        /// Makes the tile window (once) and starts loading the tiles; a normal start shows it.
        /// </summary>
        public static void CreateTileContainerWindow()
        {
            try
            {
                if (m_tcw == null)
                {
                    m_tcw = new TileContainerWindow();
                    Current.MainWindow = m_tcw;
                    if (!m_tcw.SimpleTapDesktop.Init())
                    {
                        CLog.writeError("Desktop initialization failed", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Makes the watermark window (once), shown when the watermark is switched on. In a normal
        /// start this is the last step once the tiles are up.
        /// </summary>
        public static void CreateWatermarkWindow()
        {
            try
            {
                if (m_twm == null)
                {
                    m_twm = new TouchWatermarkWindow();
                    if (GetWatermarkStatus())
                    {
                        m_twm.Show();
                    }
                    bool bGesture = false;
                    LaunchSettings.IsTouchscreenGestureEnabled(ref bGesture);
                    EnableTouchscreenGesture(bGesture);
                }

                if (!SimpleTapStatus.LaunchedInWatermarkMode)
                {
                    InitialUserInterfaceReady();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Shows the tiles again (bInitialShow false: they grow back in) and wakes the threads
        /// that wait for the tiles to go.
        /// </summary>
        public static void showTiles(bool bInitialShow)
        {
            try
            {
                CreateTileContainerWindow();
                TouchWatermarkWindow.EventWatermarkWindowVisible.Reset();

                m_tcw.LayoutRoot.BeginAnimation(UIElement.OpacityProperty, null);
                m_tcw.LayoutRoot.Opacity = 1;
                m_tcw.Visibility = Visibility.Visible;
                m_tcw.Activate();

                if (!bInitialShow && SimpleTapStatus.ActiveWorkspace != null)
                {
                    SimpleTapStatus.ActiveWorkspace.AnimateTiles();
                }
                SimpleTapStatus.InitialTileAnimationCompleted = true;

                m_tcw.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(CheckForUpdate));
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Fades the tiles out and hides their window; the program ends then unless it is kept
        /// alive for the watermark.
        /// </summary>
        public static void hideTiles()
        {
            try
            {
                if (m_tcw != null && m_tcw.IsVisible)
                {
                    DoubleAnimation fadeOut = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(FadeOutTimeInMs)));
                    fadeOut.Completed += delegate { TilesHidden(); };
                    m_tcw.LayoutRoot.BeginAnimation(UIElement.OpacityProperty, fadeOut);
                }
                else
                {
                    TilesHidden();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private static void TilesHidden()
        {
            if (m_tcw != null)
            {
                m_tcw.Visibility = Visibility.Hidden;
            }
            TouchWatermarkWindow.EventWatermarkWindowVisible.Set();

            // An update hides the tiles for its download; CheckForUpdate ends the program after it.
            if (!KeepAlive && !SelfUpdate.UpdateInProgress)
            {
                closeTiles();
            }
        }

        /// <summary>
        /// Ends the program: the waiting threads are released and the application shuts down.
        /// </summary>
        public static void closeTiles()
        {
            if (!IsShuttingDown)
            {
                IsShuttingDown = true;
                try
                {
                    TouchWatermarkWindow.EventApplicationExit.Set();
                    EnableTouchscreenGesture(false);
                }
                catch (Exception ex)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                }
                Current.Shutdown();
            }
        }

        public static void showWatermark()
        {
            if (m_twm == null)
            {
                CreateWatermarkWindow();
            }
            m_twm.Show();
        }

        public static void hideWatermark()
        {
            if (m_twm != null)
            {
                m_twm.Hide();
            }
        }

        /// <summary>
        /// Callable from any thread.
        /// </summary>
        public static bool isWatermarkVisible()
        {
            TouchWatermarkWindow twm = m_twm;
            bool bVisible = false;
            if (twm != null)
            {
                bVisible = twm.Dispatcher.CheckAccess() ? twm.IsVisible : (bool)twm.Dispatcher.Invoke(new Func<bool>(() => twm.IsVisible));
            }
            return bVisible;
        }

        #endregion

        #region Settings

        /// <summary>
        /// Whether the watermark is switched on (the AllowWatermark setting).
        /// </summary>
        public static bool GetWatermarkStatus()
        {
            return SimpleTapPolicy.SimpleTapPolicySettings.AllowWaterMark.Setting;
        }

        public static void SetWatermarkStatus(bool bShowWatermark)
        {
            SimpleTapPolicy.SimpleTapPolicySettings.AllowWaterMark = new SimpleTapPolicy.PolicyValueAndLocation() { Setting = bShowWatermark };
            KeepAlive = SimpleTapStatus.LaunchedInWatermarkMode || bShowWatermark;
        }

        /// <summary>
        /// The two-finger tap on the watermark brings the tiles back while the gesture is on.
        /// </summary>
        public static void EnableTouchscreenGesture(bool bEnable)
        {
            if (m_twm != null)
            {
                m_twm.StylusSystemGesture -= TouchscreenGesture;
                if (bEnable)
                {
                    m_twm.StylusSystemGesture += TouchscreenGesture;
                }
            }
        }

        private static void TouchscreenGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (SystemGesture.TwoFingerTap == e.SystemGesture && (m_tcw == null || !m_tcw.IsVisible))
            {
                showTiles(false);
            }
        }

        /// <summary>
        /// Whether the toolbar guide may open (HKCU Software\Evritra\SimpleTap ShowToolbarGuide,
        /// on by default).
        /// </summary>
        public static bool GetToolbarGuidePreference()
        {
            bool bShow = true;
            RegistryFuncs.getRegistryBool(Registry.CurrentUser, ToolbarGuideValue, ref bShow, true);
            return bShow;
        }

        public static void SetToolbarGuidePreference(bool bShow)
        {
            RegistryFuncs.setRegistryBool(ToolbarGuideValue, bShow);
        }

        /// <summary>
        /// True for a file inside the folder the program is installed in (its add-on tiles).
        /// </summary>
        public static bool IsPathUnderSimpleTapDirectory(string path)
        {
            bool bUnder = false;
            try
            {
                string installDirectory = FileFuncs.GetAppInstallDirectory();
                if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(installDirectory))
                {
                    string folder = Path.GetFullPath(installDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    bUnder = Path.GetFullPath(path).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bUnder;
        }

        #endregion

        #region Start

        /// <summary>
        /// The switches of FileFuncs: /WATERMARK, /CALLER=, /SHORTCUT=file, /MULTISHORTCUT=file|file...,
        /// /S, /CLEANUP, /SETTINGS, /NEWTILEWIZARD, /OPENTILE=, /DELETETILE=company\tile or file and
        /// /INSTALLADDON=tile XML.
        /// </summary>
        private static void ReadCommandLine(string[] args, List<string> shortcuts, ref bool bCleanup, ref bool bSilent)
        {
            SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.Nothing;
            SimpleTapStatus.TileToOpen = string.Empty;
            SimpleTapStatus.HowLaunched = "manual";

            foreach (string arg in args ?? new string[0])
            {
                string value;
                if (IsSwitch(arg, FileFuncs.strWatermarkCommandLineParam, out value))
                {
                    SimpleTapStatus.LaunchedInWatermarkMode = true;
                }
                else if (IsSwitch(arg, FileFuncs.strCleanupCommandLineParam, out value))
                {
                    bCleanup = true;
                }
                else if (IsSwitch(arg, FileFuncs.strShortcutCommandLineParam, out value))
                {
                    shortcuts.Add(value);
                }
                else if (IsSwitch(arg, FileFuncs.strShortcutListCommandLineParam, out value))
                {
                    shortcuts.AddRange(value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                }
                else if (IsSwitch(arg, FileFuncs.strSilentCommandLineParam, out value))
                {
                    bSilent = true;
                }
                else if (IsSwitch(arg, FileFuncs.strSettingsCommandLineParam, out value))
                {
                    SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.OpenSettings;
                }
                else if (IsSwitch(arg, FileFuncs.strNewTileWizardCommandLineParam, out value))
                {
                    SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.OpenAddNewTileWizard;
                }
                else if (IsSwitch(arg, FileFuncs.strOpenTileCommandLineParam, out value))
                {
                    SimpleTapStatus.TileToOpen = value;
                }
                else if (IsSwitch(arg, FileFuncs.strDeleteTileCommandLineParam, out value))
                {
                    SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.DeleteTile;
                    TileToDelete = value;
                }
                else if (IsSwitch(arg, FileFuncs.strInstallAddonCommandLineParam, out value))
                {
                    TileToInstall = value;
                }
                else if (IsSwitch(arg, FileFuncs.strCallerLaunchingSimpleTap, out value))
                {
                    SimpleTapStatus.HowLaunched = value;
                    if (string.Equals(value, FileFuncs.strCallerControlPanelProgramsNewShortcut, StringComparison.OrdinalIgnoreCase))
                    {
                        SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.OpenAddNewTileWizard;
                    }
                    else if (string.Equals(value, FileFuncs.strCallerControlPanelProgramsSettings, StringComparison.OrdinalIgnoreCase))
                    {
                        SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.OpenSettings;
                    }
                }
                else
                {
                    CLog.writeWarning("Unknown switch: " + arg, TilesLogInfo.methodName());
                }
            }

            SimpleTapStatus.SimpleTapLaunchMode = SimpleTapStatus.LaunchedInWatermarkMode ? "watermark" : "tiles";
        }

        /// <summary>
        /// A switch in any letter case; one ending in '=' must be followed by its value.
        /// </summary>
        private static bool IsSwitch(string arg, string name, out string value)
        {
            value = string.Empty;
            bool bMatch = false;
            if (name.EndsWith("=", StringComparison.Ordinal))
            {
                if (arg.StartsWith(name, StringComparison.OrdinalIgnoreCase) && arg.Length > name.Length)
                {
                    value = arg.Substring(name.Length).Trim('"');
                    bMatch = true;
                }
            }
            else
            {
                bMatch = string.Equals(arg, name, StringComparison.OrdinalIgnoreCase);
            }
            return bMatch;
        }

        /// <summary>
        /// Writes a launcher tile for the file into the user's tile XML, on the workspace the user
        /// was last on.
        /// </summary>
        private static void StoreShortcutTile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    TileInfo tileInfo = TileContainerWindow.BuildTileInfoForFile(path, RegistryFuncs.UsersLastWorkspace);
                    if (tileInfo == null || !SimpleTapXmlPackage.StoreXmlInfo(tileInfo))
                    {
                        CLog.writeError("Tile not stored for " + path, TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("Not a file: " + path, TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// On the first run, where policy does not decide it, the user chooses whether usage data
        /// is sent.
        /// </summary>
        private static void AskForDataCollectionOptIn()
        {
            SimpleTapPolicy policy = SimpleTapPolicy.SimpleTapPolicySettings;
            if (!SimpleTapStatus.HasRunOnce && policy.EnableCustomerFeedback.Setting && !policy.EnableCustomerFeedback.Location)
            {
                DataCollectionOptInDialog optIn = new DataCollectionOptInDialog();
                optIn.ShowDialog();
                policy.CustomerFeedbackOptIn = optIn.UserWantsToParticipate;
                if (RegistryFuncs.CollectDataMetrics)
                {
                    DataCollection.LogSimpleUserOptIn();
                }
            }
        }

        /// <summary>
        /// Once the tiles of a normal start are up: the launch is logged, the start dialog is shown
        /// when the user wants it, and the self-update check runs.
        /// </summary>
        private static void InitialUserInterfaceReady()
        {
            if (!s_bInitialUserInterfaceReady)
            {
                s_bInitialUserInterfaceReady = true;
                SimpleTapStatus.InitialTileAnimationCompleted = true;
                if (RegistryFuncs.CollectDataMetrics)
                {
                    DataCollection.LogSimpleTapLaunch(SimpleTapStatus.HowLaunched);
                }

                Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    bool bShowLaunchDialog = true;
                    LaunchSettings.IsShowWhenTilesStarts(ref bShowLaunchDialog);
                    if (bShowLaunchDialog)
                    {
                        TouchWatermark.openSettings(LaunchDlgReason.TilesFirstRun);
                    }
                    CheckForUpdate();
                }));
            }
        }

        /// <summary>
        /// The self-update check: the prompt's settings link opens the settings dialog, and tiles
        /// an update hid end the program as hiding them does.
        /// </summary>
        private static void CheckForUpdate()
        {
            if (UpdateResult.gotoSettings == SelfUpdate.automaticCheckForUpdate(m_tcw))
            {
                TouchWatermark.openSettings(LaunchDlgReason.TilesHelpMenu);
            }
            if (m_tcw != null && !m_tcw.IsVisible)
            {
                TilesHidden();
            }
        }

        #endregion
    }
}
