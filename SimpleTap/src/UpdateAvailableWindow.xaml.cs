/*
 * Asks the user what to do about an available update and stores the answer in m_updateResult,
 * which the caller reads after the window closes. The answer starts as remindLater and is set to
 * remindLater again on Loaded, so closing the window by any other route leaves that value. The two
 * buttons set remindLater or updateNow. The TextBlock mouse-down and key-down handlers set
 * gotoSettings. Each of these handlers then closes the window. Passing false hides the settings
 * text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources.StringTables;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// UpdateAvailableWindow.xaml 的交互逻辑
    /// </summary>
    public sealed partial class UpdateAvailableWindow : Window
    {
        /// <summary>
        /// A failing InitializeComponent is logged and rethrown; errors while filling in the texts
        /// are only logged.
        /// </summary>
        public UpdateAvailableWindow(bool bShowLink)
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
                throw;
            }

            try
            {
                // remindLater is set before any text is loaded, so the result is defined even if
                // the steps below throw.
                ShowLink = bShowLink;
                m_updateResult = UpdateResult.remindLater;
                //调整Window布局
                textUpdateAvailable.Text = StringTable.updateAvailable;
                textUpdateSettings.Text = StringTable.updateSettings;
                textBlockRemindLater.Text = StringTable.updateRemindMeLater;            
                textBlockUpdateNow.Text = StringTable.updateNow;
                if (!ShowLink)
                {
                    // Hidden rather than Collapsed, so the text keeps its space in the layout.
                    textUpdateSettings.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }
        /// <summary>
        /// Public getter with a private setter: only the handlers in this window set the answer.
        /// </summary>
        public UpdateResult m_updateResult { get; private set; }
        private bool ShowLink { get; set; }

        private void btnRemindLater_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_updateResult = UpdateResult.remindLater;
                Close();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        private void btnUpdateNow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_updateResult = UpdateResult.updateNow;
                Close();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                m_updateResult = UpdateResult.gotoSettings;
                Close();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Any key on the text block selects gotoSettings, not only Enter or Space.
        /// </summary>
        private void TextBlock_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                m_updateResult = UpdateResult.gotoSettings;
                Close();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Sets the default once more when the window loads, before any button can have been
        /// pressed.
        /// </summary>
        private void WindowUpdateAvailable_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                m_updateResult = UpdateResult.remindLater;

            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }
    }
}
