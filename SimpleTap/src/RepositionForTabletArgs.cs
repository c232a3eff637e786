/*
 * Holds two flags, ShowDialog and UsingThread; the constructor sets both, and either can be
 * changed afterwards.
 */
namespace Evritra.SimpleTap
{
    public class RepositionForTabletArgs
    {
        public RepositionForTabletArgs(bool showDialog, bool usingThread)
        {
            ShowDialog = showDialog;
            UsingThread = usingThread;
        }
        public bool ShowDialog { get; set; }
        public bool UsingThread { get; set; }
    };
}
