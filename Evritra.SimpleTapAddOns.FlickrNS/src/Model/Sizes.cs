namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    /// <summary>
    /// One size of a photo as photos.getSizes lists it.
    /// </summary>
    public class Sizes
    {
        public string Label { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Source { get; set; }
        public string URL { get; set; }
        public string Media { get; set; }
    }
}
