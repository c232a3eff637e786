/*
 * Creates a new, unconfigured FileManagerIPC on every GetNewInstance call, all sharing the
 * injected IWinApi. Each caller configures and disposes its own instance.
 */
using DaltaVex.Util;

namespace DaltaVex.FileManager.Util
{
    public class FileManagerIPCFactory : IFileManagerIPCFactory
    {
        private readonly IWinApi winApi;

        public FileManagerIPCFactory(IWinApi winApi)
        {
            this.winApi = winApi;
        }

        #region IFileManagerIPCFactory Members

        public IFileManagerIPC GetNewInstance()
        {
            return new FileManagerIPC(this.winApi);
        }

        #endregion
    }
}
