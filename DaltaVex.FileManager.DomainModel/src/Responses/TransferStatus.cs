/*
 * Transfer state carried in AccountStatus; Unknown is the default value.
 */
namespace DaltaVex.FileManager.DomainModel.Responses
{
    public enum TransferStatus
    {
        Unknown,
        Transfering,
        BackedUp
    }
}
