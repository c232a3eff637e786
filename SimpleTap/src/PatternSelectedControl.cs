/*
 * Declares a handler signature taking a sender and RoutedEventArgs, for pattern selection.
 */
using System.Windows;
using Image = System.Windows.Controls.Image;

namespace Evritra.SimpleTap
{
    public delegate void PatternSelectedControlHandler(object sender, RoutedEventArgs e);
}
