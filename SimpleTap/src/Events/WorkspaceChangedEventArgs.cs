/*
 * Carries the workspace index that was switched to; it is set once in the constructor and is
 * read-only after that.
 */
namespace Evritra.SimpleTap.Events
{
    using System;

    public class WorkspaceChangedEventArgs : EventArgs
    {
        public int IndexChangedTo { get; private set; }

        public WorkspaceChangedEventArgs(int index)
        {
            IndexChangedTo = index;
        }
    }// public class WorkspaceChangedEventArgs : EventArgs
}
