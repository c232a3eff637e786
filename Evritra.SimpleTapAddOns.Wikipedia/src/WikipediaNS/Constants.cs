namespace Evritra.SimpleTapAddOns.WikipediaNS
{
    #region Constants classes

    /// <summary>
    /// Wikipedia add ons consatants
    /// </summary>
    public static class Constants
    {
        #region "Constant string literals - XAML"
        /// <summary>
        /// Navigation Cancel Container String
        /// </summary>
        public const string StrNavCancelContainer = "navCancelContainer";

        /// <summary>
        /// Check connection button string
        /// </summary>
        public const string StrCheckConnection = "checkConnection";

        /// <summary>
        /// Error body string
        /// </summary>
        public const string StrErrorBody = "Error Body";

        /// <summary>
        /// Selectedindex string
        /// </summary>
        public const string StrSelectedIndex = "SelectedIndex";

        /// <summary>
        /// Selection changed event string
        /// </summary>
        public const string StrSelectionChanged = "SelectionChanged";

        /// <summary>
        /// Moves focus string.
        /// </summary>
        public const string StrMovesFocus = "MovesFocus";

        /// <summary>
        /// Target control string.
        /// </summary>
        public const string StrTargetControl = "TargetControl";

        /// <summary>
        /// Minimum typed characters string.
        /// </summary>
        public const string StrMinTypedCharacters = "MinTypedCharacters";

        /// <summary>
        /// Maximum results string.
        /// </summary>
        public const string StrMaxResults = "MaxResults";

        /// <summary>
        /// Selected item string.
        /// </summary>
        public const string StrSelectedItem = "SelectedItem";

        /// <summary>
        /// Selected Value string.
        /// </summary>
        public const string StrSelectedValue = "SelectedValue";

        /// <summary>
        /// The Search Url part1 string.
        /// </summary>
        public const string StrSearchUrlPart1 = "SearchUrlPart1";

        /// <summary>
        /// The Search Url part2 string.
        /// </summary>
        public const string StrSearchUrlPart2 = "SearchUrlPart2";

        /// <summary>
        /// Back Button string
        /// </summary>
        public const string StrBackButton = "BackButton";

        /// <summary>
        /// Next Button string
        /// </summary>
        public const string StrNextButton = "NextButton";

        /// <summary>
        /// Refresh Button string.
        /// </summary>
        public const string StrRefreshButton = "RefreshButton";

        /// <summary>
        /// Close button string.
        /// </summary>
        public const string StrCloseButton = "Close";

        /// <summary>
        /// Close button string.
        /// </summary>
        public const string StrClose = "Close";

        /// <summary>
        /// Search string.
        /// </summary>
        public const string StrSearchTerm = "SearchTerm";

        /// <summary>
        /// Language Selection string.
        /// </summary>
        public const string StrLanguageSelection = "LanguageSelection";

        /// <summary>
        /// Search button string.
        /// </summary>
        public const string StrSearch = "Search";

        /// <summary>
        /// Country code given region string.
        /// </summary>
        public const string StrCountryCode = "CountryCode";
        #endregion

        #region "Constant string literals - non-XAML "
        /// <summary>
        /// Navigation Uri Part1 string
        /// </summary>
        public const string StrNavigateUriPart1 = "http://";

        /// <summary>
        /// Navigation Uri Part2 string
        /// </summary>
        public const string StrNavigateUriPart2 = ".wikipedia.org/wiki/";

        /// <summary>
        /// Invalid method exception string
        /// </summary>
        public const string StrException = "Invalid Method Type";

        /// <summary>
        /// Content-Type value
        /// </summary>
        public const string StrContentTypeFormat = "application/x-www-form-urlencoded";

        /// <summary>
        /// HTTP GET string
        /// </summary>
        public const string StrGet = "GET";

        /// <summary>
        /// HTTP POST string
        /// </summary>
        public const string StrPost = "POST";

        /// <summary>
        /// HTTP DELETE string
        /// </summary>
        public const string StrDelete = "DELETE";

        /// <summary>
        /// Navigate Uri part3 string.
        /// </summary>
        public const string StrNavigateUriPart3 = "Special:Search?search=";

        /// <summary>
        /// Navigate Uri part4 string.
        /// </summary>
        public const string StrNavigateUriPart4 = "&go=GO";

        /// <summary>
        /// Html InnerText first part string.
        /// </summary>
        public const string StrHtmlInnerTextFirst = "<html><body><br/><br/><br/><br/><br/><br/>";

        /// <summary>
        /// Html InnerText second part string.
        /// </summary>
        public const string StrHtmlInnerTextSecond = "</body></html>";

        /// <summary>
        /// NetConnection Message String.
        /// </summary>
        public const string StrNetConnectionMessage = "NetConnectionMsg";

        /// <summary>
        /// Opensearch english search string.
        /// </summary>
        public const string Enus = "en";

        /// <summary>
        /// String Self.
        /// </summary>
        public const string StrSelf = "_self";

        /// <summary>
        /// "Silent" string.
        /// </summary>
        public const string StrSilent = "Silent";

        /// <summary>
        /// The IWebBrowser2 property.
        /// </summary>
        public const string StrAixWebbrowser = "_axIWebBrowser2";

        /// <summary>
        /// Guid of Web Browser.
        /// </summary>
        public const string StrWebBrowserGuid = "0002DF05-0000-0000-C000-000000000046";

        /// <summary>
        /// Guid of Service provider.
        /// </summary>
        public const string StrServiceProviderGuid = "6d5140c1-7436-11ce-8034-00aa006009fa";

        /// <summary>
        /// Xml File Path string.
        /// </summary>
        public const string Xpath = "Software\\Evritra\\SimpleTap\\Add-ons\\Evritra\\Wikipedia\\Settings\\";

        /// <summary>
        /// Setting Element string.
        /// </summary>
        public const string StrSetting = "setting";

        /// <summary>
        /// Content-Type string.
        /// </summary>
        public const string StrContentType = "Content-Type";

        /// <summary>
        /// User-Agent string.
        /// </summary>
        public const string StrUserAgent = "User-agent";

        /// <summary>
        /// Simple tap string.
        /// </summary>
        public const string StrSimpleTap = "SimpleTap";

        /// <summary>
        /// { 0 } = {1} &amp; string.
        /// </summary>
        public const string StrZeroOne = "{0}={1}&";
        #endregion

        #region HTML special characters

        /// <summary>
        /// No-break space = non-breaking space char.  
        /// </summary>
        public const char Chr00A0 = '\u00A0';

        ///<summary>
        ///Inverted exclamation mark char.    
        ///</summary>
        public const char Chr00A1 = '¡';

        /// <summary>
        /// Cent sign char.          
        /// </summary>
        public const char Chr00A2 = '¢';

        ///<summary>
        ///Pound sign char.            
        ///</summary>
        public const char Chr00A3 = '£';

        /// <summary>
        /// Currency sign char.           
        /// </summary>
        public const char Chr00A4 = '¤';

        /// <summary>
        /// Yen sign char.               
        /// </summary> 
        public const char Chr00A5 = '¥';

        /// <summary>
        /// Vertical bar = broken vertical bar char.
        /// </summary>
        public const char Chr00A6 = '¦';

        /// <summary>
        /// Section sign char.         
        /// </summary>
        public const char Chr00A7 = '§';

        /// <summary>
        /// Diaeresis = spacing diaeresis char.
        /// </summary>
        public const char Chr00A8 = '¨';

        /// <summary>
        /// Copyright sign char.               
        /// </summary>
        public const char Chr00A9 = '©';

        /// <summary>
        /// Feminine ordinal indicator char.    
        /// </summary>
        public const char Chr00AA = 'ª';

        /// <summary>
        /// Left-pointing double angle quotation mark     
        /// = left pointing guillemet char 
        /// </summary>
        public const char Chr00AB = '«';

        /// <summary>
        /// Not sign char.              
        /// </summary>
        public const char Chr00AC = '¬';

        /// <summary>
        /// Soft hyphen = discretionary hyphen char.
        /// </summary>
        public const char Chr00AD = '\u00AD';

        /// <summary>
        /// Registered sign = registered trade mark sign char.
        /// </summary>
        public const char Chr00AE = '®';

        /// <summary>
        /// Macron = spacing macron = overline char.
        /// </summary>
        public const char Chr00AF = '¯';

        /// <summary>
        /// Degree sign char.             
        /// </summary>
        public const char Chr00B0 = '°';

        /// <summary>
        /// Plus-minus sign char.         
        /// </summary>
        public const char Chr00B1 = '±';

        /// <summary>
        /// Superscript two = superscript digit char.
        ///  </summary>
        public const char Chr00B2 = '²';

        /// <summary>
        /// Superscript three = superscript digit char.
        /// </summary>
        public const char Chr00B3 = '³';

        /// <summary>
        /// Acute accent = spacing acute char.
        /// </summary>
        public const char Chr00B4 = '´';

        /// <summary>
        /// Micro sign char.            
        /// </summary>
        public const char Chr00B5 = 'µ';

        /// <summary>
        /// Pilcrow sign = paragraph sign char.
        /// </summary>
        public const char Chr00B6 = '¶';

        /// <summary>
        /// Middle dot = Georgian comma = Greek middle dot char.
        /// </summary>
        public const char Chr00B7 = '·';

        /// <summary>
        /// Cedilla = spacing cedilla char.
        /// </summary>
        public const char Chr00B8 = '¸';

        /// <summary>
        /// Superscript one = superscript digit char.  
        /// </summary>
        public const char Chr00B9 = '¹';

        /// <summary>
        /// Masculine ordinal indicator char.    
        /// </summary>
        public const char Chr00BA = 'º';

        /// <summary>
        /// Right-pointing double angle quotation mark    
        /// = right pointing guillemet char
        /// </summary>
        public const char Chr00BB = '»';

        /// <summary>
        /// Vulgar fraction one quarter = fraction one quarter char.
        /// </summary>
        public const char Chr00BC = '¼';

        /// <summary>
        /// Vulgar fraction one half = fraction one half char.
        /// </summary>
        public const char Chr00BD = '½';

        /// <summary>
        /// Vulgar fraction three quarters = fraction three quarters char.
        /// </summary>
        public const char Chr00BE = '¾';

        ///<summary>
        /// Inverted question mark
        /// = turned question mark char 
        /// </summary>
        public const char Chr00BF = '¿';

        /// <summary>
        /// Latin capital letter A with grave     
        /// = Latin capital letter A grave char 
        ///</summary>
        public const char Chr00C0 = 'À';

        /// <summary>
        /// Latin capital letter A with acute char.
        /// </summary>
        public const char Chr00C1 = 'Á';

        /// <summary>
        /// Latin capital letter A with circumflex char  
        ///</summary>
        public const char Chr00C2 = 'Â';

        /// <summary>
        /// Latin capital letter A with tilde char.
        /// </summary>
        public const char Chr00C3 = 'Ã';

        /// <summary>
        /// Latin capital letter A with diaeresis char.
        /// </summary>
        public const char Chr00C4 = 'Ä';

        /// <summary>
        /// Latin capital letter A with ring above    
        /// = Latin capital letter A ring char  
        /// </summary>
        public const char Chr00C5 = 'Å';

        /// <summary>
        /// Latin capital ligature AE     
        /// = Latin capital letter AE char.
        /// </summary>
        public const char Chr00C6 = 'Æ';

        /// <summary>
        /// Latin capital letter C with cedilla char.
        /// </summary>
        public const char Chr00C7 = 'Ç';

        /// <summary>
        /// Latin capital letter E with grave char.
        /// </summary>
        public const char Chr00C8 = 'È';

        /// <summary>
        /// Latin capital letter E with acute char.
        /// </summary>
        public const char Chr00C9 = 'É';

        /// <summary>
        /// Latin capital letter E with circumflex char.
        /// </summary>
        public const char Chr00CA = 'Ê';

        /// <summary>
        /// Latin capital letter E with diaeresis char.  
        /// </summary>
        public const char Chr00CB = 'Ë';

        /// <summary>
        /// Latin capital letter I with grave char.
        /// </summary>
        public const char Chr00CC = 'Ì';

        /// <summary>
        /// Latin capital letter I with acute char.
        /// </summary>
        public const char Chr00CD = 'Í';

        /// <summary>
        /// Latin capital letter I with circumflex char. 
        /// </summary>
        public const char Chr00CE = 'Î';

        /// <summary>
        /// Latin capital letter I with diaeresis char.
        /// </summary>
        public const char Chr00CF = 'Ï';

        /// <summary>
        /// Latin capital letter Eth char.
        /// </summary>
        public const char Chr00D0 = 'Ð';

        /// <summary>
        /// Latin capital letter N with tilde char.
        /// </summary>
        public const char Chr00D1 = 'Ñ';

        /// <summary>
        /// Latin capital letter O with grave char.
        /// </summary>
        public const char Chr00D2 = 'Ò';

        /// <summary>
        /// Latin capital letter O with acute char.
        /// </summary>
        public const char Chr00D3 = 'Ó';

        /// <summary>
        /// Latin capital letter O with circumflex char. 
        /// </summary>
        public const char Chr00D4 = 'Ô';

        /// <summary>
        /// Latin capital letter O with tilde char.
        /// </summary>
        public const char Chr00D5 = 'Õ';

        /// <summary>
        /// Latin capital letter O with diaeresis char.
        /// </summary>
        public const char Chr00D6 = 'Ö';

        /// <summary>
        /// Multiplication sign char.
        /// </summary>    
        public const char Chr00D7 = '×';

        /// <summary>
        /// Latin capital letter O with stroke char.
        /// </summary>
        public const char Chr00D8 = 'Ø';

        /// <summary>
        /// Latin capital letter U with grave char.
        /// </summary>
        public const char Chr00D9 = 'Ù';

        /// <summary>
        /// Latin capital letter U with acute char.
        /// </summary>
        public const char Chr00DA = 'Ú';

        /// <summary>
        /// Latin capital letter U with circumflex char. 
        /// </summary>
        public const char Chr00DB = 'Û';

        /// <summary>
        /// Latin capital letter U with diaeresis char.
        /// </summary>
        public const char Chr00DC = 'Ü';

        /// <summary>
        /// Latin capital letter Y with acute char.
        /// </summary>
        public const char Chr00DD = 'Ý';

        /// <summary>
        /// Latin capital letter Thorn char.
        /// </summary>
        public const char Chr00DE = 'Þ';

        /// <summary>
        /// Latin small letter sharp s = ess-zed char.
        /// </summary>
        public const char Chr00DF = 'ß';

        /// <summary>
        /// Latin small letter a with grave 
        /// = Latin small letter a grave char.
        /// </summary>
        public const char Chr00E0 = 'à';

        /// <summary>
        /// Latin small letter a with acute char.
        /// </summary>
        public const char Chr00E1 = 'á';

        /// <summary>
        /// Latin small letter a with circumflex char.    
        /// </summary>
        public const char Chr00E2 = 'â';

        /// <summary>
        /// Latin small letter a with tilde char.
        /// </summary>
        public const char Chr00E3 = 'ã';

        /// <summary>
        /// Latin small letter a with diaeresis char.
        /// </summary>
        public const char Chr00E4 = 'ä';

        /// <summary>
        /// Latin small letter a with ring above     
        /// = Latin small letter a ring char.
        /// </summary>
        public const char Chr00E5 = 'å';

        /// <summary>
        /// Latin small ligature ae     
        /// = Latin small letter ae char.
        /// </summary>
        public const char Chr00E6 = 'æ';

        /// <summary>
        /// Latin small letter c with cedilla char.
        /// </summary>
        public const char Chr00E7 = 'ç';

        /// <summary>
        /// Latin small letter e with grave char.
        /// </summary>
        public const char Chr00E8 = 'è';

        /// <summary>
        /// Latin small letter e with acute char.
        /// </summary>
        public const char Chr00E9 = 'é';

        /// <summary>
        /// Latin small letter e with circumflex char.  
        /// </summary>
        public const char Chr00EA = 'ê';

        /// <summary>
        /// Latin small letter e with diaeresis char.   
        /// </summary>
        public const char Chr00EB = 'ë';

        /// <summary>
        /// Latin small letter i with grave char.
        /// </summary>
        public const char Chr00EC = 'ì';

        /// <summary>
        /// Latin small letter i with acute char.
        /// </summary>
        public const char Chr00ED = 'í';

        /// <summary>
        /// Latin small letter i with circumflex char.
        /// </summary>
        public const char Chr00EE = 'î';

        /// <summary>
        /// Latin small letter i with diaeresis char.
        /// </summary>
        public const char Chr00EF = 'ï';

        /// <summary>
        /// Latin small letter eth char.
        /// </summary>
        public const char Chr00F0 = 'ð';

        /// <summary>
        /// Latin small letter n with tilde char.
        /// </summary>
        public const char Chr00F1 = 'ñ';

        /// <summary>
        /// Latin small letter o with grave char.
        /// </summary>
        public const char Chr00F2 = 'ò';

        /// <summary>
        /// Latin small letter o with acute char.
        /// </summary>
        public const char Chr00F3 = 'ó';

        /// <summary>
        /// Latin small letter o with circumflex char.
        /// </summary>
        public const char Chr00F4 = 'ô';

        /// <summary>
        /// Latin small letter o with tilde char.
        /// </summary>
        public const char Chr00F5 = 'õ';

        /// <summary>
        /// Latin small letter o with diaeresis char.  
        /// </summary>
        public const char Chr00F6 = 'ö';

        /// <summary>
        /// Division sign char.               
        /// </summary>
        public const char Chr00F7 = '÷';

        /// <summary>
        /// Latin small letter oslash char.
        /// Latin small letter o with stroke,        
        /// = Latin small letter o slash char.
        /// </summary>
        public const char Chr00F8 = 'ø';

        /// <summary>
        /// Latin small letter u with grave char.
        /// </summary>
        public const char Chr00F9 = 'ù';

        /// <summary>
        /// Latin small letter u with acute char.
        /// </summary>
        public const char Chr00FA = 'ú';

        /// <summary>
        /// Latin small letter u with circumflex char.   
        /// </summary>
        public const char Chr00FB = 'û';

        /// <summary>
        /// Latin small letter u with diaeresis char.
        /// </summary>
        public const char Chr00FC = 'ü';

        /// <summary>
        /// Latin small letter y with acute char.
        /// </summary>
        public const char Chr00FD = 'ý';

        /// <summary>
        /// Latin small letter thorn char.
        /// </summary>
        public const char Chr00FE = 'þ';

        /// <summary>
        /// Latin small letter y with diaeresis char.
        /// </summary>
        public const char Chr00FF = 'ÿ';

        /// <summary>
        /// Latin small f with hook = function
        ///  = florin char.
        /// </summary>
        public const char Chr0192 = 'ƒ';

        /// <summary>
        /// Greek capital letter alpha char.     
        /// </summary>
        public const char Chr0391 = 'Α';

        /// <summary>
        /// Greek capital letter beta char.
        /// </summary>
        public const char Chr0392 = 'Β';

        /// <summary>
        /// Greek capital letter gamma char.    
        /// </summary>
        public const char Chr0393 = 'Γ';

        /// <summary>
        /// Greek capital letter delta char.
        /// </summary>
        public const char Chr0394 = 'Δ';

        /// <summary>
        /// Greek capital letter epsilon char.  
        /// </summary>
        public const char Chr0395 = 'Ε';

        /// <summary>
        /// Greek capital letter zeta char.
        /// </summary>
        public const char Chr0396 = 'Ζ';

        /// <summary>
        /// Greek capital letter eta char.
        /// </summary>
        public const char Chr0397 = 'Η';

        /// <summary>
        /// Greek capital letter theta char.
        /// </summary>
        public const char Chr0398 = 'Θ';

        /// <summary>
        /// Greek capital letter iota char.   
        /// </summary>
        public const char Chr0399 = 'Ι';

        /// <summary>
        /// Greek capital letter kappa char.
        /// </summary>
        public const char Chr039A = 'Κ';

        /// <summary>
        /// Greek capital letter lambda char.
        /// </summary>
        public const char Chr039B = 'Λ';

        /// <summary>
        /// Greek capital letter mu char.
        /// </summary>
        public const char Chr039C = 'Μ';

        /// <summary>
        /// Greek capital letter nu char.
        /// </summary>
        public const char Chr039D = 'Ν';

        /// <summary>
        /// Greek capital letter xi char.
        /// </summary>
        public const char Chr039E = 'Ξ';

        /// <summary>
        /// Greek capital letter omicron char.
        /// </summary>
        public const char Chr039F = 'Ο';

        /// <summary>
        /// Greek capital letter pi char.
        /// </summary>
        public const char Chr03A0 = 'Π';

        /// <summary>
        /// Greek capital letter rho char.
        /// </summary>
        public const char Chr03A1 = 'Ρ';

        /// <summary>
        /// Greek capital letter sigma char.
        /// </summary>
        public const char Chr03A3 = 'Σ';

        /// <summary>
        /// Greek capital letter tau char.
        /// </summary>
        public const char Chr03A4 = 'Τ';

        /// <summary>
        /// Greek capital letter upsilon char.
        /// </summary>
        public const char Chr03A5 = 'Υ';

        /// <summary>
        /// Greek capital letter phi char.
        /// </summary>
        public const char Chr03A6 = 'Φ';

        /// <summary>
        /// Greek capital letter chi char.
        /// </summary>
        public const char Chr03A7 = 'Χ';

        /// <summary>
        /// Greek capital letter psi char.
        /// </summary>
        public const char Chr03A8 = 'Ψ';

        /// <summary>
        /// Greek capital letter omega char.
        /// </summary>
        public const char Chr03A9 = 'Ω';

        /// <summary>
        /// Greek small letter alpha char.
        /// </summary>
        public const char Chr03B1 = 'α';

        /// <summary>
        /// Greek small letter beta char.
        /// </summary>
        public const char Chr03B2 = 'β';

        /// <summary>
        /// Greek small letter gamma char.
        /// </summary>
        public const char Chr03B3 = 'γ';

        /// <summary>
        /// Greek small letter delta char.
        /// </summary>
        public const char Chr03B4 = 'δ';

        /// <summary>
        /// Greek small letter epsilon char.
        /// </summary>
        public const char Chr03B5 = 'ε';

        /// <summary>
        /// Greek small letter zeta char.
        /// </summary>
        public const char Chr03B6 = 'ζ';

        /// <summary>
        /// Greek small letter eta char.
        /// </summary>
        public const char Chr03B7 = 'η';

        /// <summary>
        /// Greek small letter theta char.
        /// </summary>
        public const char Chr03B8 = 'θ';

        /// <summary>
        /// Greek small letter iota char.
        /// </summary>
        public const char Chr03B9 = 'ι';

        /// <summary>
        /// Greek small letter kappa char.
        /// </summary>
        public const char Chr03BA = 'κ';

        /// <summary>
        /// Greek small letter lambda char.
        /// </summary>
        public const char Chr03BB = 'λ';

        /// <summary>
        /// Greek small letter mu char.
        /// </summary>
        public const char Chr03BC = 'μ';

        /// <summary>
        /// Greek small letter nu char.
        /// </summary>
        public const char Chr03BD = 'ν';

        /// <summary>
        /// Greek small letter xi char.
        /// </summary>
        public const char Chr03BE = 'ξ';

        /// <summary>
        /// Greek small letter omicron char.
        /// </summary>
        public const char Chr03BF = 'ο';

        /// <summary>
        /// Greek small letter pi char.
        /// </summary>
        public const char Chr03C0 = 'π';

        /// <summary>
        /// Greek small letter rho char.
        /// </summary>
        public const char Chr03C1 = 'ρ';

        /// <summary>
        /// Greek small letter final sigma char.
        /// </summary>
        public const char Chr03C2 = 'ς';

        /// <summary>
        /// Greek small letter sigma char.
        /// </summary>
        public const char Chr03C3 = 'σ';

        /// <summary>
        /// Greek small letter tau char.
        /// </summary>
        public const char Chr03C4 = 'τ';

        /// <summary>
        /// Greek small letter upsilon char.
        /// </summary>
        public const char Chr03C5 = 'υ';

        /// <summary>
        /// Greek small letter phi char.
        /// </summary>
        public const char Chr03C6 = 'φ';

        /// <summary>
        /// Greek small letter chi char.
        /// </summary>
        public const char Chr03C7 = 'χ';

        ///<summary> 
        /// Greek small letter psi char.
        /// </summary>
        public const char Chr03C8 = 'ψ';

        /// <summary>
        /// Greek small letter omega char.
        /// </summary>
        public const char Chr03C9 = 'ω';

        /// <summary>
        /// Greek small letter theta symbol char.
        /// </summary>
        public const char Chr03D1 = 'ϑ';

        /// <summary>
        /// Greek upsilon with hook symbol char.
        /// </summary>
        public const char Chr03D2 = 'ϒ';

        /// <summary>
        /// Greek pi symbol char.
        /// </summary>
        public const char Chr03D6 = 'ϖ';

        /// <summary>
        /// Bullet = black small circle char.
        /// </summary>
        public const char Chr2022 = '•';

        /// <summary>
        /// Horizontal ellipsis = three dot leader char.
        /// </summary>
        public const char Chr2026 = '…';

        /// <summary>
        /// Prime = minutes = feet char.
        /// </summary>
        public const char Chr2032 = '′';

        /// <summary>
        /// Double prime = seconds = inches char.
        /// </summary>
        public const char Chr2033 = '″';

        /// <summary>
        /// Overline = spacing overscore char.
        /// </summary>
        public const char Chr203E = '‾';

        /// <summary>
        /// Fraction slash char.
        /// </summary>
        public const char Chr2044 = '⁄';

        /// <summary>
        /// Script capital P     char.
        /// </summary>
        public const char Chr2118 = '℘';

        /// <summary>
        /// Blackletter capital I = imaginary part char.
        /// </summary>
        public const char Chr2111 = 'ℑ';

        /// <summary>
        /// Blackletter capital R = real part symbol char.
        /// </summary>
        public const char Chr211C = 'ℜ';

        /// <summary>
        /// TRADE MARK SIGN char.
        /// </summary>
        public const char Chr2122 = '™';

        ///<summary>
        ///Alef symbol = first transfinite cardinal char.
        ///</summary>
        public const char Chr2135 = 'ℵ';

        /// <summary>
        /// Leftwards arrow char.
        /// </summary>
        public const char Chr2190 = '←';

        /// <summary>
        /// Upwards arrow char.
        /// </summary>
        public const char Chr2191 = '↑';

        /// <summary>
        /// Rightwards arrow char.
        /// </summary>
        public const char Chr2192 = '→';

        /// <summary>
        /// Downwards arrow char.
        /// </summary>
        public const char Chr2193 = '↓';

        /// <summary>
        /// Left right arrow char.
        /// </summary>
        public const char Chr2194 = '↔';

        ///<summary>
        /// Downwards arrow with corner leftwards 
        /// = carriage return char.
        ///</summary>
        public const char Chr21B5 = '↵';

        /// <summary>
        /// Leftwards double arrow   
        /// Note --   Unicode does not say that this is the "is 
        /// implied by" sign. The unicode name is leftwards 
        /// double arrow.
        ///</summary>
        public const char Chr21D0 = '⇐';

        /// <summary>
        /// Upwards double arrow char.
        /// </summary>
        public const char Chr21D1 = '⇑';

        ///<summary>
        /// Rightwards double arrow   
        /// Note -- Unicode does not say that this is the "implies" 
        /// character. The unicode name is rightwards double arrow.
        /// </summary>
        public const char Chr21D2 = '⇒';

        /// <summary>
        /// Downwards double arrow char.
        /// </summary>
        public const char Chr21D3 = '⇓';

        ///<summary>
        /// Left right double arrow char.
        /// Note -- Unicode does not say this
        /// is the "if and only if" character.
        /// The name is left right double arrow.
        /// </summary>
        public const char Chr21D4 = '⇔';

        ///<summary>
        /// For all char.
        /// </summary>
        public const char Chr2200 = '∀';

        /// <summary> 
        /// Partial differential char. 
        /// </summary>
        public const char Chr2202 = '∂';

        ///<summary>
        /// There exists char.
        /// </summary>
        public const char Chr2203 = '∃';

        ///<summary>
        ///Empty set = null set char.
        /// </summary>
        public const char Chr2205 = '∅';

        ///<summary>
        /// Nabla = backwards difference char.
        /// </summary>
        public const char Chr2207 = '∇';

        ///<summary>
        /// Element of char.
        /// </summary>
        public const char Chr2208 = '∈';

        ///<summary>
        /// Not an element of char.
        /// </summary>
        public const char Chr2209 = '∉';

        ///<summary>
        /// Contains as member char.
        ///</summary>
        public const char Chr220B = '∋';

        ///<summary>
        /// N-ary product = product sign char.
        /// </summary>
        public const char Chr220F = '∏';

        ///<summary>
        /// N-ary summation char.
        /// </summary>
        public const char Chr2211 = '∑';

        ///<summary>
        /// Minus sign char.
        /// </summary>
        public const char Chr2212 = '−';

        ///<summary>
        /// Asterisk operator char.
        /// </summary>
        public const char Chr2217 = '∗';

        ///<summary>
        /// Square root = radical sign char.
        /// </summary>
        public const char Chr221A = '√';

        ///<summary>
        /// Proportional to char.
        /// </summary>
        public const char Chr221D = '∝';

        ///<summary>
        /// Infinity char.
        /// </summary>
        public const char Chr221E = '∞';

        ///<summary>
        /// Angle char.
        /// </summary>
        public const char Chr2220 = '∠';

        /// <summary>
        /// Logical and = wedge char.
        /// </summary>
        public const char Chr2227 = '∧';

        ///<summary>
        /// Logical or = vee char.
        /// </summary>
        public const char Chr2228 = '∨';

        ///<summary>
        /// Intersection = cap char.
        /// </summary>
        public const char Chr2229 = '∩';

        ///<summary>
        /// Union = cup char.
        /// </summary>
        public const char Chr222A = '∪';

        ///<summary>
        /// Integral char.
        /// </summary>
        public const char Chr222B = '∫';

        ///<summary>
        /// Therefore char.
        /// </summary>
        public const char Chr2234 = '∴';

        ///<summary>
        /// Tilde operator = varies with = similar to char
        ///Note -- not the same character as the non-letter tilde 
        ///on the keyboard.
        /// </summary>
        public const char Chr223C = '∼';

        ///<summary>
        /// Approximately equal to char.
        /// </summary>
        public const char Chr2245 = '≅';

        ///<summary>
        /// Almost equal to = asymptotic to char.
        /// </summary>
        public const char Chr2248 = '≈';

        ///<summary>
        /// Not equal to char.
        /// </summary>
        public const char Chr2260 = '≠';

        ///<summary>
        /// Identical to char.
        /// </summary>
        public const char Chr2261 = '≡';

        ///<summary>
        /// Less-than or equal to char.
        /// </summary>
        public const char Chr2264 = '≤';

        ///<summary>
        /// Greater-than or equal to char.
        /// </summary>
        public const char Chr2265 = '≥';

        ///<summary>
        /// Subset of char.
        /// </summary>
        public const char Chr2282 = '⊂';

        ///<summary>
        /// Superset of char.
        /// </summary>
        public const char Chr2283 = '⊃';

        ///<summary>
        /// Not a subset of char.
        /// </summary>
        public const char Chr2284 = '⊄';

        ///<summary>
        /// Subset of or equal to char.
        /// </summary>
        public const char Chr2286 = '⊆';

        ///<summary>
        /// Superset of or equal to char.
        /// </summary>
        public const char Chr2287 = '⊇';

        ///<summary>
        /// Circled plus = direct sum char.
        /// </summary>
        public const char Chr2295 = '⊕';

        ///<summary>    
        /// Circled times = vector product char.
        /// </summary>
        public const char Chr2297 = '⊗';

        ///<summary>   
        /// Up tack = orthogonal to = perpendicular char.
        /// </summary>
        public const char Chr22A5 = '⊥';

        ///<summary>  
        /// Dot operator char.
        /// </summary>
        public const char Chr22C5 = '⋅';

        ///<summary>  
        /// Left ceiling = APL upstile char.
        /// </summary>
        public const char Chr2308 = '⌈';

        ///<summary>   
        /// Right ceiling char.
        /// </summary>
        public const char Chr2309 = '⌉';

        ///<summary>  
        /// Left floor = APL downstile char.
        /// </summary>
        public const char Chr230A = '⌊';

        ///<summary>  
        /// Right floor char.
        /// </summary>
        public const char Chr230B = '⌋';

        ///<summary>   
        /// Left-pointing angle bracket = bra char.
        /// Note -- lang is NOT the same character as the less-than
        /// sign on the keyboard
        /// </summary>
        public const char Chr2329 = '〈';

        ///<summary>   
        /// Right-pointing angle bracket = ket char.
        /// Note -- rang is NOT the same character as the greater-than
        /// sign on the keyboard.
        /// </summary>
        public const char Chr232A = '〉';

        ///<summary> 
        /// Lozenge char.
        /// </summary>
        public const char Chr25CA = '◊';

        ///<summary>
        /// Black spade suit char.
        /// </summary> 
        public const char Chr2660 = '♠';

        ///<summary>   
        /// Black club suit = shamrock char.
        /// </summary>
        public const char Chr2663 = '♣';

        ///<summary>  
        /// Black heart suit = valentine char.
        /// </summary>
        public const char Chr2665 = '♥';

        ///<summary>  
        /// Black diamond suit char.
        /// </summary>
        public const char Chr2666 = '♦';

        ///<summary>
        /// QUOTATION MARK char.
        /// </summary>
        public const char Chr0022 = '"';

        ///<summary>  
        /// AMPERSAND char.
        /// </summary>
        public const char Chr0026 = '&';

        ///<summary>  
        /// LESS-THAN SIGN Note that angle brackets are NOT in unicode
        /// in the ranges used for ISOnum or ISOpub.
        /// </summary>
        public const char Chr003C = '<';

        ///<summary>  
        ///GREATER-THAN SIGN
        /// Note that angle brackets are NOT in unicode
        /// in the ranges used for ISOnum or ISOpub.
        /// </summary>
        public const char Chr003E = '>';

        ///<summary>   
        /// Latin capital ligature OE char.
        /// </summary>
        public const char Chr0152 = 'Œ';

        ///<summary>  
        /// Latin small ligature oe char.
        /// </summary>
        public const char Chr0153 = 'œ';

        ///<summary>  
        /// Latin capital letter S with caron char.
        /// </summary>
        public const char Chr0160 = 'Š';

        ///<summary>  
        /// Latin small letter s with caron char.
        /// </summary>
        public const char Chr0161 = 'š';

        ///<summary>  
        /// Latin capital letter Y with diaeresis char.
        /// </summary>
        public const char Chr0178 = 'Ÿ';

        ///<summary>  
        /// Modifier letter circumflex accent char.
        /// </summary>
        public const char Chr02C6 = 'ˆ';

        ///<summary>   
        /// Small tilde char.
        /// </summary>
        public const char Chr02DC = '˜';

        ///<summary>   
        /// EN SPACE char.
        /// </summary>
        public const char Chr2002 = '\u2002';

        ///<summary>   
        /// EM SPACE char.    
        /// </summary>
        public const char Chr2003 = '\u2003';

        ///<summary>   
        /// THIN SPACE char.  
        /// </summary>
        public const char Chr2009 = '\u2009';

        ///<summary>   
        /// ZERO WIDTH NON-JOINER char.   
        /// </summary>
        public const char Chr200C = '\u200C';

        ///<summary>   
        /// ZERO WIDTH JOINER char.    
        /// </summary>
        public const char Chr200D = '\u200D';

        ///<summary>   
        /// LEFT-TO-RIGHT MARK char.
        /// </summary>
        public const char Chr200E = '\u200E';

        ///<summary>   
        /// RIGHT-TO-LEFT MARK char.
        /// </summary>
        public const char Chr200F = '\u200F';

        ///<summary>   
        /// En dash char.  
        /// </summary>
        public const char Chr2013 = '–';

        ///<summary>  
        /// Em dash char.
        /// </summary>
        public const char Chr2014 = '—';

        ///<summary>  
        /// Left single quotation mark char.
        /// </summary>
        public const char Chr2018 = '‘';

        ///<summary>  
        /// Right single quotation mark char.
        /// </summary>
        public const char Chr2019 = '’';

        ///<summary>  
        /// Single low-9 quotation mark char.
        /// </summary>
        public const char Chr201A = '‚';

        ///<summary>  
        /// Left double quotation mark char.
        /// </summary>
        public const char Chr201C = '“';

        ///<summary>   
        /// Right double quotation mark char.
        /// </summary>
        public const char Chr201D = '”';

        ///<summary>  
        /// Double low-9 quotation mark char.
        /// </summary>
        public const char Chr201E = '„';

        ///<summary>  
        /// Dagger char.
        /// </summary>
        public const char Chr2020 = '†';

        ///<summary>  
        /// Double dagger char.
        /// </summary>
        public const char Chr2021 = '‡';

        ///<summary>  
        /// Per mile sign char.
        /// </summary>
        public const char Chr2030 = '‰';

        ///<summary>  
        /// Single left-pointing angle quotation mark char.
        /// </summary>
        public const char Chr2039 = '‹';

        ///<summary>  
        /// Single right-pointing angle quotation mark char
        /// </summary>
        public const char Chr203A = '›';

        ///<summary>  
        /// Euro sign char.
        /// </summary>
        public const char Chr20AC = '€';
        #endregion

        #region Reserved for future use
        /// <summary>
        /// no-break space = non-breaking space str.
        /// </summary>
        public const string Strnbsp = "nbsp";

        /// <summary>
        /// inverted exclamation mark str.
        /// </summary>
        public const string Striexcl = "iexcl";

        /// <summary>
        /// cent sign str.
        /// </summary>
        public const string Strcent = "cent";

        /// <summary>
        /// pound sign str.
        /// </summary>
        public const string Strpound = "pound";

        /// <summary>
        /// currency sign str.
        /// </summary>
        public const string Strcurren = "curren";

        /// <summary>
        /// yen sign str.
        /// </summary>
        public const string Stryen = "yen";

        /// <summary>
        /// broken bar = broken vertical bar str.
        /// </summary>
        public const string Strbrvbar = "brvbar";

        /// <summary>
        /// section sign str.
        /// </summary>
        public const string Strsect = "sect";

        /// <summary>
        /// diaeresis = spacing diaeresis str.
        /// </summary>
        public const string Struml = "uml";

        /// <summary>
        /// copyright sign str.
        /// </summary>
        public const string Strcopy = "copy";

        /// <summary>
        /// feminine ordinal indicator str.
        /// </summary>
        public const string Strordf = "ordf";

        /// <summary>
        /// left-pointing double angle quotation mark = 
        /// left pointing guillemet str.
        /// </summary>
        public const string Strlaquo = "laquo";

        /// <summary>
        /// not sign = not sign str.
        /// </summary>
        public const string Strnot = "not";

        /// <summary>
        /// soft hyphen = discretionary hyphen str.
        /// </summary>
        public const string Strshy = "shy";

        /// <summary>
        /// registered sign = registered trade mark sign str.
        /// </summary>
        public const string Strreg = "reg";

        /// <summary>
        /// macron = spacing macron = overline = APL overbar str.
        /// </summary>
        public const string Strmacr = "macr";

        /// <summary>
        /// degree sign str.
        /// </summary>
        public const string Strdeg = "deg";

        /// <summary>
        /// plus-minus sign = plus-or-minus sign str.
        /// </summary>
        public const string Strplusmn = "plusmn";

        /// <summary>
        /// superscript two = superscript digit two = squared str.
        /// </summary>
        public const string Strsup2 = "sup2";

        /// <summary>
        /// superscript three = superscript digit three str.
        /// </summary>
        public const string Strsup3 = "sup3";

        /// <summary>
        /// acute accent = spacing acute str.
        /// </summary>
        public const string Stracute = "acute";

        /// <summary>
        /// micro sign str.
        /// </summary>
        public const string Strmicro = "micro";

        /// <summary>
        /// pilcrow sign = paragraph sign str.
        /// </summary>
        public const string Strpara = "para";

        /// <summary>
        /// middle dot = georgian comma = greek middle dot str.
        /// </summary>
        public const string Strmiddot = "middot";

        /// <summary>
        /// cedilla = spacing cedilla str.
        /// </summary>
        public const string Strcedil = "cedil";

        /// <summary>
        /// superscript one = superscript digit one str.
        /// </summary>
        public const string Strsup1 = "sup1";

        /// <summary>
        /// masculine ordinal indicator str.
        /// </summary>
        public const string Strordm = "ordm";

        /// <summary>
        /// right-pointing double angle quotation mark = 
        /// right pointing guillemet str.
        /// </summary>
        public const string Strraquo = "raquo";

        /// <summary>
        /// vulgar fraction one quarter 
        /// = fraction one quarter str.
        /// </summary>
        public const string Strfrac14 = "frac14";

        /// <summary>
        /// vulgar fraction one half 
        /// = fraction one half str.
        /// </summary>
        public const string Strfrac12 = "frac12";

        /// <summary>
        /// vulgar fraction three quarters 
        /// = fraction three quarters str.
        /// </summary>
        public const string Strfrac34 = "frac34";

        /// <summary>
        /// inverted question mark 
        /// = turned question mark str.
        /// </summary>
        public const string Striquest = "iquest";

        /// <summary>
        /// latin capital letter a with grave
        /// = latin capital letter A grave str.
        /// </summary>
        public const string StrAgrave = "Agrave";

        /// <summary>
        /// latin capital letter a with acute
        /// = latin capital letter A acute str.
        /// </summary>
        public const string StrAacute = "Aacute";

        /// <summary>
        /// latin capital letter A with circumflex str.
        /// </summary>
        public const string StrAcirc = "Acirc";

        /// <summary>
        /// latin capital letter A with tilde str.
        /// </summary>
        public const string StrAtilde = "Atilde";

        /// <summary>
        /// latin capital letter A with diaeresis str.
        /// </summary>
        public const string StrAuml = "Auml";

        /// <summary>
        /// latin capital letter A with ring above
        /// = latin capital letter A ring str.
        /// </summary>
        public const string StrAring = "Aring";

        /// <summary>
        /// latin capital letter AE 
        /// = latin capital ligature AE str.
        /// </summary>
        public const string StrAElig = "AElig";

        /// <summary>
        /// latin capital letter C with cedilla str.
        /// </summary>
        public const string StrCcedil = "Ccedil";

        /// <summary>
        /// latin capital letter E with grave str.
        /// </summary>
        public const string StrEgrave = "Egrave";

        /// <summary>
        /// latin capital letter E with acute str.
        /// </summary>
        public const string StrEacute = "Eacute";

        /// <summary>
        /// latin capital letter E with circumflex str.
        /// </summary>
        public const string StrEcirc = "Ecirc";

        /// <summary>
        /// latin capital letter E with diaeresis str.
        /// </summary>
        public const string StrEuml = "Euml";

        /// <summary>
        /// latin capital letter I with grave str.
        /// </summary> 
        public const string StrIgrave = "Igrave";

        /// <summary>
        /// latin capital letter I with acute str.
        /// </summary> 
        public const string StrIacute = "Iacute";

        /// <summary>
        /// latin capital letter I with circumflex str.
        /// </summary>
        public const string StrIcirc = "Icirc";

        /// <summary>
        /// latin capital letter I with diaeresis str.
        /// </summary>
        public const string StrIuml = "Iuml";

        /// <summary>
        /// latin capital letter ETH str.
        /// </summary>
        public const string StrETH = "ETH";

        /// <summary>
        /// latin capital letter N with tilde str.
        /// </summary> 
        public const string StrNtilde = "Ntilde";

        /// <summary>
        /// latin capital letter O with grave str.
        /// </summary> 
        public const string StrOgrave = "Ograve";

        /// <summary>
        /// latin capital letter O with acute str.
        /// </summary> 
        public const string StrOacute = "Oacute";

        /// <summary>
        /// latin capital letter O with circumflex str.
        /// </summary>
        public const string StrOcirc = "Ocirc";

        /// <summary>
        /// latin capital letter O with tilde str.
        /// </summary>
        public const string StrOtilde = "Otilde";

        /// <summary>
        /// latin capital letter O with diaeresis  str.
        /// </summary>
        public const string StrOuml = "Ouml";

        /// <summary>
        /// multiplication sign str.
        /// </summary>
        public const string Strtimes = "times";

        /// <summary>
        /// latin capital letter O with stroke 
        /// = latin capital letter O slash str.
        /// </summary>
        public const string StrOslash = "Oslash";

        /// <summary>
        /// latin capital letter U with grave str.
        /// </summary>
        public const string StrUgrave = "Ugrave";

        /// <summary>
        /// latin capital letter U with acute str.
        /// </summary> 
        public const string StrUacute = "Uacute";

        /// <summary>
        /// latin capital letter U with circumflex str.
        /// </summary>
        public const string StrUcirc = "Ucirc";

        /// <summary>
        /// latin capital letter U with diaeresis str.
        /// </summary>
        public const string StrUuml = "Uuml";

        /// <summary>
        /// latin capital letter Y with acute str.
        /// </summary>
        public const string StrYacute = "Yacute";

        /// <summary>
        /// latin capital letter THORN str.
        /// </summary>
        public const string StrTHORN = "THORN";

        /// <summary>
        /// latin small letter sharp s = ess-zed str.
        /// </summary>
        public const string Strszlig = "szlig";

        /// <summary>
        /// latin small letter a with grave 
        /// = latin small letter a grave str.
        /// </summary>
        public const string Stragrave = "agrave";

        /// <summary>
        /// latin small letter a with acute
        ///  = latin small letter a acute str.
        /// </summary>
        public const string Straacute = "aacute";

        /// <summary>
        /// latin small letter a with circumflex str.
        /// </summary>
        public const string Stracirc = "acirc";

        /// <summary>
        /// latin small letter a with tilde str.
        /// </summary>
        public const string Stratilde = "atilde";

        /// <summary>
        /// latin small letter a with diaeresis str.
        /// </summary>
        public const string Strauml = "auml";

        /// <summary>
        /// latin small letter a with ring above
        /// = latin small letter a ring str.
        /// </summary>
        public const string Straring = "aring";

        /// <summary>
        /// latin small letter ae = latin small ligature ae str.
        /// </summary>
        public const string Straelig = "aelig";

        /// <summary>
        /// latin small letter c with cedilla str.
        /// </summary>
        public const string Strccedil = "ccedil";

        /// <summary>
        /// latin small letter e with grave str.
        /// </summary> 
        public const string Stregrave = "egrave";

        /// <summary>
        /// latin small letter e with acute str.
        /// </summary>
        public const string Streacute = "eacute";

        /// <summary>
        /// latin small letter e with circumflex str.
        /// </summary>
        public const string Strecirc = "ecirc";

        /// <summary>
        /// latin small letter e with diaeresis str.
        /// </summary> 
        public const string Streuml = "euml";

        /// <summary>
        /// latin small letter i with grave str.
        /// </summary> 
        public const string Strigrave = "igrave";

        /// <summary>
        /// latin small letter i with acute str.
        /// </summary> 
        public const string Striacute = "iacute";

        /// <summary>
        /// latin small letter i with circumflex str.
        /// </summary> 
        public const string Stricirc = "icirc";

        /// <summary>
        /// latin small letter i with diaeresis str.
        /// </summary> 
        public const string Striuml = "iuml";

        /// <summary>
        /// latin small letter eth str.
        /// </summary> 
        public const string Streth = "eth";

        /// <summary>
        /// latin small letter n with tilde str.
        /// </summary>
        public const string Strntilde = "ntilde";

        /// <summary>
        /// latin small letter o with grave str.
        /// </summary> 
        public const string Strograve = "ograve";

        /// <summary>
        /// latin small letter o with acute str.
        /// </summary>
        public const string Stroacute = "oacute";

        /// <summary>
        /// latin small letter o with circumflex str.
        /// </summary>
        public const string Strocirc = "ocirc";

        /// <summary>
        /// latin small letter o with tilde str.
        /// </summary>
        public const string Strotilde = "otilde";

        /// <summary>
        /// latin small letter o with diaeresis  str.
        /// </summary>
        public const string Strouml = "ouml";

        /// <summary>
        /// division sign str.
        /// </summary>
        public const string Strdivide = "divide";

        /// <summary>
        /// latin small letter o with stroke = 
        /// latin small letter o slash str.
        /// </summary>
        public const string Stroslash = "oslash";

        /// <summary>
        /// latin small letter u with grave str.
        /// </summary>
        public const string Strugrave = "ugrave";

        /// <summary>
        /// latin small letter u with acute str.
        /// </summary> 
        public const string Struacute = "uacute";

        /// <summary>
        /// latin small letter u with circumflex str.
        /// </summary>
        public const string Strucirc = "ucirc";

        /// <summary>
        /// latin small letter u with diaeresis str.
        /// </summary> 
        public const string Struuml = "uuml";

        /// <summary>
        /// latin small letter y with acute str.
        /// </summary> 
        public const string Stryacute = "yacute";

        /// <summary>
        /// latin small letter thorn str.
        /// </summary>
        public const string Strthorn = "thorn";

        /// <summary>
        /// latin small letter y with diaeresis str.
        /// </summary> 
        public const string Stryuml = "yuml";

        /// <summary>
        /// latin small f with hook = function = florin str.
        /// Note: florin sign is not a separate character in unicode.
        /// This unicode character is used for both the ISOlat2 
        /// names florin and fnof.
        /// </summary>
        public const string Strfnof = "fnof";

        /// <summary>
        /// greek capital letter Alpha str.
        /// </summary>
        public const string StrAlpha = "Alpha";

        /// <summary>
        /// greek capital letter Beta str.
        /// </summary>
        public const string StrBeta = "Beta";

        /// <summary>
        /// greek capital letter Gamma str.
        /// </summary>
        public const string StrGamma = "Gamma";

        /// <summary>
        /// greek capital letter Delta str.
        /// </summary>
        public const string StrDelta = "Delta";

        /// <summary>
        /// greek capital letter Epsilon str.
        /// </summary>
        public const string StrEpsilon = "Epsilon";

        /// <summary>
        /// greek capital letter Zeta str.
        /// </summary>
        public const string StrZeta = "Zeta";

        /// <summary>
        /// greek capital letter Eta str.
        /// </summary>
        public const string StrEta = "Eta";

        /// <summary>
        /// greek capital letter Theta str.
        /// </summary>
        public const string StrTheta = "Theta";

        /// <summary>
        /// greek capital letter Iota str.
        /// </summary>
        public const string StrIota = "Iota";

        /// <summary>
        /// greek capital letter Kappa str.
        /// </summary>
        public const string StrKappa = "Kappa";

        /// <summary>
        /// greek capital letter Lambda str.
        /// </summary>
        public const string StrLambda = "Lambda";

        /// <summary>
        /// greek capital letter Mu str.
        /// </summary>
        public const string StrMu = "Mu";

        /// <summary>
        /// greek capital letter Nu str.
        /// </summary>
        public const string StrNu = "Nu";

        /// <summary>
        /// greek capital letter Xi str.
        /// </summary>
        public const string StrXi = "Xi";

        /// <summary>
        /// greek capital letter Omicron str.
        /// </summary>
        public const string StrOmicron = "Omicron";

        /// <summary>
        /// greek capital letter Pi str.
        /// </summary>
        public const string StrPi = "Pi";

        /// <summary>
        /// greek capital letter Rho str.
        /// </summary>
        public const string StrRho = "Rho";

        /// <summary>
        /// greek capital letter Sigma str.
        /// </summary>
        public const string StrSigma = "Sigma";

        /// <summary>
        /// greek capital letter Tau str.
        /// </summary>
        public const string StrTau = "Tau";

        /// <summary>
        /// greek capital letter Upsilon str.
        /// </summary>
        public const string StrUpsilon = "Upsilon";

        /// <summary>
        /// greek capital letter Phi str.
        /// </summary>
        public const string StrPhi = "Phi";

        /// <summary>
        /// greek capital letter Chi str.
        /// </summary>
        public const string StrChi = "Chi";

        /// <summary>
        /// greek capital letter Psi str.
        /// </summary> 
        public const string StrPsi = "Psi";

        /// <summary>
        /// greek capital letter Omega str.
        /// </summary>
        public const string StrOmega = "Omega";

        /// <summary>
        /// greek small letter alpha str.
        /// </summary>
        public const string Stralpha = "alpha";

        /// <summary>
        /// greek small letter beta str.
        /// </summary>
        public const string Strbeta = "beta";

        /// <summary>
        /// greek small letter gamma str.
        /// </summary>
        public const string Strgamma = "gamma";

        /// <summary>
        /// greek small letter delta str.
        /// </summary>
        public const string Strdelta = "delta";

        /// <summary>
        /// greek small letter epsilon str.
        /// </summary>
        public const string Strepsilon = "epsilon";

        /// <summary>
        /// greek small letter zeta str.
        /// </summary>
        public const string Strzeta = "zeta";

        /// <summary>
        /// greek small letter eta str.
        /// </summary>
        public const string Streta = "eta";

        /// <summary>
        /// greek small letter theta str.
        /// </summary>
        public const string Strtheta = "theta";

        /// <summary>
        /// greek small letter iota str.
        /// </summary>
        public const string Striota = "iota";

        /// <summary>
        /// greek small letter kappa str.
        /// </summary>
        public const string Strkappa = "kappa";

        /// <summary>
        /// greek small letter lambda str.
        /// </summary>
        public const string Strlambda = "lambda";

        /// <summary>
        /// greek small letter mu str.
        /// </summary>
        public const string Strmu = "mu";

        /// <summary>
        /// greek small letter nu str.
        /// </summary>
        public const string Strnu = "nu";

        /// <summary>
        /// greek small letter xi str.
        /// </summary>
        public const string Strxi = "xi";

        /// <summary>
        /// greek small letter omicron str.
        /// </summary>
        public const string Stromicron = "omicron";

        /// <summary>
        /// greek small letter pi str.
        /// </summary>
        public const string Strpi = "pi";

        /// <summary>
        /// greek small letter rho str.
        /// </summary>
        public const string Strrho = "rho";

        /// <summary>
        /// greek small letter final sigma str.
        /// </summary>
        public const string Strsigmaf = "sigmaf";

        /// <summary>
        /// greek small letter sigma str.
        /// </summary>
        public const string Strsigma = "sigma";

        /// <summary>
        /// greek small letter tau str.
        /// </summary>
        public const string Strtau = "tau";

        /// <summary>
        /// greek small letter upsilon str.
        /// </summary>
        public const string Strupsilon = "upsilon";

        /// <summary>
        /// greek small letter phi str.
        /// </summary>
        public const string Strphi = "phi";

        /// <summary>
        /// greek small letter chi str.
        /// </summary>
        public const string Strchi = "chi";

        /// <summary>
        /// greek small letter psi str.
        /// </summary>
        public const string Strpsi = "psi";

        /// <summary>
        /// greek small letter omega str.
        /// </summary>
        public const string Stromega = "omega";

        /// <summary>
        /// greek small letter theta symbol str.
        /// </summary>
        public const string Strthetasym = "thetasym";

        /// <summary>
        /// greek upsilon with hook symbol str.
        /// </summary>
        public const string Strupsih = "upsih";

        /// <summary>
        /// greek pi symbol str.
        /// </summary>
        public const string Strpiv = "piv";

        /// <summary>
        /// bullet = black small circle str.
        /// </summary>
        public const string Strbull = "bull";

        /// <summary>
        /// horizontal ellipsis = three dot leader str.
        /// </summary>
        public const string Strhellip = "hellip";

        /// <summary>
        /// prime = minutes = feet str.
        /// </summary>
        public const string Strprime = "prime";

        /// <summary>
        /// double prime = seconds = inches str.
        /// </summary>
        public const string StrPrime = "Prime";

        /// <summary>
        /// overline = spacing overscore str.
        /// </summary>
        public const string Stroline = "oline";

        /// <summary>
        /// fraction slash str.
        /// </summary>
        public const string Strfrasl = "frasl";

        /// <summary> 
        /// script capital P = power set 
        /// = Weierstrass p str.     
        /// </summary>
        public const string Strweierp = "weierp";

        /// <summary>
        /// blackletter capital I = imaginary part str.
        /// </summary>
        public const string Strimage = "image";

        /// <summary> 
        /// blackletter capital R = real part symbol str.
        /// </summary>
        public const string Strreal = "real";

        /// <summary>
        /// trade mark sign str.
        /// </summary>
        public const string Strtrade = "trade";

        /// <summary>
        /// alef symbol = first transfinite cardinal str.
        /// Note: alef is not the same as hebrew letter alef
        /// although the same glyph could be used to depict both characters.
        /// </summary>
        public const string Stralefsym = "alefsym";

        /// <summary>
        /// leftwards arrow str.
        /// </summary>
        public const string Strlarr = "larr";

        /// <summary>
        /// upwards arrow str.
        /// </summary>
        public const string Struarr = "uarr";

        /// <summary>
        /// rightwards arrow str.
        /// </summary>
        public const string Strrarr = "rarr";

        /// <summary>
        /// downwards arrow str.
        /// </summary>
        public const string Strdarr = "darr";

        /// <summary>
        /// left right arrow str.
        /// </summary>
        public const string Strharr = "harr";

        /// <summary>
        /// downwards arrow with corner leftwards
        /// = carriage return str.
        /// </summary>
        public const string Strcrarr = "crarr";

        /// <summary>
        /// leftwards double arrow str.
        /// </summary> 
        public const string StrlArr = "lArr";

        /// <summary>
        /// upwards double arrow str.
        /// </summary>
        public const string StruArr = "uArr";

        /// <summary>
        /// rightwards double arrow str.
        /// </summary>
        public const string StrrArr = "rArr";

        /// <summary>
        /// downwards double arrow str.
        /// </summary>
        public const string StrdArr = "dArr";

        /// <summary>
        /// left right double arrow str.
        /// </summary>
        public const string StrhArr = "hArr";

        /// <summary>
        /// for all str.
        /// </summary>
        public const string Strforall = "forall";

        /// <summary>
        /// partial differential str.
        /// </summary>
        public const string Strpart = "part";

        /// <summary>
        /// there exists str.
        /// </summary>
        public const string Strexist = "exist";

        /// <summary>
        /// empty set = null set str.
        /// </summary>
        public const string Strempty = "empty";

        /// <summary>
        /// nabla = backward difference str.
        /// </summary>
        public const string Strnabla = "nabla";

        /// <summary>
        /// element of str.
        /// </summary> 
        public const string Strisin = "isin";

        /// <summary>
        /// not an element of str.
        /// </summary>
        public const string Strnotin = "notin";

        /// <summary>
        /// contains as member str.
        /// </summary>
        public const string Strni = "ni";

        /// <summary>
        /// n-ary product = product sign str.
        /// </summary>
        public const string Strprod = "prod";

        /// <summary>
        /// n-ary summation str.
        /// </summary>
        public const string Strsum = "sum";

        /// <summary>
        /// minus sign str.
        /// </summary>
        public const string Strminus = "minus";

        /// <summary>
        /// asterisk operator str.
        /// </summary>
        public const string Strlowast = "lowast";

        /// <summary>
        /// square root = radical sign str.
        /// </summary>
        public const string Strradic = "radic";

        /// <summary>
        /// proportional to str.
        /// </summary>
        public const string Strprop = "prop";

        /// <summary>
        /// infinity str.
        /// </summary> 
        public const string Strinfin = "infin";

        /// <summary>
        /// angle str.
        /// </summary>
        public const string Strang = "ang";

        /// <summary>
        /// logical and = wedge str.
        /// </summary>
        public const string Strand = "and";

        /// <summary>
        /// logical or = vee str.
        /// </summary>
        public const string Stror = "or";

        /// <summary>
        /// intersection = cap str.
        /// </summary>
        public const string Strcap = "cap";

        /// <summary>
        /// union = cup str.
        /// </summary>
        public const string Strcup = "cup";

        /// <summary>
        /// integral str.
        /// </summary>
        public const string Strint = "int";

        /// <summary>
        /// therefore str.
        /// </summary>
        public const string Strthere4 = "there4";

        /// <summary>
        /// tilde operator = varies with = similar to str.
        /// </summary>
        public const string Strsim = "sim";

        /// <summary>
        /// approximately equal to str.
        /// </summary>
        public const string Strcong = "cong";

        /// <summary>
        /// almost equal to = asymptotic to str.
        /// </summary>
        public const string Strasymp = "asymp";

        /// <summary>
        /// not equal to str.
        /// </summary> 
        public const string Strne = "ne";

        /// <summary>
        /// identical to str.
        /// </summary>
        public const string Strequiv = "equiv";

        /// <summary>
        /// less-than or equal to str.
        /// </summary>
        public const string Strle = "le";

        /// <summary>
        /// greater-than or equal to str.
        /// </summary>
        public const string Strge = "ge";

        /// <summary>
        /// subset of str.
        /// </summary>
        public const string Strsub = "sub";

        /// <summary>
        /// superset of str.
        /// </summary>
        public const string Strsup = "sup";

        /// <summary>
        /// not a subset of str.
        /// </summary>
        public const string Strnsub = "nsub";

        /// <summary>
        /// subset of or equal to str.
        /// </summary>
        public const string Strsube = "sube";

        /// <summary>
        /// superset of or equal to str.
        /// </summary>
        public const string Strsupe = "supe";

        /// <summary>
        /// circled plus = direct sum str.
        /// </summary>
        public const string Stroplus = "oplus";

        /// <summary>
        /// circled times = vector product str.
        /// </summary>
        public const string Strotimes = "otimes";

        /// <summary>
        /// up tack = orthogonal to = perpendicular str.
        /// </summary>
        public const string Strperp = "perp";

        /// <summary>
        /// dot operator str.
        /// </summary>
        public const string Strsdot = "sdot";

        /// <summary>
        /// left ceiling = apl upstile str.
        /// </summary>
        public const string Strlceil = "lceil";

        /// <summary>
        /// right ceiling str.
        /// </summary>
        public const string Strrceil = "rceil";

        /// <summary>
        /// left floor = apl downstile str.
        /// </summary>
        public const string Strlfloor = "lfloor";

        /// <summary>
        /// right floor str.
        /// </summary>
        public const string Strrfloor = "rfloor";

        /// <summary>
        /// left-pointing angle bracket = bra str.
        /// </summary>
        public const string Strlang = "lang";

        /// <summary>
        /// right-pointing angle bracket = ket str.
        /// </summary>
        public const string Strrang = "rang";

        /// <summary>
        /// lozenge str.
        /// </summary>
        public const string Strloz = "loz";

        /// <summary>
        /// black spade suit str.
        /// </summary>
        public const string Strspades = "spades";

        /// <summary>
        /// black club suit = shamrock str.
        /// </summary>
        public const string Strclubs = "clubs";

        /// <summary>
        /// black heart suit = valentine str.
        /// </summary>
        public const string Strhearts = "hearts";

        /// <summary>
        /// black diamond suit str.
        /// </summary>
        public const string Strdiams = "diams";

        /// <summary>
        /// quotation mark str.
        /// </summary>
        public const string Strquot = "quot";

        /// <summary>
        /// ampersand str.
        /// </summary>
        public const string Stramp = "amp";

        /// <summary>
        /// less-than sign str.
        /// </summary>
        public const string Strlt = "lt";

        /// <summary>
        /// greater-than sign str.
        /// </summary>
        public const string Strgt = "gt";

        /// <summary>
        /// latin capital ligature OE str.
        /// </summary> 
        public const string StrOElig = "OElig";

        /// <summary>
        /// latin small ligature oe str.
        /// </summary> 
        public const string Stroelig = "oelig";

        /// <summary>
        /// latin capital letter S with caron str.
        /// </summary> 
        public const string StrScaron = "Scaron";

        /// <summary>
        /// latin small letter s with caron str.
        /// </summary> 
        public const string Strscaron = "scaron";

        /// <summary>
        /// latin capital letter Y with diaeresis str.
        /// </summary> 
        public const string StrYuml = "Yuml";

        /// <summary>
        /// modifier letter circumflex accent str.
        /// </summary> 
        public const string Strcirc = "circ";

        /// <summary>
        /// small tilde str.
        /// </summary> 
        public const string Strtilde = "tilde";

        /// <summary>
        /// en space str.
        /// </summary> 
        public const string Strensp = "ensp";

        /// <summary>
        /// em space str.
        /// </summary>
        public const string Stremsp = "emsp";

        /// <summary>
        /// thin space str.
        /// </summary> 
        public const string Strthinsp = "thinsp";

        /// <summary>
        /// zero width non-joiner str.
        /// </summary> 
        public const string Strzwnj = "zwnj";

        /// <summary>
        /// zero width joiner str.
        /// </summary> 
        public const string Strzwj = "zwj";

        /// <summary>
        /// left-to-right mark str.
        /// </summary> 
        public const string Strlrm = "lrm";

        /// <summary>
        /// right-to-left mark str.
        /// </summary> 
        public const string Strrlm = "rlm";

        /// <summary>
        /// en dash str.
        /// </summary> 
        public const string Strndash = "ndash";

        /// <summary>
        /// em dash str.
        /// </summary> 
        public const string Strmdash = "mdash";

        /// <summary>
        /// left single quotation mark str.
        /// </summary> 
        public const string Strlsquo = "lsquo";

        /// <summary>
        /// right single quotation mark str.
        /// </summary>
        public const string Strrsquo = "rsquo";

        /// <summary>
        /// single low-9 quotation mark str.
        /// </summary>
        public const string Strsbquo = "sbquo";

        /// <summary>
        /// left double quotation mark str.
        /// </summary>
        public const string Strldquo = "ldquo";

        /// <summary>
        /// right double quotation mark str.
        /// </summary>
        public const string Strrdquo = "rdquo";

        /// <summary>
        /// double low-9 quotation mark str.
        /// </summary>
        public const string Strbdquo = "bdquo";

        /// <summary>
        /// dagger str.
        /// </summary>
        public const string Strdagger = "dagger";

        /// <summary>
        /// double dagger str.
        /// </summary>
        public const string StrDagger = "Dagger";

        /// <summary>
        /// per mille sign str.
        /// </summary> 
        public const string Strpermil = "permil";

        /// <summary>
        /// single left-pointing angle quotation mark str.
        /// </summary>
        public const string Strlsaquo = "lsaquo";

        /// <summary>
        /// single right-pointing angle quotation mark str
        /// </summary>
        public const string Strrsaquo = "rsaquo";

        /// <summary>
        /// euro sign str.
        /// </summary> 
        public const string Streuro = "euro";
        #endregion

        #region "JSON Serializer - C# - ConvertTo / ConvertFrom"

        /// <summary>
        /// Represents quote string ( " )
        /// </summary>
        public const string StrDoubleQuote = @"""";

        /// <summary>
        /// Represents quote char ( " )
        /// </summary>
        public const char ChrQuote = '"';

        /// <summary>
        /// Represents Slash string ( \" )
        /// </summary>
        public const string StrSlash = "\\\"";

        /// <summary>
        /// Represents Slash char ( \ )
        /// </summary>
        public const char ChrSlash = '\\';

        /// <summary>
        /// Represents Double Slash string ( \\ )
        /// </summary>
        public const string StrDoubleDoubleSlash = "\\\\";

        /// <summary>
        /// Represents Star char( * ) 
        /// </summary>
        public const char ChrStar = '*';

        /// <summary>
        /// Represents Hyphen char ( - ) 
        /// </summary>
        public const char ChrHypen = '-';

        /// <summary>
        /// Represents . char ( . ) 
        /// </summary>
        public const char ChrDot = '.';

        /// <summary>
        /// Represents underscore char ( _ ) 
        /// </summary>
        public const char ChrUnderScore = '_';

        /// <summary>
        /// Represents Exclaim char( ! ) 
        /// </summary>
        public const char ChrExclaim = '!';

        /// <summary>
        /// Represents Left Bracket char( ( ) 
        /// </summary>
        public const char ChrLeftBracket = '(';

        /// <summary>
        /// Represents Right Bracket char( ) ) 
        /// </summary>
        public const char ChrRightBracket = ')';

        /// <summary>
        /// Represents Slash b string ( \b ) 
        /// </summary>
        public const char ChrSlashb = '\b';

        /// <summary>
        /// Represents Slash b string ( \b ) 
        /// </summary>
        public const string StrSlashb = "\\b";

        /// <summary>
        /// Represents Slash f string ( \f ) 
        /// </summary>
        public const char ChrSlashf = '\f';

        /// <summary>
        /// Represents Slash f string ( \f ) 
        /// </summary>
        public const string StrSlashf = "\\f";

        /// <summary>
        /// Represents Slash n string ( \n ) 
        /// </summary>
        public const char ChrSlashn = '\n';

        /// <summary>
        /// Represents Slash n string ( \n ) 
        /// </summary>
        public const string StrSlashn = "\\n";

        /// <summary>
        /// Represents Slash r string ( \r ) 
        /// </summary>
        public const char ChrSlashr = '\r';

        /// <summary>
        /// Represents Slash r string ( \r ) 
        /// </summary>
        public const string StrSlashr = "\\r";

        /// <summary>
        /// Represents Slash t string ( \t ) 
        /// </summary>
        public const char ChrSlasht = '\t';

        /// <summary>
        /// Represents Slash t string ( \t ) 
        /// </summary>
        public const string StrSlasht = "\\t";

        /// <summary>
        /// Represents Slash U string "( \U )"
        /// </summary>
        public const string StrSlashu = "\\u";

        /// <summary>
        /// Represents zero number char ( 0 )
        /// </summary>
        public const char ChrZero = '0';

        /// <summary>
        /// Represents two number char ( 2 )
        /// </summary>
        public const char ChrTwo = '2';

        /// <summary>
        /// MinCodepoint value as 32.
        /// </summary>
        public const int MinCodepoint = 32;

        /// <summary>
        /// MaxCodepoint value as 126.
        /// </summary>
        public const int MaxCodepoint = 126;

        /// <summary>
        /// ConvertBase value as 16.
        /// </summary>
        public const int ConvertBase = 16;

        /// <summary>
        /// Total width returns as 4
        /// </summary>
        public const int TotalWidth = 4;

        /// <summary>
        /// True string.
        /// </summary>
        public const string StrTrue = "true";

        /// <summary>
        /// False string.
        /// </summary>
        public const string StrFalse = "false";

        /// <summary>
        /// Null string.
        /// </summary>
        public const string StrNull = "null";

        /// <summary>
        /// Left Square Bracket string ( [ )
        /// </summary>
        public const string StrLeftSquareBracket = "[";

        /// <summary>
        /// Right Square Bracket string ( ] )
        /// </summary>
        public const string StrRightSquareBracket = "]";

        /// <summary>
        /// Represents ", " string.
        /// </summary>
        public const string StrCommaSpace = ", ";

        /// <summary>
        /// Represents Left brace ( { )
        /// </summary>
        public const string StrLeftBrace = "{";

        /// <summary>
        /// Represents right brace ( } )
        /// </summary>
        public const string StrRightBrace = "}";

        /// <summary>
        /// Represents " : " string.
        /// </summary>
        public const string StrColon = ":";

        /// <summary>
        /// Represents 'f' char.
        /// </summary>
        public const char CharF = 'f';

        /// <summary>
        /// Represents 'F' char.
        /// </summary>
        public const char CharCapF = 'F';

        /// <summary>
        /// Represents 'a' char.
        /// </summary>
        public const char CharA = 'a';

        /// <summary>
        /// Represents 'l' char.
        /// </summary>
        public const char CharOne = 'l';

        /// <summary>
        /// Represents 's' char.
        /// </summary>
        public const char CharS = 's';

        /// <summary>
        /// Represents 'e' char.
        /// </summary>
        public const char CharE = 'e';

        /// <summary>
        /// Represents 't' char.
        /// </summary>
        public const char CharT = 't';

        /// <summary>
        /// Represents 'r' char.
        /// </summary>
        public const char CharR = 'r';

        /// <summary>
        /// Represents 'u' char.
        /// </summary>
        public const char CharU = 'u';

        /// <summary>
        /// Represents 'n' char.
        /// </summary>
        public const char CharN = 'n';

        /// <summary>
        /// Represents 'x' char.
        /// </summary>
        public const char Charx = 'x';

        /// <summary>
        /// Represents 'X' char.
        /// </summary>
        public const char CharCapx = 'X';

        /// <summary>
        /// Represents White Space.
        /// </summary>
        public const string StrWhiteSpace = " \t\n\r";

        /// <summary>
        /// Represents Minus one. 
        /// </summary>
        public const int Minusone = -1;

        /// <summary>
        /// Represents Index one.
        /// </summary>
        public const int IndexOne = 1;

        /// <summary>
        /// Represents exponential string.
        /// </summary>
        public const string StrExponentialString = "0123456789+-.eE";

        /// <summary>
        /// Represents Foward slash ( / )
        /// </summary>
        public const char ChrFowardslash = '/';

        /// <summary>
        /// Represents 'b' char.
        /// </summary>
        public const char Chrb = 'b';

        /// <summary>
        /// Represents 'r' char.
        /// </summary>
        public const char Chrr = 'r';

        /// <summary>
        /// Represents 'n' char.
        /// </summary>
        public const char Chrn = 'n';

        /// <summary>
        /// Represents & char.
        /// </summary>
        public const char Chrand = '&';

        /// <summary>
        /// Represents lessthan char ( < ).
        /// </summary>
        public const char ChrLessthan = '<';

        /// <summary>
        /// Represents greater than char( > ).
        /// </summary>
        public const char ChrGreaterthan = '>';

        /// <summary>
        /// HTML escape string :"&amp;".
        /// </summary>
        public const string StrCAmp = "&amp;";

        /// <summary>
        /// HTML escape string :"&gt;".
        /// </summary>
        public const string StrGreaterThan = "&gt;";

        /// <summary>
        /// HTML escape string :"&lt;".
        /// </summary>
        public const string StrLessThan = "&lt;";

        /// <summary>
        /// HTML escape string :"&quot;".
        /// </summary>
        public const string StrQuote = "&quot;";

        /// <summary>
        /// HTML escape string :"&#39;"
        /// </summary>
        public const string Str39 = "&#39;";

        /// <summary>
        /// Represents % char.
        /// </summary>
        public const char ChrPercent = '%';

        /// <summary>
        /// Query string :"query"
        /// </summary>
        public const string StrQuery = "query";

        /// <summary>
        /// Encoding string :"encoding"
        /// </summary>
        public const string StrEncoding = "encoding";

        /// <summary>
        /// Represents ? char.
        /// </summary>
        public const char ChrQuestion = '?';

        /// <summary>
        /// Represents = char.
        /// </summary>
        public const char ChrEqualto = '=';

        /// <summary>
        /// Represents 159 number.
        /// </summary>
        public const int CharAscii159 = 159;

        /// <summary>
        /// Represnts String and Hash string.
        /// </summary>
        public const string StrAndHash = "&#";

        /// <summary>
        /// Represents Semicolon ( ; )
        /// </summary>
        public const char CharSemicolon = ';';

        /// <summary>
        /// Represents Semicolon( ; ) String
        /// </summary>
        public const string StrSemicolon = @";";

        /// <summary>
        /// Represents 256.
        /// </summary>
        public const int Ascii256 = 256;

        /// <summary>
        /// Represents single quotes( ' ).
        /// </summary>
        public const char ChrBacksinglequote = '\'';

        /// <summary>
        /// Represents Hash char( # ).
        /// </summary>
        public const char ChrHash = '#';

        /// <summary>
        /// Represents A 
        /// </summary>
        public const char ChrCapA = 'A';

        /// <summary>
        /// Represents a 
        /// </summary>
        public const char ChrSmalla = 'a';

        /// <summary>
        /// Represents 9 
        /// </summary>
        public const char Chr9 = '9';

        /// <summary>
        /// Represents Z. 
        /// </summary>
        public const char ChrCapZ = 'Z';

        /// <summary>
        /// Represents z. 
        /// </summary>
        public const char ChrSmallz = 'z';

        /// <summary>
        /// Represents plus char.
        /// </summary>
        public const char ChrPlus = '+';

        /// <summary>
        /// Represents Empty char
        /// </summary>
        public const char ChrEmptyChar = ' ';

        /// <summary>
        /// Represents "Offset" string.
        /// </summary>
        public const string StrOffset = "offset";

        /// <summary>
        /// Represents "count" string.
        /// </summary>
        public const string StrCount = "count";

        /// <summary>
        /// Represents "bytes" string.
        /// </summary>
        public const string StrBytes = "bytes";

        /// <summary>
        /// Represents "e" string.
        /// </summary>
        public const string Stre = "e";

        /// <summary>
        /// Represents "s" string.
        /// </summary>
        public const string Strs = "s";

        /// <summary>
        /// Represents Empty string.
        /// </summary>
        public const string EmptyString = "";

        /// <summary>
        /// Represents 255.
        /// </summary>
        public const int Ascii255 = 255;

        #endregion
    }
    #endregion
}
