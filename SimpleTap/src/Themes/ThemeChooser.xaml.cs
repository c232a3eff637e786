/*
 * Shows the available themes as pages of thumbnails, six per page, lets the user pick one, applies
 * it to the main tile window and saves the choice. RefreshView and the Loaded handler count the
 * pages, set the arrows and page label, then AddThemes builds one WrapPanel per page inside
 * pagePanel, each holding ThemePreviewer thumbnails. Paging slides pagePanel's left margin with an
 * animation; the arrow buttons, FlickToPage and keyboard focus on a thumbnail all move through
 * SelectThemePage, which keeps m_iCurrentPage. Selecting a thumbnail runs DisplayTheme, which
 * shows either a custom background image or a plugin loaded from an assembly, and only when that
 * succeeds does SaveAsCurrentTheme store the choice. The plugin theme in use is held in a static
 * field so it can be uninitialized when another theme replaces it.
 */
namespace Evritra.SimpleTap.Themes
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using AddOns;
    using Evritra.SimpleTap.AddonInfo;
    using Evritra.SimpleTapResources;
    using Evritra.SimpleTapResources.StringTables;
    using Evritra.SimpleTap.UserControls;
    using System.Windows.Markup;
    using Evritra.TELREVEX.Core.Logging;
    using TilesLogInfo = Evritra.SimpleTap.TilesLogInfo;
    using Evritra.TELREVEX.CustomerFeedback.Manager;

    /// <summary>
    /// Interaction logic for ThemeChooser.xaml
    /// </summary>
    public partial class ThemeChooser : UserControl
    {
        #region Private Members
        /// <summary>
        /// Six thumbnails per page; AddThemes and CalcNumberOfPagesOfThemes both divide the theme
        /// list by this, so 13 themes give pages of 6, 6 and 1.
        /// </summary>
        private const int THUMBNAILS_PER_PAGE = 6;
        /// <summary>
        /// Length of the margin slide in TransitionToThemePage, in milliseconds.
        /// </summary>
        private const int ANIMATION_TIME_MS = 300;


        /// <summary>
        /// Source of the Theme array; its cache is emptied in RefreshView before the array is read
        /// again.
        /// </summary>
        private readonly IThemesRepository _themesRepository;
        /// <summary>
        /// One-based number of the page in view; changed only by SelectThemePage, one step per
        /// call, and compared with m_iNumberOfPages to show or hide the arrows.
        /// </summary>
        private int m_iCurrentPage = 1;
        /// <summary>
        /// Set by AddThemeToPanelPage to the last theme added whose IsCurrent flag was true.
        /// </summary>
        private Theme m_CurrentTheme;
        /// <summary>
        /// The theme the user last picked whose display succeeded in ThemeSelected.
        /// </summary>
        private Theme m_UserSelectedTheme;
        /// <summary>
        /// Static because DisplayTheme is static; holds the plugin whose UI is on screen, so the
        /// next successful DisplayTheme can call Uninitialize on it before replacing it.
        /// </summary>
        private static IPluggableTheme ms_CurrentPluginTheme;
        /// <summary>
        /// Page count written by CalcNumberOfPagesOfThemes; AddThemes builds this many WrapPanels
        /// and FlickToPage rejects targets above it.
        /// </summary>
        private int m_iNumberOfPages;
        #endregion

        #region Constructor
        public ThemeChooser(IThemesRepository themesRepository)
        {
            // The XAML elements must exist before RefreshView touches pagePanel, the labels and
            // the arrows.
            InitializeComponent();
            // Assigned before RefreshView, which reads the repository at once.
            _themesRepository = themesRepository;

            // Builds the pages right away and moves to page 1.
            RefreshView(); //ctor
        }

        #endregion Constructor

        #region Events
        /// <summary>
        /// UserControl_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded builds the page panels again, in place of those RefreshView added in the
            // constructor.
            this.pagePanel.Children.Clear();
            // The page count must be set first, since SetPaginationInfo and AddThemes both read
            // m_iNumberOfPages.
            CalcNumberOfPagesOfThemes();    //UserControl_Loaded
            SetPaginationInfo();

            // Unlike RefreshView, this neither empties the repository cache nor moves to page 1,
            // so m_iCurrentPage keeps its value.
            if (AddThemes() == false)
            {
                CLog.writeError("AddThemes returned error", TilesLogInfo.methodName());
            }

            // Gives the control keyboard focus so keys act on it as soon as it shows.
            Keyboard.Focus(LayoutRoot);
        }

        /// <summary>
        /// ThemeSelected raised when a theme is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemeSelected(object sender, RoutedEventArgs e)
        {
            // the user selected a theme to be the background
            if (sender != null)
            {
                // Only a ThemePreviewer sender is acted on; any other sender goes straight to
                // marking the event handled.
                ThemePreviewer previewer = sender as ThemePreviewer;
                if (previewer != null)
                {
                    // Walks every thumbnail on every page, clearing IsCurrent on each theme and
                    // ticking only the clicked one, so just one thumbnail looks selected.
                    foreach (WrapPanel wrapPanel in this.pagePanel.Children)
                    {
                        if (wrapPanel.Children != null)
                        {
                            ThemePreviewer child = null;
                            for (int i = 0; i < wrapPanel.Children.Count; i++)
                            {
                                child = wrapPanel.Children[i] as ThemePreviewer;
                                if (child != null)
                                {
                                    child.AssociatedTheme.IsCurrent = false;
                                    child.isSelected = (child == previewer);
                                }
                            }
                        }
                    }
                    // The choice is stored only when the theme was shown; if DisplayTheme fails,
                    // the IsCurrent flags stay cleared and nothing is saved.
                    if (DisplayTheme(previewer.AssociatedTheme))
                    {
                        m_UserSelectedTheme = previewer.AssociatedTheme;
                        SaveAsCurrentTheme(m_UserSelectedTheme);
                    }
                }
            }
            if (e != null)
            {
                // Stops the Selected event from routing further up the element tree.
                e.Handled = true;
            }
            else
            {
                // A null args object is only logged; the theme change above has already taken
                // place.
                CLog.writeError("argument e is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// btnLeftArrow_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeftArrow_Click(object sender, RoutedEventArgs e)
        {
            // the user wants to display the previous set of themes
            SelectThemePage(ThemePageSelectionDirection.Backward);
        }

        /// <summary>
        /// btnLeftArrow_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeftArrow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// btnRightArrow_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRightArrow_Click(object sender, RoutedEventArgs e)
        {
            // the user wants to display the next set of themes
            SelectThemePage(ThemePageSelectionDirection.Forward);
        }

        /// <summary>
        /// btnRightArrow_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRightArrow_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion Events

        #region Public Methods
        /// <summary>
        /// ExtractPluginFromTheme
        /// </summary>
        /// <param name="theme"></param>
        /// <returns></returns>
        private static IPluggableTheme ExtractPluginFromTheme(Theme theme)
        {
            IPluggableTheme plugin = null;
            if (ValidateTheme(theme))
            {
                // The assembly name from the theme info is resolved against the theme folder by
                // the rules in DetermineFileLocation.
                string assemblyName = DetermineFileLocation(theme.PathToTheme, theme.Info.Assembly);
                if (!string.IsNullOrEmpty(assemblyName))
                {
                    // Add Theme DLL
                    Assembly themeAssembly = Assembly.LoadFrom(assemblyName);
                    if (null != themeAssembly)
                    {
                        // PluginType must be the full type name inside that assembly; GetType
                        // returns null when no such type exists, which is logged below.
                        Type pluginType = themeAssembly.GetType(theme.Info.PluginType);
                        if (null != pluginType)
                        {
                            // Needs a public parameterless constructor; the as cast gives null
                            // when the type does not implement IPluggableTheme.
                            plugin = Activator.CreateInstance(pluginType) as IPluggableTheme;
                        }
                        else
                        {
                            CLog.writeError("pluginType is null", TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        CLog.writeError("themeAssembly is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("AssemblyName is null or empty",
                                                   TilesLogInfo.methodName());
                }
            }
            else
            {
                CLog.writeError("theme has missing components", TilesLogInfo.methodName());
            }
            // Null on any failure, with the cause already logged; DisplayTheme checks for null
            // before using it.
            return plugin;
        }

        /// <summary>
        /// DisplayTheme sets specified theme as the current theme
        /// </summary>
        /// <param name="theme"></param>
        public static bool DisplayTheme(Theme theme)
        {
            // Stays false unless the main window accepted the new content; any exception is caught
            // below and false is returned.
            bool result = false;
            try
            {
                // A null theme means return to the default background, done by passing a null
                // control to SetTheme.
                if (theme == null)
                {
                    // reset the theme to default
                    if (SimpleTapStatus.MainTileWindowIsValid)
                    {
                        UserControl defaultControl = null;
                        if (SimpleTapStatus.MainTileWindow.SetTheme(defaultControl)) // | Resetting to default theme
                        {
                            // The running plugin is uninitialized only after SetTheme accepted the
                            // default, so a failed reset leaves it active.
                            if (ms_CurrentPluginTheme != null)
                            {
                                ms_CurrentPluginTheme.Uninitialize(); // | Resetting to default theme
                            }
                            result = true;

                        }
                        else
                        {
                            CLog.writeError("Unable to reset to default background", TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        // MainTileWindow isn't valid - ignore
                    }

                }
                else
                {
                    switch (theme.ThemeType)
                    {
                        case ThemeTypes.CustomBackground:
                            // A custom background is an image path wrapped in CustomTheme and
                            // handed to the window as its UI.
                            CustomTheme customTheme = new CustomTheme(theme.PathToTheme);
                            if (SimpleTapStatus.MainTileWindowIsValid)
                            {
                                if (SimpleTapStatus.MainTileWindow.SetTheme(customTheme))
                                {
                                    // Switching to an image ends any plugin theme: it is
                                    // uninitialized and the static field cleared, so a later
                                    // switch will not uninitialize it a second time.
                                    if (ms_CurrentPluginTheme != null)
                                    {
                                        ms_CurrentPluginTheme.Uninitialize(); // | changing to a user selected image
                                    }
                                    ms_CurrentPluginTheme = null;
                                    result = true;
                                }
                                else
                                {
                                    CLog.writeError("Unable to display theme", TilesLogInfo.methodName());
                                }
                            }
                            else
                            {
                                // MainTileWindow isn't valid - ignore
                            }
                            result = true;
                            break;

                        // Every other theme type is a plugin: load its assembly, create the
                        // IPluggableTheme, initialize it, then show its ThemeUI.
                        default:
                            //  IPluggableTheme
                            IPluggableTheme plugin = ExtractPluginFromTheme(theme);
                            if (plugin != null)
                            {
                                // The plugin is initialized with the application's main window
                                // object and the theme's string table before its ThemeUI is read.
                                if (plugin.Initialize(Startup.m_tcw, theme.Info.StringTable))
                                {
                                    if (SimpleTapStatus.MainTileWindowIsValid)
                                    {
                                        // The old plugin is uninitialized only after the new UI is
                                        // accepted, so when SetTheme fails the previous theme
                                        // keeps running.
                                        if (SimpleTapStatus.MainTileWindow.SetTheme(plugin.ThemeUI))  // | Changing to a plugin theme
                                        {
                                            if (ms_CurrentPluginTheme != null)
                                            {
                                                ms_CurrentPluginTheme.Uninitialize(); // | Changing to a plugin theme
                                            }
                                            // Keeps the new plugin so the next theme change can
                                            // uninitialize it.
                                            ms_CurrentPluginTheme = plugin;
                                            result = true;
                                        }
                                        else
                                        {
                                            CLog.writeError("Unable to display theme",
                                                                           TilesLogInfo.methodName());
                                        }
                                    }
                                    else
                                    {
                                        // MainTileWindow isn't valid - ignore
                                    }
                                }
                                else
                                {
                                    CLog.writeError("Theme: " + theme.Info.Name + " failed to initialize", TilesLogInfo.methodName());
                                }
                            }
                            // Nothing to do if plugin is null, error was already logged
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // The message text holds only the stack trace; the exception object is passed
                // along as well.
                CLog.writeException("Exception thrown: " + e.StackTrace, TilesLogInfo.methodName(), e);
            }


            return result;
        }

        /// <summary>
        /// RefreshView refreshes the view of the page
        /// </summary>
        public void RefreshView()
        {
            try
            {
                // Emptied first so the Themes array read below is not served from the repository's
                // cache.
                this._themesRepository.EmptyCache();
                if (this.pagePanel.Children.Count > 0)
                {
                    // Removes the old page panels one at a time from the front until none remain,
                    // so AddThemes starts from an empty strip.
                    while (this.pagePanel.Children.Count > 0)
                    {
                        this.pagePanel.Children.RemoveAt(0);
                    }
                }

                // Recounted because the theme list may have changed length, for example after
                // Browse_Click adds an image.
                CalcNumberOfPagesOfThemes(); //RefreshView()

                // Get info on which page we are currently on and set the control if necessary
                SetPaginationInfo();

                if (AddThemes() == false)
                {
                    CLog.writeError("AddThemes returned error", TilesLogInfo.methodName());
                }
                // FlickToPage does nothing when m_iCurrentPage is already 1; otherwise it steps
                // back page by page to the first.
                FlickToPage(1);

                Keyboard.Focus(LayoutRoot);
            }
            catch (Exception e)
            {
                // Any failure while rebuilding is logged and swallowed, leaving whatever pages
                // were already built.
                Logging.LogShortException(e);
            }
        }

        /// <summary>
        /// AddThemes
        /// </summary>
        /// <returns></returns>
        public bool AddThemes()
        {
            // Returns true in every case, including when Themes is null and no pages are built.
            bool result = false;

            if (_themesRepository.Themes != null)
            {
                for (int currentPageLoop = 1; currentPageLoop <= m_iNumberOfPages; currentPageLoop++)
                {
                    // One WrapPanel per page; 333 wide plus 33 on each side makes each page take
                    // 399 units in the pagePanel strip.
                    WrapPanel pageToDisplay = new WrapPanel();
                    pageToDisplay.Width = 333;
                    pageToDisplay.Margin = new Thickness(33, 0, 33, 0);
                    // Added before it is filled; page order in pagePanel.Children is the
                    // page-number order that ThemePage_GotKeyboardFocus counts on.
                    this.pagePanel.Children.Add(pageToDisplay);
                    pageToDisplay.Focusable = true; // if this control is NOT focusable, the Up-Downs don't work

                    // Get the start and end indices for the current page of themes
                    int numberOfThemes = (currentPageLoop - 1) * THUMBNAILS_PER_PAGE;
                    // Page n covers indexes (n-1)*6 up to but not including n*6, cut to the array
                    // length: with 14 themes page 3 starts at 12 and ends at 18, clamped to 14, so
                    // it shows themes 12 and 13.
                    int themeIdxEnd = numberOfThemes + THUMBNAILS_PER_PAGE;
                    themeIdxEnd = themeIdxEnd > _themesRepository.Themes.Length ? _themesRepository.Themes.Length : themeIdxEnd;

                    for (int themeLoop = numberOfThemes; themeLoop < themeIdxEnd; themeLoop++)
                    {
                        Theme currentTheme = _themesRepository.Themes[themeLoop];
                        // Null entries are skipped, and AddThemeToPanelPage may also drop a theme,
                        // so a page can hold fewer than six thumbnails.
                        if (currentTheme != null)
                        {
                            this.AddThemeToPanelPage(currentTheme, pageToDisplay);
                        }
                    }

                    // Focus moving into this page makes the strip slide to it, so tabbing through
                    // thumbnails follows across pages.
                    pageToDisplay.GotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(ThemePage_GotKeyboardFocus);
                }
            }

            result = true;
            return result;
        }

        //! \brief ThemePage_GotKeyboardFocus
        private void ThemePage_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When the sender, the args or the new focus element is missing, only a log entry is
            // written and the event is left unhandled.
            if (sender != null &&
                e != null &&
                e.NewFocus != null)
            {
                // Exact type match: subclasses of Button or WrapPanel do not trigger a page
                // change.
                if ((e.NewFocus.GetType() == typeof(Button)) ||
                    (e.NewFocus.GetType() == typeof(WrapPanel)))
                {
                    // we know we got keyboard focus because we clicked on a thumbnail
                    FrameworkElement selectedThumbnail = e.NewFocus as FrameworkElement;
                    if (selectedThumbnail != null)
                    {
                        // Counts pages from 1 in pagePanel order until it finds the one containing
                        // the focused element; with focus inside the third panel, pageNumber
                        // reaches 3 and the view flicks there.
                        int pageNumber = 1;
                        foreach (UIElement currentPage in this.pagePanel.Children)
                        {
                            if (currentPage != null && currentPage.IsAncestorOf(selectedThumbnail))
                            {
                                FlickToPage(pageNumber);
                                break;
                            }
                            else
                            {
                                pageNumber++;
                            }

                        }
                    }
                }
                // Marked handled whenever the arguments were valid, even when focus landed on
                // something that caused no page change.
                e.Handled = true;
            }
            else
            {
                CLog.writeError("Invalid KeyboardFocusChangedEventArgs ",
                                               TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// FlickToPage
        /// </summary>
        /// <param name="newPageNumber"></param>
        public void FlickToPage(int newPageNumber)
        {
            // Out-of-range targets and the page already shown are ignored, so this path keeps
            // m_iCurrentPage within 1 to m_iNumberOfPages.
            if (newPageNumber > 0 &&
                newPageNumber <= m_iNumberOfPages &&
                newPageNumber != m_iCurrentPage)
            {
                if (newPageNumber > m_iCurrentPage) // we are going forward
                {
                    // Moves one page per SelectThemePage call; going from page 1 to 3 calls
                    // Forward twice, and each call starts a margin animation that replaces the one
                    // before, so the strip ends at page 3.
                    for (int forwardLoop = m_iCurrentPage; forwardLoop < newPageNumber; forwardLoop++)
                    {
                        SelectThemePage(ThemePageSelectionDirection.Forward);
                    }
                }
                else if (newPageNumber < m_iCurrentPage) // we are going backward
                {
                    // Mirrors the forward loop: from page 4 to 2, Backward runs twice.
                    for (int backwardLoop = m_iCurrentPage; backwardLoop > newPageNumber; backwardLoop--)
                    {
                        SelectThemePage(ThemePageSelectionDirection.Backward);
                    }
                }
            }
            // Otherwise, ignore this call because we are currently on that page
        }

        /// <summary>
        /// AddThemeToPanelPage
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="page"></param>
        private void AddThemeToPanelPage(Theme theme, WrapPanel page)
        {
            try
            {
                // ValidateTheme ensures PathToTheme and Info.AltImage are non-null, so the
                // DetermineFileLocation call below will not throw for nulls.
                if (ValidateTheme(theme))
                {
                    bool customImage = theme.ThemeType.Equals(ThemeTypes.CustomBackground);

                    // Remembers which theme the repository marks as current; if several are
                    // marked, the last one added wins.
                    if (theme.IsCurrent)
                    {
                        m_CurrentTheme = theme;
                    }
                    // ThemeSelected wrapped as the delegate that each thumbnail's Selected event
                    // calls.
                    ThemeSelectedControlHandler selectedHandler = ThemeSelected;
                    if (selectedHandler != null)
                    {
                        ThemePreviewer themeThumbnail = null;
                        string locationOfFile = null;
                        themeThumbnail = new ThemePreviewer();
                        if (themeThumbnail != null)
                        {
                            // determine if this is a user selected image or theme from a plugin
                            if (customImage)
                            {
                                // For a custom background the image itself is the thumbnail, so
                                // its path is used directly.
                                locationOfFile = theme.PathToTheme;
                            }
                            else
                            {
                                // A plugin theme's thumbnail is its AltImage, resolved against the
                                // theme folder.
                                locationOfFile = DetermineFileLocation(theme.PathToTheme, theme.Info.AltImage);
                            }

                            if (locationOfFile != null)
                            {
                                // A theme whose thumbnail file is missing is logged and left off
                                // the page, so it cannot be picked.
                                if (File.Exists(locationOfFile))
                                {
                                    themeThumbnail.Title = theme.Info.Title;
                                    themeThumbnail.Selected += selectedHandler;
                                    themeThumbnail.SetThumbnailImage(locationOfFile);
                                    themeThumbnail.AssociatedTheme = theme;
                                    // A theme flagged as current starts out shown as selected.
                                    themeThumbnail.isSelected = theme.IsCurrent;

                                    // add this thumbnail to the panel
                                    page.Children.Add(themeThumbnail);
                                }
                                else
                                {
                                    CLog.writeError("Unable to find file: " + locationOfFile, TilesLogInfo.methodName());
                                }
                            }
                            else
                            {
                                CLog.writeError("Unable to determine file location for: " + theme.PathToTheme + ", " + theme.Info.AltImage, TilesLogInfo.methodName());
                            }
                        }
                    }
                    else
                    {
                        CLog.writeError("unable to create event handler (UserSelectedControlHandler)", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("problem with theme", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                // An exception drops just this thumbnail; AddThemes goes on with the next theme.
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        /// <summary>
        /// ValidateTheme
        /// </summary>
        /// <param name="theme"></param>
        /// <returns></returns>
        private static bool ValidateTheme(Theme theme)
        {
            // Checks theme, Info, PathToTheme and Info.AltImage in that order, logging the first
            // that is null; all four must be present to pass.
            bool result = false;
            if (theme != null)
            {
                if (theme.Info != null)
                {
                    if (theme.PathToTheme != null)
                    {
                        if (theme.Info.AltImage != null)
                        {
                            // Non-null fields pass, except that a custom background also needs its
                            // image file to exist on disk; that failure is not logged.
                            result = true;

                            // if custom background, check for existence of file
                            if (theme.ThemeType.Equals(ThemeTypes.CustomBackground) &&
                                File.Exists(theme.PathToTheme) == false)
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            CLog.writeError("theme.Info.AltImage is null",
                                                           TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        CLog.writeError("theme.PathToTheme is null",
                                                       TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("theme.Info is null",
                                                   TilesLogInfo.methodName());
                }
            }
            else
            {
                CLog.writeError("theme is null",
                                               TilesLogInfo.methodName());
            }

            return result;
        }

        /// <summary>
        /// DetermineFileLocation
        /// </summary>
        /// <param name="themeFolder"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string DetermineFileLocation(string themeFolder, string fileName)
        {
            // A bare file name, or one whose directory part starts with '.', is joined to
            // themeFolder with a backslash; any other path is returned unchanged.
            string result = null;

            if (themeFolder != null && fileName != null)
            {
                // Examples: "thumb.png" has no directory and gives themeFolder\thumb.png;
                // ".\img\thumb.png" has directory ".\img" and gives themeFolder\.\img\thumb.png;
                // "img\thumb.png" and "C:\img\thumb.png" come back as they are.
                string dir = Path.GetDirectoryName(fileName);
                if (string.IsNullOrEmpty(dir))
                {
                    result = themeFolder + "\\" + fileName;
                }
                else if(dir.Length >= 1)
                {
                    if (dir[0] != '.')
                    {
                        result = fileName;
                    }
                    else
                    {
                        result = themeFolder + "\\" + fileName;
                    }
                }
                else
                {
                    CLog.writeError("invalid path length", TilesLogInfo.methodName());
                }
            }
            else
            {
                // Null arguments throw instead of being logged; AddThemeToPanelPage validates the
                // theme first, so its call passes non-null values.
                if (themeFolder == null)
                {
                    throw new ArgumentNullException("themeFolder");
                }

                if (fileName == null)
                {
                    throw new ArgumentNullException("fileName");
                }
            }

            return result;
        }
        #endregion Private Methods

        #region Private Methods
        /// <summary>
        /// SaveAsCurrentTheme
        /// </summary>
        /// <param name="theme"></param>
        /// <returns></returns>
        private bool SaveAsCurrentTheme(Theme theme)
        {
            // True once the choice is stored; false for a null theme, a plugin theme without Info,
            // or a failed registry write.
            bool result = false;
            if (theme != null)
            {
                switch (theme.ThemeType)
                {
                    case ThemeTypes.CustomBackground:
                        // Custom backgrounds are stored through a CustomThemeManager built here on
                        // a new CustomThemeRepository each time.
                        CustomTheme custom = new CustomTheme(theme.PathToTheme);
                        ICustomThemeRepository customRepository = new CustomThemeRepository();
                        CustomThemeCollection customThemes = new CustomThemeCollection(customRepository);
                        CustomThemeManager customManager = new CustomThemeManager(customThemes, customRepository);
                        customManager.SetCustomThemeAsCurrent(custom);
                        result = true;
                        break;

                    default:
                        string themeCompany = theme.Company;
                        if (theme.Info != null)
                        {
                            string themName = theme.Info.Name;
                            // The stored value is the company and the theme name joined by a
                            // backslash, so company A with theme B is saved as "A\B".
                            string value = themeCompany + "\\" + themName;
                            // If allowed, log the theme change before applying it
                            if ( SimpleTapResources.RegistryFuncs.CollectDataMetrics )
                            {
                                // Runs only when CollectDataMetrics is true, and before the
                                // registry write, so the event is logged even if saving fails.
                                DataCollection.LogThemeChangedEvent(themName);
                            }

                            // Writes CurrentTheme under the SimpleTap theme settings key; the
                            // theme's IsCurrent flag is set only when this write succeeds.
                            if (SimpleTapResources.RegistryFuncs.setRegistryString("Software\\Evritra\\SimpleTap\\Settings\\Themes", "CurrentTheme", value))
                            {
                                theme.IsCurrent = true; // | saving theme selected by user
                                result = true;
                            }
                            else
                            {
                                CLog.writeError("Unable to save selected theme in registry",
                                                               TilesLogInfo.methodName());
                            }
                        }
                        break;
                }

            }
            return result;
        }

        /// <summary>
        /// SelectThemePage
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        private bool SelectThemePage(ThemePageSelectionDirection direction)
        {
            // Always returns true and has no range check, so callers keep the page within bounds:
            // the arrows are hidden at each end and FlickToPage checks its target.
            bool result = false;

            switch (direction)
            {
                case ThemePageSelectionDirection.Forward:
                    // The page number is moved before the transition so the animation targets the
                    // new page.
                    m_iCurrentPage++;
                    TransitionToThemePage(m_iCurrentPage);
                    break;
                case ThemePageSelectionDirection.Backward:
                    m_iCurrentPage--;
                    TransitionToThemePage(m_iCurrentPage);
                    break;
            }// end switch

            // Refreshes arrow visibility and the page x of y label after every step.
            SetPaginationInfo();

            result = true;
            return result;
        }

        /// <summary>
        /// TransitionToThemePage
        /// </summary>
        /// <param name="pageToDisplay"></param>
        private void TransitionToThemePage(int pageToDisplay)
        {
            try
            {
                // The strip's parent must be a StackPanel; otherwise no animation runs, although
                // m_iCurrentPage has already changed.
                StackPanel parentPanel = this.pagePanel.Parent as StackPanel;
                if (parentPanel != null)
                {
                    // Get the margin of the current 'page' we are currently displaying
                    Thickness newMargin = this.pagePanel.Margin;
                    // Slides the strip left by one parent width per page: with a parent 399 wide,
                    // page 3 gives a left margin of -798, bringing the third page into view.
                    newMargin.Left = (pageToDisplay - 1) * -parentPanel.ActualWidth;

                    // create the animation object that will move the current page off-screen.
                    ThicknessAnimation marginAnimation = new ThicknessAnimation(newMargin, new Duration(TimeSpan.FromMilliseconds(ANIMATION_TIME_MS)));

                    // have the current 'page' of themes animate off the screen
                    this.pagePanel.BeginAnimation(StackPanel.MarginProperty, marginAnimation);
                }
            }
            catch (Exception e)
            {
                // Animation failures are logged and ignored; the page number stays as already
                // changed.
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        /// <summary>
        /// SetPaginationInfo
        /// </summary>
        private void SetPaginationInfo()
        {
            // 1 - set the visibility of the next buttons
            this.btnRightArrow.Visibility = (this.m_iCurrentPage < this.m_iNumberOfPages) ? Visibility.Visible : Visibility.Hidden;
            // Hidden rather than Collapsed, so each arrow keeps its layout space and takes no
            // clicks on the first or last page.
            this.btnLeftArrow.Visibility = (this.m_iCurrentPage > 1) ? Visibility.Visible : Visibility.Hidden;

            // 2 - premier 'Please select a Background
            LabelPleaseSelect.Content = StringTable.selectABackground;

            // 3 - Page x of y
            string sResourceString = StringTable.pageXofY;
            // Fills the pageXofY format with the current page and the page count, which is
            // recalculated here and so also refreshes m_iNumberOfPages; page 2 with 13 themes
            // passes "2" and "3".
            LabelPageNumbers.Content = string.Format(CultureInfo.CurrentCulture, sResourceString, new object[] { this.m_iCurrentPage.ToString(CultureInfo.CurrentCulture), CalcNumberOfPagesOfThemes().ToString(CultureInfo.CurrentCulture) });
        }

        /// <summary>
        /// CalcNumberOfPagesOfThemes
        /// </summary>

        private int CalcNumberOfPagesOfThemes()
        {
            // At least one page even with no themes; otherwise the count rounds up, so 6 themes
            // give 1 page, 7 give 2 and 13 give 3.
            m_iNumberOfPages = (_themesRepository.Themes.Length <= THUMBNAILS_PER_PAGE) ? 1 : (int)Math.Ceiling((double)_themesRepository.Themes.Length / THUMBNAILS_PER_PAGE);
            return m_iNumberOfPages;
        }

        /// <summary>
        /// Browse_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // get a valid file
                ImageSelector sel = new ImageSelector();
                // The image path comes from a new ImageSelector; whether a usable file was chosen
                // is judged only by CustomTheme.IsValid below.
                string imageLocation = sel.SelectedFile;

                // create a custom theme from the selected file
                CustomTheme customTheme = new CustomTheme(imageLocation);

                // validate the theme
                if (customTheme != null && customTheme.IsValid())
                {
                    // Builds the repository, collection and manager afresh, as SaveAsCurrentTheme
                    // does for custom backgrounds.
                    ICustomThemeRepository customRepository = new CustomThemeRepository();
                    CustomThemeCollection customThemes = new CustomThemeCollection(customRepository);
                    CustomThemeManager customManager = new CustomThemeManager(customThemes, customRepository);

                    // set this as the current theme
                    customManager.SetCustomThemeAsCurrent(customTheme);

                    // display the theme
                    DisplayTheme((Theme)customTheme);

                    // refresh the control to make the new image appear in the list
                    this.RefreshView();
                }
            }
            catch (Exception ex)
            {
                // Any failure while choosing or applying the image is logged; steps already done
                // are not undone.
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        #endregion Methods
    }
}
