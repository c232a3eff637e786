using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Specialized;
using Evritra.SimpleTap.AddOns;
using System.Collections.Generic;
using System.Windows.Threading;
using Evritra.TELREVEX.Core.Logging;
using System.Threading;
using System.Windows.Media.Effects;
using System.IO;
namespace Evritra.SimpleTapAddOns.LSCNS
{
    /// <summary>
    /// Plugin class for DralaFen and SBA.
    /// Class inherit "IPluggableTile" and "IAddOnInit" interfaces. Use access members to write plugin code.
    /// </summary>
    public class DralaFen_Impl : IPluggableTile, IAddOnInit
    {
        #region Variables

        private const string StrXmlStatusPath = "xmlStatusPath";        
        private const string NotInstalledMessage = "LSC and SBA not installed";
        private const string StrIsapplicable = "IsApplicable";        
        private const double GridHeight = 75;
        private const int ZeroCount = 0;
        /// <summary>
        /// Object of Closeing UI Event Handler class
        /// </summary>
        private ClosingUIEventHandler ClosingUIEvent;
        /// <summary>
        /// String collection variable to fetch culture specific text
        /// </summary>        
        public static StringDictionary TileInfoCollection;
        /// <summary>
        /// Status check of LSC tool
        /// </summary>
        private bool isLscInstalled;
        /// <summary>
        /// Status check of SBA tool
        /// </summary>
        private bool isSBAInstalled;
        public static bool IsTileOpened = false;

        /// <summary>
        /// Object of Grid class
        /// </summary>
        public static Grid objGrid;

        /// <summary>
        /// Object of IAddOnHost interface
        /// </summary>
        private IAddOnHost m_host;
        /// <summary>
        /// object of LSCViewModel class
        /// </summary>
        private LSCViewModel m_LSCViewModel;

        #endregion Variables

        #region Event Handlers

        /// <summary>
        /// Raised when ClosingUI event is raised. Use this event to notify the framework when to close
        /// the UI that the plugin provides through ShowUI. Implement add method to respond to the event.
        /// </summary>
        public event ClosingUIEventHandler ClosingUI
        {
            add
            {
                // Delegates are immutable, so each pass builds a new chain and swaps it in rather
                // than changing the stored one.
                ClosingUIEventHandler originalHandler;

                ClosingUIEventHandler assumedCurrentHandler = this.ClosingUIEvent;
                do
                {
                    originalHandler = assumedCurrentHandler;

                    ClosingUIEventHandler handler = (ClosingUIEventHandler)Delegate.Combine(originalHandler, value);

                    // Publishes the combined delegate only if the field still holds the value
                    // read; if another thread changed it in between, the loop retries with the
                    // newer value, so no subscription is lost.
                    assumedCurrentHandler = System.Threading.Interlocked.CompareExchange<ClosingUIEventHandler>(
                                                   ref this.ClosingUIEvent, handler, originalHandler);
                }
                while (assumedCurrentHandler != originalHandler);
            }

            remove
            {
                ClosingUIEventHandler originalHandler;

                ClosingUIEventHandler assumedCurrentHandler = this.ClosingUIEvent;
                do
                {
                    originalHandler = assumedCurrentHandler;

                    ClosingUIEventHandler handler = (ClosingUIEventHandler)Delegate.Remove(originalHandler, value);

                    // Same compare-and-swap retry as in add, so a concurrent add or remove is
                    // never overwritten.
                    assumedCurrentHandler = System.Threading.Interlocked.CompareExchange<ClosingUIEventHandler>(
                                                   ref this.ClosingUIEvent, handler, originalHandler);
                }
                while (assumedCurrentHandler != originalHandler);
            }
        }
        #endregion Event Handlers

        #region IAddOnInit

