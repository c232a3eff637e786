/*
 * Connects this add-on's tile to its host through the pluggable-tile and add-on init contracts.
 * Initialize stores the host and its string table, subscribes to the main window shown and hidden
 * events, and creates the view model that records whether LSC and SBA are installed, which
 * IsApplicable reports. TileContent and ShowUI both queue work for that one view model on the
 * application dispatcher and return at once, so what they return may be filled in later. HideUI
 * and OnClosingUI clear that view model's state and stop its timer, and the static table backs
 * RetrieveCultureInfo.
 */
namespace Evritra.SimpleTapAddOns.LSC
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Evritra.SimpleTap.AddOns;
    using Evritra.TELREVEX.Core.Logging;
    using System.Collections.Specialized;

    public class DralaFen_Impl : IPluggableTile, IAddOnInit
    {

        /// <summary>
        /// Kept so Uninitialize can remove the same event handlers that Initialize added.
        /// </summary>
        private IAddOnHost m_host;

        public event ClosingUIEventHandler ClosingUI;

        /// <summary>
        /// Static so RetrieveCultureInfo can read it without an instance; each Initialize call
        /// replaces it.
        /// </summary>
        public static StringDictionary TileInfoCollection;

        /// <summary>
        /// Set by Initialize, or by ShowUI when Initialize failed before reaching it.
        /// </summary>
        LSCViewModel m_LSCViewModel = null;

        /// <summary>
        /// Both flags stay false if Initialize throws before they are read, which makes
        /// IsApplicable return false.
        /// </summary>
        private bool isLscInstalled;
        private bool isSBAInstalled;


        /// <summary>
        /// Static, so every instance shares one grid, created on the first TileContent read and
        /// reused afterwards.
        /// </summary>
        public static Grid objGrid = null;

        public static bool IsVisible = false;

        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {
            try
            {
                m_host = host;

                // The new dictionary is replaced at once, so lookups read the host's stringTable
                // itself, or null if the host passed null.
                TileInfoCollection = new StringDictionary();
                TileInfoCollection = stringTable;
                m_host.MainWindowShown += new EventHandler(OnMainWindowShown);
                m_host.MainWindowHidden += new EventHandler(OnMainWindowHidden);
                m_LSCViewModel = new LSCViewModel();
                isLscInstalled = m_LSCViewModel.IsLSCInstalled();
                isSBAInstalled = m_LSCViewModel.IsSBAInstalled();
            }

            catch (Exception exe)
            {
                // Failures are only logged; Initialize still reports success to the host.
                CLog.writeException("Unhandled exception", "Initialize", exe);
            }
            return true;
        }

        public void Uninitialize()
        {
            if (m_host != null)
            {
                // A fresh delegate still unsubscribes, because delegates to the same instance
                // method compare equal.
                m_host.MainWindowShown -= new EventHandler(OnMainWindowShown);
                m_host.MainWindowHidden -= new EventHandler(OnMainWindowHidden);
            }
        }

        public bool IsApplicable
        {
            get
            {
                // One installed product is enough: LSC false and SBA true gives true.
                if (!isLscInstalled && !isSBAInstalled)
                {
                    CLog.writeException("LSC and SBA not installed", "IsApplicable", null);
                    return false;
                }
                return true;
            }
        }

        public object TileContent
        {
            get
            {
                try
                {
                    if (objGrid == null)
                    {
                        objGrid = new Grid();
                    }
                    // The refresh is queued rather than run, so each read re-queues the sizing,
                    // alert fetch and background, and the caller may receive the grid before they
                    // apply.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, (ThreadStart)delegate()
                        {
                            objGrid.Height = 75;
                            objGrid.Width = 75;
                            m_LSCViewModel.GetAlerts();
                            // Runs after GetAlerts, so the image is built once alerts have been
                            // fetched.
                            objGrid.Background = m_LSCViewModel.InitialiseTileImage();
                        });
                    
                }
                catch (Exception exe)
                {
                    CLog.writeException("unhandled exception", "TileContent", exe);
                }

                return objGrid;
            }
        }

        public System.Windows.Controls.Control ShowUI(Rect containerRect, Rect tileRect)
        {
            DralaFen_UI oUI = null;
            try
            {
                oUI = new DralaFen_UI();
                // Lets ShowUI work even if Initialize never created the view model.
                if (m_LSCViewModel == null)
                {
                    m_LSCViewModel = new LSCViewModel();
                }
                oUI.DataContext = m_LSCViewModel;
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, (ThreadStart)delegate()
                {
                    m_LSCViewModel.SetContent();
                    m_LSCViewModel.GetAlerts();
                });
            }
            catch (Exception exe)
            {
                CLog.writeException("Unhandled exception", "ShowUI", exe);
            }
            // Null when creating the control throws.
            return oUI;
        }

        public Container UIContainer
        {
            get { return Container.IndicatorBar; }
        }

        public Position UIPosition
        {
            get { return Position.Bottom; }
        }

        public Brush UIFill
        {
            get
            {
                return null;
            }
        }

        public Brush UIStroke
        {
            get
            {
                return null;
            }
        }

        public double UIStrokeThickness
        {
            get
            {
                return double.NaN;
            }
        }

        public void AdjustUI(Rect tileRect, Rect tileUIRect)
        {
        }

        /// <summary>
        /// Needs a view model from Initialize or ShowUI.
        /// </summary>
        public void HideUI() 
        {
           m_LSCViewModel.MessageHeader = "";
            m_LSCViewModel.RemoveTimer();
        }

        private void OnMainWindowShown(Object sender, EventArgs args)
        {

        }

        private void OnMainWindowHidden(Object sender, EventArgs args)
        {

        }

        protected void OnClosingUI(ClosingUIEventArgs args)
        {
            // The timer is removed only after the handlers run, and only when at least one handler
            // is attached.
            if (ClosingUI != null)
            {
                ClosingUI(this, args);
                m_LSCViewModel.RemoveTimer();
            }
        }

        private void OnMouseUpClose(object sender, MouseButtonEventArgs e)
        {
            ClosingUIEventArgs evtArgs = new ClosingUIEventArgs();
            // Closes just this UI; the main window stays open.
            evtArgs.CloseMainWindow = false;
            this.OnClosingUI(evtArgs);
        }

        /// <summary>
        /// Returns an empty string when the key is absent, the table is empty or null, or the
        /// lookup throws; StringDictionary keys ignore case.
        /// </summary>
        public static string RetrieveCultureInfo(string nodeName)
        {
            String cultureInfo = String.Empty;
            try
            {
                if (TileInfoCollection.Count > 0 && TileInfoCollection.ContainsKey(nodeName))
                {
                    // A null value stored under the key throws here and is logged, so the result
                    // stays empty.
                    cultureInfo = TileInfoCollection[nodeName].ToString();
                }
            }
            catch(Exception exe)
            {
                CLog.writeException("Unable to retrieve Culture Info", "RetrieveCultureInfo", exe);
            }
            return cultureInfo;
        }
    }
}
