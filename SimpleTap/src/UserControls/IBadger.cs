/*
 * Lets a control carry a settable Badge and remove it again.
 */
namespace Evritra.SimpleTap.UserControls
{
    public interface IBadger
    {
        Badge Badge { get; set; }

        void RemoveBadge();
    }
}
