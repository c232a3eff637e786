/*
 * Collects image files and folder entries from disk into two observable collections, exposed as
 * Files and Folders for binding. The default constructor opens the Pictures library and lists the
 * files of its first folder; the other constructor lists a given path instead. GetListOfFiles and
 * GetListOfFolders clear and refill the same collection instances on every call, so bound views
 * see the change through collection notifications rather than through a new object. The public
 * listing methods log failures and return null instead of throwing. ListAllFolders walks a tree
 * depth-first, calling ShowFolders once per folder and appending the results to folderList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell;
using System.Collections.ObjectModel;


namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    class MyPictureExplorer
    {
        #region private member

        /// <summary>
        /// Created by each constructor and then refilled in place by GetListOfFolders; assigning
        /// through the Folders setter swaps which instance later calls clear and fill.
        /// </summary>
        private ObservableCollection<DirDetail> lstFolders;
        private ObservableCollection<FileDetail> lstFiles;
        private ShellLibrary shellLibraries;
        /// <summary>
        /// Only ListAllFolders appends here and nothing clears it, so walking the same tree twice
        /// lists every folder twice.
        /// </summary>
        List<string> folderList = new List<string>();

        #endregion

        #region Public Properties

        public ObservableCollection<DirDetail> Folders
        {
            get
            {
                return lstFolders;
            }
            set
            {
                lstFolders = value;
            }
        }

        public ObservableCollection<FileDetail> Files
        {
            get
            {
                return lstFiles;
            }
            set
            {
                lstFiles = value;
            }
        }

        #endregion

        public MyPictureExplorer()
        {
            try
            {
                lstFolders = new ObservableCollection<DirDetail>();
                lstFiles = new ObservableCollection<FileDetail>();
                // Opened read-only, and only the first location of the library is listed, so
                // pictures kept in its other locations do not appear. GetListOfFiles catches its
                // own errors, so the catches below only see failures from loading the library or
                // reading its first entry; those leave Files empty.
                shellLibraries = ShellLibrary.Load(KnownFolders.PicturesLibrary, true);
                string picturesPath = shellLibraries[0].Path;
                // GetListOfFiles clears and refills the same collection it returns, so Files stays
                // the instance created above even if the listing fails.
                GetListOfFiles(picturesPath);
            }
            catch (ArgumentException ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "MyPictureExplorer", ex);
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "MyPictureExplorer", ex);
            }
        }

        /// <summary>
        /// Skips the library and lists Location directly; a bad path is logged inside
        /// GetListOfFiles and leaves Files empty without reaching this catch.
        /// </summary>
        public MyPictureExplorer(string Location)
        {
            try
            {
                lstFolders = new ObservableCollection<DirDetail>();
                lstFiles = new ObservableCollection<FileDetail>();
                GetListOfFiles(Location);
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "MyPictureExplorer", ex);
            }
        }

/******************************************************************************************** 
 * Method Name:GetListOfFiles
 * Arguments:   Location : Folder location from where the files needs to get the file list.
 * Usage:       Get all Files from the specified location.
 * *******************************************************************************************/
        public ObservableCollection<FileDetail> GetListOfFiles(string Location)
        {
            try
            {
                // If listing fails partway, the entries added before the error stay in the
                // collection while the method returns null.
                lstFiles.Clear();
                // A null Location raises ArgumentNullException here; an empty one raises
                // ArgumentException, which only the last catch logs.
                var picDir = new DirectoryInfo(Location);
                // Reads only the files directly in the folder, not those in subfolders; the
                // pattern takes every name and the extension filter below decides.
                foreach (var file in picDir.GetFiles("*.*"))
                {
                    if (IsValidImage(file.FullName))
                    {
                        var t = new FileDetail();
                        // Keeps the text before the first dot, so "trip.day2.jpg" shows as "trip",
                        // and a name that starts with a dot, such as ".png", shows as an empty
                        // string.
                        t.FileName = (file.Name).Split('.')[0];
                        t.FilePath = file.FullName;
                        lstFiles.Add(t);
                    }
                }
                // Returns the same instance that Files exposes, not a copy, while a failure
                // returns null even though Files still holds a collection.
                return lstFiles;
            }
            catch (ArgumentNullException ArgExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ArgExp.Message, "GetListOfFiles", ArgExp);
                return null;
            }
            catch (PathTooLongException PathTooExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(PathTooExp.Message, "GetListOfFiles", PathTooExp);
                return null;
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "GetListOfFiles", ex);
                return null;
            }
        }

