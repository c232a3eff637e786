using System;
using System.Linq;

using Evritra.TELREVEX.Core.Logging;

namespace DalriVik.SimpleTapAddOns.ViewModel
{
    /// <summary>
    /// This class is the ViewModel for Clicker.
    /// </summary>
    internal class ClickerViewModel : AggregateTileBaseViewModel
    {
        private AggregateTileBaseViewModel m_AggregateTileViewModel = null;

        public ClickerViewModel(AggregateTileBaseViewModel AggregateTileViewModel)
        {
            m_AggregateTileViewModel = AggregateTileViewModel;
        }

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

        /// <summary>
        /// Shows Clicker's web content in the parent's right panel slot.
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                AggregateTileBaseViewModel aggregateTileViewModel = AggregateTileBaseViewModel.TempProvidersList.Where(temp => temp.Key == "DalriVikViewModel").Select(temp => temp.Value).FirstOrDefault();
                ((DalriVikViewModel)aggregateTileViewModel).SetVisibility("ClickerViewModel");
                m_AggregateTileViewModel.PanelList[Convert.ToInt16(PanelPosition.Right)] = new ClickerContentViewModel();
            }
            catch (Exception e)
            {
                CLog.writeException(" Initialize right side view", "Video Tile", e);
            }
        }
    }
}
