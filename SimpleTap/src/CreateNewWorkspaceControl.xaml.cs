using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTapResources.StringTables;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// The button shown beside the workspaces when zoomed out: it adds a workspace on the right.
    /// </summary>
    public partial class CreateNewWorkspaceControl : UserControl
    {
        public CreateNewWorkspaceControl()
        {
            InitializeComponent();
        }

        public bool Init()
        {
            textCreateNewWorkspace.Text = StringTable.createNewWorkspace;
            return true;
        }

        private void btnCreateNewWorkspace_Click(object sender, RoutedEventArgs e)
        {
            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                if (!SimpleTapStatus.SimpleTapDesktop.AddNewWorkspace(NewWorkspaceLocation.Right))
                {
                    CLog.writeError("Unable to add a workspace", TilesLogInfo.methodName());
                }
            }
            e.Handled = true;
        }
    }
}
