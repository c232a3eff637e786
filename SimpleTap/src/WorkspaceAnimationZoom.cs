/*
 * Animates a Grid of workspaces between full size and one third of full size over 500 ms, sliding
 * it sideways when zooming in. A caller sets Element and optionally AnimationCompleted, then calls
 * Animate with a direction and workspace index. AddAnimationPropertiesToElement rebuilds the
 * shared Storyboard and records the end state in m_FinalSize, m_ZoomedIn and m_margin. Because the
 * storyboard uses FillBehavior.Stop, the completion handler writes that recorded state onto the
 * element directly, releases the margin animation and raises AnimationCompleted.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;
using Evritra.TELREVEX.Core.Logging;

using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Each instance keeps one Storyboard for its lifetime and reuses it across Animate calls.
    /// </summary>
    class WorkspaceAnimationZoom
    {
        /// <summary>
        /// These paths resolve only because AddAnimationPropertiesToElement assigns a
        /// ScaleTransform as RenderTransform before the storyboard starts.
        /// </summary>
        private const string TransformNameX = @"RenderTransform.ScaleX";
        private const string TransformNameY = @"RenderTransform.ScaleY";

        // Icon's zoom animation center point
        private const double CenterX = 0.5;
        private const double CenterY = 0.5;

        //Final size of icons after zoom
        private const double ZoomInValue = 1.0f;

        //Time taken by the zoom animation. Size of thumbnails goes from 1 , for zoomin to zoomout for zoomout.
        public const int ZoomTime = 500;

        //No. of visible workspaces on zoom out. Visible workspaces are the workspaces that are to be rendered
        //on the screen during zoomin/zoomout animation.
        private const int MaxVisibleWorkspacesOnZoomOut = 3;
        private Grid m_Element;
        private Storyboard m_Storyboard;
        /// <summary>
        /// Scale applied on completion: 1.0 after zoom in, 1/3 after zoom out.
        /// </summary>
        private double m_FinalSize = 0;
        /// <summary>
        /// Target margin of the last zoom in, reapplied on completion because FillBehavior.Stop
        /// drops the animated value.
        /// </summary>
        private Thickness m_margin;
        /// <summary>
        /// Tells the completion handler whether m_margin belongs to the run that just finished;
        /// zoom out leaves Margin untouched.
        /// </summary>
        private bool m_ZoomedIn = false;

        public Grid Element
        {
            get
            {
                return m_Element;
            }
            set
            {
                m_Element = value;
            }
        }

        private event EventHandler m_AnimationCompletedEvent;

        /// <summary>
        /// Setting this property replaces any stored handler rather than adding to it.
        /// </summary>
        public EventHandler AnimationCompleted
        {
            get { return m_AnimationCompletedEvent; }
            set { m_AnimationCompletedEvent = value; }
        }
        public WorkspaceAnimationZoom()
        {
            try
            {
                // Created once; if this throws, m_Storyboard stays null and every Animate call
                // logs an error and returns false.
                m_Storyboard = new Storyboard();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Returns true only when the storyboard was started; a null Element or a failed build is
        /// logged and nothing animates.
        /// </summary>
        public bool Animate(ZoomDirection zoom, int currentWorkspace)
        {
            bool bSuccess = false;
            try
            {
                if ((m_Storyboard != null) && (m_Element != null))
                {

                    if (AddAnimationPropertiesToElement(zoom, currentWorkspace))
                    {
                        // Lets the scaled content draw outside the grid's layout bounds while it
                        // animates.
                        this.m_Element.ClipToBounds = false;
                        // Stop makes the animated values fall back when the storyboard ends, which
                        // is why m_Storyboard_Completed sets the final transform and margin
                        // itself.
                        this.m_Storyboard.FillBehavior = FillBehavior.Stop;
                        // Detached before attaching so the handler runs once per completion.
                        this.m_Storyboard.Completed -= new EventHandler(m_Storyboard_Completed);
                        this.m_Storyboard.Completed += new EventHandler(m_Storyboard_Completed);
                        this.m_Storyboard.Begin();
                        bSuccess = true;
                    }
                    else
                    {
                        CLog.writeError("AddAnimationPropertiesToElement returned error", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("m_Element or m_Storyboard is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            return bSuccess;
        }

        void m_Storyboard_Completed(object sender, EventArgs e)
        {
            try
            {
                // A new ScaleTransform holds the end scale as a plain value, so the zoom persists
                // after the animation clock is gone.
                m_Element.RenderTransform = new ScaleTransform(m_FinalSize, m_FinalSize);
                if (m_ZoomedIn)
                {
                    m_Element.Margin = m_margin;
                }
                // Removes the margin animation from the element so the local Margin, set above on
                // zoom in, is what shows.
                m_Element.BeginAnimation(Grid.MarginProperty, null);
                // Raised only after the final state is applied, so handlers see the settled
                // layout.
                if (AnimationCompleted != null)
                {
                    AnimationCompleted(this, e);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
        }

        #region
        /// <summary>
        /// Builds a from/to animation with begin offset and duration in milliseconds; returns null
        /// if construction throws, which the caller treats as failure.
        /// </summary>
        private static DoubleAnimation CreateAnimationObject(int startTime, int duration, double startSize, double finalSize)
        {
            DoubleAnimation da = null;
            try
            {
                da = new DoubleAnimation();
                if (da != null)
                {
                    da.BeginTime = TimeSpan.FromMilliseconds(startTime);
                    da.Duration = TimeSpan.FromMilliseconds(duration);
                    da.From = startSize;
                    da.To = finalSize;
                }
                else
                {
                    CLog.writeError("Unable to allocate memory for animation object", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            return da;
        }
        #endregion

        #region
        /// <summary>
        /// Prepares the storyboard for one run; returns false if m_Element is null or either scale
        /// animation is null.
        /// </summary>
        private bool AddAnimationPropertiesToElement(ZoomDirection zoom, int currentWorkspace)
        {
            bool bSuccess = false;

            try
            {
                DoubleAnimation xaxis, yaxis;
                double initialtransformScale;
                double visiblespace = 0;
                ThicknessAnimation marginanimation = null;
                // With three visible workspaces the zoomed-out scale is 1/3, about 0.333.
                visiblespace = (1.0 / MaxVisibleWorkspacesOnZoomOut);
                if (m_Element != null)
                {
                    if (zoom == ZoomDirection.ZoomIn)
                    {
                        //Container Width
                        double containerWidth = SystemParameters.PrimaryScreenWidth;
                        m_margin = m_Element.Margin;
                        // Shifts left by one primary-screen width per workspace index; for example
                        // index 2 on a 1920-pixel screen gives Left = -3840.
                        m_margin.Left = (-currentWorkspace) * containerWidth;
                        marginanimation = new ThicknessAnimation(m_margin, 
                            new Duration(TimeSpan.FromMilliseconds(ZoomTime)));
                        xaxis = CreateAnimationObject(0, ZoomTime, visiblespace, ZoomInValue);
                        yaxis = CreateAnimationObject(0, ZoomTime, visiblespace, ZoomInValue);
                        // Zoom in grows from 1/3 to 1.0 while the margin slides; the transform
                        // below starts at 1/3 to match the animation's From.
                        initialtransformScale = visiblespace;
                        m_FinalSize = ZoomInValue;
                        m_ZoomedIn = true;
                    }
                    else //Zoom out animation
                    {
                        // Zoom out shrinks from 1.0 to 1/3 with no margin animation, so the
                        // horizontal offset stays where the last zoom in left it.
                        xaxis = CreateAnimationObject(0, ZoomTime, ZoomInValue, visiblespace);
                        yaxis = CreateAnimationObject(0, ZoomTime, ZoomInValue, visiblespace);
                        initialtransformScale = ZoomInValue;
                        m_FinalSize = visiblespace;
                        m_ZoomedIn = false;
                    }

                    if ((xaxis != null) && (yaxis != null))
                    {
                        m_Element.RenderTransform = new ScaleTransform(initialtransformScale, 
                            initialtransformScale);
                        // Scales about the element's center, given in relative coordinates.
                        m_Element.RenderTransformOrigin = new Point(CenterX, CenterY);

                        // Earlier animations are cleared so only this call's animations run.
                        m_Storyboard.Children.Clear();
                        m_Storyboard.Children.Add(xaxis);
                        m_Storyboard.Children.Add(yaxis);

                        Storyboard.SetTargetProperty(xaxis, new PropertyPath(TransformNameX));
                        Storyboard.SetTarget(xaxis, m_Element);

                        Storyboard.SetTargetProperty(yaxis, new PropertyPath(TransformNameY));
                        Storyboard.SetTarget(yaxis, m_Element);

                        // Only zoom in creates a margin animation.
                        if(marginanimation != null)
                        {
                            m_Storyboard.Children.Add(marginanimation);
                            Storyboard.SetTarget(marginanimation, m_Element);
                            Storyboard.SetTargetProperty(marginanimation,
                                new PropertyPath(FrameworkElement.MarginProperty));
                        }

                        bSuccess = true;
                    }
                }
                else
                {
                    CLog.writeError("m_Element is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            return bSuccess;
        }
        #endregion
    }
}
