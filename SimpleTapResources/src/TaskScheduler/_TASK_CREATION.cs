namespace TaskScheduler
{
    /// <summary>
    /// How RegisterTaskDefinition registers a task (taskschd.h values).
    /// </summary>
    public enum _TASK_CREATION
    {
        TASK_CREATE_OR_UPDATE = 6
    }
}
