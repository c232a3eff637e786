#pragma warning disable 1591

namespace Evritra.SimpleTap.UserControls {
    
    
    /// <summary>
    /// ToolbarGuide
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class ToolbarGuide : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 17 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.StackPanel FocusStart;
        
        #line default
        #line hidden
        
        
        #line 19 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.Button CloseButton;
        
        #line default
        #line hidden
        
        
        #line 21 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.TextBlock NewTileHeader;
        
        #line default
        #line hidden
        
        
        #line 24 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.Separator NewTileSeparator;
        
        #line default
        #line hidden
        
        
        #line 27 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.StackPanel AppStore;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.StackPanel CreateTile;
        
        #line default
        #line hidden
        
        
        #line 46 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.StackPanel Workspace;
        
        #line default
        #line hidden
        
        
        #line 55 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.StackPanel Theme;
        
        #line default
        #line hidden
        
        
        #line 65 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.StackPanel LineUpTiles;
        
        #line default
        #line hidden
        
        
        #line 76 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
        internal System.Windows.Controls.CheckBox DoNotShowAgain;
        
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
            System.Uri resourceLocater = new System.Uri("/SimpleTap;component/usercontrols/toolbarguide.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 7 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
            ((Evritra.SimpleTap.UserControls.ToolbarGuide)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.ControlMouseDownAction);
            
            #line default
            #line hidden
            return;
            case 2:
            this.FocusStart = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 3:
            this.CloseButton = ((System.Windows.Controls.Button)(target));
            
            #line 19 "..\..\..\..\..\usercontrols\toolbarguide.xaml"
            this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.CloseButton_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.NewTileHeader = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.NewTileSeparator = ((System.Windows.Controls.Separator)(target));
            return;
            case 6:
            this.AppStore = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 7:
            this.CreateTile = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 8:
            this.Workspace = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 9:
            this.Theme = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 10:
            this.LineUpTiles = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 11:
            this.DoNotShowAgain = ((System.Windows.Controls.CheckBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
