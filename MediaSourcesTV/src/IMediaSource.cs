/*
 * Contract for a pluggable media source. The source is initialized with the list view it fills and
 * exposes a Rank and a Heading. It reports activity, work, content to show or hide, and added
 * media through events. MediaType classifies files, with Other and Unknown as fallbacks.
 */
using System;
using System.Windows;

using System.Windows.Controls;

namespace MediaSourcesTV
{
    public interface IMediaSource
    {
        bool Initialize(IMediaListView mediaListView);
        void Uninitialize();
        int Rank { get; }
        string Heading { get; }
        Window Owner { get; set; }
        void SetSourceActive(bool isActive);
        /// <summary>
        /// Has the EventHandler&lt;MediaAddedEventArgs&gt; shape, so it can be subscribed to a
        /// MediaAdded event.
        /// </summary>
        void AddMedia(object sender, MediaAddedEventArgs eventArgs);
        event EventHandler SourceActive;
        event EventHandler<SourceWorkingEventArgs> SourceWorking;
        event EventHandler<ShowContentEventArgs> ShowContent;
        event EventHandler<ShowContentEventArgs> HideContent;
        event EventHandler<MediaAddedEventArgs> MediaAdded;
    }
    public enum MediaType
    {
        Music = 0, // music files
        Video = 1,
        Picture = 2,
        Other = 3, // catchall: all other files
        Unknown = 4, // unknown/unspecified file type
    }
}
