/*
 * Runs a worker thread while a dragged tile sits at the left or right edge of the screen. Each
 * time the hold delay runs out, the worker flicks the workspace ribbon one step so the tile can
 * move to a neighbouring workspace. The constructor builds the wait handles and starts the worker
 * at once. The UI side then reports progress through TileNoLongerOnEdge and MouseButtonReleased,
 * which signal events the loop in thread() waits on. Each slide goes through SlideWorkspace, which
 * runs the desktop calls on the UI dispatcher and subscribes Flick_Completed to finish the move
 * when the animation ends.
 */
using System;
using System.Threading;
using System.Windows.Threading;

using Microsoft.Win32;

using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    //-------------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------------
    public class MoveTileBetweenWorkspacesThread : TileActionThread,  IDisposable
    {
        /// <summary>
        /// Set true just before a flick is invoked and back to false in Flick_Completed; nothing in
        /// this class reads it.
        /// </summary>
        private bool m_bWorkspaceSliding = false;
        private Thread m_thread = null;
        /// <summary>
        /// Holds the four handles that thread() passes to WaitAny; the array index of each handle
        /// is what the loop switches on.
        /// </summary>
        private WaitHandle[] m_waitHandles = null;
        private AutoResetEvent m_EventTileMovedFromEdge = null;
        private AutoResetEvent m_EventMouseUp = null;
        private bool m_bDisposed = false;
        /// <summary>
        /// Cleared by the tile-moved-from-edge signal; nothing here sets it back to true, so later
        /// timeouts do not slide.
        /// </summary>
        private bool m_bIsTileOnEdgeOfScreen = false;

        /// <summary>
        /// Replaced with the active workspace after each zoomed-in flick, so FinishMovingTiles
        /// always receives the workspace the tile was last on.
        /// </summary>
        private Workspace m_SourceWorkspace = null;
        private Tile m_SourceTile = null;
        private SideofScreen m_SideofScreen = SideofScreen.None;
        /// <summary>
        /// These defaults are overwritten from the registry at the start of thread(), before the
        /// first wait.
        /// </summary>
        private int TimeToWaitBeforeSliding = 1000; // mSec
        private int TimeToWaitAfterFirstSlide = 1000; // mSec

        /// <summary>
        /// Current WaitAny timeout: the initial delay until a slide succeeds, then the
        /// after-first-slide delay.
        /// </summary>
        private int m_iWaitTime = 0;

        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        #region Properties
        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        public bool WorkspaceSliding
        {
            get { return m_bWorkspaceSliding; }
            set { m_bWorkspaceSliding = value; }
        }
        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        public bool IsTileOnEdgeOfScreen
        {
            get { return m_bIsTileOnEdgeOfScreen; }
            set { m_bIsTileOnEdgeOfScreen = value; }
        }
        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        public SideofScreen SideTileMovedTo
        {
            get { return m_SideofScreen; }
            set { m_SideofScreen = value; }
        }
        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        public bool IsMoving
        {
            // True only while the worker started by the constructor has not yet returned from
            // thread().
            get
            {
                bool bRet = false;

                if (null != m_thread)
                {
                    bRet = m_thread.IsAlive;
                }
                return bRet;
            }
        }
        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        private Workspace SourceWorkspace
        {
            get { return m_SourceWorkspace; }
            set { m_SourceWorkspace = value; }
        }
        #endregion // Properties

        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        #region Constructors

        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        public MoveTileBetweenWorkspacesThread(Workspace sourceWorkspace, Tile sourceTile, SideofScreen side)
            : base()
        {
            try
            {
                m_SourceTile = sourceTile;
                SourceWorkspace = sourceWorkspace;
                SideTileMovedTo = side;

                // The worker treats the tile as already on the edge, so the first timeout can
                // slide without any further signal.
                IsTileOnEdgeOfScreen = true;
                m_EventTileMovedFromEdge = new AutoResetEvent(false);
                m_EventMouseUp = new AutoResetEvent(false);
                m_waitHandles = new WaitHandle[4];
                if (null != m_waitHandles)
                {
                    if (4 == m_waitHandles.Length)
                    {
                        // WaitAny returns the lowest signalled index, so mouse-up (0) wins over
                        // moved-from-edge (1), application exit (2) and watermark visible (3) when
                        // several fire together.
                        m_waitHandles[0] = m_EventMouseUp;
                        m_waitHandles[1] = m_EventTileMovedFromEdge;
                        m_waitHandles[2] = TouchWatermarkWindow.EventApplicationExit;
                        m_waitHandles[3] = TouchWatermarkWindow.EventWatermarkWindowVisible;
                    }
                    else
                    {
                        CLog.writeError("m_waitHandles not allocated correctly", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName());
                }

                // The thread is started last so every field it reads is already assigned.
                m_thread = new Thread(this.thread); // creates thread but doesn't start it
                m_thread.Start(); // another thread will run thread() method 
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                throw;
            }
        }
        #endregion // Constructors

        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        #region Methods

        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        public override void thread()
        {
            try
            {
                int iIndex = 0;
                if (null != m_waitHandles)
                {
                    bool bLoopExit = false;

                    // Seeded with the default so m_iWaitTime holds a usable value even when the
                    // registry read fails.
                    m_iWaitTime = TimeToWaitBeforeSliding;

                    if (!RegistryFuncs.getRegistryInt(Registry.CurrentUser, "Software\\Evritra\\SimpleTap\\Workspaces", "InitialFlickDelay", ref m_iWaitTime,
                                                  TimeToWaitBeforeSliding))
                    {
                        CLog.writeWarning("strInitialFlickDelay not found in registry, using default value", TilesLogInfo.methodName());
                    }

                    // The after-slide delay is read into its own field and only takes effect after
                    // the first successful slide.
                    if (!RegistryFuncs.getRegistryInt(Registry.CurrentUser, "Software\\Evritra\\SimpleTap\\Workspaces", "AfterFirstFlickDelay", 
                                                                     ref TimeToWaitAfterFirstSlide, TimeToWaitBeforeSliding))
                    {
                        CLog.writeWarning("strAfterFirstFlickDelay not found in registry, using default value", TilesLogInfo.methodName());
                    }

                    while (!bLoopExit)
                    {
                        // Blocks until one of the four handles is signalled or m_iWaitTime
                        // milliseconds pass. Because the events are AutoResetEvents, each signal
                        // is consumed by this wait.
                        iIndex = WaitHandle.WaitAny(m_waitHandles, m_iWaitTime);
                        if (WaitHandle.WaitTimeout != iIndex)
                        {
                            if (0 == iIndex)
                            {
                                bLoopExit = true;
                            }
                            else if (1 == iIndex)
                            {
                                // The tile left the edge, but the loop keeps waiting, because only
                                // mouse-up, application exit or the watermark window ends the
                                // worker.
                                IsTileOnEdgeOfScreen = false;
                            }
                            else
                            {
                                // Indexes 2 and 3 (application exit, watermark window visible) end
                                // the worker just as mouse-up does.
                                bLoopExit = true;
                            }
                        }
                        else   // time expired
                        {
                            // A timeout slides only while the tile is still flagged as on the
                            // edge.
                            if (IsTileOnEdgeOfScreen)
                            {
                                bool bOkToSlide = true;
                                int iWorkspace;

                                if (SimpleTapStatus.ActiveWorkspaceIsValid &&
                                    SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.WorkspacesIsValid)
                                {

                                    // Zoomed in, the position comes from the active workspace's
                                    // own index. Otherwise the ribbon's centred workspace minus
                                    // one is used, and that value is compared against 0 and Count
                                    // - 1.
                                    if (WorkspaceZoomedState.ZoomedIn == SimpleTapStatus.ZoomedState)
                                    {
                                        iWorkspace = SimpleTapStatus.ActiveWorkspace.MyIndex;  
                                    }
                                    else
                                    {
                                        iWorkspace = SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.CenteredWorkspace - 1;
                                    }

                                    bool bOverTrash = false;
                                    // The trash-can overlap test runs synchronously on the active
                                    // workspace's dispatcher, and the worker waits for its result.
                                    SimpleTapStatus.ActiveWorkspace.Dispatcher.Invoke(new Action(() =>
                                    {
                                        bOverTrash = Workspace.TileOverlapsTrashCan(m_SourceTile);
                                    }));

                                    // If tile over trash can, then don't slide the workspace. If we're at the
                                    // beginning or end, we can't slide either
                                    if (bOverTrash ||
                                        ((SideTileMovedTo == SideofScreen.Left) && (0 == iWorkspace)) ||
                                        ((SideTileMovedTo == SideofScreen.Right) && (iWorkspace == SimpleTapStatus.SimpleTapDesktop.Workspaces.Count - 1)))
                                    {
                                        // Example: with 5 workspaces and the tile on the right
                                        // edge, iWorkspace 4 equals Count - 1, so no slide; on the
                                        // left edge, iWorkspace 0 blocks the slide.
                                        bOkToSlide = false;
                                    }
                                }

                                // If any of the validity checks above failed, bOkToSlide stays
                                // true and SlideWorkspace is still called; it returns false when
                                // the desktop is invalid, which is logged below.
                                if (bOkToSlide)
                                {
                                    if (SlideWorkspace())
                                    {
                                        // Example: with InitialFlickDelay 1500 and
                                        // AfterFirstFlickDelay 600, the first slide comes after
                                        // 1.5 s on the edge and each later one after 0.6 s. The
                                        // next wait starts once the flick call returns, not when
                                        // its animation ends.
                                        m_iWaitTime = TimeToWaitAfterFirstSlide;
                                    }
                                    else
                                    {
                                        CLog.writeError("SlideWorkspace() returned error", TilesLogInfo.methodName());
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                throw;
            }
        }

        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        #region IDisposable
        public void Dispose()
        {
            try
            {
                // Exceptions from disposal are logged here and not passed to the caller.
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }
        #endregion IDisposable

        //--------------------------------------------------------------------------------
        //
        //--------------------------------------------------------------------------------
        public void TileNoLongerOnEdge()
        {

            // Does nothing once the worker has ended or Dispose has cleared or closed the event,
            // so a late UI call cannot reach a closed handle.
            if (IsMoving && (null != m_EventTileMovedFromEdge) && (!m_EventTileMovedFromEdge.SafeWaitHandle.IsClosed))
            {
                m_EventTileMovedFromEdge.Set();
            }
        }

        //--------------------------------------------------------------------------------
        //
        //--------------------------------------------------------------------------------
        public void MouseButtonReleased()
        {
            // Signals index 0, which ends the worker loop on its next wake.
            if (IsMoving && (null != m_EventMouseUp) && (!m_EventMouseUp.SafeWaitHandle.IsClosed))
            {
                m_EventMouseUp.Set();
            }   
        }

        //--------------------------------------------------------------------------------
        //
        //--------------------------------------------------------------------------------
        protected virtual void Dispose(bool bDisposing)
        {
            try
            {
                if (!m_bDisposed)
                {
                    if (bDisposing)
                    {
                        if (null != m_EventMouseUp)
                        {
                            // The mouse-up event is set before anything is released so a waiting
                            // worker wakes and leaves its loop.
                            m_EventMouseUp.Set();
                        }
                        // A worker still waiting keeps the handles; they are left open for it.
                        bool bWorkerRunning = IsMoving;

                        if (null != m_EventTileMovedFromEdge)
                        {
                            if (!bWorkerRunning)
                            {
                                m_EventTileMovedFromEdge.Close();
                            }
                            // The field is cleared even when the handle stays open for the worker,
                            // so TileNoLongerOnEdge and MouseButtonReleased become no-ops after
                            // disposal.
                            m_EventTileMovedFromEdge = null;
                        }

                        if (null != m_EventMouseUp)
                        {
                            if (!bWorkerRunning)
                            {
                                m_EventMouseUp.Close();
                            }
                            m_EventMouseUp = null;
                        }

                        if (SimpleTapStatus.SimpleTapDesktopIsValid)
                        {
                            // Assigning null drops every handler on FlickAnimationCompleted, not
                            // only this object's Flick_Completed.
                            SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.FlickAnimationCompleted = null;
                        }
                    }
                    m_bDisposed = true;
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        private bool SlideWorkspace()
        {
            bool bRet = false;

            #region Local Delegates
            // Each delegate writes its result into the captured bRet, so the value set on the UI
            // thread is what SlideWorkspace returns.
            Action PrepToMove = delegate()
                                    {
                                        bRet = SimpleTapStatus.SimpleTapDesktop.PrepareToMoveTile(m_SourceTile, true, true); // disable prompt to new workspace
                                    };

            Action FlickRight = delegate()
                                    {
                                        bRet = SimpleTapStatus.SimpleTapDesktop.FlickWorkspacesRight();
                                    };

            Action FlickLeft = delegate()
                                    {
                                        bRet = SimpleTapStatus.SimpleTapDesktop.FlickWorkspacesLeft();
                                    };
            #endregion // Local Delegates


            // Subscribe to event fired when flick animation completes (it takes a while)
            if (null != m_SourceTile)
            {
                if (SimpleTapStatus.SimpleTapDesktopIsValid)
                {
                    // Subscribed before any flick starts, so the completion event cannot be raised
                    // before the handler is attached.
                    SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.FlickAnimationCompleted += new EventHandler(Flick_Completed);

                    // not in zoomed out mode, we need to do handling here, otherwise, it will handle it below
                    if (WorkspaceZoomedState.ZoomedIn == SimpleTapStatus.ZoomedState)
                    {
                        // Zoomed in, the tile must first be prepared for the move on the UI
                        // thread, and a false result there skips the flick. Zoomed out, the flick
                        // goes ahead directly.
                        SimpleTapStatus.SimpleTapDesktop.Dispatcher.Invoke(PrepToMove); // Freezes mouse handling
                    }
                    else
                    {
                        bRet = true;
                    }

                    if (bRet)
                    {
                        // Set before the flick so it is already true while the animation runs;
                        // Flick_Completed clears it.
                        WorkspaceSliding = true;    // we are going to start flicking
                        // A tile on the left edge calls FlickWorkspacesRight; any other side calls
                        // FlickWorkspacesLeft.
                        if (SideTileMovedTo == SideofScreen.Left)
                        {
                            SimpleTapStatus.SimpleTapDesktop.Dispatcher.Invoke(FlickRight);
                        }
                        else // right
                        {
                            SimpleTapStatus.SimpleTapDesktop.Dispatcher.Invoke(FlickLeft);
                        }
                    }
                }
            }
            else
            {
                CLog.writeError("m_SourceTile is null", TilesLogInfo.methodName());
            }
            // False when the tile is null, the desktop is invalid, the move could not be prepared,
            // or the flick call itself returned false.
            return bRet;
        }

        //-------------------------------------------------------------------------------
        //
        //-------------------------------------------------------------------------------
        private void Flick_Completed(object sender, EventArgs e)
        {
            #region Local Delegates
            Action FinishMove = delegate()
                                    {
                                        SimpleTapStatus.SimpleTapDesktop.FinishMovingTiles(SourceWorkspace);
                                    };
            #endregion // Local Delegates

            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                // A new delegate for the same target and method compares equal to the subscribed
                // one, so this removes the handler added in SlideWorkspace.
                SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.FlickAnimationCompleted -= new EventHandler(Flick_Completed);

                if (WorkspaceZoomedState.ZoomedIn == SimpleTapStatus.ZoomedState)
                {
                    // Zoomed in, the move is completed against the workspace the tile came from,
                    // and the now-active workspace then becomes the source for the next slide.
                    SimpleTapStatus.SimpleTapDesktop.Dispatcher.Invoke(FinishMove);
                    SourceWorkspace = SimpleTapStatus.ActiveWorkspace;
                }
            }


            // Cleared in every case, even when the desktop is no longer valid and nothing else was
            // done.
            WorkspaceSliding = false;
        }

        #endregion // Methods
    }
}
