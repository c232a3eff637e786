/*
 * Runs a draggable watermark control that sits on a canvas, snaps to a screen edge with a dock and
 * an undock storyboard per edge, and has a context menu for always-on-top, hiding the watermark
 * and opening the settings dialog. attemptToDock reads the canvas position and compares it with
 * the parent window's size and the taskbar side, then calls one dock method per edge. Each dock
 * method clamps the position, saves it to the registry through dockComplete, starts its storyboard
 * and records DockPosition. undock reverses this for the recorded edge and keeps IsUndocking set
 * until the undock storyboard completes. Dock position, the undocking flag, the watermark state
 * and the static help-window flag each sit behind their own lock object, and the canvas accessors
 * marshal to the dispatcher when called off the UI thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;
using System.IO;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// This is the watermark for the Tiles app.
    /// </summary>
    public sealed partial class TouchWatermark
    {
        /// <summary>
        /// Default width. This is necessary in case the app needs to work on pre-uniclock screens 
        /// which have width=1024x height=768, even without the taskbar.
        /// </summary>
        public const int DEFAULT_WIDTH = 1024;

        /// <summary>
        /// Default height. This is necessary in case the app needs to work on pre-uniclock screens 
        /// which have width=1024x height=768, even without the taskbar.
        /// </summary>
        public const int DEFAULT_HEIGHT = 768;

        /// <summary>
        /// The minimum distance from the left edge that the user is allowed to place the watermark.
        /// This is because the watermark can be dragged to the bottom to dismiss it.
        /// </summary>
        private const int MIN_DISTANCE_FROM_LEFT = 100;

        /// <summary>
        /// The minimum distance from the top edge that the user is allowed to place the watermark.
        /// This is because the watermark can be dragged to the bottom to dismiss it.
        /// </summary>
        private const int MIN_DISTANCE_FROM_TOP = 50;

        /// <summary>
        /// A thread-safe way of keeping track of whether or not a help window is open
        /// or in the process of being created...
        /// </summary>
        private static bool m_bIsHelpWindowOpen = false;
        /// <summary>
        /// Static like the flag it guards, so the help-window guard is shared by every watermark
        /// instance in the process. Only IsHelpWindowOpen takes this lock.
        /// </summary>
        private static readonly Object SyncHelpWindowOpen = new Object();

        /// <summary>
        /// Hosting window passed to the constructor. Its WindowWidth and WindowHeight bound docking
        /// and clamping, and its Topmost is what the always-on-top item changes. When it is null,
        /// the error is logged and docking falls back to the 1024x768 defaults.
        /// </summary>
        TouchWatermarkWindow m_parent = null;

        /// <summary>
        /// The eight dock and undock storyboards are looked up by resource key in the constructor.
        /// If a lookup fails, the later fields stay null, and each dock or undock method then logs
        /// and skips the animation instead of throwing.
        /// </summary>
        Storyboard m_sbDockLeft;
        Storyboard m_sbDockRight;
        Storyboard m_sbDockTop;
        Storyboard m_sbDockBottom;
        /// <summary>
        /// The constructor hooks MyUndockCompleted to Completed on these undock storyboards, and
        /// that handler clears IsUndocking.
        /// </summary>
        Storyboard m_sbUndockLeft;
        Storyboard m_sbUndockRight;
        Storyboard m_sbUndockTop;
        Storyboard m_sbUndockBottom;

        /// <summary>
        /// True from just before an undock storyboard starts until its Completed event fires. Read
        /// and write it only through IsUndocking so the lock is honoured.
        /// </summary>
        private bool m_bIsUndocking = false;

        /// <summary>
        /// Starts as Undocked, which is the only value for which attemptToDock checks the edges at
        /// all. The dock methods set it, and the undock methods reset it.
        /// </summary>
        DockPosition m_asyncDockPosition = DockPosition.Undocked;
        /// <summary>
        /// This is a per-instance lock and is used only by the DockPosition property.
        /// </summary>
        readonly Object SyncDockPosition = new Object();

        /// <summary>
        /// Written only through WatermarkState. changeState is the path the dock and undock methods
        /// use.
        /// </summary>
        State m_stateAsync;
        readonly Object SyncState = new Object();

        /// <summary>
        /// Fills the menu headers from the localized string table and applies the policy setting.
        /// Any exception is logged, and the menu keeps whatever the XAML defined.
        /// </summary>
        private void initContextMenu()
        {
            try
            {
                menuItemAlwaysOnTop.Header = StringTable.alwaysOnTop;
                menuItemHideWatermark.Header = StringTable.hideWatermark;
                // When the policy's Location setting is true, the hide item is collapsed, so this
                // menu offers no way to hide the watermark.
                if (SimpleTapPolicy.SimpleTapPolicySettings.AllowWaterMark.Location == true)
                {
                    menuItemHideWatermark.Visibility = Visibility.Collapsed;
                }
                menuItemSettings.Header = StringTable.settings;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Space or Return acts like a click, and every other key is ignored. invertAlwaysOnTop
        /// does not flip the check mark itself. It applies whatever menuItemAlwaysOnTop.IsChecked
        /// currently holds.
        /// </summary>
        private void OnKeyDownAlwaysOnTop(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // A null argument is logged instead of dereferenced, so the handler never throws
                // out to WPF.
                if (e != null)
                {
                    if (e.Key == Key.Space || e.Key == Key.Return)
                    {
                        invertAlwaysOnTop();
                    }
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Space or Return hides the watermark and persists that choice through hideWatermark, and
        /// all other keys are ignored.
        /// </summary>
        private void OnKeyDownHideWatermark(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e != null) 
                {
                    if (e.Key == Key.Space || e.Key == Key.Return)
                    {
                        hideWatermark();
                    }
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Space or Return opens the settings dialog with the same launch reason as the mouse path.
        /// That means openSettings re-applies the stored watermark visibility once the dialog
        /// closes.
        /// </summary>
        private void OnKeyDownSettings(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e != null) 
                {
                    if (e.Key == Key.Space || e.Key == Key.Return)
                    {
                        // We need to appear to be responsive, so we
                        // don't block when we show the settings dialog...
                        //
                        // Because this is being triggered by a keyboard event
                        // (not a click), we need to invoke somehow:
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            openSettings(LaunchDlgReason.TilesWatermarkContextMenu);
                        }), null);
                    }
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// The click path applies the current IsChecked value, which the menu item has already
        /// updated before Click is raised when it is checkable.
        /// </summary>
        private void OnClickAlwaysOnTop(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                invertAlwaysOnTop();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Same effect as the keyboard path: the status is stored as hidden and the watermark is
        /// hidden.
        /// </summary>
        private void OnClickHideWatermark(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                hideWatermark();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Uses the TilesWatermarkContextMenu reason, so after the dialog the watermark is shown or
        /// hidden according to the persisted status.
        /// </summary>
        private void OnClickSettings(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // We need to appear to be responsive, so we
                // don't block when we show the settings dialog...
                //
                this.Dispatcher.Invoke(new Action(() =>
                {
                    openSettings(LaunchDlgReason.TilesWatermarkContextMenu);
                }), null);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Opens the popup anchored to this control when the right button is released.
        /// </summary>
        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                cm.PlacementTarget = this;
                cm.IsOpen = true;
                // Marking the event handled stops the right-button-up from routing on to parent
                // elements.
                if (e != null)
                {
                    e.Handled = true;
                }
                else
                {
                    CLog.writeError("argument e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Each access takes SyncHelpWindowOpen with the Monitor.Enter(ref lockTaken) pattern. The
        /// finally block releases the lock only if it was actually acquired, so an exception inside
        /// Enter cannot cause an unmatched Exit.
        /// </summary>
        private static bool IsHelpWindowOpen
        {
            get
            {
                bool lockTaken = false;
                bool result = false;
                try
                {
                    Monitor.Enter(SyncHelpWindowOpen, ref lockTaken);
                    result = m_bIsHelpWindowOpen;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(SyncHelpWindowOpen);
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(SyncHelpWindowOpen, ref lockTaken);
                    m_bIsHelpWindowOpen = value;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(SyncHelpWindowOpen);
                }
            }
        }

        /// <summary>
        /// Open the help window.
        /// </summary>
        /// <returns>A boolean indicating success.</returns>
        public static bool openSettings(LaunchDlgReason reason)
        {
            // Returns true only when this call itself showed the dialog. If the flag says a window
            // is already open, nothing is shown and the result stays false.
            bool bSuccess = false;

            try
            {
                // Sometimes, the help window doesn't get the Window.IsLoaded property set
                // to true, which means that multiple clicks on the button
                // to open the help window will render multiple copies of
                // the help window (which is bad).  The problem seems to be in 
                // NavigationWindow.  We too need to prevent multiple copies from opening,
                // so we put in our own flag:
                if (!TouchWatermark.IsHelpWindowOpen)
                {
                    // The flag is set before the dialog is built, so a second request that arrives
                    // while ShowDialog is running sees it and does nothing.
                    TouchWatermark.IsHelpWindowOpen = true;
                    // Show the settings dialog:
                    try
                    {
                        // ShowDialog is modal, so control returns here only after the dialog
                        // closes. An exception from building or showing it is caught by the inner
                        // catch, and the flow still reaches the flag reset.
                        LaunchDlgWpf helpWindow = new LaunchDlgWpf(reason);
                        helpWindow.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                    }

                    // The result is set to true even when the inner catch logged an exception,
                    // because the attempt to show the dialog was made.
                    bSuccess = true;

                    // Clearing the flag after the dialog returns lets later calls open the dialog
                    // again. If this line were skipped, every future openSettings call would
                    // silently do nothing.
                    TouchWatermark.IsHelpWindowOpen = false;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            // This runs whether or not a dialog was shown. For launches from the watermark menu or
            // tablet mode, it re-applies the persisted watermark status, so a setting changed in
            // the dialog takes effect at once. Other reasons leave visibility alone.
            if (reason == LaunchDlgReason.TilesWatermarkContextMenu || reason == LaunchDlgReason.TilesTabletMode)
            {
                bool watermarkStatus = Startup.GetWatermarkStatus();
                if (watermarkStatus)
                {
                    Startup.showWatermark();
                }
                else
                {
                    Startup.hideWatermark();
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// There are two independent try blocks. A failure while setting Topmost on the parent is
        /// logged, and the preference is still written to the registry.
        /// </summary>
        private void invertAlwaysOnTop()
        {

            try
            {
                if (m_parent != null)
                {
                    m_parent.Topmost = menuItemAlwaysOnTop.IsChecked;
                }
                else
                {
                    CLog.writeError("m_parent is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            try
            {
                // OpenSubKey with write access returns null when the key does not exist, and in
                // that case nothing is stored. dockComplete, by contrast, creates the key.
                RegistryKey tilesKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\SimpleTap", true);
                if (tilesKey != null)
                {
                    try
                    {
                        // The flag is stored as a DWORD, 1 for checked and 0 for unchecked.
                        tilesKey.SetValue("Topmost", menuItemAlwaysOnTop.IsChecked ? 1 : 0, RegistryValueKind.DWord);
                    }
                    catch (Exception ex)
                    {
                        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                    }

                    // Reached even when SetValue threw, because the inner catch swallows that
                    // exception, so the key handle is always closed once opened.
                    tilesKey.Close();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// A thread-safe way of keeping track of whether or not we're in the process of moving
        /// to an undocked position...
        /// </summary>
        public bool IsUndocking
        {
            // Same locking pattern as IsHelpWindowOpen, using SyncDocking. Undock methods set this
            // to true, and MyUndockCompleted sets it back to false.
            get
            {
                bool lockTaken = false;
                bool result = false;
                try
                {
                    Monitor.Enter(SyncDocking, ref lockTaken);
                    result = m_bIsUndocking;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(SyncDocking);
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(SyncDocking, ref lockTaken);
                    m_bIsUndocking = value;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(SyncDocking);
                }
            }
        }

        /// <summary>
        /// Declared static, so the IsUndocking accessors of all instances take this one lock, while
        /// each instance keeps its own m_bIsUndocking.
        /// </summary>
        private static readonly Object SyncDocking = new Object();

        /// <summary>
        /// A thread-safe way of keeping track of the dock position...
        /// </summary>
        public DockPosition DockPosition
        {
            // The read happens under SyncDockPosition. attemptToDock reads this several times, and
            // each read takes the lock separately.
            get
            {
                bool lockTaken = false;
                DockPosition result;
                try
                {
                    Monitor.Enter(SyncDockPosition, ref lockTaken);
                    result = m_asyncDockPosition;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(SyncDockPosition);
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(SyncDockPosition, ref lockTaken);
                    m_asyncDockPosition = value;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(SyncDockPosition);
                }
            }
        }

        /// <summary>
        /// A thread-safe way of keeping track of the state of this Watermark...
        /// </summary>
        public State WatermarkState
        {
            // Reads the current state under SyncState. Nothing in this class branches on the
            // value.
            get
            {
                bool lockTaken = false;
                State result;
                try
                {
                    Monitor.Enter(SyncState, ref lockTaken);
                    result = m_stateAsync;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(SyncState);
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(SyncState, ref lockTaken);
                    m_stateAsync = value;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(SyncState);
                }
            }
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        public TouchWatermark(TouchWatermarkWindow parent)
        {
            // If the XAML fails to load, the exception is logged and rethrown, so construction
            // fails. Everything after this point uses named elements and resources from that XAML.
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
                throw;
            }

            try
            {
                m_parent = parent;
                // FindResource throws when a key is missing. The catch below then logs, the
                // remaining storyboard fields stay null, and the drag-and-drop setup is skipped.
                m_sbDockLeft = (Storyboard)this.FindResource("DockLeftStoryboard");
                m_sbDockRight = (Storyboard)this.FindResource("DockRightStoryboard");
                m_sbDockTop = (Storyboard)this.FindResource("DockTopStoryboard");
                m_sbDockBottom = (Storyboard)this.FindResource("DockBottomStoryboard");
                m_sbUndockLeft = (Storyboard)this.FindResource("UndockLeftStoryboard");
                m_sbUndockRight = (Storyboard)this.FindResource("UndockRightStoryboard");
                m_sbUndockTop = (Storyboard)this.FindResource("UndockTopStoryboard");
                m_sbUndockBottom = (Storyboard)this.FindResource("UndockBottomStoryboard");

                // These subscriptions make MyUndockCompleted clear IsUndocking when an undock
                // animation ends. The dock storyboards get no Completed handler.
                if (m_sbUndockRight != null)
                {
                    m_sbUndockRight.Completed += new EventHandler(MyUndockCompleted);
                }
                if (m_sbDockBottom != null)
                {
                    m_sbUndockBottom.Completed += new EventHandler(MyUndockCompleted);
                }
                if (m_sbUndockTop != null)
                {
                    m_sbUndockTop.Completed += new EventHandler(MyUndockCompleted);
                }
                if (m_sbUndockLeft != null)
                {
                    m_sbUndockLeft.Completed += new EventHandler(MyUndockCompleted);
                }

                // Setup drag/drop...
                bool isSnapshot = true;
                // Drops are accepted only when showNewButton returns true and isSnapshot is still
                // true afterwards. isSnapshot starts as true, so a call that leaves it unchanged
                // still enables drops.
                if (toolbar.showNewButton(ref isSnapshot))
                {
                    if (isSnapshot)
                    {
                        AllowDrop = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            // Runs outside the try block above, so the menu text is set even when the storyboard
            // lookup failed.
            initContextMenu();
        }

        /// <summary>
        /// Change the state of this watermark in a thead-safe manner.
        /// </summary>
        /// <returns></returns>
        public bool changeState(State newState)
        {
            // Returns true unless setting WatermarkState threw. Each dock and undock method goes
            // ahead only when this returns true.
            bool bSuccess = false;

            try
            {
                WatermarkState = newState;
                bSuccess = true;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bSuccess;
        }

        // Dock the watermark at the left, right, top, or bottom of the screen, if it's close...
        // Adjusted to take the taskbar into account...
        // bTaskbarOverlap indicates whether or not the taskbar overlaps the watermark, but is not docked...
        /// <summary>
        /// Determine if the watermark should be docked to the left, right, top or bottom of the screen.
        /// </summary>
        public bool attemptToDock(ref bool bTaskbarOverlap)
        {
            // Checks edges in a fixed order: left, right, top, bottom. Each later check runs only
            // while DockPosition is still Undocked, so at a corner the first matching edge wins.
            // For example, left 0 and top 0 docks left. bTaskbarOverlap is reset to false first
            // and set whenever a touched edge holds the taskbar.
            bool bDocked = false;
            bTaskbarOverlap = false;

            try
            {
                if (DockPosition == DockPosition.Undocked)
                {
                    // Start dockable if it's over: 
                    double dLeft = (int)getLeft();
                    // Both coordinates are truncated to whole pixels before the comparisons, so
                    // for example 100.55 becomes 100.
                    double dTop = (int)getTop();

                    // Calculate the boundaries of the screen: x, y, width, height
                    // We don't know if taskbar is on bottom or right side, so assume not...
                    double dSystemLeft = 0;
                    // The screen origin is taken as 0,0. The width and height come from the parent
                    // window, or default to 1024x768 when there is no parent.
                    double dSystemTop = 0;
                    double dWidth = DEFAULT_WIDTH;
                    double dHeight = DEFAULT_HEIGHT;
                    if (m_parent != null)
                    {
                        dWidth = m_parent.WindowWidth;
                        dHeight = m_parent.WindowHeight;
                    }
                    else
                    {
                        CLog.writeError("m_parent is null", TilesLogInfo.methodName());
                    }

                    // Called before the edge checks, all of which compare against
                    // TouchWatermarkWindow.m_taskbarSide.
                    TouchWatermarkWindow.GetTaskBarInfo();

                    // Check docking along left edge: 
                    if (dLeft <= dSystemLeft)
                    {
                        // An edge occupied by the taskbar is never docked to. Instead the overlap
                        // flag is raised, and later edges can still dock.
                        if (TouchWatermarkWindow.m_taskbarSide != TaskbarSide.Left)
                        {
                            if (DockPosition == DockPosition.Undocked)
                            {
                                if (dockLeft())
                                {
                                    bDocked = true;
                                }
                            }
                        }
                        else
                        {
                            bTaskbarOverlap = true;
                        }
                    }
                    // Check docking along right edge: 
                    if (dLeft + ActualWidth >= dSystemLeft + dWidth) // ActualWidth is the width of the watermark.
                    {
                        if (TouchWatermarkWindow.m_taskbarSide != TaskbarSide.Right)
                        {
                            if (DockPosition == DockPosition.Undocked)
                            {
                                if (dockRight())
                                {
                                    bDocked = true;
                                }
                            }
                        }
                        else
                        {
                            bTaskbarOverlap = true;
                        }
                    }
                    // Check docking along top edge: 
                    if (dTop <= dSystemTop)
                    {
                        if (TouchWatermarkWindow.m_taskbarSide != TaskbarSide.Top)
                        {
                            if (DockPosition == DockPosition.Undocked)
                            {
                                if (dockTop())
                                {
                                    bDocked = true;
                                }
                            }
                        }
                        else
                        {
                            bTaskbarOverlap = true;
                        }
                    }
                    // Check docking along bottom edge: 
                    if (dTop + ActualHeight >= dSystemTop + dHeight) // ActualHeight is the height of the watermark.
                    {
                        if (TouchWatermarkWindow.m_taskbarSide != TaskbarSide.Bottom)
                        {
                            if (DockPosition == DockPosition.Undocked)
                            {
                                if (dockBottom())
                                {
                                    bDocked = true;
                                }
                            }
                        }
                        else
                        {
                            bTaskbarOverlap = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bDocked;
        }

        /// <summary>
        /// Unlike the other edges, no position clamping happens here. The state is set to Docked
        /// first, and the position is saved before the storyboard starts, so the registry holds the
        /// pre-animation coordinates.
        /// </summary>
        private bool dockBottom()
        {
            bool bSuccess = false;
            try
            {
                if (changeState(State.Docked))
                {
                    if (m_sbDockBottom != null)
                    {
                        dockComplete();
                        m_sbDockBottom.Begin(this);
                        bSuccess = true;
                    }
                    else
                    {
                        CLog.writeError("dockBottom storyboard is null", TilesLogInfo.methodName());
                    }
                    // DockPosition becomes DockBottom even when the storyboard was missing. In
                    // that case the method returns false, but attemptToDock stops trying further
                    // edges.
                    DockPosition = DockPosition.DockBottom;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// Keeps the watermark horizontally between 100 and WindowWidth - ActualWidth - 100 before
        /// docking at the top. For example, with a width of 1280 and an ActualWidth of 200, a left
        /// of 1100 becomes 980, and a left of 40 becomes 100.
        /// </summary>
        private bool dockTop()
        {
            bool bSuccess = false;

            try
            {
                if (changeState(State.Docked))
                {
                    double dLeft = getLeft();
                    if (dLeft < MIN_DISTANCE_FROM_LEFT) // keep in bounds...
                    {
                        setLeft(MIN_DISTANCE_FROM_LEFT);
                    }

                    if (m_parent != null)
                    {
                        // The upper bound is tested against the left value read before the lower
                        // clamp, so only the original position decides whether the right-side
                        // clamp applies.
                        if (dLeft > m_parent.WindowWidth - ActualWidth - MIN_DISTANCE_FROM_LEFT) // keep in bounds...
                        {
                            setLeft(m_parent.WindowWidth - ActualWidth - MIN_DISTANCE_FROM_LEFT);
                        }
                    }
                    else
                    {
                        CLog.writeError("m_parent is null", TilesLogInfo.methodName());
                    }

                    if (m_sbDockTop != null)
                    {
                        // The position is saved before Begin, so the stored X reflects the clamped
                        // value and not wherever the animation ends up.
                        dockComplete();
                        m_sbDockTop.Begin(this);
                        bSuccess = true;
                    }
                    else
                    {
                        CLog.writeError("dockTop storyboard is null", TilesLogInfo.methodName());
                    }
                    DockPosition = DockPosition.DockTop;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// Only a minimum top of 50 is enforced here, with no lower limit. For example, a top of
        /// -20 becomes 50, and a top of 300 is left alone.
        /// </summary>
        private bool dockRight()
        {
            bool bSuccess = false;

            try
            {
                if (changeState(State.Docked))
                {
                    double dTop = getTop();
                    if (dTop < MIN_DISTANCE_FROM_TOP) // keep in bounds...
                    {
                        setTop(MIN_DISTANCE_FROM_TOP);
                    }

                    // The saved position includes the top clamp applied just above.
                    if (m_sbDockRight != null)
                    {
                        dockComplete();
                        m_sbDockRight.Begin(this);
                        bSuccess = true;
                    }
                    else
                    {
                        CLog.writeError("dockRight storyboard is null", TilesLogInfo.methodName());
                    }
                    DockPosition = DockPosition.DockRight;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;

        }

        /// <summary>
        /// Mirrors dockRight: the top is raised to at least 50, the position is saved, the left
        /// storyboard starts, and DockLeft is recorded.
        /// </summary>
        private bool dockLeft()
        {
            bool bSuccess = false;

            try
            {
                if (changeState(State.Docked))
                {
                    double dTop = getTop();
                    if (dTop < MIN_DISTANCE_FROM_TOP) // keep in bounds...
                    {
                        setTop(MIN_DISTANCE_FROM_TOP);
                    }

                    if (m_sbDockLeft != null)
                    {
                        dockComplete();
                        m_sbDockLeft.Begin(this);
                        bSuccess = true;
                    }
                    else
                    {
                        CLog.writeError("dockLeft storyboard is null", TilesLogInfo.methodName());
                    }
                    DockPosition = DockPosition.DockLeft;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// Called when the dock completes...
        /// </summary>
        public void dockComplete()
        {
            try
            {
                RegistryKey tilesKey = Registry.CurrentUser.CreateSubKey("Software\\Evritra\\SimpleTap");
                if (tilesKey != null)
                {
                    try
                    {
                        // Storing these as int makes SetValue write DWORD values. The casts
                        // truncate, so 100.55 is stored as 100.
                        tilesKey.SetValue("WatermarkPosX", (int)getLeft()); // position is 100.55 but we need int
                        tilesKey.SetValue("WatermarkPosY", (int)getTop());
                    }
                    catch (Exception ex)
                    {
                        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                    }

                    tilesKey.Close();
                }
                else
                {
                    CLog.writeError("tilesKey is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        /// <summary>
        /// Move the watermark from a docked positioned to the newState position.  If it's undocked, nothing happens.
        /// </summary>
        public bool undock(State newState)
        {
            // Picks the undock routine for the recorded edge. When DockPosition is Undocked, no
            // case matches, and the method returns false without touching the state.
            bool bSuccess = false;
            try
            {
                switch (DockPosition)
                {
                    case DockPosition.DockBottom:
                        bSuccess = undockBottom(newState);
                        break;
                    case DockPosition.DockLeft:
                        bSuccess = undockLeft(newState);
                        break;
                    case DockPosition.DockRight:
                        bSuccess = undockRight(newState);
                        break;
                    case DockPosition.DockTop:
                        bSuccess = undockTop(newState);
                        break;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        private bool undockBottom(State newState)
        {
            bool bSuccess = false;
            try
            {
                // newState is applied before the animation starts, so the state changes even if
                // the storyboard turns out to be missing.
                if (changeState(newState))
                {
                    if (m_sbUndockBottom != null)
                    {
                        // Set before Begin so the flag is already true by the time the Completed
                        // handler can clear it.
                        IsUndocking = true;
                        m_sbUndockBottom.Begin(this);
                        bSuccess = true;
                        // DockPosition becomes Undocked as soon as the animation starts, not when
                        // it finishes. A missing storyboard leaves DockPosition on its docked
                        // edge.
                        DockPosition = DockPosition.Undocked;
                    }
                    else
                    {
                        CLog.writeError("undockBottom storyboard is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        private bool undockTop(State newState)
        {
            bool bSuccess = false;
            try
            {
                // Same sequence as undockBottom: set the state, raise IsUndocking, start the
                // animation, then mark the watermark as Undocked.
                if (changeState(newState))
                {
                    if (m_sbUndockTop != null)
                    {
                        IsUndocking = true;
                        m_sbUndockTop.Begin(this);
                        bSuccess = true;
                        DockPosition = DockPosition.Undocked;
                    }
                    else
                    {
                        CLog.writeError("undockTop storyboard is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        private bool undockRight(State newState)
        {
            bool bSuccess = false;
            try
            {
                // Same sequence as the other undock methods, using the right-edge storyboard.
                if (changeState(newState))
                {
                    if (m_sbUndockRight != null)
                    {
                        IsUndocking = true;
                        m_sbUndockRight.Begin(this);
                        bSuccess = true;
                        DockPosition = DockPosition.Undocked;
                    }
                    else
                    {
                        CLog.writeError("undockRight storyboard is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        private bool undockLeft(State newState)
        {
            bool bSuccess = false;
            try
            {
                // Same sequence as the other undock methods, using the left-edge storyboard.
                if (changeState(newState))
                {
                    if (m_sbUndockLeft !=null)
                    {
                        IsUndocking = true;
                        m_sbUndockLeft.Begin(this);
                        bSuccess = true;
                        DockPosition = DockPosition.Undocked;
                    }
                    else
                    {
                        CLog.writeError("undockLeft storyboard is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// Shared Completed handler for the undock storyboards. It only clears IsUndocking and
        /// leaves DockPosition and the state as they are.
        /// </summary>
        private void MyUndockCompleted(object sender, EventArgs e)
        {
            try
            {
                IsUndocking = false;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// The hidden status is stored before hiding, so a later openSettings re-apply reads false
        /// and keeps the watermark hidden.
        /// </summary>
        private static void hideWatermark()
        {
            try
            {
                Startup.SetWatermarkStatus(false);
                Startup.hideWatermark();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// BeginInvoke queues the work on the dispatcher, so this handler returns before the tile
        /// container window is created.
        /// </summary>
        public void LoadAnimationCompleted(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Startup.CreateTileContainerWindow();
                }), null);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /////////////////////////
        // UC: Methods in UC:
        /////////////////////////
        internal void setLeft(double dLeft)
        {
            // Writes Canvas.Left directly on the UI thread. From another thread it uses the
            // synchronous Dispatcher.Invoke, so the value is applied before setLeft returns.
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    Canvas.SetLeft(this, dLeft);
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() => { Canvas.SetLeft(this, dLeft); }));
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Same marshalling as setLeft, but for Canvas.Top.
        /// </summary>
        internal void setTop(double dTop)
        {
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    Canvas.SetTop(this, dTop);
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() => { Canvas.SetTop(this, dTop); }));
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// The captured local is assigned inside the synchronous Invoke, so it holds the canvas
        /// value when returned. If anything throws, the method returns 0.
        /// </summary>
        internal double getLeft()
        {
            double dLeft = 0;
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    // Canvas.GetLeft returns NaN when Canvas.Left has never been set.
                    dLeft = Canvas.GetLeft(this);
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() => { dLeft = Canvas.GetLeft(this); }));
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return dLeft;
        }

        /// <summary>
        /// Vertical counterpart of getLeft, and it likewise returns 0 when the read throws.
        /// </summary>
        internal double getTop()
        {
            double dTop = 0;
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    dTop = Canvas.GetTop(this);
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() => { dTop = Canvas.GetTop(this); }));
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return dTop;
        }

        /// <summary>
        /// Primary screen width in device-independent units, truncated to int, and read on the UI
        /// thread. If the read throws, it falls back to 1024.
        /// </summary>
        public int ScreenWidth
        {
            get
            {
                int iWidth = DEFAULT_WIDTH;
                try
                {
                    if (this.Dispatcher.CheckAccess())
                    {
                        iWidth = (int)SystemParameters.PrimaryScreenWidth;
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() => { iWidth = (int)SystemParameters.PrimaryScreenWidth; }));
                    }
                }
                catch (Exception ex)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                }
                return iWidth;
            }
        }

        /// <summary>
        /// Primary screen height in device-independent units, truncated to int, falling back to 768
        /// when the read throws.
        /// </summary>
        public int ScreenHeight
        {
            get
            {
                int iHeight = DEFAULT_HEIGHT;
                try
                {
                    if (this.Dispatcher.CheckAccess())
                    {
                        iHeight = (int)SystemParameters.PrimaryScreenHeight;
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() => { iHeight = (int)SystemParameters.PrimaryScreenHeight; }));
                    }
                }
                catch (Exception ex)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                }
                return iHeight;
            }
        }

        /// <summary>
        /// Turns each dropped existing file into a tile and counts how many tiles were created.
        /// Directories are not turned into tiles but trigger a warning. Missing files and empty
        /// names are only logged.
        /// </summary>
        private void UserControl_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    int responseId = 0;
                    if (e.Data != null)
                    {
                        // Passing true as the second argument allows data in a convertible format
                        // to be returned as a file list. A payload that isn't a string array fails
                        // the cast, and the outer catch logs it.
                        string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                        
                        if (filenames != null)
                        {
                            bool showDirectoryDropWarning = false;
                            foreach (string filename in filenames)
                            {
                                if (Directory.Exists(filename))
                                {
                                    showDirectoryDropWarning = true;
                                }
                                else if (!string.IsNullOrEmpty(filename))
                                {
                                    if (File.Exists(filename))
                                    {
                                        // responseId counts only successful creations. For
                                        // example, dropping three files of which two succeed gives
                                        // 2.
                                        if (TileContainerWindow.CreateTileFromFilename(filename, HowAddingTile.Content))
                                        {
                                            ++responseId;
                                        }
                                    }
                                    else
                                    {
                                        CLog.writeError("File does not exist: " + filename, TilesLogInfo.methodName());
                                    }
                                }
                                else 
                                {
                                    CLog.writeError("filename is invalid", TilesLogInfo.methodName());
                                }
                            }
                            if (responseId > 0)
                            {
                                // The confirmation runs on a new thread with the count as its
                                // parameter, so the drop handler returns without waiting for it.
                                Thread queueUserWorkItemShowTileCreatedConfirmation =
                                    new Thread(new ParameterizedThreadStart(Startup.m_twm.ShowTileCreatedConfirmation));
                                queueUserWorkItemShowTileCreatedConfirmation.Start(responseId);
                            }
                            if (showDirectoryDropWarning)
                            {
                                // Starts as an empty name so the warning text never includes null.
                                // The array is non-empty here, because a directory was found in
                                // it.
                                string firstFile = "";
                                if (!String.IsNullOrEmpty(filenames[0]))
                                {
                                    firstFile = filenames[0];
                                }
                                Startup.m_twm.ShowErrorDroppingTileMessage("[Drop operation. First file='" + firstFile + "']");
                            }
                            // The drop is marked handled once the file list has been processed,
                            // even if no tile was created.
                            e.Handled = true;
                        }
                        else
                        {
                            CLog.writeError("filenames is null", TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        CLog.writeError("e.Data is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Picks LoadRightStoryboard, LoadTopStoryboard or LoadBottomStoryboard for those dock
        /// positions. Undocked and DockLeft both use LoadLeftStoryboard. A missing resource makes
        /// FindResource throw, which is logged, and no load animation runs.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The watermark fades in from the edge it docks to; the storyboard's Completed
                // (LoadAnimationCompleted) then makes the tile window.
                string edge = DockPosition == DockPosition.DockRight ? "Right" : DockPosition == DockPosition.DockTop ? "Top" :
                              DockPosition == DockPosition.DockBottom ? "Bottom" : "Left";
                ((Storyboard)FindResource("Load" + edge + "Storyboard")).Begin(this);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
    }
}
