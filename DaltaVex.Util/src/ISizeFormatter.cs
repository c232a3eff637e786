namespace DaltaVex.Util
{
    public interface ISizeFormatter
    {
        /// <summary>
        /// A byte count as text for the user, in the largest unit that keeps it at 1 or more.
        /// </summary>
        string FormatSize(long bytes);
    }
}
