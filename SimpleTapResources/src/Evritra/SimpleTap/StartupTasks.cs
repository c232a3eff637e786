/*
 * Manages Windows Task Scheduler tasks that start SimpleTap at logon, through the Task Scheduler
 * COM interfaces, connected to the local scheduler with the current credentials. CreateStartupTask
 * registers a per-user task named from NEWTASKPATH, built from the RunAtStartupTask XML resource
 * with the current account substituted, unless the legacy OLDTASKPATH task exists.
 * RemovePerUserStartupTasks deletes the whole Evritra\SimpleTap folder with every task in it. Both
 * methods log exceptions and return false instead of throwing.
 */
using System;
using System.IO;
using System.Globalization;

using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;
using TilesLogInfo = Evritra.SimpleTapResources.TilesLogInfo;
using TaskScheduler;

namespace Evritra.SimpleTap
{
  public static class StartupTasks
  {
    /// <summary>
    /// Legacy task path; if a task exists here, CreateStartupTask registers no per-user task.
    /// </summary>
    const string OLDTASKPATH = @"Evritra\SimpleTap\Watermark Launcher";
    /// <summary>
    /// {0} is DOMAIN.USER, giving e.g. "Evritra\SimpleTap\Start SimpleTap for DOMAIN.USER".
    /// </summary>
    const string NEWTASKPATH = @"Evritra\SimpleTap\Start SimpleTap for {0}";

    /// <summary>
    /// Stops and deletes every task in the Evritra\SimpleTap folder, then deletes the folder. Also
    /// returns true when the folder doesn't exist.
    /// </summary>
    public static bool RemovePerUserStartupTasks()
    {
      bool bRemoved = false;

      try
      {
        // Create a new instance of the TaskService and connect 
        TaskScheduler.TaskScheduler taskService = new TaskScheduler.TaskScheduler();
        taskService.Connect(null, null, null, null);

        ITaskFolder taskFolder = null;
        try
        {
          // The folder is Evritra\SimpleTap, so every user's task in it is removed. A missing
          // folder counts as already removed.
          taskFolder = taskService.GetFolder(Path.GetDirectoryName(NEWTASKPATH));
        }
        catch (FileNotFoundException) { }
        catch (DirectoryNotFoundException) { }


        if (taskFolder != null)
        {
          IRegisteredTaskCollection tasks = taskFolder.GetTasks(0);
          // Task Scheduler collections are indexed from 1, so the index runs from Count down to 1.
          for (int nIndex = tasks.Count; nIndex > 0; nIndex--)
          {
            // Any running instance is stopped before its task is deleted.
            tasks[nIndex].Stop(0);
            taskFolder.DeleteTask(tasks[nIndex].Name, 0);
          }

          ITaskFolder parentFolder = taskService.GetFolder(@"\");
          // The folder is removed through the root folder, using taskFolder's full path, after its
          // tasks were deleted above.
          parentFolder.DeleteFolder(taskFolder.Path, 0);
        }

        bRemoved = true;
      }
      catch (Exception e)
      {
        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);
      }


      return bRemoved;
    }

    /// <summary>
    /// Returns true when the legacy task already exists or the per-user task was registered.
    /// bEnable is applied only to a newly registered task.
    /// </summary>
    public static bool CreateStartupTask(bool bEnable)
    {
      bool bCreated = false;

      try
      {
        // Create a new instance of the TaskService and connect 
        TaskScheduler.TaskScheduler taskService = new TaskScheduler.TaskScheduler();
        taskService.Connect(null, null, null, null);

        ITaskFolder parentFolder = taskService.GetFolder(@"\");

        IRegisteredTask oldTask = null;
        // For example, domain D and user U give "Evritra\SimpleTap\Start SimpleTap for D.U".
        string individualTaskPath = string.Format(CultureInfo.InvariantCulture, NEWTASKPATH, Environment.UserDomainName + "." + Environment.UserName);

        try
        {
          // Any lookup failure leaves oldTask null, so a new per-user task is then registered.
          oldTask = parentFolder.GetTask(OLDTASKPATH);
        }
        catch (FileNotFoundException) { }
        catch (Exception) { }

        try
        {
          parentFolder.GetTask(individualTaskPath);
        }
        catch (FileNotFoundException) { }
        catch (Exception) { }

        if (oldTask == null)
        {
          // Create a new task definition and assign properties
          ITaskDefinition taskDefinition = taskService.NewTask(0);
          // Registration uses TASK_CREATE_OR_UPDATE, so an existing per-user task with the same
          // name is replaced; it runs with the interactive logon token.
          if (taskDefinition != null)
          {
            // The template's DOMAIN\USERNAME placeholder becomes the current account, e.g. D\U.
            taskDefinition.XmlText = Resources.RunAtStartupTask.Replace("DOMAIN\\USERNAME", Environment.UserDomainName + "\\" + Environment.UserName);

            // Enabled is set after XmlText so that bEnable, not the template, decides whether the
            // task is enabled.
            taskDefinition.Settings.Enabled = bEnable;

            // Register the task in the task folder
            parentFolder.RegisterTaskDefinition(individualTaskPath, taskDefinition, (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE, null, null, _TASK_LOGON_TYPE.TASK_LOGON_INTERACTIVE_TOKEN, "");

            bCreated = true;
          }
        }
        else
        {
          bCreated = true;
        }
      }
      catch (Exception e)
      {
        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);
      }

      return bCreated;
    }

  }
}
