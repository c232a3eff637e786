/*
 * Draws a small badge with up to three characters over a two-stop gradient. Every constructor
 * funnels into the string one. That constructor loads the markup before setting the label and
 * color class, because Label and the gradient stops exist only after InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows.Media;


namespace Evritra.SimpleTap.UserControls
{
    /// <summary>
    /// Interaction logic for Badge.xaml
    /// </summary>
    public partial class Badge : UserControl
    {

        #region Constructors/Destructors

        /// <summary>
        /// Default badge: "!" in the blue class.
        /// </summary>
        public Badge()
            : this("!", BadgeColors.Blue)
        {
            // Bubble to the other constructor
        }

        public Badge(char character, BadgeColors colorClass)
            : this(character.ToString(), colorClass)
        {
            // Bubble to the other constructor
        }

        public Badge(int number, BadgeColors colorClass)
            :this(number.ToString(), colorClass)
        {
            // Bubble to the other constructor
        }

        public Badge(string text, BadgeColors colorClass)
        {
            InitializeComponent();
            
            SetLabel(text);
            SetColorClass(colorClass);
        }

        #endregion

        #region Public Methods

        public void SetLabel(char character)
        {
            SetLabel(character.ToString());
        }

        public void SetLabel(int number)
        {
            SetLabel(number.ToString());
        }

        /// <summary>
        /// Null becomes an empty string, and longer text is cut to its first three characters. For
        /// example, "12345" shows "123", and the number 1000 shows "100".
        /// </summary>
        public void SetLabel(string text)
        {
            const int MAX_CHARS = 3;

            text = text ?? string.Empty;
            text = text.Length > MAX_CHARS ? text.Substring(0, MAX_CHARS) : text;
            
            Label.Text = text;
        }

        public string GetLabel()
        {
            return Label.Text;
        }

        /// <summary>
        /// Each class sets a darker base stop and a lighter highlight stop. A value outside these
        /// four leaves the current colors unchanged.
        /// </summary>
        public void SetColorClass(BadgeColors colorClass)
        {
            switch(colorClass)
            {
                case BadgeColors.Green:
                    SetColor(Colors.DarkGreen, Colors.GreenYellow);
                    break;

                case BadgeColors.Red:
                    SetColor(Colors.Red, Colors.LightPink);
                    break;

                case BadgeColors.Yellow:
                    SetColor(Colors.Gold, Colors.LightYellow);
                    break;

                case BadgeColors.Blue:
                    SetColor(Colors.DarkBlue, Colors.LightBlue);
                    break;
            }
        }

        /// <summary>
        /// Uses the same color for both stops, which gives a flat fill.
        /// </summary>
        public void SetColor(Color baseColor)
        {
            SetColor(baseColor, baseColor);
        }

        public void SetColor(Color baseColor, Color highlightColor)
        {
            BaseColor.Color = baseColor;
            HighlightColor.Color = highlightColor;
        }

        /// <summary>
        /// Hidden keeps the badge's layout space, unlike Collapsed.
        /// </summary>
        public void Hide()
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        public void Show()
        {
            this.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion
    }
}
