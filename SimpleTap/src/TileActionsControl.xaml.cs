/*
 * Shows a popup of action buttons (delete, color, icon, move) for one selected tile on a parent
 * canvas. A static field keeps only one popup alive, so building a new one destroys the previous
 * one. The constructor hides buttons according to the tile's own flags and then the policy
 * settings, adds itself to the canvas and takes keyboard focus. Each button handler closes any
 * open sub-menu before acting on the active workspace. Loaded and Unloaded switch the tile's label
 * between single-click and double-click editing while the popup is up.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Evritra.SimpleTap.Watchers;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Represents the popup that appears when selecting a Tile
    /// </summary>
    public partial class TileActionsControl : UserControl
    {
        #region Const variables

        /// <summary>
        /// Length of the fade-in run by AnimateOpen.
        /// </summary>
        private const int ANIMATION_TIME_MS = 100;
        /// <summary>
        /// Used on the move button only when the tile's flags collapse both the color and delete
        /// buttons.
        /// </summary>
        private const int TILE_TOP_B0T_MARGIN = 15;		// Top and bottom margin for showing and hiding tile buttons

        #endregion
 
        #region Member fields/Class instances

        /// <summary>
        /// Canvas that the popup adds itself to and later removes itself from. A null argument is
        /// replaced by a new Canvas that is not attached to anything.
        /// </summary>
        private Canvas _ParentCanvas;
        /// <summary>
        /// The one live popup. The constructor calls Destroy on it, and Destroy clears it.
        /// </summary>
        private static TileActionsControl instance;

        #endregion
 
        #region Construction

        /// <summary>
        /// The previous popup is removed first, and InitializeComponent must run before any named
        /// button is touched. With a null tile only an error is logged; the popup is still added to
        /// the canvas with every button left visible.
        /// </summary>
        public TileActionsControl(Tile tActive, Canvas parentCanvas)
        {
            if (instance != null)
            {
                instance.Destroy();
            }

            instance = this;

            _ParentCanvas = parentCanvas == null ? new Canvas() : parentCanvas;
            InitializeComponent();

            AssociatedTile = tActive;

            if (AssociatedTile != null)
            {
                //set initial visibility on the action buttons
                //based on the tile's settings
                CanEditLabel = AssociatedTile.AllowLabelEdit();
                // The icon button follows the same flag as color, so both are hidden together.
                if (!AssociatedTile.CanChangeColor)
                {
                    btnChangeColor.Visibility = System.Windows.Visibility.Collapsed;
                    ChangeIcon.Visibility = Visibility.Collapsed;
                }

                if (!AssociatedTile.IsTileRemovable)
                {
                    btnDelete.Visibility = System.Windows.Visibility.Collapsed;
                }

                //If all the things are exluded, the move butotn needs the buttons
                if (!AssociatedTile.CanChangeColor && !AssociatedTile.IsTileRemovable)
                {
                    // Gives the move button 15 units above and below when it has no neighbouring
                    // buttons.
                    btnMove.Margin = new Thickness(0, TILE_TOP_B0T_MARGIN, 0, TILE_TOP_B0T_MARGIN);
                }

				//Tile customization policies
				if (!SimpleTapPolicy.SimpleTapPolicySettings.AllowDeleteCustomTiles
					|| !SimpleTapPolicy.SimpleTapPolicySettings.AllowUninstallAddOnTiles)
				{
					// Either policy being off hides delete, even when the tile itself is
					// removable. Nothing later in the constructor shows it again.
					btnDelete.Visibility = System.Windows.Visibility.Collapsed;
				}

				if (!SimpleTapPolicy.SimpleTapPolicySettings.AllowMovingTiles)
				{
					btnMove.Visibility = System.Windows.Visibility.Collapsed;
				}

                // Tooltip texts come from the localized string table.
                btnDelete.ToolTip = SimpleTapResources.StringTables.StringTable.tooltipDelete;
                btnChangeColor.ToolTip = SimpleTapResources.StringTables.StringTable.tooltipChangeColor;
                btnMove.ToolTip = SimpleTapResources.StringTables.StringTable.tooltipMoveTile;
                ChangeIcon.ToolTip = SimpleTapResources.StringTables.StringTable.selectCustomImage;
            }
            else
            {
                CLog.writeError("active tile is null", TilesLogInfo.methodName());
            }

            // UpdateLayout computes the popup's layout right away, and focus then moves to the
            // FocusStart panel.
            _ParentCanvas.Children.Add(this);
            _ParentCanvas.UpdateLayout();
            Keyboard.Focus(FocusStart);
        }

        /// <summary>
        /// Removes the popup from its canvas and clears the static instance. It always returns
        /// null, so a caller can write field = field.Destroy(). Exceptions are logged, not
        /// rethrown; if the removal throws, the instance stays set.
        /// </summary>
        public TileActionsControl Destroy()
        {
            try
            {
                _ParentCanvas.Children.Remove(this);
                _ParentCanvas.UpdateLayout();
                
                instance = null;
            }
            catch (System.Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fades Opacity from 0 to 1 over ANIMATION_TIME_MS. If building or starting the storyboard
        /// throws, Opacity is set to 1 directly.
        /// </summary>
        public void AnimateOpen()
        {
            try
            {
                Storyboard sb = new Storyboard();

                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 0;
                animation.To = 1;
                sb.Children.Add(animation);

                animation.Duration = new Duration(System.TimeSpan.FromMilliseconds(ANIMATION_TIME_MS));
                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));

                sb.Begin();
            }
            catch
            {
                // Animation failed, just show it.
                this.Opacity = 1;
            }
        }

        /// <summary>
        /// Removes the icon sub-menu if one is open, then also closes the workspace's color
        /// selector, so opening one sub-menu shuts the other. Exceptions are logged and swallowed.
        /// </summary>
        private void CloseSubMenu()
        {
            try
            {
                if (null != SubMenu)
                {
                    SubMenu.RemoveFromWorkspace();
                    SubMenu = null;
                }

                SimpleTapStatus.ActiveWorkspace.CloseColorSelectorWindow();
            }
            catch (Exception e)
            {
                SimpleTapResources.Logging.LogException("Attempting to close tile sub men", e);
            }
        }

        #endregion

        #region OnClick events

        /// <summary>
        /// Does nothing unless the active workspace is valid. The sub-menu is closed before the
        /// tile is deleted.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SimpleTapStatus.ActiveWorkspaceIsValid)
            {
                CloseSubMenu();

                SimpleTapStatus.ActiveWorkspace.DeleteTile(
                    AssociatedTile, DeleteTileMethod.TileContextMenu);
            }
        }

        /// <summary>
        /// Hands both this popup and the tile to the workspace's color selector window.
        /// </summary>
        private void btnChangeColor_Click(object sender, RoutedEventArgs e)
        {
            if (SimpleTapStatus.ActiveWorkspaceIsValid)
            {
                CloseSubMenu();

                SimpleTapStatus.ActiveWorkspace.OpenColorSelectorWindow(
                    this, AssociatedTile);
            }
        }
        
        /// <summary>
        /// Builds an icon selector for the tile, opens it on the parent canvas, and places it
        /// beside this popup toward the wider side of the desktop.
        /// </summary>
        private void ChangeIcon_Click(object sender, RoutedEventArgs e)
        {
            //Validity checks
            if (!SimpleTapStatus.ActiveWorkspaceIsValid
                || AssociatedTile == null)
            {
                return;
            }

            //Close any other sub menus
            CloseSubMenu();

            //Open a new submenu
            UserControls.TileIconSelector subMenu
                = new UserControls.TileIconSelector(AssociatedTile);
            SimpleTapStatus.ActiveWorkspace.OpenPopupWindow(subMenu, _ParentCanvas);
            
            //Calc position
            bool isInLeft = AssociatedTile.CurrentPoint.X + AssociatedTile.ActualWidth/2
                < SimpleTapStatus.CalcDesktopWidth()/2;
            DockAlignment iconSubMenuAlignment = isInLeft
                ? DockAlignment.BottomRight : DockAlignment.BottomLeft;
            Point p = Positioning.PositionOutside(
                subMenu, this, SimpleTapStatus.ActiveWorkspace.mycanvas, iconSubMenuAlignment);
            // The outside position is then passed through ForceInBounds against the same workspace
            // canvas.
            p = Positioning.ForceInBounds(subMenu, SimpleTapStatus.ActiveWorkspace.mycanvas, p);

            //Set the position
            Canvas.SetLeft(subMenu, p.X);
            Canvas.SetTop(subMenu, p.Y);

            // Kept so that CloseSubMenu can remove it later.
            SubMenu = subMenu;
        }

        /// <summary>
        /// Needs a toolbar; otherwise it only logs. With a valid workspace it closes the sub-menu,
        /// flyouts, tile context menu and color selector. The zoom-out is still tried whenever the
        /// desktop is valid, and a false result is only logged.
        /// </summary>
        private void btnMove_Click(object sender, RoutedEventArgs e)
        {
            if (SimpleTapStatus.Toolbar != null)
            {
                if (SimpleTapStatus.ActiveWorkspaceIsValid)
                {
                    CloseSubMenu();

                    if (SimpleTapStatus.ActiveWorkspaceIsValid)
                    {
                        SimpleTapStatus.ActiveWorkspace.CloseFlyouts();
                    }

                    SimpleTapStatus.ActiveWorkspace.CloseTileContextMenu();
                    Workspace.CloseColorSelector();
                }

                if (SimpleTapStatus.SimpleTapDesktopIsValid &&
                    !SimpleTapStatus.SimpleTapDesktop.ZoomWorkspacesOut(AssociatedTile))
                {
                    CLog.writeError("ZoomWorkspaces failed", TilesLogInfo.methodName());
                }
            }
            else
            {
                CLog.writeError("toolbar is null", TilesLogInfo.methodName());
            }
        }

        #endregion

        #region Events
        
        /// <summary>
        /// While the popup is loaded, the label can be edited with a single click, but only when
        /// CanEditLabel was set true in the constructor.
        /// </summary>
        private void TileActionsControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedTile != null)
            {
                if (CanEditLabel)
                {
                    AssociatedTile.textLabel.MyMode = LabelMode.ReadOnlySingleClickRequiredToEdit;
                }
            }
            else
            {
                CLog.writeError("associated tile is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// Restores double-click editing when the popup goes away.
        /// </summary>
        private void TileActionsControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (CanEditLabel)
            {
                if (AssociatedTile != null)
                {
                    AssociatedTile.textLabel.MyMode = LabelMode.ReadOnlyDoubleClickRequiredToEdit;
                }
                else
                {
                    CLog.writeError("associated tile is null", TilesLogInfo.methodName());
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set once in the constructor from AllowLabelEdit, and left false when the tile is null.
        /// </summary>
        public bool CanEditLabel { get; private set; }

        /// <summary>
        /// Associated tile contains reference to the active tile
        /// </summary>
        public Tile AssociatedTile { get; private set; }
        
        /// <summary>
        /// Icon selector currently open from this popup, or null.
        /// </summary>
        public IWorkspacePopup SubMenu { get; private set; }

        #endregion
    }
}
