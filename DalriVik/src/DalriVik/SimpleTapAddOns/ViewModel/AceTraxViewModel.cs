/*
 * Tile view model that, in InitialiseRightSideView, asks the registered DalriVikViewModel provider
 * to show this tile and then puts a new AceTraxContentViewModel into the parent's right panel
 * slot. The parent comes from the constructor or the AggregatetileviewModel property and must be
 * set before that method runs. Failures are logged and do not reach the caller.
 */
using System.Linq;
using System;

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
    class AceTraxViewModel : AggregateTileBaseViewModel
    {
        #region Fields
        private AggregateTileBaseViewModel m_AggregateTileViewModel;
        TVRegistryInfo tempreg = new TVRegistryInfo();
        CultureInformation m_CultureInformation = new CultureInformation();
        #endregion Fields

        #region ctor
        public AceTraxViewModel()
        {
        }

        /// <summary>
        /// The parameterless constructor leaves the parent null, so InitialiseRightSideView then
        /// fails at the panel assignment and logs it.
        /// </summary>
        public AceTraxViewModel(AggregateTileBaseViewModel AggregateTileViewModel)
        {
            try
            {
                m_AggregateTileViewModel = AggregateTileViewModel;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "AceTraxViewModel", ex);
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
        /// Both processing hooks report success without doing any work.
        /// </summary>
        public override bool PreProcess()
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
            try
            {
                // FirstOrDefault returns null when no "DalriVikViewModel" provider is registered.
                // SetVisibility on the next line then throws, and the catch below logs it.
                AggregateTileBaseViewModel tempProviderItem = AggregateTileBaseViewModel.TempProvidersList.Where(temp => temp.Key == "DalriVikViewModel").Select(temp => temp.Value).FirstOrDefault();

                ((DalriVikViewModel)tempProviderItem).SetVisibility("AceTraxViewModel");
                // The content view model is built without a parent, because resolving its URL does
                // not use one.
                AceTraxContentViewModel contentViewModel = new AceTraxContentViewModel();
                // PanelList is indexed by the numeric value of PanelPosition.Right, and the new
                // view model replaces whatever that slot held. SetVisibility runs first, so if it
                // throws, the slot keeps its old content.
                m_AggregateTileViewModel.PanelList[Convert.ToInt16(AggregateTileBaseViewModel.PanelPosition.Right)] = contentViewModel;
                tempProviderItem = null;
            }
            catch (Exception ex)
            {
                // Logs every failure of the steps above, including a missing provider, a provider
                // of another type and a null parent.
                CLog.writeException(" Initialize right side view", "Video Tile", ex);
            }
        }

        public override bool PostProcess()
        {
            return true;
        }
        #endregion private members
    }
}
