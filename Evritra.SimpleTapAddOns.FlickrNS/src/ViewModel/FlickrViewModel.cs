/*
 * A view-model hub for a photo add-on tile that creates a set of panel view models and registers
 * them by string key in a static providers list. That list is inserted into PanelList, and later
 * calls look it up again at index 1 to find panels by key. ShowFolderImages points the pictures
 * panel at a clicked folder. SetRectangleWidth sizes the tile for the current screen width and
 * copies the widths to whichever panel FlickrVariables.ProcessFlag names. MakeHomeEnabled and
 * MakeHomeDisabled switch the login and home buttons between signed-in and signed-out states. A
 * shared instance counter decides when Dispose may empty the static lists.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Shell;
using System.Windows.Controls;
using Evritra.TELREVEX.Core.Logging;
using System.Net.NetworkInformation;
using System.IO;
using System.Windows.Interop;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Both derives from and holds a reference to an AggregateTileBaseViewModel, so most state
    /// changes are written through m_AggregateTileViewModel, which is either this instance or the
    /// tile passed to the constructor.
    /// </summary>
    public class FlickrViewModel : AggregateTileBaseViewModel, IDisposable
    {
        #region Private Members

        /// <summary>
        /// Backing field for FolderLocation; starts null and is changed only through the property
        /// setter.
        /// </summary>
        private DirDetail m_FolderLoaction = null;
        /// <summary>
        /// Target for every login, visibility and size change in this class; it stays null when the
        /// parameterised constructor receives null, and Dispose sets it back to null.
        /// </summary>
        public AggregateTileBaseViewModel m_AggregateTileViewModel;
        /// <summary>
        /// Static, so all instances read and replace the same providers list; InitialisePanelView
        /// fills it and Dispose clears it in place.
        /// </summary>
        static ObservableCollection<CustomCollection> m_ProvidersList = new ObservableCollection<CustomCollection>();
         /// <summary>
         /// Static backing list for FilesList, shared by every instance and cleared by Dispose when
         /// the instance count reaches zero.
         /// </summary>
         static ObservableCollection<FileDetail> m_FilesList = new ObservableCollection<FileDetail>();
        /// <summary>
        /// Number of live instances sharing the static lists.
        /// </summary>
        static int s_InstanceCount = 0;
        /// <summary>
        /// Makes Dispose decrement s_InstanceCount at most once per instance, however often it is
        /// called.
        /// </summary>
        private bool m_Disposed = false;
       // FlickrAPI is a class having all the methods for API
        FlickrAPI objAPI = new FlickrAPI();
     
        #endregion

        #region Constructor

        /// <summary>
        /// FlickrViewModel prameterless constructor
        /// </summary>
        public FlickrViewModel()
        {
            try
            {
                System.Threading.Interlocked.Increment(ref s_InstanceCount);
                // Without a separate tile, this instance acts as its own aggregate, so later
                // writes through m_AggregateTileViewModel land on this object.
                m_AggregateTileViewModel = this;

                // A non-empty stored token marks the user as already signed in, so the tile starts
                // enabled; with an empty token Isenabled keeps its default.
                if (FlickrVariables.Token != string.Empty)
                {
                    m_AggregateTileViewModel.Isenabled = true;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "FlickrViewModel", ex);
            }      
        }

        /// <summary>
        /// Constructor with aggregate view model parameter for Flickr view model
        /// </summary>
        /// <param name="aggregateViewModel">aggregate view model</param>
        public FlickrViewModel(AggregateTileBaseViewModel  aggregateViewModel)
        {
            try
            {
                System.Threading.Interlocked.Increment(ref s_InstanceCount);
                // A null argument leaves m_AggregateTileViewModel null, so later calls through it
                // throw and are logged by their own catch blocks.
                if (aggregateViewModel != null)
                {
                    m_AggregateTileViewModel = aggregateViewModel;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "FlickrViewModel", ex);
            }    
        }
        #endregion

        #region Properties

        //View models as properties to get the associated panel view models
        public MyPicturesViewModel MyPicViewModel { get; set; }
        public MyPictureEnlargeViewModel MyPicturesEnlargeVM { get; set; }
        public MyPicturesSlideshowViewModel MyPicturesSlideShowVM { get; set; }

        public ContactsViewModel ContactVM { get; set; }
        public ContactsEnlargeViewModel ContactEnlargeVM { get; set; }
        public ContactsSlideshowViewModel ContactsSlideShowVM { get; set; }


        public ExploreViewModel ExploreVM { get; set; }
        public EnlargeViewModel EnlargeVM { get; set; }
        public ExploreSlideshowViewModel ExploreSlideShowVM { get; set; }


        public FlickrViewModel FlickrVM { get; set; }
        public PhotoViewModel PhotoVM { get; set; }
        public YourPhotoEnlargeModel PhotoEnlargeVM { get; set; }
        public PhotoStreamSlideshowViewModel PhotoSlideShowVM { get; set; }


        public BrowseViewModel BrowseVM { get; set; }


        /// <summary>
        /// set the properties of view models and assign them to collection
        /// </summary>
        public virtual void InitialisePanelView()
        {
            try
            {  
                // iterate the loop to create enough space for the elements of collection to add
                for (int count = 0; count < 3; count++)
                {
                    // List.Insert throws ArgumentOutOfRangeException for an index past Count; the
                    // three null placeholders give the later Insert at PanelPosition.Left a valid
                    // slot. Each call to this method adds three more entries.
                    PanelList.Add(null);
                }

                // Each panel view model receives this instance as its parent, so it can reach
                // PanelList and the shared providers list through it.
                MyPicViewModel = new MyPicturesViewModel(this);
                this.MyPicturesEnlargeVM = new MyPictureEnlargeViewModel(this);
                this.MyPicturesSlideShowVM = new MyPicturesSlideshowViewModel(this);

                this.ExploreVM = new ExploreViewModel(this);
                this.EnlargeVM = new EnlargeViewModel(this);
                this.ExploreSlideShowVM = new ExploreSlideshowViewModel(this);

                this.ContactVM = new ContactsViewModel(this);
                this.ContactEnlargeVM = new ContactsEnlargeViewModel(this);
                this.ContactsSlideShowVM = new ContactsSlideshowViewModel(this);

                this.PhotoVM = new PhotoViewModel(this);
                // Unlike the other panel view models, this one is built without a parent
                // reference.
                this.PhotoEnlargeVM = new YourPhotoEnlargeModel();
                this.PhotoSlideShowVM = new PhotoStreamSlideshowViewModel(this);

                this.BrowseVM = new BrowseViewModel(this);

                // The list is filled only while it is empty. Because it is static, a second
                // instance finds it filled and keeps the first instance's view models, even though
                // new ones were just assigned to its own properties. After the last instance is
                // disposed, the list is empty again and is refilled here.
                if (this.ProvidersList != null && this.ProvidersList.Count == 0)
                {
                    //Creating an CustomCollection instance and add each view model objects to collection
                    this.ProvidersList.Add(new CustomCollection("LoginViewModel", new LoginViewModel(this)));
                    // The literal keys are the strings that ShowFolderImages and SetRectangleWidth
                    // later match with Key.ToString(), so renaming one here breaks those lookups.
                    this.ProvidersList.Add(new CustomCollection("ExploreViewModel", ExploreVM));
                    this.ProvidersList.Add(new CustomCollection("EnlargeViewModel", EnlargeVM));
                    this.ProvidersList.Add(new CustomCollection("PhotoViewModel", PhotoVM));
                    this.ProvidersList.Add(new CustomCollection("ContactsViewModel", ContactVM));
                    this.ProvidersList.Add(new CustomCollection("ContactsEnlargeViewModel", ContactEnlargeVM));
                    // LoginViewModel and UploadViewModel are not kept in properties, so the only
                    // way to reach them is through this list.
                    this.ProvidersList.Add(new CustomCollection("UploadViewModel", new UploadViewModel(this)));
                    this.ProvidersList.Add(new CustomCollection("MyPicturesViewModel", MyPicViewModel));
                    this.ProvidersList.Add(new CustomCollection("MyPictureEnlargeViewModel", MyPicturesEnlargeVM));
                    this.ProvidersList.Add(new CustomCollection("YourPhotoEnlargeModel", PhotoEnlargeVM));
                    this.ProvidersList.Add(new CustomCollection("ExploreSlideshowViewModel", ExploreSlideShowVM));
                    this.ProvidersList.Add(new CustomCollection("ContactsSlideshowViewModel", ContactsSlideShowVM));
                    this.ProvidersList.Add(new CustomCollection("PhotoStreamSlideshowViewModel", PhotoSlideShowVM));
                    this.ProvidersList.Add(new CustomCollection("MyPicturesSlideshowViewModel", MyPicturesSlideShowVM));
                    this.ProvidersList.Add(new CustomCollection("BrowseViewModel", BrowseVM));
                    // Registering this instance lets SetRectangleWidth find the tile's own view
                    // model by key instead of using the current instance.
                    this.ProvidersList.Add(new CustomCollection("FlickrViewModel", this));

                    // The insert shifts the placeholders right; the lookup methods expect the
                    // providers collection at index 1 of PanelList.
                    this.PanelList.Insert(Convert.ToInt16(PanelPosition.Left), this.ProvidersList);
                }            

                // Runs whether or not this call filled the list, so the explore panel always loads
                // its right-hand view once setup is done.
                this.ExploreVM.InitialiseRightSideView();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialisePanelView", ex);
            }     
        }
     
        /// <summary>
        /// Reads and writes the static field, so setting it replaces the list for every instance,
        /// while the change notification is raised only on this one.
        /// </summary>
        public ObservableCollection<CustomCollection> ProvidersList
        {
            get { return m_ProvidersList; }
            set
            {
                m_ProvidersList = value;
                OnPropertyChanged("ProvidersList");
            }
        }
       
        /// <summary>
        /// Folder command to show folder images
        /// </summary>
        private RelayCommand m_FolderCommand = null;
        /// <summary>
        /// Created lazily on first read and then reused; the command forwards its parameter
        /// unchanged to ShowFolderImages.
        /// </summary>
        public RelayCommand FolderCommand
        {
            get
            {
                if (m_FolderCommand == null)
                {
                    m_FolderCommand = new RelayCommand(
                    
                        (param) => { this.ShowFolderImages(param); }
                    );
                }
                return m_FolderCommand;
            }
        }       

        /// <summary>
        /// Wraps m_FolderLoaction and raises FolderLocation change notification on each set,
        /// including a set to the same value.
        /// </summary>
        public DirDetail FolderLocation
        {
            get { return m_FolderLoaction; } 
            set
            {
                m_FolderLoaction = value;
                OnPropertyChanged("FolderLocation");
            }
        }

        /// <summary>
        /// Setting this replaces the static list for all instances, so views bound through another
        /// instance keep their old collection reference.
        /// </summary>
        public ObservableCollection<FileDetail> FilesList
        {
            get { return m_FilesList; }
            set
            {
                m_FilesList = value;
                OnPropertyChanged("FilesList");
            }
        }
  
        /// <summary>
        /// show local folder images
        /// </summary>
        /// <param name="param">command parameter object</param>        
        public void ShowFolderImages(object param)
        {
            try
            {
                // The parameter must be a CommandParameter<object> whose CustomParameter is a
                // HeaderedItemsControl with a ShellFileSystemFolder header, such as a folder-tree
                // item. Any other shape throws an InvalidCastException, and a null parameter
                // throws a NullReferenceException; both are caught below.
                if (((Command.CommandParameter<object>)param).CustomParameter != null)
                {
                    //get the seection of folder clicked
                    string dirpath = ((Microsoft.WindowsAPICodePack.Shell.ShellFileSystemFolder)((((System.Windows.Controls.HeaderedItemsControl)(((Command.CommandParameter<object>)param).CustomParameter)).Header))).Path.ToString();
                    // Element 1 of PanelList is cast back to the providers collection, and the
                    // pictures panel is found by its "MyPicturesViewModel" key.
                    if (PanelList != null)
                    {
                        //get the property of CustomCollection type for MyPictures key
                        ObservableCollection<CustomCollection> tempCollection = (ObservableCollection<CustomCollection>)PanelList.Select(temp => temp).ElementAt(1);
                        MyPicturesViewModel myPicturesViewModel = (MyPicturesViewModel)tempCollection.Where(temp => temp.Key.ToString() == "MyPicturesViewModel").Select(temp => temp.Value).FirstOrDefault();
                        // The path is set and TotalItems is reset to zero before the reload, so
                        // InitialiseRightSideView lists the new folder from a count of zero.
                        myPicturesViewModel.DirDetails = dirpath;
                        myPicturesViewModel.TotalItems = 0;
                        myPicturesViewModel.InitialiseRightSideView();
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                // Logged the same way as the general catch below.
                CLog.writeException(ex.Message, "ShowFolderImages", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "ShowFolderImages", ex);
            }
        }

        /// <summary>
        /// set the login commands with signout
        /// </summary>
        public void MakeHomeEnabled()
        {
            try
            {
                // Opacity is stored as a string, "1" here and "0.3" when signed out.
                m_AggregateTileViewModel.Isenabled=true;
                m_AggregateTileViewModel.Opacity = "1";
                // Notifications are raised on this view model; when m_AggregateTileViewModel is
                // this instance, they match the values just set.
                OnPropertyChanged("Opacity");
                // The message and button captions come from culture resources through objAPI,
                // looked up by the keys "Signedinas" and "SignOut".
                m_AggregateTileViewModel.LoginMessage = this.objAPI.RetrieveCultureInfo("Signedinas");
                OnPropertyChanged("LoginMessage");
                // The leading " : " separates the name from the localised signed-in message; for
                // the username "anna" the label becomes " : anna".
                m_AggregateTileViewModel.LoginUserName = " : " + FlickrVariables.Username;
                OnPropertyChanged("LoginUserName");
                m_AggregateTileViewModel.LoginButton = this.objAPI.RetrieveCultureInfo("SignOut");
                OnPropertyChanged("LoginButton");
                // Each parameter is a comma-separated pair whose second part matches a
                // ProvidersList key; signed in, Login leads to the log-out view and Home to
                // PhotoViewModel.
                m_AggregateTileViewModel.LoginCommandParameters = "InitialiseRightSideViewForLogOut,LoginViewModel";
                OnPropertyChanged("LoginCommandParameters");
                m_AggregateTileViewModel.HomeCommandParameters = "InitialiseRightSideView,PhotoViewModel";
                OnPropertyChanged("HomeCommandParameters");                
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "MakeHomeEnabled", ex);
            }
        }
        /// <summary>
        ///  set the login commands with signin
        /// </summary>
        public void MakeHomeDisabled()
        {
            try
            {

                // Disabling and dimming to 0.3 is the reverse of MakeHomeEnabled, and the user
                // name is blanked.
                m_AggregateTileViewModel.Isenabled = false;
                m_AggregateTileViewModel.Opacity = "0.3";
                OnPropertyChanged("Opacity");
                m_AggregateTileViewModel.LoginMessage = this.objAPI.RetrieveCultureInfo("NotSignedin");
                OnPropertyChanged("LoginMessage");
                m_AggregateTileViewModel.LoginUserName = "";
                OnPropertyChanged("LoginUserName");
                m_AggregateTileViewModel.LoginButton = this.objAPI.RetrieveCultureInfo("SignIn");
                OnPropertyChanged("LoginButton");
                //Set the login button command parameter
                m_AggregateTileViewModel.LoginCommandParameters = "InitialiseRightSideView,LoginViewModel";
                // Home and Login both point at LoginViewModel, so while signed out either button
                // opens the login panel.
                OnPropertyChanged("LoginCommandParameters");
                //Get the home button command parameter
                m_AggregateTileViewModel.HomeCommandParameters = "InitialiseRightSideView,LoginViewModel";
                OnPropertyChanged("HomeCommandParameters");
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "MakeHomeDisabled", ex);
            }
        }

        /// <summary>
        /// set the rectangle width according the rezclick icon position
        /// </summary>
        /// <param name="screenWidth">screen width value</param>
        /// <param name="isFirstTime">first time flag</param>
        public void SetRectangleWidth(int screenWidth, bool isFirstTime)
        {
            try
            {
                if (PanelList != null)
                {
                    // Both sizes come from the primary monitor, not from the monitor that shows
                    // the tile; the height is reduced by 70 before any layout maths.
                    int fullScreenWidth = SystemInformation.PrimaryMonitorSize.Width;
                    int fullScreenHeight = SystemInformation.PrimaryMonitorSize.Height-70;
                    //get the flickr view model instance from collection
                    ObservableCollection<CustomCollection> tempCollection = (ObservableCollection<CustomCollection>)PanelList.Select(temp => temp).ElementAt(1);
                    // The tile's own registered view model is used, not necessarily this instance,
                    // and its fields and its aggregate's fields are set in step.
                    FlickrViewModel flickrViewModel = (FlickrViewModel)tempCollection.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => temp.Value).FirstOrDefault();
                    // The flag sets IsExpanded on both the registered view model and its
                    // aggregate, true on the first call and false otherwise.
                    if (isFirstTime)
                    {
                        flickrViewModel.m_AggregateTileViewModel.IsExpanded = true;
                        flickrViewModel.IsExpanded = true;
                        OnPropertyChanged("IsExpanded");
                    }
                    else
                    {
                        flickrViewModel.m_AggregateTileViewModel.IsExpanded = false;
                        flickrViewModel.IsExpanded = false;
                        OnPropertyChanged("IsExpanded");
                    }

                    // Only three widths are recognised; any other width leaves all three widths
                    // unchanged. With a 1920-pixel monitor, 1520 gives 1513, 1480 and 1440.
                    if (screenWidth == (fullScreenWidth - 400))
                    {
                        flickrViewModel.m_AggregateTileViewModel.RightRectangleWidth = screenWidth - 7;
                        flickrViewModel.m_AggregateTileViewModel.UserControlWidth = screenWidth - 40;
                        flickrViewModel.m_AggregateTileViewModel.UserWrapWidth = screenWidth - 80;

                        flickrViewModel.RightRectangleWidth = screenWidth - 7;
                        flickrViewModel.UserControlWidth = screenWidth - 40;
                        flickrViewModel.UserWrapWidth = screenWidth - 80;
                       
                    }
                    else if (screenWidth == (fullScreenWidth - 80))
                    {
                        // With a 1920-pixel monitor, 1840 gives 1862, 1800 and 1760.
                        flickrViewModel.m_AggregateTileViewModel.RightRectangleWidth = screenWidth + 22;
                        flickrViewModel.m_AggregateTileViewModel.UserControlWidth = screenWidth - 40;
                        flickrViewModel.m_AggregateTileViewModel.UserWrapWidth = screenWidth - 80;

                        flickrViewModel.RightRectangleWidth = screenWidth + 22;
                        flickrViewModel.UserControlWidth = screenWidth - 40;
                        flickrViewModel.UserWrapWidth = screenWidth - 80;
                      
                    }
                    else if (screenWidth == (fullScreenWidth))
                    {
                        // The full width subtracts larger margins. With a 1920-pixel monitor, 1920
                        // gives 1862, 1800 and 1760, the same as the 1840 case.
                        flickrViewModel.m_AggregateTileViewModel.RightRectangleWidth = screenWidth - 58;
                        flickrViewModel.m_AggregateTileViewModel.UserControlWidth = screenWidth-120;
                        flickrViewModel.m_AggregateTileViewModel.UserWrapWidth = screenWidth - 160;

                        flickrViewModel.RightRectangleWidth = screenWidth - 58;
                        flickrViewModel.UserControlWidth = screenWidth - 120;
                        flickrViewModel.UserWrapWidth = screenWidth- 160;
                      
                    }
                    // The heights follow the monitor whatever the width case. For a height of
                    // 1080: 1010, then ContainerHeight 990, top 594 and bottom 346, because
                    // Convert.ToInt32 rounds 346.5 to the even 346.
                    flickrViewModel.ContainerHeight = fullScreenHeight-20;
                    flickrViewModel.TopLeftRectangleHeight = Convert.ToInt32((flickrViewModel.ContainerHeight) * 0.60);
                    flickrViewModel.BottomLeftRectangleHeight = Convert.ToInt32((flickrViewModel.ContainerHeight) * 0.35);

                    // PhotoViewModel always receives the wrap width; the blocks below update only
                    // the panel named by ProcessFlag.
                    PhotoViewModel tempPhotoViewModel = (PhotoViewModel)tempCollection.Where(temp => temp.Key.ToString() == "PhotoViewModel").Select(temp => temp.Value).FirstOrDefault();
                    tempPhotoViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;

                    MyPicturesViewModel tempMyPicturesViewModel;
                    // ProcessFlag is compared with ordinal, case-sensitive string equality against
                    // one fixed key per panel; if no key matches, only PhotoViewModel has been
                    // updated.
                    if (FlickrVariables.ProcessFlag == "MyPictures")
                    {
                        tempMyPicturesViewModel = (MyPicturesViewModel)tempCollection.Where(temp => temp.Key.ToString() == "MyPicturesViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempMyPicturesViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                    }
                    MyPictureEnlargeViewModel tempMyPicturesEnlargeViewModel;
                    if (FlickrVariables.ProcessFlag == "MyPicturesEnlarge")
                    {
                        tempMyPicturesEnlargeViewModel = (MyPictureEnlargeViewModel)tempCollection.Where(temp => temp.Key.ToString() == "MyPictureEnlargeViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempMyPicturesEnlargeViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                        tempMyPicturesEnlargeViewModel.UserControlWidth = flickrViewModel.m_AggregateTileViewModel.UserControlWidth;
                    }


                    ExploreViewModel tempExploreViewModel;
                    if (FlickrVariables.ProcessFlag == "Explore")
                    {
                        tempExploreViewModel = (ExploreViewModel)tempCollection.Where(temp => temp.Key.ToString() == "ExploreViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempExploreViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                    }
                    EnlargeViewModel tempExploreEnlargeViewModel;
                    if (FlickrVariables.ProcessFlag == "ExploreEnlarge")
                    {
                        tempExploreEnlargeViewModel = (EnlargeViewModel)tempCollection.Where(temp => temp.Key.ToString() == "EnlargeViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempExploreEnlargeViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                        tempExploreEnlargeViewModel.UserControlWidth = flickrViewModel.m_AggregateTileViewModel.UserControlWidth;
                    }

                    ContactsViewModel tempContactsViewModel;
                    if (FlickrVariables.ProcessFlag == "Contact")
                    {
                        tempContactsViewModel = (ContactsViewModel)tempCollection.Where(temp => temp.Key.ToString() == "ContactsViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempContactsViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                        // The contact heights are copied from this instance's aggregate tile, not
                        // from the registered view model's.
                        tempContactsViewModel.ContactsControlHeight = this.m_AggregateTileViewModel.ContactsControlHeight;
                        tempContactsViewModel.TopContactsControlHeight = this.m_AggregateTileViewModel.TopContactsControlHeight;
                    }
                    ContactsEnlargeViewModel tempContactsEnlargeViewModel;
                    if (FlickrVariables.ProcessFlag == "ContactsEnlarge")
                    {
                        tempContactsEnlargeViewModel = (ContactsEnlargeViewModel)tempCollection.Where(temp => temp.Key.ToString() == "ContactsEnlargeViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempContactsEnlargeViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                        tempContactsEnlargeViewModel.UserControlWidth = flickrViewModel.m_AggregateTileViewModel.UserControlWidth;
                    }
                    PhotoViewModel tempYouPhotoViewModel = null;
                    // The "You" case updates the same PhotoViewModel entry that was already given
                    // the wrap width above.
                    if (FlickrVariables.ProcessFlag == "You")
                    {
                        tempYouPhotoViewModel = (PhotoViewModel)tempCollection.Where(temp => temp.Key.ToString() == "PhotoViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempYouPhotoViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                    }
                    YourPhotoEnlargeModel tempPhotoEnlargeViewModel;
                    if (FlickrVariables.ProcessFlag == "YouEnlarge")
                    {
                        tempPhotoEnlargeViewModel = (YourPhotoEnlargeModel)tempCollection.Where(temp => temp.Key.ToString() == "YourPhotoEnlargeModel").Select(temp => temp.Value).FirstOrDefault();
                        tempPhotoEnlargeViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                        tempPhotoEnlargeViewModel.UserControlWidth = flickrViewModel.m_AggregateTileViewModel.UserControlWidth;
                    }

                    LoginViewModel tempLoginReturnViewModel;
                    if (FlickrVariables.ProcessFlag == "Login")
                    {
                        tempLoginReturnViewModel = (LoginViewModel)tempCollection.Where(temp => temp.Key.ToString() == "LoginViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempLoginReturnViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                        tempLoginReturnViewModel.UserControlWidth = flickrViewModel.m_AggregateTileViewModel.UserControlWidth;
                    }

                    BrowseViewModel tempBrowseViewViewModel;
                    if (FlickrVariables.ProcessFlag == "Browse")
                    {
                        tempBrowseViewViewModel = (BrowseViewModel)tempCollection.Where(temp => temp.Key.ToString() == "BrowseViewModel").Select(temp => temp.Value).FirstOrDefault();
                        tempBrowseViewViewModel.UserWrapWidth = flickrViewModel.m_AggregateTileViewModel.UserWrapWidth;
                        tempBrowseViewViewModel.UserControlWidth = flickrViewModel.m_AggregateTileViewModel.UserControlWidth;
                    }
                    // These notifications are raised once, after all fields are set, and only on
                    // this view model.
                    OnPropertyChanged("RightRectangleWidth");
                    OnPropertyChanged("UserControlWidth");
                    OnPropertyChanged("UserWrapWidth");
                    OnPropertyChanged("ContainerHeight");
                    OnPropertyChanged("TopLeftRectangleHeight");
                    OnPropertyChanged("BottomLeftRectangleHeight");
                }
            }
            catch (ArgumentNullException ex)
            {
                // Each catch logs the same way; ArgumentNullException is raised when element 1 of
                // PanelList is null and the LINQ query receives it.
                CLog.writeException(ex.Message, "SetRectangleWidth", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "SetRectangleWidth", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "SetRectangleWidth", ex);
            }
        }


        /// <summary>
        /// make the progress bar to be visible
        /// </summary>
        /// <param name="isvisible">flag to indicates whether the progress bar to be visible or not</param>
        public void MakeProgressBarVisibile(bool isvisible)
        {
            try
            {
                // Hidden keeps the progress bar's layout space, unlike Collapsed, so the tile
                // layout does not shift when it toggles.
                if (isvisible)
                {
                    this.m_AggregateTileViewModel.visibility = Visibility.Visible;
                }
                else
                {
                    this.m_AggregateTileViewModel.visibility = Visibility.Hidden;    
                }
                // The notification name matches the lower-case visibility member on the aggregate.
                OnPropertyChanged("visibility");
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "MakeProgressBarVisible", ex);
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Dispose method to clear the resources
        /// </summary>
        public void Dispose()
        {
            // The aggregate reference is cleared on every call, before the m_Disposed guard, so a
            // second Dispose repeats only that step.
            try
            {
                //clear the objects
                this.m_AggregateTileViewModel = null;
                // The decrement runs once per instance; when the count reaches zero, both static
                // lists are cleared in place, so their bound views receive reset notifications and
                // the next InitialisePanelView refills the providers list.
                if (!m_Disposed)
                {
                    m_Disposed = true;
                    // The shared lists are emptied only when the last instance goes away.
                    if (System.Threading.Interlocked.Decrement(ref s_InstanceCount) == 0)
                    {
                        if (m_FilesList != null)
                        {
                            m_FilesList.Clear();
                        }
                        if (m_ProvidersList != null)
                        {
                            m_ProvidersList.Clear();
                        }
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "Dispose", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "Dispose", ex);
            }
        }

        #endregion
    }
}
