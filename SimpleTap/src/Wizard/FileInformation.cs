/*
 * Holds what the UI shows for one program, file or bookmark: its paths, display name, last access
 * time and icon. Each constructor fills these in from a shortcut and its target, a bare file path,
 * or a BookmarkData. The icon comes either from the file's associated system icon or from a
 * default bookmark icon that is built lazily. Only FileIcon raises PropertyChanged, so bindings
 * refresh when the icon is set. CompareTo orders instances by display name.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Evritra.SimpleTap.Wizard
{
    /// <summary>
    /// The FileInformation Class encapsulates information about files for programs.
    /// </summary>
    public class FileInformation : IComparable<FileInformation>, INotifyPropertyChanged
    {
        // The name of a shortcut file (eg. Calculator).
        private String shortcutPath;
        public String ShortcutPath { get { return shortcutPath; } set { shortcutPath = value; } }

        // The name of the file to which the shortcut points (eg. calc.exe).
        private String filePath;
        public String FilePath { get { return filePath; } set { filePath = value; } }

        // The name that gets displayed in the UI.
        private String displayName;
        public String DisplayName { get { return displayName; } set { displayName = value; } }

        // Date when the user last launched this item
        private DateTime dateLastAccessed;
        public DateTime DateLastAccessed { get { return dateLastAccessed; } set { dateLastAccessed = value; } }

        // Icon that should be displayed
        private ImageSource fileIcon;
        public ImageSource FileIcon 
        { 
            get 
            { 
                return fileIcon; 
            } 
            set 
            {
                fileIcon = value;
                Notify("FileIcon");
            } 
        }

        // Default icon used for bookmarks
        private ImageSource _defaultBookmarkIcon;
        /// <summary>
        /// Built on first read from the icon that NativeMethods.GetIcon returns for a fixed file
        /// name, converted to a 16 by 16 WPF bitmap. It is then cached in this instance for later
        /// reads.
        /// </summary>
        public ImageSource DefaultBookmarkIcon
        {
            get
            {
                if (null == _defaultBookmarkIcon)
                {
                    var icon = Evritra.SimpleTapResources.NativeMethods.GetIcon("invalid.html", false);
                    _defaultBookmarkIcon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                                               icon.Handle,
                                               System.Windows.Int32Rect.Empty,
                                               System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(16, 16));
                }

                return _defaultBookmarkIcon;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string propName)
        {
            // With no handler attached, setting FileIcon only stores the value.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #region Constructors

        public FileInformation(String strShortcutPath, String strFilePath, DateTime dateLastAccessed)
        {
            ShortcutPath = strShortcutPath;
            FilePath = strFilePath;
            DateLastAccessed = dateLastAccessed;
            // The display name comes from the shortcut, not its target. For example, a shortcut
            // Calculator.lnk pointing to calc.exe shows as Calculator.
            DisplayName = System.IO.Path.GetFileNameWithoutExtension(strShortcutPath);

            getImageSourceFromFilePath(FilePath);
        }

        public FileInformation(String filePath)
        {
            // A missing file returns before any assignment. Every field then keeps its default:
            // null paths and name, DateTime.MinValue and no icon.
            if (!System.IO.File.Exists(filePath))
            {
                return;
            }

            ShortcutPath = filePath;
            FilePath = filePath;
            DateLastAccessed = DateTime.Now;
            DisplayName = System.IO.Path.GetFileNameWithoutExtension(filePath);

            getImageSourceFromFilePath(FilePath);
        }

        public FileInformation(BookmarkData bookmark)
        {
            ShortcutPath = bookmark.Location;
            FilePath = bookmark.Location;
            DateLastAccessed = DateTime.Now;
            DisplayName = bookmark.Title;
            // Bookmarks skip the associated-icon lookup and take the default bookmark icon
            // instead.
            FileIcon = DefaultBookmarkIcon;
        }

        #endregion

        public int CompareTo(FileInformation fileInfo)
        {
            // Uses a culture-sensitive comparison of display names, and a null name sorts before
            // any non-null one.
            return String.Compare(DisplayName, fileInfo.displayName);
        }

        private ImageSource getImageSourceFromFilePath(String strFilePath)
        {
            ImageSource iconImage = null;

            if (System.IO.File.Exists(FilePath))
            {
                // FileIcon is set inside the using block, before the extracted System.Drawing icon
                // is disposed. If no file exists or no icon is extracted, FileIcon keeps its
                // previous value.
                using (System.Drawing.Icon sysicon = System.Drawing.Icon.ExtractAssociatedIcon(FilePath))
                {
                    if (null != sysicon)
                        FileIcon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                                    sysicon.Handle,
                                    new System.Windows.Int32Rect(),
                                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()
                                    );
                }
            }

            return iconImage;
        }
    }
}
