using System;
using System.Runtime.InteropServices;

namespace DaltaVex.Util
{
    /// <summary>
    /// LoadLibrary, GetProcAddress and FreeLibrary of kernel32 (Windows only).
    /// </summary>
    public class WinApi : IWinApi
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        public IntPtr LoadDll(string path)
        {
            return LoadLibrary(path);
        }

        public IntPtr GetProcedureAddress(IntPtr module, string procedureName)
        {
            return GetProcAddress(module, procedureName);
        }

        public void FreeDll(IntPtr module)
        {
            if (module != IntPtr.Zero)
            {
                FreeLibrary(module);
            }
        }
    }
}
