/*
 * Lets a control report the clicked color image and return a bool result.
 */
using System.Windows.Controls;

namespace Evritra.SimpleTap.Controls
{
    public interface IColorSelectionActor
    {
        bool ColorSelected(Image img);
    }
}
