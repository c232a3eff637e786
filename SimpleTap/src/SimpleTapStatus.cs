/*
 * Static state shared across the application: the active workspace, the desktop control, zoom and
 * drag flags, launch options and screen orientation, plus counts and sizes derived from them. The
 * IsValid properties test a reference and log an error when it is null, so callers can check and
 * stop in one step. Derived values such as TotalTiles and MaxWorkspacesAllowed fall back to 0 when
 * the desktop or its workspace list is unavailable. CalcDesktopHeight and CalcDesktopWidth depend
 * on Orientation, which must be set, for example from CalcScreenOrientation, before they give
 * toolbar-adjusted sizes.
 */
using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTap;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    public static class SimpleTapStatus
    {
        /// <summary>
        /// Set through ActiveWorkspace; ActiveWorkspaceIsValid reports and logs when it is null.
        /// </summary>
        static Workspace m_ActiveWorkspace = null;
        static SimpleTapDesktopControl m_SimpleTapDesktop = null;
        public static System.Collections.ObjectModel.Collection<Pattern> UserPatterns { get; set; }
        

        static WorkspaceZoomedState m_ZoomedState;

        static bool m_DraggingWorkspace = false;


        /// <summary>
        /// Starts as Unknown, which CalcDesktopHeight and CalcDesktopWidth treat the same as
        /// Portrait.
        /// </summary>
        static ScreenOrientation m_ScreenOrientation = ScreenOrientation.Unknown;

        /// <summary>
        /// Null until HasRunOnce is first read or set.
        /// </summary>
        static bool? _hasRunOnce;

        #region readonly properties

        public static bool ActiveWorkspaceIsValid
        {
            get
            {
                bool ret_val = false;
                if (ActiveWorkspace != null)
                {
                    ret_val = true;
                }
                else
                {
                    CLog.writeError(
                        "ActiveWorkspace is null",
                        TilesLogInfo.previousMethodName());
                }

                return ret_val;
            }
        }

        public static Workspace ActiveWorkspace
        {
            get
            {
                return m_ActiveWorkspace;
            }
            set
            {
                m_ActiveWorkspace = value;
            }
        }

        public static bool ActiveCanvasIsValid
        {
            get
            {
                bool ret_val = false;
                if (ActiveCanvas != null)
                {
                    ret_val = true;
                }
                else
                {
                    CLog.writeError(
                        "ActiveCanvas is null",
                        TilesLogInfo.previousMethodName());
                }

                return ret_val;
            }
        }

        public static Canvas ActiveCanvas
        {
            get
            {
                // Requires SimpleTapDesktop to be set: a null desktop makes this getter throw, and
                // ActiveCanvasIsValid throws for the same reason.
                return SimpleTapDesktop.DesktopCanvas;
            }
        }

        public static bool SimpleTapDesktopIsValid
        {
            get
            {
                bool ret_val = false;
                if (SimpleTapDesktop != null)
                {
                    ret_val = true;
                }
                else
                {
                    CLog.writeError(
                        "SimpleTapDesktop is null",
                        TilesLogInfo.previousMethodName());
                }

                return ret_val;
            }
        }

        public static bool IsTileOnClipboard
        {
            get
            {
                bool bRetVal = false;
                // True only when a desktop exists and its clipboard workspace holds at least one
                // tile; a null desktop gives false without logging.
                if (SimpleTapDesktop != null &&
                    SimpleTapDesktop.WorkspaceClipboard.m_TileArray != null &&
                    SimpleTapDesktop.WorkspaceClipboard.m_TileArray.Count > 0)
                {
                    bRetVal = true;
                }

                return bRetVal;
            }
        }

        public static SimpleTapDesktopControl SimpleTapDesktop
        {
            get
            {
                return m_SimpleTapDesktop;
            }
            set
            {
                m_SimpleTapDesktop = value;
            }
        }

        public static bool ToolbarIsValid
        {
            get
            {
                bool ret_val = false;
                if (Toolbar != null)
                {
                    ret_val = true;
                }
                else
                {
                    CLog.writeError(
                        "Toolbar is null",
                        TilesLogInfo.previousMethodName());
                }

                return ret_val;
            }
        }

        public static toolbar Toolbar
        {
            get
            {
                // Returns null when no main window is set, after MainTileWindowIsValid has logged
                // an error.
                toolbar tb = null;
                if (MainTileWindowIsValid)
                {
                    tb = MainTileWindow.Tools;
                }

                return tb;
            }
        }

        public static bool MainTileWindowIsValid
        {
            get
            {
                bool ret_val = false;
                if (MainTileWindow != null)
                {
                    ret_val = true;
                }
                else
                {
                    CLog.writeError(
                        "MainTileWindow is null",
                        TilesLogInfo.previousMethodName());
                }

                return ret_val;
            }
        }

        public static TileContainerWindow MainTileWindow
        {
            get
            {
                // The main window is whatever Startup.m_tcw holds; this class keeps no copy of it.
                return Startup.m_tcw;
            }
        }

        public static bool LaunchedInWatermarkMode
        {
            get;
            set;
        }

        public static string SimpleTapLaunchMode
        {
            get;
            set;
        }

        public static bool InitialTileAnimationCompleted
        {
            get;
            set;
        }
        #endregion

        #region calculated properties

        public static ActionToDoWhenLaunched CommandLineAction
        {
            get; set;
        }

        public static string TileToOpen
        {
            get; set;
        }

        public static string HowLaunched
        {
            get; set;
        }

        public static bool LogDataToDevelopmentServer
        {
            get; set;
        }

        public static int TotalTiles
        {
            get
            {
                int iRetVal = 0;
                // Sums tile counts over all workspaces, skipping null workspaces and null tile
                // arrays; with workspaces holding 3 and 5 tiles, the total is 8.
                if (SimpleTapDesktopIsValid &&
                    SimpleTapDesktop.WorkspacesIsValid)
                {
                    for (int iWorkspaceCount = 0; iWorkspaceCount < SimpleTapDesktop.Workspaces.Count; iWorkspaceCount++)
                    {
                        if (SimpleTapDesktop.Workspaces[iWorkspaceCount] != null &&
                            SimpleTapDesktop.Workspaces[iWorkspaceCount].m_TileArray != null)
                        {
                            iRetVal += SimpleTapDesktop.Workspaces[iWorkspaceCount].m_TileArray.Count;
                        }
                    }
                }

                return iRetVal;
            }
        }

        public static int TotalWorkspaces
        {
            get
            {
                int iRetVal = 0;
                // Gives the same value as NumberOfWorkspaces; both give 0 when the desktop or its
                // workspace list is not valid.
                if (SimpleTapDesktopIsValid &&
                    SimpleTapDesktop.WorkspacesIsValid)
                {
                    iRetVal = SimpleTapDesktop.Workspaces.Count;
                }

                return iRetVal;
            }
        }

        public static WorkspaceZoomedState ZoomedState
        {
            get
            {
                return m_ZoomedState;
            }
            set
            {
                m_ZoomedState = value;
            }
        }

        public static bool DraggingWorkspace
        {
            get
            {
                return m_DraggingWorkspace;
            }
            set
            {
                m_DraggingWorkspace = value;
            }
        }

        public static int MaxWorkspacesAllowed
        {
            get
            {
                int iMaxWorkspacesAllowed = 0;
                // Gives 0 when no desktop is set; otherwise the limit comes from the workspace
                // ribbon.
                if (SimpleTapDesktopIsValid)
                {
                    iMaxWorkspacesAllowed = SimpleTapDesktop.WorkspaceRibbon.MaxWorkspacesAllowed;
                }

                return iMaxWorkspacesAllowed;
            }
        }

        public static int NumberOfWorkspaces
        {
            get
            {
                int iNumberOfWorkspaces = 0;
                if (SimpleTapDesktopIsValid &&
                    SimpleTapDesktop.WorkspacesIsValid)
                {
                    iNumberOfWorkspaces = SimpleTapDesktop.Workspaces.Count;
                }

                return iNumberOfWorkspaces;
            }
        }

        public static bool IsTileOnEdge()
        {
            return false;
        }
        #endregion


        public static bool HasRunOnce
        {
            get
            {
                // The registry is read once and the result is cached; the setter updates both.
                if (_hasRunOnce == null)
                {
                    bool val = false;
                    // Reads the HasRunOnce value under Registry.CurrentUser into val, which starts
                    // as false.
                    RegistryFuncs.getRegistryBool(
                        Microsoft.Win32.Registry.CurrentUser,
                        "HasRunOnce",
                        ref val,
                        false);
                    _hasRunOnce = val;
                }
                if (_hasRunOnce == null)
                {
                    return false;
                }
                return ((bool)_hasRunOnce);
            }
            set
            {
                // The cache is updated along with the registry write, so later reads return the
                // new value without touching the registry.
                _hasRunOnce = value;
                RegistryFuncs.setRegistryBool(
                    "HasRunOnce",
                    value);
            }
        }

        public static bool InTabletMode { get; set; }

        public static double MinResolution { get; set; }

        public static int PrimaryScreenWidth
        {
            get
            {
                // SystemParameters gives a size in device-independent units as a double; the cast
                // truncates, so 1366.4 becomes 1366.
                return (int)SystemParameters.PrimaryScreenWidth;
            }
        }

        public static int PrimaryScreenHeight
        {
            get
            {
                return (int)SystemParameters.PrimaryScreenHeight;
            }
        }

        public static ScreenOrientation Orientation
        {
            get
            {
                return m_ScreenOrientation;
            }
            set
            {
                m_ScreenOrientation = value;
            }
        }

        public static ScreenOrientation CalcScreenOrientation()
        {
            var eRetVal = ScreenOrientation.Unknown;

            // Only a strictly taller screen counts as portrait; a square screen is Landscape, and
            // Unknown is never returned.
            if (SystemParameters.PrimaryScreenHeight > SystemParameters.PrimaryScreenWidth)
            {
                eRetVal = ScreenOrientation.Portrait;
            }
            else
            {
                eRetVal = ScreenOrientation.Landscape;
            }

            return eRetVal;
        }

        public static double CalcDesktopHeight()
        {
            double dbl;
            // Uses the stored Orientation, not a fresh CalcScreenOrientation result. In landscape
            // the toolbar height is taken off the height, so a 1920 x 1080 screen with a 60-unit
            // toolbar gives 1020.
            if (Orientation == ScreenOrientation.Landscape)
            {
                dbl = PrimaryScreenHeight - SimpleTapFuncs.ToolbarHeight;
            }
            else
            {
                dbl = ((double)PrimaryScreenHeight);
            }

            return dbl;
        }

        public static double CalcDesktopWidth()
        {
            double dbl;
            // The toolbar height comes off the width unless Orientation is Landscape, so Portrait
            // and Unknown both narrow it; a 1080 x 1920 portrait screen with a 60-unit toolbar
            // gives 1020.
            if (Orientation == ScreenOrientation.Landscape)
            {
                dbl = PrimaryScreenWidth;
            }
            else
            {
                dbl = PrimaryScreenWidth - SimpleTapFuncs.ToolbarHeight;
            }

            return dbl;
        }
    }
}
