using System;
using System.Windows;
using System.Windows.Controls;
using Evritra.TELREVEX.System.Info;
using Evritra.SimpleTap.Common;

namespace Evritra.SimpleTap.Wizard
{
    /// <summary>
    /// Interaction logic for NewTile_Step3.xaml
    /// </summary>
    public partial class NewTile_Step3 : UserControl, IStepWizardPage
    {        

        public NewTile_Step3()
        {            
            InitializeComponent();
        }
        /// <summary>
        /// Called when [activate].
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool OnActivate(Object data)
        {
            // Returning false is the only signal this page gives the wizard. The opening text says
            // false means the page should not be shown when reached, and the page keeps no state
            // or controls of its own.
            return false;
        }

        /// <summary>
        /// Called when [next].
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool OnNext(Object data)
        {
            // This page never checks or blocks the step forward.
            return true;
        }

        /// <summary>
        /// Called when [back].
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool OnBack(Object data)
        {
            // This page never blocks the step back.
            return true;
        }  
    }
}
