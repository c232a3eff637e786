/*
 * Abstract tile base that passes true to the Tile constructor, reports its name with a fallback
 * and declares time limit constants in milliseconds.
 */
using Evritra.SimpleTap.AddonInfo;
namespace Evritra.SimpleTap
{
    public abstract class TileInteractive : Tile
    {
        public const int MaxInitTimeInMs = 100;
        public const int MaxUnloadTimeInMs = 200;
        public const int MaxOpenTimeInMs = 500;
        public const int MaxCloseTimeInMs = 200;
        public const int MaxTimeToDetermineIsApplicableInMs = 50;

        public string TileName
        {
            get
            {
                // With no TileInfo, a placeholder name is returned instead of throwing.
                if (TileInfo == null)
                    return "Unknown Tile?";
                else
                    return TileInfo.TileName;
            }
        }


        protected TileInteractive(TileInfo TileInfo)
            : base(TileInfo, true)
        {            
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void doWork()
        { 
        }
    }
}
