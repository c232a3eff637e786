/*
 * Fades a set of WPF elements between opacity values as one group. Callers queue elements with
 * AddElement, each paired with a start and an end opacity. They then call Animate, which rebuilds
 * the shared storyboard with one opacity animation per queued element, all starting at time zero,
 * and begins it. Fade-in and fade-out durations default to 500 ms and are refreshed from per-user
 * registry values on each Animate call. When the storyboard finishes, the completion handler sets
 * each element to its end opacity and then raises AnimationCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Controls;
using AddonInfo;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// One queued fade: the element and the opacity it runs from and to. Because this is a struct,
    /// the list holds copies, so changing a local copy after adding it does not change the queued
    /// item.
    /// </summary>
    public struct FadeInOutAnimationItem
    {
        public System.Windows.UIElement Element{ get; set; }
        public double StartValue { get; set; }
        public double EndValue { get; set; }
    }

    class TileAnimationFadeInOut
    {

        /// <summary>
        /// Items queued by AddElement. Nothing in this class removes them, so each Animate call
        /// replays every item added so far.
        /// </summary>
        List<FadeInOutAnimationItem> m_Elements;
        Storyboard m_Storyboard;

        /// <summary>
        /// Fade durations in milliseconds. ReadTimingsFromRegistry may overwrite them, and a value
        /// read once stays in force for later calls even if the registry entry later goes missing.
        /// </summary>
        private int TimeToFadeIn = 500;
        private int TimeToFadeOut = 500;

        /// <summary>
        /// Wraps the private event as a property. Assigning replaces any handler already there, and
        /// assigning null leaves the completion handler with nothing to raise.
        /// </summary>
        public EventHandler AnimationCompleted
        {
            get { return m_AnimationCompletedEvent; }
            set { m_AnimationCompletedEvent = value; }
        }


        //------------------------------------------------------------------
        public TileAnimationFadeInOut()
        //------------------------------------------------------------------
        {
            try
            {
                m_Elements = new List<FadeInOutAnimationItem>();
                m_Storyboard = new Storyboard();
                if (null == m_Elements)
                {
                    CLog.writeError("Unable to allocate memory for m_Elements", TilesLogInfo.methodName());
                }
                if (null == m_Storyboard)
                {
                    CLog.writeError("Unable to allocate memory for m_Storyboard", TilesLogInfo.methodName());
                }
            }
            catch (System.Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
                throw;
            }
        }
                
        //------------------------------------------------------------------
        public bool AddElement(UIElement element, double endOpacity)
        //------------------------------------------------------------------
        {
            bool retVal = false;
            if (null != element)
            {
                // The start opacity is the element's Opacity at the moment it is queued, not when
                // Animate runs. An element at 0.3 queued with an end of 1.0 fades from 0.3, even
                // if its opacity changes before Animate.
                retVal = AddElement(element, element.Opacity, endOpacity);
            }
            else
            {
                Evritra.SimpleTapResources.Logging.LogError( "element is null");
            }
            return retVal;
        }
        //------------------------------------------------------------------
        public bool AddElement(UIElement element, double startOpacity, double endOpacity)
        //------------------------------------------------------------------
        {
            bool retVal = false;
            try
            {
                if (null != element)
                {
                    if (null != m_Elements)
                    {
                        var animator = new FadeInOutAnimationItem();
                        animator.Element = element;
                        animator.StartValue = startOpacity;
                        animator.EndValue = endOpacity;
                        // Duplicates are not checked, so adding the same element twice queues two
                        // separate items, and each gets its own animation.
                        m_Elements.Add(animator);
                        retVal = true;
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
            catch (System.Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
            return retVal;
        }

        //------------------------------------------------------------------
        public bool Animate()
        //------------------------------------------------------------------
        {
            bool retVal = false;
            try
            {
                if (( null != m_Elements) && (null != m_Storyboard))
                {
                    bool Failure = false;

                    if (null != m_Storyboard.Children)
                    {
                        // The children are cleared first so that animations from an earlier
                        // Animate call are not kept alongside the rebuilt ones.
                        m_Storyboard.Children.Clear();
                    }

                    // Read timing values from registry
                    ReadTimingsFromRegistry();

                    // The animations are built in queue order. On the first item that fails, the
                    // loop stops, the storyboard is not begun and Animate returns false.
                    // Animations added before the failure stay in Children until the next call
                    // clears them.
                    foreach(FadeInOutAnimationItem item in m_Elements)
                    {
                        if( AddAnimationPropertiesToElement(item) == false)
                        {
                            Failure = true;
                            break;
                        }
                    }

                    if (false == Failure)
                    {
                        // With FillBehavior.Stop the animations release Opacity when the
                        // storyboard ends, so each element would fall back to its base value. The
                        // completion handler writes EndValue directly to keep the final look.
                        m_Storyboard.FillBehavior = FillBehavior.Stop;
                        // The handler is detached before it is attached again, so the completion
                        // code runs once each time the storyboard completes.
                        m_Storyboard.Completed -= new EventHandler(m_Storyboard_Completed);
                        m_Storyboard.Completed += new EventHandler(m_Storyboard_Completed);
                        m_Storyboard.Begin();
                        retVal = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
            return retVal;
        }


        private void ReadTimingsFromRegistry()
        //------------------------------------------------------------------
        {
            try
            {
                // -1 is both the default passed to getRegistryInt and the marker for "not set", so
                // a stored -1 leaves the current duration unchanged. Any other integer, including
                // 0, is taken as a duration in milliseconds.
                Int32 value = -1;

                // TimeToFadeInTile
                if (Evritra.SimpleTapResources.RegistryFuncs.getRegistryInt(Microsoft.Win32.Registry.CurrentUser, "Software\\Evritra\\SimpleTap", "TimeToFadeInTile", ref value, -1))
                {
                    if (-1 != value)
                    {
                        TimeToFadeIn = value;
                    }
                }

                // TimeToFadeOutTile
                value = -1;
                // value was reset to -1 just before this call. If the read leaves it untouched,
                // the fade-in value read above is therefore not copied into TimeToFadeOut.
                if (Evritra.SimpleTapResources.RegistryFuncs.getRegistryInt(Microsoft.Win32.Registry.CurrentUser, "Software\\Evritra\\SimpleTap", "TimeToFadeOutTile", ref value, -1))
                {
                    if (-1 != value)
                    {
                        TimeToFadeOut = value;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A failure in either read is logged and swallowed, so Animate goes on with the
                // durations already set.
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
        }

        //------------------------------------------------------------------
        void m_Storyboard_Completed(object sender, EventArgs e)
        //------------------------------------------------------------------
        {
            try
            {
                // Work around to leave the elements at their end position
                foreach (FadeInOutAnimationItem item in m_Elements)
                {
                    // Opacity is set to EndValue before AnimationCompleted is raised, so
                    // subscribers already see the final opacity.
                    item.Element.Opacity = item.EndValue;
                }
                if (null != AnimationCompleted)
                {
                    AnimationCompleted(this, e);
                }
            }
            catch (System.Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
        }


        //------------------------------------------------------------------
        private static DoubleAnimation CreateAnimationObject( int startTime, int duration, double startOpacity, double endOpacity)
        //------------------------------------------------------------------
        {
            // Builds a From/To animation that starts startTime ms after the storyboard begins and
            // runs for duration ms. For example, (0, 500, 1.0, 0.0) fades from opaque to
            // transparent over half a second. On an exception it logs and returns null, which the
            // caller treats as failure.
            DoubleAnimation item = null;
            try
            {
                item = new DoubleAnimation();
                if (null != item)
                {
                    item.BeginTime = TimeSpan.FromMilliseconds(startTime);
                    item.Duration = TimeSpan.FromMilliseconds(duration);
                    item.From = startOpacity;
                    item.To = endOpacity;
                }
                else
                {
                    CLog.writeError("Unable to allocate memory for animation object", TilesLogInfo.methodName());
                }
            }
            catch (System.Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
            return item;
        }

        //------------------------------------------------------------------
        private bool AddAnimationPropertiesToElement(FadeInOutAnimationItem animationItem)
        //------------------------------------------------------------------
        {
            bool retVal = false;
            try
            {
                if (null != animationItem.Element)
                {
                    var duration = TimeToFadeOut;

                    // Rising opacity uses TimeToFadeIn, and falling or equal opacity uses
                    // TimeToFadeOut. For example, 0.2 to 1.0 takes the fade-in time, while 1.0 to
                    // 0.0 and 0.5 to 0.5 take the fade-out time.
                    if (animationItem.StartValue < animationItem.EndValue)
                    {
                        // We're fading in
                        duration = TimeToFadeIn;
                    }

                    // Fade
                    var doubleAnimObject = CreateAnimationObject(0, duration, animationItem.StartValue, animationItem.EndValue);
                    if (null != doubleAnimObject)
                    {
                        m_Storyboard.Children.Add(doubleAnimObject);
                        // The target is set on the animation object itself rather than looked up
                        // by name, so Begin() can run without a containing element or name scope.
                        Storyboard.SetTarget(doubleAnimObject, animationItem.Element);
                        Storyboard.SetTargetProperty(doubleAnimObject, new PropertyPath(UIElement.OpacityProperty));

                        retVal = true;
                    }
                    else
                    {
                        CLog.writeError("Unable to allocate memory for animation object(s)", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("animationItem.Element is null", TilesLogInfo.methodName());
                }
            }
            catch (System.Exception ex)
            {
                CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), ex);
            }
            return retVal;
        }

        private event EventHandler m_AnimationCompletedEvent;
        //------------------------------------------------------------------
    }
}
