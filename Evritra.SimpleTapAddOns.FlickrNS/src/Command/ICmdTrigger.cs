/*
 * Contract whose single method receives a WPF FrameworkElement to initialize against.
 */
using System.Windows;

namespace Evritra.SimpleTapAddOns.FlickrNS.Command
{
    public interface ICmdTrigger
    {
        void Initialize(FrameworkElement source);
    }
}
