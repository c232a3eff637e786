/*
 * Looks up tiles on the desktop's workspace ribbon when SimpleTapStatus reports the desktop as
 * valid, and returns null otherwise.
 */
using System;
using System.Collections.Generic;
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.TileStore
{
    public class TilesRepository : ITilesRepository
    {
        /// <summary>
        /// Returns null, not an empty list, when the desktop is not valid.
        /// </summary>
        public List<Tile> GetTiles()
        {
            List<Tile> tiles = null;
            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                tiles = SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.GetTiles(); 
            }
            return tiles;
        }

        /// <summary>
        /// Asks each workspace in order for the tile and returns the first one whose TileInfo.ID
        /// equals id. Returns null when the desktop is invalid, the ribbon is null, there are no
        /// workspaces or no workspace has a match.
        /// </summary>
        public Tile GetTile(Guid id)
        {
            Tile tile = null;
            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                WorkspaceRibbonControl ribbon = SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon;
                if (ribbon != null)
                {
                    if (ribbon.Workspaces != null
                        && ribbon.Workspaces.Count > 0)
                    {
                        foreach(Workspace w in ribbon.Workspaces)
                        {
                            Tile theTile = w.GetTile(id);
                            if (theTile != null)
                            {
                                if (theTile.TileInfo.ID.Equals(id))
                                {
                                    tile = theTile;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return tile;
        }
    }
}
