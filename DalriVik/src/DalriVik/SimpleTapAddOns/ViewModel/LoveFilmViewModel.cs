/*
 * Tile view model whose InitialiseRightSideView asks the registered DalriVikViewModel provider to
 * show this tile and then installs a new LoveFilmContentViewModel in the parent's right panel
 * slot. The parent comes from the constructor or the AggregatetileviewModel property and must be
 * set before that call. Only the constructor has a try/catch.
 */
using System;
using System.Linq;
using System.Windows.Media.Animation;
using System.Windows;
using DalriVik.SimpleTapAddOns;
using DalriVik.SimpleTapAddOns.ViewModel;
using DalriVik.SimpleTapAddOns.Model;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Controls;
using System.Windows.Input;
using DalriVik.SimpleTapAddOns.Enums;
using DalriVik.SimpleTapAddOns.Utilities;

namespace DalriVik.SimpleTapAddOns.ViewModel
{
    class LoveFilmViewModel : AggregateTileBaseViewModel
    {
        #region Fields
        private AggregateTileBaseViewModel m_AggregateTileViewModel;
        TVRegistryInfo tempreg = new TVRegistryInfo();
        CultureInformation m_CultureInformation = new CultureInformation();
        #endregion Fields

        #region ctor
        public LoveFilmViewModel()
        {
        }

        /// <summary>
        /// Without this constructor or a later property assignment, the parent stays null.
        /// </summary>
        public LoveFilmViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
            try
            {
                m_AggregateTileViewModel = aggregateTileViewModel;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "LoveFilmViewModel", ex);
            }
        }
        #endregion ctor

        #region public members
        /// <summary>
        /// Gets or sets the aggregatetileviewmodel.
        /// </summary>
        /// <value>The aggregatetileviewmodel.</value>
        public AggregateTileBaseViewModel AggregatetileviewModel
        {
            get { return m_AggregateTileViewModel; }
            set
            {
                m_AggregateTileViewModel = value;
            }
        }
        #endregion public members

        #region overriden members
        /// <summary>
        /// Both processing hooks return true and do no other work.
        /// </summary>
        public override bool PreProcess()
        {
            return true;            
        }

        public override bool PostProcess()
        {
            return true;
        }
        #endregion overriden members

        #region private members
        /// <summary>
        /// Initialises the right side view.
        /// </summary>
        public void InitialiseRightSideView()
        {
            // FirstOrDefault gives null when no "DalriVikViewModel" provider is registered, and
            // SetVisibility then throws. This method has no try/catch, so the exception reaches
            // the caller.
            AggregateTileBaseViewModel tempProviderItem = AggregateTileBaseViewModel.TempProvidersList.Where(temp => temp.Key == "DalriVikViewModel").Select(temp => temp.Value).FirstOrDefault();

            ((DalriVikViewModel)tempProviderItem).SetVisibility("LoveFilmViewModel");
            // Created without a parent, because its URL lookup does not use one.
            LoveFilmContentViewModel contentViewModel = new LoveFilmContentViewModel();
            // Replaces the slot found by the numeric value of PanelPosition.Right. A null parent
            // throws NullReferenceException to the caller here, after SetVisibility has already
            // run.
            m_AggregateTileViewModel.PanelList[Convert.ToInt16(AggregateTileBaseViewModel.PanelPosition.Right)] = contentViewModel;
            tempProviderItem = null;
        }
        #endregion private members
    }
}
