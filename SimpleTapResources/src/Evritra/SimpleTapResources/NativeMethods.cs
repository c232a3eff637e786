using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace Evritra.SimpleTapResources
{
    /// <summary>
    /// The Windows calls the launcher makes, and the touchpad driver's helper library.
    /// </summary>
    public static class NativeMethods
    {
        public const int S_OK = 0;

        public const int ABE_LEFT = 0;
        public const int ABE_TOP = 1;
        public const int ABE_RIGHT = 2;
        public const int ABE_BOTTOM = 3;

        /// <summary>
        /// The touchpad driver's helper library; where it is missing the calls throw
        /// DllNotFoundException, which LaunchSettings takes as no touchpad gesture.
        /// </summary>
        private const string TouchpadHelperDll = "TouchpadHelper.dll";

        public enum SystemMetric
        {
            SM_DIGITIZER = 94,
            SM_MAXIMUMTOUCHES = 95
        }

        public enum TaskBarMsg : uint
        {
            ABM_NEW = 0,
            ABM_REMOVE = 1,
            ABM_GETTASKBARPOS = 5
        }

        public static class KnownFolder
        {
            public static readonly Guid ProgramFiles = new Guid( "905e63b6-c1bf-494e-b29c-65b732d3d21a" );
            public static readonly Guid ProgramFilesX86 = new Guid( "7C5A40EF-A0FB-4BFC-874A-C0F2E0B9FA8E" );
            public static readonly Guid Downloads = new Guid( "374DE290-123F-4565-9164-39C4925E467B" );
        }

        [StructLayout( LayoutKind.Sequential )]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout( LayoutKind.Sequential )]
        public struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public int uEdge;
            public RECT rc;
            public IntPtr lParam;
        }

        [DllImport( "user32.dll" )]
        public static extern int GetSystemMetrics( SystemMetric metric );

        [DllImport( "user32.dll" )]
        public static extern int GetSystemMetrics( int nIndex );

        [DllImport( "kernel32.dll", SetLastError = true )]
        [return: MarshalAs( UnmanagedType.Bool )]
        public static extern bool GetProductInfo( int dwOSMajorVersion, int dwOSMinorVersion, int dwSpMajorVersion, int dwSpMinorVersion, out int pdwReturnedProductType );

        /// <summary>
        /// The path comes back in memory the caller frees with Marshal.FreeCoTaskMem.
        /// </summary>
        [DllImport( "shell32.dll" )]
        public static extern int SHGetKnownFolderPath( [MarshalAs( UnmanagedType.LPStruct )] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath );

        [DllImport( "user32.dll" )]
        public static extern IntPtr GetShellWindow();

        [DllImport( "user32.dll" )]
        public static extern int GetWindowThreadProcessId( IntPtr hWnd, out int lpdwProcessId );

        [DllImport( "gdi32.dll" )]
        [return: MarshalAs( UnmanagedType.Bool )]
        public static extern bool DeleteObject( IntPtr hObject );

        [DllImport( "user32.dll", CharSet = CharSet.Unicode )]
        public static extern uint RegisterWindowMessage( string lpString );

        [DllImport( "shell32.dll" )]
        public static extern int SHAppBarMessage( TaskBarMsg dwMessage, ref APPBARDATA pData );

        [DllImport( "user32.dll", SetLastError = true )]
        [return: MarshalAs( UnmanagedType.Bool )]
        public static extern bool SetWindowPos( IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags );

        [DllImport( "user32.dll", SetLastError = true )]
        [return: MarshalAs( UnmanagedType.Bool )]
        public static extern bool SendNotifyMessage( IntPtr hWnd, int Msg, UIntPtr wParam, IntPtr lParam );

        /// <summary>
        /// Writes the driver's registry key name (its version) into strKey; 1 means done.
        /// </summary>
        [DllImport( TouchpadHelperDll, CharSet = CharSet.Unicode )]
        public static extern int GetTouchpadRegistryKey( StringBuilder strKey, int iSize );

        [DllImport( TouchpadHelperDll )]
        public static extern int GetTouchpadLaunchState( ref bool bLaunchState );

        [DllImport( TouchpadHelperDll )]
        public static extern int SetTouchpadLaunchState( bool bLaunchState );

        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 260 )]
            public string szDisplayName;
            [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 80 )]
            public string szTypeName;
        }

        [DllImport( "shell32.dll", CharSet = CharSet.Unicode )]
        private static extern IntPtr SHGetFileInfo( string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags );

        [DllImport( "user32.dll" )]
        private static extern bool DestroyIcon( IntPtr hIcon );

        /// <summary>
        /// The shell's icon for files of this name's type (the file need not exist), large or small;
        /// null when the shell has none.
        /// </summary>
        public static Icon GetIcon( string strFileName, bool bLargeIcon )
        {
            SHFILEINFO info = new SHFILEINFO();
            uint flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | ( bLargeIcon ? SHGFI_LARGEICON : SHGFI_SMALLICON );

            SHGetFileInfo( strFileName, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf( info ), flags );
            if ( info.hIcon == IntPtr.Zero )
            {
                return null;
            }

            Icon icon = (Icon)Icon.FromHandle( info.hIcon ).Clone();
            DestroyIcon( info.hIcon );
            return icon;
        }
    }
}
