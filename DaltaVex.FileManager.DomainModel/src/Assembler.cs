/*
 * Registers the account and target-application implementations with the shared container, plus one
 * logger instance for each; RegisterDependencies must run before these interfaces are resolved.
 */
namespace DaltaVex.FileManager.DomainModel
{
    using DaltaVex.DI;
    using DaltaVex.FileManager.Util;
    using DaltaVex.Util;

    public class Assembler : IAssembler
    {
        public void RegisterDependencies()
        {
            Container.Instance.RegisterType<IAccount, Account>(true);
            Container.Instance.RegisterType<ITargetApplication, DaltaVexFileManager>(true);

            Container.Instance.RegisterInstance<ILogger<Account>, Logger<Account>>(new Logger<Account>());
            Container.Instance.RegisterInstance<ILogger<DaltaVexFileManager>, Logger<DaltaVexFileManager>>(new Logger<DaltaVexFileManager>());
        }
    }
}
