using System.Collections;
using System;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/system.collections.icomparer.aspx
    /// CompareTo method returns an integer that indicates the relative position of 
    /// this instance in the sort order; return a negative integer if this instance 
    /// should precede value, or return a positive integer if this instance should 
    /// follow value. If this value is the same as value in the sort order, or if 
    /// this value is not comparable with value, the method returns zero.
    /// </summary>
    public sealed class TileOrderComparer : IComparer
    {
        SortDirection m_direction;
        public TileOrderComparer()
        {
        }
        public TileOrderComparer(SortDirection direction)
        {
            try
            {
                m_direction = direction;
            }
            catch (Exception exception)
            {
                CLog.writeException("Unhandled exception", "TileComparer", exception, 0, null, null);
            }
        }
        /// <summary>
        /// ascending sorting, 
        /// ThenBy().ThenBy(), ThenByDescending().ThenBy() etc. IOrderdEnumerable will automatically
        /// merge multi levels comparers  
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        int IComparer.Compare(object x, object y)
        {
            int result = 0;
            try
            {
                AddonInfo.TileInfo tileInfoX = x as AddonInfo.TileInfo;
                AddonInfo.TileInfo tileInfoY = y as AddonInfo.TileInfo;

                //try to convert it from a tile
                if (tileInfoX == null && tileInfoY == null)
                {
                    Tile tileX = x as Tile;
                    Tile tileY = y as Tile;

                    if (tileX != null)
                        tileInfoX = tileX.TileInfo;
                    else
                        CLog.writeError("tileX is null", TilesLogInfo.methodName(), 0);

                    if (tileY != null)
                        tileInfoY = tileY.TileInfo;
                    else
                        CLog.writeError("tileY is null", TilesLogInfo.methodName(), 0);
                }

                // A null item sorts before a non-null one when ascending and after it when
                // descending.
                if (tileInfoX == null && tileInfoY == null)
                    result = 0;

                else if (tileInfoX == null && tileInfoY != null)
                    result = (m_direction == SortDirection.Asce) ? -1 : 1;

                else if (tileInfoX != null && tileInfoY == null)
                    result = (m_direction == SortDirection.Asce) ? 1 : -1;

                else
                {
                    // When the query returns the models it orders them by Order and then date.  Tiles
                    // flagged for ordering get an order of -1, which makes the comparer fall back to the
                    // date added; that date changes when a tile is dragged.  Tiles with a real order
                    // are therefore compared by order first.
                    int ascendingOperator = 1;
                    int descendingOperator = -1;

                    if (SortDirection.Desc == m_direction)
                    {
                        ascendingOperator = -1;
                        descendingOperator = 1;
                    }

                    // -1 marks a tile with no stored order; tiles with a real order sort before
                    // tiles without one, whatever the direction.
                    if( -1 != tileInfoX.Order && -1 != tileInfoY.Order )
                    {
                        if(tileInfoX.Order > tileInfoY.Order)
                        {
                            result = ascendingOperator;
                        }
                        else if (tileInfoX.Order < tileInfoY.Order)
                        {
                            result = descendingOperator;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    else if( -1 != tileInfoX.Order && -1 == tileInfoY.Order)
                    {
                        result = descendingOperator;
                    }
                    else if( -1 == tileInfoX.Order && -1 != tileInfoY.Order)
                    {
                        result = ascendingOperator;
                    }
                    else
                    {
                        // Only when neither tile has a stored order does the date added decide.
                        result = (m_direction == SortDirection.Asce) ? tileInfoX.DateAdded.CompareTo(tileInfoY.DateAdded)
                                                                    : tileInfoY.DateAdded.CompareTo(tileInfoX.DateAdded);
                    }
                }

                //if two times have the same value, compare the internal name, so that the order 
                //will be okay for buggy query 
                if (0 == result && !string.IsNullOrEmpty(tileInfoX.TileName) && !string.IsNullOrEmpty(tileInfoY.TileName))
                    result = (m_direction == SortDirection.Asce) ? string.CompareOrdinal(tileInfoX.TileName, tileInfoY.TileName)
                                                                : string.CompareOrdinal(tileInfoY.TileName, tileInfoX.TileName);
            }
            catch (Exception exception)
            {
                // Any failure is logged and the items compare as equal rather than stopping the
                // sort.
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exception, 0);
            }
            return result;
        }
    }
}
