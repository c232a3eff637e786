/*
 * Declares the handler signature for workspace change events, carrying WorkspaceChangedEventArgs.
 */
namespace Evritra.SimpleTap.Events
{
    public delegate void WorkspaceChangedEventHandler(object sender, WorkspaceChangedEventArgs e);
}
