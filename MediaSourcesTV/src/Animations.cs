/*
 * Shared animation delay constants; LongDelay is twice Delay, giving 500.
 */
namespace MediaSourcesTV
{
    public static class Animations
    {
        public const double Delay = 250;
        public const double LongDelay = Delay * 2;
    }
}
