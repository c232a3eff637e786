/*
 * Holds the string and numeric constants shared across the add-on. The shown code uses them as
 * property names passed to PropertyChanged and as keys looked up in the host string table through
 * Wikipedia_Impl.RetrieveCultureInfo. They also serve as labels and messages handed to
 * CLog.writeException, and as the HTTP verbs, content type and error message of
 * WikipediaWebRequest. Because they are const, their values are compiled into every assembly that
 * references them.
 */
namespace Evritra.SimpleTapAddOns.Wikipedia
{
    public static class Constants
    {
        #region iMouse button string constants

        public const string m_NavCancelContainer = "navCancelContainer";

        public const string m_CheckConnection = "checkConnection";

        public const string m_ErrorBody = "Error Body";

        # endregion

        public const int m_ReducescreenResolution = 120;

        public const string selectionChangedString = "SelectionChanged";

        public const string movesFocusString = "MovesFocus";

        public const string targetControlString = "TargetControl";

        public const string seachMethodExceptionMessage = "SeachMethod cannot be null.";

        public const string minTypedCharactersString = "MinTypedCharacters";

        public const string maxResultsString = "MaxResults";

        /// <summary>
        /// These must equal the SelectedItem and SelectedValue property names, because bindings
        /// match PropertyChanged notifications by name.
        /// </summary>
        public const string selectedItemString = "SelectedItem";

        public const string selectedValueString = "SelectedValue";

        /// <summary>
        /// These are keys, not address text: Suggest looks both up with RetrieveCultureInfo and
        /// joins the results ahead of the typed text. StringDictionary matches them without regard
        /// to case.
        /// </summary>
        public const string searchUrlPart1 = "SearchUrlPart1";

        public const string searchUrlPart2 = "SearchUrlPart2";

        public const string btncloseClickEvent = "btnclose_Click Event";

        public const string btnBackClickEvent = "btnBack_Click Event";

        public const string btnForwardClickEvent = "btnForward_Click Event";

        public const string btnRefreshClickEvent = "btnRefresh_Click Event";

        public const string backButtonString = "BackButton";

        public const string nextButtonString = "NextButton";

        public const string refreshButtonString = "RefreshButton";

        public const string closeButtonString = "Close";

        public const string newWebBrowserLoadCompletedEvent = "newWebBrowser_LoadCompleted Event";

        public const string unhandledExceptionString = "Unhandled exception";

        public const string initializeMethod = "Initialize Method";

        public const string showUIMethod = "ShowUI Method";

        public const string noCultureInfo = "Unable to retrieve Culture Info";

        public const string retrieveCultureInfoMethod = "RetrieveCultureInfo Method";

        public const string closeString = "Close";

        public const string searchTermString = "SearchTerm";

        public const string languageSelectionString = "LanguageSelection";

        public const string searchString = "Search";

        public const string wikipediaUIConstructor = "Wikipedia_UI Constructor";

        public const string countryCodeString = "CountryCode";

        public const string getlanguagesMethod = "Getlanguages Method";

        public const string navigateUriPart1 = "http://";

        public const string navigateUriPart2 = ".wikipedia.org/wiki/";

        public const string btnSearchClickEvent = "btnSearch_Click Event";

        public const string searchMethod = "Search Method";

        /// <summary>
        /// Thrown by the two-argument WikipediaWebRequest constructor for any verb other than
        /// getString, postString or deleteString. String.Equals compares ordinally, so "get" is
        /// rejected.
        /// </summary>
        public const string exceptionString = "Invalid Method Type";

        /// <summary>
        /// Content type that WikipediaWebRequest sets when it writes a request body.
        /// </summary>
        public const string contentTypeString = "application/x-www-form-urlencoded";

        public const string wikipediaWebRequestSingleArgumentConstructor = "WikipediaWebRequest Single Argument Constructor";

        public const string getString = "GET";

        public const string postString = "POST";

        public const string deleteString = "DELETE";

        public const string wikipediaWebRequestThreeArgumentsConstructor = "WikipediaWebRequest Three Arguments Constructor";

        public const string getResponseMethod = "GetResponse Method";

        public const string navigateUriPart3 = "Special:Search?search=";

        public const string navigateUriPart4 = "&go=GO";
    }
}
