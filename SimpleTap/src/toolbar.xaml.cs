using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTap.Themes;
using Evritra.SimpleTap.TileStore;
using Evritra.SimpleTap.UserControls;
using Evritra.SimpleTap.Wizard.NewTileSteps;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// The bar along the main window: new tile, the add-on shop, workspaces, themes, tile patterns,
    /// settings and the trash can. The wizard, the theme chooser and the patterns open in its
    /// popup, one at a time.
    /// </summary>
    public partial class toolbar : UserControl
    {
        private const string IconFolder = "pack://application:,,,/SimpleTap;component/src/Resources/Toolbar/";

        private static readonly Guid ShopTileId = new Guid(UpdateNotifier.GuidOFAppShopTIle);

        private readonly ToolbarItem m_newTileItem;
        private readonly ToolbarItem m_workspacesItem;
        private readonly ToolbarItem m_themesItem;
        private readonly ToolbarItem m_patternsItem;
        private ToolbarItem m_popupItem;

        public toolbar()
        {
            InitializeComponent();

            if (SimpleTapStatus.Orientation == ScreenOrientation.Portrait)
            {
                ItemsPanel.Orientation = Orientation.Vertical;
                ToolbarPopup.Placement = PlacementMode.Left;
            }

            SimpleTapPolicy policy = SimpleTapPolicy.SimpleTapPolicySettings;
            m_newTileItem = AddItem("newtile", StringTable.createNewTile, policy.AllowCreateCustomTiles, delegate { DisplayAddNewTileWizard(); });
            StoreButton = AddItem("store", StringTable.accessShop, false, delegate { OpenShop(); });
            m_workspacesItem = AddItem("workspaces", StringTable.manageWorkspaces, true, delegate { ZoomWorkspaces(null); });
            m_themesItem = AddItem("themes", StringTable.themes, policy.AllowChangeThemes, delegate { DisplayThemeChooser(); });
            m_patternsItem = AddItem("patterns", StringTable.alignTiles, policy.AllowMovingTiles, delegate { DisplayPatterns(); });
            AddItem("settings", StringTable.settings, policy.AllowChangeSetting, delegate { DisplaySettingsDialog(); });
            TrashToolbarItem = AddItem("trash", StringTable.removeTile, true, delegate { ShowTrashCanInstructions(); });
        }

        #region What the callers use

        /// <summary>
        /// The shop button; the add-on update check puts its badge here.
        /// </summary>
        public ToolbarItem StoreButton { get; private set; }

        /// <summary>
        /// Tiles dragged onto the trash can are removed.
        /// </summary>
        public ToolbarItem TrashToolbarItem { get; private set; }

        /// <summary>
        /// The trash can in main-window coordinates; empty while it is not shown.
        /// </summary>
        public Rect TrashCanRect
        {
            get
            {
                Rect rect = Rect.Empty;
                Window window = Window.GetWindow(this);
                if (window != null && TrashToolbarItem.IsVisible)
                {
                    rect = new Rect(TrashToolbarItem.TranslatePoint(new Point(0, 0), window), TrashToolbarItem.RenderSize);
                }
                return rect;
            }
        }

        public bool IsToolbarPopupOpen
        {
            get { return ToolbarPopup.IsOpen; }
        }

        /// <summary>
        /// The theme saved as current: the custom background, or the installed theme named
        /// "Company\Name" under Settings\Themes CurrentTheme; null for the default background.
        /// </summary>
        public Theme CurrentTheme
        {
            get
            {
                Theme current = null;
                foreach (Theme theme in new ThemesRepository().Themes)
                {
                    if (theme.IsCurrent)
                    {
                        current = theme;
                        break;
                    }
                }
                return current;
            }
        }

        /// <summary>
        /// True when tiles may be made from files (new-tile button and dropping files on the
        /// watermark). isSnapshot is left as the caller set it.
        /// </summary>
        public static bool showNewButton(ref bool isSnapshot)
        {
            return SimpleTapPolicy.SimpleTapPolicySettings.AllowCreateCustomTiles;
        }

        public void CloseToolbarPopup(bool bFocusToolbarItem)
        {
            ToolbarPopup.IsOpen = false;
            PopupContent.Content = null;
            if (m_popupItem != null)
            {
                m_popupItem.Active = false;
                if (bFocusToolbarItem)
                {
                    m_popupItem.button.Focus();
                }
                m_popupItem = null;
            }
        }

        public void DisplayAddNewTileWizard()
        {
            if (SimpleTapPolicy.SimpleTapPolicySettings.AllowCreateCustomTiles)
            {
                NewTileWizard wizard = new NewTileWizard();
                wizard.Finished += NewTileWizard_Finished;
                OpenPopup(m_newTileItem, wizard);
            }
        }

        public void DisplaySettingsDialog()
        {
            CloseToolbarPopup(false);
            if (RegistryFuncs.CollectDataMetrics)
            {
                DataCollection.LogDisplaySettingsDialog();
            }
            TouchWatermark.openSettings(LaunchDlgReason.TilesHelpMenu);
        }

        /// <summary>
        /// Lays the tiles out as the saved pattern under UserPatterns\registryName says.
        /// </summary>
        public void AlignPattern(string registryName)
        {
            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                SimpleTapStatus.SimpleTapDesktop.AlignTilesToPattern(registryName);
                if (RegistryFuncs.CollectDataMetrics)
                {
                    DataCollection.LogAlignEvent();
                }
            }
            CloseToolbarPopup(false);
        }

        /// <summary>
        /// Zooms into the given workspace; with none, zooms out, or back in when already out.
        /// </summary>
        public bool ZoomWorkspaces(Workspace targetWorkspace)
        {
            bool bSuccess = false;
            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                CloseToolbarPopup(false);
                SimpleTapDesktopControl desktop = SimpleTapStatus.SimpleTapDesktop;
                if (targetWorkspace != null)
                {
                    bSuccess = desktop.ZoomWorkspacesIn(targetWorkspace);
                }
                else if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                {
                    bSuccess = desktop.ZoomWorkspacesOut(null);
                    if (bSuccess)
                    {
                        setZoomControlState(ZoomDirection.ZoomOut);
                    }
                }
                else
                {
                    bSuccess = desktop.ZoomWorkspacesIn();
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// The workspaces button stays lit while the workspaces are zoomed out.
        /// </summary>
        public void setZoomControlState(ZoomDirection zoomDirection)
        {
            m_workspacesItem.Active = (ZoomDirection.ZoomOut == zoomDirection);
        }

        /// <summary>
        /// Asks the add-on store which installed add-ons have updates, when a check is due or
        /// forced, and puts the count on the shop button and the shop tile. The shop button shows
        /// only while the shop tile (an outside add-on) is loaded.
        /// </summary>
        public void CheckForAddonUpdates(bool bForceCheck)
        {
            try
            {
                ITilesRepository tiles = new TilesRepository();
                bool bShop = SimpleTapPolicy.SimpleTapPolicySettings.AllowAppStore && tiles.GetTile(ShopTileId) != null;
                StoreButton.Visibility = bShop ? Visibility.Visible : Visibility.Collapsed;
                UpdateChecker checker = new UpdateChecker(new AddonsStore(), tiles, new UpdateSettingsRepository(), bForceCheck);
                UpdateNotifier notifier = new UpdateNotifier(checker, tiles);
                if (notifier.CheckIfNeccessary())
                {
                    notifier.DisplayNotifications();
                }
                else if (bForceCheck)
                {
                    StoreButton.RemoveBadge();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Shows the theme saved as current behind the tiles.
        /// </summary>
        public void setCurrentTheme()
        {
            ThemeChooser.DisplayTheme(CurrentTheme);
        }

        #endregion

        #region Items and popup

        private ToolbarItem AddItem(string iconName, string toolTip, bool bAllowed, RoutedEventHandler click)
        {
            BitmapSource icon = new BitmapImage(new Uri(IconFolder + iconName + ".png", UriKind.Absolute));
            ToolbarItem item = new ToolbarItem(icon, icon);
            item.Width = item.Height = 60;
            item.ToolTip = toolTip;
            item.Visibility = bAllowed ? Visibility.Visible : Visibility.Collapsed;
            if (click != null)
            {
                item.button.Click += click;
            }
            ItemsPanel.Children.Add(item);
            return item;
        }

        /// <summary>
        /// A second click on the button of the open popup closes it.
        /// </summary>
        private void OpenPopup(ToolbarItem item, UIElement content)
        {
            bool bSameItem = IsToolbarPopupOpen && m_popupItem == item;
            CloseToolbarPopup(false);
            if (!bSameItem)
            {
                if (SimpleTapStatus.ActiveWorkspace != null)
                {
                    SimpleTapStatus.ActiveWorkspace.CloseFlyouts();
                }
                m_popupItem = item;
                item.Active = true;
                PopupContent.Content = content;
                ToolbarPopup.IsOpen = true;
            }
        }

        private void ToolbarPopup_Closed(object sender, EventArgs e)
        {
            if (m_popupItem != null)
            {
                CloseToolbarPopup(false);
            }
        }

        private void DisplayThemeChooser()
        {
            OpenPopup(m_themesItem, new ThemeChooser(new ThemesRepository()));
        }

        /// <summary>
        /// The saved patterns, with the default layout and the button that saves the current one.
        /// </summary>
        private void DisplayPatterns()
        {
            SimpleTapStatus.UserPatterns = Pattern.ReadUserPatterns();

            Button defaultPattern = new Button() { Content = StringTable.defaultPattern, Margin = new Thickness(4) };
            defaultPattern.Click += delegate
            {
                if (SimpleTapStatus.SimpleTapDesktopIsValid)
                {
                    SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.AlignDefault();
                }
                CloseToolbarPopup(false);
            };
            Button savePattern = new Button() { Content = StringTable.saveCurrentTilePattern, Margin = new Thickness(4) };
            savePattern.Click += delegate
            {
                CloseToolbarPopup(false);
                OpenPopup(m_patternsItem, new UserPrompt());
            };

            StackPanel patterns = new StackPanel();
            patterns.Children.Add(new TextBlock() { Text = StringTable.manageSavedPatterns, Foreground = System.Windows.Media.Brushes.White, Margin = new Thickness(4) });
            patterns.Children.Add(defaultPattern);
            patterns.Children.Add(new PatternManager());
            patterns.Children.Add(savePattern);
            OpenPopup(m_patternsItem, patterns);
        }

        /// <summary>
        /// Opens the add-on shop tile, where the store's add-ons and their updates are.
        /// </summary>
        private void OpenShop()
        {
            CloseToolbarPopup(false);
            if (SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.OpenTile(ShopTileId))
            {
                StoreButton.RemoveBadge();
            }
        }

        /// <summary>
        /// A click on the trash can explains it in a bubble beside it; a click on the bubble
        /// closes it.
        /// </summary>
        private void ShowTrashCanInstructions()
        {
            if (SimpleTapStatus.ActiveCanvasIsValid)
            {
                Dock side = SimpleTapStatus.Orientation == ScreenOrientation.Portrait ? Dock.Left : Dock.Top;
                TrashCanInstructions instructions = new TrashCanInstructions(StringTable.trashHelpText, SimpleTapStatus.ActiveCanvas, side);
                Point position = instructions.GetDockingPosition(TrashToolbarItem);
                Canvas.SetLeft(instructions, position.X);
                Canvas.SetTop(instructions, position.Y);
                instructions.MouseDown += delegate { instructions.Destroy(); };
                instructions.AnimateOpen();
            }
        }

        private void NewTileWizard_Finished(object sender, EventArgs e)
        {
            NewTileWizard wizard = sender as NewTileWizard;
            if (wizard != null && wizard.NewTileInfo != null && SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                TileInfo tileInfo = wizard.NewTileInfo;
                Workspace workspace = SimpleTapStatus.ActiveWorkspace;
                if (TilesLogInfo.IsCollectionIndexValid(SimpleTapStatus.SimpleTapDesktop.Workspaces, tileInfo.Workspace))
                {
                    workspace = SimpleTapStatus.SimpleTapDesktop.Workspaces[tileInfo.Workspace];
                }
                if (workspace == null || !workspace.StoreXmlAndLoadTileIntoWorkspace(tileInfo, HowAddingTile.toolbar))
                {
                    CLog.writeError("The new tile could not be added", TilesLogInfo.methodName());
                }
            }
        }

        #endregion
    }
}
