/*
 * Holds shared constants for the tile layout, analytics reporting and usage tracking, and has no
 * methods. It covers tile and image sizes with spacing values, plus two step sizes derived from
 * them; analytics server and report-suite values; and event, prop and eVar identifiers. It also
 * holds the text recorded for close methods, launch methods, action contexts, update and align
 * states, and tile types. Every member is const except one static readonly Guid.
 */
using System;

namespace Evritra.SimpleTapResources
{
    public static class SimpleTapFuncs
    {
        /// <summary>
        /// Tiles and tile icons are both 100 by 100 and launcher icons half that; alternate images
        /// range from 50 to 100 in each direction.
        /// </summary>
        public const int iTileWidth = 100;
        public const int iTileHeight = 100;
        public const int iTileIconWidth = 100;
        public const int iTileIconHeight = 100;
        public const int iLauncherTileIconHeight = 50;
        public const int iLauncherTileIconWidth = 50;
        public const int iAltImageMinHeight = 50;
        public const int iAltImageMaxHeight = 100;
        public const int iAltImageMinWidth = 50;
        public const int iAltImageMaxWidth = 100;

        /// <summary>
        /// A double, unlike the int layout constants around it.
        /// </summary>
        public const double FlyoutPadding = 24.0;

        public const int iHorizontalSpaceBetweenTiles = 40;
        public const int iVerticalSpaceBetweenTiles = 40;

        //Toolbar Height
        public const int ToolbarHeight = 70;

        /// <summary>
        /// The step per tile including its gap is 100 + 40 = 140 in each direction, so n tiles span
        /// n × 140.
        /// </summary>
        public const int iTileHeightWithSpacing = iTileHeight + iVerticalSpaceBetweenTiles;
        public const int iTileWidthWithSpacing = iTileWidth + iHorizontalSpaceBetweenTiles;


        public const int iRoundedEdge = 12;

        //Analytics parameters
        public const string TEST_SERVER_URL = "http://metrics.example/b/ss/DEV_REPORT_SUITE_ID/6";
        /// <summary>
        /// The TEST_ and PRODUCTION_ pairs each hold a server address and a report-suite ID; the
        /// same suite ID also appears inside the matching address.
        /// </summary>
        public const string TEST_REPORT_SUITE = "DEV_REPORT_SUITE_ID";
        public const string PRODUCTION_SERVER_URL = "http://metrics.example/b/ss/PROD_REPORT_SUITE_ID/6";
        public const string PRODUCTION_REPORT_SUITE = "PROD_REPORT_SUITE_ID";
        /// <summary>
        /// APP_NAME is lowercase and differs from AppName further down; the two are separate
        /// constants.
        /// </summary>
        public const string APP_NAME = "simpletap";
        public const string CONSUMER_ASSEMBLY = "Evritra.TELREVEX.CustomerFeedback.OmnitureSiteCatalyst";
        public const string SC_XML_VER = "1.0";

        //Event names
        public const string TileEventLaunch = "event1";
        /// <summary>
        /// The identifiers are not contiguous: event12, event24, event28 and event31 through
        /// event42 are not defined here. A new name can't be given a number just by counting on
        /// from the last one.
        /// </summary>
        public const string TileEventAdd = "event2";
        public const string TileEventUpdate = "event3";
        public const string TileEventDelete = "event4";
        public const string TileEventHide = "event5";
        public const string TileEventMoveSameWS = "event6";
        public const string TileEventMoveDifferentWS = "event7";
        public const string TileEventBounce = "event8";
        public const string TileEventRename = "event9";
        public const string TileEventColorChange = "event10";
        public const string TileEventUngroup = "event11";
        public const string UIEventUserOptIn = "event13";
        public const string UIEventSTLaunched = "event14";
        public const string UIEventSTClosed = "event15";
        public const string UIEventWorkspaceBrowsed = "event16";
        public const string UIEventWorkspaceShifted = "event17";
        public const string UIEventTilesAligned = "event18";
        public const string UIEventSettingsDialogDisplayed = "event19";
        public const string UIEventSimpleTapUpdated = "event20";
        public const string UIEventUpdatesChecked = "event21";
        public const string UIEventThemeChanged = "event22";
        public const string UIEventHelpDialogDisplayed = "event23";
        public const string TileEventProvidedDataInput = "event25";
        public const string TileEventUrlLaunched = "event26";
        public const string TileEventAppLaunched = "event27";
        public const string TileEventScreenRotatedWithTile = "event29";
        public const string TileEventTabletUtilityLaunched = "event30";

        public const string TileEventUserSearchedInBrowser = "event43";

