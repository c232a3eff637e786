using System;
using System.Windows.Controls;

namespace Evritra.SimpleTap.Wizard
{
    public interface IStepWizardPage
    {
        /// <summary>
        /// Implement interface on page usercontrols to be notified on wizard events.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        bool OnActivate(object data);
        /// <summary>
        /// Returning false keeps the wizard on the current page.
        /// </summary>
        bool OnNext(object data);
        /// <summary>
        /// Returning false cancels the backward move.
        /// </summary>
        bool OnBack(object data);
    }



    public class StepWizardFinishedEventArgs : EventArgs
    {
        private object m_data;

        public object Data
        {
            get { return m_data; }
        }

        public StepWizardFinishedEventArgs(object data)
            : base()
        {
            m_data = data;
        }
    }
}
