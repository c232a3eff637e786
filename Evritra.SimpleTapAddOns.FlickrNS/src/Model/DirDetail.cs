/*
 * Carries the display data for one folder tile: a shortened name, the full name for the tooltip,
 * the path, an icon path and a size. All of them are strings, and GetListOfFolders fills them in.
 */
namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    public class DirDetail
    {
        #region Public Properties
        public string DirName { set; get; }
        public string DirToolTipName { get; set; }
        public string DirPath { get; set; }
        public string DirImage { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        #endregion
    }                
}
