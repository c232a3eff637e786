// Stand-in for Microsoft.WindowsAPICodePack.Shell.PropertySystem (ShellProperties and
// ShellProperty<T>) of the Windows API Code Pack: the system properties read from the item's path.
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    /// <summary>
    /// The properties of one shell item.
    /// </summary>
    public class ShellProperties
    {
        private readonly ShellObject item;

        internal ShellProperties(ShellObject item)
        {
            this.item = item;
        }

        public SystemProperties System
        {
            get { return new SystemProperties(item); }
        }

        /// <summary>
        /// The System.* properties.
        /// </summary>
        public class SystemProperties
        {
            private readonly ShellObject item;

            internal SystemProperties(ShellObject item)
            {
                this.item = item;
            }

            /// <summary>
            /// System.FileExtension: the extension with its dot, null for a folder.
            /// </summary>
            public ShellProperty<string> FileExtension
            {
                get
                {
                    string value = item is ShellContainer ? null : Path.GetExtension(item.ParsingName);
                    return new ShellProperty<string>(value);
                }
            }
        }
    }

    public class ShellProperty<T>
    {
        internal ShellProperty(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
