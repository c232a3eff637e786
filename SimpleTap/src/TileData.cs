namespace Evritra.SimpleTap
{
    /// <summary>
    /// Time units of the tile code.
    /// </summary>
    public static class TileData
    {
        /// <summary>
        /// DateTime ticks (100 ns) in a millisecond.
        /// </summary>
        public const long TICKS_PER_MS = 10000;
    }
}
