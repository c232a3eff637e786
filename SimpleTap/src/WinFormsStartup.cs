using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;
using System.Security.AccessControl;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// This class will check the necessary conditions and will start SimpleTap
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMethodReturnValue.Local")]
    sealed class WinFormsStartup
    {
        private const string Netfx4DetectionKey = @"HKEY_LOCAL_MACHINE\Software\Microsoft\NET Framework Setup\NDP\v4";
        private const string DotNetVersion = "Microsoft .NET Framework 4.0";
        private const string NetClient = "Client";
        private const string NetFull = "Full";
        private const string InstallName = "Install";

        /// <summary>
        /// Any failure in startup is swallowed, so the process ends without a message or a log
        /// entry.
        /// </summary>
        [STAThread]        
        private static void Main()
        {
            try
            {
                if (LogLibraryExists()) // Is the Logging library accessible?
                {
                    Main2();
                }
            }
            catch
            {
                // If any of this goes wrong SimpleTap will fail silently
            }
        }


        /// <summary>
        /// OMG! What a horrible hack this is! I'm sorry! You didn't expect to see this, did you?
        /// But don't be shocked. This is necessary to avoid an exception early in the startup process.
        /// Problem: We should make sure that the main method runs on .NET 4.0. If the code in the 
        /// main method references on .NET 4.0 code the exception is thrown early when the method is 
        /// entered. So we move this code to a seperate method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Main2()
        {
            // This checks the v4 registry keys, despite the method name.
            bool bNetfx35Installed = IsNetfx35Installed();
            if (bNetfx35Installed)
            {
                SetCurrentDirectory();

                // First SimpleTap was only run from the install folder. That was an error.
                // But SimpleTap could also be started from other folders and then it caused errors.
                // Now we ensure SimpleTap is only started from the install folder, or not using WinFormsStartup.
                if (!AreAnySimpleTapInstallFilesMissing())
                {
                    RunSimpleTap();
                }
                else
                {
                    Evritra.SimpleTapResources.Logging.LogError("Missing Dlls. SimpleTap cannot start.");
                }
            }
            else
            {
                DisplayErrorDlgNetNotInstalled();
            }
        }

        /// <summary>
        /// Sets the current directory.
        /// </summary>
        private static void SetCurrentDirectory()
        {
            try
            {
                Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception ex)
            {
                Evritra.SimpleTapResources.Logging.LogShortException(ex);
            }
        }

        /// <summary>
        /// If not, we cannot offer logging. The startup routine will abort.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool LogLibraryExists()
        {
            bool bLogLibraryExists = false;
            try
            {
                bLogLibraryExists = true;
            }
            catch (Exception)
            {
                // No logging library exists.
            }
            return bLogLibraryExists;
        }


        /// <summary>
        /// Determines whether any SimpleTap install file is missing.
        /// </summary>
        /// <returns>true if any SimpleTap install file is missing</returns>
        private static bool AreAnySimpleTapInstallFilesMissing()
        {
            bool bAnyFileMissing = false;
            try
            {
                string sInstallDirectory = Evritra.SimpleTapResources.FileFuncs.GetAppInstallDirectory();
                if (!string.IsNullOrWhiteSpace(sInstallDirectory))
                {
                    // Paths are checked relative to the current directory, so SetCurrentDirectory
                    // must run first. Every missing file is logged, not only the first one.
                    foreach (string sFile in Evritra.SimpleTapResources.FileFuncs.SimpleTapFilenames)
                    {
                        if (!File.Exists(sFile))
                        {
                            bAnyFileMissing = true;
                            Evritra.SimpleTapResources.Logging.LogError("SimpleTap cannot start. File missing: " + sFile);
                        }
                    }
                }
                else
                {
                    Evritra.SimpleTapResources.Logging.LogError("Invalid install directory");
                }
            }
            catch (Exception ex)
            {
                Evritra.SimpleTapResources.Logging.LogException("Unhandled exception", ex);
            }
            return bAnyFileMissing;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RunSimpleTap()
        {
            try
            {
                // This is hooked before any add-on type is used, so missing references are looked
                // up under Add-ons\Evritra.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

                Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

                // prepare new appdomain if settings are already loaded

                // if not start with new appdomain the appdomain is reseted every time
                if (! CreateNewSimpleTapAppDomain())
                {
                    // create application instance
                    Startup app = new Startup();
                    if (app != null)
                    {
                        app.DispatcherUnhandledException += app_DispatcherUnhandledException;

                        // application stays alive until shutdown is called explicitly
                        System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

                        // start application
                        app.Run();
                    }
                    else
                    {
                        CLog.writeError("app is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException ( "Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Only the default domain creates the child domain, so the entry assembly, run again
        /// inside it, falls through to a normal start and does not nest without end.
        /// ExecuteAssembly blocks until the child domain's run finishes.
        /// </summary>
        private static bool CreateNewSimpleTapAppDomain()
        {
            bool bReturn = false;
            bool bLoadExternalSettings = true; // true...reload policy ... false...no reload

            if (!SimpleTapPolicy.SimpleTapPolicySettings.ShadowCopyAddOns)
            {
                bLoadExternalSettings = false;
            }

            if (bLoadExternalSettings)
            {
                if (AppDomain.CurrentDomain.IsDefaultAppDomain())
                {
                    try
                    {
                        string[] sArgs = Environment.GetCommandLineArgs();

                        if (sArgs != null)
                        {
                            AppDomainSetup adSetup = new AppDomainSetup();
                            // With shadow copying, assemblies in Add-ons are loaded from copies in
                            // the temp cache, so the originals stay unlocked while the app runs.
                            adSetup.ShadowCopyFiles = "true";
                            adSetup.CachePath = System.IO.Path.GetTempPath();

                            if (!String.IsNullOrEmpty(adSetup.CachePath))
                            {
                                adSetup.ApplicationName = "SimpleTap";
                                adSetup.ApplicationBase = adSetup.PrivateBinPath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location); ;
                                adSetup.ShadowCopyDirectories = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "Add-ons");

                                AppDomain newDomain = AppDomain.CreateDomain("SimpleTap", null, adSetup);

                                newDomain.ExecuteAssembly(System.Reflection.Assembly.GetEntryAssembly().Location, sArgs);

                                bReturn = true;
                            }
                            else
                            {
                                CLog.writeInformation("cachepath is invalid", TilesLogInfo.methodName());
                            }

                        }
                        else
                        {
                            CLog.writeInformation("e is null", TilesLogInfo.methodName());
                        }
                    }
                    catch (Exception ex)
                    {
                        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                    }
                }
            }
            return bReturn;
        }

        private static void app_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    CLog.writeException("Unhandled exception caught in Dispatcher", TilesLogInfo.methodName(), e.Exception);

                    // Marking the exception handled keeps the dispatcher running after any UI
                    // exception, which is only logged.
                    e.Handled = true;
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly myAssembly = null;
            try
            {
                if (args != null)
                {
                    string[] name = args.Name.Split(',');
                    if (name != null && name.Length > 0)
                    {
                        string executingAssemblyPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                        DirectoryInfo dirAssembly = new DirectoryInfo(Path.Combine(executingAssemblyPath, "Add-ons\\Evritra"));

                        // Every folder under Add-ons\Evritra is searched for the simple name;
                        // when several match, the first one found is used.
                        FileInfo[] fileArray = dirAssembly.GetFiles(name[0] + ".dll", SearchOption.AllDirectories);

                        if (fileArray != null && fileArray.Length > 0)
                        {
                            // found references in different dirs...but we dont care... //avoids errors like file not found...

                            Assembly LoadedAssembly = null;
                            try
                            {
                                LoadedAssembly = Assembly.LoadFrom(fileArray[0].FullName);
                            }
                            catch (BadImageFormatException ex)
                            {
                                CLog.writeException("BadImageFormatException", TilesLogInfo.methodName(), ex);
                            }
                            catch (FileLoadException ex)
                            {
                                CLog.writeException("FileLoadException", TilesLogInfo.methodName(), ex);
                            }
                            catch (FileNotFoundException ex)
                            {
                                CLog.writeException("FileNotFoundException", TilesLogInfo.methodName(), ex);
                            }

                            // Only an exact full-name match, including version and key, is
                            // returned; otherwise null lets normal binding failure go on.
                            if ((Assembly)null != LoadedAssembly && LoadedAssembly.FullName == args.Name)
                            {
                                myAssembly = LoadedAssembly;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return myAssembly;
        }

        public static void DisplayErrorDlgNetNotInstalled()
        {
            try
            {
                string sMessage = string.Format(CultureInfo.CurrentCulture, Evritra.SimpleTapResources.StringTables.StringTable.dotNetRequired, DotNetVersion);
                System.Windows.Forms.MessageBox.Show(sMessage,
                    Evritra.SimpleTapResources.StringTables.StringTable.evritraSimpletap,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Determines whether [is netfx35 installed].
        /// </summary>
        /// <returns></returns>
        public static bool IsNetfx35Installed()
        {
            bool bNetRequired = false;

            try
            {
                // Look for full framework, if we find it then we have the Client Profile too.
                Object isNetInstalled = Registry.GetValue(Netfx4DetectionKey + @"\" + NetClient, InstallName, 0);

                // Assumes the value is a DWORD; any other type throws and is logged, and the
                // result stays false.
                if (isNetInstalled != null && 1 == (int)isNetInstalled)
                {
                    bNetRequired = true;
                }

                if (false == bNetRequired)
                {
                    isNetInstalled = Registry.GetValue(Netfx4DetectionKey + @"\" + NetFull, InstallName, 0);
                    if (isNetInstalled != null && 1 == (int)isNetInstalled)
                    {
                        bNetRequired = true;
                    }
                }
            }

            catch (Exception ex)
            {
                SimpleTapResources.Logging.LogException("Unhandled exception", ex);
            }

            return bNetRequired;
        }
    }
}
