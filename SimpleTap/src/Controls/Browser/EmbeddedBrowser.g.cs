#pragma warning disable 1591

namespace Evritra.SimpleTap.Controls.Browser {
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Navigation;
    
    
    /// <summary>
    /// EmbeddedBrowser
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class EmbeddedBrowser : System.Windows.Controls.UserControl, IEmbeddedBrowser, System.Windows.Markup.IComponentConnector {
        private static readonly System.Guid SID_SWebBrowserApp = new System.Guid("0002DF05-0000-0000-C000-000000000046");

        public static int BrowserToolbarHeight = 55;
        
        private Evritra.SimpleTap.Controls.Browser.IBrowserConnection _connection;

        private bool _isBackButtonVisible;

        private bool _isForwardButtonVisible;

        private bool _isRefreshButtonVisible;

        private bool _isBackButtonEnabled;

        private bool _isForwardButtonEnabled;

        private bool _isLoading;

        private bool _isExpandable;

        private bool _isCollapsable;

        private bool _isCloseable;

        private bool _isToolbarEnabled;

        private bool _newNavigationHistory;

        internal System.Windows.Controls.Grid BrowserToolbar;

        internal System.Windows.Controls.Button BackButton;

        internal System.Windows.Controls.Button ForwardButton;

        internal System.Windows.Controls.Button RefreshButton;

        internal Evritra.SimpleTap.Controls.Browser.SpinningAnimation LoadingIndicator;

        internal System.Windows.Controls.Button ExpandButton;

        internal System.Windows.Controls.Button CollapseButton;

        internal System.Windows.Controls.Button CloseButton;

        internal System.Windows.Controls.WebBrowser Browser;

        private bool _contentLoaded;

        /// <summary>
        /// EmbeddedBrowser Constructor
        /// </summary>
        public EmbeddedBrowser() :
                this(null) {
        }

        /// <summary>
        /// EmbeddedBrowser Constructor
        /// </summary>
        /// <param name="connection">EmbeddedBrowser Connection Handler</param>
        public EmbeddedBrowser(Evritra.SimpleTap.Controls.Browser.IBrowserConnection connection) :
                this(connection, new System.Uri(string.Empty, System.UriKind.Relative)) {
        }

        /// <summary>
        /// EmbeddedBrowser Constructor
        /// </summary>
        /// <param name="connection">EmbeddedBrowser Connection Handler</param>
        public EmbeddedBrowser(Evritra.SimpleTap.Controls.Browser.IBrowserConnection connection, System.Uri address) :
                this(connection, address, Evritra.SimpleTap.Controls.Browser.BrowserModes.Mini, new Evritra.SimpleTap.Controls.Browser.BrowserAbilities()) {
        }

        /// <summary>
        /// EmbeddedBrowser Constructor
        /// </summary>
        /// <param name="connection">EmbeddedBrowser Connection Handler</param>
        /// <param name="address">Navigate to this web address</param>
        public EmbeddedBrowser(Evritra.SimpleTap.Controls.Browser.IBrowserConnection connection, System.Uri address,
                Evritra.SimpleTap.Controls.Browser.BrowserModes mode, Evritra.SimpleTap.Controls.Browser.BrowserAbilities abilities) {
            if (null != connection) {
                this.InitializeComponent();
                if ((null != address) && (string.IsNullOrWhiteSpace(address.OriginalString))) {
                    /* Initing browser to null window */
                    address = new System.Uri("", System.UriKind.Relative);
                }

                this._connection = connection;
                this.Mode = mode;
                this.Abilities = abilities;
                this.IsCloseable = false;
                this.IsExpandable = false;
                this.IsCollapsable = false;

                /* Setting the visibility for browser toolbars */
                this.PrepareToolbarButtons();

                /* Navigating to specified address */
                this.NavigateTo(address);
            }
        }

        /// <summary>
        /// Gets the current browser's mode
        /// </summary>
        public Evritra.SimpleTap.Controls.Browser.BrowserModes Mode {
            get;

            private set;
        }

        /// <summary>
        /// Gets the current browser's abilities/functions
        /// </summary>
        public Evritra.SimpleTap.Controls.Browser.BrowserAbilities Abilities {
            get;

            private set;
        }

        public void NavigateTo(System.Uri address, bool newNavigationHistory) {
            if ((address != null) && (this.Browser != null) && (!string.IsNullOrWhiteSpace(address.OriginalString))) {
                this._newNavigationHistory = newNavigationHistory;
                this.Browser.Navigate(address);
                this.IsLoading = true;
            }
        }

        public void NavigateTo(System.Uri address) {
            this.NavigateTo(address, false);
        }

        public void ResizeTo(System.Windows.Size size) {
            if (this.Browser != null) {
                this.Width = size.Width;
                this.Height = size.Height;

                /* Set browser toolbar's height */
                this.Browser.Height = (this.Abilities.HideBrowserToolbar) ? size.Height : (size.Height - BrowserToolbarHeight);
            }
        }

        public void Show() {
            this.Visibility = System.Windows.Visibility.Visible;

            this.IsBackButtonEnabled = false;
            this.IsForwardButtonEnabled = false;
        }

        public void Hide() {
            this.StopLoading();
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void UpdateNavigationButtons() {
            if (this.Browser != null) {
                if (this._newNavigationHistory) {
                    this.IsForwardButtonEnabled = false;
                    this.IsBackButtonEnabled = false;
                    this._newNavigationHistory = false;
                } else {
                    this.IsForwardButtonEnabled = this.Browser.CanGoForward;
                    this.IsBackButtonEnabled = this.Browser.CanGoBack;
                }
            }
        }

        private void PrepareToolbarButtons() {
            if (BrowserToolbar != null) {
                this.BrowserToolbar.Height = BrowserToolbarHeight;

                if ((this.Abilities.CanMinimize) && !this.Mode.Equals(BrowserModes.Mini)) {
                    this.IsCollapsable = true;
                    this.IsExpandable = false;
                }

                if ((this.Abilities.CanMaximize) && (this.Mode.Equals(BrowserModes.Mini))) {
                    this.IsCollapsable = false;
                    this.IsExpandable = true;
                }

                this.IsForwardButtonVisible = this.Abilities.CanNavigateForward;
                this.IsBackButtonVisible = this.Abilities.CanNavigateBackward;
                this.IsRefreshButtonVisible = this.Abilities.CanRefresh;
                this.IsCloseable = this.Abilities.CanClose;

                if (this.Abilities.HideBrowserToolbar) {
                    this.IsToolbarEnabled = false;
                }
            }
        }

        private void Browser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e) {
            if ((sender != null) && (sender is System.Windows.Controls.WebBrowser)) {
                this.IsLoading = false;
                this.UpdateNavigationButtons();
                Keyboard.Focus(this.Browser);
            }
        }

        private void Browser_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e) {
            System.Windows.Controls.WebBrowser browser = sender as System.Windows.Controls.WebBrowser;
            this.SuppressScriptErrors(browser, true);
        }

