/*
 * Transfer state carried by AccountStatus; FileManagerService always sets Unknown.
 */
namespace DaltaVex.FileManager.Service.Responses
{
    public enum TransferStatus
    {
        Unknown     = 0,
        Transfering = 1,
        BackedUp    = 2
    }
}
