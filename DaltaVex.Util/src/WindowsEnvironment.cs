namespace DaltaVex.Util
{
    public class WindowsEnvironment : IEnvironment
    {
        public bool Is64BitProcess
        {
            get { return System.Environment.Is64BitProcess; }
        }

        public ProcessorArchitecture GetProcessorArchitecture()
        {
            return System.Environment.Is64BitOperatingSystem ? ProcessorArchitecture.X64 : ProcessorArchitecture.X86;
        }
    }
}
