using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evritra.SimpleTap.AddOns;
using Evritra.TELREVEX.Core.Logging;
using DalriVik.SimpleTapAddOns.ViewModel;

namespace Evritra.SimpleTapAddOns
{
    /// <summary>
    /// The TV add-on: a full-screen panel with the Windows Media Player video library, its
    /// playlists, and the web content of the video providers of the user's region.
    /// </summary>
    public class DalriVik_Impl : IPluggableTile, IAddOnInit
    {
        IAddOnHost m_host;
        DalriVik_UI m_ui;

        /// <summary>
        /// The tile's string table, read through CultureInformation.RetrieveCultureInfo.
        /// </summary>
        public static StringDictionary TileInfoCollection = new StringDictionary();

        /// <summary>
        /// True in the United States and Canada, where NetFlix and Clicker are offered; other
        /// regions get AceTrax and LoveFilm.
        /// </summary>
        public static bool IsNorthAmericaRegion;

        /// <summary>
        /// Set while the panel is hidden; the library workers stop when they see it.
        /// </summary>
        public static bool IsClosed;

        public event ClosingUIEventHandler ClosingUI;

        #region IAddOnInit interface

        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {
            try
            {
                m_host = host;
                TileInfoCollection = stringTable;
                string region = RegionInfo.CurrentRegion.Name;
                IsNorthAmericaRegion = region == "US" || region == "CA";
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "Initialize", ex);
            }
            return true;
        }

        public void Uninitialize()
        {
            HideUI();
            m_host = null;
        }

        #endregion

        #region IPluggableTile interface

        public bool IsApplicable { get { return true; } }

        public object TileContent { get { return null; } }

        /// <summary>
        /// Builds the panel with the provider panels of the region set up in its view model.
        /// </summary>
        public Control ShowUI(Rect containerRect, Rect tileRect)
        {
            DalriVik_UI dalriVikUI = null;
            try
            {
                IsClosed = false;
                DalriVikViewModel viewModel = new DalriVikViewModel();
                viewModel.InitialisePanelView();
                dalriVikUI = new DalriVik_UI();
                dalriVikUI.DataContext = viewModel;
                m_ui = dalriVikUI;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "ShowUI", ex);
            }
            return dalriVikUI;
        }

        public Container UIContainer { get { return Container.FullScreen; } }

        public Position UIPosition { get { return Position.Custom; } }

        public Brush UIFill { get { return null; } }

        public Brush UIStroke { get { return null; } }

        public double UIStrokeThickness { get { return Double.NaN; } }

        public void AdjustUI(Rect tileRect, Rect tileUIRect)
        {
        }

        /// <summary>
        /// Stops the library workers of the panel.
        /// </summary>
        public void HideUI()
        {
            IsClosed = true;
            if (m_ui != null)
            {
                m_ui.Uninitialize();
                m_ui.Dispose();
                m_ui = null;
            }
        }

        #endregion
    }
}
