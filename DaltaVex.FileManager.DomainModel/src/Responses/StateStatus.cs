/*
 * Results that a Process call in the state chain returns to its caller.
 */
namespace DaltaVex.FileManager.DomainModel.Responses
{
    public enum StateStatus
    {
        ReadyForOperation,
        NotReadyForOperation,
        NotInstalled,
        Initializing,
        SetupNotInitiated,
    }
}
