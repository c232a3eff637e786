// Stand-in for Microsoft.WindowsAPICodePack.Shell.ShellObject, ShellContainer and
// ShellFileSystemFolder of the Windows API Code Pack: shell items over plain file-system paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>
    /// One item of the shell namespace: here a file or a folder on disk.
    /// </summary>
    public class ShellObject
    {
        private ShellProperties properties;

        internal ShellObject(string parsingName)
        {
            ParsingName = parsingName;
        }

        /// <summary>
        /// The full path of the item.
        /// </summary>
        public virtual string ParsingName { get; private set; }

        public virtual string Name
        {
            get { return System.IO.Path.GetFileName(ParsingName.TrimEnd(System.IO.Path.DirectorySeparatorChar)); }
        }

        public ShellProperties Properties
        {
            get { return properties ?? (properties = new ShellProperties(this)); }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A shell item that holds other items; enumerating it lists its folders and files.
    /// </summary>
    public abstract class ShellContainer : ShellObject, IEnumerable<ShellObject>
    {
        internal ShellContainer(string parsingName) : base(parsingName)
        {
        }

        public IEnumerator<ShellObject> GetEnumerator()
        {
            foreach (string dir in Directory.GetDirectories(ParsingName))
            {
                yield return new ShellFileSystemFolder(dir);
            }
            foreach (string file in Directory.GetFiles(ParsingName))
            {
                yield return new ShellObject(file);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A folder of the file system.
    /// </summary>
    public class ShellFileSystemFolder : ShellContainer
    {
        internal ShellFileSystemFolder(string path) : base(path)
        {
        }

        public virtual string Path
        {
            get { return ParsingName; }
        }
    }
}
