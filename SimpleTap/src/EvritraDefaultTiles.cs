/*
 * Holds process-wide static references to the built-in tiles so other code can reach a specific
 * tile, such as volume or brightness, directly. Each property wraps a plain static field that is
 * set by whichever code creates the tile. Only ActiveSlider is read and written under a lock.
 * Clear drops the tile references but leaves ActiveSlider and the suspend/lock timer as they are.
 */
using Evritra.SimpleTap.AddonInfo;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Evritra.SimpleTap
{
    #region The Evritra default tiles that are are also built in to SimpleTap

    public static class EvritraDefaultTiles
    {
        /// <summary>
        /// Each get or set of ActiveSlider takes this lock on its own, so a caller that checks the
        /// value and then sets it needs to hold its own lock around both steps.
        /// </summary>
        private static readonly object SyncActiveSlider= new object();

        private static TileToggle m_tileWireless;
        public static TileToggle TileWireless
        {
            get { return m_tileWireless; }
            set { m_tileWireless = value; }
        }

        private static TileToggle m_tileVolumeMute;
        public static TileToggle TileVolumeMute
        {
            get { return m_tileVolumeMute; }
            set { m_tileVolumeMute = value; }
        }

        /// <summary>
        /// This is the only field accessed under a lock, so ActiveSlider can be read and set from
        /// different threads.
        /// </summary>
        private static TileSlider m_iActiveSliderAsync;
        public static TileSlider ActiveSlider
        {
            get { lock (SyncActiveSlider) { return m_iActiveSliderAsync; } }
            set { lock (SyncActiveSlider) { m_iActiveSliderAsync=value; } }
        }

        private static TileLaunchSuspend m_tileSuspend;
        public static TileLaunchSuspend TileSuspend
        {
            get { return m_tileSuspend; }
            set { m_tileSuspend = value; }
        }

        private static TileLaunchLock m_tileLock;
        public static TileLaunchLock TileLock
        {
            get { return m_tileLock; }
            set { m_tileLock = value; }
        }

        private static TileTouchScreen m_tileTouchScreen;
        public static TileTouchScreen TileTouchScreen
        {
            get { return m_tileTouchScreen; }
            set { m_tileTouchScreen = value; }
        }

        /// <summary>
        /// Clear does not reset this timer, so it outlives a reset of the tile references.
        /// </summary>
        private static DispatcherTimer m_timerLaunchSuspendLock;
        public static DispatcherTimer TimerLauchSuspendLock
        {
            get { return m_timerLaunchSuspendLock; }
            set { m_timerLaunchSuspendLock = value; }
        }

        /// <summary>
        /// TileWebCam is typed as the base Tile, unlike TileWebCamToggle, so it accepts any tile
        /// type.
        /// </summary>
        private static Tile m_tileWebcam;
        public static Tile TileWebCam
        {
            get { return m_tileWebcam; }
            set { m_tileWebcam = value; }
        }

        private static TileToggle m_tileWebcamToggle;
        public static TileToggle TileWebCamToggle
        {
            get { return m_tileWebcamToggle; }
            set { m_tileWebcamToggle = value; }
        }

        private static TileToggle m_tileThinkLight;
        public static TileToggle TileThinkLight
        {
            get { return m_tileThinkLight; }
            set { m_tileThinkLight = value; }
        }

        private static TileToggle m_tileMicrophoneMute;
        public static TileToggle TileMicrophoneMute
        {
            get { return m_tileMicrophoneMute; }
            set { m_tileMicrophoneMute = value; }
        }

        private static TileSlider m_tileVolume;
        public static TileSlider TileVolume
        {
            get { return m_tileVolume; }
            set { m_tileVolume = value; }
        }


        private static TileSlider m_tileBrightness;
        public static TileSlider TileBrightness
        {
            get { return m_tileBrightness; }
            set { m_tileBrightness = value; }
        }

        /// <summary>
        /// Clears (sets to null) the 11 built in tile fields.
        /// </summary>
        public static void Clear()
        {
            // Assigns null through the properties. Nothing is stopped or disposed here; only the
            // references are dropped.
            TileBrightness = null;
            TileLock =null;
            TileMicrophoneMute = null;
            TileSuspend = null;
            TileThinkLight = null;
            TileVolume = null;
            TileVolumeMute = null;
            TileWebCam = null;
            TileWebCamToggle = null;
            TileWireless = null;
            TileTouchScreen = null;
        }

    }//public static class EvritraDefaultTiles
    #endregion //The Evritra default tiles that are are also built in to SimpleTap
}
