using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Globalization;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTap.Controls;
using Evritra.SimpleTap.Wizard.NewTileSteps;
using System.Drawing;
using Evritra.SimpleTapResources.StringTables;

namespace Evritra.SimpleTap.Wizard
{
    public class TilePreviewColorSelectionActor:IColorSelectionActor
    {
        #region Member Vars
        private NewTilePreview _tilePreview;
        #endregion Member Vars

        #region Constructors
        public TilePreviewColorSelectionActor(NewTilePreview tilePreview) {
            _tilePreview = tilePreview;
        }
        #endregion Constructors


        #region Methods
        /// <summary>
        /// Assumes each color image carries its color name in Tag; a null Tag throws here.
        /// </summary>
        public bool ColorSelected(System.Windows.Controls.Image img)
        {
            string tag = img.Tag.ToString();
            // Going through the property setter also repaints the preview tile and pushes the
            // color to the wizard.
            _tilePreview.TileColor = tag;
            return true;
        }
        #endregion Methods
    }
  /// <summary>
  /// Interaction logic for NewTilePreview.xaml
  /// </summary>
  public partial class NewTilePreview : UserControl
  {
    private ColorsSelectionControl _colorSelector;
    private NewTileWizard _parent;
    #region Constructors
    /// <summary>
    /// Constructors
    /// </summary>
    public NewTilePreview() {
      InitializeComponent();

      TilePreviewColorSelectionActor actor = new TilePreviewColorSelectionActor(this);
      _colorSelector = new ColorsSelectionControl(actor, ColorHolder, false);
    }
    #endregion Constructors

    #region Methods
                /// <summary>
                /// The default color is reapplied whenever the control loads, which overwrites any
                /// color the user chose earlier and sends "Black" to the parent.
                /// </summary>
                public void ControlLoaded(object sender, EventArgs e) {
                  TileColor = "Black";
                  // The color selector is centered inside ColorHolder by means of Canvas offsets.
                  System.Windows.Point colsPos = Positioning.MiddleCenter(_colorSelector, ColorHolder, ColorHolder);                  
                  Canvas.SetTop(_colorSelector, colsPos.Y);
                  Canvas.SetLeft(_colorSelector, colsPos.X);
                }

    /// <summary>
    /// Set the wizard that receives the color selected in the preview
    /// </summary>
    /// <param name="parent"></param>
    public void SetParent(NewTileWizard parent)
      {
        _parent = parent;
      }

    /// <summary>
    /// Send the color to the Wizard
    /// </summary>
    /// <param name="color"></param>
    public void SendColorToParent(string color) {
      if(_parent != null) {
        _parent.ReceiveColor(color);
      }
    }
    /// <summary>
    /// Set the color of the tile in the preview
    /// </summary>
    private string _tileColor;
    /// <summary>
    /// Every assignment, even of an unchanged value, repaints the tile and updates the wizard's
    /// data.
    /// </summary>
    public string TileColor {
      set
        {
          _tileColor = value;
          newTile.SetColor(_tileColor);
          SendColorToParent(_tileColor);
        }
        get
        {
          return _tileColor;
        }
    }

    /// <summary>
    /// Set the icon for the tile - called when parent
    /// has a new image to display
    /// </summary>
    public string TileIcon
    {
      set;get;
    }

    /// <summary>
    /// What is the target for this tile?
    /// </summary>
    private int TileType {
      set;get;
    }

    /// <summary>
    /// Set the specific string text that describes the target of this tile
    /// </summary>
    public string TileLaunchPath {
      set; get;
    }

    /// <summary>
    /// Which Desktop Tab do we reside in?
    /// </summary>
    public int TileWorkspace {
      set;get;
    }

    public void UpdateTileAppearance() {
    }

    public void SetIcon(Bitmap image)
    {
      // The old image source is cleared before the new icon is set.
      newTile.PreviewIcon.Source = null;
        
      newTile.SetIcon(image);
    }

    public void SetTitleOfLaunchItem(string thingToOpen) {
      
      // A null or empty target clears the message instead of formatting a sentence with a blank in
      // it.
      if (!string.IsNullOrEmpty(thingToOpen))
      {
        string message = string.Format(CultureInfo.CurrentCulture, StringTable.yourNewTileWillOpen, thingToOpen);
        Information.Text = message;
      }
      else
      {
        Information.Text = string.Empty;
      }
    }
    #endregion Methods
  }
}
