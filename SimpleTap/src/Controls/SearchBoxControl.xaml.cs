using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Evritra.SimpleTap.Controls
{
    /// <summary>
    /// SearchBox: Contains a textbox for searching and also exposes the searched event when the search button is clicked.
    /// </summary>
    public partial class SearchBox : System.Windows.Controls.UserControl
    {
        #region Events
        /// <summary>
        /// Event raised when the Search is pressed
        /// </summary>
        public event EventHandler Search;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SearchBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Wrapper for text box text
        /// </summary>
        public string SearchText
        {
            // Reads the live text from the inner TextBox named Text, with no trimming.
            get
            {
                return Text.Text;
            }
            set
            {
                // Setting the text in code does not raise Search.
                Text.Text = value;
            }
        }
        
        #endregion

        #region Internal Functions/Events
        /// <summary>
        /// Call the external search event
        /// </summary>
        protected void OnSearch()
        {
            // With no subscribers the search is silently dropped.
            if (Search != null)
                Search(this, EventArgs.Empty);
        }

        /// <summary>
        /// Call the search if Image's mousedown is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button raises the search, on press rather than release.
            OnSearch();
        }

        #endregion
      
    }
}
