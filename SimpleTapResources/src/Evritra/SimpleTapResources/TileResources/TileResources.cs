namespace Evritra.SimpleTapResources.TileResources
{
    /// <summary>
    /// The namespace the touch-screen API imports; a namespace is seen from another assembly only
    /// when it holds a type.
    /// </summary>
    internal static class TileResources
    {
    }
}
