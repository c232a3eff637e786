/*
 * Declares a theme selection handler and a paging direction; this enum is a distinct type from the
 * same-named one in the parent namespace.
 */
namespace Evritra.SimpleTap.Themes
{
    public delegate void ThemeSelectedControlHandler(object sender, System.Windows.RoutedEventArgs e);

    public enum ThemePageSelectionDirection
    {
        Forward,
        Backward
    }
}
