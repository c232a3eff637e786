using System.Runtime.InteropServices;

namespace Evritra.Api.Lock
{
    /// <summary>
    /// Locks the workstation, as Windows does on Win+L.
    /// </summary>
    public static class Lock
    {
        [DllImport("user32.dll", EntryPoint = "LockWorkStation", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeLockWorkStation();

        /// <summary>
        /// True when the lock was started; false when the system refused.
        /// </summary>
        public static bool LockWorkStation()
        {
            return NativeLockWorkStation();
        }
    }
}
