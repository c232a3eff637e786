/*
 * Lets the user choose a custom icon for a tile, over two slides: browse, then preview. Browse
 * opens an ImageSelector, turns the chosen file into a bitmap, and shows it in the preview over
 * the tile's background color. It also writes the path and bitmap into the tile's TileInfo at
 * once. Save refreshes the live tile icon, writes TileInfo through SimpleTapXmlPackage and closes
 * the flyouts. AddToWorkspace records the holder panel that RemoveFromWorkspace later removes the
 * control from.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.UserControls
{
    public partial class TileIconSelector : UserControl, IWorkspacePopup
    {
        #region Member fields

        private readonly Tile _associatedTile;

        #endregion

        #region Constructors/Destructor

        /// <summary>
        /// Starts on the browse slide. The tile is not checked here; the two save helpers skip a
        /// null tile.
        /// </summary>
        public TileIconSelector(Tile tile)
        {
            InitializeComponent();
            SetSlide(IconSelectorSlides.Browse);

            _associatedTile = tile;
        }

        #endregion

        #region Window Events

        /// <summary>
        /// Blocks while the file dialog is open. Exceptions from conversion or preview are logged
        /// and swallowed.
        /// </summary>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var imageSelector = new ImageSelector();
                string filePath = imageSelector.SelectedFile;

                // A cancelled dialog gives an empty path, which lands in the else branch and is
                // logged.
                if(!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    System.Drawing.Bitmap convertedToBitmap
                        = TileLoader.GetBitmapForFile(imageSelector.SelectedFile);
                    Preview.SetIcon(convertedToBitmap);
                    
                    StagePreview();
                    SetSlide(IconSelectorSlides.Preview);

                    // TileInfo takes the new path and bitmap before Save is pressed, so they stay
                    // on TileInfo in memory even if Save is never clicked. Only Save writes them
                    // to XML.
                    _associatedTile.TileInfo.AltImage = imageSelector.SelectedFile;
                    _associatedTile.TileInfo.Image = convertedToBitmap;
                }
                else
                {
                    CLog.writeError("Selected file is not a file", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Refreshes the icon before saving. If either step throws, the flyouts stay open and the
        /// error is logged.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateLiveTile();
                UpdateTileInfoAndSave();

                if (SimpleTapStatus.ActiveWorkspaceIsValid)
                {
                    SimpleTapStatus.ActiveWorkspace.CloseFlyouts();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        #endregion

        #region Private Methods

        private void UpdateLiveTile()
        {
            if (_associatedTile != null)
            {
                _associatedTile.RefreshIcon();
            }
        }

        private void UpdateTileInfoAndSave()
        {
            if (_associatedTile != null)
            {
                SimpleTapXmlPackage.UpdateAndSaveXmlInfo(_associatedTile.TileInfo);
            }
        }

        /// <summary>
        /// Collapses both screens first so that only the requested one shows. A value outside the
        /// two cases leaves both collapsed.
        /// </summary>
        private void SetSlide(IconSelectorSlides toSlide)
        {
            SelectionScreen.Visibility = PreviewScreen.Visibility = System.Windows.Visibility.Collapsed;
            switch(toSlide)
            {
                case IconSelectorSlides.Browse:
                    SelectionScreen.Visibility = System.Windows.Visibility.Visible;
                    break;

                case IconSelectorSlides.Preview:
                    PreviewScreen.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// The preview takes the tile's background color. If the tile or its info is missing, the
        /// preview keeps its default.
        /// </summary>
        private void StagePreview()
        {
            try
            {
                //Grab the associated tile and set the preview values
                if(_associatedTile != null && _associatedTile.TileInfo != null)
                {
                    string bgColor = _associatedTile.TileInfo.BackgroundColor;
                    Preview.SetColor(bgColor);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        #endregion

        #region IWorkspacePopup Implementation

        /// <summary>
        /// Set only by AddToWorkspace with a non-null parent, and null until then.
        /// </summary>
        public Panel Holder { get; private set; }

        /// <summary>
        /// Expects AddToWorkspace to have set Holder. The Contains check makes a second call do
        /// nothing.
        /// </summary>
        public void RemoveFromWorkspace()
        {
            if (Holder.Children.Contains(this))
            {
                Holder.Children.Remove(this);
                Holder.UpdateLayout();
            }
        }

        /// <summary>
        /// A null parent is ignored, and Holder keeps its previous value.
        /// </summary>
        public void AddToWorkspace(Panel parent)
        {
            if(parent != null)
            {
                Holder = parent;
                Holder.Children.Add(this);
                Holder.UpdateLayout();
            }
        }

        #endregion
    }
}
