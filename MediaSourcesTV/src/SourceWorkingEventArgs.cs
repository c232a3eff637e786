using System;

namespace MediaSourcesTV
{
    /// <summary>
    /// Tells the host whether a source or the player is busy loading.
    /// </summary>
    public class SourceWorkingEventArgs : EventArgs
    {
        public bool IsBusy { get; set; }
    }
}
