namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    /// <summary>
    /// One contact as contacts.getList lists it, with the address of its buddy icon.
    /// </summary>
    public class Contacts
    {
        public string Nsid { get; set; }
        public string Username { get; set; }
        public string Iconserver { get; set; }
        public string Iconfarm { get; set; }
        public string Ignored { get; set; }
        public string Realname { get; set; }
        public string Friend { get; set; }
        public string Family { get; set; }
        public string Path_alias { get; set; }
        public string Loacation { get; set; }
        public string ProfileImage { get; set; }
    }
}
