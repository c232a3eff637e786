using System;
using System.IO;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;
using RegistryFuncs = Evritra.SimpleTapResources.RegistryFuncs;

namespace Evritra.SimpleTap.AddOnInstaller
{
    /// <summary>
    /// The program FileFuncs.UninstallTile starts beside SimpleTap.exe as
    /// <c>SimpleTapAddOnInstaller.exe /u "&lt;tile folder&gt;"</c>: it removes each tile of the
    /// folder's tile XML from HKCU Software\Evritra\SimpleTap\Add-ons\&lt;Company&gt;\&lt;TileName&gt;,
    /// then the folder. Exit code 0 when the tile is gone, 1 when not, 2 for other arguments.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (2 == args.Length && String.Equals(args[0], "/u", StringComparison.OrdinalIgnoreCase))
            {
                return UninstallTile(args[1]) ? 0 : 1;
            }

            CLog.writeError("Usage: SimpleTapAddOnInstaller.exe /u \"<tile folder>\"", TilesLogInfo.methodName());
            return 2;
        }

        /// <summary>
        /// A folder without a tile XML is no tile folder: it is left as it is.
        /// </summary>
        private static bool UninstallTile(string folder)
        {
            try
            {
                bool bTileFound = false;
                if (Directory.Exists(folder))
                {
                    foreach (string xmlFile in Directory.GetFiles(folder, "*.xml"))
                    {
                        TileInfo[] tiles;
                        if (TileLoader.parseXml(xmlFile, out tiles))
                        {
                            foreach (TileInfo tile in tiles)
                            {
                                bTileFound = true;
                                RegistryFuncs.DeleteAddOnKey(tile.Company, tile.TileName);
                            }
                        }
                    }
                }

                if (bTileFound)
                {
                    Directory.Delete(folder, true);
                    return true;
                }
                CLog.writeError("No tile XML in '" + folder + "'", TilesLogInfo.methodName());
            }
            catch (Exception ex)
            {
                CLog.writeException("Unable to uninstall '" + folder + "'", TilesLogInfo.methodName(), ex);
            }
            return false;
        }
    }
}
