using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Evritra.SimpleTap.AddOns;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// The full-screen main window: the theme behind, the workspaces of tiles and the toolbar. It
    /// is the host handed to add-ons, and tells them when the tiles are shown and hidden.
    /// </summary>
    public partial class TileContainerWindow : Window, IAddOnHost
    {
        /// <summary>
        /// The toolbar's thickness; the desktop takes the rest of the screen (see
        /// SimpleTapStatus.CalcDesktopWidth and CalcDesktopHeight).
        /// </summary>
        private const double ToolbarThickness = 70;

        public event EventHandler MainWindowShown;
        public event EventHandler MainWindowHidden;

        public TileContainerWindow()
        {
            InitializeComponent();
            Title = StringTable.evritraSimpletap;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;

            // Landscape keeps the toolbar below the tiles, portrait on their right.
            if (SimpleTapStatus.Orientation == ScreenOrientation.Landscape)
            {
                DockPanel.SetDock(Tools, Dock.Bottom);
                Tools.Height = ToolbarThickness;
            }
            else
            {
                DockPanel.SetDock(Tools, Dock.Right);
                Tools.Width = ToolbarThickness;
            }

            IsVisibleChanged += TileContainerWindow_IsVisibleChanged;
        }

        /// <summary>
        /// Closes what is open on the active workspace, then fades the tiles out and hides them.
        /// </summary>
        public void hideContainer()
        {
            if (SimpleTapStatus.ActiveWorkspace != null)
            {
                SimpleTapStatus.ActiveWorkspace.HideContainer();
            }
            else
            {
                Startup.hideTiles();
            }
        }

        /// <summary>
        /// Shows a theme add-on's UI behind the tiles; null goes back to the plain background.
        /// </summary>
        public bool SetTheme(UserControl themeUI)
        {
            CustomBackground.Source = null;
            ThemeHost.Content = themeUI;
            return true;
        }

        /// <summary>
        /// Shows a custom background picture behind the tiles.
        /// </summary>
        public bool SetTheme(CustomTheme customTheme)
        {
            bool bSuccess = false;
            try
            {
                if (customTheme != null && customTheme.IsValid())
                {
                    BitmapImage picture = new BitmapImage();
                    picture.BeginInit();
                    picture.CacheOption = BitmapCacheOption.OnLoad;
                    picture.UriSource = new Uri(customTheme.Source, UriKind.Absolute);
                    picture.EndInit();

                    ThemeHost.Content = null;
                    CustomBackground.Source = picture;
                    bSuccess = true;
                }
                else
                {
                    CLog.writeError("Invalid custom theme", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// Makes a tile of a file dropped on the watermark: a launcher tile on the active workspace.
        /// </summary>
        public static bool CreateTileFromFilename(string filename, HowAddingTile howAdding)
        {
            bool bSuccess = false;
            try
            {
                if (SimpleTapStatus.ActiveWorkspaceIsValid)
                {
                    TileInfo tileInfo = BuildTileInfoForFile(filename, SimpleTapStatus.ActiveWorkspace.MyIndex);
                    if (tileInfo != null)
                    {
                        bSuccess = SimpleTapStatus.ActiveWorkspace.StoreXmlAndLoadTileIntoWorkspace(tileInfo, howAdding);
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// A user launcher tile for a file: its name, its icon and a black background.
        /// </summary>
        internal static TileInfo BuildTileInfoForFile(string filename, int workspaceIndex)
        {
            Bitmap icon = FileFuncs.getFileAssociatedIcon(filename);
            string imageFileName = FileFuncs.removeIllegalFilenameCharacters(new Uri(Path.GetFullPath(filename))) + ".bmp";
            return TileLoader.BuildTileInfoFromFileName(filename, SpecialLauncherTile.ProvidedByFile, Math.Max(0, workspaceIndex),
                                                        icon, Path.GetFileNameWithoutExtension(filename), imageFileName, "Black");
        }

        /// <summary>
        /// Escape closes what is open, or else hides the tiles (Workspace.HideContainer).
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && Key.Escape == e.Key)
            {
                hideContainer();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closing the window hides the tiles; only the application's shutdown closes it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!Startup.IsShuttingDown)
            {
                e.Cancel = true;
                hideContainer();
            }
            base.OnClosing(e);
        }

        private void TileContainerWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EventHandler handler = IsVisible ? MainWindowShown : MainWindowHidden;
            if (handler != null)
            {
                try
                {
                    handler(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    CLog.writeException("Unhandled exception in an add-on", TilesLogInfo.methodName(), ex);
                }
            }
        }
    }
}
