using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>
    /// The root object to access task schedulers.
    /// </summary>
	[ComImport, Guid("2FABA4C7-4DA9-4013-9697-20CC3FD40F85"), DefaultMember("TargetServer")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITaskService // from taskschd.h
	{
        /// <summary>
        /// Gets a folder of registered tasks.
        /// </summary>
        /// <param name="Path">The full path to the folder. </param>
        /// <returns>An ITaskFolder interface that represents the folder.</returns>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaskFolder GetFolder([In, MarshalAs(UnmanagedType.BStr)] string Path);

        /// <summary>
        /// The ITaskService::NewTask method creates a new empty task definition object that is for use in creating a new task. The new task definition object must then be populated with settings by setting its properties and adding triggers and actions before the task can be registered with the Task Scheduler service.
        /// </summary>
        /// <param name="flags">This parameter is reserved for future use and must be 0.</param>
        /// <returns>The ITaskDefinition interface for the new task definition object.</returns>  
	    [DispId(3)]
	    [return: MarshalAs(UnmanagedType.Interface)]
	    ITaskDefinition NewTask([In] uint flags);

        /// <summary>
        /// The ITaskService::Connect method connects to the Task Scheduler service and creates objects in the task namespace that you can use to manage tasks.
        /// </summary>
        /// <param name="serverName">The name of the computer on which to connect to the Task Scheduler service. If not specified, the local computer is specified by default.</param>
        /// <param name="user">The user of the Task Scheduler to connect. If not specified, the currently logged-on user is used.</param>
        /// <param name="domain">The domain of the user. If not specified, the currently logged-on domain (computer name) is used.</param>
        /// <param name="password">The password of the user. Pass the empty string if the user has no password.</param>
	    [DispId(4)]
	    void Connect([In, Optional, MarshalAs(UnmanagedType.Struct)] object serverName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object user, [In, Optional, MarshalAs(UnmanagedType.Struct)] object domain, [In, Optional, MarshalAs(UnmanagedType.Struct)] object password);
	}
}
