#region Using

using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evritra.SimpleTap.AddOns;
using Evritra.TELREVEX.Core.Logging;

#endregion

namespace ObviTro.SimpleTapAddOns
{
    public class SylaRix : IPluggableTile, IAddOnInit
    {
        #region Check Address

        /// <summary>
        /// The site the connection check opens and SylaRix_UI searches; the tile's string table
        /// may name another under "SiteUrl".
        /// </summary>
        internal static string SiteUrl = "http://www.sylarix.com";

        /// <summary>
        /// Any failure, including a timeout or a name lookup error, gives false. Only the response
        /// stream is opened, and it is closed straight away. The request runs synchronously on the
        /// caller's thread.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new System.Net.WebClient())
                using (client.OpenRead(SiteUrl))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Initialization

        private IAddOnHost m_host;

        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {

            System.Globalization.RegionInfo region = System.Globalization.RegionInfo.CurrentRegion;

            // RegionInfo.CurrentRegion follows the user's regional settings, so the tile is
            // offered only when that region is "US".
            bool isSylaRixSupportedRegion = (region.Name == "US");
            if (isSylaRixSupportedRegion)
            {
                try
                {
                    // Executed at startup.
                    if (stringTable != null && !string.IsNullOrEmpty(stringTable["SiteUrl"]))
                        SiteUrl = stringTable["SiteUrl"];
                    m_host = host;
                    m_host.MainWindowShown += OnMainWindowShown;
                    m_host.MainWindowHidden += OnMainWindowHidden;
                }
                catch (Exception ex)
                {
                    // Log unhandled exceptions.
                    CLog.writeException("Unhandled exception", "Initialize", ex);
                }
            }
            // The result reflects the region check alone. A failure while hooking events is logged
            // and still returns true.
            return isSylaRixSupportedRegion;
        }

        public void Uninitialize()
        {
            // Executed at shutdown.
            if (m_host != null)
            {
                // m_host is set only when Initialize passed the region check, so outside it there
                // is nothing to unhook.
                m_host.MainWindowShown -= OnMainWindowShown;
                m_host.MainWindowHidden -= OnMainWindowHidden;
            }
        }

        #endregion

        #region IPluggableTile implementation

        public bool IsApplicable
        {
            get { return true; }
        }

        public object TileContent
        {
            get { return null; }
        }

        public Control ShowUI(Rect containerRect, Rect tileRect)
        {
            SylaRix_UI myUIContentControl = null;

            try
            {
                {
                    if (CheckForInternetConnection())
                    {
                        // Create the top level UI of the plug-in.
                        myUIContentControl = new SylaRix_UI();
                    }
                    else
                    {
                        MessageBox.Show("No internet connection is available.\nPlease try again later.", "Internet Connection Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                // Log unhandled exceptions.
                CLog.writeException("Unhandled exception", "ShowUI", ex);
            }

            // Null when the site cannot be opened or the constructor throws. The message box is
            // shown only in the first case.
            return myUIContentControl;
        }

        //should be Bottom
        public Container UIContainer
        {
            get { return Container.Bottom; }
        }

        //should be bottom left
        public Position UIPosition
        {
            get { return Position.BottomLeft; }
        }

        public Brush UIFill
        {
            get { return null; }
        }

        public Brush UIStroke
        {
            get { return null; }
        }

        public double UIStrokeThickness
        {
            get { return double.NaN; }
        }

        public void AdjustUI(Rect tileRect, Rect tileUIRect)
        {
        }

        public void HideUI()
        {


        }

        #endregion

        #region Window Event Handlers

        private void OnMainWindowShown(object sender, EventArgs args)
        {
            // Executed when the main window, even hidden, has been shown.
        }

        private void OnMainWindowHidden(object sender, EventArgs args)
        {
            // Executed when the main window, including the plug-in, is not being shown.
        }

        #endregion

        public event ClosingUIEventHandler ClosingUI;

        //
        // Summary:
        //     Called to request the close action from UI object.
        //
        // Parameters:
        //   args:
        //     ClosingUIEventArgs.
        protected void OnClosingUI(ClosingUIEventArgs args)
        {
            // The null check keeps the call from throwing when nothing has subscribed.
            if (ClosingUI != null) ClosingUI(this, args);       //raise the closingUI event
        }

        private void OnMouseUpClose(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ClosingUIEventArgs closeArgs = new ClosingUIEventArgs();
            // - Don't close the main window.
            closeArgs.CloseMainWindow = false;
            // - Tell the host to close the search and take us 'home'.
            OnClosingUI(closeArgs);
        }
    }
}
