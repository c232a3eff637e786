/*
 * Names the icon selector's two slides; Browse is zero, the default.
 */
using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTap.Resources;

namespace Evritra.SimpleTap.UserControls
{
    public enum IconSelectorSlides { Browse, Preview }
}
