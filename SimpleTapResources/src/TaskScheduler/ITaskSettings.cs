using System;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>
    /// Provides the settings that the Task Scheduler service uses to perform the task.
    /// </summary>
    [ComImport, Guid("8FD4711D-2D02-4C8C-87E3-EFF699DE127E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITaskSettings
    {
        /// <summary>
        /// Only Enabled is declared. DispId 14 binds it to the COM property.
        /// </summary>
        bool Enabled { [DispId(14)] get; [DispId(14)] [param: In] set; }
    }
}
