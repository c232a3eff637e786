namespace Evritra.SimpleTap.AddonInfo
{
    /// <summary>
    /// What kind of tile the host builds for a TileInfo. The UPPERCASE names, and the older names
    /// Product (a launcher) and Dynamic (a plug-in, whose face the add-on draws), are the same
    /// values under other names. In tile XML the type is written by name, in any letter case.
    /// </summary>
    public enum TileType
    {
        Launcher,
        Slider,
        Toggle,
        Plugin,
        ThirdPartyPlugin,
        Normal,

        LAUNCHER = Launcher,
        SLIDER = Slider,
        TOGGLE = Toggle,
        PLUGIN = Plugin,
        THIRDPARTY = ThirdPartyPlugin,
        Product = Launcher,
        Dynamic = Plugin
    }

    /// <summary>
    /// What a launcher tile opens. ProvidedByFile, 0, is a plain launcher of the file in
    /// TileInfo.Assembly (a user's custom tile); the browser kinds open the address in
    /// TileInfo.Parameters.
    /// </summary>
    public enum SpecialLauncherTile
    {
        ProvidedByFile,
        Lock,
        Suspend,
        RedirectedToDefaultBrowser,
        ContainedBrowser,
        InvalidBrowser,
        Home,
        Camera,
        Label,
        Image,
        Whiteboard,
        WorkspaceClipboard,
        UserContent,

        CustomTile = ProvidedByFile,
        LOCK = Lock,
        SUSPEND = Suspend,
        EXTERNAL_BROWSER = RedirectedToDefaultBrowser,
        CONTAINED_BROWSER = ContainedBrowser,
        IframeBrowser = ContainedBrowser
    }

    /// <summary>
    /// How the built-in browser shows a page.
    /// </summary>
    public enum ContainedBrowserType
    {
        Inline,
        FullScreen,
        Flyout,
        PopOut,
        PopIn
    }

    public enum ThemeTypes
    {
        Internal,
        CustomBackground
    }

    public enum SubpackageType
    {
        Theme
    }
}
