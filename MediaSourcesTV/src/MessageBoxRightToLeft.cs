using System.Windows;
using System.Threading;

namespace MediaSourcesTV
{
    /// <summary>
    /// A wrapper for the MessageBox class, which sets the right to left flags according to the current culture
    /// </summary>
    public static class MessageBoxRightToLeft
    {
        /// <summary>
        /// Takes the same arguments as MessageBox.Show, with the options chosen from the UI
        /// culture.
        /// </summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            MessageBoxOptions options = MessageBoxOptions.None;
            if (Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                // Right alignment and right-to-left reading are set together, so text both lines
                // up and reads correctly in RTL cultures.
                options |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }
            return MessageBox.Show(text, caption, button, icon, defaultResult, options);
        }
    }
}
