/*
 * Drives a WPF view that pages through message-center messages one at a time, shown in a hosted
 * Windows Forms message control. FetchMessages loads the full list on the application dispatcher
 * into OriginalMessages, and GetMessageCenterPlusMessages filters out messages flagged
 * do-not-show-again into Messages. The Completed callback then binds the current message and sets
 * InitializationState, after which every refilter rebinds at once. MsgCounter is the shared
 * zero-based index into Messages used by navigation, dismissal and binding, and Counter shows it
 * one-based. Viewing a message stamps its LastShown policy and dismissing sets DoNotShowAgain, and
 * SaveTimestamps passes the originals with these changes to SaveMessages. Layout follows the
 * primary screen width, and the settings tool is started from a path that
 * IsMessageCenterPlusInstalled finds and stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Evritra.MCP.Core.Engine;
using Evritra.MCP.Core.Message;
using Evritra.MCP.Core.MessageControl;
using Evritra.SimpleTapAddOns.Commands;
using Evritra.SimpleTapAddOns.MessageCenterPlusNS.Model;
using Evritra.TELREVEX.Core.Logging;
using System.Diagnostics;

namespace Evritra.SimpleTapAddOns.MessageCenterPlusNS.ViewModel
{
    /// <summary>
    /// Both constructors load localized labels and create the message control. The one taking an
    /// engine also stores that engine in a static field of MessagecenterplusMessage, so every
    /// MessagecenterplusMessage created later shares it.
    /// </summary>
    public class MessagecenterplusViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// Resource keys read through RetrieveCultureInfo. ShowingText, Previous, Next, Settings
        /// and DismissText are also passed to OnPropertyChanged as property names, so renaming one
        /// of these constants changes both the resource looked up and the notification raised.
        /// </summary>
        private const string StrShowingText = "ShowingText";
        private const string StrOfText = "Of";
        private const string StrPrevious = "Previous";
        private const string StrNext = "Next";
        private const string StrSettings = "Settings";
        private const string StrNewMessageHeading = "NewMessageHeader";
        private const string StrHeaderText = "MCPHeader";
        private const string StrDismissText = "DismissText";

        /// <summary>
        /// Default for SettingsOption; Initializeviewdata overwrites the field's initial value with
        /// this.
        /// </summary>
        private const string StrSettingsOption = "/page=basic";

        private const string StrNoMessage = "NoMessage";
        /// <summary>
        /// Values of SelectedOption that start a dismissal; any other value only raises the change
        /// notification.
        /// </summary>
        private const string StrDismissOne = "dismissone";
        private const string StrDismissAll = "dismissall";
        private const string StrNoMessageText = "NoMessage";

        /// <summary>
        /// Resource key whose text holds comma-separated key:value pairs, parsed by
        /// GetDismissMessages.
        /// </summary>
        private const string StrDismissBoxItems = "DismissBoxItems";

        //Retreive Message Center Path
        private const string StrMCPLaunchPath = "MCPLaunchPath";
        /// <summary>
        /// These two keys are looked up as resources, and the localized values become the registry
        /// location read by IsMessageCenterPlusInstalled.
        /// </summary>
        private const string StrMCPKey = "MCPKey";

        //Font sizes
        private const int WideScreenThresholdWidth = 1400;
        /// <summary>
        /// Main values apply when the primary screen is wider than WideScreenThresholdWidth (1400),
        /// and Alternate values otherwise. Font sizes are in points and are turned into pixels in
        /// BindToViewer.
        /// </summary>
        private const float MainScreenfontSize = 11f;
        private const int MainScreenWidth = 510;
        private const int MainScreenHeight = 355;
        private const int MainScreenGridHeight = 505;
        private const int MainScreenGridWidth = 530;
        private const float AlternateScreenfontSize = 9f;
        private const int AlternateScreenWidth = 383;
        private const int AlternateScreenHeight = 272;
        private const int AlternateScreenGridHeight = 420;
        private const int AlternateScreenGridWidth = 403;
        /// <summary>
        /// Grid size used when there is no message to show.
        /// </summary>
        private const int MinGridHeight = 400;
        private const int MinGridWidth = 400;

         //MCP Config
        private const string StrMCPConfig = "\\MCPConfig.exe";
        /// <summary>
        /// Font family applied to the message control in BindToViewer.
        /// </summary>
        private const string StrVerdana = "Verdana";
        #endregion

        #region MemVariables
        /// <summary>
        /// Messages is the filtered list that MsgCounter indexes. OriginalMessages is the full
        /// loaded list whose policies are edited and later passed on for saving.
        /// </summary>
        private ObservableCollection<CMessage> m_Messages;
        private ArrayList m_OriginalMessages;
        /// <summary>
        /// The message currently shown, held as object and cast to CMessage wherever it is used.
        /// </summary>
        private object m_DisplayMessage;

        private Visibility m_MainGridVisible = Visibility.Collapsed;
        private Visibility m_NoMessageGridVisible;

        private string m_DismissText;
        private string m_HeaderText;

        /// <summary>
        /// False until the first fetch completes. While it is false, GetMessageCenterPlusMessages
        /// does not bind, and oop_Completed does the first bind instead.
        /// </summary>
        private bool m_InitializationState;
        private RelayCommand m_NavigateForward;
        private RelayCommand m_NavigateBack;
        private RelayCommand m_SettingsCommand;
        private int m_UnReadMessageCount;
        private int m_MessageCount ;
        private string m_NoMessage;
        private CMessageControl m_MyControl;
        private double m_GridHeight = 400;
        private double m_GridWidth = 400;   //default to 400 for widget size

        private string m_SettingsHeading;
        /// <summary>
        /// Zero-based index into m_Messages of the shown message.
        /// </summary>
        private int m_msgCounter;
        private string m_ShowingText;
        private string m_OfText;
        private string m_Previous;
        private string m_Next;
        private string m_Settings;

        private double m_UserControlHeight = 410;
        private double m_UserControlWidth = 410;

        private Visibility m_GridVisibility = Visibility.Collapsed;

        /// <summary>
        /// Windows Forms message control created once per instance; binding sets MyControl to this
        /// same object.
        /// </summary>
        private CMessageControl msgViewer;
        private string m_NewMessage;
        private string m_NewMessageHeading;
        /// <summary>
        /// Returned by SelectedOption's getter; its setter never changes it.
        /// </summary>
        private string m_SelectedOption = "dismissdefault";
        /// <summary>
        /// Created empty in Initializeviewdata and filled by GetDismissMessages. A second call on
        /// the same instance adds the same keys again, and the call stops at the first duplicate.
        /// </summary>
        private Dictionary<string, string> ComboDismiss;
        /// <summary>
        /// The switch passed to the settings tool.
        /// </summary>
        private string m_StartApplication = "-startapplication";
        /// <summary>
        /// Replaced with StrSettingsOption during Initializeviewdata.
        /// </summary>
        private string m_SettingOption = "page=basic";
        /// <summary>
        /// WPF host for the Windows Forms control; its Child and size are set after a bind or a
        /// dismissal.
        /// </summary>
        private WindowsFormsHost m_MyContainer;
        /// <summary>
        /// Dispatcher operation started by FetchMessages, kept so that its Completed event can be
        /// handled.
        /// </summary>
        private DispatcherOperation oop;

        private Visibility m_IsComboVisible;

        //Check whether MCP is present.
        private static string MCPLaunchPath;
        #endregion

        #region Constructor

        /// <summary>
        /// The engine goes into a static field, so every MessagecenterplusMessage created later,
        /// including those in FetchMessages and SaveTimestamps, shares it.
        /// </summary>
        public MessagecenterplusViewModel(CMessageEngine CMessageEngineObj)
        {
            MessagecenterplusMessage.m_engine = CMessageEngineObj;
            Initializeviewdata();
        }

        /// <summary>
        /// Loads the localized labels and creates the message control, the host and the empty
        /// dismiss dictionary. An exception is logged and the steps after the failing one are
        /// skipped, so msgViewer or ComboDismiss may then still be null.
        /// </summary>
        private void Initializeviewdata()
        {
            try
            {
                ShowingText = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrShowingText);
                OfText = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrOfText);
                Previous = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrPrevious);
                Next = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrNext);
                Settings = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrSettings);
                MainGridVisible = Visibility.Collapsed;
                NoMessageGridVisible = Visibility.Collapsed;
                NewMessageHeading = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrNewMessageHeading);
                HeaderText = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrHeaderText);
                DismissText = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrDismissText);
                // CreateMessageControl is called on the engine type, so this step does not use the
                // engine passed to the other constructor.
                msgViewer = CMessageEngine.CreateMessageControl();
                m_MyContainer = new WindowsFormsHost();
                ComboDismiss = new Dictionary<String, String>();
                SettingsOption = MessagecenterplusViewModel.StrSettingsOption;
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        /// <summary>
        /// Used by DismissMessageTranslation. It picks UserControlHeight and UserControlWidth from
        /// MessageCount and the primary screen width, and uses 405 by 405 when there are no
        /// messages.
        /// </summary>
        public MessagecenterplusViewModel()
        {
            try
            {
                Initializeviewdata();
                double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;

                if (MessageCount > 0)
                {
                    // first check for width of Desktop screen

                    if (primaryScreenWidth > WideScreenThresholdWidth)
                    {
                        UserControlHeight = 510;
                        UserControlWidth = 535;
                    }
                    else
                    {
                        UserControlHeight = 425;
                        UserControlWidth = 408;
                    }
                }
                else
                {
                    UserControlHeight = 405;
                    UserControlWidth = 405;
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// Created on first use and cached, so the view always binds to the same command instance.
        /// </summary>
        public RelayCommand NavigateBack
        {
            get { return m_NavigateBack ?? (m_NavigateBack = new RelayCommand(param => this.NavigatePrevious())); }
        }

        /// <summary>
        /// Moves one message back and does nothing at index 0, so it never wraps around. It shows
        /// the message, collapses the dismiss combo when HideDoNotShow is set, stamps LastShown,
        /// and assigns Counter.
        /// </summary>
        private void NavigatePrevious()
        {
            try
            {
                if (MsgCounter > 0)
                {
                    MsgCounter -= 1;
                    DisplayMessage = Messages[MsgCounter];
                    msgViewer.CurrentMessage = (CMessage)DisplayMessage;
                    if (((CMessage)DisplayMessage).HideDoNotShow)
                        IsComboVisible = Visibility.Collapsed;
                    else
                        IsComboVisible = Visibility.Visible;

                    ModifyTimeStamps();
                    // Counter's setter writes the same value back to MsgCounter; this step raises
                    // the Counter notification so the one-based position label updates.
                    Counter = MsgCounter;
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        public RelayCommand NavigateForward
        {
            get { return m_NavigateForward ?? (m_NavigateForward = new RelayCommand(param => this.NavigateMessageForward())); }
        }

        /// <summary>
        /// Mirrors NavigatePrevious but stops at MessageCount - 1: with 3 messages it goes no
        /// further than index 2.
        /// </summary>
        private void NavigateMessageForward()
        {
            try
            {
                if (MsgCounter < (MessageCount - 1))
                {
                    MsgCounter += 1;
                    DisplayMessage = Messages[MsgCounter];
                    msgViewer.CurrentMessage = (CMessage)DisplayMessage;
                    if (((CMessage)DisplayMessage).HideDoNotShow)
                        IsComboVisible = Visibility.Collapsed;
                    else
                        IsComboVisible = Visibility.Visible;

                    ModifyTimeStamps();
                    Counter = MsgCounter;
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        /// <summary>
        /// Finds the displayed message in OriginalMessages with == and sets LastShown on its
        /// McpUser policy to the current time, writing the policy back with AddPolicy. Once
        /// LastShown is set, the next filter no longer counts that message as unread.
        /// </summary>
        private void ModifyTimeStamps()
        {
            try
            {
                foreach (CMessage message in OriginalMessages)
                {
                    if (message == (CMessage)DisplayMessage)
                    {
                        CMessagePolicy MyPolicy = message.GetPolicy(CMessage.McpUser);
                        MyPolicy.LastShown = DateTime.Now;
                        message.AddPolicy(MyPolicy);
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        /// <summary>
        /// Marks the shown message do-not-show-again, hides its dismiss combo, moves the index,
        /// refilters and rehosts the control. The index step pairs with the refilter, which lowers
        /// a non-zero MsgCounter by one. With 3 messages at index 1, the index goes to 2, the
        /// dismissed message drops out, and index 1 then holds the message that followed it.
        /// </summary>
        private void DismissCurrentMessage()
        {
            try
            {
                if (OriginalMessages != null && OriginalMessages.Count > 0)
                {
                    foreach (CMessage message in OriginalMessages)
                    {
                        if (message == (CMessage)DisplayMessage)
                        {
                            CMessagePolicy MyPolicy = message.GetPolicy(CMessage.McpUser);
                            MyPolicy.DoNotShowAgain = true;
                            message.AddPolicy(MyPolicy);
                            message.HideDoNotShow = true; //to hide donotshow.

                            if (MsgCounter < MessageCount - 1)
                            {
                                MsgCounter += 1;
                            }
                            else if (MsgCounter == (MessageCount - 1))
                            {
                                MsgCounter = 0;
                            }

                            // Rebuilds Messages from the originals; when InitializationState is
                            // true, this call also rebinds the viewer.
                            GetMessageCenterPlusMessages(OriginalMessages);

                            if (MyControl != null)
                            {
                                MyContainer.Child = MyControl;
                            }

                            MyContainer.Height = MyControl.Height;
                            MyContainer.Width = MyControl.Width;

                            // Stops after the first match, because the list has already been
                            // refiltered.
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        /// <summary>
        /// Sets DoNotShowAgain on every original message whose HideDoNotShow is false and leaves
        /// the others unchanged. MsgCounter is not reset here, so the refilter's one-step decrement
        /// and BindToViewer's range check decide which message stays shown. When nothing is left,
        /// BindToViewer switches to the no-message grid.
        /// </summary>
        private void DismissAllMessages()
        {
            try
            {
                foreach (CMessage message in OriginalMessages)
                {
                    //to dismiss only unread messages
                    if (message.HideDoNotShow == false)
                    {
                        CMessagePolicy MyPolicy = message.GetPolicy(CMessage.McpUser);
                        MyPolicy.DoNotShowAgain = true;
                        message.AddPolicy(MyPolicy);
                    }
                }
                GetMessageCenterPlusMessages(OriginalMessages);

                if (MyControl != null)
                {
                    MyContainer.Child = MyControl;
                }
                MyContainer.Height = MyControl.Height;
                MyContainer.Width = MyControl.Width;
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        #endregion

        #region Properties

        public ObservableCollection<CMessage> Messages
        {
            get { return m_Messages; }
            set
            {
                m_Messages = value;
            }
        }

        public ArrayList OriginalMessages
        {
            get { return m_OriginalMessages; }
            set { m_OriginalMessages = value; }
        }

        /// <summary>
        /// Count of listed messages whose policy has no LastShown; it is recomputed from zero on
        /// every filter.
        /// </summary>
        public int UnReadMessageCount
        {
            get
            {
                return m_UnReadMessageCount;
            }
            set
            {
                m_UnReadMessageCount = value;
                OnPropertyChanged("UnReadMessageCount");
            }
        }

        public int MessageCount
        {
            get
            {
                return m_MessageCount;
            }
            set
            {
                m_MessageCount = value;
                OnPropertyChanged("MessageCount");
            }
        }

        /// <summary>
        /// The setter ignores the assigned value and always stores the localized NoMessage
        /// resource.
        /// </summary>
        public string NoMessage
        {
            get
            {
                return m_NoMessage;
            }
            set
            {
                m_NoMessage = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrNoMessage);
                OnPropertyChanged("NoMessage");
            }
        }

        public object DisplayMessage
        {
            get { return m_DisplayMessage; }
            set
            {
                m_DisplayMessage = value;
                OnPropertyChanged("DisplayMessage");
            }
        }

        public string SettingsHeading
        {
            get
            {
                return m_SettingsHeading;
            }
            set
            {
                m_SettingsHeading = value;
                OnPropertyChanged("SettingsHeading");
            }
        }

        /// <summary>
        /// Setting dismissone or dismissall runs the matching dismissal, and other values only
        /// raise the notification. The value is never stored, so after the notification the view
        /// reads back the initial dismissdefault.
        /// </summary>
        public string SelectedOption
        {
            get
            {
                return m_SelectedOption;
            }

            set
            {
                try
                {
                    if (value == MessagecenterplusViewModel.StrDismissOne)
                    {
                        DismissCurrentMessage();
                    }
                    if (value == MessagecenterplusViewModel.StrDismissAll)
                    {
                        DismissAllMessages();
                    }
                    
                    OnPropertyChanged("SelectedOption");
                }
                catch (Exception e)
                {
                    CLog.writeException(e.Message, e.TargetSite.ToString(), e);
                }
            }
        }

        //dictionary for collecting translated values for combo box
        public static Dictionary<string, string> DismissMessageTranslation
            {
                // Builds a new view model through the parameterless constructor on every read, so
                // each read gets a freshly parsed dictionary. Returns null when an exception
                // reaches this handler.
                get
                {
                    Dictionary<String, String> ComboDismiss = null;
                    try
                    {
                        MessagecenterplusViewModel msgCenter = new MessagecenterplusViewModel();
                        ComboDismiss = msgCenter.GetDismissMessages();
                    }
                    catch (Exception e)
                    {
                        CLog.writeException(e.Message, e.TargetSite.ToString(), e);
                    }
                    return ComboDismiss;
                }
            }

        /// <summary>
        /// Queues the load on the application's dispatcher at Send priority, so it runs on that
        /// dispatcher's thread and this method returns before the load finishes. The delegate fills
        /// OriginalMessages and the filtered list, and binding is left to oop_Completed.
        /// </summary>
        public void FetchMessages()
        {
            try
            {
                oop = Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (ThreadStart)delegate
                                                                                                             {
                                                                                                           MessagecenterplusMessage msg = new MessagecenterplusMessage();
                                                                                                           OriginalMessages = msg.GetMessages();
                                                                                                           GetMessageCenterPlusMessages(OriginalMessages);
                                                                                                       });
                // The handler is attached after queuing; the first bind and InitializationState
                // wait for this event.
                oop.Completed += new EventHandler(oop_Completed);
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        /// <summary>
        /// Binds the current message, hosts the control at the control's own size, and then sets
        /// InitializationState so later refilters bind at once. Hosting is skipped while MyControl
        /// is null, which is the case when no message has been bound yet.
        /// </summary>
        private void oop_Completed(object sender, EventArgs e)
        {
            try
            {
                BindToViewer();
                if (MyControl != null)
                {
                    MyContainer.Child = MyControl;
                    MyContainer.Height = MyControl.Height;
                    MyContainer.Width = MyControl.Width;
                }
                InitializationState = true;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// This method which sets up UnReadMessageCount by filtering out DoNotShowAgaing Messages.
        /// These will not be displayed to the user.
        /// </summary>
        /// <param name="originalMessages"></param>
        public void GetMessageCenterPlusMessages(ArrayList originalMessages)
        {
            // Starts from a new collection on every call, and the Messages setter raises no
            // notification of its own. The view therefore sees new contents only through the other
            // properties this method and BindToViewer change.
            try
            {
                Messages = new ObservableCollection<CMessage>();
                UnReadMessageCount = 0;
                foreach (CMessage message in originalMessages)
                {
                    CMessagePolicy policy = message.GetPolicy(CMessage.McpUser);
                    // Only messages not flagged do-not-show-again are kept, and among those a null
                    // LastShown counts as unread.
                    if (policy.DoNotShowAgain == false)
                    {
                        if (policy.LastShown == null)
                        {
                            UnReadMessageCount += 1;
                        }
                        Messages.Add(message);
                    }
                }
                MessageCount = Messages.Count;
                // Assigning Counter writes MsgCounter: an index of 0 stays 0, and any other index
                // drops by one. This keeps the position right after DismissCurrentMessage advances
                // the index and the dismissed message leaves the list.
                if (MsgCounter == 0)
                {
                    Counter = MsgCounter;
                }
                else
                {
                    Counter = MsgCounter - 1;
                }
                if (InitializationState)
                {
                    BindToViewer();
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        public CMessageControl MyControl
        {
            get
            {
                return m_MyControl;
            }
            set
            {
                m_MyControl = value;
                OnPropertyChanged("MyControl");
            }
        }

        /// <summary>
        /// Hands the full original list, carrying the LastShown and DoNotShowAgain changes made by
        /// navigation and dismissal, to a new MessagecenterplusMessage for SaveMessages.
        /// </summary>
        public void SaveTimestamps()
        {
            try
            {
                MessagecenterplusMessage msgCenterMessages = new MessagecenterplusMessage();
                msgCenterMessages.SaveMessages(OriginalMessages);
                msgCenterMessages = null;
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }


        /// <summary>
        /// Shows Messages[MsgCounter], first resetting the index to 0 when it is past the end (for
        /// example after a refilter shrank the list), stamps the message as shown, and sizes the
        /// control and grids by screen width. With no messages it collapses the main grid and shows
        /// the no-message grid at 400 by 400.
        /// </summary>
        public void BindToViewer()
        {
            try
            {
                if (MessageCount > 0)
                {
                    if (MsgCounter >= MessageCount)
                    {
                        MsgCounter = 0;
                    }
                    DisplayMessage = Messages[MsgCounter];
                    msgViewer.CurrentMessage = (CMessage)DisplayMessage;

                    ModifyTimeStamps();

                    if(((CMessage)DisplayMessage).HideDoNotShow)
                    IsComboVisible = Visibility.Collapsed;
                    else
                    IsComboVisible = Visibility.Visible;

                    double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;
                    float fontSize;
                    // Screens wider than 1400 pixels get a 510 by 355 control in a 530 by 505
                    // grid; other screens get 383 by 272 in 403 by 420.
                    if (primaryScreenWidth > WideScreenThresholdWidth)
                    {
                                fontSize = MainScreenfontSize;
                                msgViewer.Size = new System.Drawing.Size(MainScreenWidth, MainScreenHeight);
                                GridHeight = MainScreenGridHeight;
                                GridWidth = MainScreenGridWidth;
                                GridVisibility = Visibility.Visible;
                                MainGridVisible = Visibility.Visible;
                    }
                    else    //Alternate Screen Case
                    {
                        fontSize = AlternateScreenfontSize;
                        msgViewer.Size = new System.Drawing.Size(AlternateScreenWidth, AlternateScreenHeight);
                        GridHeight = AlternateScreenGridHeight;
                        GridWidth = AlternateScreenGridWidth;
                        GridVisibility = Visibility.Visible;
                        MainGridVisible = Visibility.Visible;
                    }

                    // Converts points to pixels at 4/3 pixels per point: 11 points gives about
                    // 14.67 pixels, and 9 points gives 12.
                    msgViewer.Font = new Font(StrVerdana, fontSize * 4 / 3, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, (byte)0);
                    // MyControl is assigned only after the size and font are set, so its
                    // notification carries the finished control.
                    MyControl = msgViewer;
                }
                else
                {
                    MainGridVisible = Visibility.Collapsed;
                    NoMessageGridVisible = Visibility.Visible;
                    GridHeight = MinGridHeight;
                    GridWidth = MinGridWidth;
                    GridVisibility = Visibility.Collapsed;
                    NoMessage = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrNoMessage);
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }

        }

        /// <summary>
        /// Zero-based index of the shown message within Messages. Navigation keeps it in
        /// 0..MessageCount-1, and BindToViewer resets it to 0 when it runs past the end.
        /// </summary>
        public int MsgCounter
        {
            get
            {
                return m_msgCounter;
            }
            set
            {
                m_msgCounter = value;
                OnPropertyChanged("MsgCounter");
            }
        }

        /// <summary>
        /// One-based position for display, or 0 when there are no messages, so index 2 shows as 3.
        /// The setter takes a zero-based index and passes it straight to MsgCounter, so the getter
        /// and setter differ by one.
        /// </summary>
        public int Counter
        {
            get
            {
                if (MessageCount == 0)
                {
                    return 0;
                }
                return (MsgCounter + 1);
            }
            set
            {
                MsgCounter = value;
                OnPropertyChanged("Counter");
            }
        }


        public string HeaderText
        {
            get
            {
                return m_HeaderText;
            }
            set
            {
                m_HeaderText = value;
                OnPropertyChanged("HeaderText");
            }
        }

        public string DismissText
        {
            get
            {
                return m_DismissText;
            }
            set
            {
                m_DismissText = value;
                OnPropertyChanged(MessagecenterplusViewModel.StrDismissText);
            }
        }

        public string NewMessageHeading
        {
            get { return m_NewMessageHeading; }
            set
            {
                m_NewMessageHeading = value;
                OnPropertyChanged("NewMessageHeading");
            }
        }

        /// <summary>
        /// Raises no change notification, and only GetMessageCenterPlusMessages reads it.
        /// </summary>
        public bool InitializationState
        {
            get { return m_InitializationState; }
            set { m_InitializationState = value; }
        }

        public string ShowingText
        {
            get
            {
                return m_ShowingText;
            }
            set
            {
                m_ShowingText = value;
                OnPropertyChanged(MessagecenterplusViewModel.StrShowingText);
            }
        }

        public string OfText
        {
            get { return m_OfText; }
            set
            {
                m_OfText = value;
                OnPropertyChanged("OfText");
            }
        }

        public string Previous
        {
            get { return m_Previous; }
            set
            {
                m_Previous = value;
                OnPropertyChanged(MessagecenterplusViewModel.StrPrevious);
            }
        }

        public string Next
        {
            get { return m_Next; }
            set
            {
                m_Next = value;
                OnPropertyChanged(MessagecenterplusViewModel.StrNext);
            }
        }

        public string Settings
        {
            get { return m_Settings; }
            set
            {
                m_Settings = value;
                OnPropertyChanged(MessagecenterplusViewModel.StrSettings);
            }
        }

        public string NewMessage
        {
            get { return m_NewMessage; }
            set
            {
                m_NewMessage = value;
                OnPropertyChanged("NewMessage");
            }
        }

        public WindowsFormsHost MyContainer
        {
            get { return m_MyContainer; }
            set
            {
                m_MyContainer = value;
                OnPropertyChanged("MyContainer");
            }
        }

        //Get Messages Translation
        public Dictionary<string, string> GetDismissMessages()
        {
            // Parses comma-separated key:value pairs and trims both sides, so "k1: One, k2: Two"
            // gives k1 to One and k2 to Two. A pair without a colon, or a key already present,
            // throws inside the loop; the error is logged and the pairs added so far are returned.
            // This split is outside the try, so a null resource throws to the caller.
            string resourceMessages = MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrDismissBoxItems);
            string[] MultipleMessages = resourceMessages.Split(',');
            try
            {
                foreach (string singleMessage in MultipleMessages)
                {
                    string[] s = singleMessage.Split(':');
                    ComboDismiss.Add(s[0].Trim(), s[1].Trim());
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
            return ComboDismiss;
        }

        public Visibility MainGridVisible
        {
            get { return m_MainGridVisible; }
            set
            {
                m_MainGridVisible = value;
                OnPropertyChanged("MainGridVisible");
            }
        }

        public Visibility NoMessageGridVisible
        {
            get
            {
                return m_NoMessageGridVisible;
            }
            set
            {
                m_NoMessageGridVisible = value;
                OnPropertyChanged("NoMessageGridVisible");
            }
        }

        /// <summary>
        /// Outer grid size set by BindToViewer; it starts at 400 by 400.
        /// </summary>
        public double GridHeight
        {
            get
            {
                return m_GridHeight;
            }
            set
            {
                m_GridHeight = value;
                OnPropertyChanged("GridHeight");
            }
        }

        public double GridWidth
        {
            get { return m_GridWidth; }
            set
            {
                m_GridWidth = value;
                OnPropertyChanged("GridWidth");
            }
        }

        /// <summary>
        /// Control size chosen by the parameterless constructor; it starts at 410 by 410.
        /// </summary>
        public double UserControlHeight
        {
            get { return m_UserControlHeight; }
            set
            {
                m_UserControlHeight = value;
                OnPropertyChanged("UserControlHeight");
            }
        }

        public double UserControlWidth
        {
            get { return m_UserControlWidth; }
            set
            {
                m_UserControlWidth = value;
                OnPropertyChanged("UserControlWidth");
            }
        }

        public Visibility GridVisibility
        {
            get { return m_GridVisibility; }
            set
            {
                m_GridVisibility = value;
                OnPropertyChanged("GridVisibility");
            }
        }

        /// <summary>
        /// Reads the install path from the registry and appends \MCPConfig.exe, so a path ending in
        /// Tools becomes Tools\MCPConfig.exe. Returns true only when that file exists. The combined
        /// path is kept in the static MCPLaunchPath, which LaunchSettings uses. An empty registry
        /// value leaves an earlier MCPLaunchPath unchanged.
        /// </summary>
        public static bool IsMessageCenterPlusInstalled()
        {
            bool IsInstalled = false;
            try
            {
                RegistryInfo reg = new RegistryInfo();
                string MCPInstallPath = reg.GetLaunchPath(MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrMCPLaunchPath), MessageCenterPlus_Impl.RetrieveCultureInfo(MessagecenterplusViewModel.StrMCPKey));

                if (!String.IsNullOrEmpty(MCPInstallPath))
                {
                    MCPLaunchPath = MCPInstallPath + MessagecenterplusViewModel.StrMCPConfig;

                    if (MCPLaunchPath != null && File.Exists(MCPLaunchPath))
                    {
                        IsInstalled = true;
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
            return IsInstalled;
        }

        #endregion

        #region Command Methods


        /// <summary>
        /// The command parameter is cast to string, so the view has to pass text or null.
        /// </summary>
        public RelayCommand SettingsCommand
        {
            get { return m_SettingsCommand ?? (m_SettingsCommand = new RelayCommand(parameter => this.LaunchSettings((string)parameter))); }
        }

        /// <summary>
        /// Starts the tool at MCPLaunchPath through the shell with "-startapplication" plus the
        /// parameter, so "/page=basic" gives "-startapplication /page=basic". When Start reports a
        /// new process, Close and Dispose free this object's handle to it, and the started tool
        /// keeps running.
        /// </summary>
        public void LaunchSettings(string parameter)
        {
            try
            {
                bool Process = false;
                Process MyProcess = new Process();
                MyProcess.StartInfo.UseShellExecute = true;
                MyProcess.StartInfo.FileName = MCPLaunchPath;
                MyProcess.StartInfo.Arguments = m_StartApplication + " " + parameter;
                Process = MyProcess.Start();
                if (Process)
                {
                    MyProcess.Close();
                    MyProcess.Dispose();
                }

            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, e.TargetSite.ToString(), e);
            }
        }

        /// <summary>
        /// Collapsed when the shown message has HideDoNotShow set, so an already dismissed message
        /// offers no dismiss choice.
        /// </summary>
        public Visibility IsComboVisible
        {
            get
            {
                return m_IsComboVisible;
            }
            set
            {
                m_IsComboVisible = value;
                OnPropertyChanged("IsComboVisible");
            }
        }

        /// <summary>
        /// Settings page argument, set to /page=basic during initialization.
        /// </summary>
        public string SettingsOption
        {
            get
            {
                return m_SettingOption;
            }
            set
            {
                m_SettingOption = value;
                OnPropertyChanged("SettingsOption");
            }
        }

        #endregion

    }
}
