using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using Point = System.Windows.Point;

namespace Evritra.SimpleTap.AddonInfo
{
    /// <summary>
    /// One tile as its tile XML describes it (see TileLoader), with what the user changed since,
    /// kept under HKCU Software\Evritra\SimpleTap\TileRegistryKey. Images are System.Drawing
    /// images, so the catalogue loads without WPF.
    /// </summary>
    public class TileInfo
    {
        /// <summary>
        /// Tiles the first launch puts on one workspace before it moves on to the next.
        /// </summary>
        private const int MaxTileCount = 12;

        /// <summary>
        /// Tiles are 100 pixels square (the default layout's pitch is 140 with the gaps).
        /// </summary>
        private const int TileSize = 100;

        private string m_backgroundColor;
        private string m_toggleBackgroundColor;

        public TileInfo()
        {
            Order = -1;
            JoinedGroup = -1;
            Show = true;
            StringTable = new StringDictionary();
        }

        public Guid ID { get; set; }
        public string Company { get; set; }
        public string TileName { get; set; }

        /// <summary>
        /// The label the user sees; a renamed tile keeps its new label here.
        /// </summary>
        public string Description { get; set; }

        public TileType Type { get; set; }
        public SpecialLauncherTile SpecialLauncherType { get; set; }

        /// <summary>
        /// The program or document a launcher starts, the add-on's DLL (beside the tile XML), the
        /// third-party DLL's name without ".dll", or the name of a built-in tile ("volume", ...).
        /// </summary>
        public string Assembly { get; set; }

        /// <summary>
        /// A launcher's command line; the address a browser tile opens.
        /// </summary>
        public string Parameters { get; set; }

        public string PluginType { get; set; }
        public string ThirdPartyClassName { get; set; }

        /// <summary>
        /// The tile XML the tile was read from or is stored in.
        /// </summary>
        public string XmlFileName { get; set; }

        public int Workspace { get; set; }

        /// <summary>
        /// Sort position among the tiles; -1 for none (then DateAdded sorts).
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// The group of joined tiles this tile is in; -1 for none.
        /// </summary>
        public int JoinedGroup { get; set; }

        /// <summary>
        /// Milliseconds the tile waits before it flies in.
        /// </summary>
        public int DelayFlyin { get; set; }

        public bool Show { get; set; }
        public bool Tablet { get; set; }
        public bool EvritraDefault { get; set; }
        public bool CriticalToggle { get; set; }
        public bool IsUserCreatedTile { get; set; }
        public bool Deleted { get; set; }
        public bool HasBeenAligned { get; set; }
        public bool PointDefaultSetForAlignment { get; set; }
        public DateTime DateAdded { get; set; }
        public Version TileVersion { get; set; }

        /// <summary>
        /// Culture or region names (en-US, US, ...) separated by ';'; empty for every culture.
        /// </summary>
        public string Cultures { get; set; }

        /// <summary>
        /// The icon's image file, relative to the tile XML or a full path.
        /// </summary>
        public string AltImage { get; set; }

        /// <summary>
        /// The icon's image file for a toggle that is on.
        /// </summary>
        public string ToggleAltImage { get; set; }

        public System.Drawing.Image Image { get; set; }
        public System.Drawing.Image ToggleImage { get; set; }
        public System.Drawing.Image BackgroundImage { get; private set; }
        public System.Drawing.Image ToggleBackgroundImage { get; private set; }

        /// <summary>
        /// A colour name (Blue, teal, ...) or RRGGBB; setting it makes BackgroundImage.
        /// </summary>
        public string BackgroundColor
        {
            get { return m_backgroundColor; }
            set
            {
                m_backgroundColor = value;
                BackgroundImage = getTileToggleBackgroundColor(value);
            }
        }

        public string ToggleBackgroundColor
        {
            get { return m_toggleBackgroundColor; }
            set
            {
                m_toggleBackgroundColor = value;
                ToggleBackgroundImage = getTileToggleBackgroundColor(value);
            }
        }

        /// <summary>
        /// The strings handed to the tile's add-on; keys ignore case.
        /// </summary>
        public StringDictionary StringTable { get; set; }

        public ContainedBrowserSettings ContainedBrowser { get; set; }

        /// <summary>
        /// Where the tile is placed when created; (0,0) lets the workspace find a free place.
        /// </summary>
        public Point m_InitLocation;

        /// <summary>
        /// Where aligning the tiles moves this tile.
        /// </summary>
        public Point m_pointDefault;

        public string TileLabel
        {
            get { return String.IsNullOrEmpty(Description) ? TileName : Description; }
        }

        /// <summary>
        /// The tile's key under HKCU Software\Evritra\SimpleTap (and under each saved pattern).
        /// </summary>
        public string TileRegistryKey
        {
            get { return @"Add-ons\" + Company + @"\" + TileName; }
        }

        public bool IsApplicableToCulture
        {
            get
            {
                if (String.IsNullOrEmpty(Cultures))
                {
                    return true;
                }

                string culture = CultureInfo.CurrentUICulture.Name;
                string region = "";
                try
                {
                    region = RegionInfo.CurrentRegion.Name;
                }
                catch (ArgumentException)
                {
                    // The invariant culture has no region.
                }

                foreach (string name in Cultures.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string trimmed = name.Trim();
                    if (String.Equals(trimmed, culture, StringComparison.OrdinalIgnoreCase) ||
                        String.Equals(trimmed, region, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void setPointDefaultForAlignment(Point point)
        {
            m_pointDefault = point;
            PointDefaultSetForAlignment = true;
        }

        public static int GetMaxTileCount()
        {
            return MaxTileCount;
        }

        /// <summary>
        /// The default layout is a centred grid about as wide as it is high: 12 tiles go 4 to a
        /// row in 3 rows. Never less than 1.
        /// </summary>
        public static int GetNumberOfTilesPerRow(int tilesTotal)
        {
            return Math.Max(1, (int)Math.Ceiling(Math.Sqrt(tilesTotal)));
        }

        public static int GetNumberOfTilesPerColumn(int tilesTotal)
        {
            int perRow = GetNumberOfTilesPerRow(tilesTotal);
            return Math.Max(1, (tilesTotal + perRow - 1) / perRow);
        }

        /// <summary>
        /// A tile background of one colour: a colour name or RRGGBB (with or without '#'). Null for
        /// an empty or unknown colour.
        /// </summary>
        public static System.Drawing.Image getTileToggleBackgroundColor(string color)
        {
            if (String.IsNullOrEmpty(color))
            {
                return null;
            }

            Color fill;
            string hex = color.TrimStart('#');
            int rgb;
            if (hex.Length == 6 && Int32.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
            {
                fill = Color.FromArgb(255, Color.FromArgb(rgb));
            }
            else
            {
                fill = Color.FromName(color);
                if (!fill.IsKnownColor)
                {
                    return null;
                }
            }

            Bitmap background = new Bitmap(TileSize, TileSize);
            using (Graphics g = Graphics.FromImage(background))
            {
                g.Clear(fill);
            }
            return background;
        }
    }
}
