using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>
    /// Provides methods and properties that enable an action to be performed on a registered task.
    /// </summary>
    [ComImport, Guid("9C86F320-DEE3-4DD1-B972-A303F26B061E"), DefaultMember("Path"),]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRegisteredTask
    {
        /// <summary>
        /// Read-only name of the registered task. The DispId binds it to the COM property and must
        /// not change.
        /// </summary>
        string Name { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Stops the instances of the task that are currently running.
        /// </summary>
        /// <param name="flags">This parameter is reserved for future use and must be 0.</param>
        [DispId(0x00000011)]
        void Stop([In] int flags);
    }
}
