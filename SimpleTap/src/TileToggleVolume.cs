/*
 * Shows the system master mute as a toggle tile. InitializeTile creates a MasterVolume object and
 * marks the tile applicable. updateStatus reads the mute flag into State and refreshes the image,
 * and doToggle flips State and writes the matching mute value back. Being muted is shown as the on
 * state, so tsOn means sound is off. InitializeTile must run first, because it creates the m_mv
 * field the other methods read; without it they log an error, and updateStatus shows the unmuted
 * state.
 */
using CoreAudioApi;
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;
using System;

namespace Evritra.SimpleTap
{
    public class TileToggleVolume : TileToggle
    {
        /// <summary>
        /// Audio wrapper created in InitializeTile and null until then; every later use checks it
        /// for null before calling into it.
        /// </summary>
        private MasterVolume m_mv;

        #region Inits

        public TileToggleVolume(AddonInfo.TileInfo TileInfo)
            : base(TileInfo)
        {
            this.IsTileRemovable = false;
        }

        public override bool InitializeTile()
        {
            try
            {
                // The timer logs only when creating the volume object takes longer than the
                // threshold passed here (50).
                PerfTimer perfTimer = new PerfTimer("IsApplicable: " + TileName, 50);

                m_mv = new MasterVolume();
                if (m_mv != null)
                {
                    this.IsApplicable = true;
                }
                perfTimer.LogIfElapsedTimeGreaterThanThreshold();
            }
            catch (Exception ex)
            {
                // A failure while creating MasterVolume is only logged and leaves IsApplicable as
                // it was, which is then returned.
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return this.IsApplicable; 
        }

        public override void InitializeTileUI()
        {
            base.InitializeTileUI();
            try
            {
                // The off state uses the BK variants of the mute images and the on state the plain
                // ones, while both share the same middle image.
                ToggleOffUpImg =    ImageResources.Muteflip3BK;
                ToggleOffMidImg =   ImageResources.Flip2_RedBlue;
                ToggleOffDownImg =  ImageResources.Muteflip1BK;

                ToggleOnUpImg =     ImageResources.Muteflip3;
                ToggleOnMidImg =    ImageResources.Flip2_RedBlue;
                ToggleOnDownImg =   ImageResources.Muteflip1;
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
        #endregion

        #region Data

        public override void AsyncUpdateStatus()
        {
            // Volume status is refreshed only synchronously through updateStatus, so this always
            // throws.
            throw new System.NotSupportedException();
        }

        public override void updateStatus()
        {
            try
            {
                updateMyStatus();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        private void updateMyStatus()
        {
            // mute starts false, so when m_mv is null or the read throws, the tile falls back to
            // tsOff, the unmuted look.
            bool mute = false;

            try
            {
                
                if (m_mv != null)
                {
                    m_mv.GetVolumeMuteStatus(ref mute);
                }
                else
                {
                    CLog.writeError("volume object is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            // A separate try block lets State and the image still be set after a failed read.
            try
            {
                if (mute)
                {
                    this.State = ToggleState.tsOn;
                }
                else
                {
                    this.State = ToggleState.tsOff;
                }

                setToggleImage();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        #endregion

        #region Clicks

        public override bool doToggle()
        {
            bool bRetVal = false;
            try
            {
                // From tsOff the tile moves to tsOn and mutes, and from tsOn it moves to tsOff and
                // unmutes.
                if (this.State == ToggleState.tsOff)
                {
                    this.State = ToggleState.tsOn;
                    if (m_mv != null)
                    {
                        bRetVal = m_mv.SetVolumeMuteStatus(true);
                    }
                    else
                    {
                        CLog.writeError("volume object is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    this.State = ToggleState.tsOff;
                    if (m_mv != null)
                    {
                        bRetVal = m_mv.SetVolumeMuteStatus(false);
                    }
                    else
                    {
                        CLog.writeError("volume object is null", TilesLogInfo.methodName());
                    }
                }
                // base.doToggle runs only when the mute call reports success, and that result is
                // returned to the caller; State has already been changed either way.
                if (bRetVal)
                {
                    base.doToggle();
                } 
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return bRetVal; 
        }
        #endregion 
    }
}
