/*
 * Moves tiles on the workspace: it ends a drag, pushes a tile out of the way when another tile
 * runs into it, and animates each such move on its own worker thread. moveTileFromOverlap picks a
 * destination and marks the pushed tile as auto-moving. It then starts autoMove, which steps the
 * tile toward that destination and calls checkIfAutoMovingTileOverlapsAnotherTile on each frame.
 * That check can call moveTileFromOverlap again for a neighbour, so one push can spread through a
 * chain of tiles. The per-tile fields IsAutoMoving, TileMovingMe, GroupMovingMe and
 * AutoMoveLocation carry the move state between these methods, and autoMove clears them when it
 * finishes. An align counter, guarded by TileAlignCounterLock, lets the last aligning tile signal
 * TilesFinishedAligning.
 */
namespace Evritra.SimpleTap {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Threading;
    using System.Collections;
    using System.Xml.Serialization;
    using System.Globalization;
    using Evritra.TELREVEX.Core.Logging;
    using Evritra.SimpleTap.AddonInfo;

    public sealed partial class Workspace : UserControl, IDisposable {

        #region private methods

        /// <summary>
        /// Classifies a tile by its X position alone. Right means the tile's X is at or past the
        /// desktop width minus its right group buffer. Left needs X minus the left buffer to be
        /// exactly 0. Every other position, and a null tile, gives NotOnEdge. For example, with a
        /// desktop width of 1920 and a right buffer of 100, any X of 1820 or more counts as Right.
        /// </summary>
        private static SideofScreen WhatEdgeIsTileOn(Tile t)
        {



            SideofScreen eRetVal;
            eRetVal = SideofScreen.NotOnEdge;
            if (null != t)
            {
                // The right test is a range, but the left test below only matches when X equals
                // the left buffer exactly, so a tile one pixel further in is not on the left edge.
                if (t.CurrentPoint.X >= SimpleTapStatus.CalcDesktopWidth() - t.RightGroupBuffer)
                    eRetVal = SideofScreen.Right;
                else
                    if (t.CurrentPoint.X - t.LeftGroupBuffer == 0)
                        eRetVal = SideofScreen.Left;
            }
            return eRetVal;
        }




        #region mouse events


        /// <summary>
        /// Ends a drag. It clears the mouse and drag flags first, then passes the active tile to
        /// ResetTile before dropping the reference, so the next mouse-down starts with no active
        /// tile.
        /// </summary>
        private void stopDraggingTile()
        {
            try {
            IsMouseDown = false;
            m_bDrag = false;
            if (null != ActiveTile)
            {
                ResetTile(ActiveTile);
                ActiveTile = null;
            }
        }
            catch (Exception e) { CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e); }
        }
        #endregion


