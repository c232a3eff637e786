/*
 * Drives the system master volume from a slider tile. InitializeTile creates a MasterVolume
 * object, which marks the tile applicable, and loads the Windows Ding sound for click feedback.
 * createSliderControl wires a Slider to getCurrentVolume, setVolume, volumeChanged and
 * removeSlider, and starts a one-second timer that calls closeSliderIfIdleTimer. Opening the
 * slider fades the other tiles to black and closing it fades them back. Setting a volume also
 * checks the mute tile and toggles it when that tile reports tsOff.
 */
using System;
using System.Media;
using CoreAudioApi;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    public class TileSliderVolume : TileSlider    
    {
        /// <summary>
        /// Fallback volume that is reported when the volume object is missing or reading it throws.
        /// </summary>
        const int iMaxVolume = 100;

        public const string strWindowsDingRelativePath = @"\Media\Windows Ding.wav";

        /// <summary>
        /// Created in InitializeTile and shared by getCurrentVolume and setVolume, which log and
        /// skip the call when it is null.
        /// </summary>
        private MasterVolume m_mv;
       

        SoundPlayer Clunk;
        string m_strClunk;

        public TileSliderVolume(TileInfo TileInfo)
            : base(TileInfo)
        {
            IsTileRemovable = false;
        }

        public override bool  InitializeTile()
        {
            try
            {
                // Times the applicability check and logs only if the elapsed time exceeds the
                // timer's threshold.
                PerfTimer pt = new PerfTimer("IsApplicable: " + this.TileName);

                m_mv = new MasterVolume();
                if (m_mv != null)
                {
                    // If the MasterVolume constructor throws, the catch below logs it and
                    // IsApplicable keeps whatever value it already had.
                    IsApplicable = true;
                }
                
                pt.LogIfElapsedTimeGreaterThanThreshold();
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            // volume click sounds
            try
            {
                // For example, with WinDir set to C:\Windows this yields C:\Windows\Media\Windows
                // Ding.wav. A missing file only logs a warning and leaves Clunk null, and
                // IsApplicable is not affected.
                m_strClunk = FileFuncs.safeExpandEnvironmentVariables(@"%WinDir%" + strWindowsDingRelativePath);
                if (!string.IsNullOrEmpty(m_strClunk))
                {
                    if (System.IO.File.Exists(m_strClunk))
                    {
                        Clunk = new SoundPlayer(m_strClunk);
                    }
                    else
                    {
                        CLog.writeWarning("File not found:" + m_strClunk,TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("m_strClunk is invalid",TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            //  END - volume click sounds

            return IsApplicable;
        }

        public override void InitializeTileUI()
        {
            base.InitializeTileUI();
        }

        public int getCurrentVolume()
        {
            // Starts at 100, so a null volume object or a read that throws returns full volume
            // rather than zero.
            int iVol = iMaxVolume;

            try
            {
                if (m_mv != null)
                {
                    int iVolTemp = 0;
                    m_mv.GetVolumeLevel(ref iVolTemp);

                    iVol = iVolTemp;
                }
                else
                {
                    CLog.writeError("volume object is null",TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            return iVol;
        }


        public void setVolume(int iVolume)
        {
            try
            {
                if (m_mv != null)
                {
                    m_mv.SetVolumeLevel(iVolume);
                }
                else
                {
                    CLog.writeError("volume object is null",TilesLogInfo.methodName());
                }

                // The as cast checks both that the mute tile exists and that it is a
                // TileToggleVolume; if either check fails, "tile is null" is logged.
                if (EvritraDefaultTiles.TileVolumeMute as TileToggleVolume != null)
                {
                    // Whenever a volume is set while the mute tile reports tsOff, that tile's
                    // doToggle is called once.
                    if (((TileToggleVolume)(EvritraDefaultTiles.TileVolumeMute)).State == ToggleState.tsOff)
                    {
                        ((TileToggleVolume)(EvritraDefaultTiles.TileVolumeMute)).doToggle();
                    }
                }
                else
                {
                    CLog.writeError("tile is null",TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        public void volumeChanged()
        {
            try
            {
                // File.Exists returns false for a null path, so a failed path lookup in
                // InitializeTile silently skips the sound. SoundPlayer.Play loads and plays the
                // file without blocking the slider.
                if (System.IO.File.Exists(m_strClunk))
                {
                    Clunk.Play();
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }

        public override bool openSlider()
        {
            bool bRetVal = false;
            try
            {
                // MaxOpenTimeInMs is the threshold above which the open time is logged.
                PerfTimer pt = new PerfTimer("Open: " + this.TileName, MaxOpenTimeInMs);

                if (base.openSlider())
                {
                    // Other tiles are dimmed only after the base class reports that the slider
                    // opened; otherwise they are left alone and false is returned.
                    FadeOtherTilesToBlack();
                    bRetVal = true;
                }

                // base.openSlider took too long
                pt.LogIfElapsedTimeGreaterThanThreshold();
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            return bRetVal;
        }

        public override bool closeSlider(bool bAutoClose)
        {
            bool bRetVal = true;

            // The timer starts before the try, so the logged time covers the whole close,
            // including a base call that throws; bRetVal stays true in that case.
            PerfTimer pt = new PerfTimer("Close: " + this.TileName, 200);

            try
            {
                bRetVal = base.closeSlider(bAutoClose);

                // Tiles are restored only when the close succeeded and a valid active workspace
                // exists.
                if (bRetVal && SimpleTapStatus.ActiveWorkspaceIsValid)
                {
                    SimpleTapStatus.ActiveWorkspace.FadeOtherTilesToNormal(this);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

            // base.closeSlider took too long
            pt.LogIfElapsedTimeGreaterThanThreshold();

            return bRetVal;
        }

        public override void createSliderControl(int x, int y)
        {
            try
            {
                // The slider reads its starting value through getCurrentVolume, writes through
                // setVolume and reports changes through volumeChanged, which plays the click.
                this.Slider = new Slider(new DelegateGetCurrentSliderValue(this.getCurrentVolume),
                                        new DelegateSetValue(this.setVolume),
                                        new DelegateValueChanged(this.volumeChanged),
                                        new DelegateRemoveSlider(this.removeSlider));
                this.Slider.slider.Minimum = 0;

                // watch for mouse click outside the Tile/Slider window to close it.
                SliderTimer = new System.Timers.Timer();
                if (SliderTimer != null)
                {
                    SliderTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.closeSliderIfIdleTimer);
                    // Elapsed is raised on a thread-pool thread because no SynchronizingObject is
                    // set, so closeSliderIfIdleTimer runs off the UI thread.
                    SliderTimer.Interval = 1000; // 1 second
                    SliderTimer.Start();
                }
                else
                {
                    CLog.writeError("m_sliderTimer is null",TilesLogInfo.methodName());
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
        }


        public override int SliderStatus
        {
            get
            {
                // Reports the live volume, falling back to 100 in the same way getCurrentVolume
                // does.
                int iVol = iMaxVolume;

                try
                {
                    iVol = getCurrentVolume();
                }
                catch (Exception e)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                }

                return iVol;
            }
        }
    }
}
