using System;

namespace DaltaVex.Util
{
    /// <summary>
    /// Native library loading. Failures come back as IntPtr.Zero, as the Windows calls give them.
    /// </summary>
    public interface IWinApi
    {
        IntPtr LoadDll(string path);

        IntPtr GetProcedureAddress(IntPtr module, string procedureName);

        void FreeDll(IntPtr module);
    }
}
