using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evritra.SimpleTap.AddOns;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTap.Controls.Browser;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// The built-in add-on behind contained-browser tiles (Assembly "containedbrowser"): it shows
    /// the tile's address in an EmbeddedBrowser, placed as the settings' default mode says.
    /// </summary>
    public class ContainedBrowser : IPluggableTile, IBrowserConnection
    {
        private const double MiniSizeShare = 0.6;

        private readonly ContainedBrowserSettings m_settings;
        private readonly TileInfo m_tileInfo;
        private EmbeddedBrowser m_browser;
        private Rect m_containerRect;

        public event ClosingUIEventHandler ClosingUI;

        public ContainedBrowser(ContainedBrowserSettings settings, TileInfo tileInfo)
        {
            m_settings = settings;
            m_tileInfo = tileInfo;
        }

        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {
            return true;
        }

        public void Uninitialize()
        {
            HideUI();
        }

        /// <summary>
        /// Only a tile with an absolute address can be shown.
        /// </summary>
        public bool IsApplicable
        {
            get
            {
                Uri address;
                return m_settings != null && Uri.TryCreate(m_settings.Url, UriKind.Absolute, out address);
            }
        }

        /// <summary>
        /// The tile shows its own image.
        /// </summary>
        public object TileContent
        {
            get { return null; }
        }

        public Container UIContainer
        {
            get
            {
                switch (DefaultMode)
                {
                    case ContainedBrowserType.FullScreen:
                        return Container.FullScreenBrowser;
                    case ContainedBrowserType.Flyout:
                        return Container.Canvas;
                    case ContainedBrowserType.PopOut:
                        return Container.PopOut;
                    case ContainedBrowserType.PopIn:
                        return Container.InfoBubblePopIn;
                    default:
                        return Container.Inline;
                }
            }
        }

        public Position UIPosition
        {
            get { return Position.EastCenter; }
        }

        public Brush UIFill
        {
            get { return Brushes.Black; }
        }

        public Brush UIStroke
        {
            get { return Brushes.White; }
        }

        public double UIStrokeThickness
        {
            get { return 1.0; }
        }

        public Control ShowUI(Rect containerRect, Rect tileRect)
        {
            m_containerRect = containerRect;
            BrowserModes mode = (ContainedBrowserType.FullScreen == DefaultMode) ? BrowserModes.FullScreen : BrowserModes.Mini;

            BrowserAbilities abilities = new BrowserAbilities();
            abilities.CanClose = true;
            abilities.CanNavigateBackward = true;
            abilities.CanNavigateForward = true;
            abilities.CanRefresh = true;
            abilities.MiniSize = MiniSize;

            m_browser = new EmbeddedBrowser(this, new Uri(m_settings.Url, UriKind.Absolute), mode, abilities);
            // Inline and full-screen browsers fill the panel they are shown in; the others keep
            // the mini size.
            m_browser.ResizeTo((ContainedBrowserType.Inline == DefaultMode || BrowserModes.FullScreen == mode) ? containerRect.Size : abilities.MiniSize);
            m_browser.Show();
            return m_browser;
        }

        public void AdjustUI(Rect tileRect, Rect tileUIRect)
        {
        }

        public void HideUI()
        {
            if (m_browser != null)
            {
                m_browser.Hide();
                m_browser = null;
            }
        }

        public void Close(EmbeddedBrowser browser)
        {
            ClosingUIEventHandler closing = ClosingUI;
            if (closing != null)
            {
                closing(this, new ClosingUIEventArgs() { CloseMainWindow = false });
            }
        }

        public void Expand(EmbeddedBrowser browser, Uri address)
        {
            browser.ResizeTo(m_containerRect.Size);
        }

        public void Collapse(EmbeddedBrowser browser, Uri address)
        {
            browser.ResizeTo(MiniSize);
        }

        private ContainedBrowserType DefaultMode
        {
            get
            {
                return (m_settings != null && m_settings.DefaultMode != null) ? m_settings.DefaultMode.Value : ContainedBrowserType.Inline;
            }
        }

        private Size MiniSize
        {
            get { return new Size(m_containerRect.Width * MiniSizeShare, m_containerRect.Height * MiniSizeShare); }
        }
    }
}
