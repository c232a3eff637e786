/*
 * Pairs an image's display name, which is the text before its first dot, with its full path.
 */
namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    public class FileDetail
    {
        #region Public Proeprties
        public string FileName { set; get; }
        public string FilePath { get; set; }
        #endregion
    }
}
