/*
 * Keys the factory uses to choose each state's successor; Unknown starts the chain.
 */
namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public enum StateID
    {
        Unknown,
        NotInstalled,
        NotRunning,
        Initializing,
        Ready,
        NotInitiated,
    }
}
