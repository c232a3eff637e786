using System;

namespace DaltaVex.FileManager.UI
{
    /// <summary>
    /// The add-on's panel; CloseRequired asks the host to put it away.
    /// </summary>
    public interface IControl
    {
        event EventHandler CloseRequired;
    }
}
