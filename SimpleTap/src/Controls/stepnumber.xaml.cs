/*
 * Shows a numbered circle. Step writes its value into the Number text. IsLit fades the circle's
 * fill between transparent and white over 250 ms, and switches the number's color between black
 * (lit) and gray (unlit). The brush is attached to Circle once in the constructor and reused by
 * every animation.
 */
namespace Evritra.SimpleTap.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    
    /// <summary>
    /// Interaction logic for StepNumber.xaml
    /// </summary>
    public partial class StepNumber : UserControl
    {
        private bool m_isLit;

        private int m_step;
        public int Step
        {
            get
            {
                return m_step;
            }
            set
            {
                // Every set rewrites the text, even when the value is unchanged, using the current
                // culture's integer format.
                m_step = value;

                Number.Text = m_step.ToString();
            }
        }

        private SolidColorBrush m_fillBrush = new SolidColorBrush();

        public StepNumber()
        {
            InitializeComponent();

            Circle.Fill = m_fillBrush;            
        }

        public bool IsLit
        {
            get 
            { 
                return m_isLit; 
            }
            set
            {
                // Only a real change animates, so setting the same state twice leaves the fill and
                // text color alone.
                if (m_isLit != value)
                {
                    m_isLit = value;

                    // animate color changes
                    ColorAnimation armedAnimation = new ColorAnimation();
                    armedAnimation.Duration = new TimeSpan(0, 0, 0, 0, 250);

                    if (value)
                    {                        
                        armedAnimation.From = Colors.Transparent;
                        armedAnimation.To = Colors.White;

                        // The text turns black at once while the fill is still fading in from
                        // transparent, so it reads against the white fill once the fade ends.
                        Number.Foreground = System.Windows.Media.Brushes.Black;
                    }
                    else
                    {                        
                        armedAnimation.From = Colors.White;
                        armedAnimation.To = Colors.Transparent;

                        Number.Foreground = System.Windows.Media.Brushes.Gray;
                    }

                    // BeginAnimation replaces any fade in progress. Because From is fixed, a quick
                    // toggle jumps to the start color rather than reversing from the current one.
                    m_fillBrush.BeginAnimation(SolidColorBrush.ColorProperty, armedAnimation);
                }
            }
        }
    }
}
