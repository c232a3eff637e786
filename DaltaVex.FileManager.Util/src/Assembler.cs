/*
 * Registers FileManagerIPCFactory in the shared dependency container as the implementation to
 * supply wherever IFileManagerIPCFactory is requested.
 */
using DaltaVex.DI;
using DaltaVex.Util;

namespace DaltaVex.FileManager.Util
{
	public class Assembler : IAssembler
	{
        #region IAssembler Members

        public void RegisterDependencies()
        {
            Container.Instance.RegisterType<IFileManagerIPCFactory, FileManagerIPCFactory>(true);
        }

        #endregion
	}
}
