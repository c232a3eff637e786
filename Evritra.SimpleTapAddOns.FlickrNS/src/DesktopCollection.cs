/*
 * Builds top-level tree nodes for the folders of the Windows Pictures library, read through the
 * Shell API, and stores them in this collection. Each node's Header holds the shell folder, and a
 * node whose directory has subdirectories gets a ":::" placeholder child so that it shows an
 * expander. Expanding or selecting a node runs ExplorerTreeView_Expanded, which swaps the
 * placeholder for one child node per sub-container, wired the same way, so the tree loads one
 * level per expansion. Most failures are written to CLog instead of being thrown.
 * ShowKnownFolderProperties separately sizes a grid row on a window and gathers known-folder
 * properties as name/value pairs.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Evritra.TELREVEX.Core.Logging;
using System.Collections.ObjectModel;

namespace Evritra.SimpleTapAddOns.FlickrNS
{
    /// <summary>
    /// The constructor adds only TreeViewItem nodes, stored as object.
    /// </summary>
    public class DesktopCollection : System.Collections.ObjectModel.Collection<object>
    {
        /// <summary>
        /// Pictures library opened by the constructor, whose folders are enumerated once, there.
        /// </summary>
        private ShellLibrary shellLibraries;

        #region Constructor

        public DesktopCollection()
        {
            try
            {
                // The second argument opens the library read-only; if loading fails, the catches
                // below log it and the collection stays empty.
                shellLibraries = ShellLibrary.Load(KnownFolders.PicturesLibrary, true);

                // Treeview list control
                TreeViewItem trv;                
                foreach (ShellFileSystemFolder sh in shellLibraries)
                {
                    // Library locations with no existing directory on disk get no node.
                    if (Directory.Exists(sh.Path))
                    {
                        trv = new TreeViewItem();
                        if (sh != null)
                        {
                            DirectoryInfo dir = new DirectoryInfo(sh.ParsingName);
                            // Subdirectories are listed here only to decide whether the node needs
                            // a placeholder; an empty folder gets none and so shows no expander.
                            DirectoryInfo[] directories = dir.GetDirectories("*.*");

                            if (directories.Length > 0)
                            {
                                // The ":::" marker is a placeholder child that
                                // ExplorerTreeView_Expanded recognises and replaces with real
                                // child nodes on the first expansion.
                                trv.Items.Add(":::");
                            }
                            trv.Expanded += new RoutedEventHandler(ExplorerTreeView_Expanded);
                            // Selection is routed to the same handler, which sets IsExpanded, so
                            // selecting a folder also opens it.
                            trv.Selected += new RoutedEventHandler(ExplorerTreeView_Expanded);
                            // The node is added before its Header is set; if a later step throws,
                            // the node remains without a Header, which the handler ignores, and
                            // the remaining folders are not processed.
                            this.Add(trv);

                            string dirname = string.Empty;
                            // Names of up to 12 characters are kept whole, and longer ones are cut
                            // to 9 characters plus "...": "SummerHolidays" (14 characters) becomes
                            // "SummerHol...", which is 12 characters.
                            if (dir.Name.Length <= 12)
                            {
                                dirname = dir.Name;
                            }
                            else if (dir.Name.Length > 12)
                            {
                                dirname = dir.Name.Substring(0, 9);
                                dirname = dirname + "...";
                            }

                            DirDetail dirdetail = new DirDetail()
                            {
                                DirName = dirname,
                                DirToolTipName = dir.Name,
                                DirPath = dir.FullName,
                                DirImage = "TileFiles/folderimg2.png",
                                Height = "63",
                                Width = "40",
                            };

                            // The handler casts this Header back to ShellContainer to enumerate
                            // the folder's children.
                            trv.Header = sh;
                            trv.DisplayMemberPath = dirdetail.DirPath;
                        }
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "DesktopCollection", ex, 0L, null, null);
            }
            catch (System.Security.SecurityException ex)
            {
                CLog.writeException(ex.Message, "DesktopCollection", ex, 0L, null, null);
            }
            catch (ArgumentException ex)
            {
                CLog.writeException(ex.Message, "DesktopCollection", ex, 0L, null, null);
            }
            catch (PathTooLongException ex)
            {
                CLog.writeException(ex.Message, "DesktopCollection", ex, 0L, null, null);
            }
            catch (InvalidOperationException ex)
            {
                CLog.writeException(ex.Message, "DesktopCollection", ex, 0L, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "DesktopCollection", ex, 0L, null, null);
            }
        }

        #endregion Constructor

        #region ExplorerTreeView_Expanded

        /// <summary>
        /// Fills a node's children the first time it is expanded or selected, replacing the ":::"
        /// placeholder with one node per child container of the folder in its Header. New child
        /// nodes get the same handlers, so the tree grows one level per expansion.
        /// </summary>
        internal void ExplorerTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Only the three exception types caught at the end are logged here; any other
            // exception leaves the handler and reaches the WPF event caller.
            try
            {
                if (sender != null)
                {
                    TreeViewItem trv = sender as TreeViewItem;
                    if (trv != null && trv.Header != null)
                    {
                        ShellContainer sc = trv.Header as ShellContainer;

                        // Forcing IsExpanded matters for the Selected route, so that selecting a
                        // collapsed node opens it as well.
                        trv.IsExpanded = true;

                        // This test stops a node from being filled twice: after the first fill its
                        // first item is a TreeViewItem, not the marker, so later events for that
                        // node do nothing here.
                        if (trv.Items.Count > 0 && trv.Items[0].Equals(":::"))
                        {
                            // The marker is removed before the real children are added.
                            trv.Items.Clear();
                            TreeViewItem subdir;
                            foreach (ShellObject sh in sc)
                            {
                                subdir = new TreeViewItem();
                                subdir.Header = sh;
                                if (sh != null)
                                {
                                    // Items whose FileExtension value is exactly ".zip" (an
                                    // ordinal, case-sensitive match) are skipped before the
                                    // container test, so they never become nodes even when the
                                    // shell presents them as containers.
                                    if (sh.Properties.System.FileExtension != null)
                                        if (sh.Properties.System.FileExtension.Value == ".zip")
                                            continue;
                                    // Only containers get nodes; plain files are left out of the
                                    // tree.
                                    if (sh is ShellContainer)
                                    {
                                        DirectoryInfo dir = new DirectoryInfo(sh.ParsingName);
                                        DirectoryInfo[] directories;
                                        try
                                        {
                                            // As at the top level, subdirectories are listed only
                                            // to decide whether this child needs a placeholder.
                                            directories = dir.GetDirectories("*.*");
                                        }
                                        catch (IOException ex)
                                        {
                                            // A container that cannot be listed as a folder gets no node.
                                            CLog.writeException(ex.Message, "ExplorerTreeView_Expanded", ex, 0L, null, null);
                                            continue;
                                        }
                                        if (directories.Length > 0)
                                        {
                                            subdir.Items.Add(":::");
                                        }
                                        subdir.Expanded += new RoutedEventHandler(ExplorerTreeView_Expanded);
                                        subdir.Selected += new RoutedEventHandler(ExplorerTreeView_Expanded);
                                        trv.Items.Add(subdir);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                CLog.writeException(ex.Message, "ExplorerTreeView_Expanded", ex, 0L, null, null);
            }
            catch (ArgumentException ex)
            {
                CLog.writeException(ex.Message, "ExplorerTreeView_Expanded", ex, 0L, null, null);
            }
            catch (UnauthorizedAccessException ex)
            {
                CLog.writeException(ex.Message, "ExplorerTreeView_Expanded", ex, 0L, null, null);
            }
        }

        #endregion ExplorerTreeView_Expanded

        #region ShowKnownFolderProperties

        /// <summary>
        /// Name/value pair for one row of known-folder properties.
        /// </summary>
        struct KnownFolderProperty
        {
            public string Property { get; set; }
            public object Value { get; set; }
        }

        /// <summary>
        /// Gives row 1 of the window's PropertiesGrid a fixed height of 150, then gathers twelve
        /// known-folder properties into a list of label/value pairs. The grid needs at least two
        /// row definitions; a missing row, a null argument or a failing property read is logged,
        /// and the method ends there.
        /// </summary>
        internal static void ShowKnownFolderProperties(Flickr_UI wnd, IKnownFolder kf)
        {
            try
            {
                // Make sure we show our properties grid.
                wnd.PropertiesGrid.RowDefinitions[1].Height = new GridLength(150);

                Collection<KnownFolderProperty> kfc = new Collection<KnownFolderProperty>();
                kfc.Add(new KnownFolderProperty() { Property = "Canonical Name", Value = kf.CanonicalName });
                kfc.Add(new KnownFolderProperty() { Property = "Category", Value = kf.Category });
                kfc.Add(new KnownFolderProperty() { Property = "Definition Options", Value = kf.DefinitionOptions });
                kfc.Add(new KnownFolderProperty() { Property = "Description", Value = kf.Description });
                kfc.Add(new KnownFolderProperty() { Property = "File Attributes", Value = kf.FileAttributes });
                kfc.Add(new KnownFolderProperty() { Property = "Folder Id", Value = kf.FolderId });
                kfc.Add(new KnownFolderProperty() { Property = "Folder Type", Value = kf.FolderType });
                kfc.Add(new KnownFolderProperty() { Property = "Folder Type Id", Value = kf.FolderTypeId });
                kfc.Add(new KnownFolderProperty() { Property = "Path", Value = kf.Path });
                kfc.Add(new KnownFolderProperty() { Property = "Relative Path", Value = kf.RelativePath });
                kfc.Add(new KnownFolderProperty() { Property = "Security", Value = kf.Security });
                kfc.Add(new KnownFolderProperty() { Property = "Tooltip", Value = kf.Tooltip });
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "ShowKnownFolderProperties", ex, 0L, null, null);
            }
        }

        #endregion ShowKnownFolderProperties

        #region Public Class DirDetail

        /// <summary>
        /// Display data for a folder tile: a shortened name, the full name for the tooltip, the
        /// path, an image path and size values, all as strings.
        /// </summary>
        public class DirDetail
        {
            public string DirName { get; set; }
            public string DirToolTipName { get; set; }
            public string DirPath { get; set; }
            public string DirImage { get; set; }
            public string Width { get; set; }
            public string Height { get; set; }
        }

        #endregion Public Class DirDetail
     }

}
