/*
 * Content view model for a right-hand panel that builds its navigation address from culture data
 * stored under this class's URL key. Its pre- and post-processing hooks report success without
 * doing any work, and its invoke hook ignores its parameter.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Evritra.SimpleTapAddOns;
using Evritra.TELREVEX.Core.Logging;
using DalriVik.SimpleTapAddOns.Enums;
using DalriVik.SimpleTapAddOns.Model;
using DalriVik.SimpleTapAddOns.Utilities;

namespace DalriVik.SimpleTapAddOns.ViewModel
{
    class AceTraxContentViewModel : AggregateTileBaseViewModel
    {
        #region Fields
        private Uri m_NavigateUri;
        private AggregateTileBaseViewModel m_AggregateTileViewModel;
        CultureInformation m_CultureInformation = new CultureInformation();
        #endregion Fields

        #region Constructor
        public AceTraxContentViewModel()
        {
        }

        /// <summary>
        /// Keeps the parent tile view model. The parameterless constructor leaves it null.
        /// </summary>
        public AceTraxContentViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
            try
            {
                m_AggregateTileViewModel = aggregateTileViewModel;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "AceTraxContentViewModel", ex);
            }
        }
        #endregion Constructor

        #region Overridden Member Functions

        public override bool PreProcess()
        {
            return true;
        }

        public override void InvokeViewModelMethod(object parameter)
        {
            return;
        }

        public override bool PostProcess()
        {
            return true;
        }
        #endregion Overridden Member Functions

        #region Public Member Functions

        /// <summary>
        /// Uri to AceTrax Content.
        /// </summary>
        /// <value>The navigate URI.</value>
        public Uri NavigateUri
        {
            get
            {
                // Each read rebuilds the Uri from culture data and caches it in m_NavigateUri, so
                // a value given to the setter lasts only until the next read. A missing key yields
                // an empty string, and the Uri constructor throws UriFormatException on it.
                string tempuRI = m_CultureInformation.RetrieveCultureInfo("AceTraxUrl");
                m_NavigateUri = new Uri(tempuRI);
                return m_NavigateUri;
            }
            set
            {
                m_NavigateUri = value;
                // Only the setter raises a change notification. Reads that rebuild the Uri raise
                // none.
                OnPropertyChanged("NavigateUri");
            }
        }
        #endregion Public Member Functions
    }
}
