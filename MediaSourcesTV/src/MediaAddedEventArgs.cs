using System;

namespace MediaSourcesTV
{
    /// <summary>
    /// Names the file a source is asked to add to its library.
    /// </summary>
    public class MediaAddedEventArgs : EventArgs
    {
        public string FileName { get; set; }
    }
}
