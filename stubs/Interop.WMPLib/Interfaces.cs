// Stand-in for the Windows Media Player type library (WMPLib): the interfaces of the player,
// its media library, playlists and settings that the TV add-on calls.
namespace WMPLib
{
    /// <summary>
    /// One item of the library. Attribute names are matched in any case; a missing one reads "".
    /// </summary>
    public interface IWMPMedia
    {
        string sourceURL { get; }
        string name { get; }
        string getItemInfo(string bstrItemName);
    }

    public interface IWMPMedia3 : IWMPMedia
    {
        int getAttributeCountByType(string bstrType, string bstrLanguage);
        object getItemInfoByType(string bstrType, string bstrLanguage, int lIndex);
    }

    /// <summary>
    /// A picture attribute (WM/Picture) of a media item.
    /// </summary>
    public interface IWMPMetadataPicture
    {
        string URL { get; }
    }

    public interface IWMPPlaylist
    {
        int count { get; }
        string name { get; set; }
        IWMPMedia this[int lIndex] { get; }
    }

    public interface IWMPPlaylistArray
    {
        int count { get; }
        IWMPPlaylist Item(int lIndex);
    }

    public interface IWMPPlaylistCollection
    {
        IWMPPlaylistArray getAll();
        IWMPPlaylist newPlaylist(string bstrName);
    }

    public interface IWMPMediaCollection
    {
        IWMPMedia add(string bstrURL);
        void remove(IWMPMedia pItem, bool varfDeleteFile);
        IWMPPlaylist getByAttribute(string bstrAttribName, string bstrAttribVal);
    }

    public interface IWMPMediaCollection2 : IWMPMediaCollection
    {
        IWMPPlaylist getByAttributeAndMediaType(string bstrAttribute, string bstrValue, string bstrMediaType);
    }

    public interface IWMPSettings
    {
    }

    public interface IWMPSettings2 : IWMPSettings
    {
        bool requestMediaAccessRights(string bstrDesiredAccess);
    }
}
