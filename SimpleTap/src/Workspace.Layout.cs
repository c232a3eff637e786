/*
 * Lays out, moves and animates the tiles of one workspace, and can render a small snapshot image
 * of it. Default positions form a grid centred on the desktop, with rows and columns sized from
 * the tile count. alignDefault puts m_TileArray into the comparer's order, writes each tile's
 * default point, and then starts one thread per tile that runs autoMove; a counter guarded by
 * TileAlignCounterLock and the TilesFinishedAligning event track that alignment. Tiles join a
 * workspace through PluginTile and leave through UnplugTile, and the static ActiveTile and
 * GlobalFriction are shared by all workspaces behind their own locks. Most methods log their
 * failures through CLog and return a false or default result instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections;
using System.Windows.Media.Animation;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTapResources;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Workspace contains tiles and provides displaying functionalities
    /// </summary>
    public sealed partial class Workspace : UserControl, IDisposable // Used to draw everything you see (kind of like a canvas or desktop)
    {
        /// <summary>
        /// Writes m_InitLocation for every non-null TileInfo in the list, using the same
        /// centred-grid arithmetic as the instance overload below. It changes only TileInfo
        /// objects, so it can run before any Tile or Workspace exists.
        /// </summary>
        public static void setDefaultTilePositions(ArrayList TileInfoList)
        {
            try
            {
                // left and top start at the desktop centre, which becomes the origin; later they
                // are reused to hold each tile's computed position.
                double left = (SimpleTapStatus.CalcDesktopWidth()) / 2.0;
                double top = (SimpleTapStatus.CalcDesktopHeight()) / 2.0;

                int tilesTotal = TileInfoList.Count;
                // The grid size comes from the total count, which includes null entries, so null
                // items still count towards the row and column sizes.
                int tilesPerRow = TileInfo.GetNumberOfTilesPerRow(tilesTotal);
                int tilesPerColumn = TileInfo.GetNumberOfTilesPerColumn(tilesTotal);

                // The offset treats each tile as 100 wide with a 40 gap, so a row is half its
                // width left of centre. For example, with 3 tiles per row, x = -150 - 40 = -190,
                // and the columns land at origin.X - 190, - 50 and + 90, which is a 380-wide block
                // centred on origin.X.
                double x = (-1.0 * tilesPerRow) / 2.0 * 100.0 - ((tilesPerRow - 1) / 2.0) * 40.0;
                double y = (-1.0 * tilesPerColumn) / 2.0 * 100.0 - ((tilesPerColumn - 1) / 2.0) * 40.0;
                Point origin = new Point(left, top);

                int tile = 0;
                int row = 0;

                TileInfo currentTileInfo = null;

                // Nothing is positioned unless TilesLogInfo.isArrayValid accepts the list.
                if (true == TilesLogInfo.isArrayValid(ref TileInfoList))
                {
                    for (int k = 0; k < TileInfoList.Count; k++)
                    {
                        currentTileInfo = (TileInfo)TileInfoList[k];

                        // A null entry is logged and skipped without advancing tile, so the grid
                        // has no gap where the null item was.
                        if (null != currentTileInfo)
                        {
                            // tile % tilesPerRow gives the column, and row only moves on after a
                            // full row. For example, with 3 per row, the fourth placed tile (tile
                            // = 3) goes to column 0 of row 1, 140 below the first row.
                            left = origin.X + x + ((tile % tilesPerRow) * 140);
                            top = origin.Y + y + ((row) * 140);

                            currentTileInfo.m_InitLocation = new Point(left, top);

                            tile++;

                            if (0 == (tile % tilesPerRow))
                            {
                                row++;
                            }
                        }
                        else
                        {
                            CLog.writeError("TileInfo is null", TilesLogInfo.methodName(), 0, null, null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, and any TileInfo already positioned before
                // the failure keeps its new location.
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }
        }

        /// <summary>
        /// Sets default position of so that all tiles fit on screen
        /// </summary>
        private void setDefaultTilePositions()
        {
            // Computes the default alignment point of each tile in m_TileArray in its current
            // order, using the same grid as the static overload, and stores it through
            // setPointDefaultForAlignment. Nothing moves here; MoveAllTilesToDefaultLocations does
            // the moving afterwards.
            try
            {
                double left = (SimpleTapStatus.CalcDesktopWidth()) / 2.0;
                double top = (SimpleTapStatus.CalcDesktopHeight()) / 2.0;

                // The count includes null entries and tiles without TileInfo, so the grid is sized
                // for them even though they take no slot.
                int tilesTotal = m_TileArray.Count;
                int tilesPerRow = TileInfo.GetNumberOfTilesPerRow(tilesTotal);
                int tilesPerColumn = TileInfo.GetNumberOfTilesPerColumn(tilesTotal);

                double x = (-1.0 * tilesPerRow) / 2.0 * 100.0 - ((tilesPerRow - 1) / 2.0) * 40.0;
                double y = (-1.0 * tilesPerColumn) / 2.0 * 100.0 - ((tilesPerColumn - 1) / 2.0) * 40.0;
                Point origin = new Point(left, top);

                int tile = 0;
                int row = 0;

                Tile currentTile = null;

                if (true == TilesLogInfo.isArrayValid(ref m_TileArray))
                {
                    for (int k = 0; k < m_TileArray.Count; k++)
                    {
                        currentTile = (Tile)m_TileArray[k];

                        // A null tile is skipped silently here, while a tile with a null TileInfo
                        // is logged. Neither advances the slot counter.
                        if (null != currentTile)
                        {
                            if (null != currentTile.TileInfo)
                            {
                                left = origin.X + x + ((tile % tilesPerRow) * 140);
                                top = origin.Y + y + ((row) * 140);

                                currentTile.TileInfo.setPointDefaultForAlignment(new Point(left, top));

                                tile++;

                                if (0 == (tile % tilesPerRow))
                                {
                                    row++;
                                }
                            }
                            else
                            {
                                CLog.writeError("tile.TileInfo is null", TilesLogInfo.methodName(), 0, null, null);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }
        }

        /// <summary>
        /// Starts a background move of each tile towards its TileInfo.m_pointDefault. alignDefault
        /// calls setDefaultTilePositions just before this, so the default points reflect the
        /// freshly sorted order.
        /// </summary>
        private void MoveAllTilesToDefaultLocations()
        {
            try
            {
                Tile currentTile = null;

                if (true == TilesLogInfo.isArrayValid(ref m_TileArray))
                {
                    for (int k = 0; k < m_TileArray.Count; k++)
                    {
                        currentTile = (Tile)m_TileArray[k];

                        if (null != currentTile)
                        {
                            if (null != currentTile.TileInfo)
                            {
                                //point to animate this app's tile to.
                                Point pointToAnimateTo = new Point(currentTile.TileInfo.m_pointDefault.X,
                                                                   currentTile.TileInfo.m_pointDefault.Y);

                                // Both are set to -1, the same value this file uses for "no group"
                                // in JoinedGroup, so the tile is no longer tied to another tile's
                                // or group's movement before it moves on its own.
                                currentTile.GroupMovingMe = -1;
                                currentTile.TileMovingMe = -1;

                                // A tile that is already auto-moving is left alone: it gets no
                                // second thread, it does not count towards _TilesGettingAligned,
                                // and it is not marked HasBeenAligned.
                                if (false == currentTile.IsAutoMoving)
                                {
                                    currentTile.IsAutoMoving = true;
                                    currentTile.IsMovingDueToAlign = true;
                                    currentTile.AutoMoveLocation = pointToAnimateTo;

                                    // The tile's joined group is removed as a whole before the
                                    // tile moves, and the tile's own JoinedGroup is then cleared.
                                    if (-1 != currentTile.TileInfo.JoinedGroup)
                                    {
                                        removeJoinedGroup(currentTile.TileInfo.JoinedGroup);
                                        currentTile.TileInfo.JoinedGroup = -1;
                                    }

                                    // k is copied into a variable declared inside the loop so each
                                    // lambda captures its own value; capturing the loop variable k
                                    // directly would share one variable that keeps changing while
                                    // the threads start.
                                    int iNew = new int();

                                    iNew = k;

                                    // The counter goes up before the thread starts, so it already
                                    // includes this move by the time autoMove can run. It is
                                    // guarded by the same lock object the rest of the workspace
                                    // uses for it.
                                    lock (TileAlignCounterLock) { ++this._TilesGettingAligned; }

                                    Thread threadScale = new System.Threading.Thread(() =>
                                    {
                                        // The last argument is true here, while
                                        // RepositionTilesForTablet passes false for the same
                                        // position.
                                        autoMove(-1, iNew, false, true);
                                    });

                                    threadScale.Start();
                                    // HasBeenAligned is set as soon as the thread is started, not
                                    // when the move finishes.
                                    currentTile.TileInfo.HasBeenAligned = true;

                                    currentTile.setGroupTiles();
                                }
                            }
                            else
                            {
                                CLog.writeError("tile.TileInfo is null", TilesLogInfo.methodName(), 0, null, null);
                            }
                        }
                        else
                        {
                            CLog.writeError("tile is null", TilesLogInfo.methodName(), 0, null, null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }
        }

        /// <summary>
        /// Checks if any tiles are off screen and moves them onscreen before
        /// movement and positioning operations
        /// </summary>
        public void checkIfTilesAreOffScreen(bool findEmptySpot)
        {
            // For each tile, GetValidPoint reports through isInvalid whether CurrentPoint needs
            // correcting and returns a replacement point. A flagged tile is moved there, or to the
            // first empty grid slot when findEmptySpot is true. Tiles whose group already has a
            // member auto-moving are left for that group move.
            try
            {
                Tile currentTile = null;
                bool isInvalid = false;

                if (true == TilesLogInfo.isArrayValid(ref m_TileArray))
                {
                    for (int k = 0; k < m_TileArray.Count; k++)
                    {
                        currentTile = (Tile)m_TileArray[k];

                        if (null == currentTile)
                        {
                            CLog.writeError("tile is null", TilesLogInfo.methodName(), 0, null, null);	
                        }
                        else
                        {
                            // isInvalid is passed by ref and may be set by the previous tile, so
                            // it is cleared before each call.
                            isInvalid = false;
                            Point movePoint = GetValidPoint(currentTile.CurrentPoint, currentTile, ref isInvalid);

                            if (isInvalid)
                            {
                                if (null != currentTile.TileInfo)
                                {
                                    int autoMovingGroup = -1;

                                    // Because of the short-circuit, isTileInGroupAutoMoving is
                                    // only asked when the tile is in a group; an ungrouped tile
                                    // always goes on to the move.
                                    if ((-1 == currentTile.TileInfo.JoinedGroup) || (false == currentTile.isTileInGroupAutoMoving(ref autoMovingGroup)))
                                    {
                                        currentTile.GroupMovingMe = -1;
                                        currentTile.TileMovingMe = -1;

                                        if (false == currentTile.IsAutoMoving)
                                        {
                                            if (true == findEmptySpot)
                                            {
                                                // FindEmptySpaceForTile returns (0,0) when no slot
                                                // is free, so in that case the tile is sent to the
                                                // top-left corner.
                                                movePoint = FindEmptySpaceForTile();
                                            }

                                            // moveTile runs on the calling thread, unlike the
                                            // threaded autoMove used by alignment.
                                            currentTile.moveTile(movePoint, true);
                                        }
                                    }
                                }
                                else
                                {
                                    CLog.writeError("t.TileInfo is null", TilesLogInfo.methodName(), 0, null, null);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }
        }

        /// <summary>
        /// Changes all tile positions back to default
        /// </summary>
        public void alignDefault()
        {
            try
            {
                // The event is reset first, so anything waiting on TilesFinishedAligning blocks
                // from the start of this alignment; it was created signalled, so nothing blocks
                // before the first alignment.
                TilesFinishedAligning.Reset();

                StopAllBouncingAndSpinning();
                resetTileAlignBits();
                
                // Sorting before setDefaultTilePositions makes the grid follow the comparer's
                // ascending order. The index handed to each autoMove thread then also refers to
                // the sorted array.
                m_TileArray.Sort(new TileOrderComparer(SortDirection.Asc));
                this.setDefaultTilePositions();
                // This returns as soon as the move threads are started. The join and
                // saveTilePositions below therefore run without waiting for the tiles to reach
                // their targets.
                MoveAllTilesToDefaultLocations();

                if (true == SimpleTapStatus.SimpleTapDesktopIsValid)
                {
                    // Joining is skipped when the desktop is not valid; the positions are still
                    // saved.
                    SimpleTapStatus.SimpleTapDesktop.JoinTilesOnWorkspace(this);
                }

                saveTilePositions();
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }
        }

        /// <summary>
        /// Gets or Sets Zoomed Out Cover Visibility
        /// </summary>
        public Visibility ZoomedOutCoverVisibility
        {
            get
            {
                return this.ZoomedOutCoverCanvas.Visibility;
            }
            set
            {
                this.ZoomedOutCoverCanvas.Visibility = value;
            }
        }

        /// <summary>
        /// Gets or Sets Spacer Visibility
        /// </summary>
        public Visibility SpacerVisibility
        {
            get
            {
                return this.gridSpacer.Visibility;
            }
            set
            {
                this.gridSpacer.Visibility = value;
            }
        }

        /// <summary>
        /// Gets or Sets PotentialTileCount
        /// </summary>
        public int PotentialTileCount
        {
            get
            {
                int tileCount;
                // The lock makes each read and write a single step against other threads using
                // SyncPotentialTileCount; it does not make read-then-write sequences by callers
                // atomic.
                lock (SyncPotentialTileCount)
                {
                    tileCount = this._potentialTileCount;
                }

                return tileCount;
            }
            set
            {
                lock (SyncPotentialTileCount)
                {
                    _potentialTileCount = value;
                }
            }
        }

        /// <summary> 
        /// Gets or Sets GlobalFriction
        /// </summary>
       /// <returns>return global friction</returns>
        public static double GlobalFriction
        {
            get
            {
                double friction;
                // The friction value is static, so the one value is shared by every workspace.
                lock (SyncGlobalFriction)
                {
                    friction = m_dGlobalFriction;
                }

                return friction;
            }
            set
            {
                lock (SyncGlobalFriction)
                {
                    m_dGlobalFriction = value;
                }
            }
        }

        /// <summary>
        /// Gets or Sets ActiveTile
        /// </summary> 
        /// <returns>return active tile</returns>
        public static Tile ActiveTile
        {
            get
            {
                Tile tile;
                // ActiveTile is static, so one active tile exists across all workspaces.
                // PluginTile sets it to the tile that was just added.
                lock (SyncActiveTile)
                {
                    tile = m_activeTileAsync;
                }

                return tile;
            }
            set
            {
                lock (SyncActiveTile)
                {
                    m_activeTileAsync = value;
                }
            }
        }

        /// <summary>
        /// Gets MyIndex
        /// </summary>
        public int MyIndex
        {
            get
            {
                int index = -1; //not found code (returned if there's no simpletap desktop or no workspaces)

                // IndexOf also returns -1 when this workspace is not in the desktop's list, so -1
                // covers that case too.
                if (SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.WorkspacesIsValid)
                {
                    index = SimpleTapStatus.SimpleTapDesktop.Workspaces.IndexOf(this);
                }

                return index;
            }
        }

        /// <summary>
        /// Gets IsDragging status
        /// </summary>
        public bool IsDragging
        {
            get
            {
                // m_bDrag is read without a lock; PluginTile clears it after adding a tile.
                return m_bDrag;
            }
        }

        /// <summary>
        /// Created signalled so that waiting on it does not block before any alignment has
        /// happened; alignDefault resets it at the start of each alignment.
        /// </summary>
        private ManualResetEvent TilesFinishedAligning = new ManualResetEvent(true);
        /// <summary>
        /// Guards _TilesGettingAligned, which MoveAllTilesToDefaultLocations increments once for
        /// each move thread it starts.
        /// </summary>
        private readonly Object TileAlignCounterLock = new Object();

        /// <summary>
        /// Array holding all Evritra default tiles that are currently hidden from the workspace
        /// Evritra default tiles have values in the EvritraDefaultTiles class
        /// </summary>
        public ArrayList m_hiddenEvritraTileArray = new ArrayList();

        /// <summary>
        /// Array holding all Non-Evritra default tiles that are currently hidden from the workspace
        /// Non Evritra tiles use the NonDefaultTiles class
        /// </summary>
        public ArrayList m_hiddenOtherTileArray = new ArrayList();

        /// <summary>
        /// Array holding all tiles for Synchronizing Statuses
        /// </summary>
        private ArrayList m_UnSynchronizedTileArray = new ArrayList();

        private readonly object SyncJoiningTiles = new object();
        
        /// <summary>
        /// new array holding previously working tilearray locations
        /// </summary>
        private ArrayList m_previousTilePositions = new ArrayList();

        /// <summary>
        /// used to track undo position for ctrl + z operations
        /// </summary>
        private int m_iCurrentUndoPosition = -1;

        public Workspace()
        {
            // Unlike the other methods here, the constructor rethrows after logging, so a
            // workspace whose XAML or setup fails is never handed to the caller.
            try
            {
                InitializeComponent(); // If not declared, the XAML will not run! (sets up UI code)

                // The timer lives on EvritraDefaultTiles and is shared, so each new workspace
                // replaces the one set up by the previous workspace.
                EvritraDefaultTiles.TimerLauchSuspendLock = new DispatcherTimer();
                // These per-axis animation lists must exist before AnimateTilesToPoints runs; it
                // refuses to animate when either is null.
                m_daX = new System.Collections.Generic.List<DoubleAnimation>();
                m_daY = new System.Collections.Generic.List<DoubleAnimation>();

                if (null != EvritraDefaultTiles.TimerLauchSuspendLock)
                {
                    // The shared timer ticks every 250 ms.
                    EvritraDefaultTiles.TimerLauchSuspendLock.Interval = new TimeSpan(0, 0, 0, 0, 250);
                }
                else
                {
                    CLog.writeError("m_timerLaunchSuspendLock is null", TilesLogInfo.methodName(), 0, null, null);
                }

                // Mouse handling for the workspace itself is wired here; tile mouse handlers are
                // attached and detached per tile, as UnplugTile shows.
                this.MouseDown      += new MouseButtonEventHandler(WindowMouseDown);
                this.MouseUp        += new MouseButtonEventHandler(WindowMouseUp);
                this.MouseMove      += new MouseEventHandler(WindowMouseMove);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
                throw;
            }
        }

        /// <summary>
        /// Takes a snapshot of the workspace for the live preview of the zoomed out mode
        /// borrowed from here: http://stackoverflow.com/questions/669073/c-sharp-how-do-i-capture-print-panel-content-to-an-image-and-then-print-to-pri
        /// </summary>
        /// <returns>zoomed out snapshot image</returns>
        public System.Windows.Media.Imaging.BitmapSource TakeSnapShot()
        {
            // Redirect the print output to a bitmap
            var org = this.LayoutTransform;
            // The layout transform and margin are removed for the capture, so the bitmap shows the
            // control untransformed at its own origin. Both are put back after rendering. The
            // margin keeps only the differences between the opposite sides; for example
            // (20,10,30,40) becomes (0,0,10,30).
            this.LayoutTransform = null;

            Thickness m = this.Margin;
            this.Margin = new Thickness(0, 0, m.Right - m.Left, m.Bottom - m.Top);

            // Measure and Arrange at the current actual size apply the removed transform and
            // margin right away, before Render draws the control.
            Size size = new Size(this.ActualWidth, this.ActualHeight);
            this.Measure(size);
            this.Arrange(new Rect(size));

            // Use RenderTargetBitmap to create the BitmapSource
            System.Windows.Media.Imaging.RenderTargetBitmap targetBitmap; 
            // The full-size capture is taken at 96 DPI, so one bitmap pixel matches one
            // device-independent unit.
            targetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight,
                96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);

            if (null != targetBitmap)
            {
                targetBitmap.Render(this);
                // The snapshot is scaled to one tenth in each direction; for example, a 1280x800
                // workspace gives a 128x80 image. A control smaller than 10 units on a side gives
                // a 0 size, and CreateResizedImage then returns null.
                targetBitmap = CreateResizedImage(targetBitmap, (int)(this.ActualWidth / 10), (int)(this.ActualHeight / 10));
            }
            else
            {
                SimpleTapResources.Logging.LogError("Unable to render bitmap");
            }

            this.LayoutTransform = org;
            this.Margin = m;

            return targetBitmap;
        }

        /// <summary>
        /// Resizes an image based on width and height inputs
        /// </summary>
        /// <param name="source">source image object</param>
        /// <param name="width">new width</param>
        /// <param name="height">new height</param>
        /// <returns>resized image</returns>
        private static System.Windows.Media.Imaging.RenderTargetBitmap CreateResizedImage(System.Windows.Media.Imaging.RenderTargetBitmap source, int width, int height)
        {
            // Draws the source into a DrawingVisual stretched to width by height and renders that
            // visual into a new bitmap, which scales the image. It returns null when the source is
            // null or either size is not positive.
            System.Windows.Media.Imaging.RenderTargetBitmap rtb = null;

            if (null != source && width > 0 && height > 0)
            {
                Rect r = new Rect(0, 0, width, height);
                DrawingVisual drawingVisual = new DrawingVisual();
                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    drawingContext.DrawImage(source, r);
                }
                rtb = new System.Windows.Media.Imaging.RenderTargetBitmap(
                    (int)r.Width, (int)r.Height, 96, 96, PixelFormats.Default);

                rtb.Render(drawingVisual);
            }

            return rtb;
        }

        /// <summary>
        /// Displays the border of the workspace.
        /// </summary>
        /// <param name="displayMode">mode to display border</param>
        /// <returns>return status for requested mode</returns>
        public bool DisplayWorkspaceBorder(WorkspaceBorderDisplayModes displayMode)
        {
            bool isSuccessful = false;
            // Thickness is a struct, so t is a copy. Changing it has no effect until it is
            // assigned back to BorderThickness, which only happens for a known mode.
            Thickness t = WorkspaceBorder.BorderThickness;

            switch (displayMode)
            {
                case WorkspaceBorderDisplayModes.AtRest:
                    t.Top = 0;
                    t.Bottom = 0;
                    t.Left = 0;
                    t.Right = 0;
                    isSuccessful = true;
                    break;
                // While dragging, only the right edge shows a 1-unit line.
                case WorkspaceBorderDisplayModes.Dragging:
                    t.Top = 0;
                    t.Bottom = 0;
                    t.Left = 0;
                    t.Right = 1;
                    isSuccessful = true;
                    break;
                case WorkspaceBorderDisplayModes.ZoomedOut:
                    t.Top = 1;
                    t.Bottom = 1;
                    t.Left = 1;
                    t.Right = 1;
                    isSuccessful = true;
                    break;
                // An unknown mode is logged, the border keeps its thickness, and the method
                // returns false.
                default:
                    CLog.writeError("Invalid value for displayMode", TilesLogInfo.methodName(), 0, null, null);
                    break;
            }

            if (isSuccessful)
            {
                this.WorkspaceBorder.BorderThickness = t;
            }

            return isSuccessful;
        }

        /// <summary>
        /// Finds the first empty space for a tile on this workspace and returns it
        /// </summary>
        /// <returns>empty space point</returns>
        public Point FindEmptySpaceForTile()
        {
            // Scans the desktop in reading order, row by row from the top, in steps of tile size
            // plus spacing, and returns the first slot whose tile-sized rectangle overlaps no
            // tile. Every found point has x and y of at least 1, so (0,0) comes back only when no
            // slot was free or an exception was logged.
            Point p = new Point(0, 0);

            try
            {
                bool findPoint = false;

                // A row is tried only while y is less than the desktop height minus one spaced
                // tile height, so a slot never starts in the last spaced tile height of the
                // desktop.
                for (int y = 1; y < SimpleTapStatus.CalcDesktopHeight() - SimpleTapFuncs.iTileHeightWithSpacing; y += SimpleTapFuncs.iTileHeightWithSpacing)
                {
                    for (int x = 1; x < SimpleTapStatus.CalcDesktopWidth() - SimpleTapFuncs.iTileWidthWithSpacing; x += SimpleTapFuncs.iTileWidthWithSpacing)
                    {
                        // The test rectangle uses the plain tile size, not the spaced size, so the
                        // spacing itself may overlap a neighbouring tile.
                        Rect r = new Rect(x, y, SimpleTapFuncs.iTileWidth, SimpleTapFuncs.iTileHeight);

                        if (false == doesRectOverlapAnyTile(r))
                        {
                            p.X = x;
                            p.Y = y;
                            findPoint = true;
                        }

                        if (findPoint)
                        {
                            break;
                        }
                    }

                    if (findPoint)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }

            return p;
        }

        /// <summary>
        /// Checks if rectangle overlaps any tile
        /// </summary>
        /// <param name="rect">rectangle to check overlap</param>
        /// <returns>true if overalps a tile, false otherwise</returns>
        private bool doesRectOverlapAnyTile(Rect rect)
        {
            // Every tile is checked even after an overlap is found, and null entries are logged
            // along the way. If an exception is logged, the result is whatever was found before
            // it, so an early failure reports no overlap.
            bool doesOverlap = false;

            try
            {
                if (true == TilesLogInfo.isArrayValid(ref m_TileArray))
                {
                    Tile tile = null;

                    for (int k = 0; k < m_TileArray.Count; k++)
                    {
                        tile = (Tile)m_TileArray[k];

                        if (null == tile)
                        {
                            CLog.writeError("tile " + k.ToString(CultureInfo.InvariantCulture) + " is null", TilesLogInfo.methodName(), 0, null, null);
                        }
                        else
                        {
                            if (true == tile.doesRectOverlapTile(rect))
                            {
                                doesOverlap = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }

            return doesOverlap;
        }

        /// <summary>
        /// Resets all tile scales to 1.0
        /// </summary>
        public bool resetScale(bool bInitializing)
        {
            // With bInitializing true, nothing is animated and false is returned. Otherwise, every
            // non-null tile is added with delay 0 and animated in Hiding mode. If any add fails,
            // nothing is animated and false is returned.
            bool success = false;

            try
            {
                if (false == bInitializing)
                {
                    TileAnimationGrowShrink tileAnimation = new TileAnimationGrowShrink();

                    if (null != m_TileArray)
                    {
                        bool addError = false;
                        Tile tile;

                        for (int k = 0; k < m_TileArray.Count; k++)
                        {
                            if (null != m_TileArray[k])
                            {
                                tile = (Tile)m_TileArray[k];

                                if (false == tileAnimation.AddElement(tile, 0))
                                {
                                    CLog.writeError("Error adding tile to animation list:", TilesLogInfo.methodName(), 0, null, null);
                                    addError = true;
                                    break;
                                }
                            }
                        }

                        if (false == addError)
                        {
                            success = tileAnimation.Animate(TileAnimationMode.Hiding);
                        }
                    }
                    else
                    {
                        CLog.writeError("m_TileArray is null", TilesLogInfo.methodName(), 0, null, null);
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }

            return success;
        }

        private event EventHandler m_TileAnimationCompletedEvent
        {
            // Handlers added or removed through this event are combined into ck, the same delegate
            // field that AnimateTilesToPoints assigns and TileFlipAnimation_Completed invokes.
            add
            {
                ck += value;
            }
            remove
            {
                ck -= value;
            }
        }

        /// <summary>
        /// Animates tiles from one point to the next
        /// </summary>
        /// <param name="tMovingTiles">tile collection</param>
        /// <param name="pEndPos">original location</param>
        /// <param name="tileAnimationCompleted">tile animation completed event</param>
        /// <returns>true if animation successful, false otherwise</returns>
        public bool AnimateTilesToPoints(System.Collections.ObjectModel.Collection<Tile> tMovingTiles, System.Collections.ObjectModel.Collection<Point> pEndPos, EventHandler tileAnimationCompleted)
        {
            // Tile k is moved to pEndPos[k], so pEndPos needs at least as many items as
            // tMovingTiles; a shorter list throws ArgumentOutOfRangeException, which this method
            // does not catch. An empty tile collection returns false and leaves ck unchanged.
            bool result = false;

            if (null != tMovingTiles)
            {
                if (null != pEndPos)
                {
                    if ((null != m_daX) && (null != m_daY))
                    {
                        m_daX.Clear();
                        m_daY.Clear();

                        //add all the target locations/points to two lists that will animate the jump.
                        //x on one, y on another
                        DoubleAnimation daX;
                        DoubleAnimation daY;
                        
                        for (int k = 0; k < tMovingTiles.Count; k++)
                        {
                            daX = new DoubleAnimation();
                            daY = new DoubleAnimation();

                            // X eases out, mostly decelerating, while Y accelerates for the whole
                            // 500 ms. Together they move the tile along a curve rather than a
                            // straight line.
                            daX.AccelerationRatio = .1;
                            daX.DecelerationRatio = .9;
                            daX.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                            // Only the X animation reports completion, so the callback runs once
                            // per tile and not once per axis.
                            daX.Completed += new EventHandler(TileFlipAnimation_Completed);
                            // With FillBehavior.Stop, Canvas.Left and Canvas.Top return to their
                            // non-animated values when the animation ends, so the tile stays at
                            // the end point only if those values are set elsewhere.
                            daX.FillBehavior = FillBehavior.Stop;

                            daY.AccelerationRatio = 1;
                            daY.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                            daY.FillBehavior = FillBehavior.Stop;
                            // This assignment replaces any handlers already held in ck, including
                            // those added through m_TileAnimationCompletedEvent, with
                            // tileAnimationCompleted.
                            ck = tileAnimationCompleted;  
                                                                                  
                            daX.From = tMovingTiles[k].CurrentPoint.X;
                            daX.To = pEndPos[k].X;

                            daY.From = tMovingTiles[k].CurrentPoint.Y;
                            daY.To = pEndPos[k].Y;

                            //begin animation on the tile available
                            tMovingTiles[k].BeginAnimation(Canvas.LeftProperty, daX);
                            tMovingTiles[k].BeginAnimation(Canvas.TopProperty, daY);

                            result = true;
                        }
                    }
                    else
                    {
                        CLog.writeError("Animation variable lists are null", TilesLogInfo.methodName(), 0, null, null);
                    }
                }
                else
                {
                    CLog.writeError("pEndPos is null", TilesLogInfo.methodName(), 0, null, null);
                }
            }
            else
            {
                CLog.writeError("tMovingTile is null", TilesLogInfo.methodName(), 0, null, null);
            }

            return result;
        }

        /// <summary>
        /// Event handler for tile animation completed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void TileFlipAnimation_Completed(object sender, EventArgs e)
        {
            // Forwards each X-animation completion to the handler stored in ck; when none is set,
            // the completion is ignored.
            if (null != ck)
            {
                ck(sender, e);
            }
        }

        /// <summary>
        /// Animates tiles on this workspace
        /// </summary>
        /// <returns>true if animation completed, false otherwise</returns>
        public bool AnimateTiles()
        {
            // Plays the fly-in animation, adding every non-null tile with its own DelayFlyin and
            // animating in Showing mode, with TileAnimationCompleted subscribed to that
            // animation's completion. A tile with a null TileInfo throws, which is logged, and
            // false is returned.
            bool bSuccess = false;
            
            try
            {
                TileAnimationGrowShrink tileAnimation = new TileAnimationGrowShrink();

                if (null != tileAnimation)
                {
                    EventHandler teArgs = new EventHandler(TileAnimationCompleted);
                    tileAnimation.AnimationCompleted += teArgs;

                    if (null != m_TileArray)
                    {
                        bool addError = false;
                        Tile tile;

                        for (int k = 0; k < m_TileArray.Count; k++)
                        {
                            if (null != m_TileArray[k])
                            {
                                tile = (Tile)m_TileArray[k];

                                // The first tile that cannot be added stops the loop, and no
                                // animation runs at all.
                                if (false == tileAnimation.AddElement(tile, tile.TileInfo.DelayFlyin))
                                {
                                    CLog.writeError("Error adding tile to animation list:", TilesLogInfo.methodName(), 0, null, null);
                                    addError = true;
                                    break;
                                }
                            }
                        }

                        if (false == addError)
                        {
                            bSuccess = tileAnimation.Animate(TileAnimationMode.Showing);
                        }
                    }
                    else
                    {
                        CLog.writeError("m_TileArray is null", TilesLogInfo.methodName(), 0, null, null);
                    }
                }
                else
                {
                    CLog.writeError("animation object is null", TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }

            return bSuccess;
        }                

        /// <summary>
        /// Removes a tile from the workspace.
        /// </summary>
        /// <param name="tileToUnplug">tile to unplug from this workspace</param>
        /// <param name="disconnectMouseEvent">specifies whether to disconnect mouse event</param>
        /// <param name="removeFromParent">specifies whether to remove from parent workspace</param>
        /// <returns>true if the tile is successfully removed, false otherwise</returns>
        public bool UnplugTile(Tile tileToUnplug, bool disconnectMouseEvent, bool removeFromParent)
        {
            // Returns false only for a null tile or a failed RemoveTile. With removeFromParent
            // false, the tile stays in the workspace and true is returned.
            bool result = false;

            if (null != tileToUnplug)
            {
                if(true == disconnectMouseEvent)
                {
                    // Removing a newly created delegate works because delegate equality compares
                    // the target and the method, so it matches the one added when the tile was
                    // attached.
                    tileToUnplug.MouseDown -= new MouseButtonEventHandler(this.TileMouseDown);
                }

                if(true == removeFromParent)
                {
                    result = RemoveTile(tileToUnplug, false);
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                CLog.writeError("tileToUnplug is null", TilesLogInfo.methodName(), 0, null, null);
            }

            return result;
        }

        /// <summary>
        /// Moves a tile from one workspace to another
        /// </summary>
        /// <param name="movingTile">moving tile object</param>
        /// <param name="initialLocation">tile initial location</param>
        /// <returns>true if move successful, false otherwise</returns>
        public bool PluginTile(Tile movingTile, Point? initialLocation)
        {
            // Adds a tile to this workspace at initialLocation, or at the tile's own choice of
            // empty space when it is null. The tile's movement state is reset first. On success,
            // it becomes the static ActiveTile and dragging is cleared.
            bool result = false;         

            if (null != movingTile)
            {
                movingTile.resetTileMovementAndDirections();

                if (null == initialLocation)
                {
                    initialLocation = movingTile.findEmptySpaceForTile(this);
                }

                if (true == PutTileInArrayAndOnScreen(movingTile, initialLocation.Value))
                {
                    ActiveTile = movingTile;
                    m_bDrag = false;
                    // UpdateLayout forces a layout pass straight away, so the added tile is
                    // measured and placed before this returns.
                    this.UpdateLayout();
                    result = true;
                }              
            }
            else
            {
                CLog.writeError("tile is null", TilesLogInfo.methodName(), 0, null, null);
            }

            return result;
        }

        /// <summary>
        /// Moves a tile from one workspace to another
        /// </summary>
        /// <param name="movingTile">moving tile object</param>
        /// <returns>true if move successful, false otherwise</returns>
        public bool PluginTile(Tile movingTile)
        {
            bool result = false;

            if (null != movingTile)
            {
                // CurrentPoint is always a value here, so this overload never searches for empty
                // space; the tile keeps the coordinates it had before the move.
                result = PluginTile(movingTile, movingTile.CurrentPoint);
            }
            else
            {
                CLog.writeError("tile is null", TilesLogInfo.methodName(), 0, null, null);
            }

            return result;
        }        

        /// <summary>
        /// sets tile positions on the workspace for tablet or laptops
        /// </summary>
        public void RepositionTilesForTablet(Boolean bTablet, Double dMin)
        {
            // Rotates tile positions between the tablet and laptop layouts. Each tile's Tablet
            // flag makes a repeat call with the same bTablet skip tiles that are already
            // converted. Moves run on background threads through autoMove, but unlike alignment
            // they do not touch the alignment counter or HasBeenAligned.
            Tile t = null;
            UserControl_Loaded(null, null); //recalculate MyIndex
            if (true == TilesLogInfo.isArrayValid(ref m_TileArray))
            {                

                for (int k = 0; k < m_TileArray.Count; k++)
                {
                    bool bReposition = false;

                    // The array is checked again on every iteration, so if it stops being valid
                    // the rest of the loop does nothing.
                    if (true == TilesLogInfo.isArrayValid(ref m_TileArray))
                    {
                        t = (Tile)m_TileArray[k];

                        if (null != t)
                        {
                            if (null != t.TileInfo)
                            {
                                Double newX = t.CurrentPoint.X;
                                Double newY = t.CurrentPoint.Y;

                                //to Tablet
                                if (bTablet == true)
                                {
                                    //new y and x
                                    if (t.TileInfo.Tablet == false)
                                    {
                                        // To tablet, (x, y) becomes (dMin - y - 100, x). For
                                        // example, with dMin = 800, a tile at (200,300) goes to
                                        // (400,200).
                                        newX = (dMin - t.CurrentPoint.Y - 100);
                                        newY = t.CurrentPoint.X;

                                        t.TileInfo.Tablet = true;
                                        bReposition = true;
                                    }
                                }
                                //to Laptop
                                else
                                {
                                    //new y and x
                                    if (t.TileInfo.Tablet == true)
                                    {
                                        // To laptop, (x, y) becomes (y, dMin - x - 100), the
                                        // inverse of the tablet turn. For example, with dMin =
                                        // 800, (400,200) goes back to (200,300).
                                        newX = t.CurrentPoint.Y;
                                        newY = (dMin - t.CurrentPoint.X - 100);

                                        t.TileInfo.Tablet = false;
                                        bReposition = true;
                                    }
                                }

                                // Tiles whose flag already matches bTablet keep their position and
                                // get no thread.
                                if (bReposition == true)
                                {
                                    Point pointToAnimateTo = new Point(newX, newY);

                                    t.GroupMovingMe = -1;
                                    t.TileMovingMe = -1;

                                    if (false == t.IsAutoMoving)
                                    {
                                        t.IsAutoMoving = true;
                                        t.IsMovingDueToAlign = true;
                                        t.AutoMoveLocation = pointToAnimateTo;

                                        // As in alignment, a tile leaves its joined group before
                                        // it moves, and the whole group record is removed.
                                        if (-1 != t.TileInfo.JoinedGroup)
                                        {
                                            removeJoinedGroup(t.TileInfo.JoinedGroup);
                                            t.TileInfo.JoinedGroup = -1;
                                        }

                                        // Copied into a loop-local variable so each thread's
                                        // lambda captures its own index and not the shared loop
                                        // variable.
                                        int iNew = new int();

                                        iNew = k;

                                        Thread threadScale = new System.Threading.Thread(() =>
                                        {
                                            // The last argument is false here, while alignment
                                            // passes true.
                                            autoMove(-1, iNew, false, false);
                                        });

                                        threadScale.Start();
                                    }
                                }
                          
                            }
                            else
                            {
                                CLog.writeError("tile.TileInfo is null", TilesLogInfo.methodName(), 0, null, null);
                            }
                        }
                        else
                        {
                            CLog.writeError("tile is null", TilesLogInfo.methodName(), 0, null, null);
                        }
                    }
                }
            }

            this.UpdateLayout();
        }

        ~Workspace()
        {
            // The finalizer passes false, so Dispose(bool) can tell that it was not called from
            // code.
            Dispose(false);
        }

        public void Dispose()
        {
            try
            {
                // Dispose(true) runs first; SuppressFinalize then stops the finalizer from running
                // a second time for this object. Any exception is logged and not rethrown.
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }
        }

        /// <summary>
        /// Reloads tiles onto a workspace
        /// </summary>
        public void ReloadTiles()
        {
            //seperate try/catch blocks so that it tried each thing and doesn't quit just because the first step fails.

            try
            {
                // Bouncing and spinning stop, and the hidden-tile lists are cleared, only when the
                // tile array is valid. The second block runs either way.
                if (true == TilesLogInfo.isArrayValid(ref m_TileArray))
                {
                    StopAllBouncingAndSpinning();

                    if (null != m_hiddenEvritraTileArray)
                    {
                        m_hiddenEvritraTileArray.Clear();
                    }
                    else
                    {
                        CLog.writeError("hiddenEvritraTileArray is null", TilesLogInfo.methodName(), 0, null, null);
                    }

                    if (null != m_hiddenOtherTileArray)
                    {
                        m_hiddenOtherTileArray.Clear();
                    }
                    else
                    {
                        CLog.writeError("m_hiddenOtherTileArray is null", TilesLogInfo.methodName(), 0, null, null);
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }

            try
            {
                // Layout is updated before joining groups, then the undo history is cleared, and
                // the status is updated last.
                this.UpdateLayout();       
                JoinTileGroups();
                clearUndoList();
                UpdateStatus();
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e, 0, null, null);
            }
        }
    }
}
