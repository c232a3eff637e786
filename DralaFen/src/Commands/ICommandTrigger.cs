/*
 * Declares one hook that prepares something from a WPF element.
 */
using System.Windows;

namespace Evritra.SimpleTapAddOns.Commands
{
    public interface ICommandTrigger
    {
        void Initialize(FrameworkElement source);
    }
    
}
