using System.Windows.Media;

namespace Evritra.SimpleTap.UserControls
{
    /// <summary>
    /// Color to apply to a badge
    /// </summary>
    public enum BadgeColors
    {
        /// <summary>
        /// Member order fixes the values; Red is the default.
        /// </summary>
        Red,
        Yellow,
        Green,
        Blue
    }
}
