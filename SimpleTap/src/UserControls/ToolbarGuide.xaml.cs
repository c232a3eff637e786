/*
 * Shows a guide panel to the toolbar's features, with a checkbox to stop it appearing again. A
 * static field keeps only one guide alive. The constructor places it on the canvas, loads the
 * checkbox from the startup preference, hides sections that policy disables and takes keyboard
 * focus. Closing saves the checkbox back to the preference and destroys the panel. Mouse presses
 * on the panel are marked handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.UserControls
{
    /// <summary>
    /// Interaction logic for ToolbarGuide.xaml
    /// </summary>
    public partial class ToolbarGuide : UserControl
    {
        #region Const variables

        /// <summary>
        /// Fade-in length for the guide, slower than the tile popup's.
        /// </summary>
        private const int ANIMATION_TIME_MS = 600;
 
        #endregion

        #region Member fields/Class instances

        /// <summary>
        /// Canvas that hosts the guide. The default constructor supplies a new, unattached Canvas.
        /// </summary>
        private Canvas _ParentCanvas;
        /// <summary>
        /// The one live guide. The constructor destroys any earlier one, and Destroy clears it.
        /// </summary>
        private static ToolbarGuide instance;

        #endregion
 
        #region Constructors/Destructors

        public ToolbarGuide()
            : this(new Canvas())
        {
            // Bubble to other constructor
        }

        public ToolbarGuide(Canvas parentCanvas)
        {
            if (instance != null)
            {
                instance.Destroy();
            }

            instance = this;

            _ParentCanvas = parentCanvas;
            InitializeComponent();
            _ParentCanvas.Children.Add(this);
            _ParentCanvas.UpdateLayout();
            // The second call returns at once, because the first call already set the loaded flag.
            InitializeComponent();
            StageData();

            HideText();
            Keyboard.Focus(FocusStart);
        }

        /// <summary>
        /// Returns the current guide, or null when none is open.
        /// </summary>
        public static ToolbarGuide GetInstance()
        {
            return instance ?? null;
        }

        /// <summary>
        /// Removes the guide from its canvas when there is one, then clears the instance. It
        /// returns null for assignment. Exceptions are logged.
        /// </summary>
        public ToolbarGuide Destroy()
        {
            try
            {
                if(_ParentCanvas != null)
                {
                    _ParentCanvas.Children.Remove(this);
                    _ParentCanvas.UpdateLayout();
                }

                instance = null;
            }
            catch (System.Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return null;
        }
		
		/// <summary>
		/// Centres the guide on the desktop. For example, on 1920 by 1080 with a 400 by 300 guide:
		/// X = 960 - 200 = 760 and Y = 540 - 150 = 390.
		/// </summary>
		public System.Windows.Point GetBestPosition() 
		{
			return new System.Windows.Point() 
			{
				X = SimpleTapStatus.CalcDesktopWidth() / 2f - ActualWidth / 2f,
				Y = SimpleTapStatus.CalcDesktopHeight() / 2f - ActualHeight / 2f
			};
		}
		
        public void AnimateOpen()
        {
            try
            {
                Storyboard sb = new Storyboard();

                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 0;
                animation.To = 1;
                sb.Children.Add(animation);

                animation.Duration = new Duration(System.TimeSpan.FromMilliseconds(ANIMATION_TIME_MS));
                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));

                sb.Begin();
            }
            catch
            {
                // Animation failed, just show it.
                this.Opacity = 1;
            }
        }

        #endregion

        #region Show/Hide text

        /// <summary>
        /// Only collapses sections and never shows them again.
        /// </summary>
        public void HideText()
        {
			//policy
			if (!SimpleTapPolicy.SimpleTapPolicySettings.AllowAppStore)
			{
				AppStore.Visibility = System.Windows.Visibility.Collapsed;
			}

			//policy
			if (!SimpleTapPolicy.SimpleTapPolicySettings.AllowCreateCustomTiles)
			{
				CreateTile.Visibility = System.Windows.Visibility.Collapsed;
			}

			//policy
			if (!SimpleTapPolicy.SimpleTapPolicySettings.AllowNewWorkspaces)
			{
                Workspace.Visibility = System.Windows.Visibility.Collapsed;
			}

			//policy
			if (!SimpleTapPolicy.SimpleTapPolicySettings.AllowChangeThemes)
			{
				Theme.Visibility = System.Windows.Visibility.Collapsed;
			}

			//If both hidden, hide the header
			if (AppStore.Visibility == System.Windows.Visibility.Collapsed
				&& CreateTile.Visibility == System.Windows.Visibility.Collapsed)
			{
				// The header and separator depend only on AppStore and CreateTile. Workspace and
				// Theme do not affect them.
				NewTileHeader.Visibility = Visibility.Collapsed;
				NewTileSeparator.Visibility = Visibility.Collapsed;
			}
        }

        #endregion

        #region Private Methods

        private void StageData()
        {
            // The checkbox is the inverse of the preference. A preference of true, meaning show
            // the guide, leaves the box unchecked.
            bool pref = !Startup.GetToolbarGuidePreference();
            DoNotShowAgain.IsChecked = pref;
        }

        private void SaveData()
        {
            // IsChecked is a nullable bool and is cast here. A checked box saves show = false.
            bool show = !(bool)DoNotShowAgain.IsChecked;
            Startup.SetToolbarGuidePreference(show);
        }

        #endregion

        #region Control Actions

        /// <summary>
        /// Marking presses handled stops ordinary handlers further up the element tree from
        /// receiving them.
        /// </summary>
        private void ControlMouseDownAction(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Acts only when both sender and args are non-null. The preference is saved before Destroy
        /// removes the control.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (e != null && sender != null)
            {
                SaveData();
                Destroy();
                e.Handled = true;
            }
        }
        #endregion	
    }
}