/******************************************************************************************** 
 * Method Name:GetListOfFolders
 * Arguments:   folderLocation : List of folders.
 * Usage:       Get all Folders from the specified location.
 * *******************************************************************************************/
        public ObservableCollection<DirDetail> GetListOfFolders(List<string> folderLocation)
        {
            try
            {
                // A null list fails at the foreach with NullReferenceException, which only the
                // last catch handles, and by then the collection has already been emptied.
                lstFolders.Clear();
                foreach (string folderPath in folderLocation)
                {
                    // DirectoryInfo does not check that the folder exists, so a missing path still
                    // yields an entry built from its text.
                    var picDir = new DirectoryInfo(folderPath);
                    
                    string shortDirName = string.Empty;
                    // Names of up to 12 characters are shown whole. Longer ones become their first
                    // 9 characters plus "...", which is also 12 characters, so "SummerHolidays"
                    // becomes "SummerHol..." while the full name goes to the tooltip.
                    if (picDir.Name.Length <= 12)
                        shortDirName = picDir.Name;
                    else if (picDir.Name.Length > 12)
                    {
                        shortDirName = picDir.Name.Substring(0, 9);
                        shortDirName += "...";
                    }

                    // Every entry gets the same relative icon path and the same fixed size
                    // strings, 63 high and 40 wide.
                    var t = new DirDetail { 
                        DirName = shortDirName, 
                        DirToolTipName = picDir.Name, 
                        DirPath = picDir.FullName, 
                        DirImage = "TileFiles/folderimg2.png", 
                        Height = "63", 
                        Width = "40" 
                    };
                    lstFolders.Add(t);
                }
                return lstFolders;
            }
            catch (ArgumentNullException ArgExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ArgExp.Message, "GetListOfFolders", ArgExp);
                return null;
            }
            catch (PathTooLongException PathTooExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(PathTooExp.Message, "GetListOfFolders", PathTooExp);
                return null;
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "GetListOfFolders", ex);
                return null;
            }
        }

/******************************************************************************************** 
 * Method Name:IsValidImage
 * Arguments:   filePath : Full path of specified file.
 * Return Type: bool
 * Usage:       Checks whether the file is image or not by extension.
 * *******************************************************************************************/
        private static bool IsValidImage(string filePath)
        {
            // Existence is checked first, so a file removed between the listing and this test is
            // skipped rather than added.
            return File.Exists(filePath) && IsValidImageExtension(filePath);
        }

/******************************************************************************************** 
 * Method Name:IsValidImageExtension
 * Arguments:   filepath
 * Return Type: bool
 * Usage:       Checking extension of image.
 * *******************************************************************************************/
        private static bool IsValidImageExtension(string filepath)
        {
            // Lower-casing makes the match ignore case, so "IMG.JPG" passes. GetExtension returns
            // only the last extension, so "a.jpg.bak" and names without an extension return false,
            // and ".tiff" is not in the list either.
            string extension = Path.GetExtension(filepath).ToLower();
            switch (extension)
            {
                case ".bmp":
                case ".gif":
                case ".jpg":
                case ".jpeg":
                case ".png":
                case ".tif":
                    return true;
            }
            return false;
        }

/******************************************************************************************** 
 * Method Name:ListAllFolders
 * Arguments:   startDir : Folder location
 * Usage:       Get Recursively all subfolders of the specified directory
 * *******************************************************************************************/
        private void ListAllFolders(string startDir)
        {
            try
            {
                System.Collections.ArrayList folders = new System.Collections.ArrayList();
                // Walks in pre-order, adding each child before its own subfolders: for A
                // containing B and C, with D inside B, folderList receives B, D, C. A null result
                // from ShowFolders makes the foreach throw; that call's catch logs it, which ends
                // only that branch.
                folders = ShowFolders(startDir);
                foreach (string FolderName in folders)
                {
                    folderList.Add(FolderName);
                    // Recursion depth equals the depth of the folder tree, and each level reads
                    // the disk once through ShowFolders.
                    ListAllFolders(FolderName);
                }
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "ListAllFolders", ex);
            }
        }

/******************************************************************************************** 
 * Method Name:ShowFolders
 * Arguments:   dir : Folder location
 * Return Type: ArrayList
 * Usage:       Get all subfolders of the specified directory
 * *******************************************************************************************/
        public System.Collections.ArrayList ShowFolders(string dir)
        {
            try
            {
                System.Collections.ArrayList directoryList = new System.Collections.ArrayList();
                DirectoryInfo directoryInfo = new DirectoryInfo(dir);
                // Lists only the immediate subfolders of dir, as full paths; each catch below
                // returns null, so callers must check before iterating.
                foreach (System.IO.DirectoryInfo Directory in directoryInfo.GetDirectories("*.*"))
                {
                    directoryList.Add(Directory.FullName);

                }
                return directoryList;
            }
            catch (ArgumentNullException ArgExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ArgExp.Message, "ShowFolders", ArgExp);
                return null;
            }
            catch (DirectoryNotFoundException DirExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(DirExp.Message, "ShowFolders", DirExp);
                return null;
            }
            catch (System.Security.SecurityException SecurityExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(SecurityExp.Message, "ShowFolders", SecurityExp);
                return null;
            }
            catch (NotSupportedException NotSupExp)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(NotSupExp.Message, "ShowFolders", NotSupExp);
                return null;
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "ShowFolders", ex);
                return null;
            }
        }
    }
}
