#pragma warning disable 1591

namespace Evritra.SimpleTap {
    
    
    /// <summary>
    /// TileActionsControl
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class TileActionsControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 7 "..\..\usercontrols\TileActionsControl.xaml"
        internal Evritra.SimpleTap.TileActionsControl UserControl;
        
        #line default
        #line hidden
        
        
        #line 17 "..\..\usercontrols\TileActionsControl.xaml"
        internal System.Windows.Controls.Border tileControlBorder;
        
        #line default
        #line hidden
        
        
        #line 51 "..\..\usercontrols\TileActionsControl.xaml"
        internal System.Windows.Controls.WrapPanel FocusStart;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\usercontrols\TileActionsControl.xaml"
        internal System.Windows.Controls.Button btnDelete;
        
        #line default
        #line hidden
        
        
        #line 63 "..\..\usercontrols\TileActionsControl.xaml"
        internal System.Windows.Controls.Button btnChangeColor;
        
        #line default
        #line hidden
        
        
        #line 73 "..\..\usercontrols\TileActionsControl.xaml"
        internal System.Windows.Controls.Button ChangeIcon;
        
        #line default
        #line hidden
        
        
        #line 83 "..\..\usercontrols\TileActionsControl.xaml"
        internal System.Windows.Controls.Button btnMove;
        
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
            System.Uri resourceLocater = new System.Uri("/SimpleTap;component/usercontrols/tileactionscontrol.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\usercontrols\TileActionsControl.xaml"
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
            this.UserControl = ((Evritra.SimpleTap.TileActionsControl)(target));
            
            #line 7 "..\..\usercontrols\TileActionsControl.xaml"
            this.UserControl.Loaded += new System.Windows.RoutedEventHandler(this.TileActionsControl_Loaded);
            
            #line default
            #line hidden
            
            #line 7 "..\..\usercontrols\TileActionsControl.xaml"
            this.UserControl.Unloaded += new System.Windows.RoutedEventHandler(this.TileActionsControl_Unloaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.tileControlBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 3:
            this.FocusStart = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 4:
            this.btnDelete = ((System.Windows.Controls.Button)(target));
            
            #line 55 "..\..\usercontrols\TileActionsControl.xaml"
            this.btnDelete.Click += new System.Windows.RoutedEventHandler(this.btnDelete_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.btnChangeColor = ((System.Windows.Controls.Button)(target));
            
            #line 65 "..\..\usercontrols\TileActionsControl.xaml"
            this.btnChangeColor.Click += new System.Windows.RoutedEventHandler(this.btnChangeColor_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            this.ChangeIcon = ((System.Windows.Controls.Button)(target));
            
            #line 75 "..\..\usercontrols\TileActionsControl.xaml"
            this.ChangeIcon.Click += new System.Windows.RoutedEventHandler(this.ChangeIcon_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            this.btnMove = ((System.Windows.Controls.Button)(target));
            
            #line 85 "..\..\usercontrols\TileActionsControl.xaml"
            this.btnMove.Click += new System.Windows.RoutedEventHandler(this.btnMove_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
