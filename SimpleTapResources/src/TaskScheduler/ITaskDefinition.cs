using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>
    /// A Task object is a combination of triggers, actions, and settings registered with the Task Scheduler service. The task may additionally contain security settings, registration information, automatically generated identification, and data that is not used by the Task Scheduler service.
    /// </summary>
	[ComImport, Guid("F5BC8FC5-536D-4F77-B852-FBC1356FDEB6")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITaskDefinition // from taskschd.h
	{
        /// <summary>
        /// Gets or sets additional settings that influence how Task Scheduler handles the task.
        /// </summary>
	    ITaskSettings Settings { [DispId(7)] [return: MarshalAs(UnmanagedType.Interface)] get; [DispId(7)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }

        /// <summary>
        /// Gets or sets the XML-formatted definition of the task.
        /// </summary>
	    string XmlText { [DispId(14)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(14)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
	}
}
