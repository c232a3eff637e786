#pragma warning disable 1591

namespace Evritra.SimpleTap.UserControls {
    
    
    /// <summary>
    /// Badge
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class Badge : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 16 "..\..\..\..\..\usercontrols\tile\tilebadge.xaml"
        internal System.Windows.Shapes.Ellipse CheckMark;
        
        #line default
        #line hidden
        
        
        #line 22 "..\..\..\..\..\usercontrols\tile\tilebadge.xaml"
        internal System.Windows.Media.GradientStop HighlightColor;
        
        #line default
        #line hidden
        
        
        #line 23 "..\..\..\..\..\usercontrols\tile\tilebadge.xaml"
        internal System.Windows.Media.GradientStop BaseColor;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\..\..\..\usercontrols\tile\tilebadge.xaml"
        internal System.Windows.Controls.TextBlock Label;
        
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
            System.Uri resourceLocater = new System.Uri("/SimpleTap;component/usercontrols/tile/tilebadge.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\usercontrols\tile\tilebadge.xaml"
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
            this.CheckMark = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 2:
            this.HighlightColor = ((System.Windows.Media.GradientStop)(target));
            return;
            case 3:
            this.BaseColor = ((System.Windows.Media.GradientStop)(target));
            return;
            case 4:
            this.Label = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
