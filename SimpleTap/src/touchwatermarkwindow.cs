namespace Evritra.SimpleTap
{
    using Evritra.SimpleTapResources;
    using Microsoft.Win32;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using Evritra.TELREVEX.Core.Logging;

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public sealed class TouchWatermarkWindow : Window, IDisposable, System.Windows.Markup.IComponentConnector
    {

        private static ManualResetEvent m_EventWatermarkWindowVisible = new ManualResetEvent(false);
        private const int MIN_DISTANCE_FROM_SIDE = 100;
        private const int MIN_DISTANCE_FROM_TOP = 50;
        public const int MIN_PIXEL_MOUSE_MOVE = 20;


        static private ManualResetEvent m_EventApplicationExit = new ManualResetEvent(false);
        private const String APPBARMSG = "EvritraSimpleTapWatermarkMsg";

        private const double m_dMinVelocity = 18D;
        private const double m_dMaxVelocity = 50D;

        private bool m_disposed = false;
        private static int m_iTaskbarHeight;
        private static bool m_bAutoHide;
        private Nullable<Point>[] m_LastPoints = new Nullable<Point>[3];
        private static readonly Object SyncNeedsReloading = new object();
        private static readonly Object SyncReloadingWindow = new object();
        private long m_lMouseDownTime;
        private DockPosition m_initialDockPosition = DockPosition.Undocked;

        internal TouchWatermarkWindow windowMain;
        internal System.Windows.Controls.Canvas mycanvas;
        private bool _contentLoaded;

        public static int TaskbarHeigh
        {
            get
            {
                return m_iTaskbarHeight;
            }
            set
            {
                m_iTaskbarHeight = value;
            }
        }

        public static bool AutoHide
        {
            get
            {
                return m_bAutoHide;
            }
            set
            {
                m_bAutoHide = value;
            }
        }

        private uint m_appBarMsg = 0;
        private long m_lLastTicks;
        private TouchWatermark m_touchWatermark;
        private Point m_containerClickPosition;

        private ManualResetEvent m_EventStopBouncing = new ManualResetEvent(false);
        private static WaitHandle[] m_waitHandles = null;

        static public ManualResetEvent EventWatermarkWindowVisible
        {
            get
            {
                return m_EventWatermarkWindowVisible;
            }
            set
            {
                m_EventWatermarkWindowVisible = value;
            }
        }

        static public ManualResetEvent EventApplicationExit
        {
            get
            {
                return m_EventApplicationExit;
            }
            set
            {
                m_EventApplicationExit = value;
            }
        }


        private readonly Object SyncDistance = new Object();
        private readonly Object SyncYVelocity = new Object();
        private readonly Object SyncWatermarkOnScreen = new object();

        private double m_dLastDistanceTraveledAsync = 0D;
        public double LastDistanceTraveled
        {
            get
            {
                lock (SyncDistance)
                {
                    return m_dLastDistanceTraveledAsync;
                }
            }
            set
            {
                lock (SyncDistance)
                {
                    m_dLastDistanceTraveledAsync = value;
                }
            }
        }

        private bool m_bNeedsReloading;
        public bool NeedsReloading
        {
            get
            {
                lock (SyncNeedsReloading)
                {
                    return m_bNeedsReloading;
                }
            }
            set
            {
                lock (SyncNeedsReloading)
                {
                    m_bNeedsReloading = value;
                }
            }
        }

        private bool m_bReloadingWindow;
        public bool ReloadingWindow
        {
            get
            {
                lock (SyncReloadingWindow)
                {
                    return m_bReloadingWindow;
                }
            }
            set
            {
                lock (SyncReloadingWindow)
                {
                    m_bReloadingWindow = value;
                }
            }
        }

        private double m_xVelocityAsync = 0D;
        public double XVelocity
        {
            get
            {
                lock (SyncYVelocity)
                {
                    return m_xVelocityAsync;
                }
            }
            set
            {
                lock (SyncYVelocity)
                {
                    m_xVelocityAsync = value;
                }
            }
        }

        private double m_yVelocityAsync = 0D;
        public double YVelocity
        {
            get
            {
                lock (SyncYVelocity)
                {
                    return m_yVelocityAsync;
                }
            }
            set
            {
                lock (SyncYVelocity)
                {
                    m_yVelocityAsync = value;
                }
            }
        }

        private Thread m_bounceThread = null;
        public bool IsBouncing
        {
            get
            {
                bool bIsBouncing = false;

                if (null != m_bounceThread)
                {
                    bIsBouncing = m_bounceThread.IsAlive;
                }

                return bIsBouncing;
            }
        }
        private static readonly Object SyncTaskBarSide = new Object();

        private static TaskbarSide m_asyncTaskbarSide = TaskbarSide.Bottom;
        public static TaskbarSide m_taskbarSide
        {
            get
            {
                lock (SyncTaskBarSide)
                {
                    return m_asyncTaskbarSide;
                }
            }
            set
            {
                lock (SyncTaskBarSide)
                {
                    m_asyncTaskbarSide = value;
                }
            }
        }

        public TouchWatermarkWindow()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);
                throw;
            }
            try
            {

                this.MouseDown += new MouseButtonEventHandler(MyMouseDown);
                this.MouseMove += new MouseEventHandler(MyMouseMove);
                this.MouseUp += new MouseButtonEventHandler(MyMouseUp);

                this.Loaded += new RoutedEventHandler(MyLoaded);
                this.Unloaded += new RoutedEventHandler(MyUnloaded);

                this.Activated += new EventHandler(MyActivated);

                if (null == m_EventWatermarkWindowVisible)
                {
                    CLog.writeError("m_EventWatermarkWindowVisible is null", TilesLogInfo.methodName());
                }

                m_EventApplicationExit = new ManualResetEvent(false);
                if (null == m_EventApplicationExit)
                {
                    CLog.writeError("m_EventApplicationExit is null", TilesLogInfo.methodName());
                }

                m_EventStopBouncing = new ManualResetEvent(false);
                if (null == m_EventStopBouncing)
                {
                    CLog.writeError("m_EventStopBouncing is null", TilesLogInfo.methodName());
                }

                m_waitHandles = new WaitHandle[2];
                if (null != m_waitHandles)
                {
                    if (2 == m_waitHandles.Length)
                    {
                        m_waitHandles[0] = m_EventStopBouncing;
                        m_waitHandles[1] = m_EventApplicationExit;
                    }
                    else
                    {
                        CLog.writeError("m_waitHandles not allocated correctly", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName());
                }

                Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);

                ShowInTaskbar = false;

                m_touchWatermark = new TouchWatermark(this);
                setWindowSize();

                if (m_touchWatermark != null)
                {
                    mycanvas.Children.Add(m_touchWatermark);

                    int initLeft = 0;
                    int initTop = 0;
                    RegistryKey key = null;
                    try
                    {
                        key = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\SimpleTap");
                        if (key != null)
                        {
                            initLeft = (int)key.GetValue("WatermarkPosX", 0);
                            initTop = (int)key.GetValue("WatermarkPosY", 0);
                        }
                    }
                    catch (Exception registryException)
                    {
                        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), registryException);
                    }
                    finally
                    {
                        try
                        {
                            if (key != null)
                                key.Close();
                        }
                        catch (Exception registryException)
                        {
                            CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), registryException);
                        }
                    }

                    if (initLeft == 0 && initTop == 0)
                    {
                        initLeft = (int)(WindowWidth * .75);
                    }

                    m_touchWatermark.setLeft(initLeft);
                    m_touchWatermark.setTop(initTop);
                }
                else
                {
                    CLog.writeError("watermark is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            bool bTopmost = true;
            try
            {
                RegistryFuncs.getRegistryBool(Registry.CurrentUser, "Topmost", ref bTopmost, true);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            try
            {
                if (m_touchWatermark != null)
                {
                    m_touchWatermark.menuItemAlwaysOnTop.IsChecked = windowMain.Topmost = bTopmost;
                }
                else
                {
                    CLog.writeError("watermark is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        public void Dispose()
        {
            try
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        private void Dispose(bool bDisposing)
        {
            try
            {
                if (!m_disposed)
                {
                    if (bDisposing)
                    {
                        if (null != m_EventWatermarkWindowVisible)
                        {
                            m_EventWatermarkWindowVisible.Close();
                            m_EventApplicationExit.Close();
                        }
                        else
                        {
                            CLog.writeError("EventWatermarkWindowVisible is null", TilesLogInfo.methodName());
                        }

                        if (null != m_EventStopBouncing)
                        {
                            m_EventStopBouncing.Close();
                        }
                        else
                        {
                            CLog.writeError("m_EventStopBouncing is null", TilesLogInfo.methodName());
                        }
                    }

                    m_disposed = true;
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        public DockPosition DockPosition
        {
            get
            {
                DockPosition dockPosition = DockPosition.Undocked;
                try
                {
                    if (m_touchWatermark != null)
                    {
                        dockPosition = m_touchWatermark.DockPosition;
                    }
                    else
                    {
                        CLog.writeError("watermark is null", TilesLogInfo.methodName());
                    }
                }
                catch (Exception e)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                }
                return dockPosition;
            }
        }

        public void setDockPosition(DockPosition newDockPosition)
        {
            try
            {
                m_initialDockPosition = newDockPosition;
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            try
            {
                if (ReloadingWindow)
                {
                    CLog.writeError("SystemEvents_DisplaySettingsChanged called for invalid window", TilesLogInfo.methodName());
                }
                if (Visibility != Visibility.Visible)
                {
                    NeedsReloading = true;
                }
            }
            catch (Exception le)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), le);
            }
        }

        private IntPtr MyWndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            IntPtr iRet = IntPtr.Zero;
            try
            {
                if (/*WM_CLOSE*/ 0x0010 == msg)
                {
                    bool bIgnoreClose = false;
                    if (Startup.KeepAlive)
                    {
                        if (!(
                                (Keyboard.IsKeyDown(Key.LeftAlt) ||
                                 Keyboard.IsKeyDown(Key.RightAlt)
                                ) && Keyboard.IsKeyDown(Key.F4)))
                        {
                            if (ReloadingWindow)
                            {
                                Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
                                ReloadingWindow = false;
                                bIgnoreClose = true;
                            }
                        }
                    }
                    else
                    {
                        Startup.EnableTouchscreenGesture(false);
                        Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
                    }
                    if (bIgnoreClose)
                    {
                        handled = true;
                        iRet = (IntPtr)1;
                    }
                }
                else if ( /*WM_WINDOWPOSCHANGING*/ 36 == msg)
                {
                    if (m_touchWatermark != null)
                    {
                        if (m_touchWatermark.WatermarkState == State.Docked)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() => { makeSureWatermarkIsOnScreen(true); }));

                            handled = true;
                            iRet = (IntPtr)1;
                        } //end if state is docket
                    }
                    else
                    {
                        CLog.writeError("watermark is null", TilesLogInfo.methodName());
                    }
                }
                else if (0 != m_appBarMsg && msg == m_appBarMsg)
                {
                    if ( /*ABN_FULLSCREENAPP*/ 2 == (int)wParam)
                    {
                        if (null != windowMain)
                        {
                            if (IntPtr.Zero != lParam)
                            {
                                windowMain.Topmost = false;

                                NativeMethods.SetWindowPos(new WindowInteropHelper(this).Handle, /*HWND_BOTTOM*/ (IntPtr)1, /*X*/
                                                           0, /*Y*/
                                                           0, /*WIDTH*/
                                                           0, /*HEIGHT*/
                                                           0, /*FLAGS*/
                                                           /*SWP_NOSIZE*/ 1 | /*SWP_NOMOVE*/ 2 |
                                /*SWP_NOACTIVATE*/ 0x0010);
                            }
                            else
                            {
                                bool topmost = true;
                                RegistryFuncs.getRegistryBool(Registry.CurrentUser, "Topmost", ref topmost, true);
                                windowMain.Topmost = topmost;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            return iRet;
        }

        public void makeSureWatermarkIsOnScreen(bool bSetWindowSize)
        {
            bool outOfBounds = false;

            try
            {
                lock (SyncWatermarkOnScreen)
                {
                    if (null == m_touchWatermark)
                    {
                        CLog.writeError("watermark is null", TilesLogInfo.methodName());
                    }
                    else
                    {
                        GetTaskBarInfo();

                        if (bSetWindowSize)
                        {
                            if (m_touchWatermark.Dispatcher.CheckAccess())
                            {
                                setWindowSize();
                            }
                            else
                            {
                                m_touchWatermark.Dispatcher.Invoke(new Action(() => { setWindowSize(); }));
                            }
                        }

                        if (m_touchWatermark.WatermarkState != State.Dragging && Visibility == Visibility.Visible)
                        {
                            int nLeft = (int)m_touchWatermark.getLeft();
                            int nTop = (int)m_touchWatermark.getTop();

                            int nRight = nLeft + (int)m_touchWatermark.ActualWidth;
                            int nBottom = nTop + (int)m_touchWatermark.ActualHeight;

                            if ((m_taskbarSide == TaskbarSide.Bottom && m_touchWatermark.DockPosition == DockPosition.DockBottom) ||
                                (m_taskbarSide == TaskbarSide.Top && m_touchWatermark.DockPosition == DockPosition.DockTop) ||
                                (m_taskbarSide == TaskbarSide.Left && m_touchWatermark.DockPosition == DockPosition.DockLeft) ||
                                (m_taskbarSide == TaskbarSide.Right && m_touchWatermark.DockPosition == DockPosition.DockRight))
                            {
                                //the tiles bar would overlap the taskbar, so move it away.
                                outOfBounds = true;
                            }
                            else if (m_touchWatermark.DockPosition == DockPosition.DockLeft)
                            {
                                if (nLeft < -1 || nLeft > 1)
                                {
                                    outOfBounds = true;
                                }
                            }
                            else if (m_touchWatermark.DockPosition == DockPosition.DockRight)
                            {
                                if (nRight < (WindowWidth) - 1 ||
                                     nRight > (WindowWidth) + 1)
                                {
                                    outOfBounds = true;
                                }
                            }
                            else if (m_touchWatermark.DockPosition == DockPosition.DockTop)
                            {
                                if (nTop < -1 || nTop > 1)
                                {
                                    outOfBounds = true;
                                }
                            }
                            else if (m_touchWatermark.DockPosition == DockPosition.DockBottom)
                            {
                                if (nBottom < (WindowHeight) - 1 ||
                                     nBottom > (WindowHeight) + 1)
                                {
                                    outOfBounds = true;
                                }
                            }

                            if (outOfBounds)
                            {
                                if (m_touchWatermark.Dispatcher.CheckAccess())
                                {
                                    bounceWatermark();
                                }
                                else
                                {
                                    m_touchWatermark.Dispatcher.Invoke(new Action(() => { bounceWatermark(); }));
                                }
                            }
                            else
                            {
                                bool repositioned = false;
                                if (nLeft < -1)
                                {
                                    double dLeft = 0.0;
                                    if (m_touchWatermark.DockPosition == DockPosition.DockTop)
                                    {
                                        dLeft = MIN_DISTANCE_FROM_SIDE;
                                    }
                                    m_touchWatermark.setLeft(dLeft);

                                    repositioned = true;
                                }
                                else if (nRight > (WindowWidth) + 1)
                                {
                                    double dLeft = WindowWidth - m_touchWatermark.ActualWidth;
                                    if (m_touchWatermark.DockPosition == DockPosition.DockTop)
                                    {
                                        dLeft -= MIN_DISTANCE_FROM_SIDE;
                                    }
                                    m_touchWatermark.setLeft(dLeft);
                                    repositioned = true;
                                }
                                else if (nTop < -1)
                                {
                                    double dTop = 0.0;
                                    if (m_touchWatermark.DockPosition == DockPosition.DockLeft || m_touchWatermark.DockPosition == DockPosition.DockRight)
                                    {
                                        dTop = m_dMaxVelocity;
                                    }
                                    m_touchWatermark.setTop(dTop);
                                    repositioned = true;
                                }
                                else if (nBottom > (WindowHeight) + 1)
                                {
                                    m_touchWatermark.setTop(WindowHeight - m_touchWatermark.ActualHeight);
                                    repositioned = true;
                                }

                                if (repositioned)
                                {
                                    bool bTaskbarOverlap = false;
                                    m_touchWatermark.undock(State.Startup);
                                    m_touchWatermark.attemptToDock(ref bTaskbarOverlap);

                                    if (m_touchWatermark.WatermarkState != State.Docked && m_touchWatermark.DockPosition == DockPosition.Undocked)
                                    {
                                        bounce(DockPosition.Undocked);
                                    }
                                }
                            }
                        }// end if visible or dragging
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        public void bounceWatermark()
        {
            try
            {
                if (null != m_touchWatermark)
                {
                    DockPosition preferredDockPosition = m_touchWatermark.DockPosition;
                    if (m_touchWatermark.undock(State.Startup))
                    {
                        bounce(preferredDockPosition);
                    }
                }
                else
                {
                    CLog.writeError("touchWatermark is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        private void MyMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if ((null != m_touchWatermark))
                        {
                            m_lMouseDownTime = DateTime.Now.Ticks;
                            Thread timed = new Thread(dragThread);
                            timed.Start();
                        }
                        else
                        {
                            CLog.writeError("touchWatermark is null", TilesLogInfo.methodName());
                        }
                    }
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception en)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), en);
            }

            try
            {
                if (e != null)
                {
                    if (null != m_touchWatermark)
                    {
                        m_containerClickPosition = e.GetPosition(this);
                    }
                    else
                    {
                        CLog.writeError("watermark is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception en)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), en);
            }
        }

        private void dragThread()
        {
            try
            {
                if (!EventApplicationExit.WaitOne(200) && Startup.isWatermarkVisible() && MouseMethods.isMouseButtonDown(this))
                {
                    if ((null != m_touchWatermark))
                    {
                        if (m_touchWatermark.WatermarkState == State.Docked)
                        {
                            stopBouncing();
                            m_touchWatermark.Dispatcher.Invoke(new Action(() => { this.CaptureMouse(); }));
                            m_touchWatermark.Dispatcher.Invoke(new Action(() => { m_touchWatermark.undock(State.Dragging); }));
                        }
                    }
                    else
                    {
                        CLog.writeError("touchWatermark is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (Exception ed)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ed);
            }
        }

        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                if (null != source)
                {
                    source.AddHook(MyWndProc);
                }
                else
                {
                    CLog.writeError("source is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception le)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), le);
            }
        }

        private void MyUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(new Action(() => { Startup.closeTiles(); }));
            }
            catch (Exception ee)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ee);
            }
        }

        private void MyActivated(object sender, EventArgs e)
        {
            try
            {
                if (m_touchWatermark != null)
                {
                    if (m_touchWatermark.WatermarkState == State.Docked)
                    {
                        makeSureWatermarkIsOnScreen(false);
                    }
                }
                else
                {
                    CLog.writeError("watermark is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ea)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ea);
            }
        }

        private void launchTiles()
        {
            try
            {
                if (RegistryFuncs.CollectDataMetrics)
                {
                    DataCollection.LogSimpleTapLaunch("watermark");
                }
                this.Dispatcher.BeginInvoke(new Action(() => { Startup.showTiles(false); }));
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        private void MyMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (null == m_touchWatermark)
                {
                    CLog.writeError("m_touchWatermark is null", TilesLogInfo.methodName());
                }
                else if (null == e)
                {
                    CLog.writeError("argument e is null", TilesLogInfo.methodName());
                }
                else if (MouseMethods.isMouseButtonDown(this))
                {
                    Point ptContainerNewWindowPos = e.GetPosition(this);

                    if (m_touchWatermark.WatermarkState == State.Docked)
                    {
                        bool bStartDrag = false;

                        if (DateTime.Now.Ticks - m_lMouseDownTime > 2000000)
                        {
                            bStartDrag = true;
                        } //end if held over 200 milliseconds
                        else if ((ptContainerNewWindowPos.X - m_containerClickPosition.X > MIN_PIXEL_MOUSE_MOVE) ||
                                  ptContainerNewWindowPos.Y - m_containerClickPosition.Y > MIN_PIXEL_MOUSE_MOVE)
                        {
                            bStartDrag = true;
                        } //end if moved by 20 pixel in X or Y

                        if (bStartDrag)
                        {
                            if (m_touchWatermark.WatermarkState == State.Docked)
                            {
                                this.CaptureMouse();
                                m_touchWatermark.undock(State.Dragging);
                            }
                        }
                    }
                    if (m_touchWatermark.WatermarkState == State.Dragging)
                    {
                        Point ptNewWindowPos = new Point(ptContainerNewWindowPos.X - (m_touchWatermark.ActualWidth / 2),
                                                         ptContainerNewWindowPos.Y - (m_touchWatermark.ActualHeight / 2));
                        moveWatermark(ptNewWindowPos);

                        e.Handled = true;
                    }
                }
            } // end try
            catch (Exception le)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), le);
            }
        }

        private void moveWatermark(Point p)
        {
            try
            {
                if (null == m_touchWatermark)
                {
                    CLog.writeError("watermark is null", TilesLogInfo.methodName());
                }
                else
                {
                    if ((DateTime.Now.Ticks - m_lLastTicks) > .1)
                    {
                        m_LastPoints[2] = m_LastPoints[1];
                        m_LastPoints[1] = m_LastPoints[0];
                        m_LastPoints[0] = new Nullable<Point>(p);
                    }

                    m_lLastTicks = DateTime.Now.Ticks;

                    if (p.X < 0)
                    { //stay in window
                        p.X = 0;
                    }
                    else if (p.X + m_touchWatermark.ActualWidth > WindowWidth)
                    {
                        p.X = WindowWidth - m_touchWatermark.ActualWidth;
                    }
                    if (p.Y < 0)
                    {
                        p.Y = 0;
                    }
                    else if (p.Y + m_touchWatermark.ActualHeight > WindowHeight)
                    {
                        p.Y = WindowHeight - m_touchWatermark.ActualHeight;
                    }
                    m_touchWatermark.setLeft(p.X);
                    m_touchWatermark.setTop(p.Y);
                } // end watermark not null
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }


        private void MyMouseUp(object sender, MouseButtonEventArgs e)
        {

            try
            {
                ReleaseMouseCapture();
                GetTaskBarInfo();

                if (null != m_touchWatermark)
                {
                    bool bTaskbarOverlap = false;
                    if (m_touchWatermark.WatermarkState == State.Docked)
                    {
                        launchTiles();
                    }

                    if (m_touchWatermark.DockPosition == DockPosition.Undocked)
                    {
                        m_touchWatermark.attemptToDock(ref bTaskbarOverlap);
                    }
                    if (m_touchWatermark.WatermarkState != State.Docked && m_touchWatermark.DockPosition == DockPosition.Undocked)
                    {
                        bounce(DockPosition.Undocked);
                    } // end if if not docked

                }//end if not null
                else
                {
                    CLog.writeError("touchWatermark is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception le)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), le);
            }
        }

        private void stopBouncing()
        {
            try
            {
                if (null != m_EventStopBouncing)
                {
                    m_EventStopBouncing.Set();
                    m_EventStopBouncing.Reset();
                }
                else
                {
                    CLog.writeError("m_EventStopBouncing is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                initWatermark();
            }
            catch (Exception ee)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ee);
            }
        }

        public void initWatermark()
        {
            try
            {
                bool bTaskbarOverlap = false;
                if (null != m_touchWatermark)
                {
                    m_touchWatermark.attemptToDock(ref bTaskbarOverlap);
                    if (m_touchWatermark.WatermarkState != State.Docked && m_touchWatermark.DockPosition == DockPosition.Undocked)
                    {
                        bounce(m_initialDockPosition);
                    }
                    else if (bTaskbarOverlap && m_touchWatermark.DockPosition == DockPosition.Undocked)
                    {
                        bounce(m_initialDockPosition);
                    }
                }
                else
                {
                    CLog.writeError("watermark is null", TilesLogInfo.methodName());
                }
                EnableFullScreenNotifications(true);
            }
            catch (Exception ee)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ee);
            }
        }

        private void EnableFullScreenNotifications(bool enable)
        {
            try
            {
                NativeMethods.APPBARDATA appBar = new NativeMethods.APPBARDATA();
                appBar.cbSize = Marshal.SizeOf(appBar);
                appBar.hWnd = new WindowInteropHelper(this).Handle;

                if (enable)
                {
                    // Register "full screen" appbar notifications
                    if (0 == m_appBarMsg)
                    {
                        m_appBarMsg = NativeMethods.RegisterWindowMessage(APPBARMSG);

                        if (0 != m_appBarMsg)
                        {
                            appBar.uCallbackMessage = (int)m_appBarMsg;
                            if (NativeMethods.SHAppBarMessage(NativeMethods.TaskBarMsg.ABM_NEW, ref appBar).Equals(0))
                            {
                                CLog.writeError("SHAppBarMessage failed", TilesLogInfo.methodName());
                            }
                        }
                        else
                        {
                            CLog.writeError("RegisterWindowsMessage failed", TilesLogInfo.methodName());
                        }
                    }
                }
                else
                {
                    // Unregister "full screen" appbar notifications
                    if (NativeMethods.SHAppBarMessage(NativeMethods.TaskBarMsg.ABM_REMOVE, ref appBar).Equals(0))
                    {
                        CLog.writeError("SHAppBarMessage with ABM_REMOVE failed", TilesLogInfo.methodName());
                    }
                    m_appBarMsg = 0;
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        private void setWindowSize()
        {
            try
            {
                GetTaskBarInfo();
                if (null != m_touchWatermark)
                {
                    int iTaskBarLeft = 0;
                    int iTaskBarTop = 0;
                    int iTaskWidth = m_touchWatermark.ScreenWidth;
                    int iTaskHeight = m_touchWatermark.ScreenHeight;

                    if (m_taskbarSide == TaskbarSide.Left)
                    {
                        iTaskBarLeft += m_iTaskbarHeight;
                        iTaskWidth -= m_iTaskbarHeight;
                    }
                    if (m_taskbarSide == TaskbarSide.Top)
                    {
                        iTaskBarTop += m_iTaskbarHeight;
                        iTaskHeight -= m_iTaskbarHeight;
                    }
                    if (m_taskbarSide == TaskbarSide.Right)
                    {
                        iTaskWidth -= m_iTaskbarHeight;
                    }
                    if (m_taskbarSide == TaskbarSide.Bottom)
                    {
                        iTaskHeight -= m_iTaskbarHeight;
                    }

                    this.Left = iTaskBarLeft;
                    this.Top = iTaskBarTop;
                    this.Width = iTaskWidth;
                    this.Height = iTaskHeight;
                }
                else
                {
                    CLog.writeError("watermark is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        private void watermarkBounceThread()
        {
            try
            {
                if (null == m_touchWatermark)
                {
                    CLog.writeError("touchWatermark is null", TilesLogInfo.methodName());
                }
                else
                {

                    bool bDock = false;
                    int iMinDistanceCount = 0;
                    while (XVelocity != 0 ||
                            YVelocity != 0)
                    {
                        long lStartTicks = DateTime.Now.Ticks;

                        if (null != m_touchWatermark)
                        {
                            if (!m_touchWatermark.Dispatcher.HasShutdownStarted)
                            {
                                Point nextPoint = new Point(m_touchWatermark.getLeft(),
                                                             m_touchWatermark.getTop());

                                nextPoint.X += XVelocity;
                                nextPoint.Y += YVelocity;

                                bool bTaskbarOverlap = false;
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    moveWatermark(nextPoint);
                                    if (null != m_touchWatermark)
                                    {
                                        bDock = m_touchWatermark.attemptToDock(ref bTaskbarOverlap);
                                    }
                                    else
                                    {
                                        CLog.writeError("m_touchWatermark is null", TilesLogInfo.methodName());
                                    }
                                } // end m.moveWatermark
                                ));

                                if (bDock)
                                {
                                    break;
                                }

                                LastDistanceTraveled = Math.Sqrt(
                                (XVelocity * XVelocity) +
                                (YVelocity * YVelocity));

                                if (LastDistanceTraveled < 1.0)
                                {
                                    LastDistanceTraveled = 0;
                                    XVelocity = 0.0;
                                    YVelocity = 0.0;
                                }

                                if ((bTaskbarOverlap) || iMinDistanceCount++ > MIN_DISTANCE_FROM_SIDE)
                                {
                                    setXYVelocityToClosestEdge(DockPosition.Undocked);
                                }

                                long endTicks = DateTime.Now.Ticks;
                                long sleepTime = (endTicks - lStartTicks) / TimeSpan.TicksPerMillisecond;
                                long dwDelayTime;
                                if (sleepTime >= 0 && sleepTime < Workspace.m_l33FPSSleepTime)
                                {
                                    dwDelayTime = Workspace.m_l33FPSSleepTime - sleepTime;
                                }
                                else
                                {
                                    dwDelayTime = 0;
                                }
                                int rc = WaitHandle.WaitAny(m_waitHandles, (int)dwDelayTime); //mimics the delay in the while loop
                                //if we get not event back, then WaitAny returns WaitHandle.WaitTimeout
                                if (WaitHandle.WaitTimeout == rc)
                                {
                                    continue;
                                }
                                else
                                {
                                    break; //this and the (while condition), break cases are the same
                                }
                            }
                            else
                            {
                                break; //break this happens when shutdown is inside the thread loop.
                                //i keep get exceptions, and this seems to work around the problem.
                            }
                        }
                        else
                        {
                            CLog.writeError("touchWatermark is null", TilesLogInfo.methodName());
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        public void bounce(DockPosition preferredDockPosition)
        {
            try
            {
                if (!IsBouncing) //don't allow two threads - the thread may be called when we are already bouncing
                //another thread
                {

                    if (null == m_touchWatermark)
                    {
                        CLog.writeError("watermark is null", TilesLogInfo.methodName());
                    }
                    else
                    {

                        bool bWasDragging = m_touchWatermark.changeState(State.Bouncing);

                        if (bWasDragging)
                        {
                            // a hiccup will cause a erroneous bounce, so make sure this is not related to a hiccup
                            // in the code
                            if (DateTime.Now.Ticks - m_lLastTicks > 2000000)
                            {//200 milliseconds
                                m_LastPoints[2] = null;
                                m_LastPoints[1] = null;
                                m_LastPoints[0] = null;
                            }

                            if (m_LastPoints[2] != null)
                            {
                                XVelocity = (m_touchWatermark.getLeft() - m_LastPoints[2].Value.X) / 2.0;
                                YVelocity = (m_touchWatermark.getTop() - m_LastPoints[2].Value.Y) / 2.0;
                            }
                            else if (m_LastPoints[1] != null)
                            {
                                XVelocity = (m_touchWatermark.getLeft() - m_LastPoints[1].Value.X) / 1.5;
                                YVelocity = (m_touchWatermark.getTop() - m_LastPoints[1].Value.Y) / 1.5;
                            }
                            else if (m_LastPoints[0] != null)
                            {
                                XVelocity = (m_touchWatermark.getLeft() - m_LastPoints[0].Value.X);
                                YVelocity = (m_touchWatermark.getTop() - m_LastPoints[0].Value.Y);
                            }
                            else
                            {
                                XVelocity = 0.0;
                                YVelocity = 0.0;
                            }

                            //adjust velocity up
                            while ((Math.Abs(XVelocity) > 5 || Math.Abs(YVelocity) > 5) &&
                                    (Math.Abs(XVelocity) < m_dMinVelocity && Math.Abs(YVelocity) < m_dMinVelocity))
                            {
                                XVelocity *= 1.2;
                                YVelocity *= 1.2;
                            }

                            //adjust velocity down
                            while (Math.Abs(XVelocity) > m_dMaxVelocity && Math.Abs(YVelocity) > m_dMaxVelocity)
                            {
                                XVelocity /= 1.2;
                                YVelocity /= 1.2;
                            }

                            if (Math.Abs(XVelocity) >= m_dMinVelocity || Math.Abs(YVelocity) >= m_dMinVelocity)
                            {
                                m_bounceThread = new Thread(watermarkBounceThread);
                                m_bounceThread.Start();
                            }
                            else
                            {
                                setXYVelocityToClosestEdge(preferredDockPosition);

                                Thread t = new Thread(watermarkBounceThread);
                                t.Start();
                            }
                        }// end if was dragging
                    }//end if not null
                } //end if not bouncing
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        } //end bounce

        private void setXYVelocityToClosestEdge(DockPosition preferredDockPosition)
        {
            try
            {
                // we didn't move with slow enough velocity to be docked, so
                // calculate closest edge and set velocity to move to closest edge
                GetTaskBarInfo();
                if (null == m_touchWatermark)
                {
                    CLog.writeError("watermark is null", TilesLogInfo.methodName());
                }
                else
                {
                    double dStartLeft = m_touchWatermark.getLeft();
                    double dStartRight = (WindowWidth) - m_touchWatermark.getLeft() - m_touchWatermark.ActualWidth;
                    double dStartTop = m_touchWatermark.getTop();
                    double dStartBottom = (WindowHeight) - m_touchWatermark.getTop() - m_touchWatermark.ActualHeight;


                    if (m_taskbarSide == TaskbarSide.Bottom)
                    {
                        dStartBottom = WindowHeight;
                    }
                    else if (m_taskbarSide == TaskbarSide.Left)
                    {
                        dStartLeft = WindowWidth;
                    }
                    else if (m_taskbarSide == TaskbarSide.Right)
                    {
                        dStartRight = WindowWidth;
                    }
                    else if (m_taskbarSide == TaskbarSide.Top)
                    {
                        dStartTop = WindowHeight;
                    }

                    if (preferredDockPosition != DockPosition.Undocked)
                    {
                        if (preferredDockPosition == DockPosition.DockTop &&
                            m_taskbarSide != TaskbarSide.Top)
                        {
                            dStartTop = 0 - WindowHeight;
                        }
                        else if (preferredDockPosition == DockPosition.DockBottom &&
                                    m_taskbarSide != TaskbarSide.Bottom)
                        {
                            dStartBottom = 0 - WindowHeight;
                        }
                        else if (preferredDockPosition == DockPosition.DockLeft &&
                                    m_taskbarSide != TaskbarSide.Left)
                        {
                            dStartLeft = 0 - WindowWidth;
                        }
                        else if (preferredDockPosition == DockPosition.DockRight &&
                                    m_taskbarSide != TaskbarSide.Right)
                        {
                            dStartRight = 0 - WindowWidth;
                        }
                    }//end if watermark was docked

                    XVelocity = 0.0;
                    YVelocity = 0.0;

                    if ((m_taskbarSide != TaskbarSide.Left) && (dStartLeft < dStartRight) && (dStartLeft < dStartBottom) && (dStartLeft < dStartTop))
                    {
                        XVelocity = -m_dMinVelocity;
                    }
                    else if ((m_taskbarSide != TaskbarSide.Right) && (dStartRight < dStartLeft) && (dStartRight < dStartBottom) && (dStartRight < dStartTop))
                    {
                        XVelocity = m_dMinVelocity;
                    }
                    else if ((m_taskbarSide != TaskbarSide.Top) && (dStartTop < dStartRight) && (dStartTop < dStartBottom) && (dStartTop < dStartLeft))
                    {
                        YVelocity = -m_dMinVelocity;
                    }
                    else if ((m_taskbarSide != TaskbarSide.Bottom) && (dStartBottom < dStartRight) && (dStartBottom < dStartTop) && (dStartBottom < dStartLeft))
                    {
                        YVelocity = m_dMinVelocity;
                    }
                    else if (m_taskbarSide == TaskbarSide.Left)
                    //bounce away from the edge
                    {
                        XVelocity = m_dMinVelocity;
                    }
                    else if (m_taskbarSide == TaskbarSide.Right) //bounce away from the edge
                    {
                        XVelocity = -m_dMinVelocity;
                    }
                    else if (m_taskbarSide == TaskbarSide.Top) //bounce away from the edge
                    {
                        YVelocity = m_dMinVelocity;
                    }
                    else if (m_taskbarSide == TaskbarSide.Bottom) //bounce away from the edge
                    {
                        YVelocity = -m_dMinVelocity;
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        } //end setXYVelocityToClosestEdge

        public static void GetTaskBarInfo()
        {
            try
            {
                NativeMethods.APPBARDATA appBarData = new NativeMethods.APPBARDATA();

                m_iTaskbarHeight = 0;
                m_taskbarSide = TaskbarSide.Bottom;
                m_bAutoHide = false;

                if (NativeMethods.SHAppBarMessage(NativeMethods.TaskBarMsg.ABM_GETTASKBARPOS, ref appBarData).Equals(0))
                {
                    CLog.writeError("NativeMethods.SHAppBarMessage failed", TilesLogInfo.methodName());
                }
                switch (appBarData.uEdge)
                {
                    case NativeMethods.ABE_BOTTOM:
                        {
                            m_taskbarSide = TaskbarSide.Bottom;
                            m_iTaskbarHeight = appBarData.rc.Bottom - appBarData.rc.Top;
                            break;
                        }
                    case NativeMethods.ABE_TOP:
                        {
                            m_taskbarSide = TaskbarSide.Top;
                            m_iTaskbarHeight = appBarData.rc.Bottom;
                            break;
                        }
                    case NativeMethods.ABE_LEFT:
                        {
                            m_taskbarSide = TaskbarSide.Left;
                            m_iTaskbarHeight = appBarData.rc.Right - appBarData.rc.Left;
                            break;
                        }
                    case NativeMethods.ABE_RIGHT:
                        {
                            m_taskbarSide = TaskbarSide.Right;
                            m_iTaskbarHeight = appBarData.rc.Right - appBarData.rc.Left;
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }


        public double WindowWidth
        {
            get
            {
                double dWindowWidth = 0;
                try
                {

                    if (Dispatcher.CheckAccess())
                    {
                        dWindowWidth = Width;
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            dWindowWidth = Width;
                        }
                        ));
                    }
                }
                catch (Exception e)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                }

                return dWindowWidth;
            }
        }

        public double WindowHeight
        {
            get
            {
                double dWindowHeight = 0;
                try
                {
                    if (Dispatcher.CheckAccess())
                    {
                        dWindowHeight = Height;
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            dWindowHeight = Height;
                        }
                        ));
                    }
                }
                catch (Exception e)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                }
                return dWindowHeight;
            }
        }

        private void windowMain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftAlt) ||
                Keyboard.IsKeyDown(Key.RightAlt))
            {
                if (Keyboard.IsKeyDown(Key.Space))
                {
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        CLog.writeError("e is null", TilesLogInfo.methodName());
                    }
                }
            }
        }

        public void ShowTileCreatedConfirmation(Object NumTilesCreated)
        {
            int numTiles = (int)NumTilesCreated;
            ShowTileCreatedConfirmation(numTiles);
        }

        public void ShowTileCreatedConfirmation(int iNumTilesCreated)
        {
            if (iNumTilesCreated > 0)
            {
                String strMsg = "";

                if (1 == iNumTilesCreated)
                {
                    strMsg = Evritra.SimpleTapResources.StringTables.StringTable.tileAdded;
                }
                else
                {
                    strMsg = String.Format(CultureInfo.CurrentCulture, Evritra.SimpleTapResources.StringTables.StringTable.tilesAdded, iNumTilesCreated.ToString(CultureInfo.CurrentCulture)); ;
                }

                // determine if Window is Topmost so to always-on-top while showing the MessageBox, but
                // remove the border if it was not Topmost
                bool bTopmost = false;
                this.Dispatcher.Invoke(new Action(() => { bTopmost = this.Topmost; }));
                if (!bTopmost)
                    this.Dispatcher.Invoke(new Action(() => { this.Topmost = true; }));

                // show message box on Startup.m_twm to trigger SimpleTap to be shown for the message box; don't
                // pass in Topmost into the messagebox again as that would trigger Topmost on the created tile also
                this.Dispatcher.Invoke(new Action(() => { 
                    MessageBox.Show(Startup.m_twm, strMsg,
                            Evritra.SimpleTapResources.StringTables.StringTable.evritraSimpletap, MessageBoxButton.OK, MessageBoxImage.Asterisk); }));

                // if the window was not Topmost, restore that state
                if (!bTopmost)
                    this.Dispatcher.Invoke(new Action(() => { this.Topmost = false; }));
            }
            else
            {
                CLog.writeError("No tiles created", TilesLogInfo.methodName());
            }
        }

        public void ShowErrorDroppingTileMessage(String strPath)
        {
            CLog.writeError("Error creating tile(s) from: " + strPath, TilesLogInfo.methodName());
            String strError = Evritra.SimpleTapResources.StringTables.StringTable.tileDragDirectoryError;

            MessageBox.Show(Startup.m_twm, strError,
                            Evritra.SimpleTapResources.StringTables.StringTable.evritraSimpletap,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        [DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/SimpleTap;component/touchwatermark/touchwatermarkwindow.xaml", UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.windowMain = ((TouchWatermarkWindow)(target));
                    this.windowMain.Loaded += new System.Windows.RoutedEventHandler(this.OnLoaded);
                    this.windowMain.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.windowMain_PreviewKeyDown);
                    return;
                case 2:
                    this.mycanvas = ((System.Windows.Controls.Canvas)(target));
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }
    }
}
