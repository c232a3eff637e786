/*
 * Switches the keyboard light through the KeyboardLight native API. A single native read serves
 * two purposes: its return code decides applicability and its output flag gives the current
 * status. doToggle flips State, writes the new light state and redraws the icon only when the
 * write reports success. The animation frames are assigned only for applicable tiles.
 */
using System;
using KeyboardLightApi;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    // Toggle the system's ThinkLight plus-hatch feature
    public class TileToggleThinkLight : TileToggle
    {
        public TileToggleThinkLight(TileInfo TileInfo)
            : base(TileInfo)
        {
            IsTileRemovable = false;
        }


        /// <summary>
        /// Handle detecting whether or not this feature is available
        /// </summary>
        /// <returns></returns>
        public override bool InitializeTile()
        {
            // Receives the light state, which this method ignores; only the return code matters
            // here.
            bool retVal = false;
            uint hr = 0;


            hr = GetKeyboardLightState(out retVal);

            // A zero return code marks the light as unsupported and hides the tile; any non-zero
            // code, for example 1, shows it. There is no try/catch here, so an exception from the
            // native call reaches the caller.
            if (hr == 0)
            {
                IsApplicable = false;  // Tile will not be displayed
            }
            else
            {
                IsApplicable = true;   // By default tiles are applicable.
            }

            return IsApplicable;
        }


        public override void InitializeTileUI()
        {
            base.InitializeTileUI();

            // Skipped for unsupported tiles, so their frame images stay null and do3dToggleThread
            // would log an error instead of animating.
            if (IsApplicable)
            {
                try
                {
                    ToggleOffUpImg = ImageResources.ThinkLightflip3BK;
                    ToggleOffMidImg = ImageResources.Flip2_GreenBlue;
                    ToggleOffDownImg = ImageResources.ThinkLightflip1BK;

                    ToggleOnUpImg = ImageResources.ThinkLightflip3;
                    ToggleOnMidImg = ImageResources.Flip2_GreenBlue;
                    ToggleOnDownImg = ImageResources.ThinkLightflip1;
                    
                }
                catch (Exception e)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                }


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


        /// <summary>
        /// Marked unsafe because the native call takes a pointer to a bool on this method's stack;
        /// the value is copied into the out parameter after the call returns.
        /// </summary>
        private unsafe uint GetKeyboardLightState(out bool bLightOn)
        {
            uint retVal = 0;
            bool bToggle = false;

            // The timer label reads IsApplicable even when updateMyStatus is the caller.
            PerfTimer pt = new PerfTimer("IsApplicable: " + this.TileName);

            retVal = KeyboardLight.GetKeyboardLightState(&bToggle);
            bLightOn = bToggle;
            
            pt.LogIfElapsedTimeGreaterThanThreshold();

            return retVal;
        }

        private void updateMyStatus()
        {
            // Unsupported tiles are not queried, so this method leaves their State unchanged.
            if (IsApplicable)
            {
                bool bTogle = false;
                // The return code is not checked here. State follows the flag, which stays false
                // if the call does not set it.
                GetKeyboardLightState(out bTogle);

                try
                {
                    if (bTogle)
                    {
                        State = ToggleState.tsOn;
                    }
                    else
                    {
                        State = ToggleState.tsOff;
                    }

                    setToggleImage();
                }
                catch (Exception e)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                }
            }
        }

        /// <summary>
        /// Handle STap hotkey action for keyboard light on/off.
        /// </summary>
        /// <returns></returns>
        public override bool doToggle()
        {
            bool retVal = false;
            try
            {
                uint iRet;
                // State flips before the write. A zero code logs an error, leaves retVal false and
                // skips the redraw; a non-zero code counts as success, matching the convention in
                // InitializeTile.
                if (State == ToggleState.tsOff)
                {
                    State = ToggleState.tsOn;
                    iRet = KeyboardLight.SetKeyboardLightState(true);

                    if (iRet == 0)
                    {
                        CLog.writeError("SetKeyboardLightState failed. iRet=" + iRet,TilesLogInfo.methodName());
                    }
                    else
                    {
                        retVal = true;
                    }
                }
                else
                {
                    State = ToggleState.tsOff;
                    iRet = KeyboardLight.SetKeyboardLightState(false);

                    if (iRet == 0)
                    {
                        CLog.writeError("SetKeyboardLightState failed. iRet=" + iRet,TilesLogInfo.methodName());
                    }
                    else
                    {
                        retVal = true;
                    }
                }

                if (retVal)
                {
                    // Redraws the icon for the new State.
                    base.doToggle();
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            return retVal;
        }



    }
}
