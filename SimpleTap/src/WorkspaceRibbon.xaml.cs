using System.Windows.Controls;

namespace Evritra.SimpleTap
{
    public sealed partial class WorkspaceRibbonControl : UserControl
    {
    }
}
