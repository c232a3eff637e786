using System;
using System.Xml;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Signs the user in and out on the flickr web pages: a frob is fetched, the user grants the
    /// add-on access on the auth page, and once the browser reaches the page that follows, the
    /// frob is exchanged for the token. Signing out shows the logout page until it is confirmed.
    /// </summary>
    public class LoginViewModel : AggregateTileBaseViewModel
    {
        private FlickrAPI objAPI = new FlickrAPI();
        private AggregateTileBaseViewModel m_AggregateTileViewModel;
        private string m_BrowserURL;
        private string m_AuthURL;

        public LoginViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
            m_AggregateTileViewModel = aggregateTileViewModel;
        }

        /// <summary>
        /// The address the view's browser shows.
        /// </summary>
        public string BrowserURL
        {
            get { return m_BrowserURL; }
            set { m_BrowserURL = value; OnPropertyChanged("BrowserURL"); }
        }

        /// <summary>
        /// Fetches a frob and shows the auth page; after a sign-out the page asks for the password
        /// again.
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                FlickrVariables.ProcessFlag = "Login";
                string frobSig = objAPI.GetMD5Hash(FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "methodflickr.auth.getFrob");
                string response = objAPI.MakeWebRequest(FlickrVariables.FrobURL + FlickrVariables.ApiKey + "&method=flickr.auth.getFrob&api_sig=" + frobSig);
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(response);
                FlickrVariables.FrobToken = xdoc.SelectSingleNode("/rsp[@stat='ok']/frob").InnerText;

                string authSig = objAPI.GetMD5Hash(FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "frob" + FlickrVariables.FrobToken + "permswrite");
                m_AuthURL = (FlickrVariables.Logout ? FlickrVariables.FlickrForceAuthURL : FlickrVariables.FlickrGenralAuthURL)
                    + FlickrVariables.ApiKey + "&perms=write&frob=" + FlickrVariables.FrobToken + "&api_sig=" + authSig;
                BrowserURL = m_AuthURL;
                PanelList[Convert.ToInt16(PanelPosition.Right)] = this;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }
        }

        /// <summary>
        /// Shows the flickr logout page.
        /// </summary>
        public void InitialiseRightSideViewForLogOut()
        {
            try
            {
                FlickrVariables.ProcessFlag = "Login";
                BrowserURL = FlickrVariables.FlickrLogoutURL;
                PanelList[Convert.ToInt16(PanelPosition.Right)] = this;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideViewForLogOut", ex);
            }
        }

        /// <summary>
        /// Called by the view each time its browser has loaded a page.
        /// </summary>
        public void BrowserNavigated(Uri address)
        {
            try
            {
                FlickrViewModel flickrViewModel = (FlickrViewModel)m_AggregateTileViewModel;
                string page = address.GetLeftPart(UriPartial.Path);
                if (page == FlickrVariables.AfterLoginURL)
                {
                    objAPI.GetAuthToken();
                    if (FlickrVariables.Token != string.Empty)
                    {
                        FlickrVariables.Logout = false;
                        flickrViewModel.MakeHomeEnabled();
                        InvokeViewModelMethod("InitialiseRightSideView,PhotoViewModel");
                    }
                }
                else if (address.ToString() == FlickrVariables.FlickrNewlyAuthURL)
                {
                    // Signed in on the site, but the add-on is not yet granted access.
                    BrowserURL = m_AuthURL;
                }
                else if (address.ToString() == FlickrVariables.FlickrConfirmLogoutURL)
                {
                    FlickrVariables.Token = string.Empty;
                    FlickrVariables.Permissions = string.Empty;
                    FlickrVariables.Nsid = string.Empty;
                    FlickrVariables.Username = string.Empty;
                    FlickrVariables.Fullname = string.Empty;
                    FlickrVariables.FrobToken = string.Empty;
                    FlickrVariables.Logout = true;
                    flickrViewModel.MakeHomeDisabled();
                    InvokeViewModelMethod("InitialiseRightSideView,ExploreViewModel");
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "BrowserNavigated", ex);
            }
        }
    }
}
