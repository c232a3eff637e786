/*
 * Registers the file manager service and the target application state factory with the shared DI
 * container, passing true for each.
 */
using DaltaVex.DI;
using DaltaVex.FileManager.Service.StateMachine;

namespace DaltaVex.FileManager.Service
{
    public class Assembler : IAssembler
    {
        public void RegisterDependencies()
        {
            Container.Instance.RegisterType<IFileManagerService, FileManagerService>(true);
            Container.Instance.RegisterType<IStateFactory, TargetAppStateFactory>(true);
        }
    }
}
