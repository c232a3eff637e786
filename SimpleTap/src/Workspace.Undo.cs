/*
 * Moves tiles backward and forward through a history of saved layouts. m_previousTilePositions
 * holds one tilepos array per snapshot, matched to m_TileArray by index, and
 * m_iCurrentUndoPosition marks the snapshot now shown. doUndo and doRedo step that index by one
 * and then start a background autoMove thread for each tile whose saved point differs from its
 * current point. Both then call JoinTileGroups without waiting for those threads. Both do nothing
 * while areAnyTilesMoving reports motion. clearUndoList empties the history and then calls
 * storeCurrentTilePositions; failures throughout are logged rather than thrown.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Threading;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using Evritra.SimpleTap.NotifyIcon;
using Evritra.SimpleTap.Controls;
using System.Globalization;
using Evritra.SimpleTap.TileActions;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Interaction logic for Workspace.xaml
    /// </summary>
    public sealed partial class Workspace : System.Windows.Controls.UserControl, IDisposable
    {
        #region locals

        /// <summary>
        /// One tile's saved location and the join group it had when the snapshot was taken; each
        /// history entry is an array of these, in m_TileArray order.
        /// </summary>
        private struct tilepos
        {
            public System.Windows.Point pos;
            private int m_iJoinGroup;

            public int JoinGroup
            {
                set { m_iJoinGroup = value; }

                get { return m_iJoinGroup; }
            }

        };

        private static TileActionsControl TileContextMenu = null;
        private static Evritra.SimpleTap.Controls.ColorsSelectionControl m_ColorSelectionControl = null;

        private static readonly object SyncPotentialTileCount = new object();

        /// <summary>
        /// Static, so this value is shared by every Workspace instance rather than held per
        /// control.
        /// </summary>
        private static double m_dGlobalFriction = 1.0;

        private static readonly object SyncGlobalFriction = new object();

        private static readonly object SyncActiveTile = new object();

        /// <summary>
        /// Pairs a drawn rectangle with the number of the joined group it belongs to.
        /// </summary>
        private class JoinRectangle
        {
            public JoinRectangle(System.Windows.Shapes.Rectangle rect, int iJoinedGroup)
            {
                m_rect = rect;
                m_iJoinedGroup = iJoinedGroup;
            }

            public System.Windows.Shapes.Rectangle m_rect;
            public int m_iJoinedGroup;
        };

        private static DirectionType m_LineDirection = DirectionType.None;
        /// <summary>
        /// Non-generic ArrayList, so its entries are untyped and must be cast when read.
        /// </summary>
        private static System.Collections.ArrayList m_JoinRectangleArray = new System.Collections.ArrayList();

        /// <summary>
        /// Restores the previous snapshot by animating each changed tile back to its saved point on
        /// its own thread, and then regroups the tiles.
        /// </summary>
        public void doUndo()
        {
            try
            {
                // Index 0 is the oldest snapshot, so undo stops there; for example, from position
                // 2, two undos reach 0 and a third does nothing.
                if (0 < m_iCurrentUndoPosition)
                {
                    // The request is dropped, not queued, while any tile is still moving.
                    if (false == areAnyTilesMoving())
                    {
                        // Motion is stopped and align bits are cleared before any new targets are
                        // assigned.
                        StopAllBouncingAndSpinning();

                        resetTileAlignBits();

                        // The index is moved first, so the snapshot at the new position is the
                        // layout to restore.
                        m_iCurrentUndoPosition--;

                        if (false == TilesLogInfo.isArrayIndexValid(ref m_previousTilePositions, m_iCurrentUndoPosition))
                        {
                            return;
                        }

                        // The cast assumes every history entry is a tilepos array.
                        tilepos[] tileposes = (tilepos[])m_previousTilePositions[m_iCurrentUndoPosition];

                        if (null == tileposes)
                        {
                            TilesLogInfo.writeError("TilePositions is null",
                            TilesLogInfo.methodName());
                            JoinTileGroups();
                            return;
                        }

                        int icount = 0;
                        Tile t = null;
                        if (false == TilesLogInfo.isArrayValid(ref m_TileArray))
                        {
                            JoinTileGroups();
                            return;
                        }

                        // Only min(tile count, snapshot length) tiles are handled; with 5 tiles
                        // and a 3-entry snapshot, tiles 3 and 4 keep their places.
                        for (int nIndex = 0; nIndex < m_TileArray.Count; nIndex++)
                        {
                            if (nIndex >= tileposes.GetLength(0))
                            {
                                break;
                            }

                            if (nIndex < m_TileArray.Count)
                            {
                                t = (Tile)m_TileArray[nIndex];

                                if (null != t)
                                {
                                    if ((nIndex >= 0) && (nIndex < tileposes.Length))
                                    {
                                        Point pTemp = tileposes[nIndex].pos;
                                        Point pCurrent = t.CurrentPoint;

                                        // Exact equality: tiles already at the saved point get no
                                        // thread and keep their join group.
                                        if ((pTemp.X == pCurrent.X)
                                            && (pTemp.Y == pCurrent.Y))
                                        {
                                            continue;
                                        }

                                        // Clears the records of which group or tile is moving this
                                        // tile, so the restore move carries no earlier mover.
                                        t.GroupMovingMe = -1;
                                        t.TileMovingMe = -1;

                                        // A tile that is already auto-moving is skipped and keeps
                                        // its current target.
                                        if (false == t.IsAutoMoving)
                                        {
                                            t.IsAutoMoving = true;
                                            t.IsMovingDueToUndoRedo = true;
                                            // The destination that the autoMove thread for this
                                            // index works toward.
                                            t.AutoMoveLocation = tileposes[nIndex].pos;

                                            if (null != t.TileInfo)
                                            {
                                                // The saved join group is applied only when the tile
                                                // is joined now; a tile whose group is -1 stays -1
                                                // even if the snapshot recorded a group.
                                                if (-1 != t.TileInfo.JoinedGroup)
                                                {
                                                    // The tile's current group is removed before the
                                                    // tile takes the snapshot's group number.
                                                    removeJoinedGroup(t.TileInfo.JoinedGroup);
                                                    t.TileInfo.JoinedGroup =
                                                        tileposes[nIndex].JoinGroup;
                                                }

                                                icount++;

                                                // A per-iteration copy for the lambda; capturing
                                                // nIndex directly would let each thread see the for
                                                // variable's later values, because that variable is
                                                // shared across iterations.
                                                int iNew = 0;
                                                iNew = nIndex;

                                                // One thread per changed tile, so the tiles move at
                                                // the same time.
                                                Thread thrTemp =
                                                new Thread(() => autoMove(-1, iNew, false, false));
                                                thrTemp.Start();

                                                // The flag is set right after the thread starts.
                                                t.TileInfo.HasBeenAligned = true;
                                            }
                                            else
                                            {
                                                TilesLogInfo.writeError("t.TileInfo is null",
                                                TilesLogInfo.methodName());
                                            }

                                        }
                                    }
                                    else
                                    {
                                        TilesLogInfo.writeError("invalid array index:" +
                                            nIndex.ToString(CultureInfo.InvariantCulture),
                                            TilesLogInfo.methodName());
                                    }
                                }
                                else
                                {
                                    TilesLogInfo.writeError("tile is null",
                                    TilesLogInfo.methodName());
                                }
                            }
                        }  // end of for

                        // Runs once all threads have started and does not wait for them to finish.
                        JoinTileGroups();
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
                TilesLogInfo.writeError("out of range", TilesLogInfo.methodName());
            }
            catch (Exception ex)
            {
                TilesLogInfo.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// The forward version of doUndo: it steps to the next snapshot and animates changed tiles
        /// to it using the same per-tile rules.
        /// </summary>
        public void doRedo()
        {
            try
            {
                // At the last snapshot there is nothing to redo; with 3 entries and the position
                // at 2, the call does nothing.
                if (m_iCurrentUndoPosition != m_previousTilePositions.Count - 1)
                {
                    // As in undo, nothing happens while any tile is moving.
                    if (false == areAnyTilesMoving())
                    {
                        StopAllBouncingAndSpinning();

                        resetTileAlignBits();

                        // The position is advanced before the range check and before the tiles are
                        // moved.
                        m_iCurrentUndoPosition++;

                        if (false == TilesLogInfo.isArrayIndexValid(ref m_previousTilePositions, m_iCurrentUndoPosition))
                        {
                            return;
                        }

                        tilepos[] tileposes = (tilepos[])m_previousTilePositions[m_iCurrentUndoPosition];

                        if (null == tileposes)
                        {
                            TilesLogInfo.writeError("TilePositions is null",
                            TilesLogInfo.methodName());
                            // Unlike doUndo, this path returns without calling JoinTileGroups, as
                            // does the invalid tile array path below.
                            return;
                        }

                        int icount = 0;
                        Tile t = null;

                        if (false == TilesLogInfo.isArrayValid(ref m_TileArray))
                        {
                            return;
                        }

                        // The loop covers the first min(tile count, snapshot length) tiles, the
                        // same as in undo.
                        for (int nIndex = 0; nIndex < m_TileArray.Count; nIndex++)
                        {
                            if (nIndex >= tileposes.GetLength(0))
                            {
                                break;
                            }

                            if (nIndex < m_TileArray.Count)
                            {
                                t = (Tile)m_TileArray[nIndex];

                                if (null != t)
                                {
                                    if ((nIndex >= 0) && (nIndex < tileposes.Length))
                                    {
                                        Point pTemp = tileposes[nIndex].pos;
                                        Point pCurrent = t.CurrentPoint;

                                        // Tiles already at the saved point are skipped.
                                        if ((pTemp.X == pCurrent.X)
                                            && (pTemp.Y == pCurrent.Y))
                                        {
                                            continue;
                                        }

                                        t.GroupMovingMe = -1;
                                        t.TileMovingMe = -1;

                                        if (false == t.IsAutoMoving)
                                        {
                                            t.IsAutoMoving = true;
                                            t.IsMovingDueToUndoRedo = true;
                                            t.AutoMoveLocation = tileposes[nIndex].pos;

                                            if (null != t.TileInfo)
                                            {
                                                // The group is restored only for tiles joined now,
                                                // as in undo.
                                                if (-1 != t.TileInfo.JoinedGroup)
                                                {
                                                    removeJoinedGroup(t.TileInfo.JoinedGroup);
                                                    t.TileInfo.JoinedGroup =
                                                        tileposes[nIndex].JoinGroup;
                                                }

                                                icount++;

                                                // A per-iteration copy, so each thread gets its own
                                                // index.
                                                int iNew = 0;
                                                iNew = nIndex;

                                                // Each changed tile moves on its own thread at the
                                                // same time as the others.
                                                Thread thrTemp =
                                                new Thread(() => autoMove(-1, iNew, false, false));

                                                thrTemp.Start();

                                                t.TileInfo.HasBeenAligned = true;
                                            }
                                            else
                                            {
                                                TilesLogInfo.writeError("t.TileInfo is null",
                                                TilesLogInfo.methodName());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        TilesLogInfo.writeError("invalid array index:" +
                                            nIndex.ToString(CultureInfo.InvariantCulture),
                                            TilesLogInfo.methodName());
                                    }
                                }
                                else
                                {
                                    TilesLogInfo.writeError("tile is null",
                                    TilesLogInfo.methodName());
                                }
                            }
                        }  // end of for

                        // Regroups as soon as the moves have started.
                        JoinTileGroups();
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
                TilesLogInfo.writeError("out of range", TilesLogInfo.methodName());
            }
            catch (Exception ex)
            {
                TilesLogInfo.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Empties the history, then records the present layout.
        /// </summary>
        public void clearUndoList()
        {
            try
            {
                if (null != m_previousTilePositions)
                {
                    m_previousTilePositions.Clear();
                    // Called right after Clear, so what storeCurrentTilePositions records is what
                    // the history starts from.
                    storeCurrentTilePositions();
                }
                else
                {
                    TilesLogInfo.writeError("m_previousTilePositions is null",
                    TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                TilesLogInfo.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Starts at -1, the value this file uses for tile and group fields that are unset; it is
        /// static and so shared by all instances.
        /// </summary>
        private static int m_iTileIndexWithLineAsync = -1;
        private static readonly object SyncTileWithLine = new object();
        #endregion
    }
}
