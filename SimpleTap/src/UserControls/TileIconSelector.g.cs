#pragma warning disable 1591

namespace Evritra.SimpleTap.UserControls {
    
    
    /// <summary>
    /// TileIconSelector
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class TileIconSelector : System.Windows.Controls.UserControl, Evritra.SimpleTap.IWorkspacePopup, System.Windows.Markup.IComponentConnector {
        
        
        #line 17 "..\..\..\..\..\usercontrols\tile\tileiconselector.xaml"
        internal System.Windows.Controls.StackPanel SelectionScreen;
        
        #line default
        #line hidden
        
        
        #line 19 "..\..\..\..\..\usercontrols\tile\tileiconselector.xaml"
        internal System.Windows.Controls.Button BrowseButton;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\..\..\usercontrols\tile\tileiconselector.xaml"
        internal System.Windows.Controls.StackPanel PreviewScreen;
        
        #line default
        #line hidden
        
        
        #line 38 "..\..\..\..\..\usercontrols\tile\tileiconselector.xaml"
        internal Evritra.SimpleTap.Wizard.NewTile Preview;
        
        #line default
        #line hidden
        
        
        #line 42 "..\..\..\..\..\usercontrols\tile\tileiconselector.xaml"
        internal System.Windows.Controls.Button SaveButton;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/SimpleTap;component/usercontrols/tile/tileiconselector.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\usercontrols\tile\tileiconselector.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
            this.SelectionScreen = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 2:
            this.BrowseButton = ((System.Windows.Controls.Button)(target));
            
            #line 19 "..\..\..\..\..\usercontrols\tile\tileiconselector.xaml"
            this.BrowseButton.Click += new System.Windows.RoutedEventHandler(this.BrowseButton_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.PreviewScreen = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 4:
            this.Preview = ((Evritra.SimpleTap.Wizard.NewTile)(target));
            return;
            case 5:
            this.SaveButton = ((System.Windows.Controls.Button)(target));
            
            #line 42 "..\..\..\..\..\usercontrols\tile\tileiconselector.xaml"
            this.SaveButton.Click += new System.Windows.RoutedEventHandler(this.SaveButton_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
