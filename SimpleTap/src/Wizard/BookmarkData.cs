using System;

namespace Evritra.SimpleTap.Wizard
{
    /// <summary>
    /// This class wraps the parameters we need to correctly initialize the Browser Component when opening [and closing] URLs.
    /// </summary>
    public class BookmarkData
    {
        #region Properties

        /// <summary>
        /// This isn't _required_ but it is strongly encouraged to have it, should the user want to view it on the homescreen.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// This is the only _required_ parameter of this class. Without it, the component won't be able to close itself when returning home.
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// This is an optional parameter that can be used to change up the icon that accompanies the BrowserComponent. 
        /// </summary>
        public string ImagePath { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// All three properties start as empty strings, so a bookmark built this way has no
        /// Location.
        /// </summary>
        public BookmarkData()
            : this(String.Empty, String.Empty, String.Empty)
        { }

        /// <summary>
        /// Null arguments become empty strings. The setters are private, so no property is ever
        /// null after construction and callers can read them without null checks.
        /// </summary>
        public BookmarkData(string title, string location, string imagePath)
        {
            Title = title ?? String.Empty;
            Location = location ?? String.Empty;
            ImagePath = imagePath ?? String.Empty;
        }

        #endregion
    }
}
