using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Media;
using Evritra.TELREVEX.Core.Logging;
using System.Collections.Generic;
using System;
using Microsoft.Win32;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Animates a batch of tiles with one shared storyboard. Elements are queued with AddElement
    /// and played by Animate. After completion the queue is emptied, so each run needs its elements
    /// added again.
    /// </summary>
    class TileAnimationGrowShrink
    {
        #region Consts
        /// <summary>
        /// This is the overshoot peak: a shown tile grows to 120% of its size and then settles back
        /// to 1.0.
        /// </summary>
        private const double MaximumSize = 1.2;
        private const double StartSize = 0f;
        private const double FinalSize = 1.0f;
        private const double Center = 0.5f;
        /// <summary>
        /// These paths resolve against each element's RenderTransform. They only work because every
        /// element gets a fresh ScaleTransform before the storyboard starts.
        /// </summary>
        private const string TransformNameX = "RenderTransform.ScaleX";
        private const string TransformNameY = "RenderTransform.ScaleY";
        #endregion
        #region Fields
        List<AnimationItem> m_Elements;
        Storyboard m_Storyboard;
        private TileAnimationMode m_TileAnimationMode;
        /// <summary>
        /// Both timings are in milliseconds. Registry values replace them in
        /// ReadTimingsFromRegistry and stay in place for later runs on the same instance.
        /// </summary>
        private int TimeToReachMaximumSize = 200;
        private int TimeToReturnToNormal = 75;
        #endregion
        #region Events
        /// Storyboard completed delegate ///
        public EventHandler AnimationCompleted
        {
            // The setter replaces every current listener rather than adding one. Subscribers
            // should combine handlers before assigning.
            get { return m_AnimationCompletedEvent; }
            set { m_AnimationCompletedEvent = value; }
        }

        /// Storyboard completed eventHandler ///
        private event EventHandler m_AnimationCompletedEvent;
        #endregion
        /// <summary>
        /// Construction failures are logged and rethrown, so a caller never receives a half-built
        /// instance.
        /// </summary>
        public TileAnimationGrowShrink()
        {
            try
            {
                // allocate a new list of animation items
                m_Elements = new List<AnimationItem>();

                // allocate a new storyboard object
                m_Storyboard = new Storyboard();

                // if the list couldn't be allocated
                if (m_Elements == null)
                {
                    CLog.writeError("Unable to allocate memory for m_Elements", TilesLogInfo.methodName());
                }

                // if the storyboard couldn't be allocated
                if (m_Storyboard == null)
                {
                    CLog.writeError("Unable to allocate memory for m_Storyboard", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                // log exception
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);

                // rethrow
                throw;
            }
        }

        /// <summary>
        /// Add a Element to the list
        /// </summary>
        public bool AddElement(UIElement element, int delayTime)
        {
            // return value
            var returnVal = false;

            // Returns false for a null element, and nothing is queued. The same element may be
            // added twice; it then gets two sets of timelines targeting the same properties.
            try
            {
                // if element is not null
                if (element != null)
                {
                    // if m_Elements is not null
                    if (m_Elements != null)
                    {
                        // create a new animation item
                        var item = new AnimationItem();

                        // configure the item
                        item.Delay = delayTime;
                        item.Element = element;

                        // add this item to the list
                        m_Elements.Add(item);

                        returnVal = true;
                    }
                    else
                    {
                        CLog.writeError("m_Elements is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("element is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            // return the value
            return returnVal;
        }

        /// <summary>
        /// Animate all elements
        /// </summary>
        public bool Animate(TileAnimationMode animationMode)
        {
            // return value
            var returnVal = false;

            try
            {
                // if the elements list is not null
                if ((m_Elements != null) && (m_Storyboard != null))
                {
                    // set to true if an error occurs
                    var bError = false;

                    // remove any previous elements
                    if (m_Storyboard.Children != null)
                    {
                        // clear the children array
                        m_Storyboard.Children.Clear();
                    }

                    // Timings are read before any timelines are built, so registry changes apply
                    // from the next Animate call onward.
                    ReadTimingsFromRegistry();

                    // remember what type of animation this is
                    m_TileAnimationMode = animationMode;

                    // for each animation element add the correct animation properties
                    foreach (var item in m_Elements)
                    {
                        // The first failed element stops the loop and the storyboard is never
                        // started. Timelines already added stay in Children until the next Animate
                        // or completion clears them.
                        if (!AddAnimationPropertiesToElement(item))
                        {
                            bError = true;

                            break;
                        }
                    }

                    // if there wasn't an error
                    if (bError == false)
                    {
                        // specify that after the animation is complete do nothing
                        m_Storyboard.FillBehavior = FillBehavior.Stop;

                        // hook the Storyboard completed event
                        m_Storyboard.Completed -= new EventHandler(m_Storyboard_Completed);
                        // Removing before adding keeps exactly one subscription across repeated
                        // Animate calls on this instance.
                        m_Storyboard.Completed += new EventHandler(m_Storyboard_Completed);

                        // start the storyboard
                        m_Storyboard.Begin();

                        returnVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            // return the value to the caller
            return returnVal;
        }

        private void ReadTimingsFromRegistry()
        {
            try
            {
                int timeGrow = -1;
                int timeShrink = -1;

                // A value is used only if the read succeeds and the value differs from the -1
                // placeholder. A missing value therefore keeps the current timing.
                if (RegistryFuncs.getRegistryInt(Registry.CurrentUser, "Software\\Evritra\\SimpleTap", "TimeToGrowTile", ref timeGrow) && timeGrow != -1)
                {
                    TimeToReachMaximumSize = timeGrow;
                }

                if (RegistryFuncs.getRegistryInt(Registry.CurrentUser, "Software\\Evritra\\SimpleTap", "TimeToShrinkTile", ref timeShrink) && timeShrink != -1)
                {
                    TimeToReturnToNormal = timeShrink;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
        }
        /// <summary>
        /// Storyboard has completed the current animation
        /// </summary>
        private void m_Storyboard_Completed(object sender, EventArgs e)
        {
            try
            {
                // final scale of the elements
                var returnValue = 0.0f;

                // if animation mode is hiding or not set
                if (m_TileAnimationMode == TileAnimationMode.Hiding || m_TileAnimationMode == default(TileAnimationMode))
                {
                    // hide tile
                    returnValue = 0.0f;

                }
                else
                {
                    // show tile
                    returnValue = 1.0f;
                }

                // if elements list is not null
                if (m_Elements != null)
                {
                    // for each animation element
                    foreach (var item in m_Elements)
                    {
                        // fix the element size
                        item.Element.RenderTransform = new ScaleTransform(returnValue, returnValue);
                    }

                    // Clearing here means a later Animate with no new AddElement calls starts an
                    // empty storyboard.
                    m_Elements.Clear();
                }

                // if storyboard is not null
                if ((m_Storyboard != null) && (m_Storyboard.Children != null))
                {
                    // empty the children list
                    m_Storyboard.Children.Clear();
                }

                // Called after both clears, so a handler may queue elements and Animate again.
                if (AnimationCompleted != null)
                {
                    // call the user handler
                    AnimationCompleted(this, e);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Create animation object for the animation
        /// </summary>
        private static DoubleAnimation CreateAnimationObject(int startTime, int duration, double startSize, double finalSize)
        {
            // return value
            DoubleAnimation returnValue = null;

            try
            {
                // allocate memory
                returnValue = new DoubleAnimation();

                // if memory was allocated
                if (returnValue != null)
                {
                    // configure animation timings
                    returnValue.BeginTime = System.TimeSpan.FromMilliseconds(startTime);
                    // The delay comes from BeginTime, not Duration. A tile with a 100 ms delay
                    // starts growing at 100 ms.
                    returnValue.Duration = System.TimeSpan.FromMilliseconds(duration);

                    // configure animation properties
                    returnValue.From = startSize;
                    returnValue.To = finalSize;
                }
                else
                {
                    // log the failure to allocate memory
                    CLog.writeError("Unable to allocate memory for animation object", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                // log exception
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            // return object to caller
            return returnValue;
        }

        /// <summary>
        /// Add animation props to the element
        /// </summary>
        private bool AddingHidingPropertiesToElement(AnimationItem animationItem)
        {
            // return value
            var returnValue = false;

            try
            {
                // if the element is not null
                if (animationItem.Element != null)
                {
                    // starting and finishing size are minimized
                    var startSize = StartSize;
                    var finalSize = StartSize;

                    // Hiding goes from full size (1.0) down to 0. The other branch keeps the tile
                    // at 0 throughout.
                    if (m_TileAnimationMode == TileAnimationMode.Hiding)
                    {
                        startSize = FinalSize;
                        finalSize = StartSize;
                    }
                    else
                    {
                        startSize = StartSize;
                        finalSize = StartSize;
                    }

                    // create a double animation timeline for the shrinking (X and Y coordinates)
                    var animationSecondaryX = CreateAnimationObject(0, 1, startSize, finalSize);
                    var animationSecondaryY = CreateAnimationObject(0, 1, startSize, finalSize);

                    // if animation item was allocated
                    if ((animationSecondaryX != null) && (animationSecondaryY != null))
                    {
                        // configure the transform
                        // set element to starting size
                        animationItem.Element.RenderTransform = new ScaleTransform(startSize, startSize);
                        // Scaling about the center (0.5, 0.5) makes tiles grow and shrink from
                        // their middle instead of the top-left corner.
                        animationItem.Element.RenderTransformOrigin = new Point(Center, Center);

                        // add the object to the storyboard collection
                        m_Storyboard.Children.Add(animationSecondaryX);
                        m_Storyboard.Children.Add(animationSecondaryY);

                        //	X VALUE /////////////////////////////////////////////////////////////
                        Storyboard.SetTargetProperty(animationSecondaryX, new PropertyPath(TransformNameX));
                        Storyboard.SetTarget(animationSecondaryX, animationItem.Element);

                        //	Y VALUE /////////////////////////////////////////////////////////////
                        Storyboard.SetTargetProperty(animationSecondaryY, new PropertyPath(TransformNameY));
                        Storyboard.SetTarget(animationSecondaryY, animationItem.Element);

                        returnValue = true;
                    }
                    else
                    {
                        // log failure to allocate memory
                        CLog.writeError("Unable to allocate memory for animation object(s)", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    // log error
                    CLog.writeError("animationItem.Element is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                // log exception
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            // return the value to the caller
            return returnValue;
        }

        private bool AddingShowingPropertiesToElement(AnimationItem animationItem)
        {
            // return value
            var returnValue = false;

            try
            {
                // if the element is not null
                if (animationItem.Element != null)
                {
                    // create a double animation timeline for the growth (X and Y coordinates)
                    var animationX = CreateAnimationObject(animationItem.Delay, TimeToReachMaximumSize, StartSize, MaximumSize);
                    var animationY = CreateAnimationObject(animationItem.Delay, TimeToReachMaximumSize, StartSize, MaximumSize);

                    // create a double animation timeline for the shrinking phase (X and Y coordinates)
                    var animationXC = CreateAnimationObject(TimeToReachMaximumSize + animationItem.Delay, TimeToReturnToNormal, MaximumSize, FinalSize);
                    var animationYC = CreateAnimationObject(TimeToReachMaximumSize + animationItem.Delay, TimeToReturnToNormal, MaximumSize, FinalSize);

                    // if animation item was allocated
                    if ((animationX != null) && (animationY != null) && (animationXC != null) && (animationYC != null))
                    {
                        // configure the transform
                        // set element to starting size
                        animationItem.Element.RenderTransform = new ScaleTransform(StartSize, StartSize);
                        animationItem.Element.RenderTransformOrigin = new Point(Center, Center);

                        // add the object to the storyboard collection
                        m_Storyboard.Children.Add(animationX);
                        m_Storyboard.Children.Add(animationY);
                        // Both X timelines target ScaleX. The later BeginTime takes over once
                        // growth has finished.
                        m_Storyboard.Children.Add(animationXC);
                        m_Storyboard.Children.Add(animationYC);

                        //	X VALUE /////////////////////////////////////////////////////////////
                        Storyboard.SetTargetProperty(animationX, new PropertyPath(TransformNameX));
                        Storyboard.SetTarget(animationX, animationItem.Element);

                        //	Y VALUE /////////////////////////////////////////////////////////////
                        Storyboard.SetTargetProperty(animationY, new PropertyPath(TransformNameY));
                        Storyboard.SetTarget(animationY, animationItem.Element);

                        //	X VALUE SECONDARY ///////////////////////////////////////////////////
                        Storyboard.SetTargetProperty(animationXC, new PropertyPath(TransformNameX));
                        Storyboard.SetTarget(animationXC, animationItem.Element);

                        //	Y VALUE SECONDARY ///////////////////////////////////////////////////
                        Storyboard.SetTargetProperty(animationYC, new PropertyPath(TransformNameY));
                        Storyboard.SetTarget(animationYC, animationItem.Element);

                        returnValue = true;
                    }
                    else
                    {
                        // log failure to allocate memory
                        CLog.writeError("Unable to allocate memory for animation object(s)", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    // log error
                    CLog.writeError("animationItem.Element is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                // log exception
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            // return the value to the caller
            return returnValue;
        }

        /// <summary>
        /// Add animation props to the element
        /// </summary>
        private bool AddAnimationPropertiesToElement(AnimationItem animationItem)
        {
            // return value
            var returnValue = false;

            try
            {
                // Any mode other than Showing or Hiding leaves the result false, and Animate then
                // fails without starting.
                if (m_TileAnimationMode == TileAnimationMode.Showing)
                {
                    returnValue = AddingShowingPropertiesToElement(animationItem);
                }
                else if (m_TileAnimationMode == TileAnimationMode.Hiding)
                {
                    returnValue = AddingHidingPropertiesToElement(animationItem);
                }
            }
            catch (Exception ex)
            {
                // log exception
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }

            // return the value to the caller
            return returnValue;
        }
    }
}
