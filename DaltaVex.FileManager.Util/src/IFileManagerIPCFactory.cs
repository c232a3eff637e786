/*
 * Contract for obtaining a new IFileManagerIPC object per call.
 */
namespace DaltaVex.FileManager.Util
{
    public interface IFileManagerIPCFactory
    {
        IFileManagerIPC GetNewInstance();
    }
}
