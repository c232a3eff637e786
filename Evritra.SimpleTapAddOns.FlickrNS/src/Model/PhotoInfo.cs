namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    /// <summary>
    /// Holds only the description and tags of a photo.
    /// </summary>
    public class PhotoInfo
    {
        string description;
        string tags;

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public string Tags
        {
            get { return this.tags; }
            set { this.tags = value; }
        }
    }
}
