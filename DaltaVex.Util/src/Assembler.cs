using DaltaVex.DI;

namespace DaltaVex.Util
{
    /// <summary>
    /// Registers the Windows wrappers the file-manager modules take in their constructors.
    /// </summary>
    public class Assembler : IAssembler
    {
        public void RegisterDependencies()
        {
            Container.Instance.RegisterType<IProcessProvider, ProcessProvider>(true);
            Container.Instance.RegisterType<IRegistry, RegistryAccess>();
            Container.Instance.RegisterType<IEnvironment, WindowsEnvironment>(true);
            Container.Instance.RegisterType<IWinApi, WinApi>(true);
            Container.Instance.RegisterType<ISizeFormatter, SizeFormatter>(true);
        }
    }
}
