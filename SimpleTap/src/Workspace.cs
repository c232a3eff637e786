namespace Evritra.SimpleTap
{
    #region ~Imports

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using System.Runtime.CompilerServices;
    using Evritra.SimpleTap.Controls;
    using Evritra.SimpleTapResources;
    using Evritra.SimpleTap.Controls.Interfaces;
    using Evritra.SimpleTap.CloudSyncTile;
    using Evritra.SimpleTap.UserControls;
    using Evritra.TELREVEX.Core.Logging;

    #endregion ~Imports

    #region ~Workspace
    /// <summary>
    /// This class is used to manage tiles.
    /// This class stores all the tiles in an array.
    /// It adds default tiles to the tilearray.
    /// It places the tile on the screen..
    /// It passes events like MouseDown, Mouseup & windowclose to the tiles and handles it..
    /// </summary>
    public sealed partial class Workspace : UserControl, IDisposable

    {
        #region ~Constants

        /// <summary>
        /// Max number of pixels that the mouse is allowed to move before the the fade out of the SimpleTap desktop.
        /// </summary>
        public const int iMaxPixelMouseMoveToClose = 10;

        /// <summary>
        /// When the tile gets added, the workspace starts a timer to check the tile 
        /// for a needed update. This is the number of ms to wait before its check.
        /// </summary>
        public const int m_iTimeToDrawFunkyBackground = 500;

        /// <summary>
        /// wait this amount of time before giving up on aligning.
        /// </summary>
        private const int _TimeToWaitForAlignmentToFinish = 5000;

        /// <summary>
        /// the time to sleep in a thread to give us a 33 fps
        /// </summary>
        public const long m_l33FPSSleepTime = 33;

        /// <summary>
        /// thickness of the 'new tile' border when moving a tile over a tile.
        /// </summary>
        public const double VisibleBorderThickness = 1;

        private const int iMaximumTileCreateTimeInMs = 50;

        private const double MaxMouseMoveToZoomIn = 5;

        private const int iJoinLineDeduction = 10;

        private const int iHalfSpaceBetweenTiles = 20;

        private const int iTilesMovingWaitPeriod = 200;
        #endregion ~Constants

        #region ~Variables

        // this variable tells us if the last thing the user clicked on was the flyout.
        // We dont want two flyouts open
        // This means the flyout will be open if user clicks on the background and then presses F8
        private bool m_bIsFlyoutOpen = false;

        #region ~General flyouts

        private List<IWorkspacePopup> _openedWindows;
        public bool IsFlyoutOpen
        {
            get
            {
                // A flyout counts as open if the flag is set or any popup window is registered.
                // Setting the flag to false therefore does not report closed while popups remain
                // in _openedWindows.
                bool bFlyout = false;
                if (m_bIsFlyoutOpen == true)
                {
                    bFlyout = true;
                }
                if ((_openedWindows != null) && (_openedWindows.Count > 0))
                {
                    bFlyout = true;
                }
                return bFlyout;
            }
            set
            {
                m_bIsFlyoutOpen = value;
                // Opening a flyout hides both arrows; closing one restores their default
                // visibility. The arrows change only while the desktop is valid.
                if (SimpleTapStatus.SimpleTapDesktopIsValid)
                {
                    //We already have an open flyout and another flyout would remove the arrow layering
                    if (m_bIsFlyoutOpen)
                    {
                        SimpleTapStatus.SimpleTapDesktop.SetArrowVisibility(Visibility.Hidden, Visibility.Hidden);
                    }
                    //We just opened a flyout so the cover canvas is going to get rid of the arrows
                    else
                    {
                        SimpleTapStatus.SimpleTapDesktop.SetArrowVisibility();
                    }
                }
            }
        }
        public void OpenPopupWindow(IWorkspacePopup newWindow, System.Windows.Controls.Panel parent)
        {
            // A null window or parent is ignored, so nothing is registered that could not be
            // removed.
            if (newWindow == null)
            {
                return;
            }
            if (parent == null)
            {
                return;
            }
            // The list is created on first use, so ClosePopupWindows and IsFlyoutOpen must handle
            // a null list.
            if(_openedWindows == null)
            {
                _openedWindows = new List<IWorkspacePopup>();
            }
            _openedWindows.Add(newWindow);
            newWindow.AddToWorkspace(parent);
        }
        public bool ClosePopupWindows()
        {
            bool bWindowWasClosed = false;
            if(_openedWindows != null)
            {
                int iNumWindows = _openedWindows.Count;
                if(iNumWindows > 0)
                {
                    // The loop iterates over a copy because entries are removed from the list
                    // inside it. A window whose removal throws is logged and stays registered, so
                    // a later call will try it again.
                    foreach (IWorkspacePopup window in _openedWindows.ToList())
                    {
                        try
                        {
                            window.RemoveFromWorkspace();
                            _openedWindows.Remove(window);
                            bWindowWasClosed = true;
                        }
                        catch (Exception e)
                        {
                            CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);
                        }
                    }
                }
            }
            return bWindowWasClosed;
        }
        #endregion

        #region ~Third Party Tile

        private bool m_bThirdPartyTileOpen = false;
        public bool IsThirdPartyTileOpen
        {
            get
            {
                return m_bThirdPartyTileOpen;
            }
            set
            {
                // Setting this also sets IsFlyoutOpen, so a third-party tile updates the arrow
                // visibility like any other flyout.
                IsFlyoutOpen = value;
                m_bThirdPartyTileOpen = value;
            }
        }
        public bool CloseFlyouts(bool bCloseContextMenu)
        {
            bool bWasAFlyoutClosed = false;
            // The result is true if the flag alone was set, even when nothing was actually closed.
            // Callers use this to swallow the click.
            if (IsFlyoutOpen == true)
            {
                bWasAFlyoutClosed = true;
            }
            bWasAFlyoutClosed |= ClosePopupWindows();
            if (IsThirdPartyTileOpen == true)
            {
                bWasAFlyoutClosed |= CloseThirdPartyTile();
            }
            if (IsPluginTileActive() == true)
            {
                bWasAFlyoutClosed |= ClosePluginTile(false);
            }
            if (IsToolbarPopupActive() == true)
            {
                bWasAFlyoutClosed |= CloseToolbarPopup();
            }
            // Callers pass false so that a right-click release does not dismiss the context menu
            // it just opened.
            if (bCloseContextMenu)
            {
                    if (IsTileContextMenuActive() == true)
                    {
                        bWasAFlyoutClosed |= CloseTileContextMenu();
                    }
            }
            if (IsSliderActive() == true)
            {
                bWasAFlyoutClosed |= CloseActiveSlider();
            }
            if (IsCriticalToggleOpen() == true)
            {
                bWasAFlyoutClosed |= CloseCriticalToggle();
            }
            if (IsColorSelectorActive() == true)
            {
                bWasAFlyoutClosed |= CloseColorSelector();
            }
            if (IsToolbarGuideOpen() == true)
            {
                bWasAFlyoutClosed |= CloseToolbarGuide();
            }

            // The shared flag is cleared only when something closed. Each closer may also clear it
            // itself.
            if (bWasAFlyoutClosed == true)
            {
                IsFlyoutOpen = false;
            }

            return bWasAFlyoutClosed;
        }

        public bool CloseFlyouts()
        {
           return  CloseFlyouts(true);
        }

        public bool CloseThirdPartyTile()
        {
            bool bFlyoutClosed = false;
            try
            {
                if (IsThirdPartyTileOpen == true)
                {
                    if (m_tileThirdPartyOpen != null)
                    {
                        m_tileThirdPartyOpen.CloseDialog();
                    }
                    // The callback runs even when no dialog reference exists, so the open flag is
                    // still cleared.
                    ThirdPartyCloseCallback();
                    bFlyoutClosed = true;
                }
            }
            catch(Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            return bFlyoutClosed;
        }
        public void ThirdPartyCloseCallback()
        {
            try
            {
                if (IsThirdPartyTileOpen)
                {
                    IsThirdPartyTileOpen = false;
                    // Other tiles are restored to normal only when a third-party dialog is
                    // recorded.
                    if (m_tileThirdPartyOpen != null)
                    {
                        FadeNonActiveTilesToNormal();
                    }
                }
            }
            catch(Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }
        #endregion

        #region ~Plugtile

        //This is set when the user activates a plugin tile.
        //The purpose is to save which plugin tile is active to make it final over the next depressed activation key    

        private TilePlugin m_tilePluginActive = null;
        /// <summary>
        /// This just return true or false if there is an active plugtile
        /// It does not check IsPluginTileActive in SimpleTapStatus
        /// </summary>
        /// <returns></returns>
        private bool IsPluginTileActive()
        {
            bool bActive = false;

            try
            {
                if ((m_tilePluginActive != null) && (m_tilePluginActive.IsTileActive))
                {
                    bActive = true;
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            return bActive;
        }
        public bool ClosePluginTile(bool CloseMainWindow)
        {
            bool bPluginClosed = false;
            try
            {
                if (IsPluginTileActive())
                {
                    // This clears the flag on the active workspace, which may not be this
                    // instance.
                    if (SimpleTapStatus.ActiveWorkspaceIsValid)
                    {
                        SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen = false;
                    }

                    if (m_tilePluginActive != null)
                    {
                        // The tile is closed and the others are faded back before the reference is
                        // dropped, because FadeOtherTilesToNormal needs the tile.
                        m_tilePluginActive.closeActivePluggableTile(CloseMainWindow);                      
                        FadeOtherTilesToNormal(m_tilePluginActive);
                        m_tilePluginActive = null;
                    }
                    else
                    {
                        CLog.writeError("m_tilePluginActive is null", TilesLogInfo.methodName());
                    }
                    bPluginClosed = true;
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            return bPluginClosed;
        }
        #endregion

        #region ~Toolbar

        private bool IsToolbarPopupActive()
        {
            bool bActive = false;

            if (SimpleTapStatus.ToolbarIsValid == true)
            {
                if (SimpleTapStatus.Toolbar.IsToolbarPopupOpen == true)
                {
                    bActive = true;
                }
            }

            return bActive;
        }

        public bool CloseToolbarPopup()
        {
            bool bPopupClosed = false;
            if (IsToolbarPopupActive())
            {
                if (SimpleTapStatus.ToolbarIsValid == true)
                {
                    SimpleTapStatus.Toolbar.CloseToolbarPopup(false);
                    bPopupClosed = true;
                }
            }
            return bPopupClosed;
        }
        #endregion

        #region ~is this is?

        static private bool m_bMouseDown = false;


        /// <summary>
        /// This is called by tile when performing the various actions.
        /// To avoid any weird snapback we need to ensure that the mouse is down.
        /// </summary>
        static public bool IsMouseDown
        {
            get
            {
                return m_bMouseDown;
            }
            set
            {
                m_bMouseDown = value;
            }
        }

        #endregion ~is this is?

        private SideofScreen m_TileLocation;

        /// <summary>
        /// This is to protect the iteration over all the tiles when the align tiles code runs.
        /// if >0 then all the tiles are getting aligned and adding a tile should not happen.
        /// </summary>
        private int _TilesGettingAligned;

        private bool m_disposed;

#pragma warning disable 1591
        /// <summary>
        /// This is called when the tile is completed and the background is drawn.
        /// </summary>
        public System.EventHandler TileInitializedAndReadyToDraw;
#pragma warning restore 1591

        /// <summary>
        /// This is set when a tile is added in case we have to animate all the tiles to make the new tile layout work.
        /// </summary>
        private int _potentialTileCount;

        #region private vars

        /// <summary>
        /// Stores the reference to the last tile opened in screen.
        /// if no tiles are active, this will be set to null.
        /// </summary>
        private static Tile m_activeTileAsync = null;

        private System.EventHandler m_tileEventHandler;

        public System.Collections.ArrayList m_TileArray = null;
        private bool m_bDrag = false;
        private Point m_tileClickPosition;
        private Point m_windowClickPosition;



        // m_lNoClose is a flag that does not allow users to close the DTTL if they click on the desktop (i.e., to close DTTL) 
        // while other animations (such as tiles auto-moving) are active
        private long m_lNoClose = 0;


        #endregion private vars

        private TileThirdParty m_tileThirdPartyOpen = null;

        // this is the timer elapsing after which we would perform the lock and suspend operation 
        // to allow for enough time for the corresponding LaunchPad tiles to be restored
        private DispatcherTimer m_timerLaunchSuspendLock;

        private List<DoubleAnimation> m_daX;
        private List<DoubleAnimation> m_daY;

        private static Line m_Line;

        private bool m_bJoiningTiles = false;

        private ManualResetEvent m_EventCloseWirelessToggle;
        private static WaitHandle[] m_waitHandles = null;
        private Thread m_threadSaveTilePositions = null;

        /// <summary>
        /// The handlers behind m_TileAnimationCompletedEvent.
        /// </summary>
        private EventHandler ck;

        #region ~Layout

        internal Canvas ZoomedOutCoverCanvas;
        internal Border WorkspaceBorder;
        internal Canvas mycanvas;
        internal Grid gridSpacer;

        /// <summary>
        /// Builds the visual tree of the workspace.
        /// </summary>
        public void InitializeComponent()
        {
            Grid gridRoot = new Grid();

            ZoomedOutCoverCanvas = new Canvas();
            gridRoot.Children.Add(ZoomedOutCoverCanvas);

            mycanvas = new Canvas();
            WorkspaceBorder = new Border();
            WorkspaceBorder.Child = mycanvas;
            gridRoot.Children.Add(WorkspaceBorder);

            gridSpacer = new Grid();
            gridRoot.Children.Add(gridSpacer);

            Content = gridRoot;

            // The zoomed-out cover takes taps and keyboard focus only while zoomed out.
            ZoomedOutCoverCanvas.Visibility = Visibility.Collapsed;
            ZoomedOutCoverCanvas.Background = System.Windows.Media.Brushes.Black;
            ZoomedOutCoverCanvas.Focusable = true;
            ZoomedOutCoverCanvas.MouseLeftButtonDown += ZoomedOutCover_MouseLeftButtonDown;
            ZoomedOutCoverCanvas.MouseLeftButtonUp += ZoomedOutCover_MouseLeftButtonUp;
            ZoomedOutCoverCanvas.GotKeyboardFocus += ZoomedOutCoverCanvas_GotKeyboardFocus;
            ZoomedOutCoverCanvas.LostKeyboardFocus += ZoomedOutCoverCanvas_LostKeyboardFocus;
            ZoomedOutCoverCanvas.KeyUp += ZoomedOutCover_KeyUp;
            Loaded += UserControl_Loaded;
            LostMouseCapture += UserControl_LostMouseCapture;
        }

        #endregion ~Layout

        #endregion ~Workspace

        #region ~ContextMenu for individual Tiles

        /// <summary>
        /// display the context menu
        /// </summary>
        private void OpenTileContextMenu(Tile ActiveTile)
        {
            if ((ActiveTile != null) && SimpleTapStatus.ActiveWorkspaceIsValid)
            {
                IsFlyoutOpen = true;

                ActiveTile.FadeOtherTilesToBlack();

                // we're showing a menu now, so make a local variable named after it
                
                TileContextMenu = new TileActionsControl(ActiveTile, SimpleTapStatus.ActiveWorkspace.mycanvas);

                // The menu docks on the side of the tile away from the nearer screen edge, judged
                // by the tile's centre. For example, on a 1366-wide desktop a tile at X=400 with
                // width 200 has its centre at 500, which is below 683, so the menu opens to the
                // right of it.
                bool pisat = ActiveTile.CurrentPoint.X + (ActiveTile.ActualWidth / 2) < (SimpleTapStatus.CalcDesktopWidth() / 2);
                DockAlignment alignment = (pisat ? DockAlignment.LeftCenter : DockAlignment.RightCenter);
                Point pos = Positioning.PositionOutside(TileContextMenu, ActiveTile.gridTile, SimpleTapStatus.ActiveWorkspace.mycanvas, alignment);

               
                // The position is clamped to the canvas after docking, so tiles near an edge keep
                // the menu on screen.
                pos = Positioning.ForceInBounds(TileContextMenu, SimpleTapStatus.ActiveWorkspace.mycanvas, pos);

                Canvas.SetLeft(TileContextMenu, pos.X);
                Canvas.SetTop(TileContextMenu, pos.Y);

                TileContextMenu.AnimateOpen();
            }
            else
            {
                CLog.writeError("active tile is null", TilesLogInfo.methodName());
            }
        }


        public static bool IsTileContextMenuActive()
        {
            bool bActive = false;
            if (TileContextMenu != null)
            {
                bActive = true;
            }
            return bActive;
        }


        public bool CloseTileContextMenu()
        {
            bool bMenuClosed = false;

            if (IsTileContextMenuActive() == true)
            {
                if (TileContextMenu != null)
                {
                    if(SimpleTapStatus.ActiveWorkspaceIsValid)
                    {
                        SimpleTapStatus.ActiveWorkspace.FadeOtherTilesToNormal(TileContextMenu.AssociatedTile);                      
                    }

                    // Destroy's return value is stored back into TileContextMenu;
                    // IsTileContextMenuActive reports the menu as open while that value is
                    // non-null.
                    TileContextMenu = TileContextMenu.Destroy();
                    IsFlyoutOpen = false;
                    bMenuClosed = true;                    
                }
                else
                {
                    CLog.writeError("context menu is null", TilesLogInfo.methodName());
                }
            }
            return bMenuClosed;
        }
        #endregion ~ContextMenu for individual Tiles

        /// <summary>
        /// This function will create the colors puffy
        /// </summary>
        /// <param name="tileActionsControl">the context menu/toolbar of the specific tile</param>
        /// <returns>true, if we opened the puffy</returns>
        public bool OpenColorSelectorWindow(TileActionsControl tileActionsControl, Tile associatedTile)
        {
            bool bActive = false;

            if ((SimpleTapStatus.ActiveWorkspaceIsValid == true) && (tileActionsControl != null))
            {
                IColorSelectionActor pColorSelectionActor = new TileColorSelectActor(tileActionsControl.AssociatedTile as Tile);

                m_ColorSelectionControl = new ColorsSelectionControl(pColorSelectionActor, SimpleTapStatus.ActiveWorkspace.mycanvas);
                // associatedTile is dereferenced here without a null check; only
                // tileActionsControl is checked.
                m_ColorSelectionControl.ApplyBorder(associatedTile.TileInfo.BackgroundColor);

                Point pContextTile = tileActionsControl.AssociatedTile.TranslatePoint(new Point(0, 0), SimpleTapStatus.ActiveCanvas);
                Point pColorLand = tileActionsControl.TranslatePoint(new Point(0, 0), SimpleTapStatus.ActiveCanvas);
                // The colour selector opens on the same side of the tile as the context menu: to
                // the right if the menu lies right of the tile, otherwise to the left.
                bool bIsLandLeftOfTile = pColorLand.X > pContextTile.X;
                Dock sidetopass = (bIsLandLeftOfTile == true ? Dock.Right : Dock.Left);
                 Point thesize = m_ColorSelectionControl.GetBestPosition(sidetopass, tileActionsControl);

                Canvas.SetLeft(m_ColorSelectionControl, thesize.X);
                Canvas.SetTop(m_ColorSelectionControl, thesize.Y);
                m_ColorSelectionControl.AssociatedTile = associatedTile;
                m_ColorSelectionControl.AnimateOpen();
                IsFlyoutOpen = bActive = true;
            }
            else
            {
                CLog.writeError("Active WS is null or associatedTileControl is null", TilesLogInfo.methodName());
            }
            return bActive;
        }


        /// <summary>
        /// This function will close the colors puffy
        /// </summary>
        public void CloseColorSelectorWindow()
        {
            if (m_ColorSelectionControl != null)
            {
                m_ColorSelectionControl.Destroy();
            }
        }

        /// <summary>
        /// This function will tell us if the puffy is open or closed
        /// </summary>
        /// <returns>true, if it is open</returns>
        public static bool IsColorSelectorActive()
        {
            bool bActive = false;

            if (m_ColorSelectionControl != null)
            {
                bActive = true;
            }

            return bActive;
        }

        /// <summary>
        /// returns true if we have a toolbarguide.
        /// WE ONLY HAVE ONE OF THESE!
        /// </summary>
        /// <returns></returns>
        public static bool IsToolbarGuideOpen()
        {
            if (ToolbarGuide.GetInstance() != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function will close the Tutorial Guide
        /// </summary>
        public static bool CloseToolbarGuide()
        {
            bool bActive = false;
            ToolbarGuide pGuide = ToolbarGuide.GetInstance();


            if (pGuide != null)
            {
               pGuide = pGuide.Destroy();                
            }
            else
            {
                CLog.writeError("toolbarguide is null", TilesLogInfo.methodName());
            }
            return bActive;
        }

        /// <summary>
        /// This function will close the colors puffy
        /// </summary>
        /// <returns>true, if the flyout was open</returns>
        public static bool CloseColorSelector()
        {
            bool bActive = false;

            if (IsColorSelectorActive() == true)
            {
                if (m_ColorSelectionControl != null)
                {
                    // The stored reference becomes whatever Destroy returns. Active status depends
                    // on that result being null.
                    m_ColorSelectionControl = m_ColorSelectionControl.Destroy();
                    bActive = true;
                }
                else
                {
                    CLog.writeError("ColorSelectionControl is null", TilesLogInfo.methodName());
                }
            }

            return bActive;
        }

        private static bool IsSliderActive()
        {
            bool bActive = false;
            if (EvritraDefaultTiles.ActiveSlider != null)
            {
                bActive = true;
            }
            return bActive;
        }

        private bool CloseActiveSlider()
        {
            bool bWasSliderClosed = false;
            if (IsSliderActive())
            {
                // The slider's own result only decides whether tiles fade back. The method always
                // reports true and clears ActiveSlider once a slider was present.
                bWasSliderClosed = EvritraDefaultTiles.ActiveSlider.closeSlider(false);
                if (bWasSliderClosed == true)
                {
                    FadeNonActiveTilesToNormal();
                }
                EvritraDefaultTiles.ActiveSlider = null;
                bWasSliderClosed = true;
            }
            return bWasSliderClosed;
        }

        private static bool IsCriticalToggleOpen()
        {
            bool bActive = false;
            if(EvritraDefaultTiles.TileWireless != null)
            {
                if (EvritraDefaultTiles.TileWireless.CriticalToggle != null)
                {
                    bActive = true;
                }
            }

            return bActive;
        }

        private bool CloseCriticalToggle()
        {
            bool bIsClosed = false;
            try
            {
                if (EvritraDefaultTiles.TileWireless != null)
                {
                    if (EvritraDefaultTiles.TileWireless.CriticalToggle != null)
                    {
                        // A toggle that is already unloading is left alone, so a second click does
                        // not animate or toggle twice.
                        if (!EvritraDefaultTiles.TileWireless.CriticalToggle.IsUnloading)
                        {
                            EvritraDefaultTiles.TileWireless.CriticalToggle.animateUnload();
                            bIsClosed = true;

                            // The wireless state changes only if the switch position moved while
                            // the toggle was open.
                            if (EvritraDefaultTiles.TileWireless.CriticalToggle.switchPositionChanged())
                            {
                                EvritraDefaultTiles.TileWireless.doToggle();
                            }

                            // now since user has clicked something on tile - we can be sure that switch state has changed, atleast tried to change and we can unblock the wireless switch thread
                            if (m_EventCloseWirelessToggle != null)
                            {
                                // This wakes the thread waiting on the wireless toggle; it must
                                // run after doToggle so that thread sees the attempted change.
                                m_EventCloseWirelessToggle.Set();
                            }
                            else
                            {
                                CLog.writeError("m_EventCloseWirelessToggle is null", TilesLogInfo.methodName());
                            }

                            if (SimpleTapStatus.ActiveWorkspaceIsValid)
                            {
                                SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen = false;
                            }
                        }
                    }
                    else
                    {
                        CLog.writeError("critical toggle is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("tile is null", TilesLogInfo.methodName());
                }
            }
            catch(Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            return bIsClosed;
        }

        

        #region ! Left-mouse-click on a tile launches it !

        //
        // Events


        /// <summary>
        /// Stores the position where the mouse was pressed on the workspace.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">mouse-down event args</param>
        public void WindowMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // set property m_windowClickPosition
                m_windowClickPosition = e.GetPosition(SimpleTapStatus.SimpleTapDesktop);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// This is the event called when you left-mouse-button-down on a tile.
        /// Launch the tile when left-clicking on it.
        /// Open the context menu when right-clicking.
        /// Bring the clicked tile to the top z-index.
        /// </summary>
        /// <param name="sender">reference to the tile</param>
        /// <param name="e">mouse down event args</param>
        private void TileMouseDown(Object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The sender must be a Tile; any other type throws and is only logged.
                ActiveTile = (Tile)sender;

                ResetLaunchCircles();

                if (TilesLogInfo.isArrayValid(ref m_TileArray))
                {
                    if (CloseFlyouts())
                    {
                        // When zoomed in, the click that closed a flyout must not also act on the
                        // tile. Clearing ActiveTile stops the drag and launch logic below and in
                        // MouseUpZoomedIn.
                        if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                        {
                            // Wrong tile pointer if we close the context menu so null it!
                            ActiveTile = null;
                        }
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            CLog.writeError("e is null", TilesLogInfo.methodName());
                        }
                    }
                    else
                        // Check whether any tile is auto-moving
                    {
                        // This loop only runs when no flyout was closed. Any auto-moving tile
                        // cancels the press on every tile, not only on the one clicked.
                        for (int i = 0; i < m_TileArray.Count; i++)
                        {
                            Tile tile = (Tile)m_TileArray[i];
                            if (tile != null)
                            {
                                if (tile.IsAutoMoving)
                                {
                                    ActiveTile = null;
                                    // Clicking while any tile is auto-moving drops the active tile
                                    // and blocks closing the desktop for 20,000,000 ticks. A tick
                                    // is 100 ns, so that is 2 seconds after this click.
                                    // MouseUpZoomedIn compares DateTime.Now.Ticks against this
                                    // value before hiding the desktop.
                                    m_lNoClose = DateTime.Now.Ticks + 20000000L;
                                }
                            }
                            else
                            {
                                CLog.writeError("tile is null", TilesLogInfo.methodName());
                            }
                        }
                    }
                    if (ActiveTile != null)
                    {
                        if (ActiveTile.TileBounceThread != null)
                        {
                                // Bouncing is stopped before the press is handled, so the tile
                                // does not keep animating while it is dragged or opened.
                                if(ActiveTile.TileBounceThread.IsBouncing)
                                {
                                    ActiveTile.TileBounceThread.stopBouncing();
                                }
                        }

                        // For Tiles that were auto-moving, don't do anything when mouse is pressed.
                        // The reason we check for auto-moving is because since mouse-MOVE is 
                        // not working now (Since auto-moving tile has already captured mouse),
                        // on mouse-UP, it'll open the tile!
                        if (ActiveTile.IsAutoMoving == false)
                        {                            
                            if (e != null)
                            {
                                e.Handled = true;
                                // Left click (launch tile or Click Selection Circle)
                                if (e.LeftButton == MouseButtonState.Pressed)
                                {

                                    IsMouseDown = true;
                                    // The pressed tile is raised to the top z-index before any
                                    // drag, so it is drawn above the tiles it passes over.
                                    SetMyZIndexTop();

                                    // if the tile you're clicking on is joined in a group and is idling(bouncing),
                                    // leave the others bouncing and spin the group once.
                                    // this number is > 0 if we have a valid group that contains the ActiveTile
                                    if (ActiveTile.TileInfo != null)
                                    {
                                        // A JoinedGroup of -1 means the tile is in no group.
                                        if (ActiveTile.TileInfo.JoinedGroup != -1)
                                        {
                                            int iTileIndex = -1;
                                            if (ActiveTile.isTileInGroupBouncing(ActiveTile.TileInfo.JoinedGroup, ref iTileIndex))
                                            {                                                
                                                StopBouncingInGroup(ActiveTile.TileInfo.JoinedGroup);                                                
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CLog.writeError("ActiveTile.TileInfo is null", TilesLogInfo.methodName());
                                    }
                                    // In the zoomed-out view the moving-arrows image is shown
                                    // while the tile is held; ResetTile restores it on release.
                                    if(SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedOut)
                                    {
                                        ActiveTile.imgReleasedArrows.Visibility = Visibility.Collapsed;
                                        ActiveTile.imgMovingArrows.Visibility = Visibility.Visible;
                                    }                              
                                }
                                else if (e.ChangedButton == MouseButton.Right)
                                {
                                    // The context menu opens only in the zoomed-in view.
                                    if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                                    {
                                        OpenTileContextMenu(ActiveTile);
                                    }                                
                                }

                            }
                            else
                            {
                                CLog.writeError("e is null", TilesLogInfo.methodName());
                            }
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
        /// This function is called when you move the mouse on the desktop
        /// Show click circles if the mouse is moved on the desktop and a tile is active.
        /// Also, show the mouse click location on the desktop so the tile does not snap to a valid grid during drag
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        public void WindowMouseMove(Object sender, MouseEventArgs e)
        {
            try
            {
                // CASE 1: We are inside a window with a tile, and a mouse-down had happened
                // on the tile and has captured mouse on this tile
                if (ActiveTile != null && EvritraDefaultTiles.ActiveSlider == null)
                {
                    // Set the flag for dragging operations
                    if (!m_bDrag && IsMouseDown)
                    {
                        m_bDrag = true;

                        // Get the clicked point on tile - we'll later use it to translate the tile
                        if (e != null)
                        {
                            m_tileClickPosition = e.GetPosition(ActiveTile);
                        }
                        else
                        {
                            CLog.writeError("e is null", TilesLogInfo.methodName());
                        }

                        // Set tile drag location to a fixed offset inside the tile
                        // if passed in e is invalid
                        if (m_tileClickPosition.X > ActiveTile.TileWidth || m_tileClickPosition.X < 0)
                        {
                            m_tileClickPosition.X = 50;
                        }
                        if (m_tileClickPosition.Y > ActiveTile.TileHeight || m_tileClickPosition.Y < 0)
                        {
                            m_tileClickPosition.Y = 50;
                        }

                        // Capture mouse on the workspace window (rather than the tile), because we want 
                        // to the tile to bounce back when mouse exits the desktop
                        CaptureMouse();

                        // Drag Tile - this is the first time an existing tile is moved!
                        DragTile(ActiveTile);
                    }

                    // we are moving tiles, move the tile i defined previously.
                    if (SimpleTapPolicy.SimpleTapPolicySettings.AllowMovingTiles)
                    {
                        if (m_bDrag == true)
                        {
                            if(SimpleTapStatus.SimpleTapDesktopIsValid)
                            {
                              SimpleTapStatus.SimpleTapDesktop.SetArrowVisibility(Visibility.Collapsed, Visibility.Collapsed);
                            }
                            // Move tile around in the Canvas
                            bool bBoundsChanged = false;
                            // The new position is the pointer minus the grab offset. For example,
                            // a pointer at (400,300) with a grab point of (50,20) places the
                            // tile's corner at (350,280), before GetValidPoint adjusts it.
                            Point pRightPoint = GetValidPoint(new Point(
                              Mouse.GetPosition(SimpleTapStatus.SimpleTapDesktop).X - m_tileClickPosition.X,
                              Mouse.GetPosition(SimpleTapStatus.SimpleTapDesktop).Y - m_tileClickPosition.Y), ActiveTile, ref bBoundsChanged);
                            ActiveTile.moveTile(pRightPoint, true);

                            // is the tile on the edge of the screen
                            if (SimpleTapStatus.SimpleTapDesktopIsValid)
                            {
                                m_TileLocation = WhatEdgeIsTileOn(ActiveTile);

                                // NOT near the edge
                                if (m_TileLocation == SideofScreen.NoEdge)
                                {
                                    // it is moving and the tile is over the edge of the screen and it was not over the edge already (is_moving == true)
                                    if (SimpleTapStatus.SimpleTapDesktop.TileMoveThread != null)
                                    {
                                        if (SimpleTapStatus.SimpleTapDesktop.TileMoveThread.IsMoving)
                                        {
                                            SimpleTapStatus.SimpleTapDesktop.TileMoveThread.TileNoLongerOnEdge();
                                        }
                                    }
                                }
                                else // EDGE
                                {
                                    // edge and thread already loaded up
                                    if (SimpleTapStatus.SimpleTapDesktop.TileMoveThread != null)
                                    {
                                        if (SimpleTapStatus.SimpleTapDesktop.TileMoveThread.IsMoving)
                                        {
                                            SimpleTapStatus.SimpleTapDesktop.TileMoveThread.IsTileOnEdgeOfScreen = true;
                                            SimpleTapStatus.SimpleTapDesktop.TileMoveThread.SideTileMovedTo = m_TileLocation;
                                        }
                                        else // tile on edge, thread not started, start thread
                                        {
                                            // start the thread
                                            if (SimpleTapStatus.SimpleTapDesktop.StartMoveTileThread(ActiveTile, m_TileLocation) == false)
                                            {
                                                CLog.writeError("Error starting TileMoveThread", TilesLogInfo.methodName());
                                            }
                                        }
                                    }
                                    else // tile on edge, thread equals null
                                    {
                                        if (SimpleTapStatus.SimpleTapDesktop.StartMoveTileThread(ActiveTile, m_TileLocation) == false)
                                        {
                                            CLog.writeError("Error starting TileMoveThread (from null)", TilesLogInfo.methodName());
                                        }
                                    }
                                }
                            }

                            if (e != null)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                CLog.writeError("e is null", TilesLogInfo.methodName());
                            }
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
        /// Called when window releases captured mouse.
        /// Tile is released and placed in a new location or bounced back if it can't be placed in the new catagory.
        /// </summary>
        /// <param name="tActive">Reference to the active tile</param>
        public void ReleaseTile(Tile tActive)
        {
            if (tActive != null)
            {
                // release arrow layering
                if (SimpleTapStatus.SimpleTapDesktopIsValid)
                {
                    SimpleTapStatus.SimpleTapDesktop.SetArrowVisibility();
                }

                // Now that we have released the click and moved the tile, 
                // set drag flag to false until the next click.
                m_bDrag = false;

                bool bHandled = false;
                // A value of -1 means the released tile overlaps no other tile. Any other index
                // must also be valid in m_TileArray before it is used.
                int iOverlappingTile = tActive.getOverlappingTile();

                // Set new tile location based on what we overlap ONLY if we're on the desktop and not at the side
                if (-1 != iOverlappingTile && TilesLogInfo.isArrayIndexValid(ref m_TileArray, iOverlappingTile))
                {

                    moveTileFromOverlap(iOverlappingTile, tActive.Index, null);

                }

                // if nothing happened, just bounce back to original spot
                if (bHandled == false)
                {
                    // Move the tile to it's snap point
                    tActive.bounce(ref m_TileArray);
                }

                RemoveJoinLine();


                // ActiveTile is cleared before capture is released and positions are saved, so
                // handlers that run during those steps do not see a tile still being dragged.
                ActiveTile = null;

                ReleaseMouseCapture();

                saveTilePositions();

                if (SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.ActiveWorkspaceIsValid)
                {
                    // After every drop, the desktop is asked to create a workspace at the end of
                    // the list; a failure is only logged.
                    if (!SimpleTapStatus.SimpleTapDesktop.CreateWorkspaceWhenDroppingTile(SimpleTapStatus.ActiveWorkspace))
                    {
                        CLog.writeError("Unable to create workspace at end of list", TilesLogInfo.methodName());
                    }

                    if (SimpleTapStatus.SimpleTapDesktop.TileMoveThread != null)
                    {
                        SimpleTapStatus.SimpleTapDesktop.TileMoveThread.MouseButtonReleased();
                    }
                }

            }
            else
            {
                CLog.writeError("tActive is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// Event: Handles mouse up events.
        /// Left Mouse Up - Launch the vCTP Tile.
        /// </summary>
        /// <param name="sender">iSender Object</param>
        /// <param name="e">MouseEvent Args</param>
        private void MouseUpZoomedIn(Object sender, MouseButtonEventArgs e)
        {
            try
            {
                MouseButton mb = MouseButton.Left;
                if (e != null)
                {
                    mb = e.ChangedButton;


                    // if any flyouts are open, close it and don't open the tile
                    bool bShouldWeOpenTile = true;
                    // The active tile is saved before ActiveTile can be cleared below. The
                    // trash-can and open-tile branches use this saved copy.
                    Tile tTempTile = ActiveTile;
                    // if the workspace mouse was never clicked, then don't open a tile
                    if (IsMouseDown == false)
                    {
                        ActiveTile = null;
                    }
                    // A right-button release leaves the tile context menu open (closeContextMenu
                    // is false). A right-click only opens that menu on the mouse-down, so closing
                    // it here would dismiss it at once.
                    if ((IsMouseDown == true) && (CloseFlyouts(mb != MouseButton.Right) == true))
                    {
                        bShouldWeOpenTile = false;
                        e.Handled = true;
                    }
                    // This must be cleared after the CloseFlyouts check above, which reads it.
                    // Every release resets it, so the next drag needs a fresh mouse-down.
                    IsMouseDown = false;

                    if (bShouldWeOpenTile)
                    {
                        if (mb == MouseButton.Left)
                        {
                            if (ActiveTile == null)
                            {
                                bool bBegin = true;
                                if (SimpleTapStatus.SimpleTapDesktop != null)
                                {
                                    Point pMousePosition = e.GetPosition(SimpleTapStatus.SimpleTapDesktop);
                                    // The press and release must be within
                                    // iMaxPixelMouseMoveToClose (10) pixels on each axis to count
                                    // as a background click. For example, a press at (100,100) and
                                    // a release at (108,95) hides the desktop, while a release at
                                    // (111,100) does not. Only this case hides it; a drag across
                                    // the background does not.
                                    if ((Math.Abs(pMousePosition.X - m_windowClickPosition.X) > iMaxPixelMouseMoveToClose) ||
                                        (Math.Abs(pMousePosition.Y - m_windowClickPosition.Y) > iMaxPixelMouseMoveToClose))
                                    {
                                        bBegin = false;
                                    }
                                }
                                else
                                {
                                    CLog.writeError("SimpleTapStatus.SimpleTapDesktop is null", TilesLogInfo.methodName());
                                }


                                if (bBegin)
                                {
                                    // We should not go into START state when auto-move is happening 
                                    // and we're clicking on the desktop (elsewhere)
                                    if (DateTime.Now.Ticks > m_lNoClose)
                                    {
                                        if (RegistryFuncs.CollectDataMetrics && !IsFlyoutOpen)
                                        {
                                            DataCollection.LogSimpleTapClose("touch");                                            
                                        }
                                        Startup.m_tcw.hideContainer();
                                        e.Handled = true;
                                    }
                                }
                            }
                            else
                            {
                                // handle dropping a tile into the trashcan
                                if (m_bDrag && TileOverlapsTrashCan(tTempTile))
                                {
                                    // kill bubbles, spinners
                                   StopAllBouncingAndSpinning();

                                    // release arrow layering
                                    if (SimpleTapStatus.SimpleTapDesktop != null)
                                    {
                                        SimpleTapStatus.SimpleTapDesktop.SetArrowVisibility();
                                    }

                                    // release mouse capture and reset click circles
                                    ReleaseTile(tTempTile);

                                    // delete it
                                    DeleteTile(tTempTile, DeleteTileMethod.ToolbarTrashCan);
                                    tTempTile = null;
                                    ActiveTile = null;
                                    e.Handled = true;
                                }
                                else
                                {
                                    // left-click - launch tile
                                    e.Handled = OpenTile(tTempTile, e.GetPosition(ActiveTile));
                                }
                            }
                        }
                    }
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private void MouseUpZoomedOut(Object sender, MouseButtonEventArgs e)
        {
            try
            {
                Tile m_TileDragGhost = ActiveTile;

                if(SimpleTapStatus.SimpleTapDesktopIsValid)
                {
                    SimpleTapStatus.SimpleTapDesktop.SetArrowVisibility();
                    if(SimpleTapStatus.SimpleTapDesktop.TileMoveThread != null)
                    {
                        SimpleTapStatus.SimpleTapDesktop.TileMoveThread.MouseButtonReleased();
                    }

                    if (m_TileDragGhost != null && SimpleTapStatus.SimpleTapDesktopIsValid)
                    {
                        // A drop happens only when no move thread exists or it is not sliding
                        // between workspaces. During a slide the tile just gets its
                        // released-arrows image back.
                        bool shouldWeDrop = false;
                        if (SimpleTapStatus.SimpleTapDesktop.TileMoveThread == null)
                        {
                            shouldWeDrop = true;
                        }
                        else if (!SimpleTapStatus.SimpleTapDesktop.TileMoveThread.WorkspaceSliding)
                        {
                            shouldWeDrop = true;
                        }

                        if (shouldWeDrop)
                        {
                            SimpleTapStatus.SimpleTapDesktop.DropTileOnWorkspace(m_TileDragGhost, e);
                        }
                        else
                        {
                            ActiveTile.imgReleasedArrows.Visibility = Visibility.Visible;
                            ActiveTile.imgMovingArrows.Visibility = Visibility.Collapsed;
                        }                       
                    }
                    if(SimpleTapStatus.ActiveWorkspaceIsValid && SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen)
                    {
                        SimpleTapStatus.ActiveWorkspace.CloseFlyouts();
                    }
                }


                ActiveTile = null;

                IsMouseDown = false;
                m_bDrag = false;

                ReleaseMouseCapture();
                // set the image back to releasedarrows, just in case if we dont move out of the WS
                if(m_TileDragGhost != null)
                {
                    ResetTile(m_TileDragGhost);
                }
            }
            catch(Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Mouse up event.  This needs to handle many things at once.
        /// We have to handle a tile over the trashcan
        /// We need to release the tile and launch it.
        /// We need to potentually close a context menu
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">event args</param>
        public void WindowMouseUp(Object sender, MouseButtonEventArgs e)
        {
            // Zoomed-in and zoomed-out releases follow separate paths. Only zoomed-in releases can
            // launch, delete or hide the desktop.
            if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
            {
                MouseUpZoomedIn(sender, e);
            }
            else
            {
                MouseUpZoomedOut(sender, e);
            }
        }

        #endregion ! Left-mouse-click on a tile launches it !

    }
    #endregion ~Workspace

}
