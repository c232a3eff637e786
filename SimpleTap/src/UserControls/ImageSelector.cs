/*
 * Lets the user pick one image file in a Windows Forms open dialog that starts in the user's
 * Pictures folder, and keeps the chosen path. The default constructor opens the dialog at once, so
 * the result is ready when construction returns. SelectedFile is an empty string after a cancel,
 * never null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Evritra.SimpleTapResources.StringTables;

namespace Evritra.SimpleTap.UserControls
{
    /// <summary>
    /// Lets the user pick an image file from disk
    /// </summary>
    public class ImageSelector
    {
        #region Const variables

        /// <summary>
        /// Inserted into the localized browseImageFiles text with string.Format. The part after the
        /// bar is the pattern list the dialog matches files against.
        /// </summary>
        private const string imageFormatExtensions = "(*.ico;*.png;*.gif;*.jpg;*.jpeg)|*.ico;*.png;*.gif;*.jpg;*.jpeg";

        #endregion

        #region Constructors/Destructor

        public ImageSelector()
            : this(true)
        {
            // Bubble to the other constructor
        }

        /// <summary>
        /// Passing false skips the dialog until Browse is called.
        /// </summary>
        public ImageSelector(bool initializeBrowse)
        {
            SelectedFile = string.Empty;

            if (initializeBrowse)
            {
                Browse();
            }
        }

        #endregion

        #region Public Methods

        public void Browse()
        {
            // The ?? keeps SelectedFile non-null even if the browse result were null.
            SelectedFile = BrowseForImages() ?? string.Empty;
        }

        #endregion

        #region Private Methods

        private string OpenBrowse(string initialDir, string filter)
        {
            string selected = string.Empty;

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = filter;

            // The start folder is set only when it exists; otherwise the dialog uses its own
            // default.
            if (Directory.Exists(initialDir))
            {
                dialog.InitialDirectory = initialDir;
            }

            // Anything other than OK, such as Cancel, returns the empty string.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                selected = dialog.FileName;
            }

            return selected;
        }

        private string BrowseForImages()
        {
            string picturesDir = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            string filter = string.Format(CultureInfo.CurrentCulture, StringTable.browseImageFiles, imageFormatExtensions);

            return OpenBrowse(picturesDir, filter);
        }

        #endregion

        #region Properties

        public string SelectedFile { get; private set; }

        #endregion
    }
}