        /// <summary>
        /// To initialize UI and objects
        /// </summary>        
        /// <param name="host">instance of IAddOnHost</param>        
        /// <param name="stringTable">instance of StringDictionary</param>
        /// <returns>true on success, otherwise false</returns>
        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {
            try
            {
                m_host = host;
                TileInfoCollection = new StringDictionary();
                // The host's table replaces the instance made on the line above, so
                // RetrieveCultureInfo reads whatever the host passed in, including null.
                TileInfoCollection = stringTable;
                m_host.MainWindowShown += OnMainWindowShown;
                m_host.MainWindowHidden += OnMainWindowHidden;
                m_LSCViewModel = new LSCViewModel(this);
                // The install checks run once here; IsApplicable and ShowUI read these stored
                // results and never look again.
                this.isLscInstalled = m_LSCViewModel.IsLSCInstalled();
                this.isSBAInstalled = m_LSCViewModel.IsSBAInstalled();
            }
            catch (Exception ex)
            {
                // Any failure is logged and Initialize returns false, so the host does not treat
                // the plugin as ready when the view model is missing.
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
                return false;
            }
            // True when everything above completed.
            return true;
        }

        /// <summary>
        /// To unregister all the events which were registered while
        /// initialising UI and objects.
        /// </summary>
        public void Uninitialize()
        {
            try
            {
                if (m_host != null)
                {
                    m_host.MainWindowShown -= OnMainWindowShown;
                    m_host.MainWindowHidden -= OnMainWindowHidden;
                    // Reaching this line with m_LSCViewModel null throws, the catch logs it, and
                    // the steps after it are skipped.
                    m_LSCViewModel.RemoveTimer();
                    IsTileOpened = false;
                    m_LSCViewModel = null;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }


        #endregion IAddOnInit

        #region IPluggableTile

        /// <summary>
        /// Check whether SBA and LSC is Installed in user's machine.
        /// </summary>
        public bool IsApplicable
        {
            get
            {
                bool isTileApplicable = false;
                // The tile is offered when at least one tool is present; it is hidden only when
                // both checks came back false.
                if (!this.isLscInstalled && !this.isSBAInstalled)
                {
                    // This message goes to the exception log even though nothing has failed.
                    CLog.writeException(NotInstalledMessage, StrIsapplicable);
                    isTileApplicable = false;
                    return isTileApplicable;
                }
                else
                    isTileApplicable = true;
                return isTileApplicable;
            }
        }

        /// <summary>
        /// To dispaly tile content in simple tap.
        /// Load tile image from resource path.
        /// </summary>
        public object TileContent
        {
            get
            {
                try
                {
                    // objGrid is static, so every instance shares one grid and it is built only on
                    // the first read.
                    if (objGrid == null)
                    {
                        objGrid = new Grid();
                    }
                    /// Initialize UI and objects
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(delegate
                    {
                        objGrid.Height = GridHeight;
                        // Width reuses the height constant, so the tile is a 75 by 75 square.
                        objGrid.Width = GridHeight;
                        this.m_LSCViewModel.GetAlerts();
                        objGrid.Background = m_LSCViewModel.InitialiseTileImage();
                    }));
                }
                catch (Exception ex)
                {
                    CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
                }
                return objGrid;
            }
        }

        /// <summary>
        /// To show UI content.
        /// </summary>
        /// <param name="containerRect">Encapsulate a rectangle within the UI screen.</param>
        /// <param name="tileRect">Encapsulate a rectangle within the UI Tile screen.</param>
        /// <returns>LSC UI content</returns>
        public System.Windows.Controls.Control ShowUI(System.Windows.Rect containerRect, System.Windows.Rect tileRect)
        {
            DralaFen_UI mLSCUI = null;
            try
            {
                // Rebuilt here because Uninitialize sets the view model to null while the host can
                // still call ShowUI.
                if (m_LSCViewModel == null)
                {
                    m_LSCViewModel = new LSCViewModel(this);
                }
                mLSCUI = new DralaFen_UI();
                mLSCUI.closeButton.MouseUp += OnMouseUpClose;
                string alertFilepath = m_LSCViewModel.GetAlertFilePath(TileInfoCollection[StrXmlStatusPath]);
                // Launch the tool directly only when there is no alert file, the health tool is
                // installed, and the backup tool is not; in every other case the alert view is
                // shown.
                if (!File.Exists(alertFilepath) && this.isLscInstalled && !this.isSBAInstalled)
                {
                    m_LSCViewModel.LaunchTool(LSCViewModel.LSCLaunchPath, String.Empty);
                    // The window swap relies on the application's window order: index 1 is made
                    // visible and index 0 is collapsed. With one window or fewer it is skipped.
                    if (Application.Current.Windows.Count > 1)
                    {
                        /// Hide SBA system window and Show LSC main screen window
                        Application.Current.Windows[1].Visibility = Visibility.Visible;
                        Application.Current.Windows[0].Visibility = Visibility.Collapsed;
                        // No alert view is open in this branch, so the tile is marked closed even
                        // though a control is still returned.
                        IsTileOpened = false;
                    }
                }
                else
                {
                    // The control is bound before the queued content loads, so its bindings pick
                    // up values as SetContent and GetAlerts set them.
                    mLSCUI.DataContext = m_LSCViewModel;
                    IsTileOpened = true;
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(delegate
                    {
                        /// Initialize UI and objects
                        m_LSCViewModel.SetContent();
                        this.m_LSCViewModel.GetAlerts();
                    }));
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            // Null if the constructor threw; otherwise returns the control in both branches.
            return mLSCUI;
        }

        /// <summary>
        /// Defines what UI container the plugin tile is placed in.
        /// </summary>
        public Container UIContainer
        {
            get
            {
                return Container.Application;
            }
        }

        /// <summary>
        /// Specify where in the UI container the tile resides.
        /// </summary>
        public Position UIPosition
        {
            get
            {
                return Position.Settings;
            }
        }

        /// <summary>
        /// Specify the value for UI fill. set to null.
        /// </summary>
        public Brush UIFill
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Specify the value for UI stroke. set to null.
        /// </summary>
        public Brush UIStroke
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Specify the value for double of  UI stroke thickness. set to NaN.
        /// </summary>
        public double UIStrokeThickness
        {
            get
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// To adjust size and aspect ratio of the UI.
        /// </summary>        
        /// <param name="tileRect">Encapsulate a rectangle within the UI Tile screen.</param>
        /// <param name="tileUIRect">Encapsulate a rectangle within the UI Tile screen.</param>        
        public void AdjustUI(System.Windows.Rect tileRect, System.Windows.Rect tileUIRect)
        {
        }

        /// <summary>
        /// To hide UI content.
        /// </summary>
        public void HideUI()
        {
            try
            {
                // Clears the header so a stale title does not show the next time the view opens.
                m_LSCViewModel.MessageHeader = "";
                IsTileOpened = false;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #endregion IPluggableTile
        #region MainWindow
        /// <summary>
        /// Function for managing UI when main window is shown.
        /// </summary>
        private void OnMainWindowShown(object sender, EventArgs args)
        {
            /// Do Nothing
        }

        /// <summary>
        /// Function for managing UI when main window is hidden.
        /// </summary>
        private void OnMainWindowHidden(object sender, EventArgs args)
        {
            /// Do Nothing
        }

        /// <summary>
        /// To close the tile if required or user requires.
        /// </summary>
        /// <param name="args">Object of close event arguments.</param>
        public void OnClosingUI(ClosingUIEventArgs args)
        {
            try
            {
                // Also covers the case where nobody has subscribed yet. IsTileOpened is reset only
                // when a handler ran.
                if (this.ClosingUIEvent != null)
                {
                    ClosingUIEvent(this, args);
                    IsTileOpened = false;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #endregion MainWindow
        #region OnClicked

        /// <summary>
        /// Function for closing tile's UI control when clicked on close button
        /// </summary>
        private void OnMouseUpClose(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ClosingUIEventArgs args = new ClosingUIEventArgs();
                // Closes only the tile's view and leaves the main window open.
                args.CloseMainWindow = false;
                OnClosingUI(args);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }
        #endregion OnClicked

        #region Get_Culture_Info
        /// <summary>
        /// To retrieve culture specific text from xml file using node name.         
        /// </summary>        
        /// <param name="nodeName">Xml node name</param>
        /// <returns>Specific culture value</returns>
        public static string RetrieveCultureInfo(string nodeName)
        {
            string retrieveCultureInfoResult = String.Empty;
            try
            {
                // Returns an empty string when the key is missing or the table is empty; a null
                // table throws, which the catch logs, and the result stays empty.
                if (TileInfoCollection.Count > ZeroCount && TileInfoCollection.ContainsKey(nodeName))
                {
                    retrieveCultureInfoResult = TileInfoCollection[nodeName].ToString();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return retrieveCultureInfoResult;
        }
        #endregion Get_Culture_Info
    }
}