        /// <summary>
        /// Starts an animated move of the tile at iTileToMove away from the tile at
        /// iTilePushingAnotherTile. If pMovingMeDestination is given, it is used as the target;
        /// otherwise the target is worked out from where the pushing tile sits. The method records
        /// the move on the pushed tile and starts a thread that runs autoMove. Bad indices or null
        /// tiles only get logged. The method also does nothing if the tile, or any tile in its
        /// group, is already auto-moving.
        /// </summary>
        public void moveTileFromOverlap(int iTilePushingAnotherTile, int iTileToMove, Point? pMovingMeDestination)
        {
            try
            {
                Tile tilePushingAnotherTile;
                Tile tileToMove;

                tilePushingAnotherTile = null;
                // An index outside m_TileArray leaves the tile null; the null checks below then
                // stop the method.
                if (TilesLogInfo.isArrayIndexValid(ref this.m_TileArray, iTilePushingAnotherTile))
                    tilePushingAnotherTile = (Tile)this.m_TileArray[iTilePushingAnotherTile];
                else
                    CLog.writeError("tilePushingAnotherTile is out of bounds", TilesLogInfo.methodName());

                tileToMove = null;
                if (TilesLogInfo.isArrayIndexValid(ref this.m_TileArray, iTileToMove))
                    tileToMove = (Tile)this.m_TileArray[iTileToMove];
                else
                    CLog.writeError("iTileToMove is out of bounds", TilesLogInfo.methodName());

                if (null == tilePushingAnotherTile)
                    CLog.writeError("tilePushingAnotherTile is null", TilesLogInfo.methodName());
                else if (null == tileToMove)
                    CLog.writeError("tileToMove is null", TilesLogInfo.methodName());
                else
                {
                    bool bOkToMoveTile;
                    int iTileMovingMe;

                    bOkToMoveTile = true;
                    iTileMovingMe = -1;
                    
                    //don't move if tile is already moving
                    if (tileToMove.IsAutoMoving)
                        bOkToMoveTile = false;

                    //don't move if the tile is a member of a group and any of the tiles in the tile's group are being moved
                    if (bOkToMoveTile && tileToMove.isMemberOfAnyGroup() && tileToMove.isTileInGroupAutoMoving(ref iTileMovingMe))
                        bOkToMoveTile = false;


                    // Both guards above must pass, so a tile that is already being animated never
                    // gets a second mover thread.
                    if (bOkToMoveTile)
                    {
                        bool bOffScreen;
                        Point pDest;


                        bOffScreen = false;



                        // With no explicit destination, the target starts at the pusher's current
                        // point and is then shifted past the pusher. The side it moves to depends
                        // on the first neighbour link that is set, checked in the order above,
                        // below, left, right.
                        if (!pMovingMeDestination.HasValue)
                        {
                            //find location to move tile
                            pDest = new Point(tilePushingAnotherTile.CurrentPoint.X, tilePushingAnotherTile.CurrentPoint.Y);

                            // Only an ungrouped tile is clamped here, before the offset is added.
                            // Every tile is clamped again after the offset.
                            if (!tileToMove.isMemberOfAnyGroup())
                                pDest = GetValidPoint(pDest, tileToMove, ref bOffScreen);

                            //move next to the tile that pushed us
                            if (-1 != tileToMove.TileInfo.JoinedGroup)
                            {
                                // For a grouped tile, the gap is the pusher's buffer on that side,
                                // plus 40, plus the pushed tile's opposite buffer, so whole group
                                // outlines stay 40 apart.
                                if (-1 != tileToMove.TileAboveMe)
                                    pDest.Y += tilePushingAnotherTile.BottomGroupBuffer + 40 + tileToMove.TopGroupBuffer;
                                else if (-1 != tileToMove.TileBelowMe)
                                    pDest.Y -= tilePushingAnotherTile.TopGroupBuffer + 40 + tileToMove.BottomGroupBuffer;
                                else if (-1 != tileToMove.TileLeftOfMe)
                                    pDest.X += tilePushingAnotherTile.RightGroupBuffer + 40 + tileToMove.LeftGroupBuffer;
                                else if (-1 != tileToMove.TileRightOfMe)
                                    pDest.X -= tilePushingAnotherTile.LeftGroupBuffer + 40 + tileToMove.RightGroupBuffer;
                            }

                            else
                            {
                                // For an ungrouped tile, the gap is the pusher's own height or
                                // width plus 40. For example, a pusher at Y 200 with height 80 and
                                // TileAboveMe set sends the tile to Y 320.
                                if (-1 != tileToMove.TileAboveMe)
                                    pDest.Y += tilePushingAnotherTile.TileHeight + 40;
                                else if (-1 != tileToMove.TileBelowMe)
                                    pDest.Y -= tilePushingAnotherTile.TileHeight + 40;
                                else if (-1 != tileToMove.TileLeftOfMe)
                                    pDest.X += tilePushingAnotherTile.TileWidth + 40;
                                else if (-1 != tileToMove.TileRightOfMe)
                                    pDest.X -= tilePushingAnotherTile.TileWidth + 40;
                            }
                        }
                        else
                        {
                            // An explicit destination comes from
                            // checkIfAutoMovingTileOverlapsAnotherTile, which has already offset
                            // it from the tile that is pushing.
                            pDest = new Point(pMovingMeDestination.Value.X, pMovingMeDestination.Value.Y);
                        }

                        // The clamp applies to both paths. AutoMoveLocation stores the clamped
                        // point, and autoMove reads it as its target.
                        Point pValidPoint = GetValidPoint(pDest, tileToMove, ref bOffScreen);
                        // IsAutoMoving, GroupMovingMe and TileMovingMe stay set until autoMove
                        // ends. During that time, other code uses them to skip this tile and to
                        // avoid pushing the pusher's own group.
                        tileToMove.IsAutoMoving = true;
                        if (null != tilePushingAnotherTile.TileInfo)
                            tileToMove.GroupMovingMe = tilePushingAnotherTile.TileInfo.JoinedGroup;
                        else
                            CLog.writeError("tilePushingAnotherTile.TileInfo is null", TilesLogInfo.methodName());
                        tileToMove.TileMovingMe = iTilePushingAnotherTile;
                        tileToMove.AutoMoveLocation = new Point(pValidPoint.X, pValidPoint.Y);


                        
                        //--------------- stationary tile is part of a group ---------------//
                        //move over the group overlapping it if it is overlapping the group
                        if (m_Line == null && ActiveTile != null && tileToMove.isMemberOfAnyGroup() && tileToMove.doesGroupOverlapAnyTile())
                        {
                            // This runs only while a tile is being dragged, no line is shown, and
                            // the pushed tile's group overlaps another tile. In that case the
                            // pushed tile goes back to its position in the undo snapshot at
                            // m_iCurrentUndoPosition, instead of the point worked out above.
                            if (m_previousTilePositions != null)
                            {
                                if (m_iCurrentUndoPosition < 0 || m_iCurrentUndoPosition >= m_previousTilePositions.Count)
                                    CLog.writeError("invalid undo position", TilesLogInfo.methodName());
                                else if (TilesLogInfo.isArrayIndexValid(ref m_previousTilePositions, m_iCurrentUndoPosition))
                                {
                                    tilepos[] TilePositions = (tilepos[])m_previousTilePositions[m_iCurrentUndoPosition];
                                    if (null != TilePositions)
                                    {
                                        if (TilePositions.Length > tileToMove.Index)
                                        {
                                            // The snapshot is indexed by tile Index, so a snapshot
                                            // shorter than the tile count is logged and the
                                            // computed point is kept. IsMovingDueToGroupOverlap
                                            // stops autoMove from pushing neighbours on the way
                                            // back.
                                            tileToMove.AutoMoveLocation = TilePositions[tileToMove.Index].pos;
                                            tileToMove.IsMovingDueToGroupOverlap = true;
                                            m_previousTilePositions.RemoveAt(m_previousTilePositions.Count - 1);
                                        }
                                        else
                                        {
                                            CLog.writeError("Index into TilePositions out of bounds: " + tileToMove.Index.ToString(CultureInfo.InvariantCulture), TilesLogInfo.methodName());
                                        }
                                    }
                                    else
                                        CLog.writeError("TilePositions is null", TilesLogInfo.methodName());
                                }
                            }
                            else
                                CLog.writeError("m_previousTilePositions is null", TilesLogInfo.methodName());
                        }

                        //--------------- lined tile is part of a group ---------------//
                        else
                            if (tilePushingAnotherTile.isMemberOfAnyGroup())
                            {
                                // When the pusher belongs to a group, the destination is stepped
                                // further until no tile of another group sits on it.
                                moveTileOverGroup(tilePushingAnotherTile, tileToMove);
                            }
                        //--------------- end lined tile is part of a group ---------------//


                        ThreadStart tStart = new ThreadStart(() => autoMove(tilePushingAnotherTile.Index, iTileToMove, true, false));
                        if (null != tStart)
                        {
                            // The animation runs off the UI thread, so this method returns right
                            // away. The lambda passes the pusher's Index property, and autoMove
                            // looks the tile up again by that number.
                            Thread worker = new Thread(tStart);
                            if (null != worker)
                                worker.Start();
                            else
                                CLog.writeError("thread is null", TilesLogInfo.methodName());
                        }
                        else
                            CLog.writeError("threadstart is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception e){CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);}  
        }

        /// <summary>
        /// Starting from tileToMove.AutoMoveLocation, this steps the destination past any grouped
        /// tile of another group whose position is within 5 pixels of it in both X and Y. After
        /// each step the scan restarts from the first tile. iCount caps the number of steps at
        /// iMaximumTileCreateTimeInMs. The result is written back to AutoMoveLocation, and each
        /// step passes through GetValidPoint.
        /// </summary>
        private void moveTileOverGroup(Tile tilePushingAnotherTile, Tile tileToMove)
        {
            try
            {

                if (null == tileToMove)
                    CLog.writeError("tileToMove is null", TilesLogInfo.methodName());
                else if (null == tilePushingAnotherTile)
                    CLog.writeError("tilePushingAnotherTile is null", TilesLogInfo.methodName());
                else
                {
                    int iCount = 0;
                    // The step is one tile size plus the 40-pixel gap. For example, a 100 by 80
                    // tile gives steps of 140 and 120.
                    int iXMove = (int)(tileToMove.TileWidth + 40);
                    int iYMove = (int)(tileToMove.TileHeight + 40);
                    Point pointTileToMove = tileToMove.AutoMoveLocation;


                    // A destination right of the middle of the primary screen steps left, and one
                    // below the middle of the desktop steps up, so each step moves toward the
                    // centre.
                    if (tileToMove.AutoMoveLocation.X > (SystemParameters.PrimaryScreenWidth / 2))
                        iXMove *= -1;

                    if (tileToMove.AutoMoveLocation.Y > (Startup.m_tcw.SimpleTapDesktop.ActualHeight / 2))
                        iYMove *= -1;

                    bool bOffScreen = false;

                    if (TilesLogInfo.isArrayValid(ref this.m_TileArray))
                        for (int i = 0; i < m_TileArray.Count && iCount < iMaximumTileCreateTimeInMs; i++)
                        {
                            Tile tile = (Tile)m_TileArray[i];

                            if (null == tile)
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                            //compare the tiles to see if they are not the same tile,
                            //and they are group tiles
                            //and that the stationary tile isn't part of the group
                            else if (tileToMove.Index != tile.Index && tile.isMemberOfAnyGroup() && !tile.isMemberOfGroup(tileToMove.Group))
                            {
                                // "Same spot" means within 5 pixels on both axes. Tiles that only
                                // partly overlap are not counted here.
                                if (Math.Abs(tileToMove.AutoMoveLocation.X - tile.CurrentPoint.X) < 5)
                                {
                                    if (Math.Abs(tileToMove.AutoMoveLocation.Y - tile.CurrentPoint.Y) < 5)
                                    {
                                        iCount++;
                                        // Setting i to -1 makes the loop's i++ restart the scan at
                                        // 0, so tiles already checked are compared again with the
                                        // new destination.
                                        i = -1;
                                        Point pDest = new Point(tileToMove.AutoMoveLocation.X, tileToMove.AutoMoveLocation.Y);

                                        // Only one axis moves per step: X when the width step is
                                        // larger, otherwise Y, and ties go to Y. With steps of 140
                                        // and 120, the tile moves 140 along X.
                                        if (Math.Abs(iXMove) > Math.Abs(iYMove))
                                            pDest.X += iXMove;
                                        else
                                            pDest.Y += iYMove;



                                        tileToMove.AutoMoveLocation = GetValidPoint(pDest, tileToMove, ref bOffScreen);
                                    }
                                }
                            }
                        }
                }
            }
            catch (Exception e) { CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e); }
        }

        /// <summary>
        /// Runs on a worker thread. It moves the tile at iTileToMove to its AutoMoveLocation in up
        /// to eleven frames. Each frame adds a tenth of the starting distance and then waits out
        /// the rest of m_l33FPSSleepTime. When bCheckForOverlap is set, each frame can push
        /// neighbours out of the way. However the move ends, the align counter is handled and the
        /// tile's auto-move state is cleared.
        /// </summary>
        private void autoMove(int iTileMovingMe, int iTileToMove, bool bCheckForOverlap, bool bGettingAligned)
        {
            Tile tileToMove = null;
            // The lookup has its own try block, so a failure here still lets the cleanup at the
            // end run on a null tile and log it.
            try { if (TilesLogInfo.isArrayIndexValid(ref m_TileArray, iTileToMove)) { tileToMove = (Tile)m_TileArray[iTileToMove]; if (null == tileToMove) CLog.writeError("tileToMove is null", TilesLogInfo.methodName()); } }
            catch (Exception e) { CLog.writeException("Unhandled exception1", TilesLogInfo.methodName(), e); }
            try
            {


                bool bOkToMove = true;
                if (null == tileToMove)
                    CLog.writeError("tileToMove is null", TilesLogInfo.methodName());
                else
                {
                    Tile tileMovingMe = null;
                    // iTileMovingMe of -1 means no pusher. tileMovingMe then stays null, but the
                    // move still runs.
                    if (-1 != iTileMovingMe && TilesLogInfo.isArrayIndexValid(ref m_TileArray, iTileMovingMe))
                    {
                        tileMovingMe = (Tile)m_TileArray[iTileMovingMe];
                        if (null == tileMovingMe)
                        {
                            CLog.writeError("tileMovingMe is null", TilesLogInfo.methodName());
                            bOkToMove = false;
                        }
                    }

                    if (bOkToMove)
                    {

                        Point pDest = tileToMove.AutoMoveLocation;
                        Point pCur = tileToMove.CurrentPoint;

                        Action a = null;


                        Point pTemp;
                        //move pTemp a tenth towards the desired location every 33ms
                        pTemp = new Point(tileToMove.CurrentPoint.X, tileToMove.CurrentPoint.Y);
                        double dXDiff, dYDiff;
                        // The step is fixed from the start point: moving X from 100 to 200 gives a
                        // step of 10 per frame.
                        dXDiff = (pDest.X - tileToMove.CurrentPoint.X) / 10;
                        dYDiff = (pDest.Y - tileToMove.CurrentPoint.Y) / 10;


                        // Rounding to hundredths means ten steps may not land exactly on the
                        // target. For example, 100 to 101.234 gives a step of 0.12 and reaches
                        // 101.2, so the snap after the eleventh frame finishes the move.
                        dXDiff = Math.Round(dXDiff, 2);
                        dYDiff = Math.Round(dYDiff, 2);

                        int i;
                        // The loop stops as soon as the tile's displayed point equals the target.
                        // That can happen after ten frames when the step divides the distance
                        // evenly.
                        for (i = 1; tileToMove.CurrentPoint.X != pDest.X || tileToMove.CurrentPoint.Y != pDest.Y; i++)
                        {
                            DateTime dTimeThen, dTimeNow;
                            long lTick1, lTick2, lTimeDiffInMs, lSleepTimeInMs;

                            dTimeThen = DateTime.Now;
                            lTick1 = dTimeThen.Ticks;


                            // Each axis stops stepping once it has reached the target, so a purely
                            // horizontal move never changes Y.
                            if (tileToMove.CurrentPoint.X != pDest.X)
                            {
                                pTemp.X += dXDiff;
                            }
                            if (tileToMove.CurrentPoint.Y != pDest.Y)
                            {
                                pTemp.Y += dYDiff;
                            }

                            // The UI update is marshalled through the tile's Dispatcher. The
                            // lambda is created once and captures pTemp, so each Invoke writes the
                            // current value of pTemp.
                            tileToMove.Dispatcher.Invoke(a ?? (a = () => { tileToMove.CurrentPoint = pTemp; }));

                        

                            // A tile that is returning to an undo position because its group
                            // overlapped does not push neighbours.
                            if (bCheckForOverlap && !tileToMove.IsMovingDueToGroupOverlap)
                            {
                                // This compares against the final target, not the current frame
                                // point, so neighbours are sent to positions relative to where
                                // this tile will end up.
                                checkIfAutoMovingTileOverlapsAnotherTile(pDest, tileToMove, tileMovingMe);


                                // the odd thing here is that since the tile is moving into the group, doesRectOverlapAnyTile 
                                // will always be true
                                if (tileToMove.isMemberOfAnyGroup())
                                {
                                    // When this tile's group would land on other tiles, each other
                                    // member of the group is also checked. Its target is offset
                                    // from pDest the same way it is offset from this tile now, and
                                    // it passes itself as the mover.
                                    Rect? rect = tileToMove.GroupAutoMoveDestinationRect;
                                    if (rect.HasValue
                                        && tileToMove.doesRectOverlapAnyTile(rect.Value, false))
                                    {
                                        Tile t = null;

                                        if (TilesLogInfo.isArrayValid(ref this.m_TileArray))
                                            for (int j = 0; j < m_TileArray.Count; j++)
                                            {

                                                t = (Tile)m_TileArray[j];
                                                if (null == t)
                                                    CLog.writeError("tile is null", TilesLogInfo.methodName());
                                                //move the other tiles of my group along with me
                                                else if (tileToMove.Index != t.Index && tileToMove.isTileInMyGroup(j))
                                                {
                                                    Point? p = getTileDestinationFromAutoMovingTile(tileToMove, t, pDest);
                                                    if (p.HasValue)
                                                        checkIfAutoMovingTileOverlapsAnotherTile(p.Value, t, t);
                                                }
                                            }
                                    }
                                }
                            }

                            dTimeNow = DateTime.Now;
                            lTick2 = dTimeNow.Ticks;
                            // Works out how long this frame's work took and sleeps only for the
                            // rest of the frame budget. A negative or over-budget time, for
                            // example after a clock change, means no sleep.
                            lTimeDiffInMs = (lTick2 - lTick1) / TimeSpan.TicksPerMillisecond;
                            if (0 <= lTimeDiffInMs && lTimeDiffInMs < m_l33FPSSleepTime)
                                lSleepTimeInMs = m_l33FPSSleepTime - lTimeDiffInMs;
                            else
                                lSleepTimeInMs = 0;

                            // WaitOne doubles as the frame delay. If the application-exit event is
                            // set, the move stops where it is and cleanup still runs.
                            if (TouchWatermarkWindow.EventApplicationExit.WaitOne((int)lSleepTimeInMs))
                                break;

                            // On the eleventh frame the tile is placed exactly on its target,
                            // whatever the rounding left over.
                            if (i > 10)
                            {
                                tileToMove.CurrentPoint = pDest;
                                break;
                            }
                        }

                    }
                }
            }
            catch (Exception e){CLog.writeException("Unhandled exception2", TilesLogInfo.methodName(), e);}

            // The last aligning tile to finish signals the waiting code; the counter is
            // decremented on every path, including a move that failed, and the decrement and
            // test are made under one lock.
            if (bGettingAligned)
            {
                try
                {
                    bool bLastAligned;
                    lock (TileAlignCounterLock)
                    {
                        this._TilesGettingAligned--;
                        bLastAligned = (this._TilesGettingAligned == 0);
                    }
                    if (bLastAligned)
                        if (null != TilesFinishedAligning)
                            TilesFinishedAligning.Set();
                }
                catch (Exception e) { CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e); }
            }

            try
            {
                if (null != tileToMove)
                {
                    // Resetting these fields makes the tile movable again. moveTileFromOverlap
                    // refuses tiles whose IsAutoMoving is still true, and
                    // isTileAutoMovingAnotherTile looks for TileMovingMe.
                    tileToMove.GroupMovingMe = -1;
                    tileToMove.TileMovingMe = -1;
                    tileToMove.IsAutoMoving = false;
                    tileToMove.IsMovingDueToUndoRedo = false;
                    tileToMove.IsMovingDueToAlign = false;
                    tileToMove.IsMovingDueToGroupOverlap = false;
                    tileToMove.AutoMoveLocation = new Point(0, 0);
                }
                else
                    CLog.writeError("tileToMove is null", TilesLogInfo.methodName());
            }
            catch (Exception e) { CLog.writeException("Unhandled exception3", TilesLogInfo.methodName(), e); }

        }





        /// <summary>
        /// Gives a group member the target that keeps its current offset from the leader once the
        /// leader reaches pDest. Returns null if either tile is null.
        /// </summary>
        private static Point? getTileDestinationFromAutoMovingTile(Tile tileGroupLeader, Tile tileGroupMember, Point pDest)
        {
            Point? pResult;

            pResult = null;

            try
            {
                if (null != tileGroupLeader && null != tileGroupMember)
                {
                    Point pInGroup, pLeader;
                    pInGroup = tileGroupMember.CurrentPoint;
                    pLeader = tileGroupLeader.CurrentPoint;
                    // For example, a leader at (100,100) heading to (300,100) with a member at
                    // (100,220) gives (300,220).
                    pResult = new Point(pDest.X + tileGroupMember.CurrentPoint.X - tileGroupLeader.CurrentPoint.X,
                        pDest.Y + tileGroupMember.CurrentPoint.Y - tileGroupLeader.CurrentPoint.Y);
                }
                else
                {
                    if (null == tileGroupLeader)
                        CLog.writeError("tileGroupLeader is null", TilesLogInfo.methodName());
                    if (null == tileGroupMember)
                        CLog.writeError("tileGroupMember is null", TilesLogInfo.methodName());

                }
            }
            catch (Exception e) { CLog.writeException("Unhandled exception3", TilesLogInfo.methodName(), e); }
            return pResult;
        }

        /// <summary>
        /// Checks whether tileToMove, on its way to pDest, needs to push one of its neighbours. It
        /// picks the first linked neighbour (above, below, left, right) that exists, is not already
        /// auto-moving, and is not tileMovingMe. If that neighbour is not currently pushing another
        /// tile, it starts moveTileFromOverlap on it toward a point one tile size plus 40 beyond
        /// pDest on that side.
        /// </summary>
        private void checkIfAutoMovingTileOverlapsAnotherTile(Point pDest, Tile tileToMove, Tile tileMovingMe)
        {
            try
            {
                if (null == tileToMove)
                    CLog.writeError("tileToMove is null", TilesLogInfo.methodName());
                else if (null == tileMovingMe)
                    CLog.writeError("tileMovingMe is null", TilesLogInfo.methodName());
                else
                {

                    int iIndex = tileMovingMe.Index;
                    int iMoveTileAfterCurrentTileMoves = -1;
                    Point pTmpDest = new Point(pDest.X, pDest.Y);



                    if (TilesLogInfo.isArrayValid(ref this.m_TileArray))
                    {
                        // Each neighbour index is range-checked before it is used to index the
                        // array. Only one neighbour is pushed per call, chosen in the order above,
                        // below, left, right.
                        if (tileToMove.TileAboveMe >= 0 && tileToMove.TileAboveMe < m_TileArray.Count
                            && !((Tile)m_TileArray[tileToMove.TileAboveMe]).IsAutoMoving
                            && iIndex != tileToMove.TileAboveMe)
                        {
                            iMoveTileAfterCurrentTileMoves = tileToMove.TileAboveMe;
                            // A neighbour above is sent one tile height plus 40 above this tile's
                            // target. For example, a target Y of 200 with height 80 gives 80.
                            pTmpDest.Y -= tileToMove.TileHeight + 40;
                        }
                        else
                            if (tileToMove.TileBelowMe >= 0 && tileToMove.TileBelowMe < m_TileArray.Count
                                && !((Tile)m_TileArray[tileToMove.TileBelowMe]).IsAutoMoving
                                && iIndex != tileToMove.TileBelowMe)
                            {
                                iMoveTileAfterCurrentTileMoves = tileToMove.TileBelowMe;
                                pTmpDest.Y += tileToMove.TileHeight + 40;
                            }
                            else
                                if (tileToMove.TileLeftOfMe >= 0 && tileToMove.TileLeftOfMe < m_TileArray.Count
                                    && !((Tile)m_TileArray[tileToMove.TileLeftOfMe]).IsAutoMoving
                                    && iIndex != tileToMove.TileLeftOfMe)
                                {
                                    iMoveTileAfterCurrentTileMoves = tileToMove.TileLeftOfMe;
                                    pTmpDest.X -= tileToMove.TileWidth + 40;
                                }
                                else
                                    if (tileToMove.TileRightOfMe >= 0 && tileToMove.TileRightOfMe < m_TileArray.Count
                                        && !((Tile)m_TileArray[tileToMove.TileRightOfMe]).IsAutoMoving
                                        && iIndex != tileToMove.TileRightOfMe)
                                    {
                                        iMoveTileAfterCurrentTileMoves = tileToMove.TileRightOfMe;
                                        pTmpDest.X += tileToMove.TileWidth + 40;
                                    }

                        if (iIndex == iMoveTileAfterCurrentTileMoves)
                            iMoveTileAfterCurrentTileMoves = -1;

                        //move the tile
                        if (-1 != iMoveTileAfterCurrentTileMoves)
                        {

                            bool bOkToMoveTile = false;
                            // isTileAutoMovingAnotherTile returns true while the neighbour is
                            // recorded as the mover of some tile, so a tile that is busy pushing
                            // is not pushed itself.
                            if (!this.isTileAutoMovingAnotherTile(iMoveTileAfterCurrentTileMoves))
                            {
                                if (TilesLogInfo.isArrayValid(ref this.m_TileArray))
                                {
                                    Tile newTileToMove = (Tile)m_TileArray[iMoveTileAfterCurrentTileMoves];
                                    if (null != newTileToMove)
                                    {
                                        // A neighbour in the same group that is moving this tile
                                        // is left alone, so the pushing group does not push its
                                        // own members. An ungrouped neighbour, or any neighbour
                                        // when no group is moving this tile, may be pushed.
                                        if (-1 == tileToMove.GroupMovingMe || !newTileToMove.isMemberOfAnyGroup())
                                            bOkToMoveTile = true;
                                        else if (tileToMove.GroupMovingMe != newTileToMove.TileInfo.JoinedGroup)
                                            bOkToMoveTile = true;

                                    }
                                    else
                                        CLog.writeError("newTileToMove is null", TilesLogInfo.methodName());
                                }
                            }

                            // This calls moveTileFromOverlap again with this tile as the pusher,
                            // which starts another mover thread. A push can therefore spread tile
                            // by tile until a tile has no free neighbour.
                            if (bOkToMoveTile)
                                moveTileFromOverlap(tileToMove.Index, iMoveTileAfterCurrentTileMoves, pTmpDest);
                        }
                    }
                }
            }
            catch (Exception e ) { CLog.writeException("Unhandled exception3", TilesLogInfo.methodName(), e); }
        }


        /// <summary>
        /// Returns true if any tile in the array records iTile as its TileMovingMe, that is, if
        /// iTile is currently pushing some tile. Returns false for -1 and when the array is not
        /// valid.
        /// </summary>
        private bool isTileAutoMovingAnotherTile(int iTile)
        {
            bool bAutoMoving = false;
            try
            {
                if (-1 != iTile)
                {
                    Tile tile = null;

                    if (TilesLogInfo.isArrayValid(ref this.m_TileArray))
                        for (int i = 0; i < m_TileArray.Count; i++)
                        {

                            tile = (Tile)m_TileArray[i];
                            if (null == tile)
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                            else
                                if (tile.TileMovingMe == iTile)
                                    bAutoMoving = true;
                        }
                }

            }
            catch (Exception e) { CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e); }

            return bAutoMoving;
        }





        /// <summary>
        /// Returns true when the tile at iTile has joined a group and at least one other tile with
        /// the same JoinedGroup is auto-moving. The scan stops at the first such tile. An ungrouped
        /// tile or a bad index gives false.
        /// </summary>
        public bool isTilePartOfAutoMovingGroup(int iTile)
        {
            bool bTilePartOfAutoMovingGroup = false;
            try
            {
                if (TilesLogInfo.isArrayIndexValid(ref this.m_TileArray, iTile))
                {

                    Tile tileInGroup = (Tile)m_TileArray[iTile];
                    if (null == tileInGroup)
                        CLog.writeError("tileInGroup is null", TilesLogInfo.methodName());
                    else if (null == tileInGroup.TileInfo)
                        CLog.writeError("tileInGroup.TileInfo is null", TilesLogInfo.methodName());
                    else
                        if (-1 != tileInGroup.TileInfo.JoinedGroup)
                    {
                        Tile tile = null;


                        // The tile itself is skipped, so its own IsAutoMoving flag does not count.
                        for (int i = 0; i < m_TileArray.Count; i++)
                        {

                            tile = (Tile)m_TileArray[i];
                            if (null == tile)
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                            else if (null == tile.TileInfo)
                                CLog.writeError("tile.TileInfo is null", TilesLogInfo.methodName());
                            else
                                //another tile of the same group that is auto moving
                                if (tile.Index != tileInGroup.Index &&
                                    -1 != tile.TileInfo.JoinedGroup &&
                                    tile.TileInfo.JoinedGroup == tileInGroup.TileInfo.JoinedGroup &&
                                    tile.IsAutoMoving
                                    )
                                {
                                    bTilePartOfAutoMovingGroup = true;
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception e) { CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e); }

            return bTilePartOfAutoMovingGroup;
        }


        /// <summary>
        /// Makes the dragged tile 70% opaque and applies the same opacity to its group through
        /// SetGroupOpacity. The group call needs TileInfo; without it, only the tile changes.
        /// </summary>
        private void DragTile(Tile t)
        {
            try
            {
                if (null != t)
                {
                    t.Opacity = .7;
                    if (null != t.TileInfo)
                        SetGroupOpacity(ref t, .7);
                    else
                        CLog.writeError("tileinfo is null", TilesLogInfo.methodName());
                }
                else
                    CLog.writeError("tile is null", TilesLogInfo.methodName());

            }
            catch (Exception e) { CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e); }
        }

        /// <summary>
        /// The count of tiles still aligning. Reads and writes take TileAlignCounterLock, the same
        /// lock autoMove holds while it decrements the count and tests for zero. The count should
        /// be set before the aligning moves start, so that the last decrement reaches zero.
        /// </summary>
        int TilesGettingAligned
        {
            get
            {
                int retval = 0;
                lock (TileAlignCounterLock)
                {
                    retval = this._TilesGettingAligned;
                }
                return retval;
            }

            set
            {
                lock (this.TileAlignCounterLock)
                {
                    this._TilesGettingAligned = value;
                }

            }


        }

        /// <summary>
        /// Clears the HasBeenAligned and PointDefaultSetForAlignment flags on every tile, so the
        /// next alignment treats every tile as not yet placed.
        /// </summary>
        public void resetTileAlignBits()
        {
            try
            {
                Tile tile = null;
                if (TilesLogInfo.isArrayValid(ref this.m_TileArray))
                    for (int y = 0; y < m_TileArray.Count; y++)
                    {

                        tile = (Tile)m_TileArray[y]; if (null != tile)
                        {
                            tile.TileInfo.HasBeenAligned = false;
                            tile.TileInfo.PointDefaultSetForAlignment = false;
                        }
                        else
                            CLog.writeError("tile is null", TilesLogInfo.methodName());
                    }
            }
            catch (Exception e) { CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e); }
        }


        /// <summary>
        /// Copies saved positions onto matching tiles and then moves all tiles to their default
        /// locations. A tile matches an entry when the Company and TileName values are equal,
        /// ignoring case; entries with an empty company or name never match. Every non-null element
        /// of userDefinedPositions is cast to TileInfo. Returns false, and moves nothing, when
        /// either list is null.
        /// </summary>
        public bool setTilePositions(ArrayList userDefinedPositions)
        {
            bool bRetVal = false;
            if (userDefinedPositions != null && m_TileArray != null)
            {
                foreach (Tile t in m_TileArray)
                {
                    if (t != null)
                    {
                        foreach (TileInfo untiInfo in userDefinedPositions)
                        {
                            if (untiInfo != null && !string.IsNullOrEmpty(untiInfo.Company) && !string.IsNullOrEmpty(untiInfo.TileName)
                                && untiInfo.Company.Equals(t.TileInfo.Company, StringComparison.OrdinalIgnoreCase)
                                && untiInfo.TileName.Equals(t.TileInfo.TileName, StringComparison.OrdinalIgnoreCase))
                            {
                                // If several entries match the same tile, each one is applied in
                                // list order, so the last match sets the point.
                                t.TileInfo.setPointDefaultForAlignment(untiInfo.m_InitLocation);
                            }
                        }
                    }
                }

                // This runs after all matches are applied. Tiles with no matching entry are still
                // moved to whatever default location they already hold.
                MoveAllTilesToDefaultLocations();
                bRetVal = true;
            }
            return bRetVal;
        }



        #endregion
    }
}
