using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>
    /// COM interface bound to the Task Scheduler folder type by its GUID. Each member is tied to
    /// its COM counterpart by its DispId, so the GUID and DispIds must not change. Path is the
    /// default member for late-bound access. The reserved flags parameters must be 0. In
    /// RegisterTaskDefinition, flags takes a TASK_CREATION value. UserId, password and sddl are
    /// sent as VARIANTs, so a null goes over as an empty VARIANT, and sddl may be left out.
    /// LogonType is sent as the ordinal of _TASK_LOGON_TYPE, so that enum's order must follow the
    /// service's values.
    /// </summary>
    [ComImport, Guid("8CFAC062-A080-4C15-9A88-AA7C2AF80DFC"), DefaultMember("Path")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITaskFolder
    {
        /// <summary>
        /// Gets the name that is used to identify the folder that contains a task.
        /// </summary>
        string Path { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        
        /// <summary>
        /// Deletes a folder and all the subfolders and tasks in the folder.
        /// </summary>
        /// <param name="subFolderName">The name of the subfolder to be removed at the path.</param>
        /// <param name="flags">This parameter is reserved for future use and must be 0.</param>
        [DispId(6)]
        void DeleteFolder([MarshalAs(UnmanagedType.BStr)] string subFolderName, [In] int flags);
        
        /// <summary>
        /// Retrieves a specified task in the folder.
        /// </summary>
        /// <param name="Path">Specifies the name of the task to be.</param>
        /// <returns>An IRegisteredTask representing the retrieved task.</returns>
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRegisteredTask GetTask([In, MarshalAs(UnmanagedType.BStr)] string Path);

        /// <summary>
        /// Gets the collection of tasks in the current folder.
        /// Retrieves all the tasks in the current folder.
        /// </summary>
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRegisteredTaskCollection GetTasks([In] int flags);

        /// <summary>
        /// Deletes the specified task from the folder.
        /// </summary>
        /// <param name="Name">The name of the task that is specified when the task was registered. If the Flags parameter of the RegisterTask method specified TASK_CREATE_OR_UPDATE, specify the same path used to register the task.</param>
        /// <param name="flags">This parameter is reserved for future use and must be 0.</param>
        [DispId(9)]
        void DeleteTask([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] int flags);
        
        /// <summary>
        /// Saves a task definition created by using the Task Scheduler service.
        /// You can also register a task definition that has been modified and registered previously.
        /// </summary>
        /// <param name="Path">Specifies the path of the task.</param>
        /// <param name="pDefinition">Specifies the ITaskDefinition object of the registered task.</param>
        /// <param name="flags">Specifies a TASK_CREATION value that defines how the task is to be created.</param>
        /// <param name="UserId">Specifies the user credentials that are used to register the task. </param>
        /// <param name="password">Specifies the password for userId that is used to register the task.</param>
        /// <param name="LogonType">Specifies the logon type that the task service uses to run the tasks in the task.</param>
        /// <param name="sddl">Specifies the security descriptor for the task. This parameter is optional.</param>
        /// <returns>An IRegisteredTask object for the newly registered task.</returns>
        [DispId(0x0000000B)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRegisteredTask RegisterTaskDefinition([In, MarshalAs(UnmanagedType.BStr)] string Path, [In, MarshalAs(UnmanagedType.Interface)] ITaskDefinition pDefinition, [In] int flags, [In, MarshalAs(UnmanagedType.Struct)] object UserId, [In, MarshalAs(UnmanagedType.Struct)] object password, [In] _TASK_LOGON_TYPE LogonType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object sddl);
    }
}
