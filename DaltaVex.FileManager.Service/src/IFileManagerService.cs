/*
 * Operations callers use: a readiness check, an account status snapshot, and seven commands that
 * open parts of the target application.
 */
using DaltaVex.FileManager.Service.Responses;

namespace DaltaVex.FileManager.Service
{
    public interface IFileManagerService
    {
        ServiceStatus Initialize();
        AccountStatus GetAccountStatus();
        void OpenUpgrade();
        void OpenHome();
        void OpenHelp();
        void OpenTargetApplication();
        void OpenFolders();
        void OpenFileTransfer();
        void OpenPreferences();
    }
}
