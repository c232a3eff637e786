namespace Evritra.SimpleTapAddOns.MessageCenterPlusNS
{
    using ContentControls = System.Windows.Controls;

    public partial class MessageCenterPlusUI : ContentControls.UserControl
    {
        /// <summary>
        /// Initializing the control.
        /// </summary>
        public MessageCenterPlusUI()
        {
           InitializeComponent();
        }

        /// <summary>
        /// Selection changed for combo box
        /// </summary>
        /// <param name="sender">Value for sender</param>
        /// <param name="e">Value for e</param>
        private void ComboBox_SelectionChanged(object sender, ContentControls.SelectionChangedEventArgs e)
        {
            // Resetting to -1 means the combo box never keeps a selection. The reset raises
            // SelectionChanged once more, but setting -1 again then changes nothing, so it stops
            // there.
            this.cmbDismiss.SelectedIndex = -1;
        }
    }
}
