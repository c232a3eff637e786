using System;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Shows one photo of the Explore list enlarged, with its title, description and tags. The
    /// enlarge screens of the other lists derive from it with their own process flag and list.
    /// </summary>
    public class EnlargeViewModel : AggregateTileBaseViewModel
    {
        private FlickrAPI objAPI = new FlickrAPI();
        private string m_ProcessFlag;
        private string m_SourceKey;
        private string m_SourcePath;
        private string m_Title;
        private string m_Description;
        private string m_Tags;
        private string m_BackToolTip;
        private RelayCommand m_BackCommand;

        public EnlargeViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
            : this("ExploreEnlarge", "ExploreViewModel")
        {
        }

        /// <param name="processFlag">the FlickrVariables.ProcessFlag of this screen</param>
        /// <param name="sourceKey">the provider key of the list the photo was picked from</param>
        protected EnlargeViewModel(string processFlag, string sourceKey)
        {
            m_ProcessFlag = processFlag;
            m_SourceKey = sourceKey;
        }

        public string SourcePath
        {
            get { return m_SourcePath; }
            set { m_SourcePath = value; OnPropertyChanged("SourcePath"); }
        }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; OnPropertyChanged("Title"); }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; OnPropertyChanged("Description"); }
        }

        public string Tags
        {
            get { return m_Tags; }
            set { m_Tags = value; OnPropertyChanged("Tags"); }
        }

        /// <summary>
        /// The photo shown, with the addresses of all its sizes.
        /// </summary>
        public Photo DownloadPath { get; set; }

        public string BackToolTip
        {
            get { return m_BackToolTip; }
            set { m_BackToolTip = value; OnPropertyChanged("BackToolTip"); }
        }

        /// <summary>
        /// Back to the list the photo was picked from.
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                if (m_BackCommand == null)
                {
                    m_BackCommand = new RelayCommand((param) => this.PreviousView());
                }
                return m_BackCommand;
            }
        }

        /// <summary>
        /// Puts this screen in the right panel slot.
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                FlickrVariables.ProcessFlag = m_ProcessFlag;
                BackToolTip = objAPI.RetrieveCultureInfo("Back");
                PanelList[Convert.ToInt16(PanelPosition.Right)] = this;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }
        }

        public void PreviousView()
        {
            try
            {
                InvokeViewModelMethod("InitialiseRightSideViewBack," + m_SourceKey);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "PreviousView", ex);
            }
        }
    }
}
