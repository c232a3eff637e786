/*
 * Holds shared selection colors and brushes as static members, and its private constructor
 * prevents instances. Active selection uses the built-in white color and brush. The default
 * selection is an opaque white built here. The non-active selection is an opaque blue with ARGB
 * 255, 51, 153, 255.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;


namespace MediaSourcesTV
{
    /// <summary>
    /// Summary description for MediaColors.
    /// </summary>
    public sealed class MediaColors
    {
        #region constructors and dtors
        private MediaColors()
        {
        }
        #endregion
		
        #region static members
        static private Color _DefaultSelectionColor = Color.FromArgb(255, 255, 255, 255);
        static public Color ActiveSelectionColor
        {
            // Returns the shared Colors.White, not _DefaultSelectionColor, though both are opaque
            // white.
            get { return Colors.White; }
        }
        /// <summary>
        /// Built from _DefaultSelectionColor, so this field must stay below it: static initializers
        /// run in text order, and moving it up would build the brush from a default, all-zero
        /// transparent color.
        /// </summary>
        static private Brush _DefaultSelection = new SolidColorBrush(_DefaultSelectionColor);

        static public Brush ActiveSelection
        {
            get { return Brushes.White; }
        }
        static public Color DefaultSelectionColor
        {
            get { return _DefaultSelectionColor; }
        }
        static public Brush DefaultSelection
        {
            get { return _DefaultSelection; }
        }
        static private Color _NonActiveSelectionColor = Color.FromArgb(255, 51, 153, 255);
        /// <summary>
        /// The same ordering rule applies: this brush depends on _NonActiveSelectionColor just
        /// above it.
        /// </summary>
        static private Brush _NonActiveSelection = new SolidColorBrush(_NonActiveSelectionColor);

        static public Color NonActiveSelectionColor
        {
            get { return _NonActiveSelectionColor; }
        }
        static public Brush NonActiveSelection
        {
            get { return _NonActiveSelection; }
        }
        #endregion
    }
}
