namespace DaltaVex.Util
{
    public enum ProcessorArchitecture
    {
        X86,
        X64
    }

    public interface IEnvironment
    {
        bool Is64BitProcess { get; }

        /// <summary>
        /// The architecture of the operating system, whatever the bitness of this process.
        /// </summary>
        ProcessorArchitecture GetProcessorArchitecture();
    }
}
