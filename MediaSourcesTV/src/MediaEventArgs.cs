using System;

namespace MediaSourcesTV
{
    /// <summary>
    /// Carries the item an IMediaListView selected or launched.
    /// </summary>
    public class MediaEventArgs : EventArgs
    {
        public MediaData Media { get; set; }
    }
}
