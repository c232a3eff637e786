using System;
using System.Windows;
using System.Windows.Controls;
using DaltaVex.FileManager.DomainModel;
using DaltaVex.FileManager.Service;

namespace DaltaVex.FileManager.UI
{
    /// <summary>
    /// Shows the account usage and opens the client's screens; each button hands over to the
    /// client (or the browser) and then asks the host to close.
    /// </summary>
    public partial class FileManagerControl : UserControl, IControl
    {
        private readonly IFileManagerService fileManagerService;
        private readonly IAccount account;

        public FileManagerControl(IFileManagerService fileManagerService, IAccount account)
        {
            this.fileManagerService = fileManagerService;
            this.account = account;
            InitializeComponent();
            DataContext = fileManagerService.GetAccountStatus();
        }

        public event EventHandler CloseRequired;

        private void Run(Action action)
        {
            action();
            if (CloseRequired != null)
            {
                CloseRequired(this, EventArgs.Empty);
            }
        }

        private void OpenTargetApplication_Click(object sender, RoutedEventArgs e) { Run(fileManagerService.OpenTargetApplication); }

        private void OpenFolders_Click(object sender, RoutedEventArgs e) { Run(fileManagerService.OpenFolders); }

        private void OpenFileTransfer_Click(object sender, RoutedEventArgs e) { Run(fileManagerService.OpenFileTransfer); }

        private void OpenPreferences_Click(object sender, RoutedEventArgs e) { Run(fileManagerService.OpenPreferences); }

        private void OpenUpgrade_Click(object sender, RoutedEventArgs e) { Run(fileManagerService.OpenUpgrade); }

        private void OpenHome_Click(object sender, RoutedEventArgs e) { Run(fileManagerService.OpenHome); }

        private void OpenHelp_Click(object sender, RoutedEventArgs e) { Run(fileManagerService.OpenHelp); }

        private void Signup_Click(object sender, RoutedEventArgs e) { Run(account.Signup); }
    }
}
