/*
 * Two values telling whether buy content is hidden or shown.
 */
namespace MediaSourcesTV
{
    public enum BuyStateType
    {
        Hidden = 0,
        Show = 1,
    }
}
