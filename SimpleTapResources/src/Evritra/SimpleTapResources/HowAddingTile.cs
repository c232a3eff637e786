using System.Linq;

namespace Evritra.SimpleTapResources
{
    /// <summary>
    /// the operation that add tile from one of these parts
    /// </summary>
    public enum HowAddingTile
    {
        /// <summary>
        /// Numeric values follow declaration order, starting at 0 for toolbar.
        /// </summary>
        toolbar,
        shell,
        watermark,
        installer,
        Content,
        AutoInstall
    }
}
