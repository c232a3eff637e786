/*
 * Keeps the workspace's joined tile groups, the wireless tile's pop-up toggle and the undo history
 * of tile positions in step with what is drawn on the canvas. Join outlines are rounded rectangles
 * kept in m_JoinRectangleArray and tagged with a group number; other code here sizes, moves and
 * detaches them by that number. Adjacency checks compare tile positions using the gap of twice
 * iHalfSpaceBetweenTiles, either where tiles stand now or where they are auto-moving to. The
 * wireless toggle is added to the canvas and then watched by a background thread, which closes it
 * after three idle seconds or when a shared wait handle is signalled. Saving positions runs on one
 * background thread that waits for all motion to stop and then appends a snapshot to the undo
 * list.
 */
#region

using System;
using System.Collections;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AddOns;
using Evritra.SimpleTap.Indicators;
using Evritra.SimpleTap.Ipc;
using Evritra.SimpleTap.PresentationMode;
using Evritra.SimpleTap.SafelyRemove;
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Brightness;
using Evritra.TELREVEX.Core.Logging;
using Evritra.TELREVEX.DisplayBrightness;
using Evritra.TELREVEX.Keyboard;
using Evritra.TELREVEX.Lock;
using Evritra.TELREVEX.TouchScreen;
using Evritra.TELREVEX.Volume;
using Evritra.TELREVEX.Wireless;

#endregion

