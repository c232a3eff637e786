namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Shows one photo of the user's photostream enlarged.
    /// </summary>
    public class YourPhotoEnlargeModel : EnlargeViewModel
    {
        public YourPhotoEnlargeModel()
            : base("YouEnlarge", "PhotoViewModel")
        {
        }
    }
}
