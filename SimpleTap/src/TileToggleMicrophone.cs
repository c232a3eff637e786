/*
 * Mutes and unmutes the microphone through a MasterVolume object. tsOn means muted. updateMyStatus
 * reads the mute flag into State and redraws the icon. doToggle flips State, writes the matching
 * mute flag and redraws only when the write succeeds. The tile becomes applicable once a
 * MasterVolume object has been created.
 */
using System;
using CoreAudioApi;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    // Toggle the microphone 
    public class TileToggleMicrophone : TileToggle
    {
        /// <summary>
        /// Null until InitializeTile runs; every access checks it and logs an error instead of
        /// throwing.
        /// </summary>
        private MasterVolume m_mv;

        public TileToggleMicrophone(TileInfo TileInfo)
            : base(TileInfo)
        {
            IsTileRemovable = false;
        }

        public override bool InitializeTile()
        {
            try
            {
                m_mv = new MasterVolume();
                // If the MasterVolume constructor throws, IsApplicable keeps its prior value.
                if (m_mv != null)
                {
                    PerfTimer pt = new PerfTimer("IsApplicable: " + TileName);
                    IsApplicable = true;
                    // Times only the flag assignment, after construction has already finished.
                    pt.LogIfElapsedTimeGreaterThanThreshold();
                }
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
         
            // Both Mid frames use the same image; only the Up and Down frames differ between the
            // on and off sides.
            ToggleOffUpImg = ImageResources.MicMuteflip3BK;
            ToggleOffMidImg = ImageResources.Flip2_RedBlue;
            ToggleOffDownImg = ImageResources.MicMuteflip1BK;

            ToggleOnUpImg = ImageResources.MicMuteflip3;
            ToggleOnMidImg = ImageResources.Flip2_RedBlue;
            ToggleOnDownImg = ImageResources.MicMuteflip1;    
        }

        public override void AsyncUpdateStatus()
        {
            // Only the synchronous updateStatus path refreshes this tile.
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
            // Stays false when the volume object is null or the read throws, so the tile then
            // shows tsOff.
            bool bMute = false;
            try
            {
                if (m_mv != null)
                {
                    m_mv.GetMicrophoneMuteStatus(ref bMute);
                }
                else
                {
                    CLog.writeError("microphone object is null",TilesLogInfo.methodName()); 
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            try
            {
                // tsOn stands for muted, the same mapping that doToggle writes.
                if (bMute)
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

        /// <summary>
        /// Handle STap hotkey action for Microphone on/off.  
        /// </summary>
        /// <returns></returns>
        public override bool doToggle()
        {
            bool retVal = false;
            try
            {
                // State is flipped before the mute call. The call's result decides only whether
                // base.doToggle redraws the icon and what this method returns.
                if (State == ToggleState.tsOff)
                {
                    State = ToggleState.tsOn;
                    if (m_mv != null)
                    {
                        // Returns the wrapper's success flag, which becomes this method's result.
                        retVal = m_mv.SetMicrophoneMuteStatus(true);
                    }
                    else
                    {
                        CLog.writeError("microphone object is null",TilesLogInfo.methodName());
                    }
                }
                else
                {
                    State = ToggleState.tsOff;
                    if (m_mv != null)
                    {
                        retVal = m_mv.SetMicrophoneMuteStatus(false);
                    }
                    else
                    {
                        CLog.writeError("microphone object is null",TilesLogInfo.methodName());
                    }
                }

                if (retVal)
                {
                    // Refreshes the icon for the new State through TileToggle.doToggle.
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
