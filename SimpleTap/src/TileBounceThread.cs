/*
 * Animates a flung tile on a background thread. Each frame adds the velocity to the tile's
 * position, corrects that point for collisions with neighbouring tiles and the container edges,
 * moves the tile through its Dispatcher, then shrinks the velocity by friction. The constructor
 * builds a wait-handle set (its own stop event plus two shared window events) and starts the
 * thread only when the tile index resolves to a tile. The loop ends when both velocities reach
 * zero, the dispatcher shuts down, the object is disposed or any wait handle is signalled; the
 * tile's movement state is then reset on its UI thread and the object disposes itself. Velocity
 * and friction sit behind their own locks because stopBouncing, FlipX and FlipY can run on other
 * threads while the loop reads them.
 */
using System;
using System.Collections;
using System.Windows;
using System.Threading;
using System.Windows.Threading;
using Evritra.SimpleTap;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    ///     Thread for bouncing tiles, mostly from mouse drags.                                 <br />
    ///     NOTE: Clients have to reset the XVelocity and YVelocity again when they             <br />
    ///     instantiate a new thread.  Even though this class looks like it should know         <br />
    ///     about previously set values, it does NOT.  It is a new, fresh instance ....         <br />
    ///                                                                                         <br />
    ///     This object is IDisposable.  Use the "using" keyword where you can and Dispose()
    ///     where you must.  For details on the dispose pattern, see:
    ///     http://msdn.microsoft.com/en-us/library/b1yfkh5e(VS.100).aspx
    /// </summary>
    public class TileBounceThread : TileActionThread, IDisposable
    {

        /// <summary>
        /// Starts at the base coefficient; thread() resets it to the same value on entry and raises
        /// it by 10% every 60 frames.
        /// </summary>
        private double m_dCurrentFriction = muCoefficientOfFriction;
        private readonly object SyncFriction = new object();
        /// <summary>Access to current friction</summary>
        public double CurrentFriction
        {
            get
            {
                bool bMyLockSuccess = false;
                double dRet;

                try
                {
                    // Monitor.Enter with a ref flag lets the finally block release only a lock
                    // that was actually taken, so an exception during entry never exits an unheld
                    // monitor.
                    Monitor.Enter(SyncFriction, ref bMyLockSuccess);

                    dRet = m_dCurrentFriction;
                }
                finally
                {
                    if (true == bMyLockSuccess)
                    {
                        Monitor.Exit(SyncFriction);
                    }
                }
                return dRet;
            }
            set
            {
                bool bMyLockSuccess = false;
                try
                {
                    Monitor.Enter(SyncFriction, ref bMyLockSuccess);

                    m_dCurrentFriction = value;
                }
                finally
                {
                    if (true == bMyLockSuccess)
                    {
                        Monitor.Exit(SyncFriction);
                    }
                }
            }
        }

        /// <summary>Signals the thread to stop bouncing</summary>
        private AutoResetEvent m_EventStopBouncing;

        /// <summary>m_waitHandles array:  0 == stop bouncing, 1 == app exiting, 2 == watermark window visible</summary>
        private WaitHandle[] m_waitHandles;

        /// <summary>True if thread is running</summary>
        public bool IsBouncing
        {
            get
            {
                // False before the constructor starts the thread, when it never started because
                // the tile was missing, and once the loop has finished.
                bool bIsBouncing = false;

                if (null != m_thread)
                {
                    bIsBouncing = m_thread.IsAlive;
                }

                return bIsBouncing;
            }
        }

        #region Asynchronous Members

        /// <param name="tileArray">array of tiles</param>
        /// <param name="tileID">index of this tile in the tile array</param>
        /// <param name="xVelocity">movement on the horizontal axis</param>
        /// <param name="yVelocity">movement on the vertical axis</param>
        /// <param name="sizeContainer">clear screen area window size</param>
        public TileBounceThread(ref ArrayList tileArray, int tileID, double xVelocity, double yVelocity, Size sizeContainer)
        {
            // Any exception here is logged and swallowed, so a failed construction leaves m_thread
            // null and IsBouncing false rather than throwing to the caller.
            try
            {
                m_EventStopBouncing = new AutoResetEvent(false);
                if (null == m_EventStopBouncing)
                {
                    CLog.writeError("m_EventStopBouncing is null", TilesLogInfo.methodName()); 
                }
                else
                {
                    m_waitHandles = new WaitHandle[3];
                    if (null == m_waitHandles)
                    {
                        CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName()); 
                    }
                    else
                    {
                        if (3 != m_waitHandles.Length)
                        {
                            CLog.writeError("m_waitHandles not allocated correctly", TilesLogInfo.methodName()); 
                        }
                        else
                        {
                            // Index order is what thread() relies on: slot 0 is this instance's
                            // own stop event, slots 1 and 2 are shared events from
                            // TouchWatermarkWindow, and a signal on any of them ends the bounce.
                            m_waitHandles[0] = m_EventStopBouncing;
                            m_waitHandles[1] = TouchWatermarkWindow.EventApplicationExit;
                            m_waitHandles[2] = TouchWatermarkWindow.EventWatermarkWindowVisible;

                            m_TileArray = tileArray;
                            TileID = tileID;
                            // Velocities go through the clamping setters, so values beyond ±100
                            // are cut to the limit before the thread starts.
                            XVelocity = xVelocity;
                            YVelocity = yVelocity;
                            m_sizeContainer = sizeContainer;
                            bool bFlowState = true;
                            // The thread is started only when the index is in range and the slot
                            // holds a tile; otherwise the object stays idle and IsBouncing stays
                            // false.
                            if (true == TilesLogInfo.isArrayIndexValid(ref m_TileArray, tileID))
                            {
                                m_tileThis = (Tile)m_TileArray[tileID];
                                if (null == m_tileThis)
                                {
                                    CLog.writeError("tile is null", TilesLogInfo.methodName()); 
                                    bFlowState = false;
                                }
                            }
                            else
                            {
                                bFlowState = false;
                            }

                            if (true == bFlowState)
                            {
                                // Started last, after every field the loop reads has been
                                // assigned.
                                m_thread = new Thread(thread);
                                m_thread.Start(); 
                            }
                        }
                    }
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
        }
        /// <summary>
        /// Set once by Dispose(bool) under SyncDispose; the loop reads it under the same lock
        /// before each wait on the stop event.
        /// </summary>
        bool m_bDisposed;
        private const double m_maxXVelocity = 100;
        private const double m_maxYVelocity = 100;
        /// <summary>
        /// Base per-frame friction: with GlobalFriction 1, each frame removes 4% of each velocity
        /// component.
        /// </summary>
        private const double muCoefficientOfFriction = 0.04; 
        private Size m_sizeContainer;
        private Tile m_tileThis;
        private Thread m_thread;
        /// <summary>
        /// Backing fields of the clamped XVelocity and YVelocity properties, each guarded by its
        /// own lock.
        /// </summary>
        double m_xVelocityAsync;
        double m_yVelocityAsync;

        /// <summary>
        /// SyncDispose serialises disposal against the loop's wait, so the stop event is never
        /// closed while WaitAny is using it.
        /// </summary>
        readonly Object SyncDispose = new Object();
        readonly Object SyncXVelocity = new Object();
        readonly Object SyncYVelocity = new Object();

        /// <summary>Thread of recurring tile bouncing method, adjusts speed automatically</summary>
        public override void thread()
        {
            // The whole run, including the final Dispose, sits in one try, so an exception ends
            // the loop, is logged, and skips the reset and Dispose steps.
            try
            {
                double dVelocityInOneAxis = 0.0f;
                double dXVelocity = 0.0f;
                double dYVelocity = 0.0f;
                /* Start at low friction, and increase over time
                    * this is so we don't begin and end too quickly. 
                    */
                long lFrictionIndex = 0;
                // Reset so each run starts at the low base friction before the 60-frame ramp
                // below.
                CurrentFriction = muCoefficientOfFriction;
                Point nextPoint;

                if (true == TilesLogInfo.isArrayIndexValid(ref m_TileArray, TileID))
                {
                    Tile tileThread = m_TileArray[TileID] as Tile;
                    if (null != tileThread)
                    {
                        long lNow;
                        long lSleepMillis;
                        long lThen;
                        // Runs while either axis still moves; stopBouncing zeroes both, so the
                        // loop also ends at this check even when no wait is in progress.
                        while (0 != XVelocity || 0 != YVelocity)
                        {
                            lThen = DateTime.Now.Ticks;

                            // The slot is re-read each frame because the shared array can be
                            // changed by other code while the bounce runs.
                            if (null == m_TileArray[TileID])
                            {
                                CLog.writeError("tile is null", TilesLogInfo.methodName()); 
                                break;
                            }

                            // Leaves before the Invoke calls below can reach a dispatcher that is
                            // shutting down.
                            if (true == tileThread.Dispatcher.HasShutdownStarted)
                            {
                                break;
                            }

                            // get current point
                            nextPoint = tileThread.CurrentPoint;
                            // The raw target is the current position plus one frame of velocity;
                            // moveTile can replace it and flip XVelocity or YVelocity, so the
                            // friction step below works on the post-bounce signs.
                            nextPoint.X += XVelocity;
                            nextPoint.Y += YVelocity;
                            moveTile(nextPoint); // movetile fixes the point

                            // decrement velocity
                            dVelocityInOneAxis = Math.Sqrt((XVelocity * XVelocity) + (YVelocity * YVelocity));

                            // Below one pixel per frame the tile is stopped outright instead of
                            // creeping toward zero.
                            if (dVelocityInOneAxis < 1.0)
                            {
                                dVelocityInOneAxis = 0.0;
                                XVelocity = 0.0;
                                YVelocity = 0.0;
                            }
                            else
                            {
                                // Theta is measured from the Y axis, so speed·sin(theta) equals
                                // |XVelocity| and speed·cos(theta) equals |YVelocity|; a zero
                                // YVelocity gives Atan(infinity) = π/2. Each decrement is
                                // therefore friction × GlobalFriction × that component's size.
                                // Example: (30, 40) with friction 0.04 and GlobalFriction 1 gives
                                // speed 50, theta ≈ 0.6435, decrements 1.2 and 1.6, and next
                                // velocity (28.8, 38.4).
                                double dTheta = Math.Atan(Math.Abs(XVelocity) / Math.Abs(YVelocity));
                                dXVelocity = CurrentFriction * Workspace.GlobalFriction * dVelocityInOneAxis * Math.Sin(dTheta);
                                dYVelocity = CurrentFriction * Workspace.GlobalFriction * dVelocityInOneAxis * Math.Cos(dTheta);

                                // When both decrements fall under 0.2 the velocity is zeroed; the
                                // sign tests below then see zero and subtract nothing, and the
                                // loop condition ends the bounce.
                                if (dXVelocity < 0.2 && dYVelocity < 0.2)
                                {
                                    XVelocity = 0.0;
                                    YVelocity = 0.0;
                                }

                                // Each decrement is applied against the current sign, so the size
                                // shrinks while the direction set by any bounce this frame is
                                // kept.
                                if (XVelocity > 0)
                                {
                                    XVelocity -= dXVelocity;
                                }
                                else if (XVelocity < 0)
                                {
                                    XVelocity += dXVelocity;
                                }
                                if (YVelocity > 0)
                                {
                                    YVelocity -= dYVelocity;
                                }
                                else if (YVelocity < 0)
                                {
                                    YVelocity += dYVelocity;
                                }

                            }
                            // Frame pacing: the time already spent on this frame is subtracted
                            // from the frame budget.
                            lNow = DateTime.Now.Ticks;
                            // convert to millis
                            lSleepMillis = (lNow - lThen) / TileData.TICKS_PER_MS;
                            /*
                            * Sleep length is ideally 33ms, incorporating the
                            * length of time it took to call all the APIs above
                            * for maximum smoothness
                            */
                            if (lSleepMillis >= 0 && lSleepMillis < Workspace.m_l33FPSSleepTime)
                            {
                                // Example: with a 33 ms budget and 10 ms of work, the wait is 23
                                // ms; a negative elapsed time, or work at or over the budget,
                                // gives a wait of 0.
                                lSleepMillis = Workspace.m_l33FPSSleepTime - lSleepMillis;
                            }
                            else
                            {
                                lSleepMillis = 0;
                            }

                            // The wait happens under SyncDispose so Dispose cannot close the stop
                            // event mid-wait; Dispose sets the event before taking this lock,
                            // which wakes this wait and lets the lock go.
                            bool bSyncGranted = false;
                            try
                            {
                                Monitor.Enter(SyncDispose , ref bSyncGranted);

                                if (true == m_bDisposed)
                                {
                                    // the stop event is already closed, so no wait is possible
                                    break;
                                }
                                else if (null != m_waitHandles)
                                {
                                    // reduce the number of unnecessary thread switches
                                    int nRes = WaitHandle.WaitAny(m_waitHandles, (int)lSleepMillis);
                                    // WaitAny doubles as the frame sleep: timing out continues the
                                    // loop, while any returned index means one of the three
                                    // handles fired.
                                    if (WaitHandle.WaitTimeout != nRes) // stop bouncing, app exiting or watermark window visible
                                    {
                                        // we've been signaled to stop bouncing
                                        break;
                                    }
                                }
                                else
                                {
                                    CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName()); 
                                }
                            }
                            finally
                            {
                                if (true == bSyncGranted)
                                {
                                    Monitor.Exit(SyncDispose);
                                }
                            }

                            // Friction ramps up every 60 frames by 10% (0.04, then 0.044, then
                            // 0.0484), so long glides come to rest sooner.
                            lFrictionIndex++;
                            if (lFrictionIndex >= 60)
                            {
                                lFrictionIndex = 0;
                                CurrentFriction *= 1.1;
                            }
                        }

                        // Reset bounce direction and bounce leader after thread has finished
                        tileThread.Dispatcher.Invoke(new System.Action(() => tileThread.resetTileMovementAndDirections()), null);
                    }
                    else
                    {
                        CLog.writeError("t is null", TilesLogInfo.methodName());
                    }
                }
                // Reached on every exit from the loop and also when the tile index was invalid;
                // stopBouncing sees the thread still alive and sets the event, then Dispose(true)
                // closes it.
                Dispose();
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
        }

        /// <summary>Stop the thread from bouncing, need to rejoin every time new bounce starts</summary>
        public void stopBouncing()
        {
            try
            {
                // Zeroing the velocities first ends the loop at its next condition check; setting
                // the event also cuts short a wait already in progress.
                XVelocity = 0.0;
                YVelocity = 0.0;

                // The event is set only while the thread is alive and the handle is still open, so
                // after Dispose (handle null) or before the thread starts, this call only zeroes
                // the velocities.
                if (true == IsBouncing && null != m_EventStopBouncing && false == m_EventStopBouncing.SafeWaitHandle.IsClosed)
                {
                    m_EventStopBouncing.Set();
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
        }
        /// <summary>
        ///     Change X directionality of velocity both directions, flipping
        ///     direction
        /// </summary>
        public void FlipX()
        {
            try
            {
                // Negation goes through the clamped setter; because stored values are already
                // within ±100, the result is the exact mirror.
                XVelocity = 0.0 - XVelocity;
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
        }

        /// <summary>
        ///     Change Y directionality of velocity both directions, flipping
        ///     direction
        /// </summary>
        public void FlipY()
        {
            try
            {
                // Vertical counterpart of FlipX, used for top and bottom edge hits and for
                // vertical tile impacts.
                YVelocity = 0.0 - YVelocity;
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
        }

        /// <summary>
        ///     Move tile on screen, on the tile's dispatcher thread
        /// </summary>
        /// <param name="nextPoint">Passed by value, the point the tile is attempting to move to;
        ///     corrected for bounces before moving.</param>
        private void moveTile(Point nextPoint)
        {
            try
            {
                // The correction runs on this worker thread and can flip XVelocity or YVelocity as
                // a side effect.
                nextPoint = getValidBouncePoint(nextPoint);

                if (true == TilesLogInfo.isArrayIndexValid(ref m_TileArray, TileID))
                {
                    Tile tileTemp = (Tile)m_TileArray[TileID];
                    if (null == tileTemp)
                    {
                        CLog.writeError("tile is null", TilesLogInfo.methodName());
                    }
                    else
                    {
                        // Dispatcher.Invoke is synchronous, so each frame waits until the tile's
                        // UI thread has moved it; the corrected nextPoint is not changed after the
                        // lambda captures it.
                        tileTemp.Dispatcher.Invoke(new System.Action(() => tileTemp.moveTile(nextPoint, true)), null);
                    }
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
        }
        /// <summary>
        ///     Passed by value; calculate the next point to go to based on bounces off
        ///     other tiles and the screen edges, flipping velocity where needed.
        /// </summary>
        /// <param name="nextPoint">Point we're attempting (at least) to get to: </param>
        /// <returns>A point; could be same as incoming if it is accurate or could be
        ///     different that incoming if it is not accurate.</returns>
        private Point getValidBouncePoint(Point nextPoint)
        {
            try
            {
                if (null != m_tileThis)
                {
                    // Tile collisions are resolved first; they can replace nextPoint with the
                    // leader's position plus the flipped velocity, and the edge checks below then
                    // correct that result.
                    nextPoint = bounceOffAnotherTile(nextPoint);

                    #region Deal with screen edges.

                    /*
                     * Four alternatives here, not mutually exclusive (may hit corner):
                     * right, left, bottom or top edge of the container.
                     */
                    if (nextPoint.X + m_tileThis.RightGroupBuffer > m_sizeContainer.Width)
                    {
                        // The group buffers extend the check to the whole group around this tile.
                        // Right-edge example: width 800, X 790 and RightGroupBuffer 20 give an
                        // overshoot of 10, so X becomes 780 and the group's right side touches the
                        // edge.
                        FlipX();
                        nextPoint.X -= Math.Abs(nextPoint.X + m_tileThis.RightGroupBuffer - m_sizeContainer.Width);
                    }
                    else if (nextPoint.X - m_tileThis.LeftGroupBuffer < 0)
                    {
                        // Left edge: X is shifted right by the absolute X of the group's leftmost
                        // tile; for example, a leftmost tile at -5 adds 5.
                        FlipX();
                        nextPoint.X = nextPoint.X + Math.Abs(m_tileThis.LeftMostTile.CurrentPoint.X);
                    }
                    // The vertical checks are independent of the horizontal ones, so a corner hit
                    // flips both axes in the same frame.
                    if (nextPoint.Y + m_tileThis.BottomGroupBuffer > m_sizeContainer.Height)
                    {
                        FlipY();
                        // Mirrors the right edge: Y is pulled back by the overshoot past the
                        // container height.
                        nextPoint.Y -= Math.Abs(nextPoint.Y + m_tileThis.BottomGroupBuffer - m_sizeContainer.Height);
                    }
                    else if (nextPoint.Y - m_tileThis.TopGroupBuffer < 0)
                    {
                        FlipY();
                        // Mirrors the left edge, using the topmost tile's Y instead of the
                        // leftmost tile's X.
                        nextPoint.Y = nextPoint.Y + Math.Abs(m_tileThis.TopMostTile.CurrentPoint.Y);
                    }
                }
                else
                {
                    CLog.writeError("m_tileThis is null", TilesLogInfo.methodName()); 
                }

                #endregion
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }

            return nextPoint;
        }


        /// <summary>
        /// Returns nextPoint unchanged unless this tile, or a member of its group, pushes a
        /// neighbour outside the group; then one axis is flipped and the point is rebuilt from the
        /// tile's current position.
        /// </summary>
        private Point bounceOffAnotherTile(Point nextPoint)
        {
            try
            {
                #region Get the tile
                if (true == TilesLogInfo.isArrayIndexValid(ref m_TileArray, TileID))
                {
                    Tile tileBounceLeader = (Tile)m_TileArray[TileID];
                    if (null == tileBounceLeader)
                    {
                        CLog.writeError("tileBounceLeader is null", TilesLogInfo.methodName());
                    }
                    else if (null == tileBounceLeader.TileInfo)
                    {
                        CLog.writeError("tileBounceLeader.TileInfo is null", TilesLogInfo.methodName());
                    }
                    else
                    {
                        #endregion

                        #region Flip this direction if anyone in my group or tile to my forward bounds hits a tile or tiles

                        int iNumTilesInMyGroup = 1;
                        int iNumTilesInImpactGroup = 1;
                        Tile tileTemp = null;
                        Tile tileBounceTarget = null;

                        bool bUpDownImpact = false;
                        bool bLeftRightImpact = false;

                        // The leader is checked first with a group size of 1; for a tile in no
                        // group (JoinedGroup -1) this is the only check.
                        checkTileForImpact(ref tileBounceLeader, ref tileBounceLeader, ref bUpDownImpact, ref bLeftRightImpact, ref tileBounceTarget, ref iNumTilesInImpactGroup, iNumTilesInMyGroup);

                        /* I was in a group... */
                        if (-1 != tileBounceLeader.TileInfo.JoinedGroup)
                        {
                            // The group size feeds the push strength in checkTileForImpact, so a
                            // larger group pushes a neighbour harder.
                            iNumTilesInMyGroup = Workspace.getNumTilesInGroup(ref m_TileArray, tileBounceLeader.TileInfo.JoinedGroup);
                            /* loop through all tiles: if they're not me, but they are in my group...*/
                            for (int iCount = 0; iCount < m_TileArray.Count && !bUpDownImpact && !bLeftRightImpact; iCount++)
                            {
                                // The loop stops at the first impact; the impact-group count and
                                // target are reset for each member, and the leader is visited
                                // again because it belongs to its own group.
                                iNumTilesInImpactGroup = 1;
                                tileBounceTarget = null;
                                tileTemp = (Tile)m_TileArray[iCount];
                                if (null == tileTemp)
                                {
                                    CLog.writeError("tile is null", TilesLogInfo.methodName());
                                }
                                else if (null == tileTemp.TileInfo)
                                {
                                    CLog.writeError("tileTemp.TileInfo is null", TilesLogInfo.methodName());
                                }
                                else if (-1 != tileTemp.TileInfo.JoinedGroup && tileTemp.TileInfo.JoinedGroup == tileBounceLeader.TileInfo.JoinedGroup)
                                {
                                    /*If any tile is flipping up or down and impacts another tile, flip me */
                                    checkTileForImpact(ref tileBounceLeader, ref tileTemp, ref bUpDownImpact, ref bLeftRightImpact, ref tileBounceTarget, ref iNumTilesInImpactGroup, iNumTilesInMyGroup);
                                }
                            }
                        }
                        if (bUpDownImpact || bLeftRightImpact)
                        {
                            // At most one flag can be set, because checkTileForImpact tests
                            // vertical before horizontal and the search stops at the first impact,
                            // so only one axis flips here.
                            if (bUpDownImpact)
                            {
                                FlipY();
                            }
                            else if (bLeftRightImpact)
                            {
                                FlipX();
                            }

                            // The original target is discarded: the point is rebuilt from the
                            // leader's current position plus the flipped velocity, so the tile
                            // heads back the way it came this frame.
                            nextPoint = new Point(tileBounceLeader.CurrentPoint.X + XVelocity, tileBounceLeader.CurrentPoint.Y + YVelocity);
                        }
                        #endregion
                    }
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }

            return nextPoint;
        }


        /// <summary>
        /// Looks at the neighbour that tileToCheck is moving toward, vertical before horizontal,
        /// and asks it to bounce unless it shares the leader's group; on success it sets
        /// bUpDownImpact or bLeftRightImpact and leaves that neighbour in tileToBounce.
        /// </summary>
        private void checkTileForImpact(ref Tile tileBounceLeader, ref Tile tileToCheck, ref bool bUpDownImpact, ref bool bLeftRightImpact, ref Tile tileToBounce, ref int iNumTilesInImpactGroup, int iNumTilesInMyGroup)
        {
            try
            {
                bool bFlowState = true;
                iNumTilesInImpactGroup = 1; /* Put a one in it as default anyway, in case it doesn't get set below */
                if (null == tileToCheck)
                {
                    CLog.writeError("tileToCheck is null", TilesLogInfo.methodName()); 
                }
                else
                {
                    // A neighbour index of -1 means no tile on that side; when the vertical branch
                    // is taken, horizontal movement is not checked in the same call.
                    if (true == (tileToCheck.IsMovingUp && -1 != tileToCheck.TileAboveMe || tileToCheck.IsMovingDown && -1 != tileToCheck.TileBelowMe))
                    {
                        #region If my neighbor above/below me is moving down/up into my direction, bounce it off
                        
                        // one of these ifs is 100% true: no way both can be true. 
                        if (true == tileToCheck.IsMovingDown)
                        {
                            tileToBounce = (Tile)m_TileArray[tileToCheck.TileBelowMe];
                        }
                        else if (true == tileToCheck.IsMovingUp)
                        {
                            tileToBounce = (Tile)m_TileArray[tileToCheck.TileAboveMe];
                        }

                        if (null == tileToBounce)
                        {
                            CLog.writeError("tileToBounce is null", TilesLogInfo.methodName());
                        }
                        else if (null == tileToBounce.TileInfo)
                        {
                            CLog.writeError("tileToBounce.TileInfo is null", TilesLogInfo.methodName());
                        }
                        else if (null == tileBounceLeader)
                        {
                            CLog.writeError("tileBounceLeader is null", TilesLogInfo.methodName());
                        }
                        else
                        {
                            if (-1 != tileToBounce.TileInfo.JoinedGroup)
                            {
                                #region Is this neighbor (I'm calling him "tileToBounce") in a group?
                                if (null == tileBounceLeader.TileInfo)
                                {
                                    CLog.writeError("tileBounceLeader.TileInfo is null", TilesLogInfo.methodName()); 
                                }
                                else
                                {
                                    // Members of the leader's own group move together, so touching
                                    // them does not count as an impact.
                                    if (tileToBounce.TileInfo.JoinedGroup == tileBounceLeader.TileInfo.JoinedGroup)
                                    {
                                        /* Neighbor is in the same group: no flip back */
                                        bFlowState = false;
                                    }
                                    else
                                    {
                                        // The neighbour's group size divides the push, so the
                                        // whole neighbouring group together receives about what a
                                        // single tile would.
                                        iNumTilesInImpactGroup = Workspace.getNumTilesInGroup(ref m_TileArray, tileToBounce.TileInfo.JoinedGroup);
                                    }
                                }
                                #endregion
                            }

                            // Push per axis is velocity ÷ impact-group size × my-group size ÷ 2.
                            // Example: XVelocity 10, my group of 3 and a neighbour group of 2 give
                            // 10 / 2 × 3 / 2 = 7.5; two single tiles give half the velocity. The
                            // flag is set only when bounce returns true.
                            if (true == bFlowState)
                            {
                                /* If bounce performed and group bounce, adjust other tile backwards the same amount, so all others move equally in
                                 * aggregate (group). Bounce the group equally, summing all group member's bounces up to the equivalent bounce amount
                                 * of if there were no group, so that tiles can flip just like they did before joining groups was possible */
                                if (true == tileToBounce.bounce(ref m_TileArray, (XVelocity / iNumTilesInImpactGroup) * iNumTilesInMyGroup / 2, (YVelocity / iNumTilesInImpactGroup) * iNumTilesInMyGroup / 2))
                                {
                                    bUpDownImpact = true;
                                }
                            }
                        }

                        #endregion
                    }
                    else if (true == (tileToCheck.IsMovingLeft && -1 != tileToCheck.TileLeftOfMe || tileToCheck.IsMovingRight && -1 != tileToCheck.TileRightOfMe))
                    {
                        #region If my neighbor left/right of me is moving right/left into my direction, bounce it off

                        // one of these ifs is 100% true: no way both can be true. 
                        if (true == tileToCheck.IsMovingLeft)
                        {
                            tileToBounce = (Tile)m_TileArray[tileToCheck.TileLeftOfMe];
                        }
                        else if (true == tileToCheck.IsMovingRight)
                        {
                            tileToBounce = (Tile)m_TileArray[tileToCheck.TileRightOfMe];
                        }

                        if (null == tileToBounce)
                        {
                            CLog.writeError("tileToBounce is null", TilesLogInfo.methodName()); 
                            bFlowState = false;
                        }

                        if (true == bFlowState)
                        {
                            if (null == tileToBounce.TileInfo)
                            {
                                CLog.writeError("tileToBounce.TileInfo is null", TilesLogInfo.methodName());
                                bFlowState = false;
                            }
                            else if (-1 != tileToBounce.TileInfo.JoinedGroup) /* I am in a group */
                            {
                                // Same rule as the vertical branch: same-group neighbours are
                                // skipped, and otherwise the push is scaled by the neighbour's
                                // group size.
                                if (tileToBounce.TileInfo.JoinedGroup == tileBounceLeader.TileInfo.JoinedGroup)
                                {
                                    /* Neighbor is in the same group: no flip back */
                                    bFlowState = false;
                                }
                                else
                                {
                                    iNumTilesInImpactGroup = Workspace.getNumTilesInGroup(ref m_TileArray, tileToBounce.TileInfo.JoinedGroup);
                                }
                            } 

                            if (true == bFlowState)
                            {
                                /* If bounce performed and group bounce, adjust other tile backwards the same amount, so all others move equally in
                                 * aggregate (group). Bounce the group equally, summing all group member's bounces up to the equivalent bounce amount
                                 * of if there were no group, so that tiles can flip just like they did before joining groups was possible */
                                if (true == tileToBounce.bounce(ref m_TileArray, (XVelocity / iNumTilesInImpactGroup) * iNumTilesInMyGroup / 2, (YVelocity / iNumTilesInImpactGroup) * iNumTilesInMyGroup / 2))
                                {
                                    bLeftRightImpact = true;
                                }
                            }
                        }

                        #endregion
                    }
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
        }

        /// <summary>
        /// Entry point for callers and for thread() when the loop ends; because Dispose(bool)
        /// checks m_bDisposed, repeated calls do no more than call stopBouncing again.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
        }

        protected virtual void Dispose(bool bDisposing)
        {
            bool bMyLockSuccess = false;

            try
            {
                // stopBouncing runs before the lock is taken because the worker may be holding
                // SyncDispose inside WaitAny; setting the event wakes it so the lock can then be
                // acquired.
                stopBouncing();
                Monitor.Enter(SyncDispose, ref bMyLockSuccess);
                if (false == m_bDisposed)
                {
                    if (bDisposing)
                    {
                        // We own no unmanaged resources.
                        // Now we can dispose of our
                        // managed ones too.
                        if (null != m_EventStopBouncing)
                        {
                            // Closing the event while holding SyncDispose ensures the worker is
                            // not waiting on it; the loop then sees m_bDisposed and leaves without
                            // waiting.
                            m_EventStopBouncing.Close();
                            m_EventStopBouncing = null;
                        }
                    }

                    m_bDisposed = true;
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exceptionThrown);
            }
            finally
            {
                if (true == bMyLockSuccess)
                {
                    Monitor.Exit(SyncDispose);
                }
            }
        }

        #endregion
        /// <summary>
        /// Property for X velocity, max is 100
        /// </summary>
        public new double XVelocity
        {
            // The new modifier hides the base class member, so code that reaches this object
            // through the base type uses the base velocity, not this locked and clamped one.
            get
            {
                bool bMyLockSuccess = false;
                double xVelocity;

                try
                {
                    Monitor.Enter(SyncXVelocity, ref bMyLockSuccess);

                    xVelocity = m_xVelocityAsync;
                }
                finally
                {
                    if (true == bMyLockSuccess)
                    {
                        Monitor.Exit(SyncXVelocity);
                    }
                }

                return xVelocity;
            }
            set
            {
                bool bMyLockSuccess = false;
                try
                {
                    Monitor.Enter(SyncXVelocity, ref bMyLockSuccess);

                    // Clamping keeps the sign: 150 becomes 100, -250 becomes -100, and anything
                    // within ±100 is stored unchanged.
                    if (Math.Abs(value) > m_maxXVelocity)
                    {
                        if (0 < value)
                        {
                            m_xVelocityAsync = m_maxXVelocity;
                        }
                        else
                        {
                            m_xVelocityAsync = 0 - m_maxXVelocity;
                        }
                    }
                    else
                    {

                        m_xVelocityAsync = value;
                    }
                }
                finally
                {
                    if (true == bMyLockSuccess)
                    {
                        Monitor.Exit(SyncXVelocity);
                    }
                }
            }
        }
        /// <summary>
        /// Access to Y velocity property, max is 100
        /// </summary>
        public new double YVelocity
        {
            get
            {
                bool bMyLockSuccess = false;
                double yVelocity;

                try
                {
                    Monitor.Enter(SyncYVelocity,ref bMyLockSuccess);

                    yVelocity = m_yVelocityAsync;
                }
                finally
                {
                    if (true == bMyLockSuccess)
                    {
                        Monitor.Exit(SyncYVelocity);
                    }
                }
                return yVelocity;
            }
            set
            {
                bool bMyLockSuccess = false;
                try
                {
                    Monitor.Enter(SyncYVelocity,ref bMyLockSuccess);

                    // Same clamp as XVelocity, applied to the vertical axis.
                    if (Math.Abs(value) > m_maxYVelocity)
                    {
                        if (0 < value)
                        {
                            m_yVelocityAsync = m_maxYVelocity;
                        }
                        else
                        {
                            m_yVelocityAsync = 0 - m_maxYVelocity;
                        }
                    }
                    else
                    {
                        m_yVelocityAsync = value;
                    } 
                }
                finally
                {
                    if (true == bMyLockSuccess)
                    {
                        Monitor.Exit(SyncYVelocity);
                    }
                }
            }
        }
    }
}
