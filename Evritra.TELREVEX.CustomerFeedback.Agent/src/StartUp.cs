/*
 * Entry point for an agent that first checks the registry for .NET Framework 3.5, then runs under
 * a machine-wide named mutex so that only one instance proceeds at a time. The instance that
 * created the mutex reads the command line and either installs or uninstalls through
 * CustomerFeedbackManager, or uploads events. Failures are logged in Startup, and anything that
 * still escapes is swallowed in Main.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

using Evritra.TELREVEX.CustomerFeedback.Manager;

using Microsoft.Win32;

using Log = Evritra.TELREVEX.CustomerFeedback.Manager.Log;

namespace Evritra.TELREVEX.CustomerFeedback.Agent
{
    class StartUp
    {
        #region STrings

        /// <summary>
        /// The "Global\" prefix makes the mutex name shared across all terminal sessions, not only
        /// the current one.
        /// </summary>
        private const string APP_INSTANCE_ID = "Global\\{4BD8EEA0-FF11-4922-BD4F-2F7CDB66F8CD}";

        private const string Netfx35DetectionKey = @"HKEY_LOCAL_MACHINE\Software\Microsoft\NET Framework Setup\NDP\v3.5";
        private const string InstallName = "Install";

        private const string PARM_INSTALL = "install";
        private const string PARM_UNINSTALL = "uninstall";

        #endregion

        

        /// <summary>
        /// The main routine.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Nothing propagates out of the process, including an exception thrown while Startup
            // is logging.
            try
            {
                Startup();
            }
            catch
            {
                //swallow all exceptions
            }
        }

        //to avoid the debug InvalidProgramToken exception
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Startup()
        {
            try
            {
                //if dotnet35 isn't installed, then bail out
                if (!IsDotNet35Installed())
                {
                    Log.writeError("This program cannot run because Microsoft .NET Framework 3.5 is not installed or disabled",Log.methodName());
                    return;
                }
                RunSingleInstance();
            }
            catch (Exception ex)
            {
                Log.writeException("Unhandled exception", Log.methodName(), ex);
            }
        }

        //to avoid the debug InvalidProgramToken exception
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void RunSingleInstance()
        {
            //System mutex permission
            MutexSecurity mutexSecurity = new MutexSecurity();
            //All sessions
            MutexAccessRule everyoneRule =
                new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl,
                                     AccessControlType.Allow);
            // Granting Everyone full control lets instances running under other accounts open the
            // existing mutex rather than failing on access.
            mutexSecurity.AddAccessRule(everyoneRule);

            bool result;
            // result is true only when this call created the mutex. If another process still holds
            // a handle to the name, result is false and this instance exits without doing
            // anything.
            using (Mutex m = new Mutex(false, APP_INSTANCE_ID, out result, mutexSecurity))
            {
                if (result)
                {
                     AppStart();
                }

                m.Close();
            }
        }

        private static void AppStart()
        {
            string[] cmdLineTokens = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable path at index 0, so a length of 2 means
            // exactly one user argument. For example, "agent.exe -INSTALL" installs, because the
            // comparison ignores case.
            if (cmdLineTokens.Length == 2)
            {
                if (string.Compare(cmdLineTokens[1],"/install", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    CustomerFeedbackManager.Install();
                    return;
                }

                if (string.Compare(cmdLineTokens[1], "-install", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    CustomerFeedbackManager.Install();
                    return;
                }
                if (string.Compare(cmdLineTokens[1], "/uninstall", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    CustomerFeedbackManager.Uninstall();
                    return;
                }

                if (string.Compare(cmdLineTokens[1], "-uninstall", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    CustomerFeedbackManager.Uninstall();
                    return;
                }
                // Any other single argument ends the run without uploading.
                return;
            }

            // Reached only with zero arguments or with two or more.
            CustomerFeedbackManager.UploadEvents();

        }

        private static bool IsDotNet35Installed()
        {
            //assume .Net 3.5 is installed to the common location:  HKEY_LOCAL_MACHING\Software\Microsoft\NET Framework Setup\NDP\v3.5
            object o = Registry.GetValue(Netfx35DetectionKey, InstallName, 0);
            // GetValue returns the default 0 when the value is absent and null when the key is
            // absent. The type check rejects non-DWORD data such as a string.
            if (o != null && (o is int))
            {
                int iSYS1 = (int)o;
                // Only an Install value of exactly 1 counts as installed.
                if (iSYS1 == 1)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
