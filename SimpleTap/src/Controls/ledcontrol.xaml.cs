/*
 * Shows a round indicator whose fill fades from light gray to green when IsLit becomes true, and
 * back when it becomes false, over 250 ms. One brush is attached to Circle in the constructor, and
 * every animation runs on that same brush.
 */
namespace Evritra.SimpleTap.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    
    /// <summary>
    /// Interaction logic for LedControl.xaml
    /// </summary>
    public partial class LedControl : UserControl
    {
        private bool m_isLit;

        private SolidColorBrush m_fillBrush = new SolidColorBrush();

        public LedControl()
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
                // Assigning the current value does nothing, so repeated sets do not restart the
                // fade.
                if (m_isLit != value)
                {
                    m_isLit = value;

                    // animate color changes
                    ColorAnimation animation = new ColorAnimation();
                    animation.Duration = new TimeSpan(0, 0, 0, 0, 250);

                    if (value)
                    {                        
                        animation.From = Colors.LightGray;
                        animation.To = Colors.Green;
                    }
                    else
                    {                        
                        animation.From = Colors.Green;
                        animation.To = Colors.LightGray;
                    }

                    // BeginAnimation replaces any fade still running. Because From is fixed, a
                    // quick toggle jumps to the start color instead of reversing from the current
                    // shade.
                    m_fillBrush.BeginAnimation(SolidColorBrush.ColorProperty, animation);
                }
            }
        }
    }
}
