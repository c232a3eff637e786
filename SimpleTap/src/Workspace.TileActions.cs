/*
 * Manages the tile lifecycle inside a Workspace: installing tiles described by an XML file,
 * opening a tapped tile according to its type, deleting a tile through the trash can or the
 * command line, and keeping a moved tile inside the workspace bounds. Installation always runs
 * TileLoader.parseXml, then TileLoader.initTileInfo and CreateTile for each entry, then
 * CreateWorkspaceWhenDroppingTile on the shared desktop. The methods share state with the rest of
 * the class and with SimpleTapStatus: m_TileArray, ActiveTile, m_bDrag, the toolbar's trash item
 * and the default Lock, Suspend and TouchScreen tiles. Many bodies sit in a try/catch that logs
 * through CLog, so a failure shows up as a false return or a skipped step rather than an
 * exception.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Threading;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Sws.WirelessApi;
using Evritra.TELREVEX.Sws.CoreAudioApi;
using Evritra.TELREVEX.Sws.DisplayBrightnessApi;
using Evritra.TELREVEX.Sws.KeyboardLightApi;
using Evritra.TELREVEX.Sws.Lock;
using Evritra.TELREVEX.Sws.TouchScreenApi;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Interaction logic for Workspace.xaml
    /// </summary>
    public sealed partial class Workspace : UserControl, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Static entry point that places each tile from the XML file on the workspace named by its
        /// own TileInfo.Workspace index, adding workspaces when that index does not exist yet. It
        /// returns false for an empty path or a parse failure. Otherwise it returns the
        /// CreateWorkspaceWhenDroppingTile result from the last tile that CreateTile accepted, or
        /// false if no tile was created.
        /// </summary>
        public static bool InstallTile(String xmlFile, HowAddingTile howUserAdding)
        {
            // Set only on the success path inside the loop, so a later tile that fails does not
            // clear a success recorded for an earlier tile.
            Boolean retVal = false;
            TileInfo[] tileInfoArray = null;

            if (!String.IsNullOrEmpty(xmlFile))
            {
                // On success the out array holds one entry per tile in the file, and null entries
                // are skipped below.
                if (TileLoader.parseXml(xmlFile, out tileInfoArray))
                {
                    for (int i = 0; i < tileInfoArray.Length; i++)
                    {
                        TileInfo tileInfoX = tileInfoArray[i];  //in case of webcam, tile xml file contains both webcam and dualcamera
                        if (tileInfoX != null)
                        {
                            // The source file name is recorded on the TileInfo before initTileInfo
                            // runs on it.
                            tileInfoX.XmlFileName = xmlFile;
                            // Passed by ref, so initTileInfo may replace the TileInfo object;
                            // everything after this point uses whatever reference it leaves
                            // behind.
                            if (TileLoader.initTileInfo(ref tileInfoX))
                            {
                                // Any adding method except AutoInstall creates the tile as a user
                                // tile.
                                Boolean bCreateUserTile = (howUserAdding != HowAddingTile.AutoInstall);

                                int workspaceNumber = tileInfoX.Workspace;
                                // Without a valid desktop the tile is skipped entirely: no
                                // workspace is added, no tile is created and retVal is left
                                // unchanged.
                                if (SimpleTapStatus.SimpleTapDesktopIsValid)
                                {
                                    // Workspaces are appended one at a time until the tile's
                                    // workspace index exists. Example: 2 workspaces and Workspace 4
                                    // adds three more.
                                    while (SimpleTapStatus.NumberOfWorkspaces <= workspaceNumber)
                                    {
                                        SimpleTapStatus.SimpleTapDesktop.AddNewWorkspace(NewWorkspaceLocation.Right);
                                    }

                                    // This check re-validates the index against the Workspaces
                                    // collection after the loop has added workspaces, before the
                                    // collection is indexed.
                                    if (TilesLogInfo.IsCollectionIndexValid(SimpleTapStatus.SimpleTapDesktop.Workspaces, workspaceNumber))
                                    {
                                        Workspace w = SimpleTapStatus.SimpleTapDesktop.Workspaces[workspaceNumber];
                                        if (w != null)
                                        {
                                            // Metrics and the workspace-after-drop step run only
                                            // when CreateTile reports success.
                                            if (w.CreateTile(tileInfoX, bCreateUserTile))
                                            {
                                                if (RegistryFuncs.CollectDataMetrics)
                                                {
                                                    DataCollection.LogTileEvent(tileInfoX, "event2", howUserAdding.ToString());
                                                }
                                                // The desktop is handed the workspace that received
                                                // the tile, and its result becomes this method's
                                                // return value.
                                                retVal = SimpleTapStatus.SimpleTapDesktop.CreateWorkspaceWhenDroppingTile(w);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    CLog.writeError("parseXml failed", TilesLogInfo.methodName());
                }
            }
            else
            {
                CLog.writeError("xmlFile is invalid", TilesLogInfo.methodName());
            }
            return retVal;
        }

        //public function to install tile from module, used in builder
        public Boolean LoadTileIntoWorkspace(String xmlFile, HowAddingTile howUserAdding)
        {
            // Instance version of InstallTile. It puts every tile from the file into this
            // workspace and ignores each TileInfo.Workspace index. Here CreateTile runs even when
            // the desktop is invalid, but retVal becomes true only when the desktop is valid and
            // its CreateWorkspaceWhenDroppingTile call succeeds.
            Boolean retVal = false;
            TileInfo[] tileInfoArray = null;

            if (!String.IsNullOrEmpty(xmlFile))
            {
                if (TileLoader.parseXml(xmlFile, out tileInfoArray))
                {
                    for (int i = 0; i < tileInfoArray.Length; i++)
                    {
                        TileInfo tileInfoX = tileInfoArray[i];  //in case of webcam, tile xml file contains both webcam and dualcamera
                        if (tileInfoX != null)
                        {
                            tileInfoX.XmlFileName = xmlFile;
                            if (TileLoader.initTileInfo(ref tileInfoX))
                            {
                                // User tile for every adding method except AutoInstall, as in
                                // InstallTile.
                                Boolean bCreateUserTile = (howUserAdding != HowAddingTile.AutoInstall);
                                // This is the instance's own CreateTile, so the tile always lands
                                // in this workspace.
                                if (CreateTile(tileInfoX, bCreateUserTile))
                                {
                                    if (RegistryFuncs.CollectDataMetrics)
                                    {
                                        DataCollection.LogTileEvent(tileInfoX, "event2", howUserAdding.ToString());
                                    }

                                    if(SimpleTapStatus.SimpleTapDesktopIsValid)
                                    {
                                        // Passes this workspace, rather than a looked-up one, to
                                        // the desktop's post-drop step.
                                        retVal = SimpleTapStatus.SimpleTapDesktop.CreateWorkspaceWhenDroppingTile(this);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    CLog.writeError("parseXml failed", TilesLogInfo.methodName());
                }
            }
            else
            {
                CLog.writeError("xmlFile is invalid", TilesLogInfo.methodName());
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Dispose pattern body. The m_disposed flag makes a second call do nothing. Managed
        /// resources (the wireless toggle event and every tile) are released only when bDisposing
        /// is true, yet the flag is set either way. Any exception is logged and swallowed, so
        /// Dispose never throws to its caller.
        /// </summary>
        private void Dispose(Boolean bDisposing)
        {
            try
            {
                if (!m_disposed)
                {
                    if (bDisposing)
                    {
                        if (m_EventCloseWirelessToggle != null)
                        {
                            // The field is nulled after Close so no later code can use the closed
                            // handle.
                            m_EventCloseWirelessToggle.Close();
                            m_EventCloseWirelessToggle = null;
                        }

                        // Each non-null tile in m_TileArray is disposed in order; null slots are
                        // logged and skipped.
                        if (TilesLogInfo.isArrayValid(ref m_TileArray))
                        {
                            for (int i = 0; i < m_TileArray.Count; i++)
                            {
                                Tile t = (Tile)m_TileArray[i];
                                if (t != null)
                                {
                                    t.Dispose();
                                }
                                else { CLog.writeError("tile is null", TilesLogInfo.methodName()); }
                            }
                        }
                    }
                    // Set even when bDisposing is false, so a later managed Dispose call will not
                    // release the tiles.
                    m_disposed = true;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        // Summary:  //if the tile clicked isn't Lock, reset the launch circles for that tile
        private static void ResetLaunchCircles()
        {
            try
            {
                // The same rule is applied separately to the Suspend, Lock and TouchScreen default
                // tiles. A tile's circles are reset only if that tile exists, is not ActiveTile
                // and has a non-zero Clicks count. For example, tapping Lock once and then tapping
                // Suspend resets Lock's circles but leaves Suspend's alone.
                if (EvritraDefaultTiles.TileSuspend != null)
                {
                    if (ActiveTile != EvritraDefaultTiles.TileSuspend && EvritraDefaultTiles.TileSuspend.Clicks != 0)
                    {
                        EvritraDefaultTiles.TileSuspend.resetLaunchCircles();
                    }
                }
                
                if (EvritraDefaultTiles.TileLock != null)
                {
                    if (ActiveTile != EvritraDefaultTiles.TileLock && EvritraDefaultTiles.TileLock.Clicks != 0)
                    {
                        EvritraDefaultTiles.TileLock.resetLaunchCircles();
                    }
                }

                if (EvritraDefaultTiles.TileTouchScreen != null)
                {
                    if (ActiveTile != EvritraDefaultTiles.TileTouchScreen && EvritraDefaultTiles.TileTouchScreen.Clicks != 0)
                    {
                        EvritraDefaultTiles.TileTouchScreen.resetLaunchCircles();
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Sets the opacity of every tile in m_TileArray that is a member of t's JoinedGroup.
        /// Nothing happens before the initial tile animation finishes or when t belongs to no
        /// group. The ref parameter is only read, never reassigned.
        /// </summary>
        private void SetGroupOpacity(ref Tile t, double dOpacity)
        {
            try
            { 
                //Setting opacity of group if only we selected the joined tile
                if (SimpleTapStatus.InitialTileAnimationCompleted && t.isMemberOfAnyGroup())
                {
                    if (TilesLogInfo.isArrayValid(ref m_TileArray))
                    {
                        for (int i = 0; i < m_TileArray.Count; i++)
                        {
                            // Null slots are logged and skipped so one bad entry does not stop the
                            // loop.
                            Tile t1 = (Tile)m_TileArray[i];
                            if (t1 == null)
                            {
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                                continue;
                            }

                            // t.TileInfo is checked on every pass, so a tile without TileInfo logs
                            // once per array entry and changes nothing.
                            if (t.TileInfo != null)
                            {
                                if (t1.isMemberOfGroup(t.TileInfo.JoinedGroup))
                                {
                                    t1.Opacity = dOpacity;
                                }
                            }
                            else { CLog.writeError("tileinfo is null", TilesLogInfo.methodName()); }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Clamps a proposed tile position so the tile, together with its group buffers, stays
        /// inside the desktop. It also switches the toolbar's trash hover state while a drag is
        /// near the top edge. The horizontal and vertical axes are checked independently.
        /// bInvalidPointPassedIn reports whether the returned point differs from the one passed in.
        /// A null tile returns the input point unchanged with the flag false.
        /// </summary>
        public Point GetValidPoint(Point nextPoint, Tile tileToMove, ref bool bInvalidPointPassedIn)
        {
            try
            {
                // Cleared first, so the flag is false on every early return and on the exception
                // path.
                bInvalidPointPassedIn = false;
                // Kept unchanged to compare against once all adjustments are done.
                Point nextPointOriginal = new Point(nextPoint.X, nextPoint.Y);
                if (tileToMove == null)
                {
                    CLog.writeError("tileToMove is null", TilesLogInfo.methodName());
                    return nextPoint;
                }

                Size size = new Size(tileToMove.ActualWidth, tileToMove.ActualWidth);
                // Bounds come from the desktop's actual size, not this workspace's, so a point is
                // judged against the full desktop area.
                Size workspaceSize = new Size(Startup.m_tcw.SimpleTapDesktop.ActualWidth, Startup.m_tcw.SimpleTapDesktop.ActualHeight);
                //if no groups are compatible
                if ((nextPoint.X + tileToMove.RightGroupBuffer) > workspaceSize.Width)
                {
                    // A non-zero AutoMoveLocation.X wins over clamping. Example: desktop width
                    // 1000, RightGroupBuffer 150, X 900; since 900 + 150 > 1000, X becomes
                    // AutoMoveLocation.X if that is set, otherwise 1000 - 150 = 850.
                    if (0.0 != tileToMove.AutoMoveLocation.X)
                    {
                        nextPoint.X = tileToMove.AutoMoveLocation.X;
                    }
                    else
                    {
                        nextPoint.X = (workspaceSize.Width - tileToMove.RightGroupBuffer);
                    }

                    // When the tile is not being dragged (an automatic placement), it is also
                    // nudged vertically toward the middle by its size plus 40, down when it sits
                    // in the top half and up otherwise, so it does not land on the same row at the
                    // edge.
                    if (!m_bDrag)
                    {
                        if (nextPoint.Y < (workspaceSize.Height / 2))
                        {
                            nextPoint.Y += size.Height + 40;
                        }
                        else
                        {
                            nextPoint.Y -= size.Height + 40;
                        }
                    }
                }

                else if (nextPoint.X < tileToMove.LeftGroupBuffer)
                {
                    // Same handling as the right edge, mirrored against LeftGroupBuffer.
                    if (0.0 != tileToMove.AutoMoveLocation.X)
                    {
                        nextPoint.X = tileToMove.AutoMoveLocation.X;
                    }
                    else
                    {
                        nextPoint.X = tileToMove.LeftGroupBuffer;
                    }

                    if (!m_bDrag)
                    {
                        if (nextPoint.Y < (workspaceSize.Height / 2))
                        {
                            nextPoint.Y += size.Height + 40;
                        }
                        else
                        {
                            nextPoint.Y -= size.Height + 40;
                        }
                    }

                }

                // The vertical check runs after the horizontal one and can change the same point
                // again. The bottom branch never touches the trash hover state.
                if ((nextPoint.Y + tileToMove.BottomGroupBuffer) > workspaceSize.Height)
                {
                    // AutoMoveLocation.X is tested here as well, but the Y coordinate is the one
                    // applied.
                    if (0.0 != tileToMove.AutoMoveLocation.X)
                    {
                        nextPoint.Y = tileToMove.AutoMoveLocation.Y;
                    }
                    else
                    {
                        nextPoint.Y = workspaceSize.Height - tileToMove.BottomGroupBuffer;
                    }

                    if (!m_bDrag)
                    {
                        // For automatic placement the tile is shifted horizontally toward the
                        // centre by its size plus 40: right when in the left half, otherwise left.
                        if (nextPoint.X < (workspaceSize.Width / 2))
                        {
                            nextPoint.X += size.Width + 40;
                        }
                        else
                        {
                            nextPoint.X -= size.Width + 40;
                        }
                    }
                }
                else if (nextPoint.Y < tileToMove.TopGroupBuffer)
                {
                    //if dropping worked, auto place tile at that place
                    if (0.0 != tileToMove.AutoMoveLocation.X)
                    {
                        nextPoint.Y = tileToMove.AutoMoveLocation.Y;
                    }
                    else if (m_bDrag && TileOverlapsTrashCan(tileToMove))
                    {
                        // While a drag has the tile over the trash can, the tile may pass the top
                        // buffer so it can reach the can; the trash item is marked as hovered to
                        // give feedback.
                        if (SimpleTapStatus.Toolbar != null) 
                        { 
                            SimpleTapStatus.Toolbar.TrashToolbarItem.Hovering = true; 
                        }
                        else { CLog.writeError("toolbar is null", TilesLogInfo.methodName()); }

                        // Even over the trash can, the tile can rise at most to Y = -70; for
                        // example, -120 becomes -70.
                        if (nextPoint.Y < -70)
                        {
                            nextPoint.Y = -70;
                        }
                    }
                    else
                    {
                        // Outside the trash can the top buffer is enforced and the hover state
                        // cleared, so moving off the can un-highlights it.
                        nextPoint.Y = tileToMove.TopGroupBuffer;
                        
                        if (SimpleTapStatus.Toolbar != null)
                        {
                            SimpleTapStatus.Toolbar.TrashToolbarItem.Hovering = false;
                        }
                        else { CLog.writeError("toolbar is null", TilesLogInfo.methodName()); }
                    }

                    // Automatic placement also moves the tile horizontally toward the centre here,
                    // in the same way as the bottom branch.
                    if (!m_bDrag)
                    {
                        if (nextPoint.X < (workspaceSize.Width / 2))
                        {
                            nextPoint.X += size.Width + 40;
                        }
                        else
                        {
                            nextPoint.X -= size.Width + 40;
                        }
                    }
                }
                else
                {
                    // A point comfortably inside vertically clears any hover left over from an
                    // earlier call during the same drag.
                    if (SimpleTapStatus.Toolbar != null) { SimpleTapStatus.Toolbar.TrashToolbarItem.Hovering = false; }
                    else { CLog.writeError("toolbar is null", TilesLogInfo.methodName()); }
                }

                
                // Point comparison is by value, so the flag is set only when some adjustment
                // actually changed a coordinate.
                if (nextPoint != nextPointOriginal)
                {
                    bInvalidPointPassedIn = true;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return nextPoint;
        }

        /// <summary>
        /// Reports whether the tile, measured in main-window coordinates, touches the toolbar's
        /// trash-can rectangle. It returns false, with an error logged, when the tile or the
        /// toolbar is null.
        /// </summary>
        public static Boolean TileOverlapsTrashCan(Tile t)
        {
            Boolean bRetVal = false;

            if (t != null)
            {
                if (SimpleTapStatus.Toolbar != null)
                {
                    Rect RectTrashcan = SimpleTapStatus.Toolbar.TrashCanRect;
                    // The tile's top-left corner is translated into main-window coordinates and
                    // paired with TileWidth and TileHeight, not its actual size.
                    Rect RectTile = new Rect(t.TranslatePoint(new Point(0, 0), Application.Current.MainWindow), new Size(t.TileWidth, t.TileHeight));
                    // Grows the rectangle by 2 on every side, for example a 100x100 tile tests as
                    // 104x104, so touching the can at its edge already counts as overlap.
                    RectTile.Inflate(2, 2);
                    if (RectTrashcan.IntersectsWith(RectTile))
                    {
                        bRetVal = true;
                    }
                }
                else { CLog.writeError("toolbar is null", TilesLogInfo.methodName()); }
            }
            else { CLog.writeError("tile is null", TilesLogInfo.methodName()); }

            return bRetVal;
        }

        private void SetMyZIndexTop()
        {
            try
            {
                // Z-order is rearranged only in the zoomed-in state; other zoom states leave it as
                // it is.
                if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                {
                    SetOtherTilesZIndexBelowActiveTile();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Layers the tiles so the active tile and its joined group draw above everything else. The
        /// active tile gets Z-index 0, every other tile and every join rectangle gets -1, then each
        /// tile in the active tile's group is raised back to 0. The order matters: raising the
        /// group first would be undone by the pass that lowers all other tiles.
        /// </summary>
        private void SetOtherTilesZIndexBelowActiveTile()
        {
            try
            {
                if (ActiveTile != null)
                {
                    // ActiveTile.Index is used as a position in m_TileArray, so it must match the
                    // tile's slot in that array; an out-of-range index skips all layering
                    // silently.
                    if (TilesLogInfo.isArrayIndexValid(ref m_TileArray, ActiveTile.Index))
                    {
                        Panel.SetZIndex((Tile)m_TileArray[ActiveTile.Index], 0);

                        for (int i = 0; i < m_TileArray.Count; i++)
                        {
                            Tile t = (Tile)m_TileArray[i];
                            if (t == null) { CLog.writeError("tile is null", TilesLogInfo.methodName()); continue; }
                            // Skips by index rather than by reference, relying on Index matching
                            // the array position.
                            if (i != ActiveTile.Index)
                            {
                                Panel.SetZIndex(t, -1);
                            }
                        }

                        // Join rectangles drawn between grouped tiles go to the lower layer as
                        // well, so they never cover the active group.
                        if (m_JoinRectangleArray != null)
                        {
                            for (int i = 0; i < m_JoinRectangleArray.Count; i++)
                            {
                                JoinRectangle jr = (JoinRectangle)m_JoinRectangleArray[i];
                                if (jr.m_rect == null) { CLog.writeError("joinrectangle is null", TilesLogInfo.methodName()); continue; }
                                Panel.SetZIndex(jr.m_rect, -1);
                            }
                        }
                        else { CLog.writeError("m_JoinRectangleArray is null", TilesLogInfo.methodName()); }

                        if (ActiveTile.TileInfo != null)
                        {
                            // A JoinedGroup of -1 is treated as no group, and in that case only
                            // the active tile stays on top.
                            if (ActiveTile.TileInfo.JoinedGroup != -1)
                            {
                                for (int i = 0; i < m_TileArray.Count; i++)
                                {
                                    Tile t = (Tile)m_TileArray[i];
                                    if (t == null) { CLog.writeError("tile is null", TilesLogInfo.methodName()); continue; }

                                    if (t.TileInfo != null)
                                    {
                                        // Members are found by comparing JoinedGroup values
                                        // directly, and the active tile itself matches and stays
                                        // at 0.
                                        if (t.TileInfo.JoinedGroup == ActiveTile.TileInfo.JoinedGroup)
                                        {
                                            Panel.SetZIndex(t, 0);
                                        }
                                    }
                                    else { CLog.writeError("t.TileInfo is null", TilesLogInfo.methodName()); }
                                }
                            }
                        }
                        else { CLog.writeError("ActiveTile.TileInfo is null", TilesLogInfo.methodName()); }
                    }
                }
                else { CLog.writeError("ActiveTile is null", TilesLogInfo.methodName()); }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Stops the bounce animation thread of every tile whose JoinedGroup equals iGroup. Tiles
        /// that have no bounce thread, or are not bouncing, are left alone.
        /// </summary>
        private void StopBouncingInGroup(int iGroup)
        {
            try
            {
                if (TilesLogInfo.isArrayValid(ref m_TileArray))
                {
                    for (int i = 0; i < m_TileArray.Count; i++)
                    {
                        Tile t = (Tile)m_TileArray[i];
                        if (t == null)
                        {
                            CLog.writeError("tile is null", TilesLogInfo.methodName());
                            continue;
                        }

                        if (t.TileInfo != null)
                        {
                            if (t.TileInfo.JoinedGroup == iGroup)
                            {
                                // The IsBouncing check avoids calling stopBouncing on an idle
                                // thread.
                                if (t.TileBounceThread != null && t.TileBounceThread.IsBouncing)
                                {
                                    t.TileBounceThread.stopBouncing();
                                }
                            }
                        }
                        else { CLog.writeError("tile.TileInfo is null", TilesLogInfo.methodName()); }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Returns a tile, and through SetGroupOpacity every tile joined to it, to full opacity. It
        /// does nothing until the initial tile animation has completed.
        /// </summary>
        public void ResetTile(Tile t)
        {
            try
            {
                //Resetting opacity of Tile & that of other tiles in that group
                if (SimpleTapStatus.InitialTileAnimationCompleted)
                {
                    if (t != null)
                    {
                        t.Opacity = 1;
                        if (t.TileInfo != null)
                        {
                            SetGroupOpacity(ref t, 1);
                        }
                        else { CLog.writeError("tileinfo is null", TilesLogInfo.methodName()); }
                    }
                    else { CLog.writeError("tile is null", TilesLogInfo.methodName()); }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Deletes a tile, marking the toolbar trash item Active for the duration. The command-line
        /// method skips both the removability check and the confirmation prompt. On success the
        /// tile is removed, its package's registry entries and sibling tiles are removed, and the
        /// package is uninstalled. A failed uninstall puts the tile back as a user tile. Declining
        /// the prompt, or a non-removable tile, restores opacity and calls doUndo.
        /// </summary>
        public void DeleteTile(Tile tActive, DeleteTileMethod deleteMethod)
        {
            if (tActive != null)
            {
                if (SimpleTapStatus.Toolbar != null)
                {
                    if (SimpleTapStatus.Toolbar.TrashToolbarItem != null)
                    {
                        // Lit here and cleared at the end, on every path that reaches this point,
                        // including refusal and failure.
                        SimpleTapStatus.Toolbar.TrashToolbarItem.Active = true;

                        //Delete Tile
                        if (tActive.IsTileRemovable || deleteMethod == DeleteTileMethod.CommandLine)
                        {
                            // The prompt is shown only for non-command-line deletes, and its
                            // answer decides whether deletion proceeds.
                            if ((deleteMethod == DeleteTileMethod.CommandLine) || PromptToDeleteTile())
                            {
                                // Any open tile context menu is closed before the tile is removed.
                                if (IsTileContextMenuActive())
                                {
                                    CloseTileContextMenu();
                                }

                                if (tActive.TileInfo != null)
                                {
                                    // The package-level cleanup below runs only when removing this
                                    // tile succeeds; a failure shows an error box and leaves the
                                    // other tiles in place.
                                    if (RemoveTile(tActive, true) )
                                    {
                                        if (RegistryFuncs.CollectDataMetrics)
                                        {
                                            DataCollection.LogTileEvent(tActive.TileInfo, "event4");
                                        }

                                        // Registry cleanup for the package runs before the sibling
                                        // tiles are removed, and both use tActive to find the
                                        // package.
                                        DeleteRegistryInfoForTilesInSamePackage(tActive);

                                        // Removing other tiles which belong to the same package
                                        RemoveOtherTilesInSamePackage(tActive);
                                        
                                        // Uninstall comes last, after the tile and its siblings
                                        // are off the workspace. On failure only tActive is
                                        // recreated, as a user tile, and the sibling tiles removed
                                        // above stay removed.
                                        if (!tActive.UninstallTile(deleteMethod))
                                        {
                                             CreateTile(tActive.TileInfo, true);      //recreate tile in case UninstallTile() failed
                                        }
                                    }
                                    else
                                    {
                                        CLog.writeError("RemoveTile() failed", TilesLogInfo.methodName());
                                        MessageBox.Show(StringTable.errorRemovingTile, StringTable.evritraSimpletap, MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                                else { CLog.writeError("TileInfo is null", TilesLogInfo.methodName()); }
                            }
                            else
                            {
                                // A declined prompt restores the tile only when it was dropped on
                                // the toolbar trash can; other delete methods leave it unchanged.
                                if (DeleteTileMethod.ToolbarTrashCan == deleteMethod)
                                {
                                    tActive.Opacity = 1;
                                    doUndo();
                                }
                            }
                        }
                        else
                        {
                            // A tile that cannot be removed always gets the warning, then the
                            // restore and undo, whatever the delete method.
                            MessageBox.Show(StringTable.removeTileError, StringTable.evritraSimpletap, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            tActive.Opacity = 1;
                            doUndo();
                        }
                        SimpleTapStatus.Toolbar.TrashToolbarItem.Active = false;
                    }
                    else { CLog.writeError("trashcan toolbar item is null", TilesLogInfo.methodName()); }
                }
                else { CLog.writeError("toolbar is null", TilesLogInfo.methodName()); }
            }
            else { CLog.writeError("tile is null", TilesLogInfo.methodName()); }
        }

        /// <summary>
        /// Acts on a tap or a drop of a tile. It returns false for a null tile, for a tile that is
        /// auto-moving, or for a tile without TileInfo. If a drag is in progress the tap ends the
        /// drag instead of opening the tile. Otherwise the tile is set as ActiveTile, opened
        /// according to its TileType, and the container may be hidden afterwards. Unless the tile
        /// was auto-moving, its opacity and its group's opacity are reset at the end.
        /// </summary>
        public Boolean OpenTile(Tile tActive, Point? clickPos = null)
        {
            Boolean retVal = false;
            // An auto-moving tile is ignored entirely: it returns false and its opacity is not
            // reset.
            if (tActive == null)
            {
                CLog.writeError("active tile is null", TilesLogInfo.methodName());
            }
            else if (!tActive.IsAutoMoving)
            {
                //If tile is drag tile, Do reposition.
                if (m_bDrag)
                {
                    // Ending a drag counts as handled and returns true without launching anything.
                    ReleaseTile(tActive);
                    if (RegistryFuncs.CollectDataMetrics)
                    {
                        DataCollection.LogTileEvent(tActive.TileInfo, "event6");
                    }

                    retVal = true;
                }
                else
                {
                    // ActiveTile is set for the duration of the launch, so the type-specific
                    // handlers and ResetLaunchCircles can see which tile is in use; it is cleared
                    // again before returning.
                    ActiveTile = tActive;
                    if (ActiveTile.TileInfo != null)
                    {
                        // Only the launch calls below can set this through their ref argument; it
                        // then decides whether the container is hidden.
                        Boolean bHideWindow = false;
                        TileType tileType = ActiveTile.TileInfo.Type;
                        if (RegistryFuncs.CollectDataMetrics)
                        {
                            DataCollection.LogTileEvent(ActiveTile.TileInfo, "event1");
                        }

                        // A slider tile becomes the shared ActiveSlider before it opens.
                        if (TileType.Slider == tileType)
                        {
                            EvritraDefaultTiles.ActiveSlider = (TileSlider)ActiveTile;
                            if (EvritraDefaultTiles.ActiveSlider != null)
                            {       
                                EvritraDefaultTiles.ActiveSlider.openSlider();
                            }
                            else { CLog.writeError("ActiveSlider is null", TilesLogInfo.methodName()); }
                        }
                        else if (TileType.Launcher == tileType && ActiveTile.TileInfo.SpecialLauncherType != SpecialLauncherTile.Camera && ActiveTile.TileInfo.SpecialLauncherType != SpecialLauncherTile.ContainedBrowser)
                        {
                            // Lock and Suspend launch through their own subclasses; every other
                            // ordinary launcher uses the base launch and the extra metrics below.
                            if (ActiveTile.TileInfo.SpecialLauncherType == SpecialLauncherTile.Lock)
                            {
                                TileLaunchLock tileLock = (TileLaunchLock)ActiveTile;
                                tileLock.launch(ref bHideWindow);
                            }
                            else if (ActiveTile.TileInfo.SpecialLauncherType == SpecialLauncherTile.Suspend)
                            {
                                TileLaunchSuspend tileSuspend = (TileLaunchSuspend)ActiveTile;
                                tileSuspend.launch(ref bHideWindow);
                            }
                            else
                            {
                                ActiveTile.launch(ref bHideWindow);

                                if (RegistryFuncs.CollectDataMetrics)
                                {
                                    // Event26 is logged when the launcher has Parameters; event27
                                    // only when it has none but names an Assembly; neither when
                                    // both are empty. Launch-close metrics are logged in every
                                    // case.
                                    if (!String.IsNullOrEmpty(ActiveTile.TileInfo.Parameters))
                                    {
                                        DataCollection.LogTileEvent(ActiveTile.TileInfo, "event26");
                                    }
                                    else if (!String.IsNullOrEmpty(ActiveTile.TileInfo.Assembly))
                                    {
                                        DataCollection.LogTileEvent(ActiveTile.TileInfo, "event27");
                                    }

                                    DataCollection.LogSimpleTapClose("launch");
                                }
                            }
                        }
                        else if (TileType.Toggle == tileType)
                        {
                            // Critical toggles go through openCriticalToggle instead of toggling
                            // directly.
                            if (!ActiveTile.TileInfo.CriticalToggle)
                            {
                                Boolean bDoToggle2 = false;
                                // A click in the top 50 units of the tile selects the second
                                // toggle: a click at Y 30 passes true, Y 80 or no click position
                                // passes false.
                                if (clickPos != null)
                                {
                                    Point tempClickPoint = (Point)clickPos;
                                    if (tempClickPoint.Y < 50)
                                    {
                                        bDoToggle2 = true;
                                    }
                                }

                                TileToggle t = (TileToggle)ActiveTile;
                                t.doToggle3d(bDoToggle2);
                            }
                            else
                            {
                                openCriticalToggle();
                            }
                        }
                        else if (TileType.Plugin == tileType || ActiveTile.TileInfo.SpecialLauncherType == SpecialLauncherTile.Camera || ActiveTile.TileInfo.SpecialLauncherType == SpecialLauncherTile.ContainedBrowser)
                        {
                            // Camera and contained-browser launchers are handled here as plugins,
                            // not as launchers. If the tile is not a TilePlugin, or fails to open,
                            // m_tilePluginActive ends up null and the other tiles are not faded.
                            m_tilePluginActive = ActiveTile as TilePlugin;
                            if (m_tilePluginActive != null)
                            {
                                if (m_tilePluginActive.openPluggableTile())
                                {
                                    m_tilePluginActive.FadeOtherTilesToBlack();
                                }
                                else
                                {
                                    m_tilePluginActive = null;
                                }
                            }
                        }
                        else if (TileType.ThirdPartyPlugin == tileType)
                        {
                            // The open flag is set before the cast is checked, so it is true even
                            // when the tile is not a TileThirdParty.
                            this.IsThirdPartyTileOpen = true;
                            m_tileThirdPartyOpen = ActiveTile as TileThirdParty;
                            if (m_tileThirdPartyOpen != null)
                            {
                                m_tileThirdPartyOpen.FadeOtherTilesToBlack();
                                if (m_tileThirdPartyOpen.TileInfo != null)
                                {
                                    // The class-name match shows the camera's initializing and
                                    // busy strings before the dialog opens.
                                    if ("WebcamApi.CameraClass" == m_tileThirdPartyOpen.TileInfo.ThirdPartyClassName)
                                    {
                                        m_tileThirdPartyOpen.SetString(StringTable.initializingVideo, StringTable.cameraBusy);
                                    }
                                }
                                else
                                {
                                    CLog.writeError("m_tileThirdPartyOpen.TileInfo is null", TilesLogInfo.methodName());
                                }
                                // Close and exit callbacks are registered before ShowDialog so the
                                // tile can report back to this workspace.
                                m_tileThirdPartyOpen.SetTileClosedCallback(ThirdPartyCloseCallback);
                                m_tileThirdPartyOpen.SetExitSimpleTapCallback(ThirdPartyExitSimpleTapCallback);
                                // The dialog is centred on the tile: for CurrentPoint (100, 200)
                                // and a 150x150 tile it opens at (175, 275), truncated to whole
                                // numbers.
                                m_tileThirdPartyOpen.ShowDialog((Int32)(ActiveTile.CurrentPoint.X + ActiveTile.TileWidth / 2.0), (Int32)(ActiveTile.CurrentPoint.Y + ActiveTile.TileHeight / 2.0));
                            }
                        }
                        // A launcher that asks to hide the window does so through the shared
                        // suspend/lock timer and its tick handler; any other tile that asks hides
                        // the container at once.
                        if (bHideWindow && TileType.Launcher == tileType)
                        {
                            if (EvritraDefaultTiles.TimerLauchSuspendLock != null)
                            {
                                // The handler is attached every time this path runs, before the
                                // timer is started.
                                EvritraDefaultTiles.TimerLauchSuspendLock.Tick += new System.EventHandler(m_timerLaunchSuspendLock_Tick);
                                EvritraDefaultTiles.TimerLauchSuspendLock.Start();
                            }
                            else { CLog.writeError("m_timerLaunchSuspendLock is null", TilesLogInfo.methodName()); }
                        }
                        else if (bHideWindow)
                        {
                            Startup.m_tcw.hideContainer();
                        }

                        // Cleared after the launch so later code does not treat this tile as still
                        // active.
                        ActiveTile = null;
                        retVal = true;
                    }
                    else  { CLog.writeError("ActiveTile.TileInfo is null", TilesLogInfo.methodName()); }
                }

                // Runs on both the drag and the launch paths, and also when TileInfo was null.
                ResetTile(tActive); //Resetting opacity of Tile & that of other tiles in that group
            }

            return retVal;
        }

        /// <summary>
        /// Asks the user to confirm a delete and returns the answer. Confirmation can be turned off
        /// with the ConfirmDeleteTile registry value, in which case it returns true without a
        /// dialog. It returns false on Cancel or on any exception.
        /// </summary>
        private static Boolean PromptToDeleteTile()
        {
            Boolean bRetVal = false;
            try
            {
                Boolean bConfirmDeleteRegVal = true;
                // The value defaults to true, so a missing registry value still shows the prompt.
                RegistryFuncs.getRegistryBool(Registry.CurrentUser, "ConfirmDeleteTile", ref bConfirmDeleteRegVal, true);
                if (!bConfirmDeleteRegVal)
                {
                    return true;
                }

                Boolean bDontShowAgain = false;
                TaskDialogMsgBox t = new TaskDialogMsgBox();
                // The owner handle comes from the main container window when it exists, otherwise
                // zero, which gives an unowned dialog.
                Microsoft.WindowsAPICodePack.Dialogs.TaskDialogResult r = t.Show(StringTable.evritraSimpletap, StringTable.trashTileConfirmation, null, StringTable.dontShow,
                    Microsoft.WindowsAPICodePack.Dialogs.TaskDialogStandardButtons.Cancel,
                    Microsoft.WindowsAPICodePack.Dialogs.TaskDialogStandardIcon.Warning, StringTable.permanentlyRemoveTile, "",
                    Startup.m_tcw != null ?new WindowInteropHelper(Startup.m_tcw).Handle : (IntPtr)0,
                    ref bDontShowAgain);

                // The don't-show-again choice is saved whatever button was pressed, so a cancelled
                // prompt can still turn off later prompts.
                if (bDontShowAgain)
                {
                    RegistryFuncs.setRegistryBool("ConfirmDeleteTile", false);
                }

                // Both Ok and the custom permanent-remove button count as confirmation; every
                // other result, including Cancel, leaves bRetVal false.
                if (Microsoft.WindowsAPICodePack.Dialogs.TaskDialogResult.Ok == r || (Microsoft.WindowsAPICodePack.Dialogs.TaskDialogResult.CustomButtonClicked == r))
                {
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bRetVal;
        }
    }
}
