namespace Evritra.SimpleTap
{
    #region Namespaces.

    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Resources;
    using System.Windows.Threading;
    using Evritra.Systems;
    using Evritra.SimpleTap.UserControls;
    using Evritra.TELREVEX.CustomerFeedback.Manager;
    using Evritra.TELREVEX.Core.Logging;
    using System.Threading;
    using Evritra.SimpleTapResources;
    using Evritra.SimpleTapResources.StringTables;
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Media.Animation;

    #endregion Using directives.

    /// <summary>
    /// Interaction logic for SimpleTapDesktop.xaml
    /// </summary>
    public sealed partial class SimpleTapDesktopControl : UserControl
    {
        #region Properties.

        /// <summary>
        /// Duration in milliseconds of every opacity fade in this control.
        /// </summary>
        public const double FADEANIMATIONTIME = 250f;
        private const double PercentFromLeftForNewWorkspaceControl = 0.85f;
        private const double PercentFromLeftForNewWorkspaceControlTablet = 0.65f;
        private const double PercentFromTopForNewWorkspaceControl = 0.75f;
        /// <summary>
        /// Delay in milliseconds passed to the arrow fader before the arrows dim.
        /// </summary>
        private const int FadeOutDelay = 2500; //ms
        private const double ScreenWidthPercentToAnimateTileTo = 0.5f;
        private const double ScreenHeightPercentToAnimateTileTo = (1.0f / 3.0f);
        private const double SpaceForTileArrows = 5; // Additional space to add for Tile Arrows
        /// <summary>
        /// This value is both the number of mouse samples kept by UserFlick and the pixel threshold
        /// between a tap and a drag.
        /// </summary>
        private const int MouseMovesToSaveForFlicking = 10; // The really need to lower this, but for 
        // some reason there is twice the number of mouse move 
        // events happening, thus 5 points gets us where we need
        // to be.
        
        /// <summary>
        /// Thread that moves Tile between workspaces.
        /// </summary>
        private MoveTileBetweenWorkspacesThread m_DragDropTileThread = null;

        // Moving Tile Variables
        private Collection<Tile> m_MovingTiles = null;
        private Collection<Point> m_PointsTilesMovingTo = null;
        private Collection<Point> m_PointsTilesMovedFrom = null;
        private Workspace m_SourceWorkspace = null;
        private UserFlick m_Flick;
        private bool m_bDraggingWorkspace = false;

        // Drag and Drop Animation Variables
        private int m_TileAnimationsCompleted = 0;
        private FadeUserInterfaceElementThread m_ArrowFader = null;

        /// <summary>
        /// Flick properties.
        /// </summary>
        public UserFlick FlickGesture
        {
            get { return this.m_Flick; }
            set { this.m_Flick = value; }
        }

        /// <summary>
        /// Property for the Tile move thread.
        /// </summary>
        public MoveTileBetweenWorkspacesThread TileMoveThread
        {
            get { return this.m_DragDropTileThread; }
            private set { this.m_DragDropTileThread = value; }
        }

        /// <summary>
        /// Property for whether the workspace is dragging.
        /// </summary>
        public bool DraggingWorkspace
        {
            get { return this.m_bDraggingWorkspace; }
        }

        /// <summary>
        /// Property for whether the workspaces collection is non null.
        /// </summary>
        public bool WorkspacesIsValid
        {
            get
            {
                bool bValid = false;
                if (this.Workspaces != null)
                {
                    bValid = true;
                }
                else
                {
                    TilesLogInfo.writeError("Workspaces is null", TilesLogInfo.previousMethodName());
                }
                return bValid;
            }
        }

        /// <summary>
        /// Get/set the list of all workspaces
        /// the calls go to the workspace ribbon.
        /// </summary>
        public Collection<Workspace> Workspaces
        {
            get { return this.WorkspaceRibbon.Workspaces; }
        }

        /// <summary>
        /// Property for number of workspaces that are loaded.
        /// </summary>
        public int NumberOfWorkspaces
        {
            get
            {
                int iNumberOfWorkspaces = 0;
                if (WorkspaceRibbon.Workspaces != null)
                {
                    iNumberOfWorkspaces = WorkspaceRibbon.Workspaces.Count;
                }
                return iNumberOfWorkspaces;
            }
        }
        #endregion

        #region Public functions.

        /// <summary>
        /// Constructor.
        /// </summary>
        public SimpleTapDesktopControl()
        {
            try
            {
                this.InitializeComponent();
                this.FlickGesture = new UserFlick(MouseMovesToSaveForFlicking);
                m_MovingTiles = new Collection<Tile>();
                m_PointsTilesMovingTo = new Collection<Point>();
                m_PointsTilesMovedFrom = new Collection<Point>();
            }
            catch (Exception exMain)
            {
                TilesLogInfo.writeException("unhandled exception",
                    TilesLogInfo.methodName(), exMain);
                throw;
            }
        }

        /// <summary>
        /// Sets the default tile alignment used in the patterns feature.
        /// </summary>
        /// <param name="patternName">The name of the current tile position the user is applying.</param>
        public void AlignTilesToPattern(string patternName)
        {
            this.WorkspaceRibbon.AlignTilesToPattern(patternName);
        }

        /// <summary>
        /// Deletes current tile pattern settings stored in Windows Registry.
        /// </summary>
        /// <param name="patternName">Start menu path of the current pattern being deleted.</param>
        public void DeleteTilePattern(string patternName)
        {
            if (!string.IsNullOrEmpty(patternName))
            {
                RegistryKey myKey = null;

                //Open user pattern settings.
                myKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\SimpleTap\\UserPatterns", true);

                if (myKey != null)
                {
                    // Delete the settings of the pattern.
                    myKey.DeleteSubKeyTree(patternName, false);
                    myKey.Close();
                }
            }            
        }

        /// <summary>
        /// Save the content of the start menu folder to the Windows Registry.
        /// </summary>
        /// <param name="patternName">The folder location where the tile content should be saved to.</param>
        public void SaveTilePatterns(string patternName)
        {
            System.Windows.Media.Imaging.BitmapSource rtbWorkspace = null;

            // Only workspace 0 is captured for the pattern preview. With no workspaces the image
            // is null, which is logged and still passed to the ribbon.
            if (TilesLogInfo.IsCollectionIndexValid(this.Workspaces, 0))
            {
                // Generate Workspace Image
                rtbWorkspace = this.Workspaces[0].TakeSnapShot();
            }

            // Trap null image
            if (rtbWorkspace == null)
            {
                Evritra.SimpleTapResources.Logging.LogShortError("Snapshot of workspace is null");
            }
            this.WorkspaceRibbon.SaveTilePatterns(patternName, rtbWorkspace);
        }
        
        /// <summary>
        /// This function pulls in a tile from the xml file and adds it as the last tile.
        /// </summary>
        /// <param name="tileToDisplay">The tile(s) to be displayed.</param>
        /// <returns>True if it works.</returns>
        public bool DisplayTileToUser(Tile tileToDisplay)
        {
            bool bSuccess = false;
            if (null != tileToDisplay)
            {
                bSuccess = WorkspaceRibbon.DisplayTileToUser(tileToDisplay);
            }
            return bSuccess;
        }

        /// <summary>
        /// If there is an icon missing a placeholder image will be deployed.
        /// </summary>
        /// <returns>True if everything gets deployed successfully.</returns>
        public bool DisplayTileToUser()
        {
            bool bSuccess = false;
            if (null != WorkspaceRibbon)
            {
                bSuccess = WorkspaceRibbon.DisplayTileToUser();
            }
            else
            {
                TilesLogInfo.writeError("WorkspaceRibbon is null", TilesLogInfo.methodName());
            }
            return bSuccess;
        }

        /// <summary>
        /// Removes a tile from the Tile list so that it will not be displayed
        /// the next time the program launches.
        /// </summary>
        /// <param name="strCompanyTile">The company tile to delete as xif.</param>
        /// <returns>True if the company tile was removed.</returns>
        public bool DeleteTile(string strCompanyTile)
        {
            bool bSuccess = false;
            if (!string.IsNullOrEmpty(strCompanyTile))
            {
                bSuccess = this.WorkspaceRibbon.RemoveTile(strCompanyTile);
            }
            return bSuccess;
        }

