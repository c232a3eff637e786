namespace Evritra.SimpleTapAddOns.MessageCenterPlusNS
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Evritra.MCP.Core.Engine;
    using Evritra.SimpleTap.AddOns;
    using Evritra.SimpleTapAddOns.MessageCenterPlusNS.Model;
    using Evritra.SimpleTapAddOns.MessageCenterPlusNS.ViewModel;
    using Evritra.TELREVEX.Core.Logging;

    public class MessageCenterPlus_Impl : IPluggableTile, IAddOnInit
    {
        /// <summary>
        /// MinHeight of the MessageCenterPlus Tile.
        /// </summary>
        private const int MinTileHeight = 100;

        /// <summary>
        /// MinWidth of the MessageCenterPlus Tile.
        /// </summary>
        private const int MinTileWidth = 100;

        /// <summary>
        /// Height of the MessageCenterPlus Message grid.
        /// </summary>
        private const int InnerGridHeight = 26;

        /// <summary>
        /// Width of the MessageCenterPlus Message grid.
        /// </summary>
        private const int InnerGridWidth = 26;

        /// <summary>
        /// Margin left value of the MessageCenterPlus Message grid.
        /// </summary>
        private const int InnerGridLeft = 60;

        /// <summary>
        /// Margin Top value of the MessageCenterPlus Message grid.
        /// </summary>
        private const int InnerGridTop = 61;

        /// <summary>
        /// Margin Right value of the MessageCenterPlus Message grid.
        /// </summary>
        private const int InnerGridRight = 12;

        /// <summary>
        /// Margin Bottom value of the MessageCenterPlus Message grid.
        /// </summary>
        private const int InnerGridBottom = 0;

        /// <summary>
        /// Messages Merge Thickness.
        /// </summary>
        private const int tbMsgLeft = 10;

        /// <summary>
        /// Messages Merge Thickness.
        /// </summary>
        private const int tbMsgTop = 5;

        /// <summary>
        /// To set the tooltip message.
        /// </summary>
        private const string StrHoverNewMessages = "HoverNewMessages";

        /// <summary>
        /// To set the tooltip message.
        /// </summary>
        private const string StrHoverTotalMessages = "HoverTotalMessages";

        /// <summary>
        /// Value for IsMessageCenterPlus Installed
        /// </summary>
        private Boolean IsMCPInstalled;

        /// <summary>
        /// Grid element
        /// </summary>
        private static Grid objGrid;

        /// <summary>
        /// IAddOnHost element
        /// </summary>
        private IAddOnHost m_host;

        /// <summary>
        /// MCP view model
        /// </summary>
        private MessagecenterplusViewModel m_MCPViewModel;

        /// <summary>
        /// Collection of Culture related strings
        /// </summary>
        private static StringDictionary TileInfoCollection;

        /// <summary>
        /// Total No of Messages
        /// </summary>
        private static int NoofMessages;

        /// <summary>
        /// Total No of Unread Messages
        /// </summary>
        private static int UnreadMessages;

        /// <summary>
        /// Tile content
        /// </summary>
        private static Grid m_TileContent;

        /// <summary>
        /// Grid element
        /// </summary>
        private static Grid objInnerGrid;

        /// <summary>
        /// Textblock element to hold the message counts
        /// </summary>
        private TextBlock tbnoOfMessages;

        /// <summary>
        /// TextBlock for MCP tooltip
        /// </summary>
        private TextBlock txttooltip;

        /// <summary>
        /// This is event which is fired when Closing the Tile.
        /// </summary>
        public event ClosingUIEventHandler ClosingUI;

        #region IAddOnInit Interface

        /// <summary>
        /// Add-Ons will epose them through this comman entry point. 
        /// </summary>
        /// <param name="host">IAddOnHost Instance</param>
        /// <param name="stringTable">Culture related strings</param>
        /// <returns>True in case of success and false in case of failure</returns>
        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {
            try
            {
                // The table is stored in a static field, so RetrieveCultureInfo can look strings
                // up without an instance.
                TileInfoCollection = stringTable;
                //// To access MessageCenterPlus UI functions
                this.m_host = host;

                // The install check runs once here. IsApplicable and TileContent read this cached
                // value, so installing the application later is not noticed until Initialize runs
                // again.
                this.IsMCPInstalled = MessagecenterplusViewModel.IsMessageCenterPlusInstalled();

                this.m_host.MainWindowShown += new EventHandler(this.OnMainWindowShown);
                this.m_host.MainWindowHidden += new EventHandler(this.OnMainWindowHidden);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }

            // This always reports success. If the install check threw, the failure is only logged
            // and IsMCPInstalled stays false, which hides the tile.
            return true;
        }

        /// <summary>
        /// To initialize MessageCenterPlus tile image
        /// </summary>
        /// <returns>Tile content</returns>
        public Grid InitializationTileImage()
        {
            try
            {
                objInnerGrid.Height = MessageCenterPlus_Impl.InnerGridHeight;
                objInnerGrid.Width = MessageCenterPlus_Impl.InnerGridWidth;
                objInnerGrid.Margin = new Thickness(MessageCenterPlus_Impl.InnerGridLeft, MessageCenterPlus_Impl.InnerGridTop, MessageCenterPlus_Impl.InnerGridRight, MessageCenterPlus_Impl.InnerGridBottom);
                ImageBrush imgbrshObjInassetsImage = new ImageBrush();
            
                imgbrshObjInassetsImage.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(this.StrUri));
                objInnerGrid.Background = imgbrshObjInassetsImage;
                objInnerGrid.VerticalAlignment = VerticalAlignment.Top;
                objInnerGrid.HorizontalAlignment = HorizontalAlignment.Right;
                tbnoOfMessages = new TextBlock();
                // The text comes from the static count left by the last FillMessageCounts, and
                // shows 0 before any fill.
                tbnoOfMessages.Text = NoofMessages.ToString(CultureInfo.CurrentCulture);
                tbnoOfMessages.Margin = new Thickness(MessageCenterPlus_Impl.tbMsgLeft, MessageCenterPlus_Impl.tbMsgTop, 0, 0);
                tbnoOfMessages.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                tbnoOfMessages.FontWeight = FontWeights.Bold;
                objInnerGrid.Children.Add(tbnoOfMessages);

                Grid.SetColumn(tbnoOfMessages, 0);

                objGrid = new Grid();
                objGrid.Height = MessageCenterPlus_Impl.MinTileHeight;
                objGrid.Width = MessageCenterPlus_Impl.MinTileWidth;
                ImageBrush objInnerBrush = new ImageBrush();

                objInnerBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(this.StrUriMCP));
                objGrid.Background = objInnerBrush;
                Grid.SetColumn(objInnerGrid, 0);
               objGrid.VerticalAlignment = VerticalAlignment.Top;
                objGrid.HorizontalAlignment = HorizontalAlignment.Right;
                objGrid.Children.Add(objInnerGrid);
                txttooltip = new TextBlock();

                /* Tooltip settings */
                txttooltip.TextWrapping = TextWrapping.Wrap;
                // The width matches the tile width, so long localized text wraps instead of
                // widening the tooltip.
                txttooltip.Width = MessageCenterPlus_Impl.MinTileWidth;
                // Example: with 3 unread, 10 total, and table entries "new" and "total", the
                // tooltip reads "3 new" on one line and "10 total" on the next. If a key is
                // missing, only the number and a trailing space appear.
                txttooltip.Text = UnreadMessages.ToString(CultureInfo.CurrentCulture) + " " + MessageCenterPlus_Impl.RetrieveCultureInfo(StrHoverNewMessages) + Environment.NewLine + NoofMessages.ToString(CultureInfo.CurrentCulture) + " " + MessageCenterPlus_Impl.RetrieveCultureInfo(StrHoverTotalMessages);
                objGrid.ToolTip = txttooltip;

                // The badge grid is added to the instance the host already holds, not to a new
                // one.
                m_TileContent.Children.Add(objGrid);
                m_TileContent.Height = MessageCenterPlus_Impl.MinTileHeight;
                m_TileContent.Width = MessageCenterPlus_Impl.MinTileWidth;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }

            return m_TileContent;
        }

        /// <summary>
        /// Anything that needs to be reset or saved can be performed here. 
        /// The host will not call any of the methods after Uninitialize has 
        /// been called. All events subscribed must be unregistered.
        /// </summary>
        public void Uninitialize()
        {
            try
            {
                this.SaveUserDetails();

                // m_host is null if Initialize never ran or failed before assigning it.
                if (null != this.m_host)
                {
                    // Removing a newly built delegate works because delegate equality compares the
                    // target and the method, not the instance.
                    this.m_host.MainWindowShown -= new EventHandler(this.OnMainWindowShown);
                    this.m_host.MainWindowHidden -= new EventHandler(this.OnMainWindowHidden);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #endregion IAddOnInit Interface

        #region IPluggableTile Interface        

        #region Properties
        /// <summary>
        /// Gets IsApplicable
        /// </summary>        
        public bool IsApplicable
        {
            get
            {
                if (!this.IsMCPInstalled)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the tile visuals.
        /// </summary>        
        public object TileContent
        {
            get
            {
                try
                {
                    // InitializationTileImage, ShowUI and SaveUserDetails use objInnerGrid
                    // directly, so it is created here before any of them can run.
                    objInnerGrid = new Grid();

                    // The grids are static, so every read of TileContent replaces the grids used
                    // by all instances. The later calls to ShowUI, SaveUserDetails and
                    // op_Completed then act on whichever grids were created last.
                    m_TileContent = new Grid();
                    m_TileContent.Height = MessageCenterPlus_Impl.MinTileHeight;
                    m_TileContent.Width = MessageCenterPlus_Impl.MinTileWidth;

                    if (this.IsMCPInstalled)
                    {
                        Dispatcher mCPTileDispatcher = Application.Current.Dispatcher;
                        // The queued work runs later on the UI thread at Send priority, so this
                        // getter first returns the empty grid created above.
                        // InitializationTileImage later adds the badge into that same static grid
                        // instance, which is why the host's copy fills in. Anything that swaps
                        // m_TileContent for a new Grid before the lambda runs would leave the host
                        // holding a grid that never gets filled.
                        mCPTileDispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
                        {

                            // The engine-backed view model is built on the UI thread together with
                            // the counts it feeds. FillMessageCounts needs m_MCPViewModel set
                            // before it runs.
                            CMessageEngine mCPMessageEngine = new CMessageEngine();
                            m_MCPViewModel = new MessagecenterplusViewModel(mCPMessageEngine);
                            this.FillMessageCounts();
                            // This returns the same m_TileContent instance it filled, so the
                            // assignment keeps the reference unchanged.
                            m_TileContent = this.InitializationTileImage();
                        }
                        ), DispatcherPriority.Send);
                     }
                }
                catch (Exception ex)
                {
                    CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
                }

                return m_TileContent;
            }            
        }
        #endregion Properties

        #region methods

        /// <summary>
        /// Gets the UI content to be shown when the tile is activated or
        /// when another part of the application requests the tile to show
        /// itself. This will be called every time the tile needed to be 
        /// shown. The contained can be kept alive and reused if necessary.
        /// </summary>
        /// <param name="containerRect">
        /// Gets the UI container rectangle where this UI can be drawn.
        /// </param>
        /// <param name="tileRect">
        /// Gets position and size of the tile where the UI will be drawn.
        /// </param>
        /// <returns>
        /// Return a WPF visual to be shown as tile UI or null to ignore. The
        /// UI element will be measured after calling this method.
        /// </returns>        
        public Control ShowUI(Rect containerRect, Rect tileRect)
        {
            MessageCenterPlusUI mCPUI = null;

            try
            {
                mCPUI = new MessageCenterPlusUI();
                // The count badge stays hidden while the message panel is open.
                MessageCenterPlus_Impl.objInnerGrid.Visibility = System.Windows.Visibility.Collapsed;

                // The view model is null after SaveUserDetails has run, so the panel gets a new
                // one here.
                if (this.m_MCPViewModel == null)
                {
                    this.m_MCPViewModel = new MessagecenterplusViewModel();
                }

                // Messages are fetched on every show, so the panel never reuses a list from an
                // earlier opening.
                this.m_MCPViewModel.FetchMessages();
                mCPUI.DataContext = this.m_MCPViewModel;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }

            return mCPUI;
        }

        /// <summary>
        /// Gets a value indicating where the UI is needed to be shown. The tile
        /// UI will be placed in the indicated layer.
        /// </summary>        
        public Container UIContainer
        {
            get
            {
                return Container.MessageContent;
            }
        }

        /// <summary>
        /// Gets the position of the tile. This is relative position and
        /// depends on the UIContainer value.
        /// </summary>         
        public Position UIPosition
        {
            get
            {
                return Position.BottomLeft;
            }
        }

        /// <summary>
        /// Gets the tile background fill brush.
        /// </summary>        
        public Brush UIFill
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the tile background border brush.
        /// </summary>     
        public Brush UIStroke
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the tile background border thickness.
        /// </summary>  
        public double UIStrokeThickness
        {
            // NaN leaves the border thickness to the host's default, matching the null fill and
            // stroke above.
            get { return double.NaN; }
        }

        /// <summary>
        /// Gets called after the tile's UI is measured so the add-on can
        /// adjust the position/size.
        /// </summary>
        /// <param name="tileRect">the containing rectangle</param>
        /// <param name="tileUIRect">the measured UI dimension</param>
        public void AdjustUI(Rect tileRect, Rect tileUIRect)
        {
        }

        /// <summary>
        /// Notifies that the UI is no longer needed to be shown.
        /// </summary>
        public void HideUI()
        {
            this.SaveUserDetails();
        }
        #endregion methods

        #endregion IPluggableTile Interface

        /// <summary>
        /// Saving the details of user
        /// </summary>
        public void SaveUserDetails()
        {
            try
            {
                if (this.m_MCPViewModel.OriginalMessages.Count > 0)
                {
                    // Read times are saved first, and only then are the messages loaded again and
                    // counted.
                    this.m_MCPViewModel.SaveTimestamps();
                    Dispatcher mCPTileDispatcher = Application.Current.Dispatcher;
                    // The recount is queued rather than run inline. op_Completed pushes the new
                    // total into the badge only after the queued work has finished.
                    DispatcherOperation op = mCPTileDispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
                    {

                        // When this method runs on the UI thread, the queued lambda only runs
                        // after the field has been cleared below. It then builds a view model
                        // without an engine instead of reusing the one that was just saved.
                        if (this.m_MCPViewModel == null)
                        {
                            this.m_MCPViewModel = new MessagecenterplusViewModel();
                        }

                        this.FillMessageCounts();
                   
                    }
                    ), DispatcherPriority.Send);
                    // The handler is attached after BeginInvoke returns. A DispatcherOperation
                    // that has already completed still raises Completed for handlers added late,
                    // so the badge update is not lost.
                    op.Completed += new EventHandler(this.op_Completed);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }

            // This undoes the collapse done in ShowUI, so the badge shows again once the panel
            // closes, even if saving failed.
            objInnerGrid.Visibility = System.Windows.Visibility.Visible;
            // The view model is dropped on every close, so the next ShowUI or TileContent builds a
            // fresh one.
            this.m_MCPViewModel = null;
        }

        /// <summary>
        /// Message counts
        /// </summary>
        private void op_Completed(object sender, EventArgs e)
        {
            // The text is cleared before it is set, so the binding target always sees a change
            // even when the count is unchanged.
            tbnoOfMessages.Text = "";
            tbnoOfMessages.Text = NoofMessages.ToString(CultureInfo.CurrentCulture);
            txttooltip.Text = UnreadMessages.ToString(CultureInfo.CurrentCulture) + " " + MessageCenterPlus_Impl.RetrieveCultureInfo(StrHoverNewMessages) + Environment.NewLine + NoofMessages.ToString(CultureInfo.CurrentCulture) + " " + MessageCenterPlus_Impl.RetrieveCultureInfo(StrHoverTotalMessages);
        }

        /// <summary>
        /// To Fill the MCP messages.
        /// </summary>
        public void FillMessageCounts()
        {
            try
            {
                MessagecenterplusMessage messageCenterPlusMsgs = new MessagecenterplusMessage();
                // The raw list is kept on the view model, because SaveUserDetails checks its Count
                // to decide whether anything needs saving.
                this.m_MCPViewModel.OriginalMessages = messageCenterPlusMsgs.GetMessages();
                this.m_MCPViewModel.GetMessageCenterPlusMessages(this.m_MCPViewModel.OriginalMessages);
                // Both counts are static, so every instance and the tooltip read the last values
                // stored here.
                NoofMessages = this.m_MCPViewModel.MessageCount;
                UnreadMessages = this.m_MCPViewModel.UnReadMessageCount;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// This event is fired when the main SimpleTap window is shown
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="args">The event args</param>
        private void OnMainWindowShown(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// This event is fired when the main SimpleTap window is hidden
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="args">The event args</param>
        private void OnMainWindowHidden(object sender, EventArgs args)
        {
        }       

        /// <summary>
        /// Raises ClosingUI event
        /// </summary>
        /// <param name="args">Specifies the event args</param> 
        protected void OnClosingUI(ClosingUIEventArgs args)
        {
            // Raising the event is skipped when no handler is attached.
            if (this.ClosingUI != null)
            {
                this.ClosingUI(this, args);
            }
        }

        private string value64 = string.Empty;
        private String StrUri = "pack://application:,,,/MessageCenterPlus;component/Images/yellowblank.png";
        private String StrUriMCP = "pack://application:,,,/MessageCenterPlus;component/Images/MessageCenterPlus.png";

        /// <summary> 
        /// Description for RetrieveCultureInfo
        /// </summary> 
        /// <param name="nodeName"> The param nodeName</param>
        /// <returns> RetrieveCultureInfo </returns>
        public static string RetrieveCultureInfo(string nodeName)
        {
            string returnValue = string.Empty;
           
            try
            {
                // This returns an empty string when the table is empty or lacks the key, so
                // callers never get null from a lookup that succeeds.
                if (TileInfoCollection.Count > 0 && TileInfoCollection.ContainsKey(nodeName))
                {
                    returnValue = TileInfoCollection[nodeName].ToString();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }

            return returnValue;
        }
    }
}
