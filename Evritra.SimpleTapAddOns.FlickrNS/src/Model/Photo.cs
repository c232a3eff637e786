/*
 * Holds one photo record as plain fields with get/set properties: identifiers, owner and title,
 * three privacy flags kept as strings, a source URL with pixel width and height for each of seven
 * sizes, a description, tags, a user name and two bool flags. Every setter stores its value
 * unchanged except UserName, which prepends "From ". Nothing here fetches or validates data;
 * widths and heights stay 0 and strings stay null until a caller sets them.
 */
namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    public class Photo
    {
        /// <summary>
        /// Id, owner, secret, server and farm are all stored as text exactly as given; nothing here
        /// checks their format.
        /// </summary>
        string id;
        string owner;
        string secret;
        string server;
        string title;
        /// <summary>
        /// The privacy flags are strings, not bools, so whatever text is set, for example "1" or
        /// "0", is returned as-is.
        /// </summary>
        string isPublic;
        string isFriend;
        string isFamily;
        string farm;
        /// <summary>
        /// Each size has three fields, a source string plus width and height ints; the ints start
        /// at 0 and stay 0 for any size that is never filled.
        /// </summary>
        string squareSource;
        int squareWidth = 0;
        int squareHeight = 0;
        string thumbSource;
        int thumbWidth = 0;
        int thumbHeight = 0;
        string smallSource;
        int smallWidth = 0;
        int smallHeight = 0;
        /// <summary>
        /// The two medium sizes are kept apart under the names 500 and 640, each with its own
        /// source and dimensions.
        /// </summary>
        string medium500Source;
        int medium500Width = 0;
        int medium500Height = 0;
        string medium640Source;
        int medium640Width = 0;
        int medium640Height = 0;
        string largeSource;
        int largeWidth = 0;
        int largeHeight = 0;
        /// <summary>
        /// The original size follows the same pattern as the scaled ones; no field links it to
        /// them.
        /// </summary>
        string originalSource;
        int originalWidth = 0;
        int originalHeight = 0;
        string photoDescription;
        string photoTags;
        /// <summary>
        /// Holds the value already prefixed by the UserName setter.
        /// </summary>
        string userName;

        /// <summary>
        /// Both flags default to false and change only through ISExplore and ISYourStream; no code
        /// in this class reads them.
        /// </summary>
        bool m_ISExplore;
        bool m_ISYourStream;

        #region Public Proeprties
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public string Owner {
            get { return this.owner; }
            set { this.owner = value; }
        }

        public string Secret
        {
            get { return this.secret; }
            set { this.secret = value; }
        }

        public string Server
        {
            get { return this.server; }
            set { this.server = value; }
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public string IsPublic
        {
            get { return this.isPublic; }
            set { this.isPublic = value; }
        }

        public string IsFriend
        {
            get { return this.isFriend; }
            set { this.isFriend = value; }
        }

        public string IsFamily
        {
            get { return this.isFamily; }
            set { this.isFamily = value; }
        }

        public string Farm
        {
            get { return this.farm; }
            set { this.farm = value; }
        }

        public string SquareSource
        {
            get { return this.squareSource; }
            set { this.squareSource = value; }
        }

        /// <summary>
        /// Setting a width does not adjust the matching height or source; each of the three fields
        /// for a size is set on its own.
        /// </summary>
        public int SquareWidth
        {
            get { return this.squareWidth; }
            set { this.squareWidth = value; }
        }

        public int SquareHeight
        {
            get { return this.squareHeight; }
            set { this.squareHeight = value; }
        }

        public string ThumbSource
        {
            get { return this.thumbSource; }
            set { this.thumbSource = value; }
        }

        public int ThumbWidth
        {
            get { return this.thumbWidth; }
            set { this.thumbWidth = value; }
        }

        public int ThumbHeight
        {
            get { return this.thumbHeight; }
            set { this.thumbHeight = value; }
        }

        public string SmallSource {
            get { return this.smallSource; }
            set { this.smallSource = value; }
        }

        public int SmallWidth
        {
            get { return this.smallWidth; }
            set { this.smallWidth = value; }
        }

        public int SmallHeight
        {
            get { return this.smallHeight; }
            set { this.smallHeight = value; }
        }

        public string Medium500Source {
            get { return this.medium500Source; }
            set { this.medium500Source = value; }
        }

        public int Medium500Width
        {
            get { return this.medium500Width; }
            set { this.medium500Width = value; }
        }

        public int Medium500Height
        {
            get { return this.medium500Height; }
            set { this.medium500Height = value; }
        }

        public string Medium640Source
        {
            get { return this.medium640Source; }
            set { this.medium640Source = value; }
        }

        public int Medium640Width
        {
            get { return this.medium640Width; }
            set { this.medium640Width = value; }
        }

        public int Medium640Height
        {
            get { return this.medium640Height; }
            set { this.medium640Height = value; }
        }

        public string LargeSource
        {
            get { return this.largeSource; }
            set { this.largeSource = value; }
        }

        public int LargeWidth
        {
            get { return this.largeWidth; }
            set { this.largeWidth = value; }
        }

        public int LargeHeight
        {
            get { return this.largeHeight; }
            set { this.largeHeight = value; }
        }

        public string OriginalSource
        {
            get { return this.originalSource; }
            set { this.originalSource = value; }
        }

        public int OriginalWidth
        {
            get { return this.originalWidth; }
            set { this.originalWidth = value; }
        }

        public int OriginalHeight
        {
            get { return this.originalHeight; }
            set { this.originalHeight = value; }
        }

        public string PhotoDescription
        {
            get { return this.photoDescription; }
            set { this.photoDescription = value; }
        }

        public string PhotoTags
        {
            get { return this.photoTags; }
            set { this.photoTags = value; }
        }

        public string UserName {
            get { return this.userName; }
            // Adds the prefix on every set, so "alice" is stored as "From alice". Copying UserName
            // into another Photo gives "From From alice", and setting null stores "From " because
            // concatenation treats null as empty.
            set { this.userName = "From " + value; }
        }

        public bool ISExplore
        {
            set { m_ISExplore = value; }
            get { return m_ISExplore; }
        }

        public bool ISYourStream
        {
            set { m_ISYourStream = value; }
            get { return m_ISYourStream; }
        }
        #endregion
    }
}
