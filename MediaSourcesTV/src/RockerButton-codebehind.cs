/*
 * Two toggle buttons in a panel that act like a rocker switch, where checking one side unchecks
 * the other. Checking a side disables it so it cannot be clicked off, and it re-enables and
 * unchecks the opposite side. Each handler then re-raises the click as this panel's own Checked
 * event, with the panel as sender. The left toggle starts out checked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MediaSourcesTV
{
    /// <summary>
    /// Interaction logic for RockerButton.xaml
    /// </summary>
    public sealed partial class RockerButton : StackPanel
    {
        #region constructors and dtors
        public RockerButton() : base()
        {
            this.InitializeComponent();

            // since the order is alphabetical,
            // we need to set the state of the toggle on initialize
            this.toggleLeft.IsChecked = true;
        }
        #endregion

        #region Events
        public event RoutedEventHandler Checked;
        #endregion

        #region methods for returning the state of the toggle buttons

        public bool LeftIsChecked()
        {
            // IsChecked is a nullable bool; a null, indeterminate state reads as false.
            if (this.toggleLeft.IsChecked != null)
            {
                return (bool)this.toggleLeft.IsChecked;
            }
            return false;
        }

        public bool RightIsChecked()
        {
            if (this.toggleRight.IsChecked != null)
            {
                return (bool)this.toggleRight.IsChecked;
            }
            return false;
        }
        #endregion

        #region event handler methods
        void toggleLeft_Checked(object sender, RoutedEventArgs e)
        {
            if ((bool)this.toggleLeft.IsChecked)
            {
                // Disabling the checked side means the pair can only change when the other side is
                // checked.
                this.toggleLeft.IsEnabled = false;

                this.toggleRight.IsEnabled = true;
                this.toggleRight.IsChecked = false;
            }

            // Raised even when IsChecked is not true, and the original routed args are passed on
            // unchanged.
            if (this.Checked != null)
            {
                this.Checked(this, e);
            }
        }
        void toggleRight_Checked(object sender, RoutedEventArgs e)
        {
            if ((bool)this.toggleRight.IsChecked)
            {
                this.toggleRight.IsEnabled = false;

                this.toggleLeft.IsEnabled = true;
                this.toggleLeft.IsChecked = false;
            }

            if (this.Checked != null)
            {
                this.Checked(this, e);
            }
        }
        #endregion
    }
}
