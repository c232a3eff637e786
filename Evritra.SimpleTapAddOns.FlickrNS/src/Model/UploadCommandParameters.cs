namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    /// <summary>
    /// The upload form's values, built by UploadCommandParametersConverter.
    /// </summary>
    public class UploadCommandParameters
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public bool Is_Public { get; set; }
        public bool Is_Friend { get; set; }
        public bool Is_Family { get; set; }
        public string Tags { get; set; }
        public string ClassName { get; set; }
    }
}
