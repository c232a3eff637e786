/*
 * Code-behind for a user control that resizes a FlickrViewModel's rectangles whenever an expander
 * opens or closes. Both handlers follow the same path: they build a view model, take the primary
 * monitor width less a margin, and call SetRectangleWidth only when PanelList is non-empty. Any
 * exception is logged through CLog and never escapes the event handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using SystemInformation = System.Windows.Forms.SystemInformation;
using System.Windows.Media.Effects;
using Evritra.SimpleTapAddOns.FlickrNS.ViewModel;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS
{
    /// <summary>
    /// Interaction logic for Flickr_UI.xaml
    /// </summary>
    public partial class Flickr_UI : UserControl
    {
        public Flickr_UI()
        {
            InitializeComponent();
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                FlickrViewModel objFlickr = new FlickrViewModel();
                // The expanded state keeps a 400-pixel margin, so a 1920-pixel-wide monitor passes
                // 1520.
                int width = SystemInformation.PrimaryMonitorSize.Width - 400;
                int height = SystemInformation.PrimaryMonitorSize.Height;
                // With an empty PanelList no width is set at all.
                if (objFlickr.PanelList.Count > 0)
                {
                    // True marks the expanded state; Expander_Collapsed passes false.
                    objFlickr.SetRectangleWidth(width, true);

                }
            }
            catch (FormatException ex)
            {

                // Every catch, whatever the exception type, logs the message, the handler name and
                // the exception, then swallows it.
                CLog.writeException(ex.Message, "Expander_Expanded", ex);
            }
            catch (OverflowException ex)
            {

                CLog.writeException(ex.Message, "Expander_Expanded", ex);
            }
            catch (ArgumentNullException ex)
            {

                CLog.writeException(ex.Message, "Expander_Expanded", ex);
            }
            catch (Exception ex)
            {

                CLog.writeException(ex.Message, "Expander_Expanded", ex);
            }
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                FlickrViewModel objFlickr = new FlickrViewModel();
                // The collapsed state keeps only an 80-pixel margin, so a 1920-pixel-wide monitor
                // passes 1840, which is wider than the expanded width.
                int width = SystemInformation.PrimaryMonitorSize.Width - 80;
                int height = SystemInformation.PrimaryMonitorSize.Height;
                if (objFlickr.PanelList.Count > 0)
                {
                    objFlickr.SetRectangleWidth(width, false);

                }
            }
            catch (FormatException ex)
            {

                // These catches match those in Expander_Expanded and log under the name
                // "Expander_Collapsed".
                CLog.writeException(ex.Message, "Expander_Collapsed", ex);
            }
            catch (OverflowException ex)
            {

                CLog.writeException(ex.Message, "Expander_Collapsed", ex);
            }
            catch (ArgumentNullException ex)
            {

                CLog.writeException(ex.Message, "Expander_Collapsed", ex);
            }
            catch (Exception ex)
            {

                CLog.writeException(ex.Message, "Expander_Collapsed", ex);
            }
        }

    }
}
