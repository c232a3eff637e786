/*
 * Backs a tile's view with alert data and launchers for two external tools, LSC and SBA.
 * IsLSCInstalled and IsSBAInstalled resolve each tool's executable path from the registry into
 * static fields and set per-instance flags, so they must run before GetAlerts, which reads only
 * the sources marked installed. GetAlerts fills AlertsDescription from an alert file and SBAApps
 * from ApplicationState instances, and builds up the static critical and non-critical counts that
 * InitialiseTileImage and InitialiseImage turn into a background brush. GetAlerts starts a
 * DispatcherTimer once, and each tick reruns it and repaints a shared grid background. Nearly
 * every method catches and logs its exceptions instead of rethrowing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Evritra.SimpleTap.AddOns;
using Evritra.SimpleTapAddOns.LSCNS.Commands;
using Evritra.SimpleTapAddOns.LSCNS.Model;
using Evritra.TELREVEX.Core.Logging;
using ROOT.INTEL_SBA.SBA;

namespace Evritra.SimpleTapAddOns.LSCNS
{
    public class LSCViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// Most of these are keys for DralaFen_Impl.RetrieveCultureInfo. StrSBApps, StrTileheader,
        /// StrSBAHeader, StrSBAToolTip and StrPowered are also the names their property setters
        /// raise, and each value matches its property name, so renaming one changes both the lookup
        /// and the change notification.
        /// </summary>
        private const string StrXmlStatusPath = "xmlStatusPath";
        private const string StrLaunchSBA = "LaunchSBA";
        private const string StrTileheader = "TileHeader";
        private const string StrSBAHeader = "SBAHeader";
        private const string StrSBAToolTip = "LaunchSBAToolTip";
        private const string StrPowered = "Powered";
        private const string StrNoAlerts = "NoAlerts";
        private const string StrTimeSpan = "TimeSpan";
        /// <summary>
        /// Both lists are split on commas in AddSBAApps and paired by position, so the n-th id goes
        /// with the n-th name.
        /// </summary>
        private const string StrAppIds = "APPIds";
        private const string StrSBApps = "SBAApps";
        private const string StrBackUp = "BackUp";
        private const string StrLSCLaunchPath = "LSCLaunchPath";
        private const string StrLSCKey = "LSCKey";
        private const string StrLSCEXE = "LSCEXE";
        private const string StrSBAKey = "SBAKey";
        private const string StrSBALaunchPath = "SBALaunchPath";
        private const string StrLaunchSBAEXE = "SBAEXE";
  
        /// <summary>
        /// File names below are appended to this pack URI base to form the absolute URIs that the
        /// two image methods load.
        /// </summary>
        private const string ImagePath = "pack://application:,,,/DralaFen;component/Images/";
        private const string LscTileAlertCrossPng = "LSC_tile_alert_cross.png";
        private const string LscTileCrossPng = "LSC_tile_cross.png";
        private const string LscTileAlertPng = "LSC_tile_alert.png";
        private const string LscTileIconPng = "LSC_tile_icon.png";
        
        /// <summary>
        /// LaunchSBATool swaps these display names for the argument names that follow them; any
        /// other value is passed through unchanged.
        /// </summary>
        private const string SoftwareMonitor = "Software Monitor";
        private const string SwMonitor = "SWMonitor";
        private const string AfterHours = "After-Hours Maintenance";
        private const string PCHealth = "PCHealth";
        private const string UnableToLaunchSBA = "Unable to Launch SBA tool";
        private const string StrLaunchSBATool = "LaunchSBATool";
       

        //Alert Severity values
        private const string None = "None";
        /// <summary>
        /// Compared with == against each alert's Category, so the match is exact and
        /// case-sensitive; any other category is skipped and gets no row.
        /// </summary>
        private const string NonCritical = "NonCritical";
        private const string Critical = "Critical";
        private const string Ignored = "Ignored";
        
        private const string UnableToLaunchLSC = "Unable to Launch LSC tool";
        private const string StrLaunchLSC = "LaunchLSCTool";
        private const string AlertPath = "AlertPath";

        //Application severity levels
        private const int AppSeverityLevelZero = 0;
        /// <summary>
        /// AddSBAApps maps levels 0 to 3 onto the four status images; an application at any other
        /// level is left out.
        /// </summary>
        private const int AppSeverityLevelOne = 1;
        private const int AppSeverityLevelTwo = 2;
        private const int AppSeverityLevelThree = 3;

    
        private const double ZeroMessageHeaderHeight = 0;
        private const double MessageHeaderHeightThirty = 30;
        /// <summary>
        /// GetAlerts subtracts this from the 380 default width when there are alerts but no SBA
        /// list, giving 330.
        /// </summary>
        private const double DeductedHeight = 50;
        private const int ZeroCount = 0;

        #endregion Constants

        #region Declarations

        /// <summary>
        /// Created once by GetAlerts and set back to null by RemoveTimer, so a later GetAlerts
        /// builds a fresh timer.
        /// </summary>
        public DispatcherTimer timer;
        /// <summary>
        /// Initialised by a culture lookup while the instance is being constructed, before the
        /// constructor body runs.
        /// </summary>
        private string m_BackUpDescription = DralaFen_Impl.RetrieveCultureInfo(StrBackUp);
        private string m_MessageHeader;
        private double m_DoubleControlWidth = 380;
        private double m_ControlWidth;
        private Visibility m_SBAHeaderVisibility = Visibility.Collapsed;
        private double m_TopGridHeight;
        /// <summary>
        /// Static, so every instance reads and writes the same counts. ClearMessage zeroes them,
        /// AddAlertsDescription assigns them and AddSBAApps then adds to them, which makes the call
        /// order in GetAlerts matter.
        /// </summary>
        public static int CriticalAlertsCount = ZeroCount;
        public static int NonCriticalAlertsCount = ZeroCount;
        private string m_Powered;
        private double m_MessageHeaderHeight;
        private string m_SBAHeader;
        private DralaFen_Impl m_Tile = null;
        private ObservableCollection<SBATypeAlert> m_SBAApps;
        private ObservableCollection<Category> m_AlertsDescription;
        /// <summary>
        /// Assigned only in AddAlertsDescription, so it keeps its last value when LSC is not
        /// installed or when that method throws before the assignment; GetAlerts uses it to choose
        /// the width.
        /// </summary>
        private IEnumerable<Alerts> alerts;
        RegistryInfo m_RegistryInfo = new RegistryInfo();
        Alerts m_objAlerts = new Alerts();
        private readonly Dispatcher m_dispatcher;
        /// <summary>
        /// Static paths, null until the install checks run; File.Exists returns false for null, so
        /// LaunchTool then starts nothing and returns false.
        /// </summary>
        public static string LSCLaunchPath;
        public static string SBALaunchPath;
        public static string AlertFilePath;
        private string m_TileHeader;
        /// <summary>
        /// The trailing space separates the switch from the application name, for example
        /// "-startapplication SWMonitor".
        /// </summary>
        string m_StartApplication = "-startapplication ";
        private RelayCommand m_LaunchLSC;
        private RelayCommand m_LaunchSBA;
        private string m_SBA;
        /// <summary>
        /// Set only to true, by IsLSCInstalled and IsSBAInstalled; a later check that finds nothing
        /// still returns the earlier true.
        /// </summary>
        private bool m_IsLSCInstalled = false;
        private bool m_IsSBAInstalled = false;
        private string m_LaunchSBAToolTip;
        /// <summary>
        /// Besides being shown, these paths are stored as SBATypeAlert.Id, and AddSBAApps counts
        /// severities by comparing Ids with them, so they double as severity markers.
        /// </summary>
        string m_LSCgoodImage = "/DralaFen;component/Images/LSC_good.png";
        string m_LSCCriticalImage = "/DralaFen;component/Images/LSC_critical.png";
        string m_LSCWarnImage = "/DralaFen;component/Images/LSC_alert.png";
        string m_LSCNotConfiguredImage = "/DralaFen;component/Images/LSC_not_configured.png";
        #endregion Declarations

        #region Public Members

        /// <summary>
        /// Keeps the tile for MiniMiseSimpleTap and captures the application dispatcher when one
        /// exists, otherwise the current thread's; Timer_Tick posts its background update to this
        /// dispatcher.
        /// </summary>
        public LSCViewModel(DralaFen_Impl lscTile)
        {
            m_Tile = lscTile;
            MessageHeaderHeight = ZeroMessageHeaderHeight;
            if (Application.Current != null)
                 m_dispatcher = Application.Current.Dispatcher;
            else
                m_dispatcher = Dispatcher.CurrentDispatcher;

        }

        /// <summary>
        /// A NaN height lets WPF size the top grid automatically, while the message header is
        /// collapsed to zero height.
        /// </summary>
        public void SetVisibility()
        {
            try
            {
                TopGridHeight = Double.NaN;
                MessageHeaderHeight = ZeroMessageHeaderHeight;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// SBA is assigned first without ToString; if a later lookup returns null, its ToString
        /// throws, and the remaining assignments and SetVisibility are skipped after logging.
        /// </summary>
        public void SetContent()
        {
            try
            {
                SBA = DralaFen_Impl.RetrieveCultureInfo(StrLaunchSBA);
                TileHeader = DralaFen_Impl.RetrieveCultureInfo(StrTileheader).ToString();
                SBAHeader = DralaFen_Impl.RetrieveCultureInfo(StrSBAHeader).ToString();
                LaunchSBAToolTip = DralaFen_Impl.RetrieveCultureInfo(StrSBAToolTip).ToString();
                Powered = DralaFen_Impl.RetrieveCultureInfo(StrPowered).ToString();
                SetVisibility();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// Maps the display name to an argument and prefixes the switch, so "After-Hours
        /// Maintenance" is started with "-startapplication PCHealth". A null argument leaves only
        /// "-startapplication ". The outer finally puts the arrow cursor back even when logging
        /// throws.
        /// </summary>
        public void LaunchSBATool(string commandLineargs)
        {
            try
            {
                try
                {
                    Mouse.SetCursor(Cursors.Wait);

                    ClearMessage();

                    if (commandLineargs == SoftwareMonitor)
                    {
                        commandLineargs = SwMonitor;
                    }
                    else if (commandLineargs == AfterHours)
                    {
                        commandLineargs = PCHealth;
                    }

                    if (LaunchTool(SBALaunchPath, m_StartApplication + commandLineargs) == false)
                    {
                        CLog.writeException(UnableToLaunchSBA, StrLaunchSBATool);

                        // Minimizes whether or not the launch succeeded; on success LaunchTool
                        // has already done so.
                        MiniMiseSimpleTap();
                    }
                }
                catch (Exception ex)
                {
                    CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
                }
            }
            finally
            {
                Mouse.SetCursor(Cursors.Arrow);
            }
        }

        /// <summary>
        /// Zeroing the static counts makes both image methods fall back to the plain icon until
        /// GetAlerts counts again.
        /// </summary>
        private void ClearMessage()
        {
            try
            {
                MessageHeader = "";
                MessageHeaderHeight = ZeroMessageHeaderHeight;
                CriticalAlertsCount = ZeroCount;
                NonCriticalAlertsCount = ZeroCount;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// Passes the argument through unchanged; on failure it only logs and does not minimize,
        /// unlike LaunchSBATool.
        /// </summary>
        public void LaunchLSCTool(string commandLineargs)
        {
            try
            {
                try
                {
                    ClearMessage();

                    Mouse.SetCursor(Cursors.Wait);

                    if (LaunchTool(LSCLaunchPath, commandLineargs) == false)
                    {
                        CLog.writeException(UnableToLaunchLSC, StrLaunchLSC);
                    }
                }
                catch (Exception ex)
                {
                    CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
                }
            }
            finally
            {
                Mouse.SetCursor(Cursors.Arrow);
            }

        }

        /// <summary>
        /// Raises the tile's closing event with CloseMainWindow set; when no tile was supplied,
        /// nothing happens.
        /// </summary>
        public void MiniMiseSimpleTap()
        {
            try
            {
                ClosingUIEventArgs e = new ClosingUIEventArgs();
                e.CloseMainWindow = true;
                if (m_Tile != null)
                {
                    m_Tile.OnClosingUI(e);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// Returns false without starting anything unless LaunchPath names an existing file. An
        /// empty argument string leaves Arguments unset. When Start reports a new process, the host
        /// is minimized and the Process object is closed and disposed, which frees its handle
        /// without ending the started program. An exception is logged and the current result is
        /// returned.
        /// </summary>
        public bool LaunchTool(string LaunchPath, string commandlineargs)
        {
            var isLaunch = false;
            try
            {
                if (File.Exists(LaunchPath))
                {
                    Process LaunchProcess = new Process();
                    LaunchProcess.StartInfo.UseShellExecute = true;
                    LaunchProcess.StartInfo.FileName = LaunchPath;

                    if (commandlineargs != string.Empty)
                    {
                        LaunchProcess.StartInfo.Arguments = commandlineargs;
                    }
                    isLaunch = LaunchProcess.Start();

                    if (isLaunch)
                    {
                        MiniMiseSimpleTap();
                        LaunchProcess.Close();
                        LaunchProcess.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return isLaunch;
        }

        private void SetParameters()
        {
            try
            {
                TopGridHeight = ZeroMessageHeaderHeight;
                MessageHeaderHeight = ZeroMessageHeaderHeight;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// Chooses a tile background from the static counts: both above zero gives the alert-cross
        /// image, only critical gives the cross, only non-critical gives the alert image, and
        /// neither gives the plain icon. With 1 critical and 0 non-critical, the cross is used. If
        /// loading throws, an empty brush is still returned.
        /// </summary>
        public ImageBrush InitialiseTileImage()
        {
            var backGround = new BitmapImage();
            ImageBrush img = null;
            img = new ImageBrush();
            try
            {
                backGround.BeginInit();
                if (CriticalAlertsCount > ZeroCount && NonCriticalAlertsCount > ZeroCount)
                {
                    backGround.UriSource = new Uri(ImagePath + LscTileAlertCrossPng);
                    backGround.EndInit();
                    //Update Image Path
                    img.ImageSource = backGround;
                }
                else if (CriticalAlertsCount > ZeroCount)
                {
                    backGround.UriSource = new Uri(ImagePath + LscTileCrossPng);
                    backGround.EndInit();
                    //Update Image Path
                    img.ImageSource = backGround;
                }
                else if (NonCriticalAlertsCount > ZeroCount)
                {
                    backGround.UriSource = new Uri(ImagePath + LscTileAlertPng);
                    backGround.EndInit();
                    //Update Image Path
                    img.ImageSource = backGround;
                }
                else
                {
                    backGround.UriSource = new Uri(ImagePath + LscTileIconPng);
                    backGround.EndInit();
                    //Update Image Path
                    img.ImageSource = backGround;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return img;

        }

        /// <summary>
        /// Same as InitialiseTileImage but without the combined image: any critical count selects
        /// the cross, even when non-critical alerts also exist.
        /// </summary>
        public ImageBrush InitialiseImage()
        {
            var backGround = new BitmapImage();

            ImageBrush img = null;
            img = new ImageBrush();
            try
            {

                backGround.BeginInit();
                if (CriticalAlertsCount > ZeroCount)
                {
                    backGround.UriSource = new Uri(ImagePath + LscTileCrossPng);
                    backGround.EndInit();
                    //Update Image Path
                    img.ImageSource = backGround;
                }
                else if (NonCriticalAlertsCount > ZeroCount)
                {
                    backGround.UriSource = new Uri(ImagePath + LscTileAlertPng);
                    backGround.EndInit();
                    //Update Image Path
                    img.ImageSource = backGround;
                }
                else
                {
                    backGround.UriSource = new Uri(ImagePath + LscTileIconPng);
                    backGround.EndInit();
                    //Update Image Path
                    img.ImageSource = backGround;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return img;

        }

        /// <summary>
        /// Looks up the alert file through the registry, using the key stored under xmlStatusPath
        /// in TileInfoCollection, then builds one row per distinct Id, Category and Title. Rows
        /// follow the grouped order, and each row's image comes from its category. The counts use
        /// the ungrouped alerts, so two identical Critical alerts give one row but a
        /// CriticalAlertsCount of 2.
        /// </summary>
        private void AddAlertsDescription()
        {
            try
            {
                // The collection is replaced, not cleared, so the setter notifies bindings even
                // when no rows are added afterwards.
                AlertsDescription = new ObservableCollection<Category>();
                AlertFilePath = GetAlertFilePath(DralaFen_Impl.TileInfoCollection[StrXmlStatusPath]);
                alerts = m_objAlerts.GetAlerts(AlertFilePath);
                 
                if (alerts != null)
                {
                    var grpIdAndCategories = alerts.GroupBy(p => new { p.Id, p.Category, p.Title }); 
                    foreach (var val in grpIdAndCategories)
                    {
                        string strImage = string.Empty;
                        // IF category of alert = None, then image = LSC_good.png to be displayed in LSCTile.
                        if (val.Key.Category == None)
                        {
                            strImage = m_LSCgoodImage;
                        }
                        // IF category of alert = NonCritical, then image = LSC_alert.png to be displayed in LSCTile.
                        else if (val.Key.Category == NonCritical)
                        {
                            strImage = m_LSCWarnImage;
                        }
                        // IF category of alert = Critical, then image = LSC_critical.png to be displayed in LSCTile.
                        else if (val.Key.Category == Critical)
                        {
                            strImage = m_LSCCriticalImage;
                        }
                        // IF category of alert = Ignored, then image = LSC_not_configured.png to be displayed in LSCTile.
                        else if (val.Key.Category == Ignored)
                        {
                            strImage = m_LSCNotConfiguredImage;
                        }
                        else
                        {
                            continue;
                        }
                        AlertsDescription.Add(new Category() { Image = strImage, Description = val.Key.Title.ToString(), Module = val.Key.Id });
                    }  
                    // Assigned, not added, so these counts replace whatever was there; AddSBAApps
                    // adds its own counts afterwards.
                    CriticalAlertsCount = alerts.Where(p => p.Category == Critical).Count();
                    NonCriticalAlertsCount = alerts.Where(p => p.Category == NonCritical).Count();                   
                    grpIdAndCategories = null;
                }

            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// Order matters: ClearMessage zeroes the counts, AddAlertsDescription sets them and
        /// AddSBAApps adds to them, so the image methods see the combined totals. Then the width is
        /// chosen, the console may be auto-launched and the refresh timer is started.
        /// </summary>
        public void GetAlerts()
        {
            try
            {
                ClearMessage();
                if (m_IsLSCInstalled)
                {
                    AddAlertsDescription();
                }
                if (m_IsSBAInstalled)
                {
                    AddSBAApps();
                }
                // Only the case with alerts but no SBA collection narrows the control, to 380 - 50
                // = 330; every other case uses 380. SBAApps is non-null once AddSBAApps has run,
                // even when it found no matching applications.
                if (alerts != null && SBAApps != null)
                {
                    ControlWidth = m_DoubleControlWidth;
                }
                else if (alerts != null && SBAApps == null)
                {
                    ControlWidth = m_DoubleControlWidth - DeductedHeight;
                }
                else if (alerts == null && SBAApps != null)
                {
                    ControlWidth = m_DoubleControlWidth;
                }
                else
                {
                    ControlWidth = m_DoubleControlWidth;
                }

                //if LSC Tile is Maximized and there are no Alerts to Display, Launch the LSC Console
                if (DralaFen_Impl.IsTileOpened && m_IsLSCInstalled && alerts == null && SBAApps == null && m_IsSBAInstalled == false)
                {
                    // With an empty argument string, the console is started with no Arguments, and
                    // a successful start also minimizes the host.
                    LaunchTool(LSCLaunchPath, string.Empty);
                }
                // Enable periodic check for fresh alerts 
                if (m_IsLSCInstalled || m_IsSBAInstalled)
                {
                    // The null check keeps repeated calls, including those made from Timer_Tick
                    // itself, from adding a second timer or a second Tick handler.
                    if (timer == null)
                    {
                        timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromSeconds(Convert.ToDouble(DralaFen_Impl.RetrieveCultureInfo(StrTimeSpan)));
                        timer.Tick += Timer_Tick;
                        timer.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// Keeps only ApplicationState instances whose upper-cased id appears in the configured id
        /// list, maps each severity level to an image, and names the row from the name list. With
        /// one app at level 3 and another at level 2, both are listed, and the critical and
        /// non-critical counts each go up by one. The header is shown only when at least one row
        /// remains.
        /// </summary>
        private void AddSBAApps()
        {
            try
            {
                SBAApps = new ObservableCollection<SBATypeAlert>();
                var AppIds = DralaFen_Impl.RetrieveCultureInfo(StrAppIds).Split(new char[] { ',' });
                var AppNames = DralaFen_Impl.RetrieveCultureInfo(StrSBApps).Split(new char[] { ',' });
                var AppStates = ApplicationState.GetInstances();
                string strDescription = string.Empty;
                foreach (var appState in AppStates)
                {
                    if (AppIds.Contains(appState.ApplicationId.ToUpper()))
                    {
                        string strImage = string.Empty;
                        if (appState.ApplicationSeverityLevel == AppSeverityLevelZero)
                        {
                            strImage = m_LSCNotConfiguredImage;
                        }
                        else if (appState.ApplicationSeverityLevel == AppSeverityLevelOne)
                        {
                            strImage = m_LSCgoodImage;
                        }
                        else if (appState.ApplicationSeverityLevel == AppSeverityLevelTwo)
                        {
                            strImage = m_LSCWarnImage;
                        }
                        else if (appState.ApplicationSeverityLevel == AppSeverityLevelThree)
                        {
                            strImage = m_LSCCriticalImage;
                        }
                        else
                        {
                            continue;
                        }
                        // AppIds and AppNames are paired by position, and ids are compared
                        // upper-cased, so the configured ids must be upper-case.
                        strDescription = AppNames[Array.IndexOf(AppIds, appState.ApplicationId.ToUpper())];
                        SBAApps.Add(new SBATypeAlert() { Id = strImage, Description = strDescription });
                    }
                }

                // Rebuilt through the setter, sorted by Description in descending order, so "B" is
                // listed before "A".
                SBAApps = new ObservableCollection<SBATypeAlert>(
                    from param in SBAApps
                    orderby param.Description descending
                    select param);
                if (SBAApps.Count > ZeroCount)
                {
                    SBAHeaderVisibility = Visibility.Visible;
                }
                else
                {
                    SBAHeaderVisibility = Visibility.Collapsed;
                }
                // Added to, not assigned, so the LSC counts set just before in
                // AddAlertsDescription are kept; the severity is read back from the image path
                // stored in Id.
                CriticalAlertsCount = CriticalAlertsCount + SBAApps.Where(p => p.Id == m_LSCCriticalImage).Count();
                NonCriticalAlertsCount = NonCriticalAlertsCount + SBAApps.Where(p => p.Id == m_LSCWarnImage).Count();
                AppStates = null;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

     

        /// <summary>
        /// A DispatcherTimer raises Tick on its dispatcher's thread, so GetAlerts runs there; the
        /// brush is built inside the queued delegate, after the counts have been refreshed, and is
        /// applied to the shared grid at Send priority.
        /// </summary>
        public void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                GetAlerts();

            
              m_dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(() => DralaFen_Impl.objGrid.Background = InitialiseTileImage()));
             
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }
        #endregion Public Members

        #region Public Properties

        /// <summary>
        /// This and the other setters store the value and raise PropertyChanged every time, even
        /// when the value is unchanged.
        /// </summary>
        public double ControlWidth
        {
            get
            {
                return m_ControlWidth;
            }
            set
            {
                m_ControlWidth = value;
                OnPropertyChanged("ControlWidth");
            }
        }

        /// <summary>
        /// Set from the culture lookup during construction; no code here assigns it later.
        /// </summary>
        public string BackUpDescription
        {
            get
            {
                return m_BackUpDescription;
            }
            set
            {
                m_BackUpDescription = value;
                OnPropertyChanged("BackUpDescription");
            }
        }

        public Visibility SBAHeaderVisibility
        {
            get
            {
                return m_SBAHeaderVisibility;
            }
            set
            {
                m_SBAHeaderVisibility = value;
                OnPropertyChanged("SBAHeaderVisibility");
            }
        }

        /// <summary>
        /// Notifies through StrSBApps, whose value equals this property's name; a different key
        /// value would leave bindings to SBAApps without updates.
        /// </summary>
        public ObservableCollection<SBATypeAlert> SBAApps
        {
            get
            {
                return m_SBAApps;
            }
            set
            {
                m_SBAApps = value;
                OnPropertyChanged(StrSBApps);
            }
        }

        public ObservableCollection<Category> AlertsDescription
        {
            get
            {
                return m_AlertsDescription;
            }
            set
            {
                m_AlertsDescription = value;
                OnPropertyChanged("AlertsDescription");
            }
        }

        public string MessageHeader
        {
            get
            {
                return m_MessageHeader;
            }
            set
            {
                m_MessageHeader = value;
                OnPropertyChanged("MessageHeader");
            }
        }

        public double TopGridHeight
        {
            get
            {
                return m_TopGridHeight;
            }
            set
            {
                m_TopGridHeight = value;
                OnPropertyChanged("TopGridHeight");
            }
        }

        public double MessageHeaderHeight
        {
            get
            {
                return m_MessageHeaderHeight;
            }
            set
            {
                m_MessageHeaderHeight = value;
                OnPropertyChanged("MessageHeaderHeight");
            }
        }

        public string SBA
        {
            get
            {
                return m_SBA;
            }
            set
            {
                m_SBA = value;
                OnPropertyChanged("SBA");
            }
        }

        /// <summary>
        /// Created once and reused. The command parameter is cast to string, and a null parameter
        /// reaches LaunchSBATool as null.
        /// </summary>
        public RelayCommand LaunchSBA
        {
            get
            {
                if (m_LaunchSBA == null)
                    m_LaunchSBA = new RelayCommand((param) => LaunchSBATool((string)param));
                return m_LaunchSBA;
            }
        }

        /// <summary>
        /// Created once and reused; the command parameter is cast to string and passed to
        /// LaunchLSCTool as the tool's arguments.
        /// </summary>
        public RelayCommand LaunchLSC
        {
            get
            {
                if (m_LaunchLSC == null)
                    m_LaunchLSC = new RelayCommand((param) => LaunchLSCTool((string)param));
                return m_LaunchLSC;
            }
        }


        public string TileHeader
        {
            get
            {
                return m_TileHeader;
            }
            set
            {
                m_TileHeader = value;
                OnPropertyChanged(StrTileheader);
            }
        }

        public string SBAHeader
        {
            get
            {
                return m_SBAHeader;
            }
            set
            {
                m_SBAHeader = value;
                OnPropertyChanged(StrSBAHeader);
            }
        }

        public string LaunchSBAToolTip
        {
            get
            {
                return m_LaunchSBAToolTip;
            }
            set
            {
                m_LaunchSBAToolTip = value;
                OnPropertyChanged(StrSBAToolTip);
            }
        }

        public string Powered
        {
            get
            {
                return m_Powered;
            }
            set
            {
                m_Powered = value;
                OnPropertyChanged(StrPowered);
            }
        }

        /// <summary>
        /// Reads the install folder from the registry through two culture keys and appends the
        /// executable name by plain concatenation, with no separator added. The static path is
        /// stored even when the file is missing, but the flag is set only when the file exists.
        /// </summary>
        public bool IsLSCInstalled()
        {
            try
            {
                string LaunchPath = m_RegistryInfo.GetLaunchPath(DralaFen_Impl.RetrieveCultureInfo(StrLSCLaunchPath), DralaFen_Impl.RetrieveCultureInfo(StrLSCKey));
                if (!string.IsNullOrEmpty(LaunchPath))
                {
                    LSCLaunchPath = LaunchPath + DralaFen_Impl.RetrieveCultureInfo(StrLSCEXE);
                    if (LSCLaunchPath != null && File.Exists(LSCLaunchPath))
                    {
                        m_IsLSCInstalled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return m_IsLSCInstalled;
        }

        /// <summary>
        /// Works like IsLSCInstalled for SBA, storing SBALaunchPath and setting m_IsSBAInstalled
        /// only when the combined path names an existing file.
        /// </summary>
        public bool IsSBAInstalled()
        {
            try
            {
                string LaunchPath = m_RegistryInfo.GetLaunchPath(DralaFen_Impl.RetrieveCultureInfo(StrSBALaunchPath), DralaFen_Impl.RetrieveCultureInfo(StrSBAKey));
                if (!string.IsNullOrEmpty(LaunchPath))
                {
                    SBALaunchPath = LaunchPath + DralaFen_Impl.RetrieveCultureInfo(StrLaunchSBAEXE);
                    if (SBALaunchPath != null && File.Exists(SBALaunchPath))
                    {

                        m_IsSBAInstalled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return m_IsSBAInstalled;
        }

        /// <summary>
        /// Passes the AlertPath culture value and the caller's key to GetLaunchPath; if that
        /// throws, the exception is logged and an empty string is returned.
        /// </summary>
        public string GetAlertFilePath(string Key)
        {
            string FilePath = string.Empty;
            try
            {
                FilePath = m_RegistryInfo.GetLaunchPath(DralaFen_Impl.RetrieveCultureInfo(AlertPath), Key);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return FilePath;
        }

        /// <summary>
        /// Stops the timer and drops it, so no further ticks refresh alerts until GetAlerts creates
        /// a new timer.
        /// </summary>
        public void RemoveTimer()
        {
            try
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                timer = null;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }
        #endregion Public Properties
    }
}
