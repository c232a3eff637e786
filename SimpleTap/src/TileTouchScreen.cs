/*
 * Locks and unlocks the touch screen through TouchScreenApi. The tile is applicable only when the
 * machine reports a non-zero count of touch points. updateMyStatus copies TouchScreenStatus into
 * State. doToggle runs the click handling itself, then calls UnlockScreen or LockScreen and
 * changes State only after the call succeeds.
 */
using System;
using System.Media;
using System.Windows;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Handle STap functionality for TouchScreen on/off. 
    /// </summary>
    public class TileTouchScreen : TileToggle
    {
        public TileTouchScreen(TileInfo TileInfo)
            : base(TileInfo)
        {
            IsTileRemovable = false;
        }

        /// <summary>
        /// Handle detecting whether or not Touch Screens are enabled
        /// </summary>
        /// <returns></returns>
        public override bool InitializeTile()
        {
            try
            {
                PerfTimer pt = new PerfTimer("IsApplicable: " + this.TileName);

                // For example, 0 touch points hides the tile and 10 shows it. If reading the count
                // throws, IsApplicable keeps its prior value.
                int n = NativeHelper.MaxTouchPoints;

                if (0 != n)
                {
                    IsApplicable = true;   // By default tiles are applicable.
                }
                else
                {
                    IsApplicable = false;  // Touch screen is disabled. Tile will not be displayed
                }

                pt.LogIfElapsedTimeGreaterThanThreshold();
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            return IsApplicable;
        }

        public override void InitializeTileUI()
        {
            base.InitializeTileUI();

            try
            {
                ToggleOffUpImg = ImageResources.ScreenLockflip3BK;
                ToggleOffMidImg = ImageResources.Flip2_RedBlue;
                ToggleOffDownImg = ImageResources.ScreenLockflip1BK;

                ToggleOnUpImg = ImageResources.ScreenLockflip3;
                ToggleOnMidImg = ImageResources.Flip2_RedBlue;
                ToggleOnDownImg = ImageResources.ScreenLockflip1;
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }           
        }

        public override void AsyncUpdateStatus()
        {
            throw new System.NotSupportedException();
        }

        public override void updateStatus()
        {
            try
            {
                updateMyStatus();
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        private void updateMyStatus()
        {
            bool bTogle = false;

            try
            {
                bTogle = Evritra.Api.TouchScreen.TouchScreenApi.TouchScreenStatus;
           
                // true maps to tsOn, the same state doToggle sets after a successful UnlockScreen.
                if (bTogle)
                {
                    State = ToggleState.tsOn;
                }
                else
                {
                    State = ToggleState.tsOff;
                }

                // Runs after State has been set, so the icon matches the reported status; a throw
                // from the status read skips both steps.
                setToggleImage();
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }


        public override bool doToggle()
        {
            bool retVal = false;

            try
            {
                // This override calls doClickStuff itself and discards the close flag it may set.
                // If doClickStuff returns false, nothing changes and false is returned.
                bool hide = false;
                if (doClickStuff(ref hide))
                {
                    // tsOff leads to UnlockScreen and tsOn leads to LockScreen. State changes only
                    // when the call returns true, so after a failure the tile keeps showing its
                    // old state.
                    if (State == ToggleState.tsOff)
                    {
                        retVal = Evritra.Api.TouchScreen.TouchScreenApi.UnlockScreen(Startup.m_tcw);
                        if (retVal)
                        {
                            State = ToggleState.tsOn;
                        }
                    }
                    else
                    {
                        retVal = Evritra.Api.TouchScreen.TouchScreenApi.LockScreen(Startup.m_tcw);
                        if (retVal)
                        {
                            State = ToggleState.tsOff;
                        }
                    }

                    if (retVal)
                    {
                        // Refreshes the icon after a successful lock or unlock.
                        base.doToggle();
                    }

                    // Runs whenever doClickStuff returned true, whether or not the lock call
                    // succeeded.
                    resetLaunchCircles();
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            // False when doClickStuff declined, the lock call failed or any step threw.
            return retVal;
        }
    }
}
