/*
 * Read-only account snapshot holding a transfer status, used and free amounts as text, and a
 * percentage used, all set by the constructor.
 */
namespace DaltaVex.FileManager.DomainModel.Responses
{
    public class AccountStatus
    {
        public AccountStatus(TransferStatus transferStatus, string used, string free, double percentUsed)
        {
            TransferStatus = transferStatus;
            Used = used;
            Free = free;
            PercentUsed = percentUsed;
        }

        public TransferStatus TransferStatus
        {
            get;
            private set;
        }

        /// <summary>
        /// Used and Free are stored as given; nothing here parses them or checks them against
        /// PercentUsed.
        /// </summary>
        public string Used { get; private set; }

        public string Free { get; private set; }

        public double PercentUsed { get; private set; }
    }
}
