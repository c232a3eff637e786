/*
 * Provides all tiles as a list, or a single tile looked up by its Guid.
 */
using System;
using System.Collections.Generic;

namespace Evritra.SimpleTap.TileStore
{
    public interface ITilesRepository
    {
        List<Tile> GetTiles();
        Tile GetTile(Guid id);
    }
}
