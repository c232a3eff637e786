// Stand-in for Microsoft.WindowsAPICodePack.Shell.KnownFolders and IKnownFolder of the Windows API
// Code Pack: the known folders the add-ons ask for, resolved through this machine's special folders.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public enum FolderCategory
    {
        Virtual = 1,
        Fixed = 2,
        Common = 3,
        PerUser = 4
    }

    [Flags]
    public enum DefinitionOptions
    {
        None = 0,
        LocalRedirectOnly = 0x2,
        Roamable = 0x4,
        Precreate = 0x8
    }

    public interface IKnownFolder
    {
        string CanonicalName { get; }
        FolderCategory Category { get; }
        DefinitionOptions DefinitionOptions { get; }
        string Description { get; }
        FileAttributes FileAttributes { get; }
        Guid FolderId { get; }
        string FolderType { get; }
        Guid FolderTypeId { get; }
        string Path { get; }
        string RelativePath { get; }
        string Security { get; }
        string Tooltip { get; }
    }

    /// <summary>
    /// A known folder of this machine. A library's Path is its default save location; its
    /// Locations are the folders it gathers, in order.
    /// </summary>
    internal class KnownFolder : IKnownFolder
    {
        internal KnownFolder(string canonicalName, Guid folderId, FolderCategory category, params Environment.SpecialFolder[] locations)
        {
            CanonicalName = canonicalName;
            FolderId = folderId;
            Category = category;
            Locations = new List<string>();
            foreach (Environment.SpecialFolder special in locations)
            {
                string path = Environment.GetFolderPath(special);
                if (!string.IsNullOrEmpty(path) && !Locations.Contains(path))
                {
                    Locations.Add(path);
                }
            }
            // Folders the user added through ShellLibrary.ShowManageLibraryUI.
            if (File.Exists(AddedLocationsFile))
            {
                foreach (string path in File.ReadAllLines(AddedLocationsFile))
                {
                    if (path.Length > 0 && !Locations.Contains(path))
                    {
                        Locations.Add(path);
                    }
                }
            }
        }

        /// <summary>
        /// The folders added to this library, one a line.
        /// </summary>
        internal string AddedLocationsFile
        {
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Microsoft", "Windows", "Libraries", CanonicalName + ".folders");
            }
        }

        internal List<string> Locations { get; private set; }

        public string CanonicalName { get; private set; }
        public FolderCategory Category { get; private set; }
        public DefinitionOptions DefinitionOptions { get { return DefinitionOptions.None; } }
        public string Description { get { return string.Empty; } }
        public FileAttributes FileAttributes
        {
            get { return Directory.Exists(Path) ? File.GetAttributes(Path) : FileAttributes.Directory; }
        }
        public Guid FolderId { get; private set; }
        public string FolderType { get { return string.Empty; } }
        public Guid FolderTypeId { get { return Guid.Empty; } }
        public string Path { get { return Locations.Count > 0 ? Locations[0] : string.Empty; } }
        public string RelativePath { get { return string.Empty; } }
        public string Security { get { return string.Empty; } }
        public string Tooltip { get { return string.Empty; } }
    }

    public static class KnownFolders
    {
        /// <summary>
        /// The Pictures library: the user's pictures folder, then the public one.
        /// </summary>
        public static IKnownFolder PicturesLibrary
        {
            get
            {
                return new KnownFolder("PicturesLibrary", new Guid("A990AE9F-A03B-4E80-94BC-9912D7504104"), FolderCategory.Virtual,
                    Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.CommonPictures);
            }
        }

        /// <summary>
        /// The Videos library: the user's videos folder, then the public one.
        /// </summary>
        public static IKnownFolder VideosLibrary
        {
            get
            {
                return new KnownFolder("VideosLibrary", new Guid("491E922F-5643-4AF4-A7EB-4E7A138D8174"), FolderCategory.Virtual,
                    Environment.SpecialFolder.MyVideos, Environment.SpecialFolder.CommonVideos);
            }
        }
    }
}
