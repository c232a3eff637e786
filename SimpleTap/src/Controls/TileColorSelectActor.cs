/*
 * Applies a picked color to one tile and stores it. When a color image is chosen, its Tag text is
 * used as the color name: the tile's background is set first, then the name is written as the
 * BkColor value under the tile's own registry key.
 */
using System.Windows.Controls;
using Evritra.SimpleTap;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTap.Prototypes;
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.Controls
{
    class TileColorSelectActor : IColorSelectionActor
    {

        #region Private member fields/Class instances
        
        private Tile _tile;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// A null tile is only logged, and _tile then stays unset.
        /// </summary>
        public TileColorSelectActor(Tile forTile)
        {
            if (forTile == null)
            {
                CLog.writeError("Associated Tile is null", TilesLogInfo.methodName());
                return;
            }
            _tile = forTile;
        }

        #endregion

        #region IColorSelectActor Methods

        /// <summary>
        /// Always returns true. A null image or a null Tag leaves both the tile and the registry
        /// untouched.
        /// </summary>
        public bool ColorSelected(Image img)
        {
            if (img != null && img.Tag != null)
            {
                string colorName = img.Tag.ToString();
                SetTileBackground(colorName);
                SaveColorPreference(colorName);
            }

            return true;
        }

        #endregion

        #region Other Methods

        private void SetTileBackground(string colorName)
        {
            _tile.SetBackgroundColor(colorName);
        }

        private void SaveColorPreference(string colorName)
        {
            if (_tile.TileInfo != null)
            {
                // The tile's TileRegistryKey is appended to the fixed path, so a key of "Clock"
                // gives Software\Evritra\SimpleTap\Clock.
                string key = "Software\\Evritra\\SimpleTap\\" + _tile.TileInfo.TileRegistryKey;
                RegistryFuncs.setRegistryString(key, "BkColor", colorName);
            }
            else
            {
                CLog.writeError("Tile Info is null", TilesLogInfo.methodName());
            }
        }

        #endregion

    }
}
