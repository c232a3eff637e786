using System.ComponentModel;

namespace MediaSourcesTV
{
    /// <summary>
    /// One media item as a source puts it into an IMediaListView. The list view reads the
    /// columns by property name, and a changed property is announced so the view can redraw it.
    /// </summary>
    public class MediaData : INotifyPropertyChanged
    {
        private string _file;
        private string _title;
        private string _artist;
        private string _album;
        private string _genre;
        private string _imageFile;
        private int _track;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The source the item came from.
        /// </summary>
        public IMediaSource Owner { get; set; }

        public MediaType FileType { get; set; }

        /// <summary>
        /// The source's own object for the item.
        /// </summary>
        public object Data { get; set; }

        public string File { get { return _file; } set { _file = value; OnPropertyChanged("File"); } }
        public string Title { get { return _title; } set { _title = value; OnPropertyChanged("Title"); } }
        public string Artist { get { return _artist; } set { _artist = value; OnPropertyChanged("Artist"); } }
        public string Album { get { return _album; } set { _album = value; OnPropertyChanged("Album"); } }
        public string Genre { get { return _genre; } set { _genre = value; OnPropertyChanged("Genre"); } }
        public string ImageFile { get { return _imageFile; } set { _imageFile = value; OnPropertyChanged("ImageFile"); } }
        public int Track { get { return _track; } set { _track = value; OnPropertyChanged("Track"); } }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
