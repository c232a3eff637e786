/*
 * Adds nothing to TilePlugin: the constructor only hands the tile description on.
 */
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap.AddonInfo;

namespace Evritra.SimpleTap
{
    public class TileLaunchContainedBrowser : TilePlugin
    {
        public TileLaunchContainedBrowser(TileInfo TileInfo) : base(TileInfo){}
    }
}
