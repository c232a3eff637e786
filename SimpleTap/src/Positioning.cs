/*
 * Computes top-left coordinates for placing one WPF element next to or inside another, and clamps
 * a position to the desktop. Every result is in the container's coordinate space: each helper
 * calls TranslatePoint on the foundation to find its offset from the container's origin, then adds
 * or subtracts sizes and margins. PositionOutside and PositionInside pick one horizontal and one
 * vertical helper per DockAlignment value and combine them into a Point, MiddleCenter centres on
 * the foundation, and ForceInBounds pulls a current or planned position back within the desktop
 * area reported by SimpleTapStatus. Layout must have run first, because the helpers read
 * ActualWidth and ActualHeight.
 */
using System;
using System.Linq;
using System.Windows;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// In the following terms:
    ///     Element is the object to position
    ///     Foundation is the undergirding baseline for relative/docking positioning
    ///     Container is the overall canvas/window dimensions
    /// </summary>
    public static class Positioning
    {
        /// <summary>
        /// Position Outside takes an element, and uses the relative dimensions of the foundation within
        /// the container to position that element to the dock-align position defined by the DockAlignment 
        /// enumeration
        /// </summary>
        /// <param name="element">The element to be positioned</param>
        /// <param name="foundation">The element that is used for relative positioning</param>
        /// <param name="container">The boundary of the relative positioning</param>
        /// <param name="align">Where exactly on the container we're trying to position this element</param>
        public static System.Windows.Point PositionOutside(
            FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container,
            DockAlignment align)
        {
            // Any alignment that no case handles leaves the result at (0, 0).
            double Xres = 0;
            double Yres = 0;
            // Passed to the Aligned helpers that take a containment; their results do not change
            // with it.
            var containment = Containment.Outside;

            // The first word of each alignment names the side of the foundation the element sits
            // on, and the second names the edge or centre it lines up with along that side.
            // LeftTop puts the element left of the foundation with matching top edges, while
            // TopLeft puts it above with matching left edges.
            switch (align)
            {
                case DockAlignment.LeftTop:
                    Xres = OnTheLeftOf(element, foundation, container);
                    Yres = AlignedTop(element, foundation, container, containment);
                    break;
                case DockAlignment.LeftMiddle:
                    Xres = OnTheLeftOf(element, foundation, container);
                    Yres = AlignedMiddle(element, foundation, container);
                    break;
                case DockAlignment.LeftBottom:
                    Xres = OnTheLeftOf(element, foundation, container);
                    Yres = AlignedBottom(element, foundation, container, containment);
                    break;
                case DockAlignment.TopLeft:
                    Xres = AlignedLeft(element, foundation, container, containment);
                    Yres = OnTopOf(element, foundation, container);
                    break;
                case DockAlignment.TopRight:
                    Xres = AlignedRight(element, foundation, container, containment);
                    Yres = OnTopOf(element, foundation, container);
                    break;
                case DockAlignment.TopCenter:
                    Xres = AlignedCenter(element, foundation, container);
                    Yres = OnTopOf(element, foundation, container);
                    break;
                case DockAlignment.RightTop:
                    Xres = OnTheRightOf(element, foundation, container);
                    Yres = AlignedTop(element, foundation, container, containment);
                    break;
                case DockAlignment.RightMiddle:
                    Xres = OnTheRightOf(element, foundation, container);
                    Yres = AlignedMiddle(element, foundation, container);
                    break;
                case DockAlignment.RightBottom:
                    Xres = OnTheRightOf(element, foundation, container);
                    Yres = AlignedBottom(element, foundation, container, containment);
                    break;
                case DockAlignment.BottomLeft:
                    Xres = AlignedLeft(element, foundation, container, containment);
                    Yres = UnderneathOf(element, foundation, container);
                    break;
                case DockAlignment.BottomCenter:
                    Xres = AlignedCenter(element, foundation, container);
                    Yres = UnderneathOf(element, foundation, container);
                    break;
                case DockAlignment.BottomRight:
                    Xres = AlignedRight(element, foundation, container, containment);
                    Yres = UnderneathOf(element, foundation, container);
                    break;
            }

            return new Point(Xres, Yres);
        }

        /// <summary>
        /// Position Inside takes an element, and uses the relative dimensions of the foundation within
        /// the container to position that element to the dock-align position defined by the DockAlignment 
        /// enumeration
        /// </summary>
        /// <param name="element">The element to be positioned</param>
        /// <param name="foundation">The element that is used for relative positioning</param>
        /// <param name="container">The boundary of the relative positioning</param>
        /// <param name="align">Where exactly on the container we're trying to position this element</param>
        public static System.Windows.Point PositionInside(
            FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container,
            DockAlignment align)
        {
            // As in PositionOutside, an alignment with no case returns (0, 0).
            double Xres = 0;
            double Yres = 0;
            var containment = Containment.Inside;

            // Inside the foundation only the corner or edge matters, so pairs such as TopLeft and
            // LeftTop share one case and give the same point.
            switch (align)
            {
                case DockAlignment.LeftMiddle:
                    Xres = AlignedLeft(element, foundation, container, containment);
                    Yres = AlignedMiddle(element, foundation, container);
                    break;
                case DockAlignment.TopLeft:
                case DockAlignment.LeftTop:
                    Xres = AlignedLeft(element, foundation, container, containment);
                    Yres = AlignedTop(element, foundation, container, containment);
                    break;
                case DockAlignment.TopRight:
                case DockAlignment.RightTop:
                    Xres = AlignedRight(element, foundation, container, containment);
                    Yres = AlignedTop(element, foundation, container, containment);
                    break;
                case DockAlignment.TopCenter:
                    Xres = AlignedCenter(element, foundation, container);
                    Yres = AlignedTop(element, foundation, container, containment);
                    break;
                case DockAlignment.RightMiddle:
                    Xres = AlignedRight(element, foundation, container, containment);
                    Yres = AlignedMiddle(element, foundation, container);
                    break;
                case DockAlignment.BottomLeft:
                case DockAlignment.LeftBottom:
                    Xres = AlignedLeft(element, foundation, container, containment);
                    Yres = AlignedBottom(element, foundation, container, containment);
                    break;
                case DockAlignment.BottomCenter:
                    Xres = AlignedCenter(element, foundation, container);
                    Yres = AlignedBottom(element, foundation, container, containment);
                    break;
                case DockAlignment.RightBottom:
                case DockAlignment.BottomRight:
                    Xres = AlignedRight(element, foundation, container, containment);
                    Yres = AlignedBottom(element, foundation, container, containment);
                    break;
            }

            return new Point(Xres, Yres);
        }

        /// <summary>
        /// Position MiddleCenter takes an element, and uses the relative dimensions of the foundation within
        /// the container to position that element to the dead-center position of that foundation 
        /// enumeration
        /// </summary>
        /// <param name="element">The element to be positioned</param>
        /// <param name="foundation">The element that is used for relative positioning</param>
        /// <param name="container">The boundary of the relative positioning</param>
        public static System.Windows.Point MiddleCenter(
            FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container)
        {
            //because of the fact that we're trying to determine the correct positions
            //of the foundation object in regard to the container, but that the container
            //is always 0,0 itself, we have to change the foundation's position to reflect
            //the offset it actually has from the container
            Point DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);

            double Xres = 0;
            double Yres = 0;

            // The result is the top-left corner that puts the element's centre on the foundation's
            // centre, except that AlignedMiddle also subtracts the element's top margin.
            Xres = AlignedCenter(element, foundation, container);
            Yres = AlignedMiddle(element, foundation, container);

            return new Point(Xres, Yres);
        }

        /// <summary>
        /// Clamps the element's current position, as found by TranslatePoint.
        /// </summary>
        public static System.Windows.Point ForceInBounds(
            FrameworkElement element,
            FrameworkElement container)
        {
            return ForceInBounds(element, container, null);
        }

        /// <summary>
        /// When anticipatedElementPosition is given, it replaces the element's current position, so
        /// a position can be checked before the element is moved there.
        /// </summary>
        public static System.Windows.Point ForceInBounds(
            FrameworkElement element,
            FrameworkElement container,
            System.Nullable<System.Windows.Point> anticipatedElementPosition)
        {
            Point FoundationLocationRelativeToContainer;
            var containerPositionOnScreen = container.PointToScreen(new Point(0, 0));

            // TranslatePoint gives the element's offset from the container's top-left corner.
            FoundationLocationRelativeToContainer = element.TranslatePoint(new Point(0, 0), container);
            if (anticipatedElementPosition != null)
            {
                FoundationLocationRelativeToContainer = 
                    new Point(
                        anticipatedElementPosition.Value.X,
                        anticipatedElementPosition.Value.Y);
            }

            // The right and bottom limits come from the desktop size in SimpleTapStatus, which
            // leaves out the toolbar, not from the container's size; the left and top limits are
            // zero in container coordinates.
            double ActualScreenHeight = SimpleTapStatus.CalcDesktopHeight();
            double ActualScreenWidth = SimpleTapStatus.CalcDesktopWidth();

            bool OutsideTop = FoundationLocationRelativeToContainer.Y < 0;
            bool OutsideLeft = FoundationLocationRelativeToContainer.X < 0;
            // All four tests use the position from before any clamping below, so a later change
            // does not re-trigger or cancel an earlier test.
            bool OutsideRight = FoundationLocationRelativeToContainer.X +
                element.ActualWidth + element.Margin.Right > ActualScreenWidth;
            bool OutsideBottom = FoundationLocationRelativeToContainer.Y +
                element.ActualHeight + element.Margin.Bottom > ActualScreenHeight;

            if (OutsideTop)
            {
                FoundationLocationRelativeToContainer.Y = 0;
            }

            if (OutsideBottom)
            {
                // This reduces to desktop height minus element height and both vertical margins;
                // with a desktop height of 1020, an element height of 200 and margins of 10 each,
                // Y becomes 800.
                FoundationLocationRelativeToContainer.Y =
                    FoundationLocationRelativeToContainer.Y -
                    (FoundationLocationRelativeToContainer.Y +
                    element.ActualHeight +
                    element.Margin.Bottom +
                    element.Margin.Top -
                    ActualScreenHeight
                    );
            }

            if (OutsideLeft)
            {
                // A left overflow moves X to the left margin rather than to 0, unlike the top
                // case.
                FoundationLocationRelativeToContainer.X = element.Margin.Left;
            }

            if (OutsideRight)
            {
                // X - (X + ...) cancels, leaving desktop width minus element width and both
                // horizontal margins; with a width of 1000, an element 200 wide and margins of 5,
                // X becomes 790. This runs after the left case, so it wins when both apply.
                FoundationLocationRelativeToContainer.X = 
                    FoundationLocationRelativeToContainer.X - 
                    (FoundationLocationRelativeToContainer.X +
                    element.ActualWidth +
                    element.Margin.Right +
                    element.Margin.Left -
                    ActualScreenWidth
                    );
            }

            // An element taller or wider than the container cannot fit, so it is centred on the
            // container instead, which overrides the clamps above on that axis.
            if (element.ActualHeight > container.ActualHeight)
            {
                // Passing container as both foundation and container centres the element on the
                // container itself.
                FoundationLocationRelativeToContainer.Y = AlignedMiddle(element, container, container);
            }
            if (element.ActualWidth > container.ActualWidth)
            {
                FoundationLocationRelativeToContainer.X = AlignedCenter(element, container, container);
            }

            return FoundationLocationRelativeToContainer;
        }

        #region Outside Functions

        /// <summary>
        /// Places the element's margin box against the foundation's left margin. With the
        /// foundation at X 300 and a left margin of 10, and an element 100 wide with margins of 5,
        /// the result is 300 - 10 - 5 - 100 - 5 = 180.
        /// </summary>
        private static double OnTheLeftOf(
            FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;
            dbl = DestDisplacedRelative.X
                - foundation.Margin.Left
                - element.Margin.Right
                - element.ActualWidth
                - element.Margin.Left;

            return dbl;
        }

        /// <summary>
        /// Starts the element just past the foundation's right edge and right margin; the element's
        /// own size and margins do not enter the result.
        /// </summary>
        private static double OnTheRightOf(
            FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;
            dbl = DestDisplacedRelative.X
                + foundation.ActualWidth
                + foundation.Margin.Right;

            return dbl;
        }

        /// <summary>
        /// Puts the element's bottom on the foundation's top edge; unlike OnTheLeftOf, no margins
        /// are subtracted.
        /// </summary>
        private static double OnTopOf(
            FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;
            dbl = DestDisplacedRelative.Y
                - element.ActualHeight;
            return dbl;
        }

        /// <summary>
        /// Starts the element below the foundation's bottom edge plus its bottom margin.
        /// </summary>
        private static double UnderneathOf(
            FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;
            dbl = DestDisplacedRelative.Y
                + foundation.ActualHeight
                + foundation.Margin.Bottom;

            return dbl;
        }

        #endregion

        #region Inside Functions

        /// <summary>
        /// Lines up the left edges; the result is the same for either containment.
        /// </summary>
        private static double AlignedLeft(FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container,
            Containment containment)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;

            switch (containment)
            {
                case Containment.Outside:
                    dbl = DestDisplacedRelative.X;
                    break;
                case Containment.Inside:
                    dbl = DestDisplacedRelative.X;
                    break;
            }

            return dbl;
        }

        /// <summary>
        /// Lines up the right edges: foundation X plus its width minus the element width, for
        /// either containment.
        /// </summary>
        private static double AlignedRight(FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container,
            Containment containment)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;

            switch (containment)
            {
                case Containment.Outside:
                    dbl = DestDisplacedRelative.X + foundation.ActualWidth - element.ActualWidth;
                    break;
                case Containment.Inside:
                    dbl = DestDisplacedRelative.X + foundation.ActualWidth - element.ActualWidth;
                    break;
            }

            return dbl;
        }

        /// <summary>
        /// Centres horizontally: with the foundation at X 100 and 400 wide and the element 100
        /// wide, the result is 100 + 200 - 50 = 250.
        /// </summary>
        private static double AlignedCenter(FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;
            dbl = DestDisplacedRelative.X +
                foundation.ActualWidth / 2 - element.ActualWidth / 2;
            return dbl;
        }

        /// <summary>
        /// Lines up the top edges, for either containment.
        /// </summary>
        private static double AlignedTop(FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container,
            Containment containment)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;

            dbl = DestDisplacedRelative.Y;

            switch (containment)
            {
                case Containment.Outside:
                    dbl = DestDisplacedRelative.Y;
                    break;
                case Containment.Inside:
                    dbl = DestDisplacedRelative.Y;
                    break;
            }

            return dbl;
        }

        /// <summary>
        /// Lines up the bottom edges: foundation Y plus its height minus the element height, for
        /// either containment.
        /// </summary>
        private static double AlignedBottom(FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container,
            Containment containment)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;

            switch (containment)
            {
                case Containment.Outside:
                    dbl = DestDisplacedRelative.Y + foundation.ActualHeight - element.ActualHeight;
                    break;
                case Containment.Inside:
                    dbl = DestDisplacedRelative.Y + foundation.ActualHeight - element.ActualHeight;
                    break;
            }

            return dbl;
        }

        /// <summary>
        /// Centres vertically and then lifts the element by its top margin. With the foundation at
        /// Y 100 and 200 tall, and an element 50 tall with a top margin of 10, the result is 100 +
        /// 100 - 25 - 10 = 165.
        /// </summary>
        private static double AlignedMiddle(FrameworkElement element,
            FrameworkElement foundation,
            FrameworkElement container)
        {
            var DestDisplacedRelative = foundation.TranslatePoint(new Point(0, 0), container);
            double dbl = 0;
            dbl = DestDisplacedRelative.Y +
                foundation.ActualHeight / 2 - element.ActualHeight / 2 - element.Margin.Top;
            return dbl;
        }

        #endregion
    }
}
