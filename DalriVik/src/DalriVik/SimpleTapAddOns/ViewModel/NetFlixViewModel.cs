using System;
using System.Linq;

using Evritra.TELREVEX.Core.Logging;
using MessageBox = System.Windows.MessageBox;

using DalriVik.SimpleTapAddOns.Model;

namespace DalriVik.SimpleTapAddOns.ViewModel
{
    /// <summary>
    /// This class is the ViewModel for NetFlix.
    /// </summary>
    internal class NetFlixViewModel : AggregateTileBaseViewModel
    {
        #region Constructor
        /// <summary>
        /// Parent tile whose PanelList receives the content panel. It stays null when the
        /// parameterless constructor is used, and then InitialiseRightSideView fails at the panel
        /// assignment.
        /// </summary>
        private AggregateTileBaseViewModel m_AggregateTileViewModel = null;
        TVRegistryInfo tempreg = new TVRegistryInfo();
        CultureInformation m_CultureInformation = new CultureInformation();
        /// <summary>
        /// Intializes a new instance of the NetFlixViewModel class.
        /// </summary>
        public NetFlixViewModel()
        {
        }

        /// <summary>
        /// Intializes a new instance of the NetFlixViewModel class with AggregateTileViewModel reference
        /// </summary>
        /// <param name="AggregateTileViewModel">AggregateTileViewModel</param>
        public NetFlixViewModel(AggregateTileBaseViewModel AggregateTileViewModel)
        {
            try
            {
                m_AggregateTileViewModel = AggregateTileViewModel;
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "NetFlixViewModel", exp);
            }

        }

        #endregion

        #region Public Property

        /// <summary>
        /// Gets or Sets the AggregatetileviewModel
        /// </summary>
        public AggregateTileBaseViewModel AggregatetileviewModel
        {
            get
            {
                return m_AggregateTileViewModel;
            }
            set
            {
                m_AggregateTileViewModel = value;
            }
        }

        #endregion


        #region Method
        public override bool PreProcess()
        {
            return true;
        }
        /// <summary>
        /// Initialise RightSideView
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                // Finds the DalriVikViewModel wrapper that InitialisePanelView registers in the
                // shared TempProvidersList. If that has not run, the lookup gives null and the
                // call below throws. The exception is only logged and the right panel is left
                // unchanged.
                AggregateTileBaseViewModel aggregateTileViewModel =  AggregateTileBaseViewModel.TempProvidersList.Where(temp => temp.Key == "DalriVikViewModel").Select(temp => temp.Value).FirstOrDefault();
                ((DalriVikViewModel)aggregateTileViewModel).SetVisibility("NetFlixViewModel");
                NetFlixContentViewModel NetflixServiceContentViewModel = new NetFlixContentViewModel();
                // Puts a new content view model in the parent's right panel slot on every call.
                // The slot must already exist in PanelList, otherwise the indexer throws and the
                // failure is only logged.
                m_AggregateTileViewModel.PanelList[Convert.ToInt16(PanelPosition.Right)] = NetflixServiceContentViewModel;
                aggregateTileViewModel = null;
            }
            catch (Exception e)
            {
                CLog.writeException(" Initialize right side view", "Video Tile", e);
            }

        }

        public override bool PostProcess()
        {
            return true;
        }
        #endregion

    }
}
