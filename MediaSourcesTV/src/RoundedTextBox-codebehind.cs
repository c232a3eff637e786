/*
 * Wraps a text box and a label in a panel. It exposes the inner box's Text and the label, and
 * re-raises the box's key releases as its own KeyUp. That KeyUp hides the inherited one, so code
 * holding this type gets the inner box's key releases with this panel as sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MediaSourcesTV
{
    /// <summary>
    /// Interaction logic for RoundedTextBox.xaml
    /// </summary>
    public sealed partial class RoundedTextBox : StackPanel
    {
        #region constructors and dtors
        public RoundedTextBox()
            : base()
        {
            this.InitializeComponent();
        }
        #endregion

        #region new properties

        public string Text
        {
            get { return this.roundedTextBox.Text; }
            set { this.roundedTextBox.Text = value; }
        }
        #endregion

        #region Events
        public new event KeyEventHandler KeyUp;
        #endregion

        #region Accessible Controls
        public Label RoundedLabel
        {
            get { return this.roundedLabel; }
            // Assigning here only replaces the field reference; the label already in the visual
            // tree is not changed.
            set { this.roundedLabel = value; }
        }
        #endregion

        #region event handler methods

        private void roundedTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.KeyUp != null)
            {
                this.KeyUp(this, e);
            }
        }

        #endregion
    }
}
