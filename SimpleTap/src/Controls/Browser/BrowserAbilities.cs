/*
 * Describes what an embedded browser may do and which mode it is in, and defines how a host
 * receives its close, expand and collapse requests, each passed the browser itself.
 */
using System;
using System.Windows;

namespace Evritra.SimpleTap.Controls.Browser
{
    /// <summary>
    /// As a struct, each copy is independent; the flags default to false, FullScreenMode to None
    /// and MiniSize to a zero Size.
    /// </summary>
    public struct BrowserAbilities
    {
        public bool CanMinimize;
        public bool CanMaximize;
        public bool CanClose;
        public bool CanNavigateForward;
        public bool CanNavigateBackward;
        public bool CanRefresh;
        public bool HideBrowserToolbar;
        public FullScreenTypes FullScreenMode;
        public Size MiniSize;
    }

    public enum BrowserModes
    {
        Mini,
        FullScreen
    }

    public enum FullScreenTypes
    {
        None,
        WithToolbar,
        WithoutToolbar,
        Windowed
    }

    public interface IBrowserConnection
    {
        void Close(EmbeddedBrowser browser);
        void Expand(EmbeddedBrowser browser, Uri address);
        void Collapse(EmbeddedBrowser browser, Uri address);
    }
}
