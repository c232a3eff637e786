/*
 * Shows a single instruction bubble on a Canvas and places it beside another control. A static
 * reference keeps only one bubble alive, so creating a new one removes the previous one from its
 * canvas. The constructor uses the dock side to choose which text block is shown and how its arrow
 * path and padding are mirrored, then adds the control to the canvas and updates layout. Callers
 * then use GetDockingPosition to get canvas coordinates next to a target control, AnimateOpen to
 * fade the bubble in, and Destroy to take it off the canvas.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using Evritra.TELREVEX.Core.Logging;

using Evritra.SimpleTap.UserControls;

namespace Evritra.SimpleTap.UserControls
{
    /// <summary>
    /// Interaction logic for TrashCanInstructions.xaml
    /// </summary>
    [Guid("6A01508D-C731-4E69-BBAE-A637FBF9C947")]
    public partial class TrashCanInstructions : UserControl
    {
        private const int MARGIN_RIGHT = 6;
        /// <summary>
        /// GetDockingPosition subtracts this from X for Top and Bottom docking, which moves the
        /// bubble left of the point Positioning.PositionOutside returns.
        /// </summary>
        private const int BOX_PEAK_FROM_CENTER = 115;
        private const int BOX_PEAK_FROM_MIDDLE = 40;
        private const int ANIMATION_TIME_MS = 200;

        /// <summary>
        /// Holds the bubble that is currently live; the constructor destroys whatever is stored
        /// here before it replaces it with itself.
        /// </summary>
        private static TrashCanInstructions instance = null;

        /// <summary>
        /// The canvas that the constructor added this control to, and the one Destroy later removes
        /// it from.
        /// </summary>
        private System.Windows.Controls.Canvas _parentCanvas = null;
        /// <summary>
        /// Fixed at construction; it picks the visible text block, the arrow mirroring and the
        /// DockAlignment used in GetDockingPosition.
        /// </summary>
        private System.Windows.Controls.Dock _dockRelation;

        /// <summary>
        /// Uses empty text, a new Canvas that is not attached to anything, and Bottom docking, so
        /// the control always has a parent canvas.
        /// </summary>
        public TrashCanInstructions()
            : this(string.Empty, new System.Windows.Controls.Canvas(), System.Windows.Controls.Dock.Bottom)
        {
        }

        public TrashCanInstructions(string contents, Canvas parentCanvas, Dock dockRelation)
        {
            _dockRelation = dockRelation;

            // Only one instance is supported at a time. So remove any we had.
            if (instance != null)
            {
                // Destroy always returns null, so this both removes the old bubble from its own
                // canvas and clears the static reference.
                instance = instance.Destroy();
            }

            InitializeComponent();
            // Both blocks get the same text; the switch below decides which one is made visible.
            BelowAbove.Text = LeftRight.Text = contents;

            switch (_dockRelation)
            {
                case System.Windows.Controls.Dock.Left:
                    LeftRight.Visibility = Visibility.Visible;
                    break;

                case System.Windows.Controls.Dock.Top:
                    BelowAbove.Visibility = Visibility.Visible;
                    // Mirrors the arrow path vertically and swaps top and bottom padding so the
                    // spacing follows the flip; padding (4,10,4,2) becomes (4,2,4,10).
                    BelowAbovePath.RenderTransform = new System.Windows.Media.ScaleTransform(1, -1);
                    Thickness padding = BelowAbove.Padding;
                    BelowAbove.Padding = new Thickness(padding.Left, padding.Bottom, padding.Right, padding.Top);
                    break;

                case System.Windows.Controls.Dock.Right:
                    LeftRight.Visibility = Visibility.Visible;
                    // Mirrors the arrow horizontally and swaps left and right padding, for example
                    // (10,4,2,4) becomes (2,4,10,4).
                    LeftRightPath.RenderTransform = new System.Windows.Media.ScaleTransform(-1, 1);
                    padding = LeftRight.Padding;
                    LeftRight.Padding = new Thickness(padding.Right, padding.Top, padding.Left, padding.Bottom);
                    break;

                // Bottom, and any other Dock value, shows BelowAbove with no mirroring.
                default:
                    BelowAbove.Visibility = Visibility.Visible;
                    break;
            }

            instance = this;

            // A null canvas is replaced by a detached one, so Children.Add here and Remove in
            // Destroy have a collection to work on.
            _parentCanvas = parentCanvas == null ? new Canvas() : parentCanvas;
            _parentCanvas.Children.Add(this);

            // Makes layout current before any later positioning reads this control's size.
            _parentCanvas.UpdateLayout();
        }

        /// <summary>
        /// Destroy if we were created.
        /// </summary>
        /// <returns></returns>
        public TrashCanInstructions Destroy()
        {
            // Any failure is logged and swallowed; the method still returns null.
            try
            {
                _parentCanvas.Children.Remove(this);
                _parentCanvas.UpdateLayout();
                instance = null;
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);
            }

            return null;
        }

        public System.Windows.Point GetDockingPosition(UserControl dockItem)
        {
            // Stays at (0,0) when dockItem is null; that case is only logged.
            System.Windows.Point point = new System.Windows.Point();
            if (dockItem != null)
            {
                dockItem.PointToScreen(new System.Windows.Point(0, 0));
                
                switch (_dockRelation)
                {
                    case System.Windows.Controls.Dock.Left:
                        point = Positioning.PositionOutside(this, dockItem, _parentCanvas, DockAlignment.LeftMiddle);
                        // For Left, a result of (300,200) from PositionOutside becomes (300,160).
                        point.Y -= BOX_PEAK_FROM_MIDDLE;
                        break;
                    case System.Windows.Controls.Dock.Top:
                        point = Positioning.PositionOutside(this, dockItem, _parentCanvas, DockAlignment.TopCenter);
                        point.X -= BOX_PEAK_FROM_CENTER;
                        break;
                    case System.Windows.Controls.Dock.Right:
                        point = Positioning.PositionOutside(this, dockItem, _parentCanvas, DockAlignment.RightMiddle);
                        point.Y -= BOX_PEAK_FROM_MIDDLE;
                        break;
                    default:
                        point = Positioning.PositionOutside(this, dockItem, _parentCanvas, DockAlignment.BottomCenter);
                        point.X -= BOX_PEAK_FROM_CENTER;
                        break;
                }
            }
            else
            {
                CLog.writeError("Item to dock with is null", TilesLogInfo.methodName());
            }

            return point;
        }

        public void AnimateOpen()
        {
            try
            {
                // Fades Opacity from 0 to 1 over ANIMATION_TIME_MS (200 ms); if building or
                // starting the storyboard throws, the catch shows the control at full opacity
                // instead.
                Storyboard storyboard = new Storyboard();
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 0.0;
                animation.To = 1.0;
                storyboard.Children.Add(animation);
                animation.Duration = new Duration(TimeSpan.FromMilliseconds(ANIMATION_TIME_MS));

                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));

                storyboard.Begin();
            }
            catch
            {
                this.Opacity = 1;
            }
        }
    }
}
