using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evritra.SimpleTap.AddOns;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.SimpleTapAddOns.FlickrNS.ViewModel;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS
{
    /// <summary>
    /// The photo add-on: a full-screen panel with the user's flickr photos, contacts, the Explore
    /// photos of a day, upload and the pictures of the local Pictures library.
    /// </summary>
    public class Flickr : IPluggableTile, IAddOnInit
    {
        /// <summary>
        /// Photos on one page of the photostream and Explore lists.
        /// </summary>
        private const int PageLimit = 20;

        private IAddOnHost m_host;
        private FlickrViewModel m_FlickrViewModel;

        /// <summary>
        /// The tile's string table, read through FlickrAPI.RetrieveCultureInfo.
        /// </summary>
        public static StringDictionary TileInfoCollection;

        public event ClosingUIEventHandler ClosingUI;

        #region IAddOnInit Members

        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {
            try
            {
                m_host = host;
                TileInfoCollection = stringTable;
                FlickrVariables.PageLimit = PageLimit;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "Initialize", ex);
            }
            return true;
        }

        public void Uninitialize()
        {
            m_host = null;
        }

        #endregion

        #region IPluggableTile Members

        public bool IsApplicable
        {
            get { return true; }
        }

        public object TileContent
        {
            get { return null; }
        }

        /// <summary>
        /// Builds the panel; the screens are set up on the first call and kept for later ones.
        /// </summary>
        public Control ShowUI(Rect containerRect, Rect tileRect)
        {
            Flickr_UI flickrUI = null;
            try
            {
                if (m_FlickrViewModel == null)
                {
                    m_FlickrViewModel = new FlickrViewModel();
                    m_FlickrViewModel.InitialisePanelView();
                }
                if (FlickrVariables.Token == string.Empty)
                {
                    m_FlickrViewModel.MakeHomeDisabled();
                }
                else
                {
                    m_FlickrViewModel.MakeHomeEnabled();
                }
                flickrUI = new Flickr_UI();
                flickrUI.DataContext = m_FlickrViewModel;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "ShowUI", ex);
            }
            return flickrUI;
        }

        public Container UIContainer
        {
            get { return Container.FullScreen; }
        }

        public Position UIPosition
        {
            get { return Position.Custom; }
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
    }
}
