/*
 * Final result of running the state chain from Initialize.
 */
namespace DaltaVex.FileManager.Service.Responses
{
    public enum ServiceStatus
    {
        ReadyForOperation,
        NotReadyForOperation
    }
}
