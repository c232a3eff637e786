namespace DaltaVex.FileManager.UI
{
    public interface IControlFactory
    {
        /// <summary>
        /// A new panel, a System.Windows.Controls.Control, on every call.
        /// </summary>
        IControl NewInstance();
    }
}
