/*
 * Content view model for a right-hand panel that takes its navigation address from culture data
 * under this class's URL key. The three processing hooks do no work: PreProcess and PostProcess
 * return true, and InvokeViewModelMethod returns immediately.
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
    class NetFlixContentViewModel : AggregateTileBaseViewModel
    {
        #region Fields
        private Uri m_NavigateUri;
        private AggregateTileBaseViewModel m_AggregateTileViewModel;
        CultureInformation m_CultureInformation = new CultureInformation();
        #endregion Fields

        #region Constructor
        public NetFlixContentViewModel()
        {
        }

        /// <summary>
        /// Keeps the parent tile view model. The parameterless constructor leaves it null.
        /// </summary>
        public NetFlixContentViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
            try
            {
                m_AggregateTileViewModel = aggregateTileViewModel;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "NetFlixContentViewModel", ex);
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
        /// Gets or sets the Uri.
        /// </summary>
        /// <value>The navigate URI.</value>
        public Uri NavigateUri
        {
            get
            {
                // Each read repeats the lookup and replaces m_NavigateUri, so anything set through
                // the setter is lost on the next read. When the key is missing, the empty result
                // makes new Uri throw UriFormatException.
                string tempuRI = m_CultureInformation.RetrieveCultureInfo("NetFlixUrl");
                m_NavigateUri = new Uri(tempuRI);
                return m_NavigateUri;
            }
            set
            {
                m_NavigateUri = value;
                // Only assignments notify bindings. A rebuilt value on read raises no
                // notification.
                OnPropertyChanged("NavigateUri");
            }
        }
        #endregion Public Member Functions
    }
}
