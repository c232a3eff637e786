using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>
    /// The Task Scheduler service object: new TaskScheduler() creates the COM class and hands back
    /// its ITaskService.
    /// </summary>
    [ComImport, Guid("2FABA4C7-4DA9-4013-9697-20CC3FD40F85"), CoClass(typeof(TaskSchedulerClass))]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface TaskScheduler : ITaskService
    {
    }

    [ComImport, Guid("0F87369F-A4E5-4CFC-BD3E-73E6154572DD"), ClassInterface(ClassInterfaceType.None)]
    public class TaskSchedulerClass
    {
    }
}
