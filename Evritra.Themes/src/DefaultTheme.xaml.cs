using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using Evritra.SimpleTap.AddOns;

namespace Evritra.Themes
{
    /// <summary>
    /// Interaction logic for DefaultTheme.xaml
    /// </summary>
    public sealed partial class Default : IPluggableTheme {
        /// <summary>
        /// Returns the instance itself, so the theme object is the control the host displays.
        /// </summary>
        public UserControl ThemeUI { get { return this; } }
        public Default() {
            // Loads the markup from DefaultTheme.xaml.
            InitializeComponent();
        }
        /// <summary>
        /// Ignores the host and string table and always reports success.
        /// </summary>
        public bool Initialize(IAddOnHost host, StringDictionary stringTable) { 
            return true;
        }
        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Uninitialize() { }
        
    }
}
