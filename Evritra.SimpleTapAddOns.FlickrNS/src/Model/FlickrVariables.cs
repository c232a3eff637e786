namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Shared settings and session values for the flickr add-on.
    /// </summary>
    public static class FlickrVariables
    {
        /// <summary>
        /// flickr API URL
        /// </summary>
        public const string FlickrAPIURL = @"https://api.flickr.com/services/rest/?api_key=";

        /// <summary>
        /// flickr upload URL
        /// </summary>
        public const string FlickrUploadURL = @"https://api.flickr.com/services/upload/";

        /// <summary>
        /// flickr URL
        /// </summary>
        public const string FlickrURL = @"http://www.flickr.com";

        /// <summary>
        /// frob URL
        /// </summary>
        public const string FrobURL = @"https://secure.flickr.com/services/rest?api_key=";

        /// <summary>
        /// Flickr Auth URl
        /// </summary>
        public static string FlickrGenralAuthURL = @"http://www.flickr.com/services/auth?api_key=";

        /// <summary>
        /// Flickr Auth URl
        /// </summary>
        public static string FlickrForceAuthURL = @"http://www.flickr.com/services/auth/fresh?api_key=";

        /// <summary>
        /// flickr newly authorized URL
        /// </summary>
        public const string FlickrNewlyAuthURL = @"http://www.flickr.com/?fy=1";

        /// <summary>
        /// flickr logout URL
        /// </summary>
        public const string FlickrLogoutURL = @"http://www.flickr.com/logout.gne?y=1";

        /// <summary>
        /// flickr confirm logout URL
        /// </summary>
        public const string FlickrConfirmLogoutURL = @"http://www.flickr.com/logout_ok.gne?y=1";

        /// <summary>
        /// flickr after login URL
        /// </summary>
        public const string AfterLoginURL = @"http://www.flickr.com/services/auth/";

        /// <summary>
        /// flickr buddy icon URl
        /// </summary>
        public const string BuddyIconURl = @"http://www.flickr.com/images/buddyicon.jpg";

        /// <summary>
        /// selected auth URL
        /// </summary>
        private static string flickrAuthURL = FlickrAPIURL;

        /// <summary>
        /// Square label
        /// </summary>
        public const string SquareLabel = "Square";

        /// <summary>
        /// Thumbnail label
        /// </summary>
        public const string ThumbLabel = "Thumbnail";

        /// <summary>
        /// Small label
        /// </summary>
        public const string SmallLabel = "Small";

        /// <summary>
        /// Medium label
        /// </summary>
        public const string MediumLabel = "Medium";

        /// <summary>
        /// Medium 640 label
        /// </summary>
        public const string Medium640Label = "Medium 640";

        /// <summary>
        /// Large label
        /// </summary>
        public const string LargeLabel = "Large";

        /// <summary>
        /// Original label
        /// </summary>
        public const string OriginalLabel = "Original";

        /// <summary>
        /// Square size
        /// </summary>
        public const string SquareSize = "75*75";

        /// <summary>
        /// Thumb size.
        /// </summary>
        public const string ThumbSize = "75*100";

        /// <summary>
        /// Small size
        /// </summary>
        public const string SmallSize = "180*240";

        /// <summary>
        /// Medium size.
        /// </summary>
        public const string MediumSize = "375*500";

        /// <summary>
        /// Medium 640 size.
        /// </summary>
        public const string Medium640Size = "480*640";

        /// <summary>
        /// Large size
        /// </summary>
        public const string LargeSize = "750*1000";

        /// <summary>
        /// Slide Show Seconds
        /// </summary>
        public const int SlideshowSeconds = 4;

        /// <summary>
        /// combobox default item
        /// </summary>
        public const int ComboboxDefaultItem = 3;

        /// <summary>
        /// Enlarge image size
        /// </summary>
        public const int EnlargeImageSize = 435;

        /// <summary>
        /// Slide show image size
        /// </summary>
        public const int SlideShowImageSize = 475;

        /// <summary>
        /// Error Cancel String when there is no internet and no cache available
        /// </summary>
        public const string NetFailureCancel = "navCancelContainer";

        /// <summary>
        /// Check Connection
        /// </summary>
        public const string NetFailureConnection = "checkConnection";

        /// <summary>
        /// Error Body
        /// </summary>
        public const string NetFailureError = "Error Body";

        /// <summary>
        /// Upload Image Size
        /// </summary>
        public const int UploadImageSize = 2097152;

        /// <summary>
        /// Colours for the enlarged-image browser, in HTML hex form.
        /// </summary>
        public const string EnlargeBrowserBgColor = "#000000";
        public const string EnlargeBrowserFgColor = "#FFFFFF";
        /// <summary>
        /// Height in pixels of the enlarged-image browser strip.
        /// </summary>
        public const int EnlargeBrowserHeight = 50;

        #region Public Property

        /// <summary>
        /// Gets or sets the API key.
        /// </summary>
        /// <value>The API key.</value>
        public static string ApiKey
        {
            // Read by every signed call; it must be set before any request is built.
            get { return apiKey; }
            set { apiKey = value; }
        }

        /// <summary>
        /// Gets or sets the API secret.
        /// </summary>
        /// <value>The API secret.</value>
        public static string ApiSecret
        {
            // Prepended to every signature string and never sent in a URL.
            get { return apiSecret; }
            set { apiSecret = value; }
        }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>The token.</value>
        public static string Token
        {
            // Empty until GetAuthToken or CheckAuthToken fills it; signed calls made before then
            // send an empty auth_token.
            get { return token; }
            set { token = value; }
        }

        /// <summary>
        /// Gets or sets the user permissions.
        /// </summary>
        /// <value>The user permissions.</value>
        public static string Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public static string Username
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        public static string Nsid
        {
            get { return nsid; }
            set { nsid = value; }
        }

        /// <summary>
        /// Gets or sets the fullname.
        /// </summary>
        /// <value>The fullname.</value>
        public static string Fullname
        {
            get { return fullname; }
            set { fullname = value; }
        }

        /// <summary>
        /// Gets or sets the frob token.
        /// </summary>
        /// <value>The frob token.</value>
        public static string FrobToken
        {
            // Must hold the frob before GetAuthToken is called, because that value is both signed
            // and sent.
            get { return frobToken; }
            set { frobToken = value; }
        }

        /// <summary>
        /// Gets or sets the page.
        /// </summary>
        /// <value>The page.</value>
        public static string Page
        {
            // Paging values are kept as strings, so callers convert them before any arithmetic.
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// Gets or sets the pages.
        /// </summary>
        /// <value>The pages.</value>
        public static string Pages
        {
            get { return pages; }
            set { pages = value; }
        }

        /// <summary>
        /// Gets or sets the perpage.
        /// </summary>
        /// <value>The perpage.</value>
        public static string Perpage
        {
            get { return perpage; }
            set { perpage = value; }
        }

        /// <summary>
        /// Gets or sets the total.
        /// </summary>
        /// <value>The total.</value>
        public static string Total
        {
            get { return total; }
            set { total = value; }
        }

        /// <summary>
        /// Gets or sets the process flag.
        /// </summary>
        /// <value>The process flag.</value>
        public static string ProcessFlag
        {
            get { return processFlag; }
            set { processFlag = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [logout].
        /// </summary>
        /// <value><c>true</c> if [logout]; otherwise, <c>false</c>.</value>
        public static bool Logout
        {
            // Starts false; nothing shown here resets it after it is set.
            get { return logout; }
            set { logout = value; }
        }

        /// <summary>
        /// Gets or sets the page limit.
        /// </summary>
        /// <value>The page limit.</value>
        public static int PageLimit
        {
            // Starts at 0, so it must be set before it is used as a limit.
            get { return pageLimit; }
            set { pageLimit = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [net status].
        /// </summary>
        /// <value><c>true</c> if [net status]; otherwise, <c>false</c>.</value>
        public static bool NetStatus
        {
            // Starts true; only MakeWebRequest changes it, and only to false after a failed DNS
            // check.
            get { return netStatus; }
            set { netStatus = value; }
        }

        /// <summary>
        /// Gets the cmb items.
        /// </summary>
        /// <value>The cmb items.</value>
        public static List<string> CmbItems
        {
            // Has no setter, so callers can change the items but never replace the list itself.
            get { return cmbItems; }
        }

        /// <summary>
        /// Gets or sets flickr authentication URL.
        /// </summary>
        /// <value>The flickr authentication URL.</value>
        public static string FlickrAuthURL
        {
            // Starts as FlickrAPIURL and can be switched to another auth address at run time.
            get { return flickrAuthURL; }
            set { flickrAuthURL = value; }
        }
        #endregion

        #region Private Variable
        /// <summary>
        /// public API Key
        /// </summary>
        private static string apiKey = @"YOUR_FLICKR_API_KEY";

        /// <summary>
        /// Private API Key
        /// </summary>
        private static string apiSecret = @"YOUR_FLICKR_API_SECRET";

        /// <summary>
        /// User Authentication token
        /// </summary>
        private static string token = @"";

        /// <summary>
        /// User permission
        /// </summary>
        private static string permissions = @"";

        /// <summary>
        /// Username
        /// </summary>
        private static string username = @"";

        /// <summary>
        /// NSID
        /// </summary>
        private static string nsid = @"";

        /// <summary>
        /// FullName
        /// </summary>
        private static string fullname = @"";

        /// <summary>
        /// Frob Token
        /// </summary>
        private static string frobToken = string.Empty;

        /// <summary>
        /// Page to display
        /// </summary>
        private static string page = string.Empty;

        /// <summary>
        /// total pages
        /// </summary>
        private static string pages = string.Empty;

        /// <summary>
        /// Page limit
        /// </summary>
        private static string perpage = string.Empty;

        /// <summary>
        /// Total photos
        /// </summary>
        private static string total = string.Empty;

        /// <summary>
        /// Process flag.
        /// </summary>
        private static string processFlag;

        /// <summary>
        /// Flickr logout flag
        /// </summary>
        private static bool logout = false;

        /// <summary>
        /// Page limit
        /// </summary>
        private static int pageLimit = 0;

        /// <summary>
        /// net status
        /// </summary>
        private static bool netStatus = true;

        /// <summary>
        /// all combobox items list
        /// </summary>
        private static List<string> cmbItems = new List<string>();

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes static members of the <see cref="FlickrVariables" /> class.
        /// </summary>
        static FlickrVariables()
        {
            // The order here is the order shown in the size list; ComboboxDefaultItem indexes into
            // it, so index 3 selects MediumSize.
            cmbItems.Add(SquareSize);
            cmbItems.Add(ThumbSize);
            cmbItems.Add(SmallSize);
            cmbItems.Add(MediumSize);
            cmbItems.Add(Medium640Size);
            // Original has no size entry, so this list has one item fewer than the labels above
            // it.
            cmbItems.Add(LargeSize);
        }
        #endregion
    }
}
