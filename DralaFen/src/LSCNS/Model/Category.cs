/*
 * A plain data holder that pairs an image and a description with a module value and contains no
 * logic.
 */
namespace Evritra.SimpleTapAddOns.LSCNS.Model
{
    public class Category
    {
        public string Image
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        public string Module
        {
            get;
            set;
        }
    }
}
