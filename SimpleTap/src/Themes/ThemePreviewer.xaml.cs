/*
 * Shows one theme as a clickable preview tile, made of a title label, a thumbnail loaded from an
 * image file, and a frame whose border colour marks selection. A click is passed to the Selected
 * delegate, which the owner assigns. The control never changes isSelected itself, so the owner
 * must set it on whichever previewer it picks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap.Themes
{
    /// <summary>
    /// Interaction logic for ThemePreviewer.xaml
    /// </summary>
    public partial class ThemePreviewer : UserControl
    {
        /// <summary>
        /// Backing flag for isSelected, changed only through its setter so that the border colour
        /// stays in step with it.
        /// </summary>
        private bool m_Selected = false;

        #region Associated Theme
        public string Title
        {
            // Title keeps no field of its own; it reads and writes the label's content directly.
            get { return ThemeName.Content.ToString(); }
            set { ThemeName.Content = value; }
        }

        public Theme AssociatedTheme { get; set; }

        #endregion
        #region Events and Handlers
        /// <summary>
        /// One delegate field backs both the Selected property and the private event accessors.
        /// Assigning Selected therefore replaces any handlers that were added through the event.
        /// </summary>
        ThemeSelectedControlHandler ci = null;

        public ThemeSelectedControlHandler Selected
        {
            get { return ci; }
            set { ci = value; }
        }

        public bool isSelected
        {
            get { return m_Selected; }
            set 
            {
                m_Selected = value;
                // Selection shows only as border colour: orange when selected, transparent
                // otherwise.
                if (m_Selected)
                {
                    //common outer border
                    SelectionFrame.BorderBrush = Brushes.Orange;
                }
                else
                {
                    //common outer border 
                    SelectionFrame.BorderBrush = Brushes.Transparent;
                }
            }
        }
        private event ThemeSelectedControlHandler m_UserSelectedControlEvent
        {
            add { ci += value; }
            remove { ci -= value; }
        }
        #endregion

        #region Constructor
        public ThemePreviewer()
        {
            InitializeComponent();
        }
        #endregion
        #region SetThumbnailImage(string file)

        /// <summary>
        /// Returns true only when the file exists, decodes to a bitmap and is handed to the
        /// thumbnail. An empty name, a missing file or any exception is logged and returns false,
        /// and the current thumbnail is left as it was.
        /// </summary>
        public bool SetThumbnailImage(string file)
        {
            bool filled = false;
            try
            {
                if (!string.IsNullOrEmpty(file) && System.IO.File.Exists(file))
                {
                    System.Drawing.Bitmap img = null;
                    System.IO.FileStream fs = System.IO.File.OpenRead(file);
                    if (fs != null)
                    {
                        img = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromStream(fs);
                        fs.Close();
                    }
                    if (img != null)
                    {
                        ImageUtilities.setImage(ref thumbnail, img);
                        filled = true;
                    }
                }
                else
                {
                    // This branch is also reached when the name is set but no file exists.
                    Evritra.TELREVEX.Core.Logging.CLog.writeError("filename of image is null or empty", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return filled;
        }
        #endregion

        #region Events
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Fires only when a delegate is assigned. Passing this tells the handler which
            // previewer was clicked.
            if (sender != null && e != null && this.Selected != null)
            {
                //Call theme selection
                Selected(this, e);
            }
        }
        
        #endregion


    }
}
