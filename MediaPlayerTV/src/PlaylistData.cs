/*
 * Holds a name string and an untyped object payload as plain read-write properties.
 */
namespace MediaPlayerTV
{
    public class PlaylistData
    {
        private string _name;
        private object _data;

        public string Name { get => _name; set => _name=value; }
        public object Data { get => _data; set => _data=value; }
    }
}
