namespace Evritra.SimpleTap
{
    /// <summary>
    /// Slots of the last pointer positions a tile keeps to compute its throw.
    /// </summary>
    public enum BounceThreadParams
    {
        FirstPoint = 0,
        SecondPoint = 1,
        ThirdPoint = 2,
        MaxNumberOfParams = 3
    }
}
