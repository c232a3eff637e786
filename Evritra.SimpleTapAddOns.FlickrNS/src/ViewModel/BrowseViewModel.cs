using System;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Shows the flickr web site in the right panel.
    /// </summary>
    public class BrowseViewModel : AggregateTileBaseViewModel
    {
        private string m_BrowserURL;

        public BrowseViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
        }

        /// <summary>
        /// The address the view's browser shows.
        /// </summary>
        public string BrowserURL
        {
            get { return m_BrowserURL; }
            set { m_BrowserURL = value; OnPropertyChanged("BrowserURL"); }
        }

        public void InitialiseRightSideView()
        {
            try
            {
                FlickrVariables.ProcessFlag = "Browse";
                BrowserURL = FlickrVariables.FlickrURL;
                PanelList[Convert.ToInt16(PanelPosition.Right)] = this;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }
        }
    }
}
