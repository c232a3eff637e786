namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Shows one photo of a contact enlarged.
    /// </summary>
    public class ContactsEnlargeViewModel : EnlargeViewModel
    {
        public ContactsEnlargeViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
            : base("ContactsEnlarge", "ContactsViewModel")
        {
        }
    }
}
