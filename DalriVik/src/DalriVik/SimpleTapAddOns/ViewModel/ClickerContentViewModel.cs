using System;
using System.Windows;

using Evritra.TELREVEX.Core.Logging;

using DalriVik.SimpleTapAddOns.Model;

namespace DalriVik.SimpleTapAddOns.ViewModel
{
    /// <summary>
    /// This class is the ViewModel for ContentClicker
    /// </summary>
    internal class ClickerContentViewModel : AggregateTileBaseViewModel
    {
        #region Variable 
        private Uri m_NavigateUri;
        /// <summary>
        /// Parent tile; stays null when the parameterless constructor is used.
        /// </summary>
        private AggregateTileBaseViewModel m_AggregateTileViewModel = null;
        CultureInformation m_CultureInformation = new CultureInformation();

        #endregion

        #region Constructor

        /// <summary>
        /// Intializes a new instance of the ClickerContentViewModel class.
        /// </summary>
        public ClickerContentViewModel()
        {
           
        }
        /// <summary>
        /// Intializes a new instance of the ClickerContentViewModel class with AggregateTileViewModel reference.
        /// </summary>
        /// <param name="aggregateTileViewModel">AggregateTileViewModel</param>
        /// <see cref="AggregateTileBaseViewModel"/>
        public ClickerContentViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
            try
            {
                m_AggregateTileViewModel = aggregateTileViewModel;
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "ClickerContentViewModel", exp);
            }
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Gets or Sets the NavigateUri
        /// </summary>
        /// <see cref="Uri"/>
        public Uri NavigateUri
        {
            get
            {
                // The URI is rebuilt from the "ClickerUrl" culture setting on every read, so a
                // value assigned through the setter is replaced at the next read. A null setting,
                // or one that is not an absolute URI, makes the Uri constructor throw, and nothing
                // here catches it.
                string NavigateUrl = m_CultureInformation.RetrieveCultureInfo("ClickerUrl");                
                m_NavigateUri = new Uri(NavigateUrl);
                return m_NavigateUri;
            }
            set
            {
                m_NavigateUri = value;
                OnPropertyChanged("NavigateUri");
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// Both hooks always return true.
        /// </summary>
        public override bool PreProcess()
        {
           return true;
        }

        public override void InvokeViewModelMethod(object parameter)
        {
         }
        public override bool PostProcess()
        {
            return true;
        }
        
        #endregion
    }

}
