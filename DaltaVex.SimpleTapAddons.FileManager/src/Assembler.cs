/*
 * Registers a Logger<FileManagerTile> instance with the shared dependency container under the
 * ILogger<FileManagerTile> service type.
 */
using DaltaVex.DI;
using DaltaVex.FileManager.Util;
using DaltaVex.Util;

namespace DaltaVex.SimpleTapAddons.FileManager
{
    public class Assembler : IAssembler
    {
        public void RegisterDependencies()
        {
            Container.Instance.RegisterInstance<ILogger<FileManagerTile>, Logger<FileManagerTile>>(new Logger<FileManagerTile>());
        }
    }
}
