/*
 * Identifies each chain step; Unknown is the entry point before any check.
 */
namespace DaltaVex.FileManager.Service.StateMachine
{
    public enum StateID
    {
        Unknown,
        NotInstalled,
        NotRunning,
        Initializing,
        Ready
    }
}
