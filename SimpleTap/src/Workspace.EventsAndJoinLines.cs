/*
 * Routes keyboard, focus and mouse events for a workspace's tiles and zoomed-out cover, and draws
 * the visual cues used when tiles are joined into groups. Keyboard keys are turned into synthetic
 * mouse events so the mouse handlers do the real work. The join-line and join-rectangle members
 * share static state: m_Line, m_LineDirection, the tile index that owns the line, and the list of
 * JoinRectangle records. A join starts when joinTiles gives two adjacent tiles a shared
 * JoinedGroup id. A background thread then waits for tile movement to stop and asks the UI
 * dispatcher to draw a fading group rectangle. JoinTileGroups redraws rectangles after an
 * animation, once for each cluster of grouped tiles.
 */
namespace Evritra.SimpleTap {
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Evritra.TELREVEX.Core.File;
    using Evritra.TELREVEX.Core.Logging;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for Workspace.xaml
    /// </summary>
    public sealed partial class Workspace : UserControl {
        /// <summary>
        /// Keyboard handler attached to each tile by PutTileInArrayAndOnScreen; it maps the Apps
        /// and Return keys to mouse events so the existing mouse handlers run for keyboard users.
        /// </summary>
        private void TileKeyUp(object sender, KeyEventArgs e) {
            if (sender != null) {
                if (e != null) {
                    // The Apps key raises a right-button MouseDown on the tile after making it the
                    // active tile, so keyboard users get the same path as a right-click.
                    if (Key.Apps == e.Key) {
                        Tile t = (sender as Tile);
                        if (t != null) {
                            if (SimpleTapStatus.ActiveWorkspaceIsValid) {
                                Workspace.ActiveTile = t;
                                MouseButtonEventArgs me = new MouseButtonEventArgs(
                                    Mouse.PrimaryDevice,
                                    Environment.TickCount,
                                    MouseButton.Right) { RoutedEvent = Mouse.MouseDownEvent };

                                t.RaiseEvent(me);
                            }
                        }
                    }

                    // Return acts as a left click: the down event goes to the tile, but the
                    // matching up event is raised on the active workspace with the tile as Source.
                    if (Key.Return == e.Key) {
                        Tile t = (sender as Tile);
                        if (t != null) {
                            if (SimpleTapStatus.ActiveWorkspaceIsValid) {
                                Workspace.ActiveTile = t;
                                // IsMouseDown is set before the synthetic events are raised, so
                                // handlers that check it see a press in progress; DrawJoinLine,
                                // for example, refuses to draw while it is false.
                                Workspace.IsMouseDown = true;
                                MouseButtonEventArgs me = new MouseButtonEventArgs(
                                    Mouse.PrimaryDevice,
                                    Environment.TickCount,
                                    MouseButton.Left) { RoutedEvent = Mouse.MouseDownEvent };

                                MouseButtonEventArgs me2 = new MouseButtonEventArgs(
                                    Mouse.PrimaryDevice,
                                    Environment.TickCount,
                                    MouseButton.Left) { RoutedEvent = Mouse.MouseUpEvent, Source = t };

                                t.RaiseEvent(me);
                                SimpleTapStatus.ActiveWorkspace.RaiseEvent(me2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts tile into workspace array.  Also adds event handler so that
        /// tile can be unintsalled if uninstaller is called
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public bool PutTileInArrayAndOnScreen(Tile t, Point initialLocation) {
            // Stays false unless the tile is fully placed; failures are logged, except an invalid
            // desktop or tile array, which return false without a log entry.
            bool bRetVal = false;

            if (SimpleTapStatus.SimpleTapDesktopIsValid) {
                if (null != t) {

                    // Validity of m_TileArray is checked by TilesLogInfo.isArrayValid, which
                    // receives the field by reference.
                    if (TilesLogInfo.isArrayValid(ref m_TileArray)) {

                        if (null != t.TileInfo) {
                            // This prevents the user from adding the same tile to the same workspace
                            bool already_added = false;

                            // The same tile instance is never added twice; other tiles of a
                            // non-Normal type may be added to the same workspace more than once.
                            int index = m_TileArray.IndexOf(t);
                            // IndexOf compares by reference, so a different Tile object with the
                            // same TileInfo is still accepted.
                            if (index != -1) {
                                already_added = true;
                            }

                            // Add tile
                            if (false == already_added) {
                                m_TileArray.Add(t);   // add to the end
                                // The new tile's index is the last slot; it is used both to read
                                // the tile back and as the insert position among the canvas
                                // children.
                                int newtile = m_TileArray.Count - 1;
                                if (TilesLogInfo.isArrayIndexValid(ref m_TileArray, newtile)) {

                                    Tile t2 = (Tile)m_TileArray[newtile];
                                    if (null != t2) {

                                        // Handlers are attached here, once per successful add.
                                        t2.MouseDown += new MouseButtonEventHandler(this.TileMouseDown);
                                        // These handlers are not attached on the already-added
                                        // path, so a duplicate add never subscribes the same tile
                                        // twice.
                                        t2.KeyUp += new KeyEventHandler(this.TileKeyUp);

                                        // The owning workspace index is stored in the tile's info;
                                        // -1 means this workspace was not found on the desktop,
                                        // and UpdateMyTileArray is skipped.
                                        t2.TileInfo.Workspace = SimpleTapStatus.SimpleTapDesktop.GetWorkspaceIndex(this);
                                        if (-1 != t2.TileInfo.Workspace) {
                                            t2.UpdateMyTileArray();
                                        }

                                        // The tile goes into the canvas children at the same index
                                        // it holds in m_TileArray, then gets its position set
                                        // through the Canvas attached properties.
                                        mycanvas.Children.Insert(newtile, t2);

                                        System.Windows.Controls.Canvas.SetTop(t2, initialLocation.Y);
                                        System.Windows.Controls.Canvas.SetLeft(t2, initialLocation.X);

                                        // updateCurrentPosition is called only after Top and Left
                                        // are set, so it reads the final initial location.
                                        t2.updateCurrentPosition();

                                        bRetVal = true;
                                    } else {
                                        CLog.writeError("tile is null", TilesLogInfo.methodName());
                                    }
                                }
                            } else {
                                CLog.writeError("tile already exists: " + t.TileInfo.TileName, TilesLogInfo.methodName());
                            }
                        } else {
                            CLog.writeError("tileinfo is null", TilesLogInfo.methodName());
                        }
                    }
                } else {
                    CLog.writeError("tile is null", TilesLogInfo.methodName());
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Runs when a tile animation finishes, so group rectangles are rebuilt only after tiles
        /// have settled. Exceptions from JoinTileGroups are logged and not rethrown into the
        /// animation system.
        /// </summary>
        private void TileAnimationCompleted(object sender, System.EventArgs e) {
            try {
                JoinTileGroups();
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private void UserControl_LostMouseCapture(object sender, MouseEventArgs e) {
            // check for when alt-tab pressed:  since we never get a mouse up event
            // we need a way to clear the flag so tiles can move...
            m_bDrag = false;
        }

        private void ZoomedOutCover_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
        }

        /// <summary>
        /// Tap handler for the zoomed-out cover. A short tap either drops the clipboard tile onto
        /// this workspace or zooms into this workspace.
        /// </summary>
        private void ZoomedOutCover_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if ((e != null) && (SimpleTapStatus.SimpleTapDesktopIsValid)) {
                // * last hand movement wasn't enough to be a "swipe" and also wasn't a tap ignore the tap
                if (Math.Abs(SimpleTapStatus.SimpleTapDesktop.FlickGesture.MouseMovedX) < 5) {
                    if (SimpleTapStatus.IsTileOnClipboard == false) {
                        if (SimpleTapStatus.Toolbar != null) {
                            // When ZoomWorkspaces fails, the error is logged and e.Handled stays
                            // false, so the event keeps routing.
                            if (SimpleTapStatus.Toolbar.ZoomWorkspaces(this)) {
                                e.Handled = true;
                                return;
                            } else {
                                CLog.writeError("ZoomWorkspacesIn to user selected workspace returned error", TilesLogInfo.methodName());
                            }
                        } else {
                            CLog.writeError("toolbar is null", TilesLogInfo.methodName());
                        }
                    } else {
                        // A tile is on the clipboard, so the first entry of the clipboard
                        // workspace's tile array is dropped here. The event is marked handled even
                        // if that array has no index 0 and nothing is dropped.
                        if (TilesLogInfo.isArrayIndexValid(ref SimpleTapStatus.SimpleTapDesktop.WorkspaceClipboard.m_TileArray, 0)) {
                            Tile t = (Tile)SimpleTapStatus.SimpleTapDesktop.WorkspaceClipboard.m_TileArray[0];
                            SimpleTapStatus.SimpleTapDesktop.DropTileOnWorkspace(t, e);
                        }

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sizes the canvas and border from the desktop size each time the control loads.
        /// Orientation then picks the border width and whether the side spacer grid is shown.
        /// </summary>
        public void UserControl_Loaded(object sender, RoutedEventArgs e) {
            mycanvas.Height = SimpleTapStatus.CalcDesktopHeight();
            mycanvas.Width = SimpleTapStatus.CalcDesktopWidth();
            WorkspaceBorder.Height = SimpleTapStatus.CalcDesktopHeight();
            gridSpacer.Width = 70;   // ribbon pops out 70 pixels on both side; this will push the images in on the sides
            // In landscape the border matches the desktop width. Otherwise it spans the full
            // primary screen width, and the 70-pixel spacers pad the sides.
            if (SimpleTapStatus.Orientation == ScreenOrientation.Landscape) {
                WorkspaceBorder.Width = SimpleTapStatus.CalcDesktopWidth();

                // Hide the trasparent spacer grid on both sides
                gridSpacer.Visibility = System.Windows.Visibility.Collapsed;
            } else {
                WorkspaceBorder.Width = SimpleTapStatus.PrimaryScreenWidth;

                // Show the trasparent spacer grid on both sides
                gridSpacer.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// One-shot tick: the timer is stopped and this handler unsubscribed on the first tick,
        /// then the container is hidden.
        /// </summary>
        private void m_timerLaunchSuspendLock_Tick(object sender, System.EventArgs e) {
            try {
                if (null != EvritraDefaultTiles.TimerLauchSuspendLock) {
                    EvritraDefaultTiles.TimerLauchSuspendLock.Stop();
                    // Removing with a new delegate works because delegates compare equal when
                    // their target and method match.
                    EvritraDefaultTiles.TimerLauchSuspendLock.Tick -= new EventHandler(this.m_timerLaunchSuspendLock_Tick);
                } else {
                    CLog.writeError("m_timerLaunchSuspendLock is null", TilesLogInfo.methodName());
                }

                // hideContainer still runs when the timer reference is null, because only the stop
                // and unsubscribe step is skipped.
                Startup.m_tcw.hideContainer();
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Static accessor for the single join line shared by every workspace; RemoveJoinLine and
        /// DrawJoinLine also use the backing field directly.
        /// </summary>
        public static System.Windows.Shapes.Line JoinLine {
            get {
                return m_Line;
            }

            set {
                m_Line = value;
            }
        }

        /// <summary>
        /// Reads and writes the same backing field as TileIndexWithLine, but without taking
        /// SyncTileWithLine.
        /// </summary>
        public static int TileIndexWithLineAsync {
            get {
                return m_iTileIndexWithLineAsync;
            }

            set {
                m_iTileIndexWithLineAsync = value;
            }
        }

        /// <summary>
        /// Index in m_TileArray of the tile the current join line belongs to, or -1 when there is
        /// no line, as set by RemoveJoinLine. Access is serialized on SyncTileWithLine.
        /// </summary>
        public static int TileIndexWithLine {
            get {
                bool bLockTaken = false;
                int iret;
                try {
                    // Monitor.Enter with a ref flag lets the finally block release the lock only
                    // when it was actually taken.
                    Monitor.Enter(SyncTileWithLine, ref bLockTaken);
                    iret = m_iTileIndexWithLineAsync;
                } finally {
                    if (bLockTaken) {
                        Monitor.Exit(SyncTileWithLine);
                    }
                }

                return iret;
            }

            set {
                bool bLockTaken = false;
                try {
                    Monitor.Enter(SyncTileWithLine, ref bLockTaken);
                    m_iTileIndexWithLineAsync = value;
                } finally {
                    if (bLockTaken) {
                        Monitor.Exit(SyncTileWithLine);
                    }
                }
            }
        }

        /// <summary>
        /// Records of the group rectangles drawn so far; DrawJoinGroupRectangle appends one for
        /// each rectangle it puts on the canvas.
        /// </summary>
        public static ArrayList JoinRectangleArray {
            get {
                return m_JoinRectangleArray;
            }
        }

        /// <summary>
        /// Side of the tile the current join line is drawn on; RemoveJoinLine resets it to None.
        /// </summary>
        public static DirectionType LineDirection {
            get {
                return m_LineDirection;
            }

            set {
                m_LineDirection = value;
            }
        }

        /// <summary>
        /// True while DrawJoinGroupRectangleThread is waiting for tiles to stop and drawing; access
        /// is serialized on SyncJoiningTiles.
        /// </summary>
        public bool JoiningTiles {
            get {
                bool bLockTaken = false;
                bool bret;
                try {
                    Monitor.Enter(SyncJoiningTiles, ref bLockTaken);
                    bret = m_bJoiningTiles;
                } finally {
                    if (bLockTaken) {
                        Monitor.Exit(SyncJoiningTiles);
                    }
                }

                return bret;
            }

            set {
                bool bLockTaken = false;
                try {
                    Monitor.Enter(SyncJoiningTiles, ref bLockTaken);
                    m_bJoiningTiles = value;
                } finally {
                    if (bLockTaken) {
                        Monitor.Exit(SyncJoiningTiles);
                    }
                }
            }
        }


        // Remove the line joining the tiles
        public void RemoveJoinLine() {
            // The line field, its direction and the owning tile index are reset together, so
            // readers never see a line index with no line. When there is no line, nothing is
            // reset.
            try {
                if (null != m_Line) {
                    mycanvas.Children.Remove(m_Line);
                    m_Line = null;
                    m_LineDirection = DirectionType.None;
                    Workspace.TileIndexWithLine = -1;
                }
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Draws the highlight line on one side of a tile to show where a dragged tile would join.
        /// param[0] must be the tile's index in m_TileArray as an int, and param[1] a
        /// DirectionType.
        /// </summary>
        public void DrawJoinLine(object[] param) {

            try {
                bool bOkToDraw = true;
                if (null == param) {
                    CLog.writeError("param is null", TilesLogInfo.methodName());
                } else {
                    if (param.Length < 2) {  // need index of tile and direction
                        CLog.writeError("param invalid", TilesLogInfo.methodName());
                    } else {
                        // The casts throw when the entries have other types; the exception is
                        // caught and logged below.
                        int iTileSpot = (int)param[0];

                        DirectionType direction = (DirectionType)param[1];

                        // Don't draw the join line if the user has not mouse down on the tile yet
                        if (null == Workspace.ActiveTile) {
                            bOkToDraw = false;
                        } else if (TilesLogInfo.isArrayIndexValid(ref this.m_TileArray, iTileSpot)) {
                            Tile t = (Tile)this.m_TileArray[iTileSpot];

                            if (null == t) {
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                                bOkToDraw = false;
                            } else {

                                if (!t.IsApplicable) {
                                    bOkToDraw = false;
                                }

                                // Any old line is removed once the tile is known to be applicable,
                                // even if a later check stops the new line. So an auto-moving
                                // tile, or a released mouse, clears the stale line.
                                if (bOkToDraw && null != m_Line) {
                                    RemoveJoinLine();
                                }

                                if (t.IsAutoMoving) {
                                    bOkToDraw = false;
                                }

                                if (Workspace.IsMouseDown == false) {
                                    bOkToDraw = false;
                                }

                                if (bOkToDraw == true) {
                                    // The owner index is recorded before the line is built, so
                                    // TileIndexWithLine names this tile as soon as a new line
                                    // exists.
                                    Workspace.TileIndexWithLine = iTileSpot;

                                    m_Line = new System.Windows.Shapes.Line();
                                    m_LineDirection = direction;

                                    switch (direction) {
                                        // Above and Below make a horizontal line half the tile gap
                                        // outside the tile edge, inset by iJoinLineDeduction at
                                        // both ends. For a tile at Left 100 with width 200, it
                                        // runs from 100 plus the deduction to 300 minus the
                                        // deduction.
                                        case DirectionType.Above:
                                            m_Line.X1 = System.Windows.Controls.Canvas.GetLeft(t) + iJoinLineDeduction;  // padding
                                            m_Line.X2 = System.Windows.Controls.Canvas.GetLeft(t) + t.TileWidth - iJoinLineDeduction; // padding
                                            m_Line.Y1 = m_Line.Y2 = System.Windows.Controls.Canvas.GetTop(t) - iHalfSpaceBetweenTiles;  // padding
                                            break;

                                        case DirectionType.Below:
                                            m_Line.X1 = System.Windows.Controls.Canvas.GetLeft(t) + iJoinLineDeduction;  // padding
                                            m_Line.X2 = System.Windows.Controls.Canvas.GetLeft(t) + t.TileWidth - iJoinLineDeduction; // padding
                                            m_Line.Y1 = m_Line.Y2 = System.Windows.Controls.Canvas.GetTop(t) + t.TileHeight + iHalfSpaceBetweenTiles;  // padding
                                            break;

                                        // Left and Right make a vertical line half the tile gap
                                        // outside the side edge, inset by iJoinLineDeduction at
                                        // top and bottom.
                                        case DirectionType.Left:
                                            m_Line.X1 = m_Line.X2 = System.Windows.Controls.Canvas.GetLeft(t) - iHalfSpaceBetweenTiles; // padding
                                            m_Line.Y1 = System.Windows.Controls.Canvas.GetTop(t) + iJoinLineDeduction;  // padding
                                            m_Line.Y2 = System.Windows.Controls.Canvas.GetTop(t) + t.TileHeight - iJoinLineDeduction;  // padding
                                            break;

                                        case DirectionType.Right:
                                            m_Line.X1 = m_Line.X2 = System.Windows.Controls.Canvas.GetLeft(t) + t.TileWidth + iHalfSpaceBetweenTiles;  // padding
                                            m_Line.Y1 = System.Windows.Controls.Canvas.GetTop(t) + iJoinLineDeduction;  // padding
                                            m_Line.Y2 = System.Windows.Controls.Canvas.GetTop(t) + t.TileHeight - iJoinLineDeduction;  // padding
                                            break;
                                    }

                                    // A 3-pixel WhiteSmoke stroke is added to this workspace's
                                    // canvas; m_Line keeps the reference so RemoveJoinLine can
                                    // take it off again.
                                    m_Line.Stroke = System.Windows.Media.Brushes.WhiteSmoke;
                                    m_Line.StrokeThickness = 3;
                                    mycanvas.Children.Add(m_Line);
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Join any tiles which are next to each other, or will be next to each other after
        /// animtions are complete.  Do this by examining the array of tiles for tiles and their
        /// joinedgroup variable:  if not empty then join them.  Need to do this check on a separate thread:
        /// the method call to check if tiles are animating cannot be run on the main UI thread
        /// otherwise it will deadlock.
        /// </summary>
        public void JoinTileGroups() {
            // Draws one rectangle for each cluster of grouped tiles, letting the first tile of
            // each cluster in array order draw it.
            try {
                if (null == m_TileArray) {
                    CLog.writeError("tile array is null", TilesLogInfo.methodName());
                } else {
                    for (int i = 0; i < m_TileArray.Count; i++) {
                        Tile t = (Tile)m_TileArray[i];
                        if (null == t) {
                            CLog.writeError("tile is null", TilesLogInfo.methodName());
                        } else {
                            if (null == t.TileInfo) {
                                CLog.writeError("tileinfo is null", TilesLogInfo.methodName());
                            } else {
                                // JoinedGroup of -1 means the tile is in no group and is skipped.
                                if (-1 != t.TileInfo.JoinedGroup) {   // tile could be a member of group

                                    bool isAlreadyJoined = false;
                                    // Check tiles before us to see if a group is already being merged
                                    for (int j = 0; j < i; j++) {

                                        if (TilesLogInfo.isArrayIndexValid(ref m_TileArray, j)) {

                                            Tile t2 = (Tile)m_TileArray[j];

                                            if (null != t2) {

                                                if (null != t2.TileInfo) {
                                                    if ((t.TileInfo.JoinedGroup == t2.TileInfo.JoinedGroup) && (areTilesNextToEachOther(t, t2) || willTilesBeNextToEachOther(t, t2))) {
                                                        isAlreadyJoined = true;
                                                        break;
                                                    }
                                                } else {
                                                    CLog.writeError("tileinfo is null", TilesLogInfo.methodName());
                                                }
                                            } else {
                                                CLog.writeError("t2 is null", TilesLogInfo.methodName());
                                            }
                                        }
                                    }

                                    if (!isAlreadyJoined) {
                                        this.DrawJoinGroupRectangle(t);
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Thread entry started by joinTiles with the tile that carried the join line. It waits for
        /// movement to stop, then draws on the UI thread.
        /// </summary>
        public void DrawJoinGroupRectangleThread(Object o) {
            int iTimeout;

            try {
                JoiningTiles = true;
                Tile tileWithLine = (Tile)o;
                if (null == tileWithLine) {
                    CLog.writeError("tile is null", TilesLogInfo.methodName());
                } else {
                    iTimeout = 0;
                    // Polls in 100 ms steps for at most iTilesMovingWaitPeriod steps, so the total
                    // wait is about iTilesMovingWaitPeriod times 100 ms. It leaves early when
                    // movement stops or when the application exit event is signalled.
                    while (areAnyTilesMoving() && (iTimeout++ < iTilesMovingWaitPeriod)) {
                        if (TouchWatermarkWindow.EventApplicationExit.WaitOne(100)) {  // sleep for 100 ms until tiles stop moving
                            break;
                        }
                    }

                    // WPF elements can only be created and added on the dispatcher thread, so the
                    // drawing is marshalled there with a blocking Invoke.
                    this.Dispatcher.Invoke((Action)(() => {
                        DrawJoinGroupRectangle(tileWithLine);
                    }), null);

                    JoiningTiles = false;
                }
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Builds the fading background rectangle around every tile in the given tile's group and
        /// records it. It needs a valid joined-tile rectangle and at least two tiles in the group.
        /// </summary>
        public void DrawJoinGroupRectangle(Tile tileWithLine) {
            try {
                bool bValid = true;
                if (null == tileWithLine) {
                    CLog.writeError("tileWithLine is null", TilesLogInfo.methodName());
                } else {
                    if (null == tileWithLine.TileInfo) {
                        CLog.writeWarning("tileWithLine.TileInfo is null", TilesLogInfo.methodName());  // don't have to worry; tile could have been uninstalled
                    } else {
                        if (null == m_TileArray) {
                            CLog.writeError("tile array is null", TilesLogInfo.methodName());
                        } else {
                            // getJoinedTileRect returns null when no bounds can be computed, and
                            // then nothing is drawn.
                            Rect? r = getJoinedTileRect(tileWithLine.TileInfo.JoinedGroup, tileWithLine);
                            if (r.HasValue == false) {
                                CLog.writeWarning("invalid rect", TilesLogInfo.methodName());
                            } else {
                                int iNumTiles = getNumTilesInGroup(ref m_TileArray, tileWithLine.TileInfo.JoinedGroup);
                                // A single tile is not a group, so a count below 2 skips drawing.
                                if (iNumTiles < 2) {
                                    bValid = false;
                                }

                                if (bValid) {
                                    System.Windows.Shapes.Rectangle rect = getJoinRectangle(r.Value);
                                    if (null == rect) {
                                        CLog.writeError("rect is null", TilesLogInfo.methodName());
                                    } else {

                                        RepeatBehavior rb = new RepeatBehavior(1);
                                        // The fill fades from opacity 0.9 to 0 once over
                                        // m_iTimeToDrawFunkyBackground ms; the completion handler
                                        // then clears the fill.
                                        animateJoinGroupOpacity(rect, .9, 0.0, m_iTimeToDrawFunkyBackground, false, rb);
                                        for (int i = 0; i < m_TileArray.Count; i++) {
                                            Tile t = (Tile)m_TileArray[i];
                                            if (null == t) {
                                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                                            } else {
                                                if (null == t.TileInfo) {
                                                    CLog.writeError("t.tileinfo is null", TilesLogInfo.methodName());
                                                } else {
                                                    // Every tile in the same group is told to refresh
                                                    // its group membership through setGroupTiles.
                                                    if (t.isMemberOfAnyGroup() && (tileWithLine.TileInfo.JoinedGroup == t.TileInfo.JoinedGroup)) {
                                                        t.setGroupTiles();
                                                    }
                                                }
                                            }
                                        }

                                        // The record pairs the rectangle with its group id in
                                        // m_JoinRectangleArray.
                                        JoinRectangle jr = new JoinRectangle(rect, tileWithLine.TileInfo.JoinedGroup);
                                        if (null != jr) {
                                            if (null != m_JoinRectangleArray) {
                                                m_JoinRectangleArray.Add(jr);
                                            } else {
                                                CLog.writeError("m_JoinRectangleArray is null", TilesLogInfo.methodName());
                                            }
                                        } else {
                                            CLog.writeError("jr is null", TilesLogInfo.methodName());
                                        }
                                        mycanvas.Children.Add(rect);
                                        // A z-index of -10 puts the rectangle behind the tiles on
                                        // the canvas.
                                        System.Windows.Controls.Panel.SetZIndex(rect, -10);
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Animates the opacity of the rectangle's Fill brush, not the rectangle itself. On
        /// completion the fill is set to null, so the rectangle stays on the canvas with no fill.
        /// </summary>
        private static void animateJoinGroupOpacity(System.Windows.Shapes.Rectangle rect, double dFrom, double dTo, int iMilliseconds, bool bAutoReverse, RepeatBehavior rb) {
            try {
                DoubleAnimation da = new DoubleAnimation();
                da.From = dFrom;
                da.To = dTo;
                da.Duration = new System.Windows.Duration(TimeSpan.FromMilliseconds(iMilliseconds));
                da.AutoReverse = bAutoReverse;
                da.RepeatBehavior = rb;
                da.Completed += delegate {
                    if (null != rect) {
                        if (null != rect.Fill) {
                            rect.Fill = null;
                        }
                    } else {
                        CLog.writeError("rect is null", TilesLogInfo.methodName());
                    }
                };

                if (null != rect) {
                    if (null != rect.Fill) {
                        rect.Fill.BeginAnimation(System.Windows.Media.Brush.OpacityProperty, da);
                    } else {
                        CLog.writeError("rect.Fill is null", TilesLogInfo.methodName());
                    }
                } else {
                    CLog.writeError("rect is null", TilesLogInfo.methodName());
                }
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Joins the moved tile to the tile showing the join line when they are, or will be,
        /// adjacent and in the same workspace. Otherwise it does nothing.
        /// </summary>
        public void joinTiles(Tile tileWithLine, Tile tileBeingMoved) {
            try {
                if (null != tileWithLine) {

                    if (null != tileBeingMoved) {
                        if ((areTilesNextToEachOther(tileWithLine, tileBeingMoved) || willTilesBeNextToEachOther(tileWithLine, tileBeingMoved)) && tileBeingMoved.IsTileInSameWorkspaceAs(tileWithLine)) {
                            if (null == tileWithLine.TileInfo) {
                                CLog.writeWarning("tileWithLine.tileinfo is null", TilesLogInfo.methodName());   // doesn't matter because tile was probably uninstalled
                            } else {
                                if (null == tileBeingMoved.TileInfo) {
                                    CLog.writeWarning("tileBeingMoved.tileinfo is null", TilesLogInfo.methodName());   // doesn't matter because tile was probably uninstalled
                                } else {
                                    // If the line tile is ungrouped, both tiles get a fresh id
                                    // from GetNewJoinGroup. Otherwise the moved tile adopts the
                                    // existing id, and removeJoinedGroup is called with that id
                                    // before the rectangle is redrawn.
                                    if (false == tileWithLine.isMemberOfAnyGroup()) {
                                        tileWithLine.TileInfo.JoinedGroup = tileBeingMoved.TileInfo.JoinedGroup = GetNewJoinGroup();
                                    } else {
                                        tileBeingMoved.TileInfo.JoinedGroup = tileWithLine.TileInfo.JoinedGroup;
                                        removeJoinedGroup(tileWithLine.TileInfo.JoinedGroup);
                                    }

                                    // Drawing runs on a new thread because
                                    // DrawJoinGroupRectangleThread waits for tile movement before
                                    // dispatching back to the UI thread.
                                    Thread m_thread = new Thread(new ParameterizedThreadStart(this.DrawJoinGroupRectangleThread));
                                    if (null != m_thread) {
                                        m_thread.Start(tileWithLine);
                                    } else {
                                        CLog.writeError("thread is null", TilesLogInfo.methodName());
                                    }
                                }
                            }
                        }
                    } else {
                        CLog.writeError("tileBeingMoved is null", TilesLogInfo.methodName());
                    }
                } else {
                    CLog.writeError("tileWithLine is null", TilesLogInfo.methodName());
                }
            } catch (Exception ex) {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Keyboard navigation across zoomed-out covers: the newly focused canvas turns white. If
        /// its workspace is more than one place from the centered workspace, the ribbon is scrolled
        /// toward it.
        /// </summary>
        private void ZoomedOutCoverCanvas_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            if (sender != null) {
                if (e != null) {
                    // Both the old and the new focus must be non-null, so the first focus with no
                    // prior element gets no highlight.
                    if (e.NewFocus != null && e.OldFocus != null) {
                        Canvas zoom_out = (e.NewFocus as Canvas);  // Gc swipe cursor is now on this canvas
                        if (zoom_out != null) {
                            zoom_out.Background = Brushes.White;
                            if (zoom_out.IsDescendantOf(SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon)) {
                                // The workspace is found by walking two parents up, from the
                                // canvas to a Grid to the Workspace; any other layout stops here.
                                Grid grid_parent = (zoom_out.Parent as Grid);
                                if (grid_parent != null) {
                                    Workspace workspace_parent = (grid_parent.Parent as Workspace);
                                    if (workspace_parent != null) {
                                        int workspaceid = SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.Workspaces.IndexOf(workspace_parent);
                                        int center_workspace = SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.CenteredWorkspace;
                                        // With the center at 2, focusing workspace 4 clicks the
                                        // right arrow, 0 clicks the left arrow, and 1 or 3 cause
                                        // no scroll. The arrow is clicked only while it is
                                        // visible.
                                        if (workspaceid > center_workspace + 1) {
                                            if (SimpleTapStatus.SimpleTapDesktopIsValid) {
                                                if (SimpleTapStatus.SimpleTapDesktop.btnRightArrow.Visibility == System.Windows.Visibility.Visible) {
                                                    RoutedEventArgs args = new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent);
                                                    SimpleTapStatus.SimpleTapDesktop.btnRightArrow.RaiseEvent(args);
                                                }
                                            }
                                        } else if (workspaceid < center_workspace - 1) {
                                            if (SimpleTapStatus.SimpleTapDesktopIsValid) {
                                                if (SimpleTapStatus.SimpleTapDesktop.btnLeftArrow.Visibility == System.Windows.Visibility.Visible) {
                                                    RoutedEventArgs args = new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent);
                                                    SimpleTapStatus.SimpleTapDesktop.btnLeftArrow.RaiseEvent(args);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the canvas that lost focus back to black, undoing the highlight set in
        /// ZoomedOutCoverCanvas_GotKeyboardFocus.
        /// </summary>
        private void ZoomedOutCoverCanvas_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            if (sender != null) {
                if (e != null) {
                    if (e.NewFocus != null && e.OldFocus != null) {
                        Canvas zoom_out = (e.OldFocus as Canvas);  // Gc swipe cursor is now on this canvas
                        if (zoom_out != null) {
                            zoom_out.Background = Brushes.Black;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Return on a zoomed-out cover raises a left-button down and then up with the canvas as
        /// Source, so the cover's click handlers run as for a mouse tap.
        /// </summary>
        private void ZoomedOutCover_KeyUp(object sender, KeyEventArgs e) {
            if (sender != null) {
                if (e != null) {
                    Canvas zoom_out = (sender as Canvas);
                    if (Key.Return == e.Key && zoom_out != null) {
                        MouseButtonEventArgs me = new MouseButtonEventArgs(
                            Mouse.PrimaryDevice,
                            Environment.TickCount,
                            MouseButton.Left) { RoutedEvent = Mouse.MouseDownEvent, Source = zoom_out };

                        MouseButtonEventArgs me2 = new MouseButtonEventArgs(
                            Mouse.PrimaryDevice,
                            Environment.TickCount,
                            MouseButton.Left) { RoutedEvent = Mouse.MouseUpEvent, Source = zoom_out };

                        // Down is raised before up so handlers see a complete click in order. The
                        // up handler still applies its 5-pixel movement check.
                        zoom_out.RaiseEvent(me);
                        zoom_out.RaiseEvent(me2);
                    }
                }
            }
        }
    }
}
