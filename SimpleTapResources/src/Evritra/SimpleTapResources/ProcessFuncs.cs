using System;
using System.Diagnostics;
using System.Security.Principal;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapResources
{
    public static class ProcessFuncs
    {
        /// <summary>
        /// True when this process runs with the administrators' rights (elevated under UAC).
        /// </summary>
        public static bool IsElevated()
        {
            bool bElevated = false;

            try
            {
                using ( WindowsIdentity identity = WindowsIdentity.GetCurrent() )
                {
                    bElevated = new WindowsPrincipal( identity ).IsInRole( WindowsBuiltInRole.Administrator );
                }
            }
            catch ( Exception ex )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex );
            }

            return bElevated;
        }

        /// <summary>
        /// Opens the Control Panel's mouse properties (where the touchpad settings live).
        /// </summary>
        public static void LaunchMouseProperties()
        {
            try
            {
                using ( Process.Start( "control.exe", "main.cpl" ) )
                {
                }
            }
            catch ( Exception ex )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex );
            }
        }
    }
}
