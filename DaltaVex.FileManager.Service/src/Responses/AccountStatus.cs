namespace DaltaVex.FileManager.Service.Responses
{
    /// <summary>
    /// Display snapshot. Used and Free are formatted text, or "??" when unknown, and PercentUsed is
    /// already rounded, or -1 when unknown.
    /// </summary>
    public class AccountStatus
    {
        public AccountStatus(TransferStatus transferStatus, string used, string free, double percentUsed)
        {
            TransferStatus = transferStatus;
            Used = used;
            Free = free;
            PercentUsed = percentUsed;
        }

        public TransferStatus TransferStatus { get; private set; }
        public string         Used           { get; private set; }
        public string         Free           { get; private set; }
        public double         PercentUsed    { get; private set; }
    }
}
