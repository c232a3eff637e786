/*
 * Exposes the file manager to callers as a thin layer over the target application. Initialize runs
 * the startup state chain from its entry point and returns whatever status that chain ends in.
 * GetAccountStatus turns raw usage and limit counts into display text and a percentage, and the
 * Open methods forward straight to the target application. The service keeps no state of its own
 * beyond its three injected collaborators.
 */
using System;
using DaltaVex.FileManager.DomainModel;
using DaltaVex.FileManager.Service.Responses;
using DaltaVex.FileManager.Service.StateMachine;
using DaltaVex.Util;

namespace DaltaVex.FileManager.Service
{
    public class FileManagerService : IFileManagerService
    {
        public FileManagerService(IStateFactory stateFactory, ITargetApplication targetApplication, ISizeFormatter sizeFormatter)
        {
            this.stateFactory = stateFactory;
            this.targetApplication = targetApplication;
            this.sizeFormatter = sizeFormatter;
        }

        public ServiceStatus Initialize()
        {
            // The factory maps Unknown to the not-installed check, so every call walks the whole
            // chain again from installation onward.
            return stateFactory.GetNextStateFor(StateID.Unknown).Process();
        }

        public AccountStatus GetAccountStatus()
        {
            // Either value may be -1, which this method treats as unknown and reports as "??" or a
            // percentage of -1.
            long usage = targetApplication.GetUsage();
            long limit = targetApplication.GetLimit();

            var used = usage != -1L
                           ? sizeFormatter.FormatSize(usage)
                           : UNKNOWN_SIZE;
            bool sizesKnown = limit != -1L && usage != -1L;

            // Example: usage 3 of limit 10 formats 7 as free, while usage 10 or more of limit 10
            // gives "0" without calling the formatter. The division for the percentage is reached
            // only when limit exceeds usage, so a limit of 0 with usage 0 gives 100 rather than
            // dividing by zero.
            var free = sizesKnown
                           ? (limit - usage) > 0L
                                 ? sizeFormatter.FormatSize(limit - usage)
                                 : EMPTY_SIZE
                           : UNKNOWN_SIZE;

            // Math.Round rounds halves to even, so usage 1 of limit 8 gives 12.5 and is reported
            // as 12. No free space reports 100, and an unknown limit or usage reports -1.
            var percentUsed = sizesKnown
                                  ? (limit - usage) > 0L
                                        ? Math.Round((double)(usage * 100L) / limit)
                                        : 100d
                                  : -1d;

            // TransferStatus is always Unknown here; only the sizes come from the target
            // application.
            return new AccountStatus(TransferStatus.Unknown, used, free, percentUsed);
        }

        public void OpenUpgrade()
        {
            targetApplication.OpenUpgrade();
        }

        public void OpenHome()
        {
            targetApplication.OpenHome();
        }

        public void OpenHelp()
        {
            targetApplication.OpenHelp();
        }

        public void OpenTargetApplication()
        {
            targetApplication.Open();
        }

        public void OpenFolders()
        {
            targetApplication.OpenFolders();
        }

        public void OpenFileTransfer()
        {
            targetApplication.OpenFileTransfer();
        }

        public void OpenPreferences()
        {
            targetApplication.OpenPreferences();
        }

        private const string UNKNOWN_SIZE = "??";
        private const string EMPTY_SIZE   = "0";

        private readonly IStateFactory       stateFactory;
        private readonly ITargetApplication  targetApplication;
        private readonly ISizeFormatter      sizeFormatter;
    }
}
