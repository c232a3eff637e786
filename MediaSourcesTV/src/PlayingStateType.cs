namespace MediaSourcesTV
{
    /// <summary>
    /// Passed to MediaData playingState
    /// </summary>
    public enum PlayingStateType
    {
        Hidden = 0,
        NotPlaying = 1,
        Playing = 2,
        Paused = 3,
    }
}
