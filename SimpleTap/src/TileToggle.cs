/*
 * Base class for two-state tiles that play a flip animation when toggled. A derived class keeps
 * State in step with its feature and calls base.doToggle after a successful change; base.doToggle
 * only refreshes the icon through setToggleImage. doToggle3d runs the virtual doToggle and, on
 * success, starts do3dToggleThread. That thread shows three frames 50 ms apart on the UI
 * dispatcher and ends with setToggleImage. The six frame images are assigned by the derived tiles
 * in InitializeTileUI, and if any of them is null the animation is skipped.
 */
using System;
using System.Threading;
using System.Windows.Threading;

using System.Drawing;
using System.Windows.Media;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;



namespace Evritra.SimpleTap
{
    // Tiles with 2 possible on and off states.  Toggle between the 2.
    public abstract class TileToggle : TileInteractive
    {
        /// <summary>
        /// do3dToggleThread reads this to pick the frame order. Derived doToggle overrides
        /// therefore have to update it before doToggle3d starts the animation thread.
        /// </summary>
        private ToggleState m_State;                   // Status of associated feature.
        private CriticalToggle m_criticalToggle = null;
        
        /// <summary>
        /// Off-side frames: Up and Down act as the first or last frame depending on which half of
        /// the tile was clicked, and Mid is the middle frame.
        /// </summary>
        private System.Drawing.Image m_imgToggleOffUp;
        private System.Drawing.Image m_imgToggleOffMid;
        private System.Drawing.Image m_imgToggleOffDown;

        private System.Drawing.Image m_imgToggleOnUp;
        private System.Drawing.Image m_imgToggleOnMid;
        private System.Drawing.Image m_imgToggleOnDown;

        /// <summary>
        /// Subclass should implement this to pull the status of underlying features and updated the icon               
        /// </summary>
        public abstract void updateStatus();

        public abstract void AsyncUpdateStatus();

        public  ToggleState State 
        {
            get { return m_State; }
            set { m_State = value; }
        }

        public CriticalToggle CriticalToggle
        {
            get { return m_criticalToggle; }
            set { m_criticalToggle = value; }
        }

        protected System.Drawing.Image ToggleOffUpImg 
        {
            get { return m_imgToggleOffUp; }
            set { m_imgToggleOffUp = value; }
        }
        protected System.Drawing.Image ToggleOffMidImg 
        {
            get { return m_imgToggleOffMid; }
            set { m_imgToggleOffMid = value; }
        }
        protected System.Drawing.Image ToggleOffDownImg 
        {
            get { return m_imgToggleOffDown; }
            set { m_imgToggleOffDown = value; }
        }
        
        protected System.Drawing.Image ToggleOnUpImg 
        {
            get { return m_imgToggleOnUp; }
            set { m_imgToggleOnUp = value; }
        }
        protected System.Drawing.Image ToggleOnMidImg 
        {
            get { return m_imgToggleOnMid; }
            set { m_imgToggleOnMid = value; }
        }
        protected System.Drawing.Image ToggleOnDownImg 
        {
            get { return m_imgToggleOnDown; }
            set { m_imgToggleOnDown = value; }
        }
        
        protected TileToggle(TileInfo TileInfo): base(TileInfo)
        {
            try
            {
                // Every tile starts in tsOff; derived updateStatus methods replace this with the
                // feature's real state.
                State = ToggleState.tsOff;   
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        /// <summary>
        /// Handle STap Tile click/press for on/off features.  
        /// Try to toggle T/F then flip images when successful.
        /// </summary>
        /// <returns>success/fail</returns>
        public virtual bool doToggle()
        {
            // Returns false only if setToggleImage throws; otherwise it returns true.
            bool retVal = false;

            try
            {
                // Caller is responsible for calling doClickStuff
                // Toggle only the icon image, The deriving class with toggle image
                setToggleImage();

                retVal = true;

            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }


            return retVal;
        }

        public virtual void doToggle3d(bool bClickedTop)
        {
            try
            {
                // doToggle is virtual, so this runs the derived override, which changes both the
                // feature and State. The animation starts only when that override reports success.
                if (doToggle())
                {
                    Thread toggle3d = new Thread(this.do3dToggleThread);
                   
                    // The clicked half is passed to the thread as a boxed argument;
                    // do3dToggleThread treats a null argument as a bottom click.
                    toggle3d.Start(bClickedTop);
               }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        public virtual bool openCriticalToggle()
        {
            return false;
        }

        // Action is Delegate
        private void setBackground3dImage(System.Drawing.Image img)
        {
            try
            {

                if (img != null)
                {
                    // The icon source is cleared so that only the animation frame, set as the
                    // background, is visible until setToggleImage runs at the end of the flip.
                    ImageUtilities.setImage(ref imgBackground, img);                    
                    imgIcon.Source = null;                    
                }
                else
                {
                    CLog.writeError("img is null",TilesLogInfo.methodName());
                }               
           
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        // Flips 3D toggles on click
        public void do3dToggleThread(object oClickedTop)
        {
            try
            {
                // A missing argument counts as a bottom click; a non-bool argument throws on
                // unboxing and is logged below.
                bool bClickTop = false;
                if (oClickedTop != null)
                {
                    bClickTop = (bool)oClickedTop;
                }

                // All six frames are required. If any is missing, no frame is shown and the tile
                // keeps its current image.
                if (ToggleOffUpImg != null &&
                    ToggleOffMidImg != null &&
                    ToggleOffDownImg != null &&
                    ToggleOnUpImg != null &&
                    ToggleOnMidImg != null &&
                    ToggleOnDownImg != null)
                {
                    
                    // State already holds the new value, because doToggle ran before the thread
                    // started. For example, moving to tsOff after a top click shows OffUp, OffMid,
                    // OnDown; after a bottom click it shows OffDown, OffMid, OnUp.
                    if (State == ToggleState.tsOff)
                    {
                        if (bClickTop)
                        {
                            // Invoke blocks until the UI thread has applied each frame, so the 50
                            // ms sleeps set the spacing between frames. The whole flip takes about
                            // 150 ms plus dispatch time.
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOffUpImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOffMidImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOnDownImg)));
                            Thread.Sleep(50);
                            // The last step redraws the normal icon for the new state.
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setToggleImage()));
                        }
                        else
                        {
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOffDownImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOffMidImg)));

                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOnUpImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setToggleImage()));
                        }
                    }
                    else
                    {
                        // Moving to tsOn mirrors the sequence above: On frames lead and an Off
                        // frame closes. For example, a top click shows OnUp, OnMid, OffDown.
                        if (bClickTop)
                        {
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOnUpImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOnMidImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOffDownImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setToggleImage()));
                        }
                        else
                        {
                            // A bottom click here shows OnDown, OnMid, OffUp.
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOnDownImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOnMidImg)));

                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setBackground3dImage(ToggleOffUpImg)));
                            Thread.Sleep(50);
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => setToggleImage()));
                        }
                    }
                }
                else
                {
                    CLog.writeError("Image(s) is null",TilesLogInfo.methodName());
                }
              
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }
    }


}