        private void Browser_Navigated(object sender, NavigationEventArgs e) {
            this.IsLoading = true;
        }

        private void SuppressScriptErrors(System.Windows.Controls.WebBrowser webBrowser, bool Hide) {
            if (webBrowser != null) {
                System.Reflection.FieldInfo field = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2",
                                                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (field != null) {
                    object browser = field.GetValue(webBrowser);
                    if (browser != null)
                        browser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, browser, new object[] { Hide});
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicathig whether to visible the back button
        /// </summary>
        public bool IsBackButtonVisible {
            get {
                return this._isBackButtonVisible;
            }
            private set {
                this.BackButton.Visibility = (this._isBackButtonVisible = value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets a value indicathig whether to visible the forward button
        /// </summary>
        public bool IsForwardButtonVisible {
            get {
                return this._isForwardButtonVisible;
            }
            private set {
                this.ForwardButton.Visibility = (this._isForwardButtonVisible = value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets a value indicathig whether to visible the refresh button
        /// </summary>
        public bool IsRefreshButtonVisible {
            get {
                return this._isRefreshButtonVisible;
            }
            private set {
                this.RefreshButton.Visibility = (this._isRefreshButtonVisible = value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets a value indicathig whether to enable the back button
        /// </summary>
        public bool IsBackButtonEnabled {
            get {
                return this._isBackButtonEnabled;
            }
            private set {
                this.BackButton.IsEnabled = (this._isBackButtonEnabled = value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicathig whether to enable the forward button
        /// </summary>
        public bool IsForwardButtonEnabled {
            get {
                return this._isForwardButtonEnabled;
            }
            private set {
                this.ForwardButton.IsEnabled = (this._isForwardButtonEnabled = value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicathig whether to display loading indicator
        /// </summary>
        public bool IsLoading {
            get {
                return this._isLoading;
            }
            private set {
                this.LoadingIndicator.Visibility = (this._isLoading = value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

                if (this.Abilities.CanRefresh) {
                    this.IsRefreshButtonVisible = !this._isLoading;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicathig whether the current browser can be expanded
        /// </summary>
        public bool IsExpandable {
            get {
                return this._isExpandable;
            }
            private set {
                this.ExpandButton.Visibility = (this._isExpandable = value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets a value indicathig whether the current browser can be collapsed
        /// </summary>
        public bool IsCollapsable {
            get {
                return this._isCollapsable;
            }
            private set {
                this.CollapseButton.Visibility = (this._isCollapsable = value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets a value indicathig whether the current brower can be closed
        /// </summary>
        public bool IsCloseable {
            get {
                return this._isCloseable;
            }
            private set {
                this.CloseButton.Visibility = (this._isCloseable = value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the toolbar for page navigation
        /// </summary>
        public bool IsToolbarEnabled {
            get {
                return this._isToolbarEnabled;
            }
            private set {
                this.BrowserToolbar.Visibility = (this._isToolbarEnabled = value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        #endregion

        #region Events

        private void BackButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if ((sender != null) && (this.Browser != null)) {
                    this.UpdateNavigationButtons();
                    if (this.Browser.CanGoBack) {
                        this.Browser.GoBack();
                    }
                }
            } catch (Exception ex) {
                SimpleTapResources.Logging.LogShortException(ex);
            }
        }

        private void ForwardButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if ((sender != null) && (this.Browser != null)) {
                    this.UpdateNavigationButtons();
                    if (this.Browser.CanGoForward) {
                        this.Browser.GoForward();
                    }
                }
            } catch (Exception ex) {
                SimpleTapResources.Logging.LogShortException(ex);
            }
        }

        private void RefreshButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if ((sender != null) && (this.Browser != null)) {
                    this.NavigateTo(this.Browser.Source);
                }
            } catch (Exception ex) {
                SimpleTapResources.Logging.LogShortException(ex);
            }
        }

        private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if ((this._connection != null) && (this.Browser != null)) {
                    this._connection.Close(this);
                }
            } catch (Exception ex) {
                SimpleTapResources.Logging.LogShortException(ex);
            }
        }

        private void ExpandButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if ((sender != null) && (this._connection != null) && (this.Browser != null) && (this.Mode.Equals(BrowserModes.Mini))) {
                    this._connection.Expand(this, this.Browser.Source);
                }
            } catch (Exception ex) {
                SimpleTapResources.Logging.LogShortException(ex);
            }
        }

        private void CollapseButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if ((sender != null) && (this._connection != null) && (this.Browser != null) && !(this.Mode.Equals(BrowserModes.Mini))) {
                    this._connection.Collapse(this, this.Browser.Source);
                }
            } catch (Exception ex) {
                SimpleTapResources.Logging.LogShortException(ex);
            }
        }

        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
        }

        #endregion

        [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);
        }

        public void StopLoading() {
            try {
                IServiceProvider serviceProvider = null;

                if (this.Browser != null && this.Browser.Document != null) {
                    serviceProvider = (IServiceProvider)this.Browser.Document;

                    var sid = SID_SWebBrowserApp;
                    var iid = typeof(SHDocVw.IWebBrowser2).GUID;
                    var wb = (SHDocVw.IWebBrowser2)serviceProvider.QueryService(ref sid, ref iid);

                    wb.Stop();

                    object emptyState = System.Reflection.Missing.Value;
                    object headers = System.Reflection.Missing.Value;
                    object emptyTargetFrame = System.Reflection.Missing.Value;
                    object emptyPostData = System.Reflection.Missing.Value;
                    wb.Navigate("about:blank",
                        ref emptyState,
                        ref emptyTargetFrame,
                        ref emptyPostData,
                        ref headers);

                } else {
                    SimpleTapResources.Logging.LogInformation("Browser is null");
                }
            } catch (Exception e) {
                SimpleTapResources.Logging.LogException("Stoping browser using IWebBrowser2", e);
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/SimpleTap;component/usercontrols/browser/embeddedbrowser.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.UserControl_MouseDown);
            return;
            case 2:
            this.BrowserToolbar = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.BackButton = ((System.Windows.Controls.Button)(target));
            
            #line 88 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.BackButton.Click += new System.Windows.RoutedEventHandler(this.BackButton_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.ForwardButton = ((System.Windows.Controls.Button)(target));
            
            #line 100 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.ForwardButton.Click += new System.Windows.RoutedEventHandler(this.ForwardButton_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.RefreshButton = ((System.Windows.Controls.Button)(target));
            
            #line 111 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.RefreshButton.Click += new System.Windows.RoutedEventHandler(this.RefreshButton_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            this.LoadingIndicator = ((Evritra.SimpleTap.Controls.Browser.SpinningAnimation)(target));
            return;
            case 7:
            this.ExpandButton = ((System.Windows.Controls.Button)(target));
            
            #line 140 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.ExpandButton.Click += new System.Windows.RoutedEventHandler(this.ExpandButton_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.CollapseButton = ((System.Windows.Controls.Button)(target));
            
            #line 151 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.CollapseButton.Click += new System.Windows.RoutedEventHandler(this.CollapseButton_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.CloseButton = ((System.Windows.Controls.Button)(target));
            
            #line 162 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.CloseButton_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.Browser = ((System.Windows.Controls.WebBrowser)(target));
            
            #line 175 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.Browser.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(this.Browser_LoadCompleted);
            
            #line default
            #line hidden
            
            #line 178 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.Browser.Navigating += new System.Windows.Navigation.NavigatingCancelEventHandler(this.Browser_Navigating);
            
            #line default
            #line hidden
            
            #line 179 "..\..\..\..\UserControls\Browser\EmbeddedBrowser.xaml"
            this.Browser.Navigated += new NavigatedEventHandler(this.Browser_Navigated);
            
            #line default
            #line hidden
            return;

            default:
                this._contentLoaded = true;
                break;
            }
        }
    }
}
