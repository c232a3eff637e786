/*
 * Detects, starts and drives the target application; the implementation here reports failures as
 * false, -1 or a log entry instead of throwing.
 */
namespace DaltaVex.FileManager.DomainModel
{
    public interface ITargetApplication
    {
        bool IsInstalled();

        bool IsRunning();

        bool IsReady();

        void Launch();

        long GetLimit();

        long GetUsage();

        void Open();

        void OpenUpgrade();

        void OpenHome();

        void OpenHelp();

        void OpenFolders();

        void OpenFileTransfer();

        void OpenPreferences();
    }
}
