using Evritra.SimpleTapAddOns.FlickrNS.ViewModel;

namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    /// <summary>
    /// One key and its screen view model in the provider list.
    /// </summary>
    public class CustomCollection
    {
        public CustomCollection(string key, AggregateTileBaseViewModel value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public AggregateTileBaseViewModel Value { get; set; }
    }
}
