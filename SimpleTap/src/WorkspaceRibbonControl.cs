/*
 * Shows a row of Workspace controls, one per column of WorkspaceGrid, and moves between them by
 * setting or animating the grid's left margin. Init creates the first workspace and starts a
 * BackgroundWorker that reads tile descriptions, places the tiles on their workspaces through
 * Dispatcher.Invoke, and goes back to the saved workspace; a WaitThread then runs the final UI
 * steps. In the zoomed-in state, a flick changes m_CurrentWorkspaceIndex and slides the grid by
 * whole screen widths. In the zoomed-out state, it moves CenteredWorkspace by three, because three
 * workspaces are visible at once. SimpleTapStatus.ZoomedState and SimpleTapStatus.ActiveWorkspace
 * are shared with these methods, and margin and zoom animations end in handlers that raise
 * WorkspaceChanged. Tiles can be found by company and tile name, by XML file or by Guid, and are
 * opened or deleted after scrolling to their workspace; tile layouts can be saved to and read back
 * from the current user's registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTap.Events;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap.UserControls;
using Evritra.SimpleTapResources;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Controls;

namespace Evritra.SimpleTap
{
    public sealed partial class WorkspaceRibbonControl
    {
        #region Nested Types

        /// <summary>
        /// Type of the parameterless callback kept in m_DisplayUIMethods and exposed through
        /// UserInterfaceReady.
        /// </summary>
        public delegate void DisplayUiDelegate();
        /// <summary>
        /// Names the way the content slides. Right is used when moving to a lower workspace index
        /// or a lower centre, and Left when moving to a higher one, as ScrollToWorkSpace and
        /// DoZoomedOutFlick show.
        /// </summary>
        private enum FlickDirection
        {
            Left,
            Right
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// Raised by ZoomCompleted and Flick_Completed with the ribbon's current workspace index,
        /// once the animation has finished. The constructor subscribes WorkspaceHasChanged, so this
        /// control also reacts to its own changes.
        /// </summary>
        public event WorkspaceChangedEventHandler WorkspaceChanged;

        /// <summary>
        /// Integer form of the visible-workspace count, used in the CenteredWorkspace steps and in
        /// the margin factors of AdjustMarginsForZoom and the side-shift helpers.
        /// </summary>
        private const int iMaxVisibleWorkspacesOnZoomOut = 3;
        /// <summary>
        /// Double form of the same count, so that the divisions in CalculateZoomedOutMargin are
        /// done in floating point instead of integer division.
        /// </summary>
        public const double dMaxVisibleWorkspacesOnZoomOut = 3;
        /// <summary>
        /// Value requested from the registry read in Init for the case where MaxWorkspaces is not
        /// found.
        /// </summary>
        private const int DefaultMaxWorkspaces = 12;
        /// <summary>
        /// Pixels the grid may be dragged past either end. DragWorkspace clamps the left margin to
        /// at most this value, and BeginWorkspaceDragging subtracts it from the lower bound.
        /// </summary>
        private const double MaxAllowedShiftAtEnds = 25;

        /// <summary>
        /// Duration in milliseconds of every animated margin change: zoomed-in and zoomed-out
        /// flicks and the zoom-out margin shift.
        /// </summary>
        public const int FlickTime = 500;

        /// <summary>
        /// Milliseconds given to the WaitThread after tiles are loaded, before PerformFinalUITasks
        /// runs.
        /// </summary>
        private const int WaitAfterLoadingTiles = 1000;
        
        /// <summary>
        /// Set by Dispose(bool) on its first run, so that later calls do nothing.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Last border mode pushed to the workspaces. SetWorkspaceBorderVisibility compares against
        /// it and skips the loop when the requested mode is the same.
        /// </summary>
        private WorkspaceBorderDisplayModes m_BorderDisplayMode;
        /// <summary>
        /// Lower bound for the left margin while dragging, computed by BeginWorkspaceDragging; the
        /// upper bound is MaxAllowedShiftAtEnds.
        /// </summary>
        private double m_MaxMarginValue;
        /// <summary>
        /// Grid margin recorded before a zoom-out, when savePresentMargins is true, and put back by
        /// AdjustMarginsForZoom for any direction other than ZoomOut.
        /// </summary>
        private Thickness m_SavedMargins;
        /// <summary>
        /// Kept in the same left-to-right order as the grid columns. AddWorkspaceToGrid moves
        /// existing children one column to the right when a workspace is inserted at index 0.
        /// </summary>
        private Collection<Workspace> m_Workspaces;
        /// <summary>
        /// Index of the workspace shown when zoomed in. The flick methods and ScrollToWorkSpace
        /// change it together with SimpleTapStatus.ActiveWorkspace.
        /// </summary>
        private int m_CurrentWorkspaceIndex;
        /// <summary>
        /// Middle workspace of the three visible when zoomed out. DetermineCenterWorkspace and
        /// DoZoomedOutFlick keep it between 1 and the workspace count minus 2.
        /// </summary>
        private int m_CenteredWorkspace;
        private int m_MaxWorkspacesAllowed;
        /// <summary>
        /// Margin animation started by a flick. Flick_Completed detaches its handler and clears
        /// this field.
        /// </summary>
        private ThicknessAnimation m_FlickWorkspaceAnimation;
        /// <summary>
        /// The two completion events are private and are exposed as plain EventHandler properties.
        /// Assigning one of those properties replaces every handler, instead of adding a handler.
        /// </summary>
        private event EventHandler m_ZoomAnimationCompletedEvent;
        private event EventHandler m_FlickAnimationCompletedEvent;
        /// <summary>
        /// Grid margin captured when a drag starts; DragWorkspace adds the mouse travel to its Left
        /// value.
        /// </summary>
        private Thickness m_WorkspaceMarginMouseDown;
        /// <summary>
        /// Margin applied on each drag step. Only its Left is assigned in this class, so Top, Right
        /// and Bottom stay at the struct's zero values when it is written to the grid.
        /// </summary>
        private Thickness m_CurrentMargin;
        private DisplayUiDelegate m_DisplayUIMethods;
        /// <summary>
        /// Worker that runs Initialize_UserInterface off the UI thread; Dispose(true) disposes it.
        /// </summary>
        private BackgroundWorker InitializationThread;
        #endregion

        #region Properties

        public DisplayUiDelegate UserInterfaceReady
        {
            get { return m_DisplayUIMethods; }
            set { m_DisplayUIMethods = value; }
        }

        public int CurrentWorkspaceIndex
        {
            get { return m_CurrentWorkspaceIndex; }
        }

        public int MaxWorkspacesAllowed
        {
            get { return m_MaxWorkspacesAllowed; }
        }

        /// <summary>
        /// ZoomCompleted invokes whatever this holds after each zoom animation, with this control
        /// as sender.
        /// </summary>
        public EventHandler ZoomAnimationCompleted
        {
            get { return m_ZoomAnimationCompletedEvent; }
            set { m_ZoomAnimationCompletedEvent = value; }
        }

        /// <summary>
        /// Flick_Completed invokes this after each margin animation, passing on the animation's own
        /// sender and arguments.
        /// </summary>
        public EventHandler FlickAnimationCompleted
        {
            get { return m_FlickAnimationCompletedEvent;}
            set{m_FlickAnimationCompletedEvent = value;}
        }

        /// <summary>
        /// Returns the live collection. Adding to it directly puts no column or child into
        /// WorkspaceGrid, so new workspaces should go through CreateNewWorkspace.
        /// </summary>
        public Collection<Workspace> Workspaces
        {
            get { return m_Workspaces; }
        }

        public int CenteredWorkspace
        {
            get { return m_CenteredWorkspace; }
            private set { m_CenteredWorkspace = value; }
        }

        /// <summary>
        /// The grid whose columns hold the workspaces and whose left margin does all the scrolling.
        /// </summary>
        public Grid WorkspacesContainer
        {
            get { return WorkspaceGrid; }
        }
        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Starts with no workspaces; Init later adds the first one through CreateWorkspaces.
        /// </summary>
        public WorkspaceRibbonControl() : this(0)
        {

        }
        /// <summary>This constructor is used to display the Workspaces in XAML.  It should not be used by the application.</summary>
        /// <param name="numberOfWorkspaces">The number of workspaces</param>
        public WorkspaceRibbonControl(int numberOfWorkspaces)
        {
            // Each workspace is added to m_Workspaces before it is placed in the grid, so one
            // whose grid placement fails is logged but stays in the collection. Any exception is
            // logged and thrown again.
            try
            {
                InitializeComponent();
                // Subscribed before any workspace exists, so every later zoom or flick completion
                // reaches WorkspaceHasChanged.
                WorkspaceChanged += WorkspaceHasChanged;
                m_Workspaces = new Collection<Workspace>();

                for (int ix=0; ix < numberOfWorkspaces; ix++)
                {
                    Workspace newWorkspace;

                    newWorkspace = new Workspace();
                    m_Workspaces.Add(newWorkspace);
                    if (AddWorkspaceToGrid(newWorkspace, NewWorkspaceLocation.Right) == false)
                    {
                        CLog.writeError("Error occurred adding workpace: " + ix.ToString(System.Globalization.CultureInfo.InvariantCulture), TilesLogInfo.methodName(), 0, null,
                                        null);
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
                throw;
            }
        }

        /// <summary>
        /// Next pattern key is the highest subkey number plus 1. A missing key or no subkeys gives "1",
        /// and a non-numeric name is logged and also gives "1". Example: highest "4" gives "5".
        /// </summary>
        private static string FindNextRegLocation()
        {
            int iNextRegLocation = 1;
            RegistryKey regKey = null;
            // OpenSubKey opens the key read-only and returns null when it is missing, which leaves
            // the result at 1.
            regKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\SimpleTap\\UserPatterns");
            if (regKey != null)
            {
                string[] regPatterns = regKey.GetSubKeyNames();
                if (regPatterns != null && regPatterns.Length > 0)
                {
                    try
                    {
                        // Max calls Convert.ToInt32 on every subkey name. Because of this, one
                        // non-numeric name makes the whole expression throw, even when numeric
                        // names are present.
                        iNextRegLocation = regPatterns.Max(keyName => Convert.ToInt32(keyName, CultureInfo.InvariantCulture)) + 1;
                    }
                    catch (Exception ex)
                    {
                        Logging.LogException("Could not convert", ex);
                    }
                }
                // The key is closed only on the path where it was opened.
                regKey.Close();
            }

            return (iNextRegLocation.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes one layout under the next free numeric subkey of UserPatterns. Name comes first,
        /// then the snapshot's raw pixels with Width and Height, and finally each workspace writes
        /// its tiles under the same relative path. ReadSavedTilePatternFromRegistry opens
        /// UserPatterns, then its patternName argument, then Add-ons, so reading a layout back
        /// needs that subkey name.
        /// </summary>
        public void SaveTilePatterns(string patternName, BitmapSource snapshot)
        {
            string regLocation = FindNextRegLocation();
            if (!string.IsNullOrEmpty(patternName) && !string.IsNullOrEmpty(regLocation))
            {
                if (m_Workspaces != null)
                {
                    // Save the pattern name
                    string pathToRegistry = "UserPatterns\\" + regLocation;
                    // The full key path is used for this method's own values, while the workspaces
                    // get only the part below the SimpleTap key.
                    string pathToRegistryKey = "Software\\Evritra\\SimpleTap\\" + pathToRegistry;
                    RegistryFuncs.setRegistryString(pathToRegistryKey, "Name", patternName);

                    // Save the snapshot
                    if (snapshot != null)
                    {
                        try
                        {
                            // The buffer and stride allow 4 bytes per pixel. For example, a 200 by
                            // 100 snapshot gives a stride of 800 and 80,000 bytes. If CopyPixels
                            // or a registry write throws, the catch logs it and the Name value
                            // already written stays in place.
                            byte[] bytes = new byte[snapshot.PixelWidth * snapshot.PixelHeight * 4];
                            snapshot.CopyPixels(bytes, snapshot.PixelWidth * 4, 0);
                            RegistryFuncs.setRegistryBin(pathToRegistryKey, "Pattern", bytes);
                            RegistryFuncs.setRegistryInt(pathToRegistryKey, "Width", snapshot.PixelWidth);
                            RegistryFuncs.setRegistryInt(pathToRegistryKey, "Height", snapshot.PixelHeight);
                        }
                        catch (Exception ex)
                        {
                            Logging.LogException("Unable to save bitmap image in registry", ex);
                        }
                    }

                    // Save the tile positions
                    foreach (Workspace aws in m_Workspaces)
                    {
                        if (aws != null)
                        {
                            // Each workspace writes its own tile locations; the relative path
                            // tells it which pattern subkey to use.
                            aws.saveTilesLocation(pathToRegistry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies the margin for m_CurrentWorkspaceIndex using the current primary screen
        /// width, with animation. This goes through DoZoomedInFlick whatever the zoom state is.
        /// </summary>
        public void AdjustMarginsForRotate()
        {
            DoZoomedInFlick(true);
        }

        /// <summary>
        /// Utility function to set the visible state oof the Workspaces' spacer
        /// </summary>
        /// <param name="visible">Visibility state</param>
        public void SetWorkspaceSpacer(Visibility visible)
        {
            if(m_Workspaces != null)
            {
                foreach (var workspace in m_Workspaces)
                {
                    if (workspace != null)
                    {
                        workspace.SpacerVisibility = visible;
                    }
                }
            
            }
        }
        /// <summary> Set up a workspace availble to manage the contents of the workspace
        /// </summary>
        /// <returns>bool - returns true when completed.</returns>
        public bool Init()
        {
            bool bReturn = false;
            ShowUserInterface();

            CreateWorkspaces(1);
            // Only when CreateWorkspaces really produced a workspace at index 0 does it become the
            // active one.
            if(TilesLogInfo.IsCollectionIndexValid(m_Workspaces, 0))
            {
                {
                    SimpleTapStatus.ActiveWorkspace = m_Workspaces[0];
                }
            }          

            // A false return from the registry read is only logged with a warning; the default
            // passed in is DefaultMaxWorkspaces.
            if(RegistryFuncs.getRegistryInt(Registry.CurrentUser, "Software\\Evritra\\SimpleTap\\Workspaces", "MaxWorkspaces", ref m_MaxWorkspacesAllowed, DefaultMaxWorkspaces) == false)
            {
                CLog.writeWarning("MaxWorkspaces not found in registry, using default value", TilesLogInfo.methodName(), 0, null, null); 
            }
           
            // The BackgroundWorker runs Initialize_UserInterface on a pool thread, which is why
            // the load phases route every UI change through Dispatcher.Invoke. RunWorkerCompleted
            // is raised through the synchronization context captured when the worker starts.
            InitializationThread = new BackgroundWorker();
            if(InitializationThread != null)
            {
                InitializationThread.DoWork += new DoWorkEventHandler(Initialize_UserInterface);
                InitializationThread.RunWorkerAsync();
                InitializationThread.RunWorkerCompleted += InitializeUserInterfaceCompleted;
            }
            else
            {
                CLog.writeError("Unable to create initialization thread", TilesLogInfo.methodName(), 0, null, null); 
            }
           
            bReturn = true;
            return bReturn;
        }

        /// <summary>This method will move all tiles on the first workspace without an X and y position to the default position
        /// m_DefaultRows and m_DefaultColumns are the default locations in Tile.TileLocationsCollection class.
        /// </summary>
		/// <remarks>The first workspace would be the workspace that is right of the Simple Tap Icon or the Add workspace icon if it only has tiles on it.</remarks>
        public void AlignDefault()
        {
            if(m_Workspaces != null)
            {
                {
                    for(int ix=0; ix < m_Workspaces.Count; ix++)
                    {
                        if(m_Workspaces[ix] != null)
                        {
                            m_Workspaces[ix].alignDefault();
                        }
                        else
                        {
                            CLog.writeError("Workspace: " + ix.ToString(System.Globalization.CultureInfo.InvariantCulture) + " is null", TilesLogInfo.methodName(), 0, null, null); 
                        }
                    }
                }
            }
            else
            {
                CLog.writeError("Workspaces is null", TilesLogInfo.methodName(), 0, null, null); 
            }
        }

		/// <summary>Create a new workspace and add it to the display as either the most left or most right workspace.
		/// 
		/// If the ZoomedState is ZoomedOut and the newWorkspace direction is set to Right, the centered workspace will 
		/// be update with the sparate method.
		/// </summary>
		/// <param name="leftOrRight">Where to add the new workspace.</param>
        public bool CreateNewWorkspace(NewWorkspaceLocation leftOrRight)
        {
            bool bReturn = false;
            if(Workspaces != null)
            {
                Workspace newWorkspace = new Workspace();
                bool bAdded;
                if(leftOrRight == NewWorkspaceLocation.Left)
                {
                     m_Workspaces.Insert(0, newWorkspace);
                }
                else
                {
                    m_Workspaces.Add(newWorkspace);
                }
                bAdded = AddWorkspaceToGrid(newWorkspace, leftOrRight);

                if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedOut && leftOrRight == NewWorkspaceLocation.Right)
                {
                    // When zoomed out and adding at the right, the view is re-centred on the last
                    // workspace. DetermineCenterWorkspace(Count - 1) gives Count - 2 for counts
                    // above 2, so 5 workspaces centre on 3 and show 2, 3 and 4. AddWorkspaceToGrid
                    // has already set the margin from the previous centre.
                    CenteredWorkspace = DetermineCenterWorkspace(Workspaces.Count - 1);
                }
                bReturn = bAdded;
            }
            else
            {
                CLog.writeError("Workspaces is null", TilesLogInfo.methodName(), 0, null, null); 
            }
            return bReturn;
        }

        /// <summary>Zooms the workspaces out and calls the zoom completed function as a parameter to the animation routine.</summary>
        /// <returns>bool - returns true if everything went well.</returns>
        public bool ZoomOutWorkspaces()
        {
            bool bReturn = false;
            WorkspaceAnimationZoom WAZ = new WorkspaceAnimationZoom();

            WAZ.AnimationCompleted = ZoomCompleted;
            WAZ.Element = WorkspaceGrid;

            SetWorkspaceZoomOutCanvasVisibility(Visibility.Visible);

            AdjustGridWidth(ZoomDirection.ZoomOut);
            CenteredWorkspace = DetermineCenterWorkspace(m_CurrentWorkspaceIndex);

            SetWorkspaceBorderVisibility(WorkspaceBorderDisplayModes.ZoomedOut);
            SetWorkspaceSpacer(Visibility.Collapsed);
            if (WAZ.Animate(ZoomDirection.ZoomOut, m_CurrentWorkspaceIndex))
            {
                SimpleTapStatus.ZoomedState = WorkspaceZoomedState.ZoomedOut;
                if (RegistryFuncs.CollectDataMetrics)
                {
                    DataCollection.LogWorkspaceEvent("event16");
                }
                bReturn = true;
            }
            else
            {
                CLog.writeError("zooming out workspaces returned error", TilesLogInfo.methodName(), 0, null, null); 
            }

            return bReturn;
        }

        /// <summary>
        /// If the active workspace has a flyout open, this only closes the flyouts and returns true
        /// without zooming. A null selectedWorkspace returns false and logs nothing. The animation
        /// starts only when SetArrowVisibility returns true, because &amp;&amp; stops at the first
        /// false.
        /// </summary>
        public bool ZoomIntoWorkspace(Workspace selectedWorkspace)
        {
            bool bReturn = false;
            if (SimpleTapStatus.ActiveWorkspaceIsValid && SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                if (!SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen)
                {

                    WorkspaceAnimationZoom WAZ = new WorkspaceAnimationZoom();

                    WAZ.AnimationCompleted = ZoomCompleted;
                    WAZ.Element = WorkspaceGrid;
                    if (selectedWorkspace != null)
                    {
                        // IndexOf gives -1 for a workspace not in the collection, and that value
                        // is stored and passed to the animation unchanged.
                        m_CurrentWorkspaceIndex = m_Workspaces.IndexOf(selectedWorkspace);
                        SimpleTapStatus.ActiveWorkspace = selectedWorkspace;

                        if (SimpleTapStatus.SimpleTapDesktop.SetArrowVisibility()
                            && WAZ.Animate(ZoomDirection.ZoomIn, m_CurrentWorkspaceIndex))
                        {
                            SimpleTapStatus.ZoomedState = WorkspaceZoomedState.ZoomedIn;
                            SetWorkspaceSpacer(Visibility.Visible);
                            if (RegistryFuncs.CollectDataMetrics)
                            {
                                DataCollection.LogWorkspaceEvent("event17");
                            }
                            bReturn = true;
                        }
                        else
                        {
                            CLog.writeError("zooming out workspaces returned error", TilesLogInfo.methodName(), 0, null,
                                            null);
                        }
                    }
                }
                else
                {
                    SimpleTapStatus.ActiveWorkspace.CloseFlyouts();
                    bReturn = true;
                }
            }
            return bReturn;
        }

        #region Flicking

        public bool FlickWorkspacesRight()
        {
            return FlickWorkspacesRight(true, true);
        }

        public bool FlickWorkspacesRight(bool decrementCurrentWorkspace)
        {
            return FlickWorkspacesRight(decrementCurrentWorkspace, true);
        }

        /// <summary>
        /// While a margin animation is running the call does nothing, but it still returns true; it
        /// returns false only when the collection is null or an exception is caught. The index is
        /// lowered only when zoomed in and asked to. At index 0 the flick still runs, so the
        /// zoomed-in margin snaps back to workspace 0. When zoomed out the index is left alone and
        /// the centre moves instead.
        /// </summary>
        public bool FlickWorkspacesRight(bool decrementCurrentWorkspace, bool useAnimation)
        {
            bool bReturn = false;

            try 
            { 
                if(m_Workspaces != null)
                {
                    // IsAnimated is true while a flick or zoom margin animation still holds
                    // Margin. Returning here keeps a second animation from starting over the
                    // first.
                    if (!DependencyPropertyHelper.GetValueSource(WorkspaceGrid, Grid.MarginProperty).IsAnimated)
                    {
                        if (m_CurrentWorkspaceIndex > 0)
                        {
                            if(decrementCurrentWorkspace && SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                            {
                                m_CurrentWorkspaceIndex--;
                                SimpleTapStatus.ActiveWorkspace = m_Workspaces[m_CurrentWorkspaceIndex];
                            }

                            DoFlick(useAnimation, FlickDirection.Right);
                        }
                        else
                        {
                            DoFlick(useAnimation, FlickDirection.Right);
                        }
                    }
                    bReturn = true;
                }
                else
                {
                    CLog.writeError("m_Workspaces is null", TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch(Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
   
            return bReturn;
        }

        public void FlickWorkspacesLeft()
        {
            FlickWorkspacesLeft(true, true);
        }

        public bool FlickWorkspacesLeft(bool incrementCurrentWorkspace)
        {
            return FlickWorkspacesLeft(incrementCurrentWorkspace, true);
        }
      
        /// <summary>
        /// Mirror of FlickWorkspacesRight. The index rises only while below the last index and only
        /// when zoomed in. At the last workspace, the flick re-applies the margin of the current
        /// index.
        /// </summary>
        public bool FlickWorkspacesLeft(bool incrementCurrentWorkspace, bool useAnimation)
        {
            bool bReturn = false;
            try
            {
                if(m_Workspaces != null)
                {
                    if (!DependencyPropertyHelper.GetValueSource(WorkspaceGrid, Grid.MarginProperty).IsAnimated)
                    {
                        if (m_CurrentWorkspaceIndex < m_Workspaces.Count - 1)
                        {
                            if (incrementCurrentWorkspace && SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                            {
                                m_CurrentWorkspaceIndex++;
                                SimpleTapStatus.ActiveWorkspace = m_Workspaces[m_CurrentWorkspaceIndex];
                            }
                            DoFlick(useAnimation, FlickDirection.Left);
                        }
                        else
                        {
                            DoFlick(useAnimation, FlickDirection.Left);
                        }
                    }
                    bReturn = true;
                }
                else
                {
                    CLog.writeError("m_Workspaces is null", TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch(Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }

            return bReturn;
        }
        #endregion

        #region Workspace Dragging

        /// <summary>Starts the process by which the user drags a workspace with their mouse.</summary>
        public void BeginWorkspaceDragging()
        {
            m_WorkspaceMarginMouseDown = WorkspaceGrid.Margin;
            m_MaxMarginValue = -SimpleTapStatus.CalcDesktopWidth() * (Workspaces.Count - 1) - MaxAllowedShiftAtEnds;
        }

        /// <summary>Drags the workspace according to the position of the mouse</summary>
        public void DragWorkspace()
        {
            if (SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.FlickGesture != null)
            {
                // Captures the mouse to this control so that moves outside it still arrive;
                // nothing in this method releases the capture.
                CaptureMouse();
                //Tablet-specific hack: Hide the open dropdown.
                var openGuide = ToolbarGuide.GetInstance();
                if (openGuide != null)
                {
                    openGuide.Destroy();
                }
                //Has this brought the page across far enough? 
                m_CurrentMargin.Left = m_WorkspaceMarginMouseDown.Left + SimpleTapStatus.SimpleTapDesktop.FlickGesture.MouseMovedX;

                if (m_CurrentMargin.Left > MaxAllowedShiftAtEnds)
                {
                    m_CurrentMargin.Left = MaxAllowedShiftAtEnds;
                }

                if (m_CurrentMargin.Left < m_MaxMarginValue)
                {
                    m_CurrentMargin.Left = m_MaxMarginValue;
                }
                WorkspaceGrid.Margin = m_CurrentMargin;
                if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                {
                    SetWorkspaceBorderVisibility(WorkspaceBorderDisplayModes.Dragging);
                }
            }
            else
            {
                CLog.writeError("Desktop or flickGesture is null", TilesLogInfo.methodName(), 0, null, null);
            }
        }
        #endregion

        #region Open Close Tile

        /// <summary>
        /// Returns -1 for a null workspace, a null collection, or a workspace that is not in the
        /// collection.
        /// </summary>
        public int GetWorkspaceIndex(Workspace requestedWorkspace)
        {
            int iReturn = -1;
            if(requestedWorkspace != null)
            {
                if(Workspaces != null)
                {
                    iReturn = Workspaces.IndexOf(requestedWorkspace);
                }
            }
            return iReturn;
        }
        /// <summary>Opens a tile and makes it visible.</summary>
        /// <param name="tileToOpen">The tile to open.</param>
        public bool OpenTile(Tile tileToOpen)
        {
            bool bReturn = false;
            if (tileToOpen!= null && tileToOpen.TileInfo != null)
            {
                ScrollToWorkSpace(tileToOpen.TileInfo.Workspace);
                bReturn = SimpleTapStatus.ActiveWorkspace.OpenTile(tileToOpen);
            }
            return bReturn;
        }


        /// <summary>
        /// An empty company or tile name returns true without doing anything. A tile that is not
        /// found returns false. A tile without TileInfo is logged, and the open still runs on the
        /// current active workspace.
        /// </summary>
        public bool OpenTile(string strCompany, string strTile)
        {
            bool bReturn = false;
            if (!string.IsNullOrEmpty(strCompany) && !string.IsNullOrEmpty(strTile))
            {
                Tile tileToOpen = SearchWorkspacesForTile(strCompany, strTile);
                if (tileToOpen != null)
                {
                    if(tileToOpen.TileInfo != null)
                    {
                        ScrollToWorkSpace(tileToOpen.TileInfo.Workspace);
                    }
                    else
                    {
                        Logging.LogError("TileInfo is null");
                    }
                    bReturn = SimpleTapStatus.ActiveWorkspace.OpenTile(tileToOpen);
                }
            }
            else
            {
                bReturn = true; // I suppose if these guys are invalid then success=true
            }
            return bReturn;
        }

        /// <summary>
        /// Returns true as soon as the tile is found and the delete is requested, whatever the
        /// delete does. Empty arguments also return true, and only a lookup miss returns false.
        /// </summary>
        public bool DeleteTile(string strCompany, string strTile)
        {
            bool bReturn = false;
            if (!string.IsNullOrEmpty(strCompany) && !string.IsNullOrEmpty(strTile))
            {
                Tile tileToOpen = SearchWorkspacesForTile(strCompany, strTile);
                if (tileToOpen != null)
                {
                    if (tileToOpen.TileInfo != null)
                    {
                        ScrollToWorkSpace(tileToOpen.TileInfo.Workspace);
                    }
                    else
                    {
                        Logging.LogError("TileInfo is null");
                    }
                    SimpleTapStatus.ActiveWorkspace.DeleteTile(tileToOpen, DeleteTileMethod.CommandLine);
                    bReturn = true;
                }
                else
                {
                    Logging.LogError("tile returned from SearchWorkspacesForTile is null");
                }
            }
            else
            {
                bReturn = true; // I suppose if these guys are invalid then success=true
            }
            return bReturn;
        }

        /// <summary>
        /// Same flow as the company and tile overload, with the tile looked up by its XML file
        /// through SearchWorkspacesForTile(string).
        /// </summary>
        public bool DeleteTile(string xmlFile)
        {
            bool bReturn = false;
            if (!string.IsNullOrEmpty(xmlFile))
            {
                Tile tileToOpen = SearchWorkspacesForTile(xmlFile);
                if (tileToOpen != null)
                {
                    if (tileToOpen.TileInfo != null)
                    {
                        ScrollToWorkSpace(tileToOpen.TileInfo.Workspace);
                    }
                    else
                    {
                        Logging.LogError("TileInfo is null");
                    }
                    SimpleTapStatus.ActiveWorkspace.DeleteTile(tileToOpen, DeleteTileMethod.CommandLine);
                    bReturn = true;
                }
                else
                {
                    Logging.LogError("tile is null");
                }
            }
            else
            {
                bReturn = true; // I suppose if these guys are invalid then success=true
            }
            return bReturn;
        }

        /// <summary>
        /// Concatenates each workspace's tiles in left-to-right workspace order; an empty or
        /// missing collection gives an empty list, never null.
        /// </summary>
        public List<Tile> GetTiles()
        {
            List<Tile> tiles = new List<Tile>();
            if (this.Workspaces != null && this.Workspaces.Count > 0)
            {
                foreach (Workspace ws in this.Workspaces)
                {
                    List<Tile> wsTiles = ws.GetTiles().ToList();
                    if (wsTiles != null && wsTiles.Count > 0)
                    {
                        tiles.AddRange(wsTiles);
                    }
                }
            }

            return tiles;
        }

        /// <summary>
        /// Takes the first workspace whose GetTile returns a tile with exactly this ID. A returned
        /// tile whose ID differs is ignored and the search goes on, and the result is null when
        /// nothing matches.
        /// </summary>
        public Tile GetTile(System.Guid id)
        {
            Tile tile = null;
            if (this.Workspaces != null && this.Workspaces.Count > 0)
            {
                foreach (Workspace ws in this.Workspaces)
                {
                    Tile t = ws.GetTile(id);
                    if (t != null)
                    {
                        if (t.TileInfo.ID.Equals(id))
                        {
                            tile = t;
                            break;
                        }
                    }
                }
            }

            return tile;
        }

        /// <summary>
        /// Same flow as the other string overloads. It returns false and logs when no workspace
        /// holds the XML file, and true for an empty argument.
        /// </summary>
        public bool OpenTile(string xmlFile)
        {
            bool bReturn = false;
            if (!string.IsNullOrEmpty(xmlFile))
            {
                Tile tileToOpen = SearchWorkspacesForTile(xmlFile);
                if(tileToOpen != null)
                {
                    if (tileToOpen.TileInfo != null)
                    {
                        ScrollToWorkSpace(tileToOpen.TileInfo.Workspace);
                    }
                    else
                    {
                        Logging.LogError("TileInfo is null");
                    }
                    bReturn = SimpleTapStatus.ActiveWorkspace.OpenTile(tileToOpen);
                }
                else
                {
                    Logging.LogError("tile is null");
                }
            }
            else
            {
                bReturn = true; // I suppose if these guys are invalid then success=true
            }
            return bReturn;
        }

        /// <summary>
        /// Has no argument check. It searches by Guid and opens the tile through the active
        /// workspace after scrolling, and returns false when no workspace holds the tile.
        /// </summary>
        public bool OpenTile(System.Guid tileGuid)
        {
            bool bReturn = false;
            Tile tileToOpen = SearchWorkspacesForTile(tileGuid);
            if (tileToOpen != null)
            {
                if (tileToOpen.TileInfo != null)
                {
                    ScrollToWorkSpace(tileToOpen.TileInfo.Workspace);
                }
                else
                {
                    Logging.LogError("TileInfo is null");
                }
                bReturn = SimpleTapStatus.ActiveWorkspace.OpenTile(tileToOpen);
            }
            else
            {
                Logging.LogError("tile is null");
            }
            return bReturn;
            
        }

        /// <summary>
        /// Searches the workspaces from left to right and stops at the first hit, so a matching
        /// tile on a later workspace is never returned. Null workspaces are skipped.
        /// </summary>
        public Tile SearchWorkspacesForTile(string strCompany, string strTile)
        {
            Tile tileReturn = null;
            if (!string.IsNullOrEmpty(strCompany) && !string.IsNullOrEmpty(strTile))
            {
                if(TilesLogInfo.IsCollectionValid(m_Workspaces))
                {
                    {
                        foreach (Workspace workSpace in m_Workspaces)
                        {
                            if (workSpace != null)
                            {
                                tileReturn = workSpace.GetTile(strCompany, strTile);
                                if (tileReturn != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Logging.LogError("Invalid company/tile");
            }

            return tileReturn;
        }

        /// <summary>
        /// Same first-hit search as the company and tile overload, keyed by XML file; an empty
        /// argument is logged and gives null.
        /// </summary>
        public Tile SearchWorkspacesForTile(string xmlFile)
        {
            Tile tileReturn = null;
            if (!string.IsNullOrEmpty(xmlFile))
            {
                if (TilesLogInfo.IsCollectionValid(m_Workspaces))
                {
                    {
                        foreach (Workspace workSpace in m_Workspaces)
                        {
                            if (workSpace != null)
                            {
                                tileReturn = workSpace.GetTile(xmlFile);
                                if (tileReturn != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Logging.LogError("Invalid xml file");
            }
            return tileReturn;
        }

        /// <summary>
        /// Same first-hit search keyed by Guid; unlike the string overloads it logs nothing when
        /// the result is null.
        /// </summary>
        public Tile SearchWorkspacesForTile(Guid tileGuid)
        {
            Tile tileReturn = null;
            if (TilesLogInfo.IsCollectionValid(m_Workspaces))
            {
                {
                    foreach (Workspace workSpace in m_Workspaces)
                    {
                        if (workSpace != null)
                        {
                            tileReturn = workSpace.GetTile(tileGuid);
                            if (tileReturn != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return tileReturn;
        }
          
		/// <summary>Moves to the chosen workspace while flicking, if it is a valid index, and changes the direction of the flick.</summary>
		/// <param name="iWorkspace">The workspace to move to.</param>
		public void ScrollToWorkSpace(int iWorkspace)
		{

			if ((TilesLogInfo.IsCollectionIndexValid( m_Workspaces, iWorkspace)) &&  (iWorkspace != m_CurrentWorkspaceIndex))
			{

				FlickDirection direction;
				if (iWorkspace < m_CurrentWorkspaceIndex)
				{
					direction = FlickDirection.Right;
				}
				else
				{
					direction =  FlickDirection.Left;
				}

				// Index and active workspace are set before DoFlick, because DoZoomedInFlick
				// computes the margin from m_CurrentWorkspaceIndex.
				m_CurrentWorkspaceIndex = iWorkspace;
                SimpleTapStatus.ActiveWorkspace = m_Workspaces[m_CurrentWorkspaceIndex];
				
				DoFlick(false, direction);

			}
		}

        #endregion
        #endregion

        #region Public Methods

        #region IDisposable

        // The following 3 of these methods help implement the Dispose Pattern, per Microsoft's library. 
		// For more details about the pattern, see the 
		// library documentation: ms-help://MS.VSCC.v80/MS.MSDNQTR.v80.en/cpguide/html/cpconimplementingdispose.htm

        ~WorkspaceRibbonControl()
        {
            // Do not re-create dispose clean-up code here.
            // Calling Dispose(false) is optimal for readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// Runs its body once. With bDisposing true it disposes the background worker; from the
        /// finalizer it only sets the flag. Exceptions are logged and not passed on.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            try
            {
                if (!m_disposed)
                {
                    if (bDisposing)
                    {
                        if(InitializationThread != null)
                        {
                            InitializationThread.Dispose();
                        }
                    }
                    m_disposed = true;
                }
            }
            catch(Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null); 
            }
        }

        /// <summary>This method is called when the program is finished - it will Dispose the object.</summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                // Calling SuppressFinalize after the managed clean-up keeps the finalizer from
                // running Dispose(false) later.
                GC.SuppressFinalize(this);
            }
            catch(Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null); 
            }
        }
        #endregion

        #region Tile Management

        /// <summary>Set up the tiles in the workspaces according the the tile layout with the parameter name.
        /// </summary>
        /// <param name="patternName">The name of the layout to apply.</param>
        public void AlignTilesToPattern(string patternName)
        {
            if (!string.IsNullOrEmpty(patternName))
            {
                ArrayList tileInfoArray = ReadSavedTilePatternFromRegistry(patternName);
                if (tileInfoArray != null)
                {
                    foreach(Workspace ws in Workspaces)
                    {
                        if(ws != null)
                        {
                            ws.setTilePositions(tileInfoArray);
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Walks the Add-ons subkey of the named pattern by company and then by tile. For each tile
        /// key it builds a TileInfo from the Workspace, PosX and PosY integers, a black background,
        /// and the company and tile key names. A missing pattern gives an empty list.
        /// </summary>
        public ArrayList ReadSavedTilePatternFromRegistry(string patternName)
        {
            ArrayList tileInfoArray = new ArrayList();  
            RegistryKey regKey = null;
            // PosXTemp and PosYTemp are reset to 0 for each tile, but workspace is declared once
            // and not reset. After a failed read it holds whatever getRegistryInt leaves in it.
            int workspace = 0, PosXTemp, PosYTemp;
            if (!string.IsNullOrEmpty(patternName))
            {

                regKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\SimpleTap\\UserPatterns\\" + patternName + "\\" + "Add-ons");
                if (regKey != null)
                {
                    string[] companies = regKey.GetSubKeyNames();
                    if (companies != null)
                    {
                        RegistryKey companyKey = null;
                        for (int i = 0; i < companies.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(companies[i]))
                            {
                                string currentCompany = companies[i];
                                companyKey = regKey.OpenSubKey(currentCompany);
                                if (companyKey != null)
                                {
                                    string[] tiles = companyKey.GetSubKeyNames();
                                    if (tiles != null)
                                    {
                                        RegistryKey tileKey = null;
                                        for (int j = 0; j < tiles.Length; j++)
                                        {
                                            if (!string.IsNullOrEmpty(tiles[j]))
                                            {
                                                string currentTile = tiles[j];
                                                tileKey = companyKey.OpenSubKey(currentTile);
                                                if (tileKey != null)
                                                {
                                                    if (RegistryFuncs.getRegistryInt(tileKey, "Workspace", ref workspace, 0) == false)
                                                    {
                                                        CLog.writeError("Unable to read Workspace location of tile: " + currentTile, TilesLogInfo.methodName(), 0, null, null);
                                                    }

                                                    TileInfo newTile = new TileInfo();
                                                    PosXTemp = 0;
                                                    PosYTemp = 0;
                                                    if (RegistryFuncs.getRegistryInt(tileKey, "PosX", ref PosXTemp, 0) == false)
                                                    {
                                                        CLog.writeError("Unable to read X location of tile: " + currentTile, TilesLogInfo.methodName(), 0, null, null);
                                                    }
                                                    if (RegistryFuncs.getRegistryInt(tileKey, "PosY", ref PosYTemp, 0) == false)
                                                    {
                                                        CLog.writeError("Unable to read Y location of tile: " + currentTile, TilesLogInfo.methodName(), 0, null, null);
                                                    }

                                                    newTile.m_InitLocation = new Point(PosXTemp,PosYTemp);
                                                    newTile.BackgroundColor = "black";
                                                    newTile.Company = companies[i];
                                                    newTile.TileName = tiles[j];
                                                    newTile.Workspace = workspace;
                                                    
                                                    tileInfoArray.Add(newTile);
                                                    // Keys are closed from the inside out: each tile key
                                                    // after its entry is added, then each company key,
                                                    // then the Add-ons key.
                                                    tileKey.Close();
                                                }
                                            }
                                        }
                                    }
                                    companyKey.Close();
                                }
                            }
                        }
                    }
                    regKey.Close();
                }
            }
            
            return (tileInfoArray);
        }

        #endregion
        #endregion

        #region Private Methods

        /// <summary> Opens and parses every xml file into a TileInfo class and determines on which workspace
        /// to lay out the tiles. Tiles are the laid out in the correct positions on their correct workspace
        /// </summary>
        private void SimpleTapInitializePrimaryWorkspace(ArrayList ActualTileInfo)
        {
            try
            {
                if(TilesLogInfo.isArrayValid(ref ActualTileInfo) && TilesLogInfo.IsCollectionIndexValid(m_Workspaces, 0))
                {
                    ActualTileInfo.Sort(new TileOrderComparer(SortDirection.Asc) as IComparer);

                    // Only on the first run are default positions given to the tiles headed for
                    // workspace 0.
                    if(!SimpleTapStatus.HasRunOnce)
                    {
                        // Assign locations to new tiles 
                        ArrayList tilesOnWorkspace1 = new ArrayList();
                        if(tilesOnWorkspace1 != null)
                        {
                            foreach(TileInfo tile in ActualTileInfo)
                            {
                                if(tile != null && tile.Workspace == 0)
                                {
                                    tilesOnWorkspace1.Add(tile);
                                }
                            }
                            Workspace.setDefaultTilePositions(tilesOnWorkspace1);
                            tilesOnWorkspace1.Clear();
                            tilesOnWorkspace1 = null;
                        }
                    }

                    for(int i = 0; i < ActualTileInfo.Count; i++)
                    {
                        if(TilesLogInfo.isArrayIndexValid(ref ActualTileInfo, i))
                        {
                            TileInfo newTile = ActualTileInfo[i] as TileInfo;
                            if(newTile != null)
                            {
                                if((newTile.Workspace == 0) && (newTile.Show))
                                {
                                    // After the first run every shown tile for workspace 0 is
                                    // created there. On the first run, if PotentialTileCount is
                                    // already at or above GetMaxTileCount(), the tile is moved to
                                    // workspace 1 instead. For example, with a maximum of 12 and a
                                    // count of 12, Workspace becomes 1 and the second phase places
                                    // the tile.
                                    if (SimpleTapStatus.HasRunOnce || m_Workspaces[0].PotentialTileCount < TileInfo.GetMaxTileCount())
                                    {
                                        // Dispatcher.Invoke blocks the worker until the UI thread
                                        // has created the tile, so tiles are created one at a time
                                        // and in sorted order.
                                        Dispatcher.Invoke((Action)
                                                          delegate
                                                          {
                                                              m_Workspaces[0].CreateTile(newTile, true);
                                                          }, DispatcherPriority.Normal, null);
                                    }
                                    else
                                    {
                                        newTile.Workspace += 1;
                                    }
                                }
                            }
                        }
                    }
                }   
            }
            catch(Exception ex)
            {
                Logging.LogException("Unhandled Exeption", ex);
            }
        }   

        /// <summary>This method should be called as the <see cref="WaitThread"/>'s <see cref="WaitThread.ActionToPerform"/> action.
        /// The recommended procedure is to make this call then make the main window visible.  The main window is made visible, and the
        /// tiles are faded in afterwards.</summary>
        /// <param name="sender">The method that sent the event (unused).</param>
        /// <param name="e">Unused.</param>
        private void PerformFinalUITasks(object sender, EventArgs e)
        {
            Dispatcher.Invoke((Action)(delegate { FinalUserInterfacePrep(); }), null);        
        }

        /// <summary>This is intended to be called as the target of a "waitThread.doneEvent += x" function call.
        /// </summary>
        /// <param name="tileArray">Collection of tiles that might go on additional workspaces.</param>
        private void SimpleTapInitialize_Phase3(ArrayList tileArray)
        {
            try
            {
                if (tileArray != null && m_Workspaces != null)
                {
                    for (int i = 0; i < tileArray.Count; i++)
                    {
                        if (TilesLogInfo.isArrayIndexValid(ref tileArray, i))
                        {
                            TileInfo newTile = tileArray[i] as TileInfo;
                            if (newTile != null)
                            {
                                if((newTile.Workspace != 0) && (newTile.Show))
                                {
                                    // For example, a tile for workspace 3 with only one workspace
                                    // present creates three more, giving four. The loop ends even
                                    // if a grid placement fails, because CreateNewWorkspace adds
                                    // to the collection before placing the workspace in the grid.
                                    while (m_Workspaces.Count < newTile.Workspace+1)
                                    {
                                        Dispatcher.Invoke((Action)
                                            delegate
                                            {
                                                CreateNewWorkspace(NewWorkspaceLocation.Right);
                                            }, null);
                                    }

                                    if (TilesLogInfo.IsCollectionIndexValid(m_Workspaces, newTile.Workspace))
                                    {
                                        // On the first run a full workspace passes the tile to the
                                        // next index, adding one more workspace if needed. Only
                                        // one step is taken, so the next workspace is not checked
                                        // for being full.
                                        if (!SimpleTapStatus.HasRunOnce && m_Workspaces[newTile.Workspace].PotentialTileCount >= TileInfo.GetMaxTileCount())
                                        {
                                            newTile.Workspace += 1;
                                            if (m_Workspaces.Count < newTile.Workspace + 1)
                                            {
                                                Dispatcher.Invoke((Action)
                                                    delegate
                                                    {
                                                        CreateNewWorkspace(NewWorkspaceLocation.Right);
                                                    }, null);
                                            }
                                        }
                                        if (TilesLogInfo.IsCollectionIndexValid(m_Workspaces, newTile.Workspace))
                                        {
                                            Dispatcher.Invoke((Action)
                                                              delegate
                                                              {
                                                                  m_Workspaces[newTile.Workspace].CreateTile(
                                                                      newTile, true);
                                                              }, DispatcherPriority.Normal, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The user comes back to the workspace they were last on (SaveCurrentWorkspace).
                    Dispatcher.Invoke((Action)delegate
                    {
                        // GetActiveWorkspaceFromRegistry sets ActiveWorkspace, and
                        // ScrollToWorkSpace then brings m_CurrentWorkspaceIndex into line and
                        // moves the margin without animation. When the saved index is already
                        // current, the scroll does nothing but the active workspace is still set.
                        if (GetActiveWorkspaceFromRegistry())
                        {
                            ScrollToWorkSpace(m_Workspaces.IndexOf(SimpleTapStatus.ActiveWorkspace));
                        }
                    }, null);
                    WaitThread waitThread = new WaitThread(WaitAfterLoadingTiles);
                    waitThread.ActionToPerform += PerformFinalUITasks;
                }
            }
            catch (Exception ex)
            {
                Logging.LogException("Unhandled Exception", ex);
            }
        }

        /// <summary> Finds a tile within the workspace by its Point property.
        /// </summary>
        /// <param name="ws">The workspace that holds the tile.</param>
        /// <param name="TileCoords">The coordinates of the tile on that workspace.</param>
        /// <returns>The tile at the specified location.</returns>
        private static Tile FindTileByCoordinates(Workspace ws, Point TileCoords)
        {
            Tile tileReturn = null;
            if(ws!= null)
            {
                if(TilesLogInfo.isArrayValid(ref ws.m_TileArray))
                {
                    for(int i = 0; i < ws.m_TileArray.Count; i++)
                    {
                        Tile tile = ws.m_TileArray[i] as Tile;
                        if (tile != null)
                        {
                            if (tile.TileInfo.m_InitLocation == TileCoords)
                            {
                                tileReturn = tile;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                CLog.writeError("Workspace is null", TilesLogInfo.methodName(), 0, null, null); 
            }
            return tileReturn;
        }
        
        /// <summary>Shows the main user interface window</summary>
        private void ShowUserInterface()
        {
            if (!SimpleTapStatus.LaunchedInWatermarkMode)
            {
                Startup.m_tcw.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs after the load and the wait. The first-run flag is set before AlignDefault. Each
        /// command-line action is reset to Nothing before it is carried out, so it runs once. The
        /// wizard and settings actions wait while the toolbar is invalid, but the delete action
        /// does not.
        /// </summary>
        private void FinalUserInterfacePrep()
        {
            if (SimpleTapStatus.ToolbarIsValid)
            {
                SimpleTapStatus.Toolbar.setCurrentTheme();
            }
            if(!SimpleTapStatus.HasRunOnce)
            {
                SimpleTapStatus.HasRunOnce = true;
                AlignDefault();
            }

            if (SimpleTapStatus.CommandLineAction == ActionToDoWhenLaunched.OpenAddNewTileWizard)
            {
                if (SimpleTapStatus.ToolbarIsValid)
                {
                    SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.Nothing;
                    SimpleTapStatus.Toolbar.DisplayAddNewTileWizard();
                }
            }
            else if (SimpleTapStatus.CommandLineAction == ActionToDoWhenLaunched.OpenSettings)
            {
                if (SimpleTapStatus.ToolbarIsValid)
                {
                    SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.Nothing;
                    SimpleTapStatus.Toolbar.DisplaySettingsDialog();
                }
            }
            else if (SimpleTapStatus.CommandLineAction == ActionToDoWhenLaunched.DeleteTile)
            {
                SimpleTapStatus.CommandLineAction = ActionToDoWhenLaunched.Nothing;
                RemoveTile(Startup.TileToDelete);
            }
            if (!string.IsNullOrEmpty(Startup.TileToInstall))
            {
                // Tiles requested for installation were removed from the start-up list by
                // ReadXMLFiles, so they are installed here only, after the workspaces are up.
                Workspace.InstallTile(Startup.TileToInstall, HowAddingTile.installer);
            }
            
            if (SimpleTapStatus.ToolbarIsValid)
            {
                SimpleTapStatus.Toolbar.CheckForAddonUpdates(false);
            }

            if (!(SimpleTapStatus.LaunchedInWatermarkMode))
            {
                Startup.CreateWatermarkWindow();
            }

            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                SimpleTapStatus.SimpleTapDesktop.SetArrowVisibility();
                // Arrows are first made visible for the current workspace and then faded out on
                // their own thread.
                SimpleTapStatus.SimpleTapDesktop.ThreadedFadeArrowsOut();
            }
        }

        /// <summary> Deletes a tile given either as "company\tile" or as the path of its file.
        /// </summary>
        /// <returns>bool indicating success or failure</returns>
        public bool RemoveTile(string strCompanyTile)
        {
            bool bReturn = false;
            if (!string.IsNullOrEmpty(strCompanyTile))
            {
                string[] splitString = strCompanyTile.Split('\\');
                if(splitString.Length == 2)
                {
                    bReturn = DeleteTile(splitString[0], splitString[1]);   
                    if(bReturn == false)
                    {
                        CLog.writeError("Unable to delete tile:" + strCompanyTile, TilesLogInfo.methodName(), 0, null, null);
                    }
                }
                else if(File.Exists(strCompanyTile))
                {
                        if (DeleteTile(strCompanyTile) == false)
                        {
                            CLog.writeError("Unable to delete tile:" + strCompanyTile, TilesLogInfo.methodName(), 0, null, null);
                        }
                    }
                else
                {
                        Logging.LogError("File '" + strCompanyTile + "' does not exist");
                    }
                }
            return bReturn;
                }

        /// <summary>
        /// A null tile returns false without searching; otherwise the result is that of
        /// OpenTile(Tile).
        /// </summary>
        public bool DisplayTileToUser(Tile tileToDisplay)
        {
            bool bReturn = false;
            if(tileToDisplay != null)
            {
                bReturn = OpenTile(tileToDisplay);
            }
            return bReturn;
        }

        // check for a set of (company,tile) or an actual file path to dll.  Launch him.  Close the StartMenu
        public bool DisplayTileToUser()
        {
            string[] splitString = SimpleTapStatus.TileToOpen.Split('\\');
            bool bReturn = false;
            if (splitString.Length == 2)
            {
                bReturn = OpenTile(splitString[0], splitString[1]);
            }
            else if (File.Exists(SimpleTapStatus.TileToOpen))
            {
                bReturn = OpenTile(SimpleTapStatus.TileToOpen);
            }
            else
            {
                Logging.LogError("File '" + SimpleTapStatus.TileToOpen + "' does not exist");
            }
            return bReturn;
        }

        /// <summary>Thread that opens and parses each xml file. Tile objects are then created from each TileInfo object in the ArrayList.
        /// If there are not enough tiles on the primary workspace, then the rest of the tiles will be created on additional workspaces.
        /// When saving and rereading TileInfo objects from the xml file, their SortIndex property must be in the correct relative order.</summary>
        /// <param name="sender">The thread calling this function.</param>
        /// <param name="args"><see cref="DoWorkEventArgs"/>.</param>
        private void Initialize_UserInterface(object sender, DoWorkEventArgs args)
        {
            ArrayList tileArray = ReadXMLFiles();
            //Put the tiles on Workspace 0
            SimpleTapInitializePrimaryWorkspace(tileArray);
            //Go back through that list and put the remainder on the workspaces we've just created.
            SimpleTapInitialize_Phase3(tileArray);
        }

        private void TileFadeInCompleted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handles RunWorkerCompleted after both load phases have returned. It applies the theme,
        /// lays the tiles out again for tablet mode and minimum resolution, and updates the
        /// workspace status. The WaitThread-driven final steps may still be pending at this point.
        /// </summary>
        private void InitializeUserInterfaceCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (SimpleTapStatus.ToolbarIsValid)
            {
                SimpleTapStatus.Toolbar.setCurrentTheme();
            }
            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
                SimpleTapStatus.SimpleTapDesktop.RepositionTilesForTablet(SimpleTapStatus.InTabletMode, SimpleTapStatus.MinResolution);
            }

            Workspace.UpdateStatus();
        }

        /// <summary>Determines which workspace should be centered in the zoomed-out layout.</summary>
        /// <param name="activeWorkspace">The workspace that we're zooming into.</param>
        /// <returns>Which workspace should be the centermost in the zoomed-out layout?</returns>
        public int DetermineCenterWorkspace(int activeWorkspace)
        {
            int iReturn = activeWorkspace;

            if(m_Workspaces != null)
            {
                if (activeWorkspace <= 1)
                {
                    iReturn = 1;
                }
                else if (activeWorkspace >= m_Workspaces.Count - 2)
                {
                    iReturn = m_Workspaces.Count - 2;
                }
            }
            else
            {
                CLog.writeError("m_Workspaces is null", TilesLogInfo.methodName(), 0, null, null);
            }
            return iReturn;
        }     
        #region Event Handlers
        /// <summary>
        /// Completion callback for both zoom directions. Covers are hidden and borders set to rest
        /// only when ZoomedState reads ZoomedIn. The index sent with WorkspaceChanged is read
        /// through SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon, and is 0 when the desktop is
        /// not valid.
        /// </summary>
        private void ZoomCompleted(object sender, EventArgs e)
        {
            if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
            {
              SetWorkspaceZoomOutCanvasVisibility(Visibility.Collapsed);
              SetWorkspaceBorderVisibility(WorkspaceBorderDisplayModes.AtRest);
            }
            if (m_ZoomAnimationCompletedEvent != null)
            {
                m_ZoomAnimationCompletedEvent.Invoke(this, e);
            }

            int indexChangedTo = SimpleTapStatus.SimpleTapDesktopIsValid
                                        ? SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.CurrentWorkspaceIndex
                                        : 0;
            WorkspaceChangedEventArgs eventArgs = new WorkspaceChangedEventArgs(indexChangedTo);
            if (WorkspaceChanged != null)
            {
                WorkspaceChanged(this, eventArgs);
            }
        }
        #endregion

        #region Zooming Utilities

        /// <summary>
        /// The mode is recorded only after the loop runs over a non-null collection. A workspace
        /// that reports failure is logged, but the mode is still recorded, so the same request does
        /// not retry it.
        /// </summary>
        private void SetWorkspaceBorderVisibility(WorkspaceBorderDisplayModes displayMode)
        {
            if (m_BorderDisplayMode != displayMode)
            {
                if (m_Workspaces != null)
                {
                    foreach (Workspace workspace in m_Workspaces)
                    {
                        if (workspace != null)
                        {
                            if (workspace.DisplayWorkspaceBorder(displayMode) == false)
                            {
                                CLog.writeError("Error occurred wile setting workspace border visibily for WS: " + workspace.ToString(), TilesLogInfo.methodName(), 0, null, null); 
                            }
                        }
                    }

                    m_BorderDisplayMode = displayMode;
                }
                else
                {
                    CLog.writeError("m_Workspaces is null", TilesLogInfo.methodName(), 0, null, null); 
                }
            }
        }

        /// <summary>
        /// Shows or hides each workspace's zoomed-out cover; null entries are skipped and a null
        /// collection is logged.
        /// </summary>
        private void SetWorkspaceZoomOutCanvasVisibility(Visibility canvasVisible)
        {
            if(m_Workspaces != null)
            {
                foreach(Workspace workspace in m_Workspaces)
                {
                    if (workspace != null)
                    {
                        workspace.ZoomedOutCoverVisibility = canvasVisible;
                    }
                }
            }
            else
            {
                CLog.writeError("m_Workspaces is null", TilesLogInfo.methodName(), 0, null, null); 
            }
        }
        #endregion Zooming Utilities

        #region Flicking Methods

        /// <summary>
        /// The target left margin is minus the current index times the primary screen width. For
        /// example, index 2 at 1366 pixels gives -2732. Without animation a zero-length animation
        /// is still used, so Completed still runs Flick_Completed. Borders stay in Dragging mode
        /// until Flick_Completed resets them when zoomed in.
        /// </summary>
        private void DoZoomedInFlick(bool useAnimation)
        {

            double screenWidth = SimpleTapStatus.PrimaryScreenWidth;
            Thickness newMargin = WorkspaceGrid.Margin;
            newMargin.Left = -m_CurrentWorkspaceIndex * screenWidth;

            m_FlickWorkspaceAnimation = new ThicknessAnimation(newMargin, new Duration(useAnimation ? TimeSpan.FromMilliseconds(FlickTime) : TimeSpan.FromMilliseconds(0)));
            m_FlickWorkspaceAnimation.Completed += Flick_Completed;
            WorkspaceGrid.BeginAnimation(FrameworkElement.MarginProperty, m_FlickWorkspaceAnimation);
            SetWorkspaceBorderVisibility(WorkspaceBorderDisplayModes.Dragging);
            if (RegistryFuncs.CollectDataMetrics)
            {
                DataCollection.LogWorkspaceEvent("event17");
            }
        }

        /// <summary>
        /// Works in units of one visible slot, which is the width divided by 3. Portrait uses the
        /// primary screen width and other orientations the desktop width. For example, 6 workspaces
        /// at 1200 pixels centred on 4 give -(2 * 1200 + 3 * 400) = -3600. The count comes from
        /// SimpleTapStatus.NumberOfWorkspaces, not from m_Workspaces.
        /// </summary>
        private double CalculateZoomedOutMargin()
        {
            double dReturn;
            double width;
            if(SimpleTapStatus.Orientation == ScreenOrientation.Portrait)
            {
                width = SimpleTapStatus.PrimaryScreenWidth;
            }
            else
            {
                width = SimpleTapStatus.CalcDesktopWidth();
            }
            double maxLeft = SimpleTapStatus.NumberOfWorkspaces / dMaxVisibleWorkspacesOnZoomOut;
            double singleSpaceSize = width / dMaxVisibleWorkspacesOnZoomOut;
            double distanceBetweenWorkspaces = CenteredWorkspace - 1;

            dReturn = -(maxLeft * width + distanceBetweenWorkspaces * singleSpaceSize);
            return (dReturn);
        }

        /// <summary>
        /// Moves the centre by three and clamps it. With 7 workspaces, a Left flick from a centre
        /// of 1 gives 4, and the next gives 7, clamped to 5. Right flicks from 5 give 2, then -1,
        /// clamped to 1. The move is always animated, whatever useAnimation the caller passed.
        /// </summary>
        private void DoZoomedOutFlick(FlickDirection direction)
        {
            Thickness newMargin;

            // Animate the new margin. This produces the effect of scrolling to the next workspace.
            newMargin = WorkspaceGrid.Margin;

            if(direction == FlickDirection.Right)
            {
                CenteredWorkspace -= iMaxVisibleWorkspacesOnZoomOut;
                if(CenteredWorkspace < 1)
                {
                    CenteredWorkspace = 1;
                }
            }
            else
            {
                CenteredWorkspace += iMaxVisibleWorkspacesOnZoomOut;
                if(CenteredWorkspace > SimpleTapStatus.NumberOfWorkspaces - 2)
                {
                    CenteredWorkspace = SimpleTapStatus.NumberOfWorkspaces - 2;
                }
            }

            newMargin.Left = CalculateZoomedOutMargin();

            m_FlickWorkspaceAnimation = new ThicknessAnimation(newMargin, new Duration(TimeSpan.FromMilliseconds(FlickTime)));
            m_FlickWorkspaceAnimation.Completed += Flick_Completed;
            WorkspaceGrid.BeginAnimation(FrameworkElement.MarginProperty, m_FlickWorkspaceAnimation);

        }

        /// <summary>
        /// The zoom state alone selects the kind of flick. The direction matters only when zoomed
        /// out, and the animation flag only when zoomed in.
        /// </summary>
        private void DoFlick(bool useAnimation, FlickDirection direction )
        {
            if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
            {
                DoZoomedInFlick(useAnimation);
            }
            else
            {
                DoZoomedOutFlick(direction);
            }
        }

        /// <summary>
        /// Runs for every margin animation. Reading Margin first takes the animated end value.
        /// Clearing the animation would drop the grid back to its old base value, so the captured
        /// value is stored again as the local value, which keeps later direct Margin sets such as
        /// dragging working.
        /// </summary>
        private void Flick_Completed(object sender, EventArgs e)
        {
            try
            {
                Thickness thk = WorkspaceGrid.Margin;

                WorkspaceGrid.BeginAnimation(FrameworkElement.MarginProperty, null);

                WorkspaceGrid.Margin = thk;

                if (m_FlickWorkspaceAnimation != null)
                {
                    // The handler is removed from the flick animation held in the field and the
                    // field is cleared. An animation started by AdjustMarginsForZoom is a separate
                    // object and is not held here.
                    m_FlickWorkspaceAnimation.Completed -= Flick_Completed;
                    m_FlickWorkspaceAnimation = null;
                }
                if (m_FlickAnimationCompletedEvent != null)
                {
                    m_FlickAnimationCompletedEvent.Invoke(sender, e);
                }
                if (SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn)
                {
                    SetWorkspaceBorderVisibility(WorkspaceBorderDisplayModes.AtRest);
                }
                int indexChangedTo = SimpleTapStatus.SimpleTapDesktopIsValid
                                          ? SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.CurrentWorkspaceIndex
                                          : 0;
                WorkspaceChangedEventArgs eventArgs = new WorkspaceChangedEventArgs(indexChangedTo);
                if (WorkspaceChanged != null)
                {
                    WorkspaceChanged(this, eventArgs);
                }
            }
            catch(Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null); 
            }
        }
        #endregion

        /// <summary>
        /// Create X number of workspaces and add them to this UI
        /// </summary>
        /// <param name="numberOfWorkspaces">Number of workspaces to create - must by greater than 0.</param>
        /// <returns></returns>
        private bool CreateWorkspaces(int numberOfWorkspaces)
        {
            bool bReturn = true;

            if(numberOfWorkspaces > 0)
            {
                for(int i = 0; i < numberOfWorkspaces; i++)
                {
                    if(CreateNewWorkspace(NewWorkspaceLocation.Right) == false)
                    {
                        CLog.writeError("Error occurred while creating workspace: " + i.ToString(System.Globalization.CultureInfo.InvariantCulture), TilesLogInfo.methodName(), 0, null, null);
                        bReturn = false;
                    }
                }
            }
            else
            {
                CLog.writeError("numberOfWorkspaces: illegal value of: " + numberOfWorkspaces.ToString(System.Globalization.CultureInfo.InvariantCulture), TilesLogInfo.methodName(), 0, null, null);
            }
            return bReturn;
        }

        /// <summary>
        /// Intended for use when incrementally creating new workspaces, this inserts a new workspace at the specified
        /// location in the already completed display.  Initialization will be done, but images will not be positioned.
        /// </summary>
        /// <param name="workspace">Workspace to add to the control.</param>
        /// <param name="leftOrRight">Where to add the new workspace.</param>
        /// <returns>False if anything goes wrong, true if everything goes okay.</returns>
        private bool AddWorkspaceToGrid(Workspace workspace, NewWorkspaceLocation leftOrRight)
        {
            bool bReturn = false;
            if(workspace != null)
            {
                if(workspace.Init() == true)
                {
                    ColumnDefinition columnDefinition = new ColumnDefinition();
                    // The new auto-width column is added before any child is moved, so a shifted
                    // child always has a column to land in.
                    WorkspaceGrid.ColumnDefinitions.Add(columnDefinition);
                    columnDefinition.Width = GridLength.Auto;

                    if (leftOrRight == NewWorkspaceLocation.Left)
                    {
                        foreach (UIElement child in WorkspaceGrid.Children)
                        {
                            Grid.SetColumn(child, Grid.GetColumn(child) + 1);
                        }
                    }
                    WorkspaceGrid.Children.Add(workspace);
                    Grid.SetColumn(workspace, leftOrRight == NewWorkspaceLocation.Left ? 0 : WorkspaceGrid.ColumnDefinitions.Count -1);

                    if(SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedOut)
                    {
                        workspace.ZoomedOutCoverCanvas.Visibility = Visibility.Visible;
                        // Passing false for saving keeps the margin recorded before the zoom-out,
                        // so a later zoom-in still restores the pre-zoom position.
                        AdjustMarginsForZoom(ZoomDirection.ZoomOut, m_CenteredWorkspace, false, false);
                        workspace.DisplayWorkspaceBorder(WorkspaceBorderDisplayModes.ZoomedOut);
                    }
                    bReturn = true;
                }
                else
                {
                    CLog.writeError("Init failed on workspace", TilesLogInfo.methodName(), 0, null, null); 
                }
            }
            else
            {
                CLog.writeError("New workspace is null", TilesLogInfo.methodName(), 0, null, null); 
            }
            return bReturn;
        }

        /// <summary>
        /// Calculate and set the margins for the zoom, then update the layout of the workspaces.
        /// </summary>
        /// <param name="zoom">The direction that we are moving the workspaces - Zooming Out or In.</param>
        private void AdjustGridWidth(ZoomDirection zoom)
        {
            AdjustMarginsForZoom(zoom);
            WorkspaceGrid.UpdateLayout();
        }
        /// <summary>
        /// Changes the local Left margin by the given pixels, here toward negative. While a margin
        /// animation holds the property the change does not show.
        /// </summary>
        public void ShiftMarginLeft(double PixelsToShift)
        {
            Thickness shiftMargin = WorkspaceGrid.Margin;
            shiftMargin.Left -= PixelsToShift;
            WorkspaceGrid.Margin = shiftMargin;
        }
        public void ShiftMarginRight(double PixelsToShift)
        {
            Thickness shiftMargin = WorkspaceGrid.Margin;
            shiftMargin.Left += PixelsToShift;
            WorkspaceGrid.Margin = shiftMargin;
        }
        ///////////////////////////////////////////////////
        /// Method Name: AdjustMarginsForZoom
        /////////////////////////////////////////////////// 
        public void AdjustMarginsForZoom(ZoomDirection zoom, int workspaceIndex, bool savePresentMargins, bool useAnimation)
        {
            Thickness thkNewMargin = new Thickness();

            double width = SimpleTapStatus.CalcDesktopWidth();

            if (zoom == ZoomDirection.ZoomOut)
            {
                // Portrait orientation swaps the desktop width for the primary screen width,
                // matching CalculateZoomedOutMargin.
                if(SimpleTapStatus.Orientation == ScreenOrientation.Portrait)
                {
                    width = SimpleTapStatus.PrimaryScreenWidth;
                }

                if(savePresentMargins)
                {
                    m_SavedMargins = WorkspaceGrid.Margin;
                }

                thkNewMargin = WorkspaceGrid.Margin;

                if (m_Workspaces.Count > 0)
                {
                    double maxLeft;

                    if(m_Workspaces.Count == 1)
                    {
                        maxLeft = 0;
                    }
                    else if(m_Workspaces.Count == 2)
                    {
                        maxLeft = 0.5f;
                    }
                    else
                    {
                        if ((workspaceIndex == 0 || workspaceIndex == 1))
                        {
                            maxLeft = LeftSideMarginShift();
                        }
                        else if (workspaceIndex == m_Workspaces.Count - 1)
                        {
                            maxLeft = RightSideMarginShift();
                        }
                        else
                        {
                            maxLeft = ((double) m_Workspaces.Count)/(iMaxVisibleWorkspacesOnZoomOut) +
                                                (1 / ((double) iMaxVisibleWorkspacesOnZoomOut)) * (workspaceIndex - 1);
                        }
                    }
                    thkNewMargin.Left =  -maxLeft*width ;

                    if(useAnimation)
                    {
                        // This animation is not stored in m_FlickWorkspaceAnimation, but it still
                        // ends in Flick_Completed, which also raises WorkspaceChanged.
                        ThicknessAnimation flickWorkspaceAnimation = new ThicknessAnimation(thkNewMargin, new Duration(TimeSpan.FromMilliseconds(FlickTime)));
                        flickWorkspaceAnimation.Completed += Flick_Completed;
                        WorkspaceGrid.BeginAnimation(FrameworkElement.MarginProperty, flickWorkspaceAnimation);
                        
                    }
                    else
                    {
                        WorkspaceGrid.Margin = thkNewMargin;
                    }
                }
                else
                {
                    CLog.writeError("Number of workspaces is 0", TilesLogInfo.methodName(), 0, null, null);   
                }
            }
            else
            {
                WorkspaceGrid.Margin = m_SavedMargins;
            }
        }

        /// <summary>
        /// Used by the zoom methods: it works from the current index, saves the present margin and
        /// animates.
        /// </summary>
        private void AdjustMarginsForZoom(ZoomDirection zoom)
        {
            AdjustMarginsForZoom(zoom, m_CurrentWorkspaceIndex, true, true);
        }

        /// <summary>If possible, makes the appropriate adjustements to the Left margin decending on how many workspaces there are,
        /// because the right side is visible until there are more than 3 workspaces.</summary>
        private double LeftSideMarginShift()
        {
            double dReturn = 0;

            if(m_Workspaces != null)
            {
                dReturn = 1 + (1.0 / iMaxVisibleWorkspacesOnZoomOut) * (m_Workspaces.Count - iMaxVisibleWorkspacesOnZoomOut);
            }
            else
            {
                CLog.writeError("m_Workspaces is null", TilesLogInfo.methodName(), 0, null, null);
            }
            return dReturn;
        }

        /// <summary>If possible, makes the appropriate adjustements to the Right margin decending on how many workspaces there are,
        /// because the left side is visible until there are more than 3 workspaces.</summary>
        private double RightSideMarginShift()
        {
            double dReturn = 0;

            if(m_Workspaces != null)
            {
                dReturn = 1 + 2.0/iMaxVisibleWorkspacesOnZoomOut*(m_Workspaces.Count - iMaxVisibleWorkspacesOnZoomOut);
            }
            else
            {
                CLog.writeError("m_Workspaces is null", TilesLogInfo.methodName(), 0, null, null); 
            }

            return dReturn;
        }

        /// <summary>
        /// Reads the Workspace value under the Settings key with a default of 0. It returns true
        /// only when the read succeeds and the index is valid. It sets ActiveWorkspace but not
        /// m_CurrentWorkspaceIndex, which the caller updates through ScrollToWorkSpace.
        /// </summary>
        private bool GetActiveWorkspaceFromRegistry()
        {
            bool bReturn = false;
            int temp = 0;

            if(RegistryFuncs.getRegistryInt(Registry.CurrentUser, "Software\\Evritra\\SimpleTap\\Settings", "Workspace", ref temp, 0) &&
               TilesLogInfo.IsCollectionIndexValid(m_Workspaces, temp))
            {
            SimpleTapStatus.ActiveWorkspace = m_Workspaces[temp];
                bReturn = true;
            }
            return bReturn;
        }

        /// <summary>
        /// Acts only when zoomed in, with the left button released and the guide preference on.
        /// Reaching the last of two or more workspaces opens a new ToolbarGuide; for example, index
        /// 2 of 3 gives 2 + 1 == 3. Any other index destroys an open guide. Exceptions are logged
        /// and thrown again to whoever raised WorkspaceChanged.
        /// </summary>
        private void WorkspaceHasChanged(object sender, WorkspaceChangedEventArgs e)
        {
            try
            {
                if (e != null && SimpleTapStatus.SimpleTapDesktop != null && SimpleTapStatus.SimpleTapDesktop.Workspaces != null
                    && Mouse.LeftButton == MouseButtonState.Released && Startup.GetToolbarGuidePreference() && SimpleTapStatus.ZoomedState == WorkspaceZoomedState.ZoomedIn) // Workspace Is FullyZoomedIn)
                {
                    // The count comes from the desktop's Workspaces, not from this control's own
                    // collection.
                    if ((e.IndexChangedTo + 1 == SimpleTapStatus.SimpleTapDesktop.Workspaces.Count) 
                        && (SimpleTapStatus.SimpleTapDesktop.Workspaces.Count > 1))
                    {
                        ToolbarGuide toolbarGuideMessageInstance = new ToolbarGuide(SimpleTapStatus.ActiveCanvas);
                        Point bestPositionSideTarget = toolbarGuideMessageInstance.GetBestPosition();
                        Canvas.SetLeft(toolbarGuideMessageInstance, bestPositionSideTarget.X);
                        Canvas.SetTop(toolbarGuideMessageInstance, bestPositionSideTarget.Y);
                        toolbarGuideMessageInstance.AnimateOpen();
                    }
                    else
                    {
                        ToolbarGuide instance = ToolbarGuide.GetInstance();
                        if (instance != null)
                        {
                            instance = instance.Destroy();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
                throw;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>This method searches the xml files (they can only be dlls, I think), builds TileInfo objects from them and adds them to an ArrayList.</summary>
        /// <returns>An ArrayList of TileInfo objects, possibly empty.</returns>
        private ArrayList ReadXMLFiles()
        {
            ArrayList tileInfoArray = new ArrayList();
            if(tileInfoArray != null)
            {
                TileLoader tileLoader = new TileLoader(tileInfoArray);
                // The tiles of /INSTALLADDON= are left to Workspace.InstallTile once these are up.
                if (File.Exists(Startup.TileToInstall))
                {
                    string installFile = Path.GetFullPath(Startup.TileToInstall);
                    // Looping over a ToArray copy allows entries to be removed from the list
                    // during the loop.
                    foreach (TileInfo tileInfo in tileInfoArray.ToArray())
                    {
                        if (string.Equals(Path.GetFullPath(tileInfo.XmlFileName), installFile, StringComparison.OrdinalIgnoreCase))
                        {
                            tileInfoArray.Remove(tileInfo);
                        }
                    }
                }
            }
            return tileInfoArray;
        }
        #endregion
    }
}