        // for the Adobe Omniture s_code for analytics
        public const string AppName = "SimpleTap";
        /// <summary>
        /// METRICS_URL and REPORT_SUITE hold the same values as TEST_SERVER_URL and
        /// TEST_REPORT_SUITE, not the PRODUCTION_ pair.
        /// </summary>
        public const string METRICS_URL = "http://metrics.example/b/ss/DEV_REPORT_SUITE_ID/6";
        public const string REPORT_SUITE = "DEV_REPORT_SUITE_ID";
        public const string NOT_APPLICABLE = "not applicable";
        public const string SelfUpdateEnabled = "auto-update enabled";
        public const string SelfUpdatedDisabled = "auto-update disabled";
        
        /// <summary>
        /// Close-reason text: a touch on the background, one of four key presses, or a launch.
        /// </summary>
        public const string ClosedByBackgroundClick = "touch";
        public const string ClosedByKeypressCtrlW = "ctrl+w";
        public const string ClosedByKeypressCtrlQ = "ctrl+q";
        public const string ClosedByKeypressAltF4 = "alt+f4";
        public const string ClosedByKeypressEsc = "esc";
        public const string ClosedByLaunch = "launch";
        /// <summary>
        /// Each prop and eVar constant's value equals its own name. The eVar set skips 24 through
        /// 26 and 29.
        /// </summary>
        public const string prop1 = "prop1";
        public const string prop2 = "prop2";
        public const string prop3 = "prop3";
        public const string prop4 = "prop4";
        public const string prop5 = "prop5";
        public const string events = "events";
        public const string eVar1 = "eVar1";
        public const string eVar2 = "eVar2";
        public const string eVar3 = "eVar3";
        public const string eVar4 = "eVar4";
        public const string eVar5 = "eVar5";
        public const string eVar6 = "eVar6";
        public const string eVar7 = "eVar7";
        public const string eVar8 = "eVar8";
        public const string eVar9 = "eVar9";
        public const string eVar10 = "eVar10";
        public const string eVar11 = "eVar11";
        public const string eVar12 = "eVar12";
        public const string eVar13 = "eVar13";
        public const string eVar14 = "eVar14";
        public const string eVar15 = "eVar15";
        public const string eVar16 = "eVar16";
        public const string eVar17 = "eVar17";
        public const string eVar18 = "eVar18";
        public const string eVar19 = "eVar19";
        public const string eVar20 = "eVar20";
        public const string eVar21 = "eVar21";
        public const string eVar22 = "eVar22";
        public const string eVar23 = "eVar23";
        public const string eVar27 = "eVar27";
        public const string eVar28 = "eVar28";
        public const string eVar30 = "eVar30";
        public const string eVar31 = "eVar31";


        // dimension tracking constants
        public const string ActionContextTiles = "tiles";
        /// <summary>
        /// Action-context values are single lowercase words naming where an action happened.
        /// </summary>
        public const string ActionContextToolbar = "toolbar";
        public const string ActionContextBackground = "background";
        public const string ActionContextWatermark = "watermark";
        public const string ActionContextDesktop = "desktop"; // meaning windows desktop

        /// <summary>
        /// Launch-method values are lowercase, and the three control panel sources share the
        /// cpl_programs prefix.
        /// </summary>
        public const string LaunchMethodDoubleTap = "double-tap";
        public const string LaunchMethodWatermark = "watermark";
        public const string LaunchMethodStartMenu = "startmenu";
        public const string LaunchMethodTaskbar = "taskbar";
        public const string LaunchMethodTouchpad = "touchpad";
        public const string LaunchMethodControlPanelPrograms = "cpl_programs"; // accessed from cpl programs features menu
        public const string LaunchMethodControlPanelProgramsNewShortcut = "cpl_programs_newshortcut"; // accessed from cpl programs features new shortcut
        public const string LaunchMethodControlPanelProgramsSettings = "cpl_programs_settings"; // accessed from cpl programs features settings
        public const string LaunchMethodDeviceStage = "devicestage";
        public const string LaunchMethodTaskScheduler = "taskscheduler";
        public const string LaunchMethodManual = "manual";

        /// <summary>
        /// Align and trash-confirmation states each come as an enabled and disabled pair of text
        /// values.
        /// </summary>
        public const string AlignStatusEnabled = "align enabled";
        public const string AlignStatusDisabled = "align disabled";

        public const string TrashAskEnabled = "ask-me enabled";
        public const string TrashAskDisabled = "ask-me disabled";

        public const string Resolution = "resolution";
        

        /// <summary>
        /// Declared static readonly because a Guid can't be a compile-time constant; it is parsed
        /// from its string once, during type initialization.
        /// </summary>
        public static readonly System.Guid ArvatoTileStoreGuid = new System.Guid("4C1BC342-68A8-4DF1-85DE-65B0F87B6634");

        public const string TileTypeDefault = "hardware/default";
        public const string TileTypeVendor = "vendor";
        /// <summary>
        /// TileUser carries a leading $ and so differs from TileTypeUser; the two don't match in
        /// string comparisons.
        /// </summary>
        public const string TileUser =  "$user";
        public const string TileTypeUser = "user";


    }
}
