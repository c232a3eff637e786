/*
 * Lets a popup attach itself to a workspace panel, detach, and expose its holder panel.
 */
using System.Windows.Controls;

namespace Evritra.SimpleTap
{
    public interface IWorkspacePopup
    {
        void RemoveFromWorkspace();
        void AddToWorkspace(Panel parent);
        Panel Holder { get; }
    }
}
