using System;
using System.Globalization;
using Microsoft.Win32;
using Evritra.SimpleTap;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapResources
{
    /// <summary>
    /// Registry reads and the current user's writes. Readers return whether the value was found;
    /// the writers write under HKEY_CURRENT_USER and return whether they wrote. Failures are logged,
    /// never thrown.
    /// </summary>
    public static class RegistryFuncs
    {
        /// <summary>
        /// The product key; the overloads without a subkey read and write their values here.
        /// </summary>
        public const string strSimpleTapKey = @"Software\Evritra\SimpleTap";

        /// <summary>
        /// Booleans are DWORDs, 0 for false; a missing value gives bDefault.
        /// </summary>
        public static bool getRegistryBool( RegistryKey hive, string strValueName, ref bool bValue, bool bDefault )
        {
            return getRegistryBool( hive, strSimpleTapKey, strValueName, ref bValue, bDefault );
        }

        public static bool getRegistryBool( RegistryKey hive, string strSubKey, string strValueName, ref bool bValue, bool bDefault )
        {
            int iValue = 0;
            bool bFound = getRegistryInt( hive, strSubKey, strValueName, ref iValue );

            bValue = bFound ? ( 0 != iValue ) : bDefault;
            return bFound;
        }

        public static bool getRegistryInt( RegistryKey hive, string strSubKey, string strValueName, ref int iValue, int iDefault )
        {
            bool bFound = getRegistryInt( hive, strSubKey, strValueName, ref iValue );

            if ( !bFound )
            {
                iValue = iDefault;
            }
            return bFound;
        }

        /// <summary>
        /// Leaves iValue as it is when the key or value is missing.
        /// </summary>
        public static bool getRegistryInt( RegistryKey hive, string strSubKey, string strValueName, ref int iValue )
        {
            return getRegistryValue( hive, strSubKey, strValueName, ref iValue, value => Convert.ToInt32( value, CultureInfo.InvariantCulture ) );
        }

        /// <summary>
        /// Reads from a key the caller has opened; a missing value gives iDefault.
        /// </summary>
        public static bool getRegistryInt( RegistryKey openKey, string strValueName, ref int iValue, int iDefault )
        {
            bool bFound = false;

            iValue = iDefault;
            try
            {
                object value = openKey.GetValue( strValueName );
                if ( value != null )
                {
                    iValue = Convert.ToInt32( value, CultureInfo.InvariantCulture );
                    bFound = true;
                }
            }
            catch ( Exception ex )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex );
            }

            return bFound;
        }

        /// <summary>
        /// Leaves strValue as it is when the key or value is missing.
        /// </summary>
        public static bool getRegistryString( RegistryKey hive, string strSubKey, string strValueName, ref string strValue )
        {
            return getRegistryValue( hive, strSubKey, strValueName, ref strValue, value => Convert.ToString( value, CultureInfo.InvariantCulture ) );
        }

        private static bool getRegistryValue<T>( RegistryKey hive, string strSubKey, string strValueName, ref T tValue, Func<object, T> convert )
        {
            bool bFound = false;

            try
            {
                using ( RegistryKey key = hive.OpenSubKey( strSubKey ) )
                {
                    if ( key != null )
                    {
                        object value = key.GetValue( strValueName );
                        if ( value != null )
                        {
                            tValue = convert( value );
                            bFound = true;
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex );
            }

            return bFound;
        }

        public static bool setRegistryBool( string strValueName, bool bValue )
        {
            return setRegistryBool( strSimpleTapKey, strValueName, bValue );
        }

        public static bool setRegistryBool( string strSubKey, string strValueName, bool bValue )
        {
            return setRegistryValue( strSubKey, strValueName, bValue ? 1 : 0, RegistryValueKind.DWord );
        }

        public static bool setRegistryInt( string strSubKey, string strValueName, int iValue )
        {
            return setRegistryValue( strSubKey, strValueName, iValue, RegistryValueKind.DWord );
        }

        public static bool setRegistryString( string strSubKey, string strValueName, string strValue )
        {
            return setRegistryValue( strSubKey, strValueName, strValue, RegistryValueKind.String );
        }

        public static bool setRegistryBin( string strSubKey, string strValueName, byte[] data )
        {
            return setRegistryValue( strSubKey, strValueName, data, RegistryValueKind.Binary );
        }

        private static bool setRegistryValue( string strSubKey, string strValueName, object value, RegistryValueKind kind )
        {
            bool bSet = false;

            try
            {
                using ( RegistryKey key = Registry.CurrentUser.CreateSubKey( strSubKey ) )
                {
                    key.SetValue( strValueName, value, kind );
                    bSet = true;
                }
            }
            catch ( Exception ex )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex );
            }

            return bSet;
        }

        /// <summary>
        /// Removes a tile's per-user key, Add-ons\company\tile under the product key. A key that is
        /// already gone counts as removed.
        /// </summary>
        public static bool DeleteAddOnKey( string strCompany, string strTileName )
        {
            bool bDeleted = false;

            try
            {
                Registry.CurrentUser.DeleteSubKeyTree( strSimpleTapKey + @"\Add-ons\" + strCompany + @"\" + strTileName, false );
                bDeleted = true;
            }
            catch ( Exception ex )
            {
                CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex );
            }

            return bDeleted;
        }

        /// <summary>
        /// Usage data is collected only where the telemetry policy allows it and the user opted in.
        /// </summary>
        public static bool CollectDataMetrics
        {
            get
            {
                SimpleTapPolicy policy = SimpleTapPolicy.SimpleTapPolicySettings;
                return policy.EnableCustomerFeedback.Setting && policy.CustomerFeedbackOptIn;
            }
        }

        /// <summary>
        /// The 0-based index of the workspace the user was last on, as Workspace.SaveCurrentWorkspace
        /// stores it; 0 when none was stored.
        /// </summary>
        public static int UsersLastWorkspace
        {
            get
            {
                int iWorkspace = 0;
                getRegistryInt( Registry.CurrentUser, strSimpleTapKey + @"\Settings", "Workspace", ref iWorkspace, 0 );
                return iWorkspace;
            }
        }

        /// <summary>
        /// The Version the installer wrote under HKLM\SOFTWARE\Evritra\SimpleTap (the 64-bit view,
        /// then the 32-bit one); null when SimpleTap is not installed.
        /// </summary>
        public static Version InstalledSimpleTapVersion
        {
            get
            {
                Version version = null;
                int iBitness = 0;
                getInstalledVersion( ref version, ref iBitness );
                return version;
            }
        }

        /// <summary>
        /// "major.minor" of the installed version; empty when SimpleTap is not installed.
        /// </summary>
        public static string InstalledSimpleTapMajorMinorVersion
        {
            get
            {
                Version version = InstalledSimpleTapVersion;
                return version == null ? string.Empty : version.ToString( 2 );
            }
        }

        /// <summary>
        /// 64 when SimpleTap is installed in the 64-bit registry view of a 64-bit Windows, else 32.
        /// </summary>
        public static int Bitness
        {
            get
            {
                Version version = null;
                int iBitness = 32;
                getInstalledVersion( ref version, ref iBitness );
                return iBitness;
            }
        }

        private static bool getInstalledVersion( ref Version version, ref int iBitness )
        {
            RegistryView[] views = Environment.Is64BitOperatingSystem ? new[] { RegistryView.Registry64, RegistryView.Registry32 } : new[] { RegistryView.Registry32 };

            foreach ( RegistryView view in views )
            {
                try
                {
                    using ( RegistryKey hklm = RegistryKey.OpenBaseKey( RegistryHive.LocalMachine, view ) )
                    {
                        string strVersion = null;
                        if ( getRegistryString( hklm, SimpleTapPolicy.legacyKey, "Version", ref strVersion ) && Version.TryParse( strVersion, out version ) )
                        {
                            iBitness = view == RegistryView.Registry64 ? 64 : 32;
                            return true;
                        }
                    }
                }
                catch ( Exception ex )
                {
                    CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex );
                }
            }

            return false;
        }
    }
}
