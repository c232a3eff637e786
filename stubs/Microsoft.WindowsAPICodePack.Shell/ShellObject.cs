// Stand-in for Microsoft.WindowsAPICodePack.Shell.ShellObject, ShellContainer, ShellFolder and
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

        /// <summary>
        /// A folder gives a ShellFileSystemFolder, anything else a plain ShellObject.
        /// </summary>
        public static ShellObject FromParsingName(string parsingName)
        {
            string full = System.IO.Path.GetFullPath(parsingName);
            if (Directory.Exists(full))
            {
                return new ShellFileSystemFolder(full);
            }
            if (File.Exists(full))
            {
                return new ShellObject(full);
            }
            throw new FileNotFoundException("No shell item at this path.", full);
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

    public abstract class ShellFolder : ShellContainer
    {
        internal ShellFolder(string parsingName) : base(parsingName)
        {
        }
    }

    /// <summary>
    /// A folder of the file system.
    /// </summary>
    public class ShellFileSystemFolder : ShellFolder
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
