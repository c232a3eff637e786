// Stand-in for the Windows Media Player control (WMPLib.WindowsMediaPlayer): the player's media
// library, playlist collection and settings over the library this machine's media folders give.
using System;
using System.IO;
using System.Linq;
using Microsoft.WindowsAPICodePack.Shell;

namespace WMPLib
{
    public class WindowsMediaPlayer
    {
        private static MediaLibrary library;
        private static readonly object libraryLock = new object();

        private readonly MediaLibrary m_library;

        /// <summary>
        /// Every player of the process shares one library, read on first use from the folders of
        /// the Videos library (those added to it too) and the user's music folder.
        /// </summary>
        public WindowsMediaPlayer()
        {
            lock (libraryLock)
            {
                if (library == null)
                {
                    library = new MediaLibrary(ShellLibrary.Load(KnownFolders.VideosLibrary, true).Select(folder => folder.Path)
                        .Concat(new[] { Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) }));
                }
                m_library = library;
            }
        }

        public IWMPMediaCollection mediaCollection
        {
            get { return m_library; }
        }

        public IWMPPlaylistCollection playlistCollection
        {
            get { return m_library; }
        }

        public IWMPSettings settings
        {
            get { return new Settings(m_library); }
        }

        private class Settings : IWMPSettings2
        {
            private readonly MediaLibrary m_library;

            public Settings(MediaLibrary library)
            {
                m_library = library;
            }

            /// <summary>
            /// "none" and "read" are always granted; "full" (creating playlists) when the folder
            /// new playlists go to exists or can be made.
            /// </summary>
            public bool requestMediaAccessRights(string bstrDesiredAccess)
            {
                switch ((bstrDesiredAccess ?? string.Empty).ToLowerInvariant())
                {
                    case "none":
                    case "read":
                        return true;
                    case "full":
                        try
                        {
                            Directory.CreateDirectory(m_library.PlaylistFolder);
                            return true;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    default:
                        return false;
                }
            }
        }
    }
}
