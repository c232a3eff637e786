using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Evritra.SimpleTap.AddOns
{
    /// <summary>
    /// What the host offers an add-on: the main window's shown and hidden events.
    /// </summary>
    public interface IAddOnHost
    {
        event EventHandler MainWindowShown;
        event EventHandler MainWindowHidden;
    }

    /// <summary>
    /// Called by the host when it loads an add-on; false from Initialize makes the host drop it.
    /// </summary>
    public interface IAddOnInit
    {
        bool Initialize(IAddOnHost host, StringDictionary stringTable);
        void Uninitialize();
    }

    /// <summary>
    /// A tile whose face and panel an add-on supplies. Rectangles are in screen coordinates.
    /// </summary>
    public interface IPluggableTile : IAddOnInit
    {
        event ClosingUIEventHandler ClosingUI;
        bool IsApplicable { get; }
        object TileContent { get; }
        Control ShowUI(Rect containerRect, Rect tileRect);
        Container UIContainer { get; }
        Position UIPosition { get; }
        Brush UIFill { get; }
        Brush UIStroke { get; }
        double UIStrokeThickness { get; }
        void AdjustUI(Rect tileRect, Rect tileUIRect);
        void HideUI();
    }

    /// <summary>
    /// A theme add-on: the host shows ThemeUI behind the tiles.
    /// </summary>
    public interface IPluggableTheme : IAddOnInit
    {
        UserControl ThemeUI { get; }
    }

    public delegate void ClosingUIEventHandler(object sender, ClosingUIEventArgs args);

    public class ClosingUIEventArgs : EventArgs
    {
        /// <summary>
        /// True when closing the add-on's panel should also hide the host's main window.
        /// </summary>
        public bool CloseMainWindow { get; set; }
    }

    /// <summary>
    /// Where the host shows an add-on's panel.
    /// </summary>
    public enum Container
    {
        Application,
        Bottom,
        Canvas,
        Desktop,
        FullScreen,
        FullScreenBrowser,
        FullScreenMobile,
        IndicatorBar,
        InfoBubblePopIn,
        Inline,
        MessageContent,
        PopOut,
        Tile
    }

    /// <summary>
    /// Where the panel stands against its tile or the screen.
    /// </summary>
    public enum Position
    {
        Bottom,
        BottomLeft,
        BottomRight,
        Custom,
        East,
        EastCenter,
        Left,
        North,
        NorthCenter,
        NorthEast,
        NorthWest,
        Settings,
        South,
        SouthCenter,
        SouthEast,
        SouthWest,
        West,
        WestCenter
    }
}
