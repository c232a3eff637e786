/*
 * A static toolbox shared by the SimpleTap programs. It holds the file names, command-line
 * switches, caller tags and XML tag names they agree on. It builds the folders where SimpleTap
 * keeps its binaries, add-ons and per-user, all-users and legacy XML files. It also probes the
 * machine (network, tablet, desktop or laptop), removes tiles, turns a file's icon into a bitmap,
 * and cleans strings for use as paths or file names. The class keeps no state that changes between
 * calls, so its methods can be called in any order. Most methods catch every exception, log it
 * through CLog without flushing, and return a fallback such as an empty string, null or false
 * instead of throwing.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Evritra.TELREVEX.Core.Logging;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Globalization;
using System.Drawing;
using System.Resources;
using System.Linq;
using GarbeDor;

namespace Evritra.SimpleTapResources
{
    public static class FileFuncs
    {
        /// <summary>
        /// The same MachineInfo key is read through the native registry path first and then through
        /// the Wow6432Node path. Registry key names are case-insensitive, so the different casing
        /// here does not matter.
        /// </summary>
        private const string REGISTRY_MACHINETYPE_ROOT32 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Evritra\MachineInfo";
        private const string REGISTRY_MACHINETYPE_ROOT64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432node\evritra\machineinfo";
        private const string REGISTRY_MACHINETYPE_KEY = "Type";
        /// <summary>
        /// Index passed to GetSystemMetrics by isTabletSystem.
        /// </summary>
        private const int SM_TABLETPC = 86;

        /// <summary>
        /// Holds the installer and the four libraries, but not SimpleTap.exe. The elements are
        /// compile-time constants, so it does not matter that they are declared below this field.
        /// </summary>
        public static readonly string[] SimpleTapFilenames = new string[] { 
                                                strAddOnInstallerExe,
                                                SimpleTapResourcesLibrary,
                                                AddonInfoLibrary,
                                                AddOnsLibrary,
                                                SimpleTapPackageLibrary };

        public const string strSimpleTapExe = "SimpleTap.exe";
        public const string strAddOnInstallerExe = "SimpleTapAddOnInstaller.exe";
        public const string SimpleTapResourcesLibrary = "SimpleTapResources.dll";
        public const string AddonInfoLibrary = "AddonInfo.dll";
        public const string AddOnsLibrary = "AddOns.dll";
        public const string SimpleTapPackageLibrary = "SimpleTapPackage.dll";
        public const string strSimpleTapProcessName = "SimpleTap";

        public const string strFavIcon = "favicon.ico";

        /// <summary>
        /// Relative path that gets appended to the Program Files, roaming application data and
        /// common application data roots.
        /// </summary>
        public const string strFilesBase = @"Evritra\SimpleTap";
        public const string strXml = "XML";
        public const string strAddonDir = "Add-ons";

        /// <summary>
        /// Switch texts. Those ending in '=' include the equals sign, so a value written right
        /// after them needs no separator.
        /// </summary>
        public const string strWatermarkCommandLineParam = @"/WATERMARK";
        public const string strCleanupCommandLineParam = @"/CLEANUP";

        public const string strShortcutCommandLineParam = @"/SHORTCUT=";
        public const string strSilentCommandLineParam = @"/S";

        public const string strShortcutListCommandLineParam = @"/MULTISHORTCUT=";
        public const string strToggleLaunchPointCommandLineParam = @"/TOGGLELAUNCHPOINT";

        public const string strOpenTileCommandLineParam = @"/OPENTILE=";
        public const string strInstallAddonCommandLineParam = @"/INSTALLADDON=";
        public const string strDeleteTileCommandLineParam = @"/DELETETILE=";
        public const string strSettingsCommandLineParam = @"/SETTINGS";
        public const string strNewTileWizardCommandLineParam = @"/NEWTILEWIZARD";

        /// <summary>
        /// Identifies who started SimpleTap. One of the caller tags below follows it directly, for
        /// example "/CALLER=TASKBAR".
        /// </summary>
        public const string strCallerLaunchingSimpleTap = @"/CALLER=";
        public const string strCallerDoubleTap = @"2FDT";
        public const string strCallerTouchPad = @"TOUCHPAD";
        public const string strCallerStartMenu = @"STARTMENU";
        public const string strCallerTaskBar = @"TASKBAR";
        public const string strCallerControlPanelPrograms = @"CPL_PROGRAMS";
        public const string strCallerControlPanelProgramsNewShortcut = @"CPL_PROGRAMS_NEWSHORTCUT";
        public const string strCallerControlPanelProgramsSettings = @"CPL_PROGRAMS_SETTINGS";
        public const string strCallerDeviceStage = @"DEVICESTAGE";

        /// <summary>
        /// Element names for hardware settings. These strings must match the XML files exactly.
        /// </summary>
        public const string strBrightnessXmlTag = "brightness";
        public const string strVolumeXmlTag = "volume";
        public const string strVolumeMuteXmlTag = "volumemute";
        public const string strMicrophoneMuteXmlTag = "microphonemute";
        public const string strWirelessRadioXmlTag = "wirelessradio";
        public const string strThinkLightXmlTag = "thinklight";
        public const string strWebcamXmlTag = "webcamdisabled";
        public const string strTouchScreenXmlTag = "screenlock";

        public const string strWebcamPluginClassName = "WebcamApi.CameraClass";

        public const string strHttpUserAgent = @"user-agent";

        public const int iNumSecondsUpdateTimeout = 20;

        /// <summary>
        /// Unexpanded environment-variable text. On 64-bit Windows it expands to the 64-bit Program
        /// Files folder whatever the process bitness, and safeExpandEnvironmentVariables can
        /// resolve it.
        /// </summary>
        public const string strProgramFilesW6432 = @"%ProgramW6432%";

        /// <summary>
        /// Classic Windows path limit. removeIllegalPathCharacters cuts its output against this
        /// value.
        /// </summary>
        public const int iMaxPath = 260;

        public const string strNewTileVersion = "1.00";

        public static string GetAppInstallDirectory()
        {
            String strDir = "";
            Assembly asm = Assembly.GetExecutingAssembly();

            if ( null != asm )
            {
                AssemblyName name = asm.GetName();
                if ( name != null )
                {
                    string strSource = name.CodeBase;

                    if ( !string.IsNullOrEmpty( strSource ) )
                    {
                        Uri CurrentPath = new Uri( strSource );

                        try
                        {
                            if ( !string.IsNullOrEmpty( CurrentPath.LocalPath ) )
                            {
                                // GetParent returns null when the path is a root, which lands in
                                // the "parent is null" branch.
                                DirectoryInfo dirParent = Directory.GetParent( CurrentPath.LocalPath );

                                if ( dirParent != null )
                                {
                                    strDir = dirParent.FullName;
                                }
                                else
                                {
                                    CLog.writeError( "parent is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                                }
                            }
                            else
                            {
                                CLog.writeError( "LocalPath is invalid", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                            }
                        }
                        catch ( Exception localPathError )
                        {
                            CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), localPathError, CLog.DONT_FLUSH_LOG );
                        }
                    }
                    else
                    {
                        CLog.writeError( "CodeBase is invalid", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                    }
                }
                else
                {
                    CLog.writeError( "AssemblyName is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            else
            {
                CLog.writeError( "Assembly is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
            }

            return strDir;
        }

        /// <summary>
        /// Folds the segments left to right: ("C:\A", "B", "c.xml") becomes Combine(Combine("C:\A",
        /// "B"), "c.xml") = C:\A\B\c.xml. An empty array makes Aggregate throw and a null segment
        /// makes Path.Combine throw; both are logged and give an empty string. A rooted later
        /// segment discards everything before it, as Path.Combine does.
        /// </summary>
        public static string combinePaths( params string[] strPaths )
        {
            String strCombinedPath = "";

            try
            {
                if ( strPaths != null )
                {
                    strCombinedPath = strPaths.Aggregate( Path.Combine );
                }
                else
                {
                    CLog.writeError( "strPaths is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception exCombinePathsError )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), exCombinePathsError, CLog.DONT_FLUSH_LOG );
            }

            return strCombinedPath;
        }

        /// <summary>
        /// Builds &lt;Program Files&gt;\Evritra\SimpleTap from the ProgramFiles special folder. A
        /// 32-bit process on 64-bit Windows gets the x86 Program Files here. strPath is written
        /// only when the method returns true.
        /// </summary>
        private static bool getSimpleTapProgramFilesPath( ref String strPath )
        {
            bool bRet = false;

            try
            {
                String strProgramFilesPath = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles );

                if ( !string.IsNullOrEmpty( strProgramFilesPath ) )
                {
                    strPath = Path.Combine( strProgramFilesPath, strFilesBase );

                    bRet = true;
                }
                else
                {
                    CLog.writeError( "could not expand ProgramFiles environment variable", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception programFilesError )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), programFilesError, CLog.DONT_FLUSH_LOG );
            }

            return bRet;
        }

        /// <summary>
        /// Uses the entry assembly, the program that was launched, rather than this library, and
        /// appends "Add-ons". The folder is neither checked nor created. Any exception, including a
        /// failure to resolve the entry assembly, is logged and returns false with strPath
        /// untouched.
        /// </summary>
        public static bool getSimpleTapEvritraXmlFilesPath( ref String strPath )
        {
            bool bRet = false;

            try
            {
                string strBasePath = null;

                // Get path of where SimpleTap and its add-ons and dlls are installed
                strBasePath = Path.GetDirectoryName( Assembly.GetEntryAssembly().Location );

                if ( !string.IsNullOrEmpty( strBasePath ) )
                {
                    strPath = Path.Combine( strBasePath, strAddonDir );
                    bRet = true;
                }
                else
                {
                    CLog.writeError( "could not get path to current assembly", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception strErr )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), strErr, CLog.DONT_FLUSH_LOG );
            }

            return bRet;
        }

        /// <summary>
        /// Gives the roaming per-user folder, %APPDATA%\Evritra\SimpleTap. It returns true only
        /// once that folder exists.
        /// </summary>
        public static bool getSimpleTapUserXmlFilesPath( ref String strPath )
        {
            bool bRet = false;

            try
            {
                String strUserPath = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );

                if ( !string.IsNullOrEmpty( strUserPath ) )
                {
                    // strPath is assigned before creation is tried, so a caller can get false back
                    // while its variable already holds the combined path.
                    strPath = Path.Combine( strUserPath, strFilesBase );

                    if ( !string.IsNullOrEmpty( strPath ) )
                    {
                        // This is the only path getter that creates its folder:
                        // %APPDATA%\Evritra\SimpleTap.
                        if ( !Directory.Exists( strPath ) )
                        {
                            // CreateDirectory also creates the missing Evritra parent. Checking
                            // again afterwards is what turns the outcome into the return value,
                            // and failures that throw go to the catch.
                            Directory.CreateDirectory( strPath );

                            if ( Directory.Exists( strPath ) )
                            {
                                bRet = true;
                            }
                            else
                            {
                                CLog.writeError( "could not create directory for user XML files", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                            }
                        }
                        else
                        {
                            bRet = true;
                        }
                    }
                    else
                    {
                        CLog.writeError( "strPath is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                    }
                }
                else
                {
                    CLog.writeError( "could not get user files path", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception strErr )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), strErr, CLog.DONT_FLUSH_LOG );
            }

            return bRet;
        }

        /// <summary>
        /// All-users counterpart of getSimpleTapUserXmlFilesPath. It is based on
        /// CommonApplicationData (typically ProgramData) and is never created here.
        /// </summary>
        public static bool getSimpleTapAllUsersXmlFilesPath( ref String strPath )
        {
            bool bRet = false;

            try
            {
                String strCommonUserPath = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );

                if ( !string.IsNullOrEmpty( strCommonUserPath ) )
                {
                    // Yields <CommonApplicationData>\Evritra\SimpleTap without creating it.
                    strPath = Path.Combine( strCommonUserPath, strFilesBase );
                    bRet = true;
                }
                else
                {
                    CLog.writeError( "could not get all users files path", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception strErr )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), strErr, CLog.DONT_FLUSH_LOG );
            }

            return bRet;
        }

        /// <summary>
        /// Legacy XML location that depends on getSimpleTapProgramFilesPath. A failure in that
        /// helper and an empty result are logged separately, and both return false with strPath
        /// unchanged.
        /// </summary>
        public static bool getSimpleTapVer1_2XmlFilesPath( ref String strPath )
        {
            bool bRet = false;

            try
            {
                string strInstallDir = "";

                if ( getSimpleTapProgramFilesPath( ref strInstallDir ) )
                {
                    if ( !string.IsNullOrEmpty( strInstallDir ) )
                    {
                        // Yields <Program Files>\Evritra\SimpleTap\XML; the folder is not checked
                        // or created.
                        strPath = Path.Combine( strInstallDir, strXml );
                        bRet = true;
                    }
                    else
                    {
                        CLog.writeError( "could not get install dir", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                    }
                }
                else
                {
                    CLog.writeError( "could not get SimpleTap ProgramFiles path", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }

            }
            catch ( Exception strErr )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), strErr, CLog.DONT_FLUSH_LOG );
            }

            return bRet;
        }

        /// <summary>
        /// Asks the shell for a known folder directly instead of using Environment. The choice is
        /// based on the OS bitness, not the process bitness. It returns an empty string when the
        /// shell reports an error or anything throws.
        /// </summary>
        public static string getProgramFilesPath()
        {
            string strProgramFiles = "";

            try
            {
                IntPtr pszPath;
                int hr;

                if ( Environment.Is64BitOperatingSystem )
                {
                    // On 64-bit Windows this always picks the x86 Program Files, so a 64-bit
                    // process also gets the 32-bit folder. A 32-bit OS has only the one folder.
                    hr = NativeMethods.SHGetKnownFolderPath( NativeMethods.KnownFolder.ProgramFilesX86, 0, IntPtr.Zero, out pszPath );
                }
                else
                {
                    hr = NativeMethods.SHGetKnownFolderPath( NativeMethods.KnownFolder.ProgramFiles, 0, IntPtr.Zero, out pszPath );
                }

                if ( hr == NativeMethods.S_OK )
                {
                    // The shell allocates the buffer with the COM allocator, so it must be copied
                    // into a managed string before FreeCoTaskMem releases it. Reversing these two
                    // lines would read freed memory.
                    String strPath = Marshal.PtrToStringUni( pszPath );
                    Marshal.FreeCoTaskMem( pszPath );
                    strProgramFiles = strPath;

                }
                else
                {
                    CLog.writeError( "Bad return code from SHGetKnownFolderPath:" + hr.ToString( System.Globalization.CultureInfo.InvariantCulture ), TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception strErr )
            {
                CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), strErr, CLog.DONT_FLUSH_LOG );
            }

            return strProgramFiles;
        }

        /// <summary>
        /// True when any network interface is up other than loopback or tunnel. It does not prove
        /// that the internet or any server can be reached. An exception reads as not connected.
        /// </summary>
        public static bool isNetworkConnected()
        {
            bool bConnected = false;

            try
            {
                bConnected = NetworkInterface.GetIsNetworkAvailable();
            }
            catch ( Exception exGetIsNetworkAvailableError )
            {
                CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), exGetIsNetworkAvailableError, CLog.DONT_FLUSH_LOG );
            }

            return bConnected;
        }

        /// <summary>
        /// Deletes a user tile's XML file and, if one is given, its bitmap. The bitmap is tried
        /// even when the XML file is missing, and a missing bitmap is ignored silently. The result
        /// is true whenever XmlFileName is non-empty, even if a delete threw. An empty name returns
        /// false and touches neither file.
        /// </summary>
        public static bool UninstallUserTile( String XmlFileName, String BitmapFileName )
        {
            bool bRet = false;

            if ( !string.IsNullOrEmpty( XmlFileName ) )
            {
                if ( File.Exists( XmlFileName ) )
                {
                    try
                    {
                        File.Delete( XmlFileName );
                    }
                    catch ( Exception ex )
                    {
                        CLog.writeException( "Unhandled Exception", TilesLogInfo.methodName(), ex, CLog.DONT_FLUSH_LOG );
                    }
                }
                else
                {
                    CLog.writeWarning( "File '" + XmlFileName + "' does not exist", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }

                if ( !string.IsNullOrEmpty( BitmapFileName ) )
                {
                    if ( File.Exists( BitmapFileName ) )
                    {
                        try
                        {
                            File.Delete( BitmapFileName );
                        }
                        catch ( Exception ex )
                        {
                            CLog.writeException( "Unhandled Exception", TilesLogInfo.methodName(), ex, CLog.DONT_FLUSH_LOG );
                        }
                    }
                }

                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Removes an installed tile by running the add-on installer found next to this library. It
        /// blocks until the installer exits. True means the process started and exited; its exit
        /// code is not read.
        /// </summary>
        public static bool UninstallTile( String TileXmlName )
        {
            bool bRet = false;

            try
            {
                Process p = null;
                ProcessStartInfo psi;

                if ( !string.IsNullOrEmpty( TileXmlName ) )
                {
                    String strPath = Path.Combine( Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ), strAddOnInstallerExe );
                    // The installer is given the tile's folder, not its XML file. For example,
                    // C:\Apps\Add-ons\Foo\tile.xml produces the arguments: /u
                    // "C:\Apps\Add-ons\Foo".
                    String strArgs = String.Format( CultureInfo.InvariantCulture, @"/u ""{0}""", Path.GetDirectoryName( TileXmlName ) );

                    psi = new ProcessStartInfo
                    {
                        FileName = strPath,
                        Arguments = strArgs,
                        UseShellExecute = true,
                        Verb = ProcessFuncs.IsElevated() ? "" : "runas"
                    };

                    if ( File.Exists( strPath ) )
                    {
                        try
                        {
                            // If the user declines the UAC prompt or the file cannot be launched,
                            // a Win32Exception is thrown. It is logged here, p stays null and the
                            // method returns false.
                            p = Process.Start( psi );
                        }
                        catch ( System.ComponentModel.Win32Exception exWin32Error )
                        {
                            CLog.writeException( "Win32Exception", TilesLogInfo.methodName(), exWin32Error, CLog.DONT_FLUSH_LOG );
                        }
                        catch ( Exception exGeneralError )
                        {
                            CLog.writeException( "Unhandled Exception", TilesLogInfo.methodName(), exGeneralError, CLog.DONT_FLUSH_LOG );
                        }

                        if ( p != null )
                        {
                            // Waits with no timeout, so the caller's thread is held for as long as
                            // the installer runs, including any UI the installer shows.
                            p.WaitForExit();
                            bRet = true;
                            p.Close();
                            p.Dispose();
                        }
                    }
                    else
                    {
                        CLog.writeError( "File '" + strPath + "' not found", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                    }
                }
            }
            catch ( Exception exUnhandledException )
            {
                CLog.writeException( "Unhandled Exception", TilesLogInfo.methodName(), exUnhandledException, CLog.DONT_FLUSH_LOG );
            }

            return bRet;
        }

        /// <summary>
        /// Any non-zero metric counts as a tablet. A failure counts as not a tablet.
        /// </summary>
        public static bool isTabletSystem()
        {
            var IsTablet = false;

            try
            {
                //It returns 1 if the current operating system is
                // the Windows XP Tablet PC edition or if the 
                // current operating system is Windows Vista or
                // Windows 7 and the Tablet PC Components are installed.
                if ( NativeMethods.GetSystemMetrics( SM_TABLETPC ) != 0 )
                {
                    IsTablet = true;
                }
            }
            catch ( Exception exUnhandledException )
            {
                CLog.writeException( exUnhandledException.Message, TilesLogInfo.methodName(), exUnhandledException, CLog.DONT_FLUSH_LOG );
            }

            return IsTablet;
        }

        /// <summary>
        /// Reads the OEM machine type string from the registry. Only a value of 1 means desktop; 0,
        /// any other number, a missing value or an exception all give false.
        /// </summary>
        public static bool isDesktopSystem()
        {
            var bIsDesktop = false;
            string strMachineType = null;

            try
            {
                // The value is read as a string, so a value that is not a string type reads as
                // null and the Wow6432Node path is tried next. When neither path holds a string
                // the machine is treated as a laptop.
                strMachineType = Registry.GetValue( REGISTRY_MACHINETYPE_ROOT32, REGISTRY_MACHINETYPE_KEY, null ) as String;

                if ( strMachineType == null )
                {
                    strMachineType = Registry.GetValue( REGISTRY_MACHINETYPE_ROOT64, REGISTRY_MACHINETYPE_KEY, null ) as String;
                }

                // Values: {0 / laptop, 1 / desktop}
                if ( strMachineType != null )
                {
                    // Keeps only the text before the first null character. For example "1\0extra"
                    // yields "1", and a value with no null character is used whole.
                    var machType = strMachineType.Split( new[] { '\0' }, 2 );
                    if ( machType.Length > 0 && !string.IsNullOrEmpty( machType[0] ) )
                    {
                        // Text that is not a non-negative integer, such as "abc" or "-1", makes
                        // the conversion throw. The catch logs it and the result stays false.
                        switch ( Convert.ToUInt32( machType[0], CultureInfo.InvariantCulture ) )
                        {
                            case 0: //laptop
                                bIsDesktop = false;
                                break;
                            case 1: //desktop
                                bIsDesktop = true;
                                break;
                        }
                    }
                }
            }
            catch ( Exception exUnhandledException )
            {
                CLog.writeException( exUnhandledException.Message, TilesLogInfo.methodName(), exUnhandledException, CLog.DONT_FLUSH_LOG );
            }

            return bIsDesktop;
        }

        /// <summary>
        /// Returns a new 50x50 bitmap with the shell icon of strPath stretched to fill it, or null
        /// when the path is empty or something throws. If no icon comes back, the caller still gets
        /// the blank 50x50 bitmap rather than null. The caller owns the returned bitmap.
        /// </summary>
        public static System.Drawing.Bitmap getFileAssociatedIcon( string strPath )
        {
            System.Drawing.Bitmap newBitmap = null;
            try
            {
                if ( !string.IsNullOrEmpty( strPath ) )
                {
                    newBitmap = new System.Drawing.Bitmap( 50, 50 );

                    if ( newBitmap != null )
                    {
                        // A path that does not exist makes ExtractAssociatedIcon throw, and the
                        // catch returns null.
                        System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon( strPath );

                        if ( icon != null )
                        {
                            System.Drawing.Bitmap fileBitmap = icon.ToBitmap();

                            if ( fileBitmap != null )
                            {
                                using ( Graphics gr = Graphics.FromImage( newBitmap ) )
                                {
                                    // Draws to the full 50x50 rectangle, so a 32x32 icon is scaled
                                    // up and icons that are not square are distorted.
                                    gr.DrawImage( fileBitmap, new System.Drawing.Rectangle( 0, 0, 50, 50 ) );
                                }
                            }
                            else
                            {
                                CLog.writeError( "fileBitmap is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                            }
                        }
                        else
                        {
                            CLog.writeError( "icon is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                        }
                    }
                    else
                    {
                        CLog.writeError( "newBitmap is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                    }
                }
                else
                {
                    CLog.writeError( "newBitmap is null", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception exUnhandledException )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), exUnhandledException, CLog.DONT_FLUSH_LOG );

                // Makes sure a half-built bitmap is never handed back after an exception.
                newBitmap = null;
            }

            return newBitmap;

        }

        /// <summary>
        /// Expands %VAR% references and then passes the text through removeIllegalPathCharacters.
        /// For example, "%ProgramW6432%\Evritra" on 64-bit Windows becomes "C:\Program
        /// Files\Evritra". An undefined variable stays unexpanded, and its percent signs are then
        /// stripped, so "%NOPE%\x" becomes "NOPE\x". Empty input or a failure gives an empty
        /// string.
        /// </summary>
        public static String safeExpandEnvironmentVariables( String strInput )
        {
            String strSafe = "";

            try
            {
                if ( !string.IsNullOrEmpty( strInput ) )
                {
                    String strExpanded = Environment.ExpandEnvironmentVariables( strInput );

                    if ( !string.IsNullOrEmpty( strExpanded ) )
                    {
                        strSafe = removeIllegalPathCharacters( strExpanded );
                    }
                    else
                    {
                        CLog.writeError( "expanded string is null or empty", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                    }
                }
                else
                {
                    CLog.writeError( "input string is null or empty", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception exUnhandledException )
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), exUnhandledException, CLog.DONT_FLUSH_LOG );
            }

            return strSafe;
        }

        /// <summary>
        /// Trims the text, then filters and shortens it as described below. Null or empty input
        /// returns null, unlike most helpers here, and input that is only whitespace returns an
        /// empty string. The filter is ASCII-only, so accented letters and symbols such as &amp; or
        /// # are dropped: "C:\Users\José" becomes "C:\Users\Jos".
        /// </summary>
        public static String removeIllegalPathCharacters( String strInput )
        {
            String strSafe = null;

            try
            {
                if ( !string.IsNullOrEmpty( strInput ) )
                {
                    strSafe = strInput.Trim();

                    if ( !string.IsNullOrEmpty( strSafe ) )
                    {
                        // Keeps letters, digits, space and : . / \ - ( ) _; after it, anything
                        // longer than iMaxPath is cut to iMaxPath - 1 characters, so a
                        // 300-character path comes back as 259 characters.
                        strSafe = Regex.Replace( strSafe, @"[^a-zA-Z0-9 :./\\\-()_]", "" );

                        if ( strSafe.Length > iMaxPath )
                        {
                            strSafe = strSafe.Substring( 0, iMaxPath - 1 );
                        }
                    }
                    else
                    {
                        CLog.writeError( "safe is null or empty", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                    }

                    // Compared against the raw input, so removing only surrounding whitespace also
                    // logs this warning.
                    if ( strInput != strSafe )
                    {
                        Evritra.TELREVEX.Core.Logging.CLog.writeWarning( "Input string modified: " + strSafe, Evritra.TELREVEX.Core.Logging.TilesLogInfo.methodName(), Evritra.TELREVEX.Core.Logging.CLog.DONT_FLUSH_LOG );
                    }
                }
                else
                {
                    CLog.writeError( "input string is null or empty", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception exUnhandledException )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), exUnhandledException, CLog.DONT_FLUSH_LOG );
            }

            return strSafe;
        }




        /// <summary>
        /// Works on Uri.ToString, which gives the unescaped form of the address, so an escaped
        /// space such as %20 reaches the string overload as a real space.
        /// </summary>
        public static String removeIllegalFilenameCharacters( Uri url )
        {
            return removeIllegalFilenameCharacters( url.ToString() );
        }

        private static String removeIllegalFilenameCharacters( String strUrl )
        {
            String strSafe = null;

            try
            {
                if ( !string.IsNullOrEmpty( strUrl ) )
                {
                    // Remove certain characters that aren't supported by the Symantec Norton Security Suite (latest as of Jan 24 2012)  
                    // Yeah, boooo.
                    strSafe = strUrl.Trim();

                    if ( !string.IsNullOrEmpty( strSafe ) )
                    {
                        // Upper-casing happens before the filter, so the lower-case range in the
                        // filter below never matches anything.
                        strSafe = strSafe.Replace( " ", "-" ).ToUpperInvariant();

                        // Can we have double hyphens in the file names?
                        if ( strSafe.IndexOf( "--", StringComparison.OrdinalIgnoreCase ) > -1 )
                        {
                            // Repeats until no pair is left, because one pass only halves a run:
                            // "----" becomes "--" and then "-".
                            while ( strSafe.IndexOf( "--", StringComparison.OrdinalIgnoreCase ) > -1 )
                            {
                                strSafe = strSafe.Replace( "--", "-" );
                            }
                        }

                        strSafe = Regex.Replace( strSafe, @"[^a-zA-Z0-9\-]", "" );

                        // If the URI is too long, we can truncate it to say, 50 chars.  Don't forget the string is
                        // zero-based.
                        if ( strSafe.Length > 50 )
                        {
                            // For example, a 60-character token keeps its first 49 characters, and
                            // the trimming below can shorten it further.
                            strSafe = strSafe.Substring( 0, (50 - 1) );
                        }

                        // Now that we're done, if we've got leading or trailing dashes, 
                        // or characters, get rid of them.
                        char[] splitchars = { '-', '.' };
                        // The filter has already removed every '.', so in practice only leading
                        // and trailing hyphens are trimmed here, including one left at the cut
                        // point.
                        strSafe = strSafe.TrimStart( splitchars );
                        strSafe = strSafe.TrimEnd( splitchars );
                    }
                    else
                    {
                        CLog.writeError( "safe is null or empty", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                    }
                }
                else
                {
                    CLog.writeError( "input string is null or empty", TilesLogInfo.methodName(), CLog.DONT_FLUSH_LOG );
                }
            }
            catch ( Exception exUnhandledException )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), exUnhandledException, CLog.DONT_FLUSH_LOG );
            }

            return strSafe;
        }

    }
}