        /// <summary>
        /// This function will add a new workspace if the Tile is being dropped on the last
        /// visible workspace.
        /// </summary>
        /// <param name="desiredWorkspace">The desired destination workspace that the tile is 
        /// going to.</param>
        /// <returns>True if successful.</returns>
        public bool CreateWorkspaceWhenDroppingTile(Workspace desiredWorkspace)
        {
            bool bSuccessful = false;

            // With either policy switch off, or a null target, this returns false without adding
            // anything.
            if (SimpleTapPolicy.SimpleTapPolicySettings.AllowNewWorkspaces && SimpleTapPolicy.SimpleTapPolicySettings.AllowMovingTiles &&
                (null != desiredWorkspace))
            {
                int iNumWorkspaces = SimpleTapStatus.NumberOfWorkspaces;
                // A workspace is added only when dropping on the last one and below the maximum.
                // Any other drop is reported as success without creating anything.
                if ((desiredWorkspace.MyIndex == (iNumWorkspaces - 1)) &&
                     (iNumWorkspaces < SimpleTapStatus.MaxWorkspacesAllowed))
                {
                    if (this.WorkspaceRibbon.CreateNewWorkspace(NewWorkspaceLocation.Right))
                    {
                        this.SetArrowVisibility();
                        bSuccessful = true;
                    }
                    else
                    {
                        // Error occurred while creating a new workspace.
                        TilesLogInfo.writeError("Unable to add new workspace on end of list",
                            TilesLogInfo.methodName());
                    }
                }
                else
                {
                    bSuccessful = true; // Only trying to add at end of workspace list.
                }
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function will stop the spinning and bouncing on each tile.
        /// </summary>
        public void StopAllBouncingAndSpinning()
        {
            if (null != this.Workspaces)
            {
                foreach (Workspace tempworkspace in this.Workspaces)
                {
                    if (null != tempworkspace)
                    {
                        tempworkspace.StopAllBouncingAndSpinning();
                    }
                }
            }
            else
            {
                TilesLogInfo.writeError("Workspaces is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// This function resizes all the tiles so that they can
        /// be used in both tablet and non tablet mode.
        /// </summary>
        /// <param name="bTablet">True to resize tiles for tablet mode.</param>
        /// <param name="dMin">The minimum number of elemeents for 2 tiles aby right.</param>
        public void RepositionTilesForTablet(bool bTablet, double dMin)
        {
            SetArrowVisibility();

            PositionAddNewWorkspaceControl();
            if (null != this.Workspaces)
            {
                // The clipboard load handler is re-run and its size reset to the new desktop
                // dimensions before the tiles are repositioned.
                WorkspaceClipboard.UserControl_Loaded(null, null);
                WorkspaceClipboard.Width = SimpleTapStatus.CalcDesktopWidth();
                WorkspaceClipboard.Height = SimpleTapStatus.CalcDesktopHeight();
                WorkspaceClipboard.UpdateLayout();

                foreach (Workspace tempworkspace in Workspaces)
                {
                    if (null != tempworkspace)
                    {
                        tempworkspace.RepositionTilesForTablet(bTablet, dMin);
                        tempworkspace.UpdateLayout();
                    }
                }

                // Adjust margins to compensate for larger tiles due to rotation.
                WorkspaceRibbon.AdjustMarginsForRotate();
                this.UpdateLayout();                
            }
            else
            {
                TilesLogInfo.writeError("Workspaces is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// This function will reset the align bits so that the application can
        /// dynamically align the tiles in the 3 by 3 boxes in a balanced manner.
        /// </summary>
        public void resetTileAlignBits()
        {
            if (null != this.Workspaces)
            {
                foreach (Workspace tempworkspace in Workspaces)
                {
                    if (null != tempworkspace)
                    {
                        tempworkspace.resetTileAlignBits();
                    }
                }
            }
            else
            {
                TilesLogInfo.writeError("Workspaces is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// This function will update all existing tiles to theill be up-to-date with respect to the statics.
        /// </summary>
        public static void UpdateStatus()
        {
            Workspace.UpdateStatus();
        }

        /// <summary>
        /// This function will pull the workspace by index from the
        /// workspaces collection.
        /// </summary>
        /// <param name="t">The requested tile for whom we want to get the workspace it is on.</param>
        /// <returns>A workspace that contains the tile.</returns>
        public Workspace GetTileWorkspace(Tile t)
        {
            Workspace wReturnWorkspace = null;
            if (null != this.Workspaces)
            {
                foreach (Workspace tempWorkspace in Workspaces)
                {
                    if (null != tempWorkspace)
                    {
                        // This returns the first workspace whose tile array holds the tile, or
                        // null if none does.
                        if (TilesLogInfo.isArrayValid(ref tempWorkspace.m_TileArray))
                        {
                            if (tempWorkspace.m_TileArray.Contains(t))
                            {
                                wReturnWorkspace = tempWorkspace;
                                break;
                            }
                        }
                    }
                }            
            }
            else
            {
                TilesLogInfo.writeError("Workspaces is null", TilesLogInfo.methodName());
            }
            return wReturnWorkspace;
        }

        /// <summary>
        /// This function will move the joined tile into the correct position.
        /// </summary>
        public void JoinGroupedTiles()
        {
        }

        /// <summary>
        /// This function will move the group of tiles that are defined as grouped into their grouped location
        /// </summary>
        /// <param name="w">The workspace that we want to align</param>
        public void JoinTilesOnWorkspace(Workspace w)
        {
        }

        private void joinCameraTiles()
        {
            try
            {
                // If the default camera tiles are currently visible, join 
                // them together.
                if ((EvritraDefaultTiles.TileWebCam != null) &&
                    (EvritraDefaultTiles.TileWebCamToggle != null) &&
                    (EvritraDefaultTiles.TileWebCam.Visibility == Visibility.Visible) &&
                    (EvritraDefaultTiles.TileWebCamToggle.Visibility == Visibility.Visible))
                {
                    // Get the workspaces where both the camera tiles exist.
                    Workspace workSpace1 = GetTileWorkspace(EvritraDefaultTiles.TileWebCam);
                    Workspace workSpace2 = GetTileWorkspace(EvritraDefaultTiles.TileWebCamToggle);

                    // If both the tiles exist in the same workspace, join 
                    // the tiles.
                    if (workSpace1 != null &&
                        workSpace1 == workSpace2)
                    {
                        workSpace1.joinTiles(EvritraDefaultTiles.TileWebCam, EvritraDefaultTiles.TileWebCamToggle);
                    }
                }
            }
            catch (Exception exWorkspaceArranging)
            {
                TilesLogInfo.writeException("Unhandled exception",
                    TilesLogInfo.methodName(), exWorkspaceArranging);
            }
        }

        private void joinVolumeTiles()
        {
            try
            {
                // If the volume tile and the volume mute tiles are currently visible, join them together.
                if ((EvritraDefaultTiles.TileVolume != null) && (EvritraDefaultTiles.TileVolumeMute != null) &&
                    (EvritraDefaultTiles.TileVolume.Visibility == Visibility.Visible) &&
                    (EvritraDefaultTiles.TileVolumeMute.Visibility == Visibility.Visible))
                {
                    // Get the workspaces where both the volume tiles exist.
                    Workspace workSpace1 = GetTileWorkspace(EvritraDefaultTiles.TileVolume);
                    Workspace workSpace2 = GetTileWorkspace(EvritraDefaultTiles.TileVolumeMute);

                    // If both the tiles exist in the same workspace, join the tiles.
                    if (workSpace1 != null && workSpace1 == workSpace2)
                    {
                        workSpace1.joinTiles(EvritraDefaultTiles.TileVolume, EvritraDefaultTiles.TileVolumeMute);
                    }
                }
            }
            catch (Exception exWorkspaceArranging)
            {
                TilesLogInfo.writeException("Unhandled exception",
                    TilesLogInfo.methodName(), exWorkspaceArranging);
            }
        }

        /// <summary>
        /// This function will clear off the undo list.
        /// </summary>
        public void clearUndoList()
        {
            if (null != this.Workspaces)
            {
                foreach (Workspace tempworkspace in this.Workspaces)
                {
                    if (null != tempworkspace)
                    {
                        tempworkspace.clearUndoList();
                    }
                }
            }
            else
            {
                TilesLogInfo.writeError("Workspaces is null", TilesLogInfo.methodName());
            }            
        }

        /// <summary>
        /// This function will save the tile positions.
        /// </summary>
        public void saveTilePositions()
        {
            if (null != this.Workspaces)
            {
                foreach (Workspace tempworkspace in this.Workspaces)
                {
                    if (null != tempworkspace)
                    {
                        tempworkspace.saveTilePositions();
                    }
                }
            }
            else
            {
                TilesLogInfo.writeError("Workspaces is null", TilesLogInfo.methodName());
            }
        }

        private bool BuildMovingTilesList(Tile selectedTile)
        {
            bool bSuccessful = false;
            if (null != selectedTile)
            {
                // An invalid active workspace returns false without logging.
                if (SimpleTapStatus.ActiveWorkspaceIsValid)
                {
                    if (m_MovingTiles != null)
                    {
                        m_MovingTiles.Clear();
                        m_MovingTiles.Add(selectedTile);

                        // Grouped tiles are collected only from the active workspace, and the
                        // selected tile is skipped so it appears once, first in the list.
                        if (selectedTile.isMemberOfAnyGroup() &&
                            null != SimpleTapStatus.ActiveWorkspace.m_TileArray)
                        {
                            // Add other elements of tile group to the moving tiles list as well.
                            foreach (Tile tileInActiveWorkspace in SimpleTapStatus.ActiveWorkspace.m_TileArray)
                            {
                                if (null != tileInActiveWorkspace && 
                                    tileInActiveWorkspace.isMemberOfGroup(selectedTile.TileInfo.JoinedGroup)
                                    && tileInActiveWorkspace != selectedTile)
                                {
                                    m_MovingTiles.Add(tileInActiveWorkspace);
                                }
                            }
                        }

                        bSuccessful = true;
                    }
                    else
                    {
                        TilesLogInfo.writeError("m_MovingTiles is null", TilesLogInfo.methodName());
                    }
                }
            }
            else
            {
                TilesLogInfo.writeError("selectedTile is null", TilesLogInfo.methodName());
            }
            return bSuccessful;
        }
        
        private bool MoveTilesToClipboard(Tile selectedTile, bool disconnectMouseEvent, bool removeFromParent)
        {
            // This starts as true, so null arguments return true without doing anything. Only an
            // unplug or animation failure returns false.
            bool bSuccessful = true;

            // Check Parameters
            if (selectedTile != null && SimpleTapStatus.ActiveWorkspaceIsValid && m_MovingTiles != null)
            {               
                // Clear the active tile.
                Workspace.ActiveTile = null;

                // Clear Variables used to keep track of tile animations.
                m_TileAnimationsCompleted = 0;
                m_PointsTilesMovingTo.Clear();

                // Unplug Tiles and plug into workspace.
                foreach (Tile tileToMove in m_MovingTiles)
                {
                    if (tileToMove != null)
                    {
                        tileToMove.resetTileMovementAndDirections();

                        // Unplug the tile from the original position and save position
                        if (SimpleTapStatus.ActiveWorkspace.UnplugTile(tileToMove, disconnectMouseEvent, removeFromParent))
                        {
                            // The location is saved before plugging into the clipboard so the tile
                            // can be returned to it if the move is abandoned.
                            tileToMove.TileInfo.m_InitLocation = tileToMove.CurrentPoint;

                            // Plugin the tile to the new position.
                            this.WorkspaceClipboard.PluginTile(tileToMove);

                            // Set the tile visibility and create a point where the tiles are going in canvas related co-ordinates...
                            if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedOut)
                            {
                                tileToMove.TextLabelVisibility = Visibility.Collapsed;
                                Point pointMovingTile = DetermineClipboardTilePoint(selectedTile, tileToMove);
                                m_PointsTilesMovingTo.Add(pointMovingTile);
                            }
                            else
                            {
                                m_PointsTilesMovingTo.Clear();
                                foreach (Tile tile in m_MovingTiles)
                                {
                                    m_PointsTilesMovingTo.Add(tile.CurrentPoint);
                                }
                            }
                        }
                        else
                        {
                            bSuccessful = false;
                            TilesLogInfo.writeError("UnplugTile failed", TilesLogInfo.methodName());
                        }
                    }
                }

                // We want to animate changing of the tiles only if we are zoomed out.
                if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedOut)
                {
                    // Animate the tiles moving from their initial location to the center of the screen.
                    if (!this.WorkspaceClipboard.AnimateTilesToPoints(m_MovingTiles, m_PointsTilesMovingTo, new System.EventHandler(TileToClipboardAnimation_Completed)))
                    {
                        bSuccessful = false;
                        TilesLogInfo.writeError("AnimateTilesToPoints failed", TilesLogInfo.methodName());
                    }
                }
                
                // Make the clipboard visible.
                WorkspaceClipboard.Visibility = Visibility.Visible;
            }
            return bSuccessful;
        }

        /// <summary>
        /// When we do not have the Release portion of the interface. This Decision diamond
        /// calls the decision diamond to check if there is room to unplug the tile from the 
        /// chosen workspace, then tells WorkspaceClipboard to plugin the tile there. If the
        /// unplug fails, the PluginTile is not called and the tile is returned to its initial
        /// location through the use of an additional dependency property that holds the initial
        /// location.
        /// </summary>
        /// <param name="selectedTile">The tile to be moved to the Clipboard</param>
        /// <param name="disconnectMouseEvent">Whether to disconnect the mouse event or not</param>
        /// <param name="removeFromParent">Whether to remove the tile from the parenting workspace or not</param>
        public bool PrepareToMoveTile(Tile selectedTile, bool disconnectMouseEvent, bool removeFromParent)
        {
            bool bSuccessful = true;
            try
            {
                if (null != selectedTile)
                {
                    // Grouped tiles are refused. The tile is released and reset on its workspace,
                    // a message is shown, and false is returned.
                    if (selectedTile.isMemberOfAnyGroup())
                    {
                        // Dragging grouped tiles not supported until we handle
                        // the re building of the joined bit and the rebuilding of the workspaces after the upgrade.
                        if (SimpleTapStatus.ActiveWorkspaceIsValid)
                        {
                            SimpleTapStatus.ActiveWorkspace.ReleaseTile(selectedTile);
                            SimpleTapStatus.ActiveWorkspace.ResetTile(selectedTile);
                        }
                        MessageBox.Show(StringTable.DraggingGroupNotSupported,
                                        StringTable.evritraSimpletap,
                                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        bSuccessful = false;
                    }
                    else if (SimpleTapStatus.ActiveWorkspaceIsValid)
                    {
                        if (m_MovingTiles != null)
                        {
                            if (BuildMovingTilesList(selectedTile))
                            {
                                // When we start moving a joined tile get rid of the join polygon.
                                SimpleTapStatus.ActiveWorkspace.RemoveJoinLine();

                                bSuccessful = MoveTilesToClipboard(selectedTile, disconnectMouseEvent,
                                                    removeFromParent);
                            }
                            else
                            {
                                bSuccessful = false;
                                TilesLogInfo.writeError("Error occurred while building moving tile list",
                                   TilesLogInfo.methodName());
                            }
                        }
                        else
                        {
                            bSuccessful = false;
                            TilesLogInfo.writeError("m_MovingTiles is null",
                                TilesLogInfo.methodName());
                        }
                    }
                }
                else
                {
                    bSuccessful = false;
                    TilesLogInfo.writeError("selectedTile is null",
                       TilesLogInfo.methodName());
                }
            }
            catch (Exception exMain)
            {
                bSuccessful = false;
                TilesLogInfo.writeException("unhandled exception",
                   TilesLogInfo.methodName(), exMain);
            }
            return bSuccessful;
        }

        private static Point DetermineClipboardTilePoint(Tile baseTile, Tile groupieTile)
        {
            double dXDifferenceFromOriginalTile;
            Point pointResult;

            Point pointTile = groupieTile.CurrentPoint;
            dXDifferenceFromOriginalTile = pointTile.X - baseTile.CurrentPoint.X;
            // The grouped tile lands at half the desktop width plus its original X offset from the
            // selected tile. Its bottom sits SpaceForTileArrows above one third of the height. For
            // example, with a 1200x900 desktop, a tile 100 px right of the base tile and 150 px
            // tall gives (700, 145).
            pointResult = new Point(((SimpleTapStatus.CalcDesktopWidth() * ScreenWidthPercentToAnimateTileTo) + dXDifferenceFromOriginalTile),
                                    ((SimpleTapStatus.CalcDesktopHeight() * ScreenHeightPercentToAnimateTileTo) - groupieTile.ActualHeight - SpaceForTileArrows));
            return pointResult;
        }

        /// <summary>
        /// Called once per tile animation. Final positions are applied only when the last one
        /// reports and the tile and point lists have the same length.
        /// </summary>
        private void TileToClipboardAnimation_Completed(object sender, System.EventArgs e)
        {
            if (null != m_MovingTiles && null != m_PointsTilesMovingTo)
            {
                // Increment the number of animations that have completed.
                m_TileAnimationsCompleted++;

                // When all the animations have completed, set the moving tile to its initial position.
                if (m_TileAnimationsCompleted == m_MovingTiles.Count)
                {
                    if (m_MovingTiles.Count == m_PointsTilesMovingTo.Count)
                    {
                        for (int i = 0; i < m_MovingTiles.Count; i++)
                        {
                            // False is passed through to moveTile after the animation, so each
                            // tile is set to the exact animated end point.
                            m_MovingTiles[i].moveTile(m_PointsTilesMovingTo[i], false);
                        }
                        JoinTilesOnWorkspace(this.WorkspaceClipboard);
                    }
                    else
                    {
                        TilesLogInfo.writeError("m_MovingTiles and m_PointsTilesMovingTo are not the same length",
                                                     TilesLogInfo.methodName());
                    }
                }
            }
        }
        
        /// <summary>
        /// This function is used if we need to finish the movement of a tile
        /// </summary>
        /// <param name="sourceWorkspace">The Source Workspace to be removed from mouse capture.</param>
        public void FinishMovingTiles(UIElement sourceWorkspace)
        {
            try
            {
                // Finish moving the tiles.
                if (null != m_MovingTiles)
                {
                    foreach (Tile tempTile in m_MovingTiles)
                    {
                        if (null != tempTile)
                        {
                            if (RegistryFuncs.CollectDataMetrics)
                            {
                                DataCollection.LogTileEvent(tempTile.TileInfo, "event7");
                            }

                            // The clipboard is hidden only after a tile is unplugged from it
                            // successfully.
                            if (WorkspaceClipboard.UnplugTile(tempTile, true, true))
                            {
                                // Set the clipboard to not visible.
                                this.WorkspaceClipboard.Visibility = Visibility.Collapsed;
                                this.WorkspaceClipboard.UpdateLayout();
                            }
                            else
                            {
                                TilesLogInfo.writeError("UnplugTile failed",
                                   TilesLogInfo.methodName());
                            }

                            if (SimpleTapStatus.ActiveWorkspaceIsValid)
                            {
                                // Each tile is plugged into the workspace that is active now,
                                // which may differ from where the drag started.
                                if (SimpleTapStatus.ActiveWorkspace.PluginTile(tempTile))
                                {
                                    this.UpdateLayout();

                                    // We want to release the mouse capture from the original workspace of the tile only if not null.
                                    if (sourceWorkspace != null)
                                    {
                                        sourceWorkspace.ReleaseMouseCapture();
                                    }
                                    else
                                    {
                                        TilesLogInfo.writeError("sourceWorkspace.ActiveWorkspace is null",
                                            TilesLogInfo.methodName());
                                    }
                                }
                                else
                                {
                                    TilesLogInfo.writeError("Error occurred while dropping tile on workspace after flick",
                                        TilesLogInfo.methodName());
                                }
                            }
                        }
                    }
                    // The list is emptied even when some tiles failed, so the next drag starts
                    // fresh.
                    m_MovingTiles.Clear();
                }
                else
                {
                    TilesLogInfo.writeError("m_MovingTiles is null",
                        TilesLogInfo.methodName());
                }
            }
            catch (Exception exMain)
            {
                TilesLogInfo.writeException("unhandled exception",
                   TilesLogInfo.methodName(), exMain);
            }
        }

        /// <summary>
        /// Start the moving tile thread
        /// </summary>
        public bool StartMoveTileThread(Tile sourceTile, SideofScreen side)
        {
            bool bSuccessful = false;
            try
            {
                // The previous move thread is disposed before being replaced, so only one move
                // thread is held at a time.
                if (this.TileMoveThread != null)
                {
                    this.TileMoveThread.Dispose();
                }

                // The thread starts from the active workspace. An exception during creation leaves
                // the old thread disposed but still referenced.
                this.TileMoveThread = new MoveTileBetweenWorkspacesThread(SimpleTapStatus.ActiveWorkspace,
                                                                          sourceTile, side);
                bSuccessful = true;
            }
            catch (Exception exceptionCaught)
            {
                TilesLogInfo.writeException("unhandled exception",
                   TilesLogInfo.methodName(), exceptionCaught);             
            }

            return bSuccessful;
        }
        
        /// <summary>
        /// This is the thread that is spawned to fade out the arrows after they have been flicked.
        /// </summary>
        public void ThreadedFadeArrowsOut()
        {
            m_ArrowFader = new FadeUserInterfaceElementThread(FadeOutDelay);
        }

        /// <summary>
        /// This is the meat of the fade out the arrows after they have been flicked.
        /// </summary>
        public void FadeArrowsOut()
        {
            // Reuses the mouse-leave handler with the arrow images, so both arrows dim just as
            // when the pointer leaves them.
            MouseLeave_Arrow(this.btnRightImage, null);
            MouseLeave_Arrow(this.btnLeftImage, null);
        }
        
        /// <summary>
        /// This function will add a new workspace to the workspace collection under
        /// the location given.
        /// </summary>
        /// <param name="location">The location where the new workspace should be added.</param>
        public bool AddNewWorkspace(NewWorkspaceLocation location)
        {
            bool bSuccessful = false;
            if (WorkspaceRibbon.CreateNewWorkspace(location))
            {
                // If this workspace will fill up the workspace collection then fade out
                // the create new workspace button.
                if (WorkspaceRibbon.Workspaces.Count >= WorkspaceRibbon.MaxWorkspacesAllowed)
                {
                    this.FadeOutCreateNewWorkspaceControl();
                }
                bSuccessful = true;
            }
            else
            {
                TilesLogInfo.writeError("Unable to create new workspace",
                    TilesLogInfo.methodName());
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function animates the flick of the non active workspaces.
        /// </summary>
        /// <returns>False on an error.</returns>
        public bool FlickToLastWorkspace()
        {
            bool bSuccessful = false;
            if ((null != this.WorkspaceRibbon) &&
                (null != this.WorkspaceRibbon.WorkspaceGrid))
            {
                // Check if a margin animation is currently happening. If so then exit.
                if (!DependencyPropertyHelper.GetValueSource(this.WorkspaceRibbon.WorkspaceGrid,
                                                            FrameworkElement.MarginProperty).IsAnimated)
                {
                    // Check for null object.
                    if (this.Workspaces != null)
                    {
                        // The ribbon centers on the workspace chosen for the last index rather
                        // than on the last workspace itself, so the end of the ribbon shows a full
                        // screen.
                        int iMiddleWorkspace = this.WorkspaceRibbon.DetermineCenterWorkspace(this.Workspaces.Count - 1);
                        // The handler is set before starting the animation so the completion
                        // callback is in place when it fires. It removes itself and then resets
                        // the arrows.
                        WorkspaceRibbon.FlickAnimationCompleted = new EventHandler(FlickToLastWorkspaceCompleted);
                        this.WorkspaceRibbon.AdjustMarginsForZoom(ZoomDirection.ZoomOut,
                            iMiddleWorkspace, false, true);
                        bSuccessful = true;
                    }
                    else
                    {
                        TilesLogInfo.writeError("Workspaces is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    bSuccessful = true; // Animation currently in progress.
                }
            }
            return bSuccessful;
        }
        
        private void FlickToLastWorkspaceCompleted(object sender, EventArgs e)
        {
            WorkspaceRibbon.FlickAnimationCompleted = null;
            SetArrowVisibility();
        }

        /// <summary>
        /// This function arranges all the tiles in the desktop so that tiles are sorted from highest to
        /// lowest, left to right. It takes the highest rated tile it can find and places that tile in the top
        /// left corner. The next highest tile will be placed in the top left corner unless there is a large tile
        /// preceeding, thus the next tile would be moved to the top middle. This process continues until all of
        /// the tiles on all of the active desktops has been sorted. This is a double loop that processes everything
        /// one tile at a time. Each tile is assigned to its least fit workspace using the number values in the 
        /// tile width and height. The tile is then moved so that it is joined to the previous tile on the left.
        /// </summary>
        public void AlignDefault()
        {
            WorkspaceRibbon.AlignDefault();            
        }

        /// <summary>
        /// This function releases the tile at the point that is passed as the mouse point.
        /// This will release the tile and then zoom back into the workspace the point is on
        /// while animating the tile to the mouse point that it was released on.
        /// </summary>
        /// <param name="tileToDrop">The tile to drop on the workspace.</param>
        /// <param name="targetWorkspace">The target workspace to drop the tile on.</param>
        /// <returns>True if successful.</returns>
        public bool DropTileOnWorkspace(Tile tileToDrop, Workspace targetWorkspace)
        {
            bool bSuccessful = false;
            
            if (null != tileToDrop && null != targetWorkspace)
            {
                tileToDrop.imgMovingArrows.Visibility = Visibility.Collapsed;
                tileToDrop.imgReleasedArrows.Visibility = Visibility.Collapsed;                
                tileToDrop.SetFocusability(true);

                // Dropping back on the source restores the positions saved by ZoomWorkspacesOut,
                // so the tiles animate back to where they started.
                if (targetWorkspace == m_SourceWorkspace)
                {
                    // This means the tile was not released over another workspace, but back on the
                    // source workspace.                    
                    m_PointsTilesMovingTo.Clear();
                    // New Point copies are added, so later changes to the moving-to list do not
                    // touch the saved positions.
                    foreach (Point p in m_PointsTilesMovedFrom)
                    {
                        m_PointsTilesMovingTo.Add(new Point(p.X, p.Y));
                    }
                }
                else
                {
                    // Released over new target workspace, find the best place in the tile array for the tile to go.
                    Point releasedTilePoint = tileToDrop.findEmptySpaceForTile(targetWorkspace);

                    // Create Points.
                    if (m_PointsTilesMovingTo != null)
                    {
                        m_PointsTilesMovingTo.Clear();
                        foreach (Tile tile in m_MovingTiles)
                        {
                            if (tile != null)
                            {
                                m_PointsTilesMovingTo.Add(DetermineWorkspaceTileLocation(
                                                    releasedTilePoint, tileToDrop, tile));
                            }
                        }
                    }
                    else
                    {
                        TilesLogInfo.writeError("m_PointsTilesMovingTo is null",
                            TilesLogInfo.methodName());
                    }
                }
                
                // Zoom into the target workspace, then animate the tile path.
                if (ZoomWorkspacesIn(targetWorkspace))
                {   
                    // Animate the tiles moving from the top 
                    // of the new workspace to the released point.
                    m_TileAnimationsCompleted = 0;
                    this.WorkspaceClipboard.AnimateTilesToPoints(m_MovingTiles,
                        m_PointsTilesMovingTo, new EventHandler(TileDroppedOnWorkspaceAnimationCompleted));

                    // This runs after the animation has started, so the target's index is checked
                    // against the workspace count as it was before any new workspace is added.
                    CreateWorkspaceWhenDroppingTile(targetWorkspace);
                    bSuccessful = true;
                }
                else
                {
                    TilesLogInfo.writeError("Error occurred while zooming into workspace after release",
                                                  TilesLogInfo.methodName());
                }
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function releases the tile at the point that is passed as the mouse point.
        /// This will release the tile and then zoom back into the workspace the point is on
        /// while animating the tile to the mouse point that it was released on.
        /// </summary>
        /// <param name="tileToDrop">The tile to drop on the workspace.</param>
        /// <param name="e">The mouse button event.</param>
        /// <returns>True if successful.</returns>
        public bool DropTileOnWorkspace(Tile tileToDrop, MouseButtonEventArgs e)
        {
            bool bSuccessful = false;
            try
            {
                if (e != null)
                {
                    if (tileToDrop != null)
                    {
                        if (m_MovingTiles != null)
                        {
                            if (m_PointsTilesMovedFrom != null && m_PointsTilesMovingTo != null)
                            {
                                int iActiveTile = TileDroppedOnWorkspace(e);
                                if (iActiveTile >= 0)
                                {
                                    // Zoom in the on the target workspace if there are no open flyouts.
                                    if (SimpleTapStatus.ActiveWorkspaceIsValid)
                                    {
                                        if (!SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen)
                                        {
                                            // The index comes from TileDroppedOnWorkspace, which
                                            // searches SimpleTapStatus.SimpleTapDesktop's ribbon.
                                            // It is used here against this.Workspaces, so both
                                            // must be the same collection.
                                            Workspace workspace = Workspaces[iActiveTile];
                                            bSuccessful = DropTileOnWorkspace(tileToDrop, workspace);
                                        }
                                        else
                                        {
                                            // An open flyout takes the release: it is closed
                                            // instead of dropping, and this still counts as
                                            // success.
                                            SimpleTapStatus.ActiveWorkspace.CloseFlyouts();
                                            bSuccessful = true;
                                        }
                                    }
                                }
                                else
                                {
                                    Workspace.ActiveTile.imgReleasedArrows.Visibility = Visibility.Visible;
                                    Workspace.ActiveTile.imgMovingArrows.Visibility = Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                TilesLogInfo.writeError("m_PointsTilesMovedFrom or " +
                                                              "m_PointsTilesMovingTo is null", 
                                    TilesLogInfo.methodName());
                            }
                        }
                        else
                        {
                            TilesLogInfo.writeError("m_MovingTiles is null",
                                TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        TilesLogInfo.writeError("tileToDrop is null",
                            TilesLogInfo.methodName());
                    }
                }
                else
                {
                    TilesLogInfo.writeError("e is null",
                        TilesLogInfo.methodName());
                }
            }
            catch (Exception exMain)
            {
                TilesLogInfo.writeException("Unhandled exception",
                    TilesLogInfo.methodName(), exMain);
            }
            return bSuccessful;
        }

        private static Point DetermineWorkspaceTileLocation(Point basePoint, Tile selectedTile, Tile groupieTile)
        {
            // If either tile is null, the base point is returned unchanged after logging.
            Point newPointToMoveTo = new Point(0, 0);
            newPointToMoveTo.X = basePoint.X;
            newPointToMoveTo.Y = basePoint.Y;

            if (selectedTile != null)
            {
                if (groupieTile != null)
                {
                    // Each grouped tile keeps its offset from the dropped tile. For example, a
                    // base point of (300, 200), a selected tile at (50, 50) and a groupie at (150,
                    // 50) give (400, 200).
                    newPointToMoveTo.X = basePoint.X + (groupieTile.CurrentPoint.X - selectedTile.CurrentPoint.X);
                    newPointToMoveTo.Y = basePoint.Y + (groupieTile.CurrentPoint.Y - selectedTile.CurrentPoint.Y);
                }
                else
                {
                    TilesLogInfo.writeError("groupieTile is null",
                              TilesLogInfo.methodName());
                }
            }
            else
            {
                TilesLogInfo.writeError("selectedTile is null",
                          TilesLogInfo.methodName());
            }
            return newPointToMoveTo;
        }
        
        private void TileDroppedOnWorkspaceAnimationCompleted(object sender, EventArgs e)
        {
            // This increments before the null check, so every callback counts toward the total
            // even when the lists are missing.
            m_TileAnimationsCompleted++;
            if (null != m_MovingTiles && null != m_PointsTilesMovingTo)
            {
                if (m_TileAnimationsCompleted == m_MovingTiles.Count)
                {
                    // Indexing m_PointsTilesMovingTo[i] assumes it has at least as many entries as
                    // m_MovingTiles. The null-tile skip in DropTileOnWorkspace can make it
                    // shorter.
                    for (int i = 0; i < m_TileAnimationsCompleted; i++)
                    {
                        if (null != m_MovingTiles[i])
                        {
                            if (RegistryFuncs.CollectDataMetrics)
                            {
                                DataCollection.LogTileEvent(m_MovingTiles[i].TileInfo, "event7");
                            }

                            // Pull the tile from the clipboard and put it into the new workspace.                                                                
                            if (SimpleTapStatus.ActiveWorkspaceIsValid)
                            {
                                // The tile must come off the clipboard before it is plugged into
                                // the active workspace, which by now is the zoomed-into target.
                                this.WorkspaceClipboard.UnplugTile(m_MovingTiles[i], true, true);
                                if (SimpleTapStatus.ActiveWorkspace.PluginTile(m_MovingTiles[i], 
                                                                               m_PointsTilesMovingTo[i]))
                                {
                                    WorkspaceClipboard.Visibility = Visibility.Collapsed;
                                    m_MovingTiles[i].TextLabelVisibility = Visibility.Visible;
                                    m_MovingTiles[i].imgMovingArrows.Visibility = Visibility.Collapsed;
                                    m_MovingTiles[i].imgReleasedArrows.Visibility = Visibility.Collapsed;

                                    m_MovingTiles[i].LaunchEllipsesVisibility = Visibility.Visible;
                                    m_MovingTiles[i].StatusRectangleVisibility = Visibility.Visible;
                                    this.UpdateLayout();
                                    // Clearing the active tile ends the drag, so
                                    // DesktopCanvas_MouseMove can treat later drags as workspace
                                    // drags again.
                                    Workspace.ActiveTile = null;
                                }
                                else
                                {
                                    TilesLogInfo.writeError("Error occurred while dropping tile on workspace after release",
                                        TilesLogInfo.methodName());
                                }
                            }
                        }
                        else
                        {
                            TilesLogInfo.writeError("tile at index is null:" + i.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                TilesLogInfo.methodName());
                        }
                    }
                }
            }
            else
            {
                TilesLogInfo.writeError("m_MovingTile is null",
                    TilesLogInfo.methodName());
            }            
        }

        private int TileDroppedOnWorkspace(MouseButtonEventArgs e)
        {
            // This stays 0 and is advanced once per workspace before the match. When a workspace
            // is found, it equals that workspace's index in the ribbon collection.
            int iTargetWorkspace = 0;
            bool bFoundWorkspace = false;

            if (e != null)
            {
                if (WorkspacesIsValid)
                {
                    if (Workspaces[0] != null)
                    {
                        // Get the workspace that the mouse event is happening within.
                        if ((null != e.Source) && SimpleTapStatus.SimpleTapDesktopIsValid)
                        {
                            UIElement sourceElement = e.Source as UIElement;
                            if (sourceElement != null)
                            {
                                // Look for the workspace with the mouse in it.
                                foreach (Workspace currentWorkspace in
                                            SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.Workspaces)
                                {
                                    if (sourceElement.IsDescendantOf(currentWorkspace) ||
                                        currentWorkspace == sourceElement)
                                    {
                                        bFoundWorkspace = true;
                                        break;
                                    }
                                    ++iTargetWorkspace;
                                }
                            }
                        }

                        // If a target workspace is not found, look for the first workspace to the right of the mouse.
                        if (!bFoundWorkspace)
                        {
                            // -1 is the "no target" result. The caller shows the released arrows
                            // on the active tile instead of dropping.
                            iTargetWorkspace = -1;

                            // No valid source found. Check the y value of the mouse for validity.
                            Point pointMouse = e.GetPosition(Workspaces[0]);
                            // The fallback applies only when the pointer's Y lies inside the
                            // desktop height, measured relative to workspace 0.
                            if (0 <= pointMouse.Y && SimpleTapStatus.CalcDesktopHeight() > pointMouse.Y)
                            {
                                // Find the last workspace whose right edge boundary is to the
                                // right of the release point.
                                for (int i = Workspaces.Count - 1; i >= 0; --i)
                                {
                                    if (null != Workspaces[i])
                                    {
                                        Point pointMouseToWorkspace = e.GetPosition(Workspaces[i]);
                                        if (0 <= pointMouseToWorkspace.X)
                                        {
                                            // We found one.
                                            iTargetWorkspace = i;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        TilesLogInfo.writeError("workspace is null, index = " + i,
                                            TilesLogInfo.methodName());
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        TilesLogInfo.writeError("workspace[0] is null",
                                                      TilesLogInfo.methodName());
                    }
                }
            }
            else
            {
                TilesLogInfo.writeError("e is null",
                    TilesLogInfo.methodName());
            }
            return iTargetWorkspace;
        }

        /// <summary>
        /// This function will zoom the workspaces out.
        /// </summary>
        /// <param name="selectedTile">The selected tile that was selected during the
        /// phase when the user was holding the mouse down.</param>
        /// <returns>False on an error.</returns>
        public bool ZoomWorkspacesOut(Tile selectedTile)
        {            
            bool bSuccessful = false;

            // Grouped tiles show the same refusal as in PrepareToMoveTile but report true, so
            // callers do not log an error.
            if ((null != selectedTile) && selectedTile.isMemberOfAnyGroup())
            {
                // Dragging grouped tiles not supported until we handle
                // the re building of the joined bit and the rebuilding of the workspaces after the upgrade.
                MessageBox.Show(StringTable.DraggingGroupNotSupported, 
                                StringTable.evritraSimpletap, 
                                MessageBoxButton.OK, 
                                MessageBoxImage.Asterisk);

                bSuccessful = true;
            }
            else if (!DependencyPropertyHelper.GetValueSource(this.WorkspaceRibbon.WorkspacesContainer,
                                                        FrameworkElement.MarginProperty).IsAnimated)
            {
                if (SimpleTapStatus.ActiveWorkspaceIsValid && 
                    this.WorkspaceRibbon.ZoomOutWorkspaces())
                {
                    // Only fade in the add new workspace button if we don't already have the
                    // max workspaces.
                    if (this.WorkspaceRibbon.Workspaces.Count < this.WorkspaceRibbon.MaxWorkspacesAllowed)
                    {
                        FadeInCreateNewWorkspaceControl();
                    }

                    SetDesktopArrowsForZoomedOutView(this.WorkspaceRibbon.CenteredWorkspace);

                    // Disable focusability.
                    if (SimpleTapStatus.SimpleTapDesktopIsValid)
                    {
                        SimpleTapStatus.SimpleTapDesktop.SetFocusabilityOfAllTiles(false);
                    }

                    if (selectedTile != null)
                    {
                        // The source is remembered so DropTileOnWorkspace can tell a drop back
                        // onto it from a drop on another workspace.
                        this.m_SourceWorkspace = SimpleTapStatus.ActiveWorkspace;
                        if (BuildMovingTilesList(selectedTile))
                        {
                            if (m_MovingTiles != null)
                            {
                                // Alter the Tiles to the Clipboard's Visual properties.
                                m_PointsTilesMovedFrom.Clear();
                                m_PointsTilesMovingTo.Clear();

                                foreach (Tile tileToMove in m_MovingTiles)
                                {
                                    if (tileToMove != null)
                                    {
                                        tileToMove.imgReleasedArrows.Visibility = Visibility.Visible;
                                        tileToMove.LaunchEllipsesVisibility = Visibility.Hidden;
                                        tileToMove.StatusRectangleVisibility = Visibility.Hidden;
                                        m_PointsTilesMovedFrom.Add(new Point(tileToMove.CurrentPoint.X,
                                                                           tileToMove.CurrentPoint.Y));
                                    }
                                    else
                                    {
                                        TilesLogInfo.writeError("tileToMove is null",
                                                                      TilesLogInfo.methodName());
                                    }
                                }
                            }

                            bSuccessful = MoveTilesToClipboard(selectedTile, true, true);
                            // Cleared here as well as inside MoveTilesToClipboard, which skips
                            // clearing when its checks fail.
                            Workspace.ActiveTile = null;
                        }
                    }
                    else
                    {
                        // Zooming out with no tile selected is a plain zoom and counts as success.
                        bSuccessful = true; // Value is null so don't animate.
                    }
                }
            }
            else
            {
                bSuccessful = true; // Animation is currently happening.
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function will zoom into the currently active workspace.
        /// </summary>
        /// <returns>False on an error.</returns>
        public bool ZoomWorkspacesIn()
        {
            bool bSuccessful = false;
            if (null != SimpleTapStatus.ActiveWorkspace)
            {
                bSuccessful = ZoomWorkspacesIn(SimpleTapStatus.ActiveWorkspace);
            }
            else
            {
                TilesLogInfo.writeError("SimpleTapStatus.ActiveWorkspace is null",
                    TilesLogInfo.methodName());
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function will zoom into the desired workspace.
        /// </summary>
        /// <param name="targetWorkspace">The desired workspace to zoom into.</param>
        /// <returns>False on an error.</returns>
        public bool ZoomWorkspacesIn(Workspace targetWorkspace)
        {
            bool bSuccessful = false;

            // Check if a margin animation is currently happening. If so then exit.
            if (!DependencyPropertyHelper.GetValueSource(this.WorkspaceRibbon.WorkspacesContainer,
                                                        FrameworkElement.MarginProperty).IsAnimated)
            {
                if (null != targetWorkspace)
                {
                    // Fade out the CreateNewWorkspace button if there is no active flyout.
                    if (SimpleTapStatus.ActiveWorkspaceIsValid && 
                        (!SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen))
                    {
                        // The add-workspace control is kept while a flyout is open, since
                        // CloseFlyouts may still need the zoomed-out view.
                        this.FadeOutCreateNewWorkspaceControl();
                    }
                    
                    // Any workspace drag is ended before zooming, so the next mouse-up will not be
                    // read as a flick.
                    m_bDraggingWorkspace = false;
                    if (WorkspaceRibbon.ZoomIntoWorkspace(targetWorkspace))
                    {
                        // The toolbar and arrows are updated only when the ribbon reports fully
                        // zoomed in. A partial result still counts as success.
                        if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                        {
                            // Set the toolbar zoom controls.
                            if (SimpleTapStatus.ToolbarIsValid)
                            {
                                SimpleTapStatus.Toolbar.setZoomControlState(ZoomDirection.ZoomIn);
                            }

                            bSuccessful = SetDesktopArrowsForZoomedInView();
                        }
                        else
                        {
                            bSuccessful = true;
                        }
                    }

                    // Enable focusability.
                    if (SimpleTapStatus.SimpleTapDesktopIsValid)
                    {
                        SimpleTapStatus.SimpleTapDesktop.SetFocusabilityOfAllTiles(true);
                    }
                }
                else
                {
                    TilesLogInfo.writeError("targetWorkspace is null",
                        TilesLogInfo.methodName());
                }
            }
            else
            {
                // As in zooming out, a running margin animation makes this a no-op that reports
                // success.
                bSuccessful = true;
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function sets the visibility of the flick arrows.
        /// </summary>
        /// <param name="leftArrowVisible"></param>
        /// <param name="rightArrowVisible"></param>
        public void SetArrowVisibility(Visibility leftArrowVisible, Visibility rightArrowVisible)
        {
            this.btnLeftArrow.Visibility = leftArrowVisible;
            this.btnRightArrow.Visibility = rightArrowVisible;
        }

        /// <summary>
        /// This function sets the visibility of the flick arrows based on
        /// the number of workspaces and the current zoom level.
        /// </summary>
        /// <returns></returns>
        public bool SetArrowVisibility()
        {
            bool bSuccessful = false;
            if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
            {
                bSuccessful = SetDesktopArrowsForZoomedInView();
            }
            else
            {
                bSuccessful =
                    this.SetDesktopArrowsForZoomedOutView(WorkspaceRibbon.CenteredWorkspace);
            }
            return bSuccessful;
        }
        #endregion

        #region Private functions.
        
        /// <summary>
        /// Performs actions to initialize the clipboard and the create workspaces controls.
        /// </summary>
        private void CreateDesktopUserControls()
        {
            // The clipboard is sized to the full desktop only when both controls initialize.
            if (WorkspaceClipboard.Init()
                && CreateNewWorkspace.Init())
            {
                WorkspaceClipboard.Width = SimpleTapStatus.CalcDesktopWidth();
                WorkspaceClipboard.Height = SimpleTapStatus.CalcDesktopHeight();
                PositionAddNewWorkspaceControl();
            }
            else
            {
                TilesLogInfo.writeError("Error occurred while initializing Clipboard or CreateNewWorkspace control",
                                              TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// This function initializes the desktop control.
        /// </summary>
        /// <returns>False on an error.</returns>
        public bool Init()
        {
            bool bSuccessful = false;
            // The static desktop reference is set first, because ribbon init and the arrow helpers
            // go through SimpleTapStatus.SimpleTapDesktop.
            SimpleTapStatus.SimpleTapDesktop = this;
            // Both arrows stay hidden until a zoom or flick sets them from the workspace layout.
            this.SetArrowVisibility(Visibility.Hidden, Visibility.Hidden);

            if (WorkspaceRibbon.Init())
            {
                // Clipboard and add-workspace setup is deferred to the dispatcher, so it runs
                // after the current layout pass, when desktop sizes can be calculated.
                Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CreateDesktopUserControls();
                        }));
                
                // This subscribes only after the ribbon initialized. A failed init leaves the
                // control without the zoom-completed handler.
                WorkspaceRibbon.ZoomAnimationCompleted +=
                    new EventHandler(this.ZoomAnimationCompleted);
                bSuccessful = true;
            }
            else
            {
                TilesLogInfo.writeError("Error occurred while initializing workspace ribbon control",
                    TilesLogInfo.methodName());
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function flicks the workspaces so that the workspace selected
        /// is the one in the middle of the screen.
        /// </summary>
        /// <returns>False on an error.</returns>
        public bool FlickWorkspacesLeft()
        {
            return FlickWorkspacesLeft(true);
        }

        /// <summary>
        /// This function flicks the workspaces so that the workspace selected
        /// is the one in the middle of the screen.
        /// </summary>
        /// <returns>False on an error.</returns>
        public bool FlickWorkspacesLeft(bool bIncrementWorkspaces)
        {
            bool bSuccessful = false;
            
            // CloseFlyouts returning true means a flyout was open and has been closed. That press
            // only closes the flyout and does not move the workspaces.
            if (SimpleTapStatus.ActiveWorkspaceIsValid &&
                (!SimpleTapStatus.ActiveWorkspace.CloseFlyouts()))
            {
                bool bRetVal = false;
                bRetVal = this.WorkspaceRibbon.FlickWorkspacesLeft(bIncrementWorkspaces);
                if (bRetVal)
                {
                    // Set the arrow visibility.  If mouse is still down, don't set arrows.
                    if (Mouse.LeftButton != MouseButtonState.Pressed)
                    {
                        if (this.SetArrowVisibility())
                        {
                            bSuccessful = true;
                        }
                        else
                        {
                            TilesLogInfo.writeError("Error occurred while setting flick arrows",
                                TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        bSuccessful = true;
                    }
                }
                else
                {
                    TilesLogInfo.writeError("Error ocurred flicking workspaces to the left",
                                                  TilesLogInfo.methodName());
                }
            }              
            return bSuccessful;
        }        
        
        /// <summary>
        /// This function flicks the workspaces so that the workspace selected
        /// is the one in the middle of the screen.
        /// </summary>
        /// <returns>False on an error.</returns>
        public bool FlickWorkspacesRight()
        {
            return FlickWorkspacesRight(true);
        }

        /// <summary>
        /// This function flicks the workspaces so that the workspace selected
        /// is the one in the middle of the screen.
        /// </summary>
        /// <returns>False on an error.</returns>
        public bool FlickWorkspacesRight(bool bDecrementWorkspaces)
        {
            bool bSuccessful = false;
            if (SimpleTapStatus.ActiveWorkspaceIsValid &&
                (!SimpleTapStatus.ActiveWorkspace.CloseFlyouts()))
            {
                bool bRetVal = false;
                bRetVal = this.WorkspaceRibbon.FlickWorkspacesRight(bDecrementWorkspaces);
                if (bRetVal)
                {
                    // Set the arrow visibility.  If mouse is still down, don't set arrows.                    
                    if (Mouse.LeftButton != MouseButtonState.Pressed)
                    {
                        if (this.SetArrowVisibility())
                        {
                            bSuccessful = true;
                        }
                        else
                        {
                            TilesLogInfo.writeError("Error occurred while setting flick arrows",
                                TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        bSuccessful = true;
                    }
                }
                else
                {
                    TilesLogInfo.writeError("Error ocurred flicking workspaces to the right",
                                                  TilesLogInfo.methodName());
                }
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function will pull the indext of the workspace from the
        /// workspaces collection.
        /// </summary>
        /// <returns>An index.</returns>
        public int GetWorkspaceIndex(Workspace requestedWorkspace)
        {
            int iReturnValue = -1;

            if (null != requestedWorkspace)
            {
                if(null != this.Workspaces)
                {
                    // Returns -1 for null input, a null collection, or a workspace not in the
                    // collection.
                    iReturnValue = this.Workspaces.IndexOf(requestedWorkspace);
                }            
            }
            return iReturnValue;
        }

        /// <summary>
        /// Sets the focusability of all visible tiles. This enables/disables mouse input
        /// on the tiles.
        /// </summary>
        /// <param name="areFocusable">True to enable focusability</param>
        public void SetFocusabilityOfAllTiles(bool areFocusable)
        {
            if (WorkspacesIsValid && 
                SimpleTapStatus.SimpleTapDesktopIsValid && 
                Workspaces[0] != null)
            {
                // Assumes no workspace in the collection is null, since only index 0 is checked.
                foreach (Workspace tempWorkspace in SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.Workspaces)
                {
                    tempWorkspace.SetFocusabilityOfTiles(areFocusable);
                }
            }
        }

        /// <summary>
        /// Checks all the workspaces to make sure there are not any tiles off screen.
        /// </summary>
        public void EnsureTilesHaveValidPosition()
        {
            if (SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.WorkspacesIsValid)
            {
                foreach (Workspace tempWorkspace in SimpleTapStatus.SimpleTapDesktop.Workspaces)
                {
                    // True is passed on to the off-screen check for every workspace.
                    tempWorkspace.checkIfTilesAreOffScreen(true);
                }
            }
        }
        #endregion

        #region Event handlers.

        /// <summary>
        /// This function fades in the CreateNewWorkspace button.
        /// </summary>
        private void FadeInCreateNewWorkspaceControl()
        {
            // Only display the new workspace stuff if policy says it is valid.
            if (SimpleTapPolicy.SimpleTapPolicySettings.AllowNewWorkspaces)
            {
                this.CreateNewWorkspace.Visibility = System.Windows.Visibility.Visible;
                DoubleAnimation fadeIn = new DoubleAnimation(1,
                    new Duration(TimeSpan.FromMilliseconds(FADEANIMATIONTIME)));
                this.CreateNewWorkspace.BeginAnimation(UIElement.OpacityProperty, fadeIn);
            }
        }

        /// <summary>
        /// This function fades out the CreateNewWorkspace button.
        /// </summary>
        private void FadeOutCreateNewWorkspaceControl()
        {
            // Only display the new workspace stuff if policy says it is valid.
            if (SimpleTapPolicy.SimpleTapPolicySettings.AllowNewWorkspaces)
            {
                DoubleAnimation fadeOut = new DoubleAnimation(0,
                    new Duration(TimeSpan.FromMilliseconds(FADEANIMATIONTIME)));
                fadeOut.Completed += new EventHandler(FadeNewWorkspaceControlCompleted);
                this.CreateNewWorkspace.BeginAnimation(UIElement.OpacityProperty,
                                                fadeOut);
            }
        }

        private void FadeNewWorkspaceControlCompleted(object sender, EventArgs e)
        {
            // Hidden rather than Collapsed, so the control keeps its layout space for the next
            // fade-in.
            this.CreateNewWorkspace.Visibility = System.Windows.Visibility.Hidden;
        }

        private void ZoomAnimationCompleted(object sender, EventArgs e)
        {
            // If we are fully zoomed in then disable the CreateNewWorkspace control.
            if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
            {
                // Once fully zoomed in, the add-workspace control is collapsed even if a fade-out
                // is still running.
                CreateNewWorkspace.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This function will reposition the create new workspace control on the
        /// correct screen.
        /// </summary>
        private void PositionAddNewWorkspaceControl()
        {
            Thickness thickLeft = this.CreateNewWorkspace.Margin;
            double dSimpleTapScreenWidth = SimpleTapStatus.CalcDesktopWidth();
            double dSimpleTapScreenHeight = SimpleTapStatus.CalcDesktopHeight();
            if (SimpleTapStatus.Orientation == ScreenOrientation.Landscape)
            {
                // Landscape puts the add-workspace control at 85% of the width and any other
                // orientation at 65%, both at 75% of the height. For example, 1280x800 landscape
                // gives a margin of (1088, 600).
                thickLeft.Left = dSimpleTapScreenWidth * PercentFromLeftForNewWorkspaceControl;
            }
            else
            {
                thickLeft.Left = dSimpleTapScreenWidth * PercentFromLeftForNewWorkspaceControlTablet;
            }
            thickLeft.Top = dSimpleTapScreenHeight * PercentFromTopForNewWorkspaceControl;
            this.CreateNewWorkspace.Margin = thickLeft;
        }

        private bool SetDesktopArrowsForZoomedInView()
        {
            bool bSuccessful = false;
            if (this.WorkspaceRibbon.Workspaces != null)
            {
                if (WorkspaceRibbon.Workspaces.Count > 0)
                {
                    // Set the 1st workspace's left arrow UI display to disabled.
                    if (SimpleTapStatus.ActiveWorkspace == this.WorkspaceRibbon.Workspaces[0])
                    {
                        this.btnLeftArrow.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.btnLeftArrow.Visibility = Visibility.Visible;
                    }

                    // Set the last workspace's right arrow UI display to disabled.
                    if (SimpleTapStatus.ActiveWorkspace == 
                            this.WorkspaceRibbon.Workspaces[this.WorkspaceRibbon.Workspaces.Count - 1])
                    {
                        this.btnRightArrow.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.btnRightArrow.Visibility = Visibility.Visible;
                    }
                    bSuccessful = true;
                }
                else
                {
                    TilesLogInfo.writeError("No workspaces are defined",
                                                  TilesLogInfo.methodName());
                }
            }
            else
            {
                TilesLogInfo.writeError("WorkspaceRibbon.Workspaces is null",
                                              TilesLogInfo.methodName());
            }
            return bSuccessful;
        }

        /// <summary>
        /// This function will correctly set the arrows to true or false based
        /// on the workspace index passed into the function as a parameter.
        /// </summary>
        /// <param name="centeredWorkspace">The workspace zised in the middle of the screen.</param>
        private bool SetDesktopArrowsForZoomedOutView(int centeredWorkspace)
        {
            bool bSuccess = false;
            if (this.WorkspaceRibbon.Workspaces != null)
            {
                if (SimpleTapStatus.SimpleTapDesktopIsValid)
                {
                    Visibility leftArrowVislity = Visibility.Collapsed;
                    Visibility rightArrowVislity = Visibility.Collapsed;

                    // When zoomed out, three workspaces fit on screen, so both arrows stay
                    // collapsed unless there are at least four.
                    if (WorkspaceRibbon.Workspaces.Count > 3)
                    {
                        // Centered index 0 or 1 means nothing lies further left, so only the right
                        // arrow is shown. An index within the last two (for example, 4 or 5 of 6)
                        // shows only the left arrow. Anything in between shows both.
                        if (centeredWorkspace == 0 || centeredWorkspace == 1)
                        {
                            rightArrowVislity = Visibility.Visible;
                        }
                        else if (centeredWorkspace >= (WorkspaceRibbon.Workspaces.Count - 2))
                        {
                            leftArrowVislity = Visibility.Visible;
                        }
                        else
                        {
                            rightArrowVislity = Visibility.Visible;
                            leftArrowVislity = Visibility.Visible;
                        }
                    }
                    // These assignments go through the static desktop reference rather than this.
                    // That is why SimpleTapDesktopIsValid must hold first, or no arrow is changed
                    // at all.
                    SimpleTapStatus.SimpleTapDesktop.btnLeftArrow.Visibility = leftArrowVislity;
                    SimpleTapStatus.SimpleTapDesktop.btnRightArrow.Visibility = rightArrowVislity;
                    bSuccess = true;
                }
            }
            else
            {
                TilesLogInfo.writeError("WorkspaceRibbon.Workspaces is null",
                                              TilesLogInfo.methodName());
            }
            return bSuccess;
        }

        /// <summary>
        /// This function attempts to fume left or right.
        /// </summary>
        /// <returns></returns>
        private bool MoveWorkspaceBasedOnPosition()
        {
            double dScreenMiddle = SimpleTapStatus.CalcDesktopWidth() / 2;
            bool bDidSomething = false;
            bool bFlicked = false;
            bool bFlickedRight = false;
            bool bFlickLeft = false;

            // The flick sample count also serves as a pixel threshold. Horizontal movement of 10
            // or fewer pixels does nothing and returns false.
            if (Math.Abs(FlickGesture.MouseMovedX) > (double)MouseMovesToSaveForFlicking)
            {
                // Determine whether we need to go left or right.
                if (FlickGesture.MouseMovedX < 0)
                {
                    // Negative movement is left.
                    if (FlickGesture.MouseMovedX < -dScreenMiddle)
                    {
                        // Went past the screen middle so go left one too.
                        bFlickLeft = true;
                        bFlicked = true;
                    }
                    else
                    {
                        // Only past is so we should go right.
                        bFlickedRight = true;
                    }
                }
                else
                {
                    // The mirror case: dragging right past half the width moves right with the
                    // extra step, and a shorter rightward drag takes the left branch without it.
                    if (FlickGesture.MouseMovedX > dScreenMiddle)
                    {
                        // Went past the middle so decrement extra workspace.
                        bFlickedRight = true;
                        bFlicked = true;
                    }
                    else
                    {
                        // didn't pass, so no extra workspaces.
                        bFlickLeft = true;
                    }
                }

                // Now FLICK!
                if (bFlickedRight)
                {
                    this.FlickWorkspacesRight(bFlicked);
                }
                else if (bFlickLeft)
                {
                    this.FlickWorkspacesLeft(bFlicked);
                }
                // This returns true whenever the threshold was passed, even if the flick call
                // below reported failure, because its result is not checked.
                bDidSomething = true;
            }
            return bDidSomething;
        }

        /// <summary>
        /// The left arrow moves the ribbon right, bringing the previous workspace into view. The
        /// right arrow does the opposite.
        /// </summary>
        private void btnLeftArrow_Click(object sender, RoutedEventArgs e)
        {
            if (!this.FlickWorkspacesRight())
            {
                TilesLogInfo.writeError("Error occurred while flicking workspaces right",
                    TilesLogInfo.methodName());
            }
        }

        private void btnRightArrow_Click(object sender, RoutedEventArgs e)
        {
            if (!this.FlickWorkspacesLeft())
            {
                TilesLogInfo.writeError("Error occurred while flicking workspaces left",
                    TilesLogInfo.methodName());
            }
        }

        private void MouseEnter_Arrow(object sender, MouseEventArgs e)
        {
            Image objImage = sender as Image;
            if (objImage != null)
            {
                System.Windows.Media.Animation.DoubleAnimation fadeIn =
                    new System.Windows.Media.Animation.DoubleAnimation(1,
                    new Duration(TimeSpan.FromMilliseconds(FADEANIMATIONTIME)));
                objImage.BeginAnimation(UIElement.OpacityProperty, fadeIn);
            }
        }

        private void MouseLeave_Arrow(object sender, MouseEventArgs e)
        {
            Image objImage = sender as Image;
            if (objImage != null)
            {
                System.Windows.Media.Animation.DoubleAnimation fadeOut =
                    new System.Windows.Media.Animation.DoubleAnimation(.25,
                        new Duration(TimeSpan.FromMilliseconds(FADEANIMATIONTIME)));
                // The arrows dim to 25% opacity rather than disappearing, so they stay visible as
                // a hint.
                objImage.BeginAnimation(UIElement.OpacityProperty, fadeOut);
            }
        }

        private void DesktopCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A flick starts only when no flyout is open. The active workspace still gets the
            // mouse-down below either way.
            if (SimpleTapStatus.ActiveWorkspaceIsValid &&
                (!SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen))
            {
                // Only get into flicking if mouse down on the workspace and not on the tiles.
                if (FlickGesture != null)
                {
                    if (e != null)
                    {
                        // Clear array of mouse positions and save current.
                        FlickGesture.Clear();
                        // The ribbon drag starts and the flag is set before the first point is
                        // recorded, so MouseMove begins tracking from this press.
                        WorkspaceRibbon.BeginWorkspaceDragging();
                        m_bDraggingWorkspace = true;
                        if (!FlickGesture.AddMousePoint(e.GetPosition(this), DateTime.Now.Ticks))
                        {
                            TilesLogInfo.writeError("Error in AddMousePoint()",
                                TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        TilesLogInfo.writeError("e is null",
                           TilesLogInfo.methodName());
                    }
                }
                else
                {
                    TilesLogInfo.writeError("FlickGesture is null",
                        TilesLogInfo.methodName());
                }
            }

            if (SimpleTapStatus.ActiveWorkspaceIsValid)
            {
                SimpleTapStatus.ActiveWorkspace.WindowMouseDown(sender, e);
            }            
        }

        private void DesktopCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_bDraggingWorkspace)
            {
                // Release Mouse.
                this.WorkspaceRibbon.ReleaseMouseCapture();
                this.SetArrowVisibility();

                long lCurrentTick = DateTime.Now.Ticks;
                long lDifference = lCurrentTick - FlickGesture.LastMoveTime;
                // DateTime ticks are 100 ns each, so 500000 ticks is 50 ms since the last recorded
                // mouse move. A longer pause is treated as a deliberate drag or a tap; a shorter
                // one is treated as a fast flick and handled by the switch below.
                if ((lDifference > 500000))
                {
                    // If we didn't move much, then zoom in.
                    if (Math.Abs(FlickGesture.MouseMovedX) < MouseMovesToSaveForFlicking)
                    {
                        if (SimpleTapStatus.ToolbarIsValid && SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedOut)
                        {
                            if (SimpleTapStatus.IsTileOnClipboard)
                            {
                                // Release the tile.
                                if (SimpleTapStatus.SimpleTapDesktopIsValid &&
                                    SimpleTapStatus.ActiveWorkspaceIsValid &&
                                    SimpleTapStatus.SimpleTapDesktop.WorkspaceClipboard.m_TileArray != null)
                                {
                                    // At this point we know we are dragging a tile. Get the tile that is dragging which
                                    // lives in the array of 1 in the workspace clipboard. 
                                    this.DropTileOnWorkspace((Tile)SimpleTapStatus.SimpleTapDesktop.WorkspaceClipboard.m_TileArray[0],
                                        SimpleTapStatus.ActiveWorkspace);
                                }
                            }
                            else
                            {
                                SimpleTapStatus.Toolbar.ZoomWorkspaces(null);
                            }
                        }
                    }
                    else
                    {
                        // This was a slow, long drag, so the distance moved decides how far the
                        // ribbon moves, not the swipe direction.
                        MoveWorkspaceBasedOnPosition();
                    }
                }
                else
                {
                    // If flick wasn't done in a big amount of time, then don't zoom us over so far.
                    switch (FlickGesture.Direction)
                    {
                        case SwipeDirection.Left:
                            this.FlickWorkspacesLeft();
                            break;
                        case SwipeDirection.UndeterminedLeft:
                            this.FlickWorkspacesRight(false);
                            break;
                        case SwipeDirection.UndeterminedRight:
                            this.FlickWorkspacesLeft(false);
                            break;
                        case SwipeDirection.Right:
                            this.FlickWorkspacesRight();
                            break;
                    }
                }
                // This is cleared for every path through the dragging branch, so the next mouse-up
                // without a preceding mouse-down goes to the zoom-in branch.
                m_bDraggingWorkspace = false;
            }
            else
            {
                // If the mouse is up and we are zoomed out then let's turn toward full zoom in.
                if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedOut)
                {
                    // A mouse-up with no workspace drag in progress while zoomed out always zooms
                    // back into the active workspace.
                    this.ZoomWorkspacesIn();
                }
            }

            // Handle mouse up if user is not dragging.
            if ((null == ToolbarGuide.GetInstance()) && SimpleTapStatus.ActiveWorkspaceIsValid)
            {
                SimpleTapStatus.ActiveWorkspace.WindowMouseUp(sender, e);
            }
        }

        private void DesktopCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Workspace dragging needs a press started on the canvas, no flyout, no tile being
            // dragged and the left button still down.
            if (m_bDraggingWorkspace && SimpleTapStatus.ActiveWorkspaceIsValid &&
                (!SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen) && 
                (null == Workspace.ActiveTile) && 
                (Mouse.LeftButton == MouseButtonState.Pressed) &&
                (null != FlickGesture))
            {
                double xpos = e.GetPosition(this).X;

                // MouseMove is getting spammed with events. Ensure the mouse is 
                // inside the Desktop's canvas and that it has actually moved.
                if ((0 <= xpos) && ((this.ActualWidth > xpos))
                    && (xpos != FlickGesture.LastMouseMovedX))
                {
                    if (FlickGesture.AddMousePoint(e.GetPosition(this), DateTime.Now.Ticks))
                    {
                        WorkspaceRibbon.DragWorkspace();
                        // The arrows are hidden while dragging. The mouse-up handler restores
                        // them.
                        SetArrowVisibility(Visibility.Collapsed, Visibility.Collapsed);
                    }
                    else
                    {
                        TilesLogInfo.writeError("Error in AddMousePoint()",
                            TilesLogInfo.methodName());
                    }
                }
            }
        }

        private void SimpleTapDesktop_Loaded(object sender, RoutedEventArgs e)
        {
        }
        
        private void btnLeftArrow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnRightArrow_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion        
    }
}
