/*
 * Hosts an add-on tile whose behaviour comes from an IPluggableTile object, either a built-in
 * ContainedBrowser or a type loaded by reflection from an assembly file named in the tile's info.
 * InitializeTile creates and initializes that object and records whether it applies, and
 * InitializeTileUI puts its content on the tile face. openPluggableTile reads the add-on's
 * container, position and colours and shows its UI in one of two ways: inside a bordered inline or
 * full-screen frame with a close image, or beside the tile with a drawn flyout shape that
 * positionPluggableUI re-lays out on every size change. The close image and the add-on's ClosingUI
 * event both ask the active workspace to close the plugin tile, and closeActivePluggableTile
 * removes the UI, the handlers and the flyout. UninitializePlugin and Dispose release the add-on
 * and clear its reference, and most calls into it are timed and wrapped in try/catch so failures
 * are logged.
 */
using Evritra.SimpleTap.AddOns;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// TileName, TileInfo, IsApplicable, contentIcon and MaxOpenTimeInMs are used here without
    /// being declared in this class, so they come from TileInteractive or its ancestors.
    /// </summary>
    public class TilePlugin : TileInteractive
    {
        /// <summary>
        /// Used by CreateFlyout when the add-on reports a stroke thickness of NaN.
        /// </summary>
        private const double m_defaultStrokeThickness = 1.0;

        /// <summary>
        /// Static, so one brush is shared by every TilePlugin. It is black with alpha 0xE5, and
        /// CreateFlyout uses it when the add-on supplies no fill.
        /// </summary>
        private static SolidColorBrush m_defaultFill = new
            SolidColorBrush(Color.FromArgb(0xE5, 0x00, 0x00, 0x00));

        /// <summary>
        /// Shared white stroke with the same alpha, which CreateFlyout uses when the add-on
        /// supplies no stroke.
        /// </summary>
        private static SolidColorBrush m_defaultStroke = new
            SolidColorBrush(Color.FromArgb(0xE5, 0xFF, 0xFF, 0xFF));

        /// <summary>
        /// Width of the drop-shadow band around a PopOut or InfoBubblePopIn flyout. It is added to
        /// each side of the UI size and used to inflate the tile rectangle for the bubble shape.
        /// </summary>
        private const double dFlyoutPadding = 24.0;

        /// <summary>
        /// The position of an add-on that places its own UI: the host does not move it.
        /// </summary>
        private const Position m_defaultPosition = Position.Custom;

        /// <summary>
        /// Margin on every side of the close image. On an Inline canvas it is counted twice when
        /// the image's left edge is computed.
        /// </summary>
        private int CloseImageMargin = 3;

        /// <summary>
        /// Assembly loaded with LoadFrom for a file-based add-on. It stays null for the built-in
        /// contained browser.
        /// </summary>
        private Assembly m_loadedAssembly;

        /// <summary>
        /// Type named by TileInfo.PluginType inside the loaded assembly. It is null if the type was
        /// not found.
        /// </summary>
        private Type m_type;

        /// <summary>
        /// Panel that hosts the add-on UI, set on each open by GetTilePanel. Every later add,
        /// remove, bring-to-front and position calculation works in its children and coordinates,
        /// and the field keeps its value after close.
        /// </summary>
        private Panel m_parent;

        /// <summary>
        /// Round close icon, created only on the bordered inline/full-screen path. RemoveFlyout
        /// detaches it and clears the field.
        /// </summary>
        private Image m_closeImage;

        /// <summary>
        /// Either the outer Border of the inline/full-screen frame or the Path made by
        /// CreateFlyout. RemoveFlyout takes it off m_parent and clears it.
        /// </summary>
        private UIElement m_flyout;

        /// <summary>
        /// Keeps a second Dispose call from uninitializing or disposing the add-on again.
        /// </summary>
        private bool m_disposed = false;

        // In order to call the plugged-in assembly, you cannot declare an instance unless you know the assembly name.
        // So just create an object and check if it supports the interface, then cast it as needed.

        public Container Container { get; set; }
        /// <summary>
        /// Control returned by the add-on's ShowUI. It is null when nothing was shown.
        /// </summary>
        public Control PluggableTileUI { get; set; }
        /// <summary>
        /// Placement relative to the tile, read from the add-on on open. Position.Custom means the
        /// host never places it.
        /// </summary>
        public Position Position { get; set; }
        /// <summary>
        /// Fill, Stroke and StrokeThickness come from the add-on on open and are passed to
        /// CreateFlyout. A null brush or a NaN thickness falls back to the static defaults.
        /// </summary>
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }

        /// <summary>
        /// The live add-on object. It is null when creation or Initialize failed and after
        /// uninitialize or dispose. InitializeTile reports success by whether this is non-null.
        /// </summary>
        public IPluggableTile m_pluggableTile { get; set; }
        /// <summary>
        /// Set true when a non-FullScreenMobile UI is opened and false in closeActivePluggableTile.
        /// positionPluggableUI does nothing while it is false.
        /// </summary>
        public bool IsTileActive { get; private set; }
        
        /// <summary>
        /// The normal destructor pattern is to NOT use a destructor, but to implement IDisposable.
        /// So implement the Dispose(bool) pattern as outlined here: 
        /// http://msdn.microsoft.com/en-us/library/fs2xkftw(v=VS.80).aspx
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Every later step is skipped once this instance has been disposed.
            if (!m_disposed)
            {              
                // The finally block makes base.Dispose run even if the add-on teardown throws.
                try
                {
                    // The add-on is touched only on an explicit Dispose (disposing true), not on a
                    // finalizer call.
                    if (disposing)
                    {
                        // Dispose of managed resources.
                        if (null != m_pluggableTile)
                        {
                            try
                            {
                                // The second argument is the threshold above which
                                // LogIfElapsedTimeGreaterThanThreshold writes a log entry.
                                PerfTimer timer = new PerfTimer("Uninitialize: " + TileName, 200);
                                m_pluggableTile.Uninitialize();
                                timer.LogIfElapsedTimeGreaterThanThreshold();
                            }
                            catch (Exception ex)
                            {
                                CLog.writeException("Unhandled exception: m_pluggableTile.Uninitialize. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                            }
                            // Disposal still runs if Uninitialize threw, because that exception is
                            // caught just above.
                            disposePluggableTile(m_pluggableTile);
                            // Clearing the reference keeps UninitializePlugin or a later Dispose
                            // from calling Uninitialize a second time.
                            m_pluggableTile = null;
                        }
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }

                // The flag is set only after base.Dispose has returned.
                m_disposed = true;
            }
        }

        /// <summary>
        /// Calls IPluggableTile.Uninitialize on the current plug in tile which in turn could call CloseApplication causing this tile to be disposed
        /// and set to null. 
        /// </summary>
        public void UninitializePlugin()
        {
            // One try covers Uninitialize, disposal and clearing together. If Uninitialize throws,
            // the add-on is neither disposed nor cleared, so a later Dispose will try the whole
            // sequence again.
            try
            {
                // A second call after a successful first one lands in the else branch, because the
                // reference is cleared below.
                if (null != m_pluggableTile)
                {
                    PerfTimer timer = new PerfTimer("Uninitialize: " + TileName, 200);
                    m_pluggableTile.Uninitialize();
                    timer.LogIfElapsedTimeGreaterThanThreshold();
                    // After the add-on has been disposed and the reference cleared, Dispose skips
                    // the add-on part entirely.
                    disposePluggableTile(m_pluggableTile);
                    m_pluggableTile = null;
                }
                else
                {
                    CLog.writeError("pluggable tile is null:" + TileName, TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// The add-on is not loaded here. InitializeTile must run before any other member can use
        /// m_pluggableTile.
        /// </summary>
        public TilePlugin(TileInfo TileInfo)
            : base(TileInfo)
        {
        }

        /// <summary>
        /// Returns true whenever an add-on object exists at the end, even if IsApplicable is false
        /// or Initialize threw. It returns false when TileInfo or its Assembly is missing, when
        /// creation failed, or when Initialize returned false.
        /// </summary>
        public override bool InitializeTile()
        {            
            try
            {
                if (TileInfo != null)
                {
                    if (!String.IsNullOrEmpty(TileInfo.Assembly))
                    {
                        // Starts empty and is filled by the out parameter of getValidFilePath,
                        // which is then used in the not-found log message.
                        string sFullPath = "";

                        // The value "containedbrowser", matched ignoring case, selects the
                        // built-in browser with the tile's ContainedBrowser settings. No file is
                        // looked up in that case.
                        if (String.Equals("containedbrowser", TileInfo.Assembly, StringComparison.OrdinalIgnoreCase))
                        {
                            m_pluggableTile = new ContainedBrowser(TileInfo.ContainedBrowser, TileInfo);
                        }
                        else if (TileLoader.getValidFilePath(TileInfo.XmlFileName, TileInfo.Assembly, out sFullPath))
                        {
                            // The path is the one resolved by TileLoader.getValidFilePath from the
                            // tile's XML file name and its Assembly value.
                            m_loadedAssembly = Assembly.LoadFrom(sFullPath);
                            // The single-argument Assembly.GetType returns null rather than
                            // throwing when the type is absent, which is why the null check
                            // follows.
                            m_type = m_loadedAssembly.GetType(TileInfo.PluginType);

                            if (null != m_type)
                            {
                                try
                                {
                                    // CreateInstance needs a public parameterless constructor. If
                                    // the type does not implement IPluggableTile, the as-cast
                                    // yields null and the null branch below logs it.
                                    m_pluggableTile = Activator.CreateInstance(m_type) as IPluggableTile;
                                }
                                catch (Exception ex)
                                {
                                    // A constructor failure leaves m_pluggableTile null, so this
                                    // method returns false.
                                    Logging.LogShortException(ex);
                                }
                            }
                            else 
                            { 
                                CLog.writeError("GetType is null: " + TileInfo.PluginType ?? "", TilesLogInfo.methodName()); 
                            }
                        }
                        else
                        {
                            CLog.writeError("Plugin file '" + sFullPath + "' not found", TilesLogInfo.methodName());
                        }

                        // All three creation paths, the contained browser, a reflected type and a
                        // failed lookup, converge here.
                        if (null != m_pluggableTile)
                        {
                            try
                            {
                                bool b;

                                PerfTimer timer = new PerfTimer("Initialize: " + TileName, 100);
                                // The add-on receives the main tile window and the tile's string
                                // table. The timer threshold here is 100, compared with 200 for
                                // teardown.
                                b = m_pluggableTile.Initialize(Startup.m_tcw, TileInfo.StringTable);
                                timer.LogIfElapsedTimeGreaterThanThreshold();

                                // A false return disposes the add-on and clears it, so the tile
                                // reports failure.
                                if (!b)
                                {
                                    Logging.LogShortInformation("Initialize returned false for " + TileName);
                                    disposePluggableTile(m_pluggableTile);
                                    m_pluggableTile = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                // If Initialize throws, the add-on reference is kept, so the
                                // IsApplicable read below still runs and the method returns true.
                                CLog.writeException("Unhandled exception: m_pluggableTile.Initialize. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                            }                            
                        }
                        else 
                        { 
                            CLog.writeError("m_pluggableTile is null: " + TileName, TilesLogInfo.methodName()); 
                        }

                        if (null != m_pluggableTile)
                        {
                            try
                            {
                                PerfTimer timer = new PerfTimer("IsApplicable: " + TileName, 50);
                                // Stored in the base-class IsApplicable property. A false value is
                                // only logged and does not change the return value.
                                IsApplicable = m_pluggableTile.IsApplicable;
                                timer.LogIfElapsedTimeGreaterThanThreshold();

                                if (!IsApplicable)
                                {
                                    Logging.LogShortInformation("IsApplicable returned false for " + TileName);
                                }
                            }
                            catch (Exception ex)
                            {
                                CLog.writeException("Unhandled exception: m_pluggableTile.IsApplicable. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                            }
                        }
                    }
                    else { CLog.writeError("Plugin Assembly is invalid:" + TileName, TilesLogInfo.methodName()); }
                }
                else { CLog.writeError("TileInfo is null:" + TileName, TilesLogInfo.methodName()); }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
                // Only exceptions that HandleException.IsCritical accepts are rethrown. Every
                // other exception is swallowed after logging.
                if (HandleException.IsCritical(ex)) throw;
            }

            return (null != m_pluggableTile);
        }
        /// <summary>
        /// Meant to run after a successful InitializeTile, because m_pluggableTile is dereferenced
        /// without a null check. Any exception that causes lands in the catch and leads to the
        /// image fallback.
        /// </summary>
        public override void InitializeTileUI()
        {
            // The base UI is built before contentIcon.Content is assigned, so these assignments
            // override whatever the base set up.
            base.InitializeTileUI();

            try
            {
                PerfTimer timer = new PerfTimer("TileContent: " + TileName, MaxOpenTimeInMs);
                // TileContent is timed against MaxOpenTimeInMs, the same limit used for ShowUI.
                contentIcon.Content = m_pluggableTile.TileContent;
                timer.LogIfElapsedTimeGreaterThanThreshold();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception: m_pluggableTile.TileContent. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
            }

            // If the add-on gave no content or threw, the tile falls back to the image from its
            // TileInfo.
            if (contentIcon.Content == null)
            {
                contentIcon.Content = ImageUtilities.convertImage(TileInfo.Image);
            }
        }
        
        /// <summary>
        /// Static helper. It disposes the add-on only if it implements IDisposable and logs any
        /// exception from Dispose. Callers clear their reference afterwards.
        /// </summary>
        private static void disposePluggableTile(IPluggableTile tileInterface)
        {
            try
            {
                System.IDisposable disposableObject = tileInterface as System.IDisposable;

                if (null != disposableObject)
                {
                    PerfTimer timer = new PerfTimer("Dispose", 200);
                    disposableObject.Dispose();
                    timer.LogIfElapsedTimeGreaterThanThreshold();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Returns true only when ShowUI produced a control and the non-FullScreenMobile path
        /// finished. With no valid main tile window it returns false without logging.
        /// </summary>
        public bool openPluggableTile()
        {
            bool bSuccess = false;

            try
            {
                if (SimpleTapStatus.MainTileWindowIsValid)
                {
                    if (null != m_pluggableTile)
                    {
                        try
                        { 
                            // Container must be read before GetTilePanel below, because that
                            // method chooses the panel from it. If any of these reads throws, this
                            // one and the later ones keep the values from the previous open.
                            Container = m_pluggableTile.UIContainer;

                            // For contained browsers you can provide alternative child UI containers for
                            // expanded viewing.

                            // For these tiles override the behavior specified by the add-on itself.

                            if(TileInfo != null && TileInfo.ContainedBrowser != null)
                            {
                                // For contained browsers the tile's own DefaultMode and
                                // AlternateMode settings can replace the container the add-on
                                // reported.
                                Container = GetContainerForContainedBrowser(Container);
                            }

                            // Position, Fill, Stroke and StrokeThickness are read fresh on every
                            // open, so the add-on can change them between opens.
                            Position = m_pluggableTile.UIPosition;
                            Fill = m_pluggableTile.UIFill;
                            Stroke = m_pluggableTile.UIStroke;
                            StrokeThickness = m_pluggableTile.UIStrokeThickness;
                        }
                        catch (Exception ex)
                        {
                            CLog.writeException("Unhandled exception: m_pluggableTile.[Attributes]. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                        }

                        //Pick this up here, keep it local so if it's null we know UI cannot be shown.
                        m_parent = GetTilePanel();

                        // With no panel nothing is shown, and the method returns false.
                        if (null != m_parent)
                        {
                            // Both rectangles are in screen coordinates. For example, a parent at
                            // screen (100,50) and a 80x80 tile at canvas (20,30) give rectTile =
                            // (120,80,80,80).
                            Rect rectParent = new Rect(m_parent.PointToScreen(new Point(0, 0)), new Size(m_parent.ActualWidth, m_parent.ActualHeight));

                            // Assumes the tile's Canvas.Left and Canvas.Top are relative to
                            // m_parent.
                            Rect rectTile = new Rect(m_parent.PointToScreen(new Point(Canvas.GetLeft(this), Canvas.GetTop(this))),
                                                     new Size(this.ActualWidth, this.ActualHeight));
                            try
                            {
                                PerfTimer timer = new PerfTimer("ShowUI: " + TileName, MaxOpenTimeInMs);
                                // A null result leaves bSuccess false, but IsTileActive is still
                                // set true and ClosingUI is still subscribed below.
                                PluggableTileUI = m_pluggableTile.ShowUI(rectParent, rectTile);
                                timer.LogIfElapsedTimeGreaterThanThreshold();
                            }
                            catch (Exception ex)
                            {
                                CLog.writeException("Unhandled exception: m_pluggableTile.ShowUI. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                            }

                            // For FullScreenMobile nothing is hosted here. The main tile container
                            // is hidden and the method returns false.
                            if (Container.FullScreenMobile != Container)
                            {
                                try
                                {
                                    // This subscription lets the add-on ask to close itself.
                                    // closeActivePluggableTile removes it.
                                    m_pluggableTile.ClosingUI += PluggableTile_ClosingUI;
                                }
                                catch (Exception ex)
                                {
                                    CLog.writeException("Unhandled exception: m_pluggableTile.ClosingUI. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                                }

                                // Set before any positioning, because positionPluggableUI does
                                // nothing while IsTileActive is false.
                                IsTileActive = true;

                                if (null != PluggableTileUI)
                                {
                                    //For positioning, perform fixed positioning and adjust size of UI if necessary
                                    double width = PluggableTileUI.ActualWidth;
                                    // Sizes are captured before the UI enters the tree. The
                                    // comparison further down uses them to tell whether a
                                    // SizeChanged event will follow.
                                    double height = PluggableTileUI.ActualHeight;

                                    // The add-on may return its own Window instead of an element
                                    // to place on the canvas.
                                    Window pluggableTileAsWindow = PluggableTileUI as Window;

                                    // With Position.Custom no SizeChanged handler is attached, so
                                    // the host never positions that UI.
                                    if (m_defaultPosition != Position)
                                    {
                                        PluggableTileUI.SizeChanged += this.PluggableTileUI_SizeChanged;
                                    }

                                    if (null != pluggableTileAsWindow)
                                    {
                                        // The window is owned by the main tile window and shown
                                        // modeless. It is never added to m_parent.
                                        pluggableTileAsWindow.Owner = Startup.m_tcw;
                                        pluggableTileAsWindow.Show();
                                    }
                                    else
                                    {
                                        //We make the draggable ui a child of the tile(window tilecontainer)
                                        if (Container != Container.Inline && Container != Container.FullScreenBrowser && Container != Container.FullScreen)
                                        {
                                            // Only PopOut, InfoBubblePopIn and other side-placed
                                            // UIs are added directly. The Inline and full-screen
                                            // containers get the bordered wrapper below instead.
                                            // UpdateLayout measures the new child, so its
                                            // ActualWidth and ActualHeight can be compared
                                            // afterwards.
                                            m_parent.Children.Add(PluggableTileUI);
                                            m_parent.UpdateLayout();
                                        }
                                    }

                                    // For the window use case, Attach to UI so if they click on the borders, it comes to
                                    // front for movement or resize events.
                                    PluggableTileUI.MouseUp += this.PluggableTileUI_MouseUp;

                                    // For a contained browser whose DefaultMode is Flyout, the
                                    // bordered frame is skipped even when the container is Inline
                                    // or full-screen.
                                    bool bIsFlyout = false;
                                    if (null != TileInfo.ContainedBrowser)
                                    {
                                        // A contained browser whose default mode is Flyout is
                                        // positioned beside its tile; the others take the
                                        // bordered inline/full-screen path below.
                                        if (TileInfo.ContainedBrowser.DefaultMode.Value == ContainedBrowserType.Flyout)
                                        {
                                            bIsFlyout = true;
                                        }
                                    }

                                    // The bordered frame uses two borders: b3 holds the UI with a
                                    // white edge and black background, and b wraps b3.
                                    if (!bIsFlyout && (Container == Container.Inline || Container == Container.FullScreenBrowser || Container == Container.FullScreen))
                                    {
                                        // b3 is the inner border that holds the UI. The outer b
                                        // gets a black background only for FullScreenBrowser.
                                        Border b3 = new Border();

                                        Border b = new Border();
                                        b.Child = b3;

                                        if (Container == Container.FullScreenBrowser)
                                        {
                                            b.Background = new SolidColorBrush(Colors.Black);
                                        }

                                        // Storing the outer border as m_flyout lets RemoveFlyout
                                        // take the whole frame, and with it the close image, off
                                        // m_parent.
                                        m_flyout = b;

                                        if (null != m_flyout)
                                        {
                                            // Only plain full-screen add-ons, not contained
                                            // browsers, get a 100-unit inset.
                                            if (Container == Container.FullScreen && null == TileInfo.ContainedBrowser)
                                            {
                                                b3.Margin = new Thickness(100);
                                            }

                                            b3.CornerRadius = new CornerRadius(0, 0, 0, 0);
                                            b3.ClipToBounds = true;
                                            // The inner border is sized once, at open time, to the
                                            // parent's current ActualWidth and ActualHeight.
                                            b3.Width = m_parent.ActualWidth;
                                            b3.Height = m_parent.ActualHeight;
                                            b3.Child = PluggableTileUI;
                                            b3.BorderThickness = new Thickness(1);
                                            b3.BorderBrush = new SolidColorBrush(Colors.White);
                                            b3.Background = new SolidColorBrush(Colors.Black);

                                            // Only the outer border becomes a child of m_parent.
                                            // The UI is nested inside b3, so it is not a direct
                                            // child of the panel.
                                            m_parent.Children.Add(b);

                                            // The close image is added after the frame, so it
                                            // draws above the frame.
                                            m_closeImage = ImageUtilities.convertImage(ImageResources.CloseIconRound);
                                            m_closeImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                            m_closeImage.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                            m_closeImage.Stretch = System.Windows.Media.Stretch.None;
                                            m_closeImage.MouseUp += m_closeImage_MouseUp;
                                            m_closeImage.Cursor = System.Windows.Input.Cursors.Hand;

                                            m_closeImage.Margin = new Thickness(CloseImageMargin);
                                            m_parent.Children.Add(m_closeImage);
                                            // A Canvas ignores alignment, so the Inline canvas
                                            // needs explicit coordinates. UpdateLayout measures
                                            // the image first. For example, a parent 800 wide and
                                            // an image 24 wide give left = 800 - 24 - 3*2 = 770.
                                            if (Container == Container.Inline)
                                            {
                                                m_closeImage.UpdateLayout();
                                                Canvas.SetLeft(m_closeImage, m_parent.ActualWidth - m_closeImage.ActualWidth - CloseImageMargin * 2);
                                                Canvas.SetTop(m_closeImage, 0);
                                            }

                                            // The frame is pinned to the parent's top-left corner.
                                            Canvas.SetLeft(b, 0);
                                            Canvas.SetTop(b, 0);
                                        }
                                        else
                                        {
                                            CLog.writeError("flyoutBorder is null:" + TileName, TilesLogInfo.methodName());
                                        }

                                        // The layout pass is forced here so the frame and the
                                        // close image are measured before focus moves to the UI.
                                        m_parent.UpdateLayout();                                                                                       
                                    }
                                    else
                                    {
                                        // If entering the tree left the size unchanged, no
                                        // SizeChanged event will fire, so positioning happens now.
                                        // Otherwise the SizeChanged handler attached above does
                                        // it.
                                        if (PluggableTileUI.ActualWidth == width &&
                                                PluggableTileUI.ActualHeight == height)
                                        {
                                            //position the flytoout as necessary
                                            positionPluggableUI();
                                        }   
                                    }

                                    // m_flyout here is either the bordered frame or the shape that
                                    // positionPluggableUI just created.
                                    if (null != m_flyout)
                                    {
                                        //Attach to the flyout so if they click on the drop shadows, it comes to
                                        //front for movement or resize events.
                                        m_flyout.MouseUp += flyout_MouseUp;
                                    }

                                    bSuccess = true;

                                    //Tell the workspace the flyout is up so if the other tile are clicked on, the plugin gets to 
                                    //respond to tile clicks before closing the pugin
                                    if (SimpleTapStatus.ActiveWorkspaceIsValid)
                                    {
                                        SimpleTapStatus.ActiveWorkspace.IsFlyoutOpen = true;
                                    }

                                    // Called on every successful open, so keyboard focus moves
                                    // into the add-on UI.
                                    this.FocusOnTileContent(PluggableTileUI);
                                }
                            }
                            else
                            {
                                // Reached only for FullScreenMobile, where the add-on presents its
                                // UI on its own.
                                Startup.m_tcw.hideContainer();
                            }
                        }
                        else { CLog.writeError("m_parent is null:" + TileName, TilesLogInfo.methodName()); }
                    }
                    else { CLog.writeError("m_pluggableTile is null:" + TileName, TilesLogInfo.methodName()); }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }

            return (bSuccess);
        }

        // Extra method to handle internal container overrides resulting from specific modes being set, rather than
        // the internal HTML browser figuring it out.
        private Container GetContainerForContainedBrowser(Container currentContainer)
        {
            // Keeps the add-on's container unless the default mode is Inline, FullScreen or Flyout
            // and the alternate mode is PopOut or PopIn. For example, Inline with PopOut gives
            // Container.PopOut, Flyout with PopIn gives InfoBubblePopIn, and Inline with any other
            // alternate keeps the original.
            Container newContainer = currentContainer;
            // Dereferences DefaultMode and AlternateMode without null checks, and callers reach it
            // only when ContainedBrowser is non-null.
            ContainedBrowserMode defaultMode = TileInfo.ContainedBrowser.DefaultMode;
            ContainedBrowserMode alternateMode = TileInfo.ContainedBrowser.AlternateMode;
            if (defaultMode.Value == ContainedBrowserType.Inline || 
                defaultMode.Value == ContainedBrowserType.FullScreen ||
                defaultMode.Value == ContainedBrowserType.Flyout)
            {
                if (alternateMode.Value == ContainedBrowserType.PopOut ||
                    alternateMode.Value == ContainedBrowserType.PopIn)
                {
                    // Just make a toggle switch for these two behaviors
                    newContainer = alternateMode.Value == ContainedBrowserType.PopOut ? Container.PopOut : Container.InfoBubblePopIn;
                }
            }

            return newContainer;
        }

        /// <summary>
        /// The close image does not close the tile itself. It asks the active workspace to close it
        /// and passes false, so the main tile window stays open.
        /// </summary>
        private void m_closeImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (SimpleTapStatus.ActiveWorkspaceIsValid)
            {
                SimpleTapStatus.ActiveWorkspace.ClosePluginTile(false);
            }

            if (null != e)
            {
                // Marking the event handled keeps the click from reaching tiles or the canvas
                // underneath.
                e.Handled = true;
            }
            else
            {
                CLog.writeError("e is null:" + TileName, TilesLogInfo.methodName());
            }
        }
        
        /// <summary>
        /// Static because it uses no instance state. It is attached to both kinds of m_flyout.
        /// </summary>
        private static void flyout_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // We just handled this so no other mouse interactions occur
            try
            {
                if (null != e)
                {
                    e.Handled = true;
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
        /// Attached to every shown UI, so clicks on its own borders are swallowed too.
        /// </summary>
        private void PluggableTileUI_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // We just handled this so no other mouse interactions occur
            try
            {
                if (null != e)
                {
                    e.Handled = true;
                }
                else
                {
                    CLog.writeError("e is null:" + TileName, TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Undoes openPluggableTile in order: detach the UI handlers, remove the UI, unsubscribe
        /// ClosingUI, call HideUI, remove the flyout, clear IsTileActive, and optionally hide the
        /// main container.
        /// </summary>
        public void closeActivePluggableTile(bool CloseMainWindow)
        {
            try
            {
                if (null != (PluggableTileUI))
                {
                    //Unsubscribe
                    PluggableTileUI.SizeChanged -= this.PluggableTileUI_SizeChanged;
                    PluggableTileUI.MouseUp -= this.PluggableTileUI_MouseUp;

                    //Remove the new tile ui from the tile.
                    if (null != m_parent)
                    {
                        // Only a direct child is removed. A Window UI, or one nested in the
                        // bordered frame, is left alone here and PluggableTileUI keeps its value.
                        // For the frame case, RemoveFlyout below removes the UI along with the
                        // frame.
                        if (m_parent.Children.Contains(PluggableTileUI))
                        {
                            m_parent.Children.Remove(PluggableTileUI);

                            PluggableTileUI = null;
                        }
                    }
                    else { CLog.writeError("m_parent is null:" + TileName, TilesLogInfo.methodName()); }
                }
                else { CLog.writeError("PluggableTileUI is null:" + TileName, TilesLogInfo.methodName()); }

                if (null != m_pluggableTile)
                {
                    try
                    {
                        // Unsubscribing first means the add-on can no longer raise ClosingUI into
                        // this tile while it hides.
                        m_pluggableTile.ClosingUI -= PluggableTile_ClosingUI;
                    }
                    catch (Exception ex)
                    {
                        CLog.writeException("Unhandled exception: m_pluggableTile.ClosingUI. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                    }

                    // Notify the plug-in that the UI is no longer being shown.
                    try
                    {
                        PerfTimer timer = new PerfTimer("HideUI: " + TileName, 200);
                        // HideUI is called even when no UI control was shown, as long as the
                        // add-on exists.
                        m_pluggableTile.HideUI();
                        timer.LogIfElapsedTimeGreaterThanThreshold();
                    }
                    catch (Exception ex)
                    {
                        CLog.writeException("Unhandled exception: m_pluggableTile.HideUI. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                    }
                }

                //Remove the flyout
                RemoveFlyout();

                //Reset the tile/extension Container ref to allow the tile to be hittestable once again
                IsTileActive = false;

                //Close the main TileContainer Window (Window tile only).
                if (CloseMainWindow)
                {
                    // Only PluggableTile_ClosingUI can pass true here, taken from the add-on's
                    // ClosingUI arguments.
                    Startup.m_tcw.hideContainer();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Removes whichever kind of m_flyout is current. The close image is cleared only inside
        /// this branch, so it is removed only together with a flyout.
        /// </summary>
        private void RemoveFlyout()
        {
            try
            {
                if (null != m_parent)
                {
                    if (null != m_flyout)
                    {
                        //We have a flyout so remove it from the event chain
                        //and remove it from the MainTileWindow

                        if (m_parent.Children.Contains(m_flyout))
                        {
                            m_parent.Children.Remove(m_flyout);
                        }

                        if (null != m_closeImage)
                        {
                            // The close image's handler is detached only when the image is still a
                            // child of m_parent.
                            if (m_parent.Children.Contains(m_closeImage))
                            {
                                m_closeImage.MouseUp -= m_closeImage_MouseUp;
                                m_parent.Children.Remove(m_closeImage);
                                m_closeImage = null;
                            }
                        }

                        // flyout_MouseUp was attached to either kind of m_flyout, so it is
                        // detached before the reference is dropped.
                        m_flyout.MouseUp -= flyout_MouseUp;
                        m_flyout = null;
                    }
                }
                else { CLog.writeError("m_parent is null:" + TileName, TilesLogInfo.methodName()); }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Uses the Container read during open. FullScreenBrowser uses the main tile window's
        /// LayoutRoot and every other container uses the active workspace canvas. The result is
        /// null when the workspace or the main window is not valid.
        /// </summary>
        private Panel GetTilePanel()
        {
            Panel panel = null;
            try
            {
                if (SimpleTapStatus.ActiveWorkspaceIsValid)
                {
                    if (Container == Container.FullScreenBrowser)
                    {
                        if (SimpleTapStatus.MainTileWindowIsValid)
                        {
                            //Desktop specific UI
                            panel = SimpleTapStatus.MainTileWindow.LayoutRoot;
                        }
                    }
                    else
                    {
                        panel = SimpleTapStatus.ActiveWorkspace.mycanvas;
                    }
                }
                else { CLog.writeError("Tile canvas could not be determined:" + TileName, TilesLogInfo.methodName()); }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }

            return (panel);
        }
        /// <summary>
        /// Works in m_parent's local coordinates, unlike the screen rectangles built in
        /// openPluggableTile. It runs on open and on every SizeChanged event.
        /// </summary>
        private void positionPluggableUI()
        {
            try
            {
                if (null != m_parent)
                {
                    // Defer positioning until the size is known,
                    if (null != PluggableTileUI)
                    {
                        // The host places only side-anchored UIs, that is, not Custom, not
                        // full-screen and not Inline.
                        if (IsTileActive && m_defaultPosition != Position &&
                            Container.FullScreen != Container && Container.FullScreenBrowser != Container &&
                            Container.FullScreenMobile != Container && Container.Inline != Container)
                        {
                            //Just to make sure
                            RemoveFlyout();

                            double left = 0;
                            double top = 0;
                            double containerPadding = 0;
                            double width, height;

                            // Built from the tile's canvas position, so it shares m_parent's
                            // coordinate space.
                            Rect rectTile = new Rect(Canvas.GetLeft(this), Canvas.GetTop(this),
                                                        this.ActualWidth, this.ActualHeight);

                            // The default gap between the tile and its UI is 12.
                            containerPadding = 12;
                            // For example, a tile at (100,100,80,80) inflates to (76,76,128,128),
                            // and the padding becomes -24. EastCenter then gives left = 204 - 24 =
                            // 180, the original right edge, so the UI overlaps the inflated shadow
                            // band and the bubble reaches the tile.
                            if (Container.InfoBubblePopIn == Container)
                            {
                                // ModalWindow will overlay TileWindow and whole informational bubble around 
                                // extension tile will be part of the 'UI' so inflate the rect and remove
                                // the container padding.
                                containerPadding = -1.0 * dFlyoutPadding;

                                // Inflate the tile rectangle by the defined drop shadow region size.
                                rectTile.Inflate(dFlyoutPadding, dFlyoutPadding);
                            }

                            // For example, a 300x200 UI beside an 80x80 tile gives width = max(80,
                            // 348) = 348 and height = max(80, 248) = 248.
                            if (Container.InfoBubblePopIn == Container || Container.PopOut == Container)
                            {
                                // Account for borders, drop-shadow, etc and preset the height and width to
                                // the original TileUIEx rect so that it shows the drop shadow if not larger.
                                width = Math.Max(rectTile.Width, PluggableTileUI.ActualWidth + 2 * dFlyoutPadding);
                                height = Math.Max(rectTile.Height, PluggableTileUI.ActualHeight + 2 * dFlyoutPadding);
                            }
                            else
                            {
                                width = Math.Max(rectTile.Width, PluggableTileUI.ActualWidth);
                                height = Math.Max(rectTile.Height, PluggableTileUI.ActualHeight);
                            }

                            // Positions not listed here leave left and top at 0.
                            switch (Position)
                            {
                                case Position.North:
                                    left = rectTile.Left;
                                    // For example, a tile top of 100, a height of 248 and a gap of
                                    // 12 give top = -160, which the nudge step below moves.
                                    top = rectTile.Top - height - containerPadding;
                                    break;
                                case Position.NorthCenter:
                                    // Centres the UI horizontally on the tile. A width of 348 over
                                    // an 80-wide tile at x=100 gives left = 100 - 134 = -34.
                                    left = rectTile.Left - (width - rectTile.Width) / 2;
                                    top = rectTile.Top - height - containerPadding;
                                    break;
                                case Position.NorthEast:
                                    // Aligns the UI's right edge with the tile's right edge.
                                    left = rectTile.Right - width;
                                    top = rectTile.Top - height - containerPadding;
                                    break;
                                case Position.East:
                                    // Places the UI to the right of the tile, top-aligned with it.
                                    left = rectTile.Right + containerPadding;
                                    top = rectTile.Top;
                                    break;
                                case Position.EastCenter:
                                    left = rectTile.Right + containerPadding;
                                    // Centres the UI vertically on the tile, to its right.
                                    top = rectTile.Top - (height - rectTile.Height) / 2;
                                    break;
                                case Position.SouthEast:
                                    left = rectTile.Right + containerPadding;
                                    // Aligns the UI's bottom edge with the tile's bottom edge, to
                                    // its right.
                                    top = rectTile.Bottom - height;
                                    break;
                                case Position.South:
                                case Position.BottomRight:
                                    left = rectTile.Left;
                                    // Places the UI below the tile, left-aligned with it.
                                    top = rectTile.Bottom + containerPadding;
                                    break;
                                case Position.SouthCenter:
                                case Position.Bottom:
                                    // Places the UI below the tile, centred on it.
                                    left = rectTile.Left - (width - rectTile.Width) / 2;
                                    top = rectTile.Bottom + containerPadding;
                                    break;
                                case Position.SouthWest:
                                case Position.BottomLeft:
                                    // Places the UI below the tile, right-aligned with it.
                                    left = rectTile.Right - width;
                                    top = rectTile.Bottom + containerPadding;
                                    break;
                                case Position.West:
                                case Position.Left:
                                    // Places the UI to the left of the tile, top-aligned with it.
                                    left = rectTile.Left - width - containerPadding;
                                    top = rectTile.Top;
                                    break;
                                case Position.WestCenter:
                                    left = rectTile.Left - width - containerPadding;
                                    // Places the UI to the left of the tile, centred vertically on
                                    // it.
                                    top = rectTile.Top - (height - rectTile.Height) / 2;
                                    break;
                                case Position.NorthWest:
                                    left = rectTile.Left - width - containerPadding;
                                    // Places the UI to the left of the tile with the bottoms
                                    // aligned.
                                    top = rectTile.Bottom - height;
                                    break;
                            }

                            // Account for not being out of parent client rect bounds.
                            Rect rectParent = new Rect(0, 0, m_parent.ActualWidth, m_parent.ActualHeight);
                            double alt;

                            // Nudge left
                            if (left < rectParent.Left)
                            {
                                // Never blank out for leftside drop shadow
                                if (Position.West == Position || Position.Left == Position ||
                                    Position.WestCenter == Position ||
                                    Position.NorthWest == Position)
                                {
                                    // The West-family positions flip to the right side of the
                                    // tile.
                                    left = rectTile.Right + containerPadding;
                                }
                                else
                                {
                                    // Other positions clamp to 0, or to the tile's own left edge
                                    // if that is further left.
                                    left = Math.Min(rectParent.Left, rectTile.Left);
                                }
                            }
                            else if (left + width - 1 > rectParent.Right - 1)
                            {
                                // Try on the left first.
                                if (Position.East == Position ||
                                    Position.EastCenter == Position ||
                                    Position.SouthEast == Position)
                                {
                                    // East-family positions try the left side of the tile. If that
                                    // would not start past 0, left stays unchanged and the UI may
                                    // still overflow on the right.
                                    alt = rectTile.Left - width - containerPadding;
                                    if (alt > 0)
                                    {
                                        left = alt;
                                    }
                                }
                                else
                                {
                                    // For example, a parent 800 wide, a tile right edge of 700 and
                                    // a width of 348 give left = 800 - 348 = 452.
                                    left = Math.Max(rectParent.Right, rectTile.Right) - width;
                                }
                            }

                            double topAbove;

                            // Nudge up
                            if (top < rectParent.Top)
                            {
                                // Never blank out for topside drop shadow
                                if (Position.North == Position ||
                                    Position.NorthCenter == Position ||
                                    Position.NorthEast == Position)
                                {
                                    // North-family positions flip below the tile.
                                    top = rectTile.Bottom + containerPadding;
                                }
                                else
                                {
                                    // Other positions clamp to the top edge.
                                    top = Math.Min(rectParent.Top, rectTile.Top);
                                }
                            }
                            else if (top + height - 1 > rectParent.Bottom - 1)
                            {
                                // Try on the top first.
                                if (Position.South == Position || Position.BottomRight == Position ||
                                    Position.SouthCenter == Position || Position.Bottom == Position ||
                                    Position.SouthWest == Position || Position.BottomLeft == Position)
                                {
                                    // South-family positions try above the tile and keep their
                                    // place unless that spot starts below 0.
                                    topAbove = rectTile.Top - height - containerPadding;
                                    if (topAbove > 0)
                                    {
                                        top = topAbove;
                                    }
                                }
                                else
                                {
                                    // Other positions align the UI's bottom with the parent's
                                    // bottom, or with the tile's bottom if that is lower.
                                    top = Math.Max(rectParent.Bottom, rectTile.Bottom) - height;
                                }
                            }

                            // Now we can pop up a corresponding tile UI
                            m_flyout = CreateFlyout(rectTile, new Rect(left, top, width, height),
                                                Container, Fill, Stroke, StrokeThickness);
                            
                            // CreateFlyout returns null for containers other than InfoBubblePopIn
                            // and PopOut, so those get no shape.
                            if (null != m_flyout)
                            {
                                //Flyout is a child of the tile parent.
                                m_parent.Children.Add(m_flyout);
                            }

                            // We will also try to center the tile UI within the rect
                            double shiftX = (width - PluggableTileUI.ActualWidth) / 2;
                            // For PopOut and InfoBubblePopIn the shift equals the shadow band. For
                            // example, (348 - 300) / 2 = 24, so the UI sits just inside the shape.
                            double shiftY = (height - PluggableTileUI.ActualHeight) / 2;
                            Window windowForPluggableUITile = PluggableTileUI as Window;
                            // A Window UI is moved in screen coordinates, while an element UI gets
                            // canvas coordinates.
                            if (null == windowForPluggableUITile)
                            {
                                // Just set the canvas position.
                                Canvas.SetLeft(PluggableTileUI, left + shiftX);
                                Canvas.SetTop(PluggableTileUI, top + shiftY);
                            }
                            else
                            {
                                Point p = m_parent.PointToScreen(new Point(left + shiftX, top + shiftY));
                                windowForPluggableUITile.Left = p.X;
                                windowForPluggableUITile.Top = p.Y;
                            }

                            // Need to put on top of everything
                            BringToFront(this);
                            // The tile is raised first and the UI second, so the UI ends up on
                            // top, the tile sits above the new flyout shape, and the shape stays
                            // underneath both.
                            BringToFront(PluggableTileUI);

                            // The layout pass runs before AdjustTileUI reads the actual sizes and
                            // screen positions.
                            m_parent.UpdateLayout();

                            // Inform the plugin the size of its host container and the size/location of its calling tile.
                            AdjustTileUI();
                        }
                    }
                    else { CLog.writeError("PluggableTileUI is null:" + TileName, TilesLogInfo.methodName()); }
                }
                else { CLog.writeError("m_parent is null:" + TileName, TilesLogInfo.methodName()); }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Makes the element focusable, gives it keyboard focus, and sets Tab to cycle inside it,
        /// so Tab does not leave the add-on UI.
        /// </summary>
        private void FocusOnTileContent(FrameworkElement content)
        {
            try
            {
                if (null != content)
                {
                    // Corrected error for keyboard accessibility issue.
                    content.Focusable = true;
                    Keyboard.Focus(content);
                    KeyboardNavigation.SetTabNavigation(content, KeyboardNavigationMode.Cycle);
                }
                else
                {
                    CLog.writeError("Content to focus on is null:" + TileName, TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Public and static, so it depends only on its arguments. It returns null for any
        /// container other than InfoBubblePopIn or PopOut, or if building the shape throws.
        /// </summary>
        public static UIElement CreateFlyout(Rect rectTile, Rect rectTileUI, Container container, Brush fill, Brush stroke, double strokeThickness)
        {
            Path p = null;
            try
            {
                Geometry g = null;
                switch (container)
                {
                    // The union of the tile and UI rectangles, each with 12-unit rounded corners,
                    // forms one bubble around both.
                    case Container.InfoBubblePopIn:
                        // Renders with combined geometry
                        // Create a CombineGeometry with the defined 12px corner radius
                        g = new CombinedGeometry(GeometryCombineMode.Union,
                                                    new RectangleGeometry(rectTile, 12, 12),
                                                    new RectangleGeometry(rectTileUI, 12, 12));
                        break;
                    // Only the UI rectangle is drawn, with 12-unit rounded corners.
                    case Container.PopOut:
                        // Renders with uni-directional drop shadow
                        // Just combined parent with 12px round off corner
                        g = new RectangleGeometry(rectTileUI, 12, 12);
                        break;
                }

                if (null != g)
                {
                    p = new Path
                    {
                        Data = g,
                        Fill = fill == null ? m_defaultFill : fill,
                        Stroke = stroke == null ? m_defaultStroke : stroke,
                        StrokeThickness = double.IsNaN(strokeThickness) ? m_defaultStrokeThickness : strokeThickness
                    };
                }
            }
            catch (Exception ex)
            {
                p = null;
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return (p as UIElement);
        }
        /// <summary>
        /// Tells the add-on the screen rectangles of its tile and its UI. Nothing happens if the
        /// parent, the add-on or the UI is missing.
        /// </summary>
        private void AdjustTileUI()
        {
            try
            {
                if (null != m_parent)
                {
                    if (null != m_pluggableTile)
                    {
                        if (null != PluggableTileUI)
                        {
                            Point ptTile = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                            Point ptTileUI = new Point(Canvas.GetLeft(PluggableTileUI),
                                                                        Canvas.GetTop(PluggableTileUI));

                            Rect rectTile = new Rect(m_parent.PointToScreen(ptTile),
                                        new Size(this.ActualWidth, this.ActualHeight));

                            Size size = new Size(PluggableTileUI.ActualWidth,
                                                    PluggableTileUI.ActualHeight);

                            Rect rectTileUI = new Rect(m_parent.PointToScreen(ptTileUI), size);

                            //hide the flyout if null
                            bool bHide = false;

                            // The flyout is hidden only when both dimensions are below 1. A 0x50
                            // UI, for example, keeps it visible.
                            if (size.Width < 1 && size.Height < 1)
                            {
                                bHide = true;
                            }

                            if (null != m_flyout) { m_flyout.Visibility = bHide ? Visibility.Hidden : Visibility.Visible; }

                            try
                            {
                                // The add-on receives screen coordinates built from canvas
                                // positions through PointToScreen.
                                m_pluggableTile.AdjustUI(rectTile, rectTileUI);
                            }
                            catch (Exception ex)
                            {
                                CLog.writeException("Unhandled exception: m_pluggableTile.AdjustUI. (" + (TileInfo != null ? TileInfo.TileName : "") + ")", TilesLogInfo.methodName(), ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Every size change re-runs positioning, which replaces the flyout shape and calls
        /// AdjustUI again.
        /// </summary>
        private void PluggableTileUI_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            try
            {
                positionPluggableUI();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Removing and re-adding the element makes it the last child, so it draws above siblings
        /// that share its ZIndex. It does nothing if the element is not a child of m_parent.
        /// </summary>
        private void BringToFront(UIElement el)
        {
            try
            {
                if (null != m_parent)
                {
                    if (null != el)
                    {
                        if (m_parent.Children.Contains(el))
                        {
                            m_parent.Children.Remove(el);
                            m_parent.Children.Add(el);
                        }
                    }
                    else { CLog.writeError("el is null:" + TileName, TilesLogInfo.methodName()); }
                }
                else { CLog.writeError("m_parent is null:" + TileName, TilesLogInfo.methodName()); }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Handles the add-on's request to close. The whole request is ignored when the main tile
        /// window is null.
        /// </summary>
        private void PluggableTile_ClosingUI(Object sender, ClosingUIEventArgs args)
        {
            try
            {
                if (Startup.m_tcw != null)
                {
                    bool closeMainWin = false;

                    if (args != null)
                    {
                        // The add-on decides whether the main tile window closes too. Missing
                        // arguments mean false.
                        closeMainWin = args.CloseMainWindow;
                    }
                    else
                    {
                        CLog.writeError("args is null:" + TileName, TilesLogInfo.methodName());
                    }

                    if (SimpleTapStatus.ActiveWorkspaceIsValid)
                    {
                        // Closing goes through the active workspace rather than calling
                        // closeActivePluggableTile directly.
                        SimpleTapStatus.ActiveWorkspace.ClosePluginTile(closeMainWin);
                    }
                }
                else
                {
                    CLog.writeError("Startup.m_tcw is null:" + TileName, TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex);
            }
        }
    }
}
