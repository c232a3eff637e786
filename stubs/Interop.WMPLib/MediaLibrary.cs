// Stand-in for the Windows Media Player library (WMPLib's media and playlist collections): the
// media files found under the given folders, and their Windows Media playlists (.wpl).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WMPLib
{
    internal class MediaLibrary : IWMPMediaCollection2, IWMPPlaylistCollection
    {
        private static readonly Dictionary<string, string> mediaTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".wmv", "video" }, { ".asf", "video" }, { ".avi", "video" }, { ".mp4", "video" }, { ".m4v", "video" },
            { ".mov", "video" }, { ".mpg", "video" }, { ".mpeg", "video" }, { ".mkv", "video" }, { ".dvr-ms", "video" }, { ".wtv", "video" },
            { ".wma", "audio" }, { ".mp3", "audio" }, { ".wav", "audio" }, { ".m4a", "audio" }, { ".aac", "audio" }, { ".mid", "audio" },
            { ".jpg", "photo" }, { ".jpeg", "photo" }, { ".png", "photo" }, { ".bmp", "photo" }, { ".gif", "photo" }, { ".tif", "photo" },
            { ".wpl", "playlist" },
        };

        private readonly List<Media> items = new List<Media>();
        private readonly List<Playlist> playlists = new List<Playlist>();

        /// <summary>
        /// Reads every media file under the folders (subfolders too); each .wpl file there is
        /// also a playlist, read after the media so its entries are the library's items.
        /// </summary>
        public MediaLibrary(IEnumerable<string> folders)
        {
            List<string> existing = folders.Where(Directory.Exists).ToList();
            PlaylistFolder = Path.Combine(existing.Count > 0 ? existing[0] : Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "Playlists");
            foreach (string file in existing.SelectMany(folder => Directory.GetFiles(folder, "*", SearchOption.AllDirectories)).OrderBy(file => TypeOf(file) == "playlist"))
            {
                if (mediaTypes.ContainsKey(Path.GetExtension(file)) && Find(file) == null)
                    AddFile(file);
            }
        }

        /// <summary>
        /// Where newPlaylist writes its files.
        /// </summary>
        public string PlaylistFolder { get; private set; }

        public IWMPMedia add(string bstrURL)
        {
            lock (items)
            {
                string path = Path.GetFullPath(bstrURL);
                if (!File.Exists(path))
                    throw new FileNotFoundException("No media file at this path.", path);
                return Find(path) ?? AddFile(path);
            }
        }

        public void remove(IWMPMedia pItem, bool varfDeleteFile)
        {
            lock (items)
            {
                Media media = pItem as Media;
                items.Remove(media);
                playlists.RemoveAll(playlist => playlist.LibraryItem == media);
                if (varfDeleteFile && media != null && File.Exists(media.sourceURL))
                    File.Delete(media.sourceURL);
            }
        }

        public IWMPPlaylist getByAttribute(string bstrAttribName, string bstrAttribVal)
        {
            return Query(media => Matches(media, bstrAttribName, bstrAttribVal), bstrAttribVal);
        }

        public IWMPPlaylist getByAttributeAndMediaType(string bstrAttribute, string bstrValue, string bstrMediaType)
        {
            return Query(media => Matches(media, bstrAttribute, bstrValue) && Matches(media, "MediaType", bstrMediaType), bstrValue);
        }

        public IWMPPlaylistArray getAll()
        {
            lock (items)
            {
                return new PlaylistArray(playlists.ToList());
            }
        }

        /// <summary>
        /// Writes an empty playlist file of that name and adds it to the library.
        /// </summary>
        public IWMPPlaylist newPlaylist(string bstrName)
        {
            lock (items)
            {
                Directory.CreateDirectory(PlaylistFolder);
                string path = Path.Combine(PlaylistFolder, bstrName + ".wpl");
                for (int n = 2; File.Exists(path); n++)
                    path = Path.Combine(PlaylistFolder, bstrName + " (" + n + ").wpl");
                Playlist.Write(path, bstrName, Enumerable.Empty<Media>());
                return ((Media)AddFile(path)).Playlist;
            }
        }

        internal Media ForFile(string path)
        {
            lock (items)
            {
                return Find(path) ?? new Media(path, TypeOf(path));
            }
        }

        private static string TypeOf(string path)
        {
            string type;
            return mediaTypes.TryGetValue(Path.GetExtension(path), out type) ? type : "other";
        }

        private Media Find(string path)
        {
            return items.FirstOrDefault(media => string.Equals(media.sourceURL, path, StringComparison.OrdinalIgnoreCase));
        }

        private IWMPMedia AddFile(string path)
        {
            Media media = new Media(path, TypeOf(path));
            items.Add(media);
            if (media.getItemInfo("MediaType") == "playlist")
            {
                media.Playlist = new Playlist(this, media);
                playlists.Add(media.Playlist);
            }
            return media;
        }

        private static bool Matches(Media media, string attribute, string value)
        {
            return string.Equals(media.getItemInfo(attribute), value, StringComparison.OrdinalIgnoreCase);
        }

        private IWMPPlaylist Query(Func<Media, bool> match, string name)
        {
            lock (items)
            {
                return new Playlist(name, items.Where(match).ToList());
            }
        }
    }

    internal class Media : IWMPMedia3
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Media(string path, string mediaType)
        {
            attributes["SourceURL"] = path;
            attributes["MediaType"] = mediaType;
            attributes["FileType"] = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
            attributes["Title"] = Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// The playlist this file holds, for a .wpl item.
        /// </summary>
        public Playlist Playlist { get; set; }

        public string sourceURL
        {
            get { return attributes["SourceURL"]; }
        }

        public string name
        {
            get { return attributes["Title"]; }
        }

        public string getItemInfo(string bstrItemName)
        {
            string value;
            return attributes.TryGetValue(bstrItemName, out value) ? value : string.Empty;
        }

        internal void SetItemInfo(string attribute, string value)
        {
            attributes[attribute] = value;
        }

        public int getAttributeCountByType(string bstrType, string bstrLanguage)
        {
            return attributes.ContainsKey(bstrType) ? 1 : 0;
        }

        public object getItemInfoByType(string bstrType, string bstrLanguage, int lIndex)
        {
            string value;
            return lIndex == 0 && attributes.TryGetValue(bstrType, out value) ? value : null;
        }
    }

    /// <summary>
    /// A list of media: a query's result, or a playlist file of the library.
    /// </summary>
    internal class Playlist : IWMPPlaylist
    {
        private readonly List<Media> entries;
        private string m_name;

        public Playlist(string name, List<Media> entries)
        {
            m_name = name;
            this.entries = entries;
        }

        /// <summary>
        /// Reads a playlist file (&lt;smil&gt;&lt;head&gt;&lt;title/&gt;&lt;/head&gt;&lt;body&gt;&lt;seq&gt;&lt;media src/&gt;...):
        /// its title, else the file name, and its entries, paths relative to the file's folder.
        /// </summary>
        public Playlist(MediaLibrary library, Media item)
        {
            LibraryItem = item;
            entries = new List<Media>();
            m_name = item.name;
            try
            {
                XDocument document = XDocument.Load(item.sourceURL);
                string title = (string)document.Descendants("title").FirstOrDefault();
                if (!string.IsNullOrEmpty(title))
                    m_name = title;
                string folder = Path.GetDirectoryName(item.sourceURL);
                foreach (XElement media in document.Descendants("media"))
                {
                    string src = (string)media.Attribute("src");
                    if (!string.IsNullOrEmpty(src))
                        entries.Add(library.ForFile(Path.GetFullPath(Path.Combine(folder, src))));
                }
            }
            catch (Exception)
            {
                // An unreadable file is an empty playlist named after the file.
            }
            item.SetItemInfo("Title", m_name);
        }

        /// <summary>
        /// The library item of the playlist file; null for a query's result.
        /// </summary>
        public Media LibraryItem { get; private set; }

        public int count
        {
            get { return entries.Count; }
        }

        /// <summary>
        /// Renaming a playlist file rewrites its title.
        /// </summary>
        public string name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                if (LibraryItem != null)
                {
                    Write(LibraryItem.sourceURL, value, entries);
                    LibraryItem.SetItemInfo("Title", value);
                }
            }
        }

        public IWMPMedia this[int lIndex]
        {
            get { return entries[lIndex]; }
        }

        public static void Write(string path, string title, IEnumerable<Media> entries)
        {
            new XDocument(new XElement("smil",
                new XElement("head", new XElement("title", title)),
                new XElement("body", new XElement("seq", entries.Select(media => new XElement("media", new XAttribute("src", media.sourceURL)))))))
                .Save(path);
        }
    }

    internal class PlaylistArray : IWMPPlaylistArray
    {
        private readonly List<Playlist> playlists;

        public PlaylistArray(List<Playlist> playlists)
        {
            this.playlists = playlists;
        }

        public int count
        {
            get { return playlists.Count; }
        }

        public IWMPPlaylist Item(int lIndex)
        {
            return playlists[lIndex];
        }
    }
}
