using Microsoft.Win32;

namespace DaltaVex.Util
{
    /// <summary>
    /// One registry key at a time: TrySetup opens it, GetValue reads from it.
    /// </summary>
    public interface IRegistry
    {
        /// <summary>
        /// Opens path under root; false when the key does not exist or cannot be opened.
        /// </summary>
        bool TrySetup(RegistryKey root, string path, bool writable);

        /// <summary>
        /// The value's text, or defaultValue when the value is missing or no key is open.
        /// </summary>
        string GetValue(string name, string defaultValue);
    }
}
