using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using AddOns;

namespace Evritra.SimpleTap.Controls
{
    /// <summary>
    /// SubwayControl: Place Step LED lights in the UI, allow steps to be forward/backwards in the Sequence diagram
    /// </summary>
    public partial class SubwayControl : System.Windows.Controls.UserControl
    {
        #region Properties


        private int CurrentStep { get; set; }

        private int NumberOfSteps { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SubwayControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Functions/Events

        /// <summary>
        /// Creates the given number of steps and lights the first one
        /// </summary>
        public void CreateSteps(int iSteps)
        {
            NumberOfSteps = iSteps;

            CurrentStep = 0;

            // Children and column definitions are both cleared so a repeated call rebuilds instead
            // of appending.
            StepBar.Children.Clear();

            StepBar.ColumnDefinitions.Clear();

            // Columns alternate LED and connector: 3 steps give LED, line, LED, line, LED, five
            // columns. Zero or fewer steps leave the bar empty.
            for (int i = 1; i <= iSteps; i++)
            {
                if (i > 1)
                {
                    // Star width makes connectors share the leftover space while LEDs keep their
                    // natural size.
                    AddColumn(StepBar, new Rectangle() { Height = 2 }, new GridLength(1, GridUnitType.Star));
                }

                AddColumn(StepBar, new LedControl(), GridLength.Auto);
            }

            LitStep();
        }

        /// <summary>
        /// Move light bar forwards
        /// </summary>
        public void NextStep()
        {
            // Stops at the last step, index NumberOfSteps - 1; further calls do nothing.
            if (CurrentStep+1 < NumberOfSteps)
            {
                CurrentStep += 1;

                LitStep();
            }
        }

        /// <summary>
        /// Move light bar backwards
        /// </summary>
        public void PreviousStep()
        {
            // Stops at the first step; further calls do nothing.
            if (CurrentStep > 0)
            {
                CurrentStep -= 1;

                LitStep();
            }
        }

        /// <summary>
        /// Light up the current step.
        /// 
        /// Only the lights that need changing are updated, which avoids flickering
        /// and needless GUI updates.
        /// </summary>
        private void LitStep()
        {
            // Starts at -1 so the first LED found gets index 0; connector rectangles are skipped
            // and not counted.
            int count = -1;

            foreach (UIElement control in this.StepBar.Children)
            {
                LedControl led = control as LedControl;

                if (led != null)
                {                    
                    count++;

                    bool newState = (this.CurrentStep == count);

                    if (led.IsLit != newState)
                    {
                        led.IsLit = newState;
                    }
                }
            }
        }

        /// <summary>
        /// Add a column holding the given element to the subway control.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="el"></param>
        /// <param name="width"></param>
        private void AddColumn(Grid grid, UIElement el, GridLength width)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = width });
            // The definition is added first so Count - 1 is the new column's index.
            Grid.SetColumn(el, grid.ColumnDefinitions.Count - 1);
            grid.Children.Add(el);
        }

        #endregion
    } 
}
