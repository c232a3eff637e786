// Stand-in for Microsoft.WindowsAPICodePack.Shell.ShellLibrary of the Windows API Code Pack: a
// library (Pictures, ...) as the list of its folders on this machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public sealed class ShellLibrary : IEnumerable<ShellFileSystemFolder>
    {
        private readonly List<ShellFileSystemFolder> folders = new List<ShellFileSystemFolder>();

        private ShellLibrary(KnownFolder library)
        {
            foreach (string location in library.Locations)
            {
                folders.Add(new ShellFileSystemFolder(location));
            }
        }

        /// <summary>
        /// Opens the library of a known folder. A folder that is no library throws ArgumentException.
        /// </summary>
        public static ShellLibrary Load(IKnownFolder sourceKnownFolder, bool isReadOnly)
        {
            KnownFolder library = sourceKnownFolder as KnownFolder;
            if (library == null || library.Category != FolderCategory.Virtual)
            {
                throw new ArgumentException("The known folder is not a library.", "sourceKnownFolder");
            }
            return new ShellLibrary(library);
        }

        /// <summary>
        /// Lets the user pick a folder to add to the library; it stays among the library's
        /// folders for later loads. The owner window is not used.
        /// </summary>
        public static DialogResult ShowManageLibraryUI(IKnownFolder sourceKnownFolder, IntPtr windowHandle, string title, string instruction, bool allowAllLocations)
        {
            KnownFolder library = sourceKnownFolder as KnownFolder;
            if (library == null || library.Category != FolderCategory.Virtual)
            {
                throw new ArgumentException("The known folder is not a library.", "sourceKnownFolder");
            }
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = title + Environment.NewLine + instruction;
                dialog.SelectedPath = library.Path;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK && !library.Locations.Contains(dialog.SelectedPath))
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(library.AddedLocationsFile));
                    File.AppendAllText(library.AddedLocationsFile, dialog.SelectedPath + Environment.NewLine);
                }
                return result;
            }
        }

        public ShellFileSystemFolder this[int index]
        {
            get { return folders[index]; }
        }

        public IEnumerator<ShellFileSystemFolder> GetEnumerator()
        {
            return folders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
