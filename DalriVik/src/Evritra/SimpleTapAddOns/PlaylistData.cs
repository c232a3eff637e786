namespace Evritra.SimpleTapAddOns
{
    /// <summary>
    /// Returns either a list of media sources or a list of playlists
    /// </summary>
    public class PlaylistData
    {
        /// <summary>
        /// The name of the playlist or media source
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The media sources or playlists under this playlist
        /// </summary>
        public object Data { get; set; }
    }
}
