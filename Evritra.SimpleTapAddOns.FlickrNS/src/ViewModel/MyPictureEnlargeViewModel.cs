namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Shows one picture of a local folder enlarged; Title is the file name.
    /// </summary>
    public class MyPictureEnlargeViewModel : EnlargeViewModel
    {
        public MyPictureEnlargeViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
            : base("MyPicturesEnlarge", "MyPicturesViewModel")
        {
        }
    }
}
