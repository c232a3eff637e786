using DaltaVex.FileManager.DomainModel;
using DaltaVex.FileManager.Service;

namespace DaltaVex.FileManager.UI
{
    public class ControlFactory : IControlFactory
    {
        private readonly IFileManagerService fileManagerService;
        private readonly IAccount account;

        public ControlFactory(IFileManagerService fileManagerService, IAccount account)
        {
            this.fileManagerService = fileManagerService;
            this.account = account;
        }

        public IControl NewInstance()
        {
            return new FileManagerControl(fileManagerService, account);
        }
    }
}