namespace Evritra.SimpleTap
{
    public sealed partial class Workspace : UserControl
    {
        /// <summary>
        /// Builds the outline drawn behind a joined group: a gray, 2-pixel, 12-radius rounded
        /// rectangle filled with white at alpha 64 of 255, sized and placed from r through Canvas
        /// attached properties, so the placement only applies once it is added to a Canvas. A
        /// caller would normally pass the result of getJoinedTileRect. On an exception the error is
        /// logged and the rectangle is still returned if it was already constructed.
        /// </summary>
        public static Rectangle getJoinRectangle(Rect r)
        {
            Rectangle rectFill = null;
            try
            {
                rectFill = new Rectangle();
                if (null != rectFill)
                {
                    rectFill.Stroke = Brushes.Gray;
                    rectFill.StrokeThickness = 2;
                    rectFill.RadiusX = rectFill.RadiusY = 12.0;
                    rectFill.Height = r.Height;
                    rectFill.Width = r.Width;
                    rectFill.SetValue(Canvas.LeftProperty, r.Left);
                    rectFill.SetValue(Canvas.TopProperty, r.Top);
                    var scb = new SolidColorBrush(Color.FromArgb(64, 255, 255, 255));
                    if (null != scb)
                    {
                        rectFill.Fill = scb;
                        // The negative z-index keeps the outline behind tiles, which use the
                        // default z-index of zero unless set otherwise.
                        Panel.SetZIndex(rectFill, -20); // so the rectFill is underneath the Tile
                    }
                    else CLog.writeError("scb is null", TilesLogInfo.methodName());
                }
                else CLog.writeError("rectFill is null", TilesLogInfo.methodName());
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return rectFill;
        }

        /// <summary>
        /// Detaches from mycanvas the rectangle of every JoinRectangle whose group number matches.
        /// The entries stay in m_JoinRectangleArray, so moveJoinRectangle can still shift them
        /// afterwards. Removing a rectangle that is not on the canvas has no effect, which is why
        /// this can be called once per tile of a group without harm.
        /// </summary>
        public void removeJoinedGroup(int iJoinedGroup)
        {
            try
            {
                if (TilesLogInfo.isArrayValid(ref m_JoinRectangleArray))
                {
                    for (var i = 0; i < m_JoinRectangleArray.Count; i++)
                    {
                        var jr = (JoinRectangle)m_JoinRectangleArray[i];
                        if (null != jr)
                        {
                            if (jr.m_iJoinedGroup == iJoinedGroup)
                            {
                                mycanvas.Children.Remove(jr.m_rect);
                            }
                        }
                        else CLog.writeError("jr is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Computes the bounding box of every tile in group iJoinGroup, padded by one pixel on each
        /// side. All four extremes start at tileWithLine, so that tile is always inside the box
        /// even when its own group differs. Returns null when m_TileArray or tileWithLine is null
        /// or when an exception is logged.
        /// </summary>
        public Rect? getJoinedTileRect(int iJoinGroup, Tile tileWithLine)
        {
            Rect? r = null;
            try
            {
                if (null == m_TileArray)
                {
                    CLog.writeError("tile array is null", TilesLogInfo.methodName());
                }
                else
                {
                    var leftMostTile = tileWithLine;
                    var topMostTile = tileWithLine;
                    var rightMostTile = tileWithLine;
                    var bottomMostTile = tileWithLine;
                    if (tileWithLine != null)
                    {
                        for (var i = 0; i < m_TileArray.Count; i++)
                        {
                            var t = (Tile)m_TileArray[i];
                            if (null == t)
                            {
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                            }
                            else if (null == t.TileInfo)
                            {
                                CLog.writeError("tileinfo is null", TilesLogInfo.methodName());
                            }
                            else
                            {
                                // A JoinedGroup of -1 marks a tile that belongs to no group, so
                                // such tiles are never part of a box.
                                if (-1 != t.TileInfo.JoinedGroup)
                                {
                                    if (t.TileInfo.JoinedGroup == iJoinGroup)
                                    {
                                        // Extremes are chosen by the tiles' current Canvas
                                        // positions. The coordinates actually used below come from
                                        // AutoMoveLocation for a chosen tile that is auto-moving,
                                        // so the box covers where that tile will stop rather than
                                        // where it is now.
                                        if (Canvas.GetLeft(t) < Canvas.GetLeft(leftMostTile))
                                        {
                                            leftMostTile = t;
                                        }
                                        if (Canvas.GetTop(t) < Canvas.GetTop(topMostTile))
                                        {
                                            topMostTile = t;
                                        }
                                        if (Canvas.GetLeft(t) + t.TileWidth > Canvas.GetLeft(rightMostTile) + rightMostTile.TileWidth)
                                        {
                                            rightMostTile = t;
                                        }
                                        if (Canvas.GetTop(t) + t.TileWidth > Canvas.GetTop(bottomMostTile) + bottomMostTile.TileWidth)
                                        {
                                            bottomMostTile = t;
                                        }
                                    }
                                }
                            }
                        }
                        double left;
                        if (!leftMostTile.IsAutoMoving)
                        {
                            left = Canvas.GetLeft(leftMostTile);
                        }
                        else left = leftMostTile.AutoMoveLocation.X;
                        double top;
                        if (!topMostTile.IsAutoMoving)
                        {
                            top = Canvas.GetTop(topMostTile);
                        }
                        else top = topMostTile.AutoMoveLocation.Y;
                        double right;
                        if (!rightMostTile.IsAutoMoving)
                        {
                            right = Canvas.GetLeft(rightMostTile);
                        }
                        else right = rightMostTile.AutoMoveLocation.X;
                        // From here on, right holds the width, not the right edge. For example,
                        // with the leftmost tile at X 10 and the rightmost at X 130 with width
                        // 120, the width is 130 + 120 - 10 = 240.
                        right = right + rightMostTile.TileWidth - left;
                        double bottom;
                        if (!bottomMostTile.IsAutoMoving)
                        {
                            bottom = Canvas.GetTop(bottomMostTile);
                        }
                        else bottom = bottomMostTile.AutoMoveLocation.Y;
                        bottom = bottom + bottomMostTile.TileHeight - top;
                        // The 1-pixel shift and the +2 on each size leave a one-pixel margin on
                        // every side. The example above becomes Rect(9, top - 1, 242, height + 2).
                        r = new Rect(left - 1, top - 1, right + 2, bottom + 2);
                    }
                    else CLog.writeError("tileWithLine is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return r;
        }

        /// <summary>
        /// Returns one more than the largest JoinedGroup found on any tile, or 0 when no tile is
        /// grouped or the tile array is null. For example, tiles in groups 0 and 3 give 4. The
        /// number is not reserved, so two calls made before any tile is assigned return the same
        /// value.
        /// </summary>
        public int GetNewJoinGroup()
        {
            var iBiggestJoinGroup = 0;
            try
            {
                if (null == m_TileArray)
                {
                    CLog.writeError("tile array is null", TilesLogInfo.methodName());
                }
                else
                {
                    for (var i = 0; i < m_TileArray.Count; i++)
                    {
                        Tile t = (Tile)m_TileArray[i];
                        if (null == t)
                        {
                            CLog.writeError("tile is null", TilesLogInfo.methodName());
                        }
                        else if (null == t.TileInfo)
                        {
                            CLog.writeError("tileinfo is null", TilesLogInfo.methodName());
                        }
                        else
                        {
                            if (-1 != t.TileInfo.JoinedGroup)
                            {
                                // The >= test is needed for group 0: with the running value
                                // starting at 0, a tile in group 0 still raises the result to 1.
                                if (t.TileInfo.JoinedGroup >= iBiggestJoinGroup)
                                {
                                    iBiggestJoinGroup = t.TileInfo.JoinedGroup + 1;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return iBiggestJoinGroup;
        }

        /// <summary>
        /// Shifts every join rectangle of a group by a delta. It takes an object array so it can be
        /// passed where one untyped argument is expected. The first three elements must be a boxed
        /// int group, then a boxed double dX and a boxed double dY; any other boxed type fails the
        /// unboxing cast and is only logged. Elements after the third are ignored.
        /// </summary>
        public static void moveJoinRectangle(object[] param)
        {
            try
            {
                if (null == param)
                {
                    CLog.writeError("param is null", TilesLogInfo.methodName());
                }
                else if (param.Length < 3)
                {
                    CLog.writeError("param invalid", TilesLogInfo.methodName());
                }
                else
                {
                    var iJoinedGroup = (int)param[0];
                    var dX = (double)param[1];
                    var dY = (double)param[2];
                    if (TilesLogInfo.isArrayValid(ref m_JoinRectangleArray))
                    {
                        for (var i = 0; i < m_JoinRectangleArray.Count; i++)
                        {
                            var jr = (JoinRectangle)m_JoinRectangleArray[i];
                            if (null != jr)
                            {
                                if (iJoinedGroup == jr.m_iJoinedGroup)
                                {
                                    // The move is relative, added to the rectangle's current
                                    // Canvas.Left and Canvas.Top, so the caller must pass the
                                    // distance moved since the last call rather than an absolute
                                    // position.
                                    Canvas.SetLeft(jr.m_rect, Canvas.GetLeft(jr.m_rect) + dX);
                                    Canvas.SetTop(jr.m_rect, Canvas.GetTop(jr.m_rect) + dY);
                                }
                            }
                            else CLog.writeError("jr is null", TilesLogInfo.methodName());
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
        /// Counts the tiles in tileArray that report isMemberOfAnyGroup and whose JoinedGroup
        /// equals iGroup. It returns 0 for an array that TilesLogInfo.isArrayValid rejects, and
        /// null tiles or tiles without TileInfo are logged and skipped.
        /// </summary>
        public static int getNumTilesInGroup(ref ArrayList tileArray, int iGroup)
        {
            var iNumTilesInGroup = 0;
            try
            {
                Tile curtile = null;
                if (TilesLogInfo.isArrayValid(ref tileArray))
                {
                    for (var i = 0; i < tileArray.Count; i++)
                    {
                        curtile = (Tile)tileArray[i];
                        if (null == curtile)
                        {
                            CLog.writeError("tile is null", TilesLogInfo.methodName());
                        }
                        else if (null == curtile.TileInfo)
                        {
                            CLog.writeError("tileinfo is null", TilesLogInfo.methodName());
                        }
                        else
                        {
                            if (curtile.isMemberOfAnyGroup() && iGroup == curtile.TileInfo.JoinedGroup)
                            {
                                iNumTilesInGroup += 1;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return iNumTilesInGroup;
        }

        /// <summary>
        /// Reports whether two tiles in the same workspace sit side by side right now, judged by
        /// CurrentPoint. Both coordinates are rounded to whole pixels before comparing, so small
        /// drift after animation still matches. Tiles in different workspaces, or a null tile, give
        /// false.
        /// </summary>
        private static bool areTilesNextToEachOther(Tile tileA, Tile tileB)
        {
            var bReturn = false;
            try
            {
                if (tileA != null && tileB != null)
                {
                    if (tileA.IsTileInSameWorkspaceAs(tileB))
                    {
                        // Horizontal neighbours share the same rounded Y and lie exactly one tile
                        // width plus the full gap apart. For example, if tileB is 100 wide and
                        // iHalfSpaceBetweenTiles were 5, X values of 0 and 110 match in either
                        // order because the difference is absolute.
                        if ((Convert.ToInt32(Math.Round(tileA.CurrentPoint.Y)) ==
                            Convert.ToInt32(Math.Round(tileB.CurrentPoint.Y)))
                            &&
                            (Convert.ToInt32(Math.Round(Math.Abs(tileB.CurrentPoint.X - tileA.CurrentPoint.X))) ==
                             Convert.ToInt32(tileB.TileWidth + iHalfSpaceBetweenTiles*2)))
                        {
                            bReturn = true;
                        }
                        else if ((Convert.ToInt32(Math.Round(tileA.CurrentPoint.X)) ==
                                  Convert.ToInt32(Math.Round(tileB.CurrentPoint.X)))
                                 &&
                                 (Convert.ToInt32(Math.Round(Math.Abs(tileB.CurrentPoint.Y - tileA.CurrentPoint.Y))) ==
                                  Convert.ToInt32(tileB.TileHeight + iHalfSpaceBetweenTiles*2)))
                        {
                            bReturn = true;
                        }
                        else bReturn = false;
                    }
                }
                else
                {
                    if (null == tileA)
                    {
                        CLog.writeError("tileA is null", TilesLogInfo.methodName());
                    }
                    if (null == tileB)
                    {
                        CLog.writeError("tileB is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bReturn;
        }

        /// <summary>
        /// Like areTilesNextToEachOther, but it looks at where the tiles are heading through
        /// AutoMoveLocation. It compares raw doubles without rounding and does not check the
        /// workspace.
        /// </summary>
        private static bool willTilesBeNextToEachOther(Tile tileA, Tile tileB)
        {
            var bReturn = false;
            try
            {
                if (tileA != null && tileB != null)
                {
                    // The first two cases compare both tiles at their targets. The later cases mix
                    // one tile's target with the other's CurrentPoint, so the check still holds
                    // when only one of the two is moving. The case with both tiles at their
                    // current points is not covered here.
                    if ((tileA.AutoMoveLocation.Y == tileB.AutoMoveLocation.Y)
                        &&
                        (Math.Abs(tileB.AutoMoveLocation.X - tileA.AutoMoveLocation.X) ==
                         tileB.TileWidth + iHalfSpaceBetweenTiles*2))
                    {
                        bReturn = true;
                    }
                    else if ((tileA.AutoMoveLocation.X == tileB.AutoMoveLocation.X)
                             &&
                             (Math.Abs(tileB.AutoMoveLocation.Y - tileA.AutoMoveLocation.Y) ==
                              tileB.TileHeight + iHalfSpaceBetweenTiles*2))
                    {
                        bReturn = true;
                    }
                    else
                    {
                        if ((tileA.AutoMoveLocation.Y == tileB.CurrentPoint.Y)
                            &&
                            (Math.Abs(tileB.CurrentPoint.X - tileA.AutoMoveLocation.X) ==
                             tileB.TileWidth + iHalfSpaceBetweenTiles*2))
                        {
                            bReturn = true;
                        }
                        else if ((tileA.AutoMoveLocation.X == tileB.CurrentPoint.X)
                                 &&
                                 (Math.Abs(tileB.CurrentPoint.Y - tileA.AutoMoveLocation.Y) ==
                                  tileB.TileHeight + iHalfSpaceBetweenTiles*2))
                        {
                            bReturn = true;
                        }
                        else if ((tileA.CurrentPoint.Y == tileB.AutoMoveLocation.Y)
                                 &&
                                 (Math.Abs(tileB.AutoMoveLocation.X - tileA.CurrentPoint.X) ==
                                  tileB.TileWidth + iHalfSpaceBetweenTiles*2))
                        {
                            bReturn = true;
                        }
                        else if ((tileA.CurrentPoint.X == tileB.AutoMoveLocation.X)
                                 &&
                                 (Math.Abs(tileB.AutoMoveLocation.Y - tileA.CurrentPoint.Y) ==
                                  tileB.TileHeight + iHalfSpaceBetweenTiles*2))
                        {
                            bReturn = true;
                        }
                        else bReturn = false;
                    }
                }
                else
                {
                    if (null == tileA)
                    {
                        CLog.writeError("tileA is null", TilesLogInfo.methodName());
                    }
                    if (null == tileB)
                    {
                        CLog.writeError("tileB is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bReturn;
        }

        /// <summary>
        /// Detaches the outlines of every group that has at least one member tile.
        /// removeJoinedGroup runs once per member, so a group of four tiles is processed four
        /// times. Group numbers on the tiles and the entries in m_JoinRectangleArray are left as
        /// they are. A null m_TileArray ends in the logged catch.
        /// </summary>
        private void RemoveAllJoinedGroups()
        {
            try
            {
                for (var i = 0; i < m_TileArray.Count;i++)
                {
                    var t = (Tile)m_TileArray[i];
                    if (null != t)
                    {
                        if (null != t.TileInfo)
                        {
                            if (-1 != t.TileInfo.JoinedGroup)
                            {
                                removeJoinedGroup(t.TileInfo.JoinedGroup);
                            }
                        }
                        else CLog.writeError("tile.TileInfo is null", TilesLogInfo.methodName());
                    }
                    else CLog.writeError("tile is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Shows the wireless tile's critical toggle when TileWireless.openCriticalToggle reports
        /// success. It arms the close event, builds the shared wait-handle array, places the toggle
        /// on the canvas and starts removeCriticalToggleIfIdleThread to take it down later. Nothing
        /// is shown when the open call returns false.
        /// </summary>
        private void openCriticalToggle()
        {
            try
            {
                if (EvritraDefaultTiles.TileWireless != null)
                {
                    if (EvritraDefaultTiles.TileWireless.openCriticalToggle())
                    {
                        // The event is created once and then reset on each later open, so the
                        // object placed in m_waitHandles[0] stays valid across openings.
                        if (null == m_EventCloseWirelessToggle)
                        {
                            m_EventCloseWirelessToggle = new ManualResetEvent(false);
                        }
                        else m_EventCloseWirelessToggle.Reset();

                        // The array is only rebuilt when null, which the idle thread sets after
                        // closing the toggle. Slot order matters: WaitAny returns the index of the
                        // signalled handle, and any index other than a timeout closes the toggle.
                        if (null == m_waitHandles)
                        {
                            m_waitHandles = new WaitHandle[3];
                            if (null != m_waitHandles)
                            {
                                if (3 == m_waitHandles.Length)
                                {
                                    m_waitHandles[0] = m_EventCloseWirelessToggle;
                                    m_waitHandles[1] = TouchWatermarkWindow.EventApplicationExit;
                                    m_waitHandles[2] = TouchWatermarkWindow.EventWatermarkWindowVisible;
                                }
                                else CLog.writeError("m_waitHandles not allocated correctly", TilesLogInfo.methodName());
                            }
                            else CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName());
                        }

                        if (null != EvritraDefaultTiles.TileWireless.CriticalToggle)
                        {
                            if (null != EvritraDefaultTiles.TileWireless.CriticalToggle.m_sbUnload)
                            {
                                // Subscribing before the toggle is shown lets m_sbUnload_Completed
                                // take it off the canvas once its unload storyboard finishes. The
                                // handler unsubscribes itself, so repeated openings do not stack
                                // handlers.
                                EvritraDefaultTiles.TileWireless.CriticalToggle.m_sbUnload.Completed += m_sbUnload_Completed;
                                mycanvas.Children.Add(EvritraDefaultTiles.TileWireless.CriticalToggle);
                                // The toggle is placed 12 pixels above and 70 pixels left of the
                                // wireless tile, then clamped so it stays on screen.
                                Canvas.SetTop(EvritraDefaultTiles.TileWireless.CriticalToggle,
                                              Canvas.GetTop(EvritraDefaultTiles.TileWireless) - 12);
                                Canvas.SetLeft(EvritraDefaultTiles.TileWireless.CriticalToggle,
                                               Canvas.GetLeft(EvritraDefaultTiles.TileWireless) - 70);
                                moveCriticalToggleOnScreen(EvritraDefaultTiles.TileWireless.CriticalToggle,
                                                    ImageResources.WirelessBarON_new.Width);
                                // The idle watch runs on a separate thread because it blocks in
                                // WaitAny. It comes back to the UI thread only through
                                // Dispatcher.Invoke.
                                var thread = new Thread(removeCriticalToggleIfIdleThread);
                                thread.Start();
                            }
                            else
                                CLog.writeError("m_tileWireless.m_criticalToggle.m_sbUnload is null",
                                                TilesLogInfo.methodName());
                        }
                        else CLog.writeError("m_tileWireless.m_criticalToggle is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("toggle tile is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Clamps a control's Canvas.Left so a control iWidth wide stays within the primary screen.
        /// A negative width is logged and left alone. The left test uses half the width, yet clamps
        /// to 0: with left 20 and width 100, 20 - 50 is below 0, so left becomes 0. With left 1900,
        /// width 100 and a 1920-pixel screen, left becomes 1820.
        /// </summary>
        private static void moveCriticalToggleOnScreen(UIElement ctl, int iWidth)
        {
            try
            {
                if (null == ctl)
                {
                    CLog.writeError("ctl is null", TilesLogInfo.methodName());
                }
                else if (iWidth < 0)
                {
                    CLog.writeError("invalid width", TilesLogInfo.methodName());
                }
                else
                {
                    var half = iWidth/2;
                    if (Canvas.GetLeft(ctl) - half < 0)
                    {
                        Canvas.SetLeft(ctl, 0);
                    }
                    if (Canvas.GetLeft(ctl) + iWidth > SystemParameters.PrimaryScreenWidth)
                    {
                        Canvas.SetLeft(ctl, SystemParameters.PrimaryScreenWidth - iWidth);
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Polls every 100 ms until the toggle should close. A timeout checks the toggle's last
        /// click time, and any signalled handle (close request, application exit or watermark
        /// window visible) ends the wait at once. It returns without closing if the tile, the
        /// toggle or m_waitHandles disappears, for example after m_sbUnload_Completed clears
        /// CriticalToggle.
        /// </summary>
        private void removeCriticalToggleIfIdleThread()
        {
            try
            {
                var bRemoveToggle = false;
                do
                {
                    if (null != EvritraDefaultTiles.TileWireless)
                    {
                        if (null != EvritraDefaultTiles.TileWireless.CriticalToggle)
                        {
                            if (null != m_waitHandles)
                            {
                                var iWait = WaitHandle.WaitAny(m_waitHandles, 100);
                                if (WaitHandle.WaitTimeout == iWait)
                                {
                                    if (null != EvritraDefaultTiles.TileWireless.CriticalToggle)
                                    {
                                        // DateTime ticks are 100 ns each, so 30,000,000 ticks is 3
                                        // seconds. The toggle closes once its last click is older
                                        // than that.
                                        if (DateTime.Now.Ticks - 30000000 > EvritraDefaultTiles.TileWireless.CriticalToggle.LastClickTimeLong)
                                        {
                                            bRemoveToggle = true;
                                        } // 3 s idle no clicks, remove toggle
                                    }
                                    else return;
                                }
                                else bRemoveToggle = true;
                            }
                            else
                            {
                                CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName());
                                return;
                            }
                        }
                        else return;
                    }
                    else
                    {
                        CLog.writeError("tile is null", TilesLogInfo.methodName());
                        return;
                    }
                } while (!bRemoveToggle);

                // Invoke is synchronous, so CloseCriticalToggle has finished on the UI thread
                // before m_waitHandles is cleared. Clearing it makes the next openCriticalToggle
                // build a fresh array.
                Dispatcher.Invoke(new Action(() => CloseCriticalToggle()));
                m_waitHandles = null;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Runs when the toggle's unload storyboard finishes. It unsubscribes itself, takes the
        /// toggle off mycanvas and sets CriticalToggle to null. That null is what the idle thread's
        /// checks treat as a reason to stop.
        /// </summary>
        private void m_sbUnload_Completed(object sender, EventArgs e)
        {
            try
            {
                if (null != EvritraDefaultTiles.TileWireless)
                {
                    if (null != EvritraDefaultTiles.TileWireless.CriticalToggle)
                    {
                        if (null != EvritraDefaultTiles.TileWireless.CriticalToggle.m_sbUnload)
                        {
                            EvritraDefaultTiles.TileWireless.CriticalToggle.m_sbUnload.Completed -= m_sbUnload_Completed;
                        }
                        else CLog.writeError("m_DefaultTiles.TileWireless.m_criticalToggle.m_sbUnload is null", TilesLogInfo.methodName());

                        mycanvas.Children.Remove(EvritraDefaultTiles.TileWireless.CriticalToggle);
                        EvritraDefaultTiles.TileWireless.CriticalToggle = null;
                    }
                    else CLog.writeError("critical toggle is null", TilesLogInfo.methodName());
                }
                else CLog.writeError("tile is null", TilesLogInfo.methodName());
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Starts threadSaveTilePositions unless one is still running, so bursts of calls while
        /// tiles move produce at most one pending save.
        /// </summary>
        public void saveTilePositions()
        {
            try
            {
                if (null == m_threadSaveTilePositions || !m_threadSaveTilePositions.IsAlive)
                {
                    m_threadSaveTilePositions = new Thread(threadSaveTilePositions);
                    m_threadSaveTilePositions.Start();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Waits for all tile motion to stop, then stores one undo snapshot. Each pass checks for
        /// motion and then waits up to 100 ms on the application exit event, which gives up to 1200
        /// passes, about two minutes. If time runs out or the application exits, nothing is stored.
        /// If the exit event is null, the passes do not wait at all.
        /// </summary>
        private void threadSaveTilePositions()
        {
            try
            {
                GlobalFriction = 1;
                var j = 0;
                while (j < 1200)
                {
                    j += 1;
                    if (!areAnyTilesMoving())
                    {
                        storeCurrentTilePositions();
                        // Clearing the field on success lets the next saveTilePositions start a
                        // new thread. On other exits the finished thread fails IsAlive, so a new
                        // one can still start.
                        m_threadSaveTilePositions = null;
                        break;
                    }
                    if (j%iMaximumTileCreateTimeInMs == 0)
                    {
                        // GlobalFriction is raised by 10 percent each time j is a multiple of
                        // iMaximumTileCreateTimeInMs, compounding while tiles keep moving.
                        GlobalFriction *= 1.1;
                    }
                    if (null != TouchWatermarkWindow.EventApplicationExit)
                    {
                        if (TouchWatermarkWindow.EventApplicationExit.WaitOne(100))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            // The reset sits in its own try so GlobalFriction returns to 1.0 even after the loop
            // ends in an exception.
            try
            {
                GlobalFriction = 1.0;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Captures every tile's CurrentPoint and JoinedGroup into an array indexed like
        /// m_TileArray, then adds it to the undo history. Null tiles are logged and their entries
        /// left unfilled.
        /// </summary>
        private void storeCurrentTilePositions()
        {
            try
            {
                Tile t = null;
                if (TilesLogInfo.isArrayValid(ref m_TileArray))
                {
                    tilepos[] TilePositions = new tilepos[m_TileArray.Count];
                    if (null == TilePositions)
                    {
                        CLog.writeError("TilePositions is null", TilesLogInfo.methodName());
                    }
                    else
                    {
                        for (int i = 0; i < m_TileArray.Count; i++)
                        {
                            t = (Tile)(m_TileArray[i]);
                            if (null == t)
                            {
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                            }
                            else
                            {
                                if (i >= 0 && i < TilePositions.Length)
                                {
                                    TilePositions[i].pos.X = t.CurrentPoint.X;
                                    TilePositions[i].pos.Y = t.CurrentPoint.Y;
                                    TilePositions[i].JoinGroup = t.TileInfo.JoinedGroup;
                                }
                            }
                        }
                        if (null != m_previousTilePositions)
                        {
                            // A new snapshot discards any redo entries after the current position.
                            // For example, with 5 entries and the current position at 2, entries 3
                            // and 4 are removed.
                            if (m_iCurrentUndoPosition + 1 < m_previousTilePositions.Count)
                            {
                                int iFirstElementIndex = m_iCurrentUndoPosition + 1;
                                int iNumElements = (m_previousTilePositions.Count) - (m_iCurrentUndoPosition + 1);
                                m_previousTilePositions.RemoveRange(iFirstElementIndex, iNumElements); // delete all "undos" past the current position
                            }
                            if (m_previousTilePositions.Count > iHalfSpaceBetweenTiles)
                            {
                                m_previousTilePositions.RemoveAt(0);
                            }
                            // ArrayList.Add returns the new element's index, so the current undo
                            // position always points at the snapshot just added. In the example
                            // above it becomes 3.
                            m_iCurrentUndoPosition = m_previousTilePositions.Add(TilePositions); // add the position array to the var to allow "undo"
                        }
                        else CLog.writeError("m_previousTilePositions is null", TilesLogInfo.methodName());

                    }

                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Returns true when any tile is bouncing or auto-moving. While m_bDrag is set it returns
        /// false without inspecting tiles, so a save waiting in threadSaveTilePositions can store
        /// positions in the middle of a drag.
        /// </summary>
        private bool areAnyTilesMoving()
        {
            var bAnyMoving = false;
            try
            {
                if (!m_bDrag)
                {
                    Tile t = null;
                    if (TilesLogInfo.isArrayValid(ref m_TileArray))
                    {
                        for (int i = 0; i < m_TileArray.Count; i++)
                        {
                            t = (Tile)(m_TileArray[i]);
                            if (null == t)
                            {
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                            }
                            else
                            {
                                // The loop does not stop at the first moving tile, so null tiles
                                // further along are still logged.
                                if (t.TileBounceThread != null)
                                {
                                    if (t.TileBounceThread.IsBouncing)
                                    {
                                        bAnyMoving = true;
                                    }
                                }
                                if (t.IsAutoMoving)
                                {
                                    bAnyMoving = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bAnyMoving;
        }
    }
}
