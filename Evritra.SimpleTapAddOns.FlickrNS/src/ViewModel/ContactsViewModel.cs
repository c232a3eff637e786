/*
 * Drives a paged contacts screen backed by the Flickr REST API. One list holds up to five contacts
 * per page, and a second list holds up to five photos of the contact that was picked. Paging
 * commands and contact clicks update the page counters and start a BackgroundWorker. Its DoWork or
 * DoWork1 handler builds a signed request, parses the XML reply and hands each new item to the UI
 * thread through the dispatcher captured in the constructor. Shared values in FlickrVariables
 * carry the network status, paging totals and the ProcessFlag that decides whether this view model
 * is written into slot 0 of the aggregate's PanelList. The enlarge and slideshow commands look up
 * sibling view models by key in the collection at PanelList position 1 and call their
 * InitialiseRightSideView by reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Forms;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Contacts ViewModel which manages the Contacts & its images in A Grid
    /// </summary>
    public class ContactsViewModel : AggregateTileBaseViewModel, IDisposable
    {
        #region Variables

        /// <summary>
        /// Creating the FlickrAPI class instance which gives all types of Information about the images in flickr database
        /// </summary>
        FlickrAPI fAPI = new FlickrAPI();
        /// <summary>
        /// Aggregate passed to the one-argument constructor. While ProcessFlag is "Contact", the
        /// loaders and the completion handler put this view model into its PanelList slot 0.
        /// Dispose sets it to null.
        /// </summary>
        private AggregateTileBaseViewModel m_AggregateViewModel;
        /// <summary>
        /// Visibility flags bound by the view. The no-contacts message, image grid, no-images
        /// message and slideshow button all start out of sight, and the loaders switch them as
        /// results arrive.
        /// </summary>
        private Visibility viewNoContacts = Visibility.Hidden;
        private Visibility viewMyImages = Visibility.Collapsed;
        private Visibility viewNoImages = Visibility.Hidden;
        private Visibility viewSlideshowBtn = Visibility.Hidden;
        /// <summary>
        /// Left at the enum default, which is Visibility.Visible, until the first contacts load
        /// decides it from the contact count.
        /// </summary>
        private Visibility viewMyContacts;
        /// <summary>
        /// Localized texts are read through fAPI.RetrieveCultureInfo. InitialiseView sets the
        /// slideshow and no-images texts, and InitialiseRightSideView sets the paging and
        /// no-contacts texts.
        /// </summary>
        private string slideshowToolTip;
        private string noImagesToolTip;
        private string noContactsToolTip;
        private string nextToolTip;
        private string prevToolTip;
        private string firstToolTip;
        private string lastToolTip;
        private string ofToolTip;
        private string toToolTip;
        /// <summary>
        /// Paging button flags both start hidden. DoWork and the four paging commands reveal or
        /// hide them as the page index moves.
        /// </summary>
        private Visibility firstPrevButtonEnabled = Visibility.Hidden;
        private Visibility nextLastButtonEnabled = Visibility.Hidden;
        private Visibility viewPagination = Visibility.Hidden;
        /// <summary>
        /// True while DoWork or DoWork1 is loading. The four paging commands and InitialiseView do
        /// nothing while it is set, so clicks during a load are dropped rather than queued.
        /// </summary>
        private bool paginationProgress = false;
        /// <summary>
        /// start is the zero-based page index and startItem the zero-based index of the page's
        /// first contact. The paging commands keep startItem equal to start * itemCount. totalItems
        /// is copied from FlickrVariables.Total by DoWork after each contacts load.
        /// </summary>
        private int startItem, start, totalItems;
        /// <summary>
        /// Last parameter handed to InitialiseView. DoWork1 reads it on the worker thread to find
        /// which contact's photos to load.
        /// </summary>
        private object param;
        /// <summary>
        /// Backing fields for the lazily created commands; each is built on first access of its
        /// property and reused afterwards.
        /// </summary>
        private RelayCommand m_EnlargeCommand;
        private RelayCommand m_ContactsDelegateCommand;
        private RelayCommand m_ContactsSlideCommand;
        /// <summary>
        /// Contacts of the current page. Flickr_ContactsPhoto adds to it on the UI thread, and
        /// InitialiseRightSideView clears it before each page load.
        /// </summary>
        private ObservableCollection<Contacts> obsCollectionPhotostream = new ObservableCollection<Contacts>();
        /// <summary>
        /// Photos of the selected contact. Flickr_GetContactsPhoto swaps in a new instance on each
        /// call and then adds to it through the dispatcher.
        /// </summary>
        private ObservableCollection<Photo> obsCollectionPhotostream1 = new ObservableCollection<Photo>();
        /// <summary>
        /// Page size. It matches the per_page=5 sent in both requests and the step of 5 used by
        /// PreviousCommand and NextCommand.
        /// </summary>
        int itemCount = 5;
        private ICommand firstCommand;
        private ICommand previousCommand;
        private ICommand nextCommand;
        private ICommand lastCommand;
        /// <summary>
        /// The running BackgroundWorker, or null when none is running. InitialiseRightSideView
        /// starts a new one only while this is null, and worker_RunWorkerCompleted sets it back to
        /// null.
        /// </summary>
        private BackgroundWorker worker;

        /// <summary>
        /// Dispatcher used to run collection changes on the UI thread from worker code. It is
        /// readonly, so only the one-argument constructor can set it; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Parameterless delegate type that wraps the blocks passed to _dispatcher.BeginInvoke.
        /// </summary>
        private delegate void workerdelegate();
        #endregion

        #region Properties
        /// <summary>
        /// Each bindable property below stores its field and raises OnPropertyChanged with its own
        /// name, so bound controls refresh on every assignment, even when the value is unchanged.
        /// </summary>
        public Visibility ViewMyContacts
        {
            get
            {
                return viewMyContacts;
            }
            set
            {
                viewMyContacts = value;
                this.OnPropertyChanged("ViewMyContacts");
            }
        }
        public Visibility ViewNoContacts
        {
            get
            {
                return viewNoContacts;
            }
            set
            {
                viewNoContacts = value;
                this.OnPropertyChanged("ViewNoContacts");
            }
        }


        /// <summary>
        /// Starts Collapsed, so the image grid takes no layout space until a contact's photos
        /// arrive.
        /// </summary>
        public Visibility ViewMyImages
        {
            get
            {
                return viewMyImages;
            }
            set
            {
                viewMyImages = value;
                this.OnPropertyChanged("ViewMyImages");
            }
        }
        public Visibility ViewNoImages
        {
            get
            {
                return viewNoImages;
            }
            set
            {
                viewNoImages = value;
                this.OnPropertyChanged("ViewNoImages");
            }
        }
        public Visibility ViewSlideshowBtn
        {
            get
            {
                return viewSlideshowBtn;
            }
            set
            {
                viewSlideshowBtn = value;
                this.OnPropertyChanged("ViewSlideshowBtn");
            }
        }
        /// <summary>
        /// Caption strings for tooltips and labels. InitialiseView and InitialiseRightSideView set
        /// them, and the offline paths also set NoContactsToolTip from worker code.
        /// </summary>
        public String SlideshowToolTip
        {
            get
            {
                return slideshowToolTip;
            }
            set
            {
                slideshowToolTip = value;
                this.OnPropertyChanged("SlideshowToolTip");
            }
        }
        public String NoImagesToolTip
        {
            get
            {
                return noImagesToolTip;
            }
            set
            {
                noImagesToolTip = value;
                this.OnPropertyChanged("NoImagesToolTip");
            }
        }
        public String NoContactsToolTip
        {
            get
            {
                return noContactsToolTip;
            }
            set
            {
                noContactsToolTip = value;
                this.OnPropertyChanged("NoContactsToolTip");
            }
        }
        public String NextToolTip
        {
            get
            {
                return nextToolTip;
            }
            set
            {
                nextToolTip = value;
                this.OnPropertyChanged("NextToolTip");
            }
        }
        public String PrevToolTip
        {
            get
            {
                return prevToolTip;
            }
            set
            {
                prevToolTip = value;
                this.OnPropertyChanged("PrevToolTip");
            }
        }
        public String FirstToolTip
        {
            get
            {
                return firstToolTip;
            }
            set
            {
                firstToolTip = value;
                this.OnPropertyChanged("FirstToolTip");
            }
        }
        public String LastToolTip
        {
            get
            {
                return lastToolTip;
            }
            set
            {
                lastToolTip = value;
                this.OnPropertyChanged("LastToolTip");
            }
        }
        public String OfToolTip
        {
            get
            {
                return ofToolTip;
            }
            set
            {
                ofToolTip = value;
                this.OnPropertyChanged("OfToolTip");
            }
        }
        public String ToToolTip
        {
            get
            {
                return toToolTip;
            }
            set
            {
                toToolTip = value;
                this.OnPropertyChanged("ToToolTip");
            }
        }
        /// <summary>
        /// Holds a Visibility rather than a bool. Hidden keeps the First and Previous buttons'
        /// layout space while hiding them, so the paging bar does not shift.
        /// </summary>
        public Visibility FirstPrevButtonEnabled
        {
            get
            {
                return firstPrevButtonEnabled;
            }
            set
            {
                firstPrevButtonEnabled = value;
                this.OnPropertyChanged("FirstPrevButtonEnabled");
            }
        }
        public Visibility NextLastButtonEnabled
        {
            get
            {
                return nextLastButtonEnabled;
            }
            set
            {
                nextLastButtonEnabled = value;
                this.OnPropertyChanged("NextLastButtonEnabled");
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification. Each place that
        /// changes it either calls OnPropertyChanged("ViewPagination") itself or relies on
        /// worker_RunWorkerCompleted, which raises it at the end of every worker run.
        /// </summary>
        public Visibility ViewPagination
        {
            get
            {
                return viewPagination;
            }
            set
            {
                viewPagination = value;
            }
        }

        /// <summary>
        /// Set by the worker handlers on their own thread. The raised change notification lets the
        /// view react to the start and end of a load.
        /// </summary>
        public bool PaginationProgress
        {
            get
            {
                return paginationProgress;
            }
            set
            {
                paginationProgress = value;
                this.OnPropertyChanged("PaginationProgress");
            }
        }

        /// <summary>
        /// Contacts image Collection for generating the Contacts
        /// </summary>
        public ObservableCollection<Contacts> PhotostreamCollection
        {
            get
            {
                return obsCollectionPhotostream;
            }
            set
            {
                obsCollectionPhotostream = value;
                this.OnPropertyChanged("PhotostreamCollection");
            }
        }
        /// <summary>
        /// image Collection
        /// </summary>
        public ObservableCollection<Photo> PhotostreamCollection1
        {
            get
            {
                return obsCollectionPhotostream1;
            }
            set
            {
                obsCollectionPhotostream1 = value;
                this.OnPropertyChanged("PhotostreamCollection1");
            }
        }

        /// <summary>
        /// One-based index of the first contact on the current page, for display. With startItem 5
        /// it reads 6.
        /// </summary>
        public int StartItem
        {
            get
            {
                return startItem + 1;
            }
        }
        /// <summary>
        /// One-based page number. DoWork passes it as the page parameter of the contacts request,
        /// so start 0 asks for page 1.
        /// </summary>
        public int Start
        {
            get
            {
                return start + 1;
            }
        }
        /// <summary>
        /// One-based index of the last contact on the page, capped at the total. With startItem 10,
        /// itemCount 5 and totalItems 12, the sum 15 is at least 12, so End is 12; with totalItems
        /// 20 it would be 15.
        /// </summary>
        public int End
        {
            get
            {
                if (startItem + itemCount >= totalItems)
                {
                    return totalItems;
                }
                else
                {
                    return startItem + itemCount;
                }
            }
        }
        /// <summary>
        /// Read-only. It changes only when DoWork copies FlickrVariables.Total, after which DoWork
        /// raises its change notification by hand.
        /// </summary>
        public int TotalItems
        {
            get
            {
                return totalItems;
            }
        }
        /// <summary>
        /// Written by InitialiseView on the UI thread before the worker starts, so DoWork1 sees the
        /// value of the click that started it.
        /// </summary>
        public object Param
        {
            get
            {
                return param;
            }
            set
            {
                param = value;
                this.OnPropertyChanged("Param");
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Leaves _dispatcher and m_AggregateViewModel null. The loading methods queue work on the
        /// first and write into the PanelList of the second.
        /// </summary>
        public ContactsViewModel()
        { 
        }
        /// <summary>
        /// Constructor implementation for initialising the dispatcher, Aggregation of contacts view model, that is PanelList
        /// </summary>
        public ContactsViewModel(AggregateTileBaseViewModel aggregateViewModel)
        {
            // Uses the dispatcher of the running WPF Application when one exists, so work queued
            // from the worker reaches the UI thread. Otherwise it falls back to the dispatcher of
            // the thread running this constructor. Any exception is logged and the instance stays
            // partly set up.
            try 
            {
                m_AggregateViewModel = aggregateViewModel;

                if (System.Windows.Application.Current != null)
                {
                    _dispatcher = System.Windows.Application.Current.Dispatcher;
                }
                else
                {
                    _dispatcher = Dispatcher.CurrentDispatcher;
                }
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "ContactsViewModel", exp);
            }
        }
        #endregion

        #region ICommand Members

        /// <summary>
        /// Event handler of RelayCommand that contains the action of EnlargeCommand
        /// </summary>
        public RelayCommand EnlargeCommand
        {
            get
            {
                // The command is created once and cached, so every binding gets the same instance.
                if (m_EnlargeCommand == null)
                {
                    m_EnlargeCommand = new RelayCommand((param) => this.EnlargeViewMethod(param)); //EnlargeCommand, calling the function EnlargeViewMethod
                }
                return m_EnlargeCommand;
            }
        }
        /// <summary>
        /// Event handler of RelayCommand that contains the action of ContactsDelegateCommand
        /// </summary>
        public RelayCommand ContactsDelegateCommand
        {
            get
            {
                if (m_ContactsDelegateCommand == null)
                {
                    // Forwards the command parameter to InitialiseView, which loads the clicked
                    // contact's photos on a worker.
                    m_ContactsDelegateCommand = new RelayCommand((param) => this.InitialiseView(param)); //ContactsDelegateCommand, calling the function InitialiseView
                }
                return m_ContactsDelegateCommand;
            }
        }
        /// <summary>
        /// Event handler of RelayCommand that contains the action of ContactsSlideCommand
        /// </summary>
        public RelayCommand ContactsSlideCommand
        {
            get
            {
                if (m_ContactsSlideCommand == null)
                {
                    // The command parameter is ignored. The slideshow always starts from the first
                    // loaded photo.
                    m_ContactsSlideCommand = new RelayCommand((param) => this.ContactsSlideViewMethod());//ContactsSlideCommand, calling the function ContactsSlideViewMethod
                }
                return m_ContactsSlideCommand;
            }
        }

        public ICommand FirstCommand
        {
            get
            {
                if (firstCommand == null)
                {
                    // Ignored while a load is running. Otherwise it resets to page 0, hides First
                    // and Previous, shows Next and Last, and reloads through
                    // InitialiseRightSideView, which starts a load only when no worker is active.
                    firstCommand = new RelayCommand(param =>
                    {
                        if (!PaginationProgress)
                        {
                            start = 0;
                            startItem = 0;
                            FirstPrevButtonEnabled = Visibility.Hidden;
                            NextLastButtonEnabled = Visibility.Visible;
                            InitialiseRightSideView();
                        }
                    });
                }
                return firstCommand;
            }
        }

        public ICommand PreviousCommand
        {
            get
            {
                if (previousCommand == null)
                {
                    // Steps back one page. startItem moves by the literal 5, which equals
                    // itemCount. First and Previous hide only when the new index is exactly 0, as
                    // when going from start 1 to 0; Next and Last are always shown again.
                    previousCommand = new RelayCommand(param =>
                    {
                        if (!PaginationProgress)
                        {
                            start--;
                            startItem -= 5;
                            if (start == 0)
                            {
                                FirstPrevButtonEnabled = Visibility.Hidden;
                            }
                            NextLastButtonEnabled = Visibility.Visible;
                            InitialiseRightSideView();
                        }
                    });
                }
                return previousCommand;
            }
        }

        public ICommand NextCommand
        {
            get
            {
                if (nextCommand == null)
                {
                    // Steps forward one page. Next and Last hide when start reaches totalItems /
                    // itemCount - 1 in integer division: with totalItems 10, moving from 0 to 1
                    // hides them. DoWork later also hides them when FlickrVariables.Pages equals
                    // start + 1.
                    nextCommand = new RelayCommand(param =>
                    {
                        if (!PaginationProgress)
                        {
                            start++;
                            startItem += 5;
                            if (start == (totalItems / itemCount) - 1)
                            {
                                NextLastButtonEnabled = Visibility.Hidden;
                            }
                            FirstPrevButtonEnabled = Visibility.Visible;
                            InitialiseRightSideView();
                        }
                    });
                }
                return nextCommand;
            }
        }

        public ICommand LastCommand
        {
            get
            {
                if (lastCommand == null)
                {
                    // Computes the last zero-based page. With totalItems 12, 12 % 5 is 2, so start
                    // = 12 / 5 = 2 and startItem = 10. With totalItems 10 the division is exact,
                    // so start = 10 / 5 - 1 = 1 and startItem = 5. With totalItems 0, start
                    // becomes -1 and startItem -5.
                    lastCommand = new RelayCommand(param =>
                    {
                        if (!PaginationProgress)
                        {
                            if (totalItems % itemCount == 0)
                            {
                                start = totalItems / itemCount - 1;
                            }
                            else
                            {
                                start = totalItems / itemCount;
                            }
                            startItem = start * itemCount;
                            NextLastButtonEnabled = Visibility.Hidden;
                            FirstPrevButtonEnabled = Visibility.Visible;
                            InitialiseRightSideView();
                        }
                    });
                }
                return lastCommand;
            }
        }
        #endregion

        #region Mehtods

        /// <summary>
        /// On Enlarge button clicked event, setting the params in ContactEnlargeViewModel page locally i.e Aggregation Contacts View~
        /// that is changing the Paneslist(0) to contactenlargeviewmodel and calling the InitialiseView methodof
        /// contactenlargeviewmodel, and displays the images related to selected image
        /// </summary>
        private void EnlargeViewMethod(object param)
        {
            // The command parameter must be an EventCommandParameter whose CustomParameter is the
            // clicked Photo. Any other shape throws an InvalidCastException, which the general
            // handler logs.
            try
            {
                //Changing Paneslist(0) value to ContactsEnlargeViewModel local values
                Photo tempphoto = (Photo)((EventCommandParameter<object, RoutedEventArgs>)param).CustomParameter;
                // ElementAt(1) throws ArgumentOutOfRangeException when PanelList has fewer than
                // two entries, and the general handler logs it.
                if (tempphoto != null && PanelList.ElementAt(1) != null)
                {
                    // Position 1 of PanelList holds a keyed collection of sibling view models. The
                    // entry under "ContactsEnlargeViewModel" receives the photo's medium-size
                    // source, the Photo itself, title, description and tags.
                    object obj = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> col = (ObservableCollection<CustomCollection>)obj;
                    // FirstOrDefault gives null when no entry has that key. The following GetType
                    // call then throws, so nothing is updated and the error is logged.
                    AggregateTileBaseViewModel aggtile = col.Where(temp => temp.Key.ToString() == "ContactsEnlargeViewModel").Select(temp => temp.Value).FirstOrDefault();
                    Type type = aggtile.GetType();
                    ((ContactsEnlargeViewModel)aggtile).SourcePath = tempphoto.Medium500Source.ToString();
                    ((ContactsEnlargeViewModel)aggtile).DownloadPath = tempphoto;
                    ((ContactsEnlargeViewModel)aggtile).Title = tempphoto.Title.ToString();
                    ((ContactsEnlargeViewModel)aggtile).Description = tempphoto.PhotoDescription.ToString();
                    ((ContactsEnlargeViewModel)aggtile).Tags = tempphoto.PhotoTags.ToString();
                    // InitialiseRightSideView is found by name through reflection and called with
                    // no arguments. This happens only after every field above is set, so the
                    // enlarged view reads the new photo's values.
                    type.GetMethod("InitialiseRightSideView").Invoke(aggtile, null);
                    obj = null;
                    col = null;
                    aggtile = null;
                }
            }
            catch (ArgumentNullException argExp)
            {
                CLog.writeException(argExp.Message, "EnlargeViewMethod", argExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "EnlargeViewMethod", exp);
            }
        }

        /// <summary>
        /// On Slideshow button clicked event, setting the params in FlickrViewModel page locally i.e Aggregation View~
        /// that is changing the Paneslist(0) to flickrViewModel and calling the InitialiseView methodof flickrViewModel,
        /// and displays the images related to this View
        /// </summary>
        private void ContactsSlideViewMethod()
        {
            try
            {
                // Hands the first photo's medium source to the slideshow view model. It then
                // widens the FlickrViewModel rectangle to the primary screen width, passing false
                // as the second argument.
                if (PanelList.ElementAt(1) != null)
                {
                    object obj = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> col = (ObservableCollection<CustomCollection>)obj;
                    AggregateTileBaseViewModel aggtile = col.Where(temp => temp.Key.ToString() == "ContactsSlideshowViewModel").Select(temp => temp.Value).FirstOrDefault();
                    // PhotostreamCollection1[0] throws ArgumentOutOfRangeException when no photos
                    // are loaded. The general handler logs it, and the slideshow is not started.
                    Type type = aggtile.GetType();
                    ((ContactsSlideshowViewModel)aggtile).SourcePath = this.PhotostreamCollection1[0].Medium500Source;
                    type.GetMethod("InitialiseRightSideView").Invoke(aggtile, null);

                    // The same keyed collection also holds the FlickrViewModel. It receives the
                    // primary monitor width in pixels from Windows Forms SystemInformation.
                    aggtile = col.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => temp.Value).FirstOrDefault();
                    int WidthRectangle = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                    ((FlickrViewModel)aggtile).SetRectangleWidth(WidthRectangle, false);
                    obj = null;
                }
            }
            catch (ArgumentNullException argExp)
            {
                CLog.writeException(argExp.Message, "ContactsSlideViewMethod", argExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "ContactsSlideViewMethod", exp);
            }
        }

        /// <summary>
        /// Checks whether the NetService Status is OK
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns>returns the bool value of the NetService accessing status</returns>
        public bool XmlStatus(XmlDocument xmlDoc)
        {
            // Reads the stat attribute of the root rsp element. With several rsp nodes the last
            // one wins. With none, stat stays empty and the result is false. A missing stat
            // attribute throws a NullReferenceException, which is logged before returning false.
            try
            {
                //respectively taking rsp node list
                XmlNodeList xmlnode = xmlDoc.SelectNodes("/rsp");
                string stat = string.Empty;

                //Checking Status 
                foreach (XmlNode xmltemp in xmlnode)
                {
                    stat = xmltemp.Attributes["stat"].Value.ToString();
                }
                // Only the exact lowercase string "ok" counts as success; "fail" or any other
                // value returns false.
                if (stat == "ok")
                {
                    return true; //If status is ok returns true
                }
                else
                {
                    return false;
                }
            }
            catch (XmlException xmlExp)
            {
                CLog.writeException(xmlExp.Message, "XmlStatus", xmlExp);
                return false;
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "XmlStatus", exp);
                return false;
            }
        }

        /// <summary>
        /// Gets the contacts photo and sets in Observablecollection
        /// </summary>
        /// <param name="user_id"></param>
        public void Flickr_GetContactsPhoto(string user_id, int pagenum = 1)
        {
            // Called from DoWork1 on the worker thread. It fetches one page of up to five photos
            // for user_id, then makes two more fAPI calls per photo, for sizes and info. Each
            // finished Photo is queued onto the UI thread as soon as it is built.
            try
            {
                //api link for getting all contacts(ie, user id) images
                string url = "https://api.flickr.com/services/rest/?api_key=";
                //intialising new Observablecollection every time for objects of Photo
                obsCollectionPhotostream1 = new ObservableCollection<Photo>();
                // The signature input is the secret followed by each parameter name and value in
                // alphabetical order of name, matching the query parameters below. Its hash from
                // fAPI.GetMD5Hash is sent as api_sig, so any change to the query needs the same
                // change here.
                string api_sig = FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "auth_token" + FlickrVariables.Token + "methodflickr.people.getPhotospage" + pagenum + "per_page5user_id" + user_id; //API signing
                url += FlickrVariables.ApiKey + "&user_id=" + user_id + "&page=" + pagenum + "&per_page=5&auth_token=" + FlickrVariables.Token + "&method=flickr.people.getPhotos&api_sig=" + fAPI.GetMD5Hash(api_sig);

                // FlickrVariables.NetStatus is read right after this call to choose between the
                // offline path and parsing the reply.
                string Contents = fAPI.MakeWebRequest(url); // makes a http request and fetches the result in xml format

                #region NetStatus false condition
                // Offline path: the paging values drop to the string "0" and both collections are
                // emptied. Later integer conversions of Total and Pages therefore read 0.
                if (!FlickrVariables.NetStatus)
                {
                    FlickrVariables.Page = "0";
                    FlickrVariables.Pages = "0";
                    FlickrVariables.Perpage = "0";
                    FlickrVariables.Total = "0";

                    if (obsCollectionPhotostream1.Count > 0)
                    {
                        obsCollectionPhotostream1.Clear();
                    }
                    obsCollectionPhotostream.Clear();
                    NoContactsToolTip = fAPI.RetrieveCultureInfo("NetConnectionMsg");

                    //bool values for displaying the lowerlevel tile depending upon the params
                    ViewNoContacts = Visibility.Visible;
                    // Slot 0 of the aggregate's PanelList is only rewritten while this screen's
                    // ProcessFlag is active, so another screen that has taken over the flag is
                    // left in place.
                    if (FlickrVariables.ProcessFlag == "Contact")
                    {
                        m_AggregateViewModel.PanelList[0] = this;
                    }
                }
                #endregion
                #region NetStatus True Condition
                else
                {
                    //xml data pasring
                    XmlDocument doc = new XmlDocument();
                    // LoadXml throws XmlException on a malformed reply. The XmlException handler
                    // logs it and the photo collection stays empty.
                    doc.LoadXml(Contents);

                    //checking xmlstatus method
                    bool IsStatus = XmlStatus(doc);
                    // Any status other than "ok" leaves the new photo collection empty without
                    // logging anything.
                    if (IsStatus)
                    {
                        //rsp node --> page nodes initialisation
                        XmlNodeList photosAttr = doc.SelectNodes("/rsp/photos");
                        // With several photos elements, the last one's paging values are kept. A
                        // missing attribute throws and ends the whole load.
                        foreach (XmlNode node in photosAttr)
                        {
                            //getting values for pagination
                            FlickrVariables.Page = node.Attributes["page"].Value.ToString();
                            FlickrVariables.Pages = node.Attributes["pages"].Value.ToString();
                            FlickrVariables.Perpage = node.Attributes["perpage"].Value.ToString();
                            FlickrVariables.Total = node.Attributes["total"].Value.ToString();
                        }

                        //rsp-->photo nodes initialisation
                        XmlNodeList photolist = doc.SelectNodes("/rsp/photos/photo");

                        //workaround for developing RelayCommand for delegates, above code contains all the data process
                        foreach (XmlNode node in photolist)
                        {
                            // tempPhoto is declared inside the loop, so each queued delegate
                            // captures its own Photo instead of the one from the last iteration.
                            Photo tempPhoto = new Photo();
                            {
                                tempPhoto.Id = node.Attributes["id"].Value.ToString();   //id of images
                                // NetStatus is read again after each per-photo sizes request. When
                                // it is false, the page totals are zeroed and the offline view is
                                // shown, and the loop moves on to the next photo node without
                                // adding this one.
                                var ObjPhotoSize = fAPI.GetPhotoSizes(tempPhoto.Id);       //getting photo sizes of the images via image id

                                #region NetStatus
                                if (!FlickrVariables.NetStatus)
                                {
                                    FlickrVariables.Page = "0";
                                    FlickrVariables.Pages = "0";
                                    FlickrVariables.Perpage = "0";
                                    FlickrVariables.Total = "0";
                                    workerdelegate OperationOnUIThread = delegate()
                                    {
                                        if (obsCollectionPhotostream1.Count > 0)
                                        {
                                            obsCollectionPhotostream1.Clear();
                                        }
                                    };
                                    // The clear runs on the UI thread at Input priority. The
                                    // tooltip and visibility setters after it run on the calling
                                    // worker thread straight away.
                                    _dispatcher.BeginInvoke(DispatcherPriority.Input, OperationOnUIThread);
                                    NoContactsToolTip = fAPI.RetrieveCultureInfo("NetConnectionMsg");
                                    ViewNoContacts = Visibility.Visible;
                                    ViewMyContacts = Visibility.Hidden;
                                    ViewMyImages = Visibility.Hidden;
                                    if (FlickrVariables.ProcessFlag == "Contact")
                                    {
                                        m_AggregateViewModel.PanelList[0] = this;
                                    }
                                }
                                #endregion
                                #region NetworkStatus
                                else
                                {
                                    //Different sizes from the photo sizes get assigned to individual variables
                                    for (int i = 0; i < ObjPhotoSize.Count; i++)
                                    {
                                        // Each size entry is matched by its exact label. Any label
                                        // outside the six named ones lands in the Original fields,
                                        // so when several such labels occur, the last one in the
                                        // list wins.
                                        if (ObjPhotoSize[i].Label == "Square")
                                        {
                                            tempPhoto.SquareSource = ObjPhotoSize[i].Source;
                                            tempPhoto.SquareWidth = ObjPhotoSize[i].Width;
                                            tempPhoto.SquareHeight = ObjPhotoSize[i].Height;
                                        }
                                        else if (ObjPhotoSize[i].Label == "Thumbnail")
                                        {
                                            tempPhoto.ThumbSource = ObjPhotoSize[i].Source;
                                            tempPhoto.ThumbWidth = ObjPhotoSize[i].Width;
                                            tempPhoto.ThumbHeight = ObjPhotoSize[i].Height;
                                        }
                                        else if (ObjPhotoSize[i].Label == "Small")
                                        {
                                            tempPhoto.SmallSource = ObjPhotoSize[i].Source;
                                            tempPhoto.SmallWidth = ObjPhotoSize[i].Width;
                                            tempPhoto.SmallHeight = ObjPhotoSize[i].Height;
                                        }
                                        else if (ObjPhotoSize[i].Label == "Medium")
                                        {
                                            tempPhoto.Medium500Source = ObjPhotoSize[i].Source;
                                            tempPhoto.Medium500Width = ObjPhotoSize[i].Width;
                                            tempPhoto.Medium500Height = ObjPhotoSize[i].Height;
                                        }
                                        else if (ObjPhotoSize[i].Label == "Medium 640")
                                        {
                                            tempPhoto.Medium640Source = ObjPhotoSize[i].Source;
                                            tempPhoto.Medium640Width = ObjPhotoSize[i].Width;
                                            tempPhoto.Medium640Height = ObjPhotoSize[i].Height;
                                        }
                                        else if (ObjPhotoSize[i].Label == "Large")
                                        {
                                            tempPhoto.LargeSource = ObjPhotoSize[i].Source;
                                            tempPhoto.LargeWidth = ObjPhotoSize[i].Width;
                                            tempPhoto.LargeHeight = ObjPhotoSize[i].Height;
                                        }
                                        else
                                        {
                                            tempPhoto.OriginalSource = ObjPhotoSize[i].Source;
                                            tempPhoto.OriginalWidth = ObjPhotoSize[i].Width;
                                            tempPhoto.OriginalHeight = ObjPhotoSize[i].Height;
                                        }

                                    }
                                    //getting photo information(specially description) by its id
                                    List<PhotoInfo> ObjPhotoInfo = fAPI.GetPhotoInfo(tempPhoto.Id);
                                    // Only the first PhotoInfo is used. An empty list throws
                                    // ArgumentOutOfRangeException, which the general handler logs,
                                    // and the remaining photos of the page are skipped.
                                    tempPhoto.PhotoDescription = ObjPhotoInfo[0].Description;
                                    tempPhoto.PhotoTags = ObjPhotoInfo[0].Tags;

                                    //other attributes of the node of image (ie, photo node)
                                    tempPhoto.Owner = node.Attributes["owner"].Value.ToString();
                                    // Every photo node needs owner, secret, server, farm, title,
                                    // ispublic, isfamily and isfriend. A missing attribute throws
                                    // a NullReferenceException, and the load stops at that photo.
                                    tempPhoto.Secret = node.Attributes["secret"].Value.ToString();
                                    tempPhoto.Server = node.Attributes["server"].Value.ToString();
                                    tempPhoto.Farm = node.Attributes["farm"].Value.ToString();
                                    tempPhoto.Title = node.Attributes["title"].Value.ToString();
                                    tempPhoto.IsPublic = node.Attributes["ispublic"].Value.ToString();
                                    tempPhoto.IsFamily = node.Attributes["isfamily"].Value.ToString();
                                    tempPhoto.IsFriend = node.Attributes["isfriend"].Value.ToString();


                                    // ISYourStream marks photos whose requested user_id equals
                                    // FlickrVariables.Nsid.
                                    if (FlickrVariables.Nsid == user_id)
                                    {
                                        tempPhoto.ISYourStream = true;
                                    }
                                    else
                                    {
                                        tempPhoto.ISYourStream = false;
                                    }

                                    //Obseravablecollection initialised for each image, and renewed for each contact click
                                    workerdelegate OperationOnUIThread = delegate()
                                    {
                                        // Runs on the UI thread. Raising the
                                        // PhotostreamCollection1 change here also tells bindings
                                        // about the new instance swapped in at the start of the
                                        // call.
                                        obsCollectionPhotostream1.Add(tempPhoto);
                                        //OnPropertyChanged Event of obsCollectionPhotostream --> corresponds to the whole set of all Contacts
                                        this.OnPropertyChanged("PhotostreamCollection1");
                                        if (obsCollectionPhotostream1.Count > 0)
                                        {
                                            /*bool values for displaying the tile i.e, changes propagates up thus reflecting the view
                                             in RightSideSubView UserControl  */
                                            ViewMyImages = Visibility.Visible;
                                            ViewNoImages = Visibility.Collapsed;
                                            ViewSlideshowBtn = Visibility.Visible;
                                        }
                                        else
                                        {
                                            ViewMyImages = Visibility.Collapsed;
                                            ViewNoImages = Visibility.Visible;
                                            ViewSlideshowBtn = Visibility.Hidden;
                                        }
                                        if (FlickrVariables.ProcessFlag == "Contact")
                                        {
                                            m_AggregateViewModel.PanelList[0] = this;
                                        }
                                    };
                                    // Each photo is queued separately, so photos appear one by one
                                    // as their sizes and info arrive, not when the whole page is
                                    // done.
                                    _dispatcher.BeginInvoke(DispatcherPriority.Input, OperationOnUIThread);
                                }
                                #endregion
                            }
                        }
                    }
                }
                #endregion
            }
            catch (XmlException xmlExp)
            {
                CLog.writeException(xmlExp.Message, "Flickr_GetContactsPhoto", xmlExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "Flickr_GetContactsPhoto", exp);
            }
        }

        /// <summary>
        /// Gets the contacts list
        /// </summary>
        public void Flickr_ContactsPhoto(int pagenum = 1)
        {
            // Called from DoWork with the one-based page number. It fetches one page of up to five
            // contacts for the auth token, fills the FlickrVariables paging strings from the
            // contacts element, and queues each Contacts item onto the UI thread.
            try
            {
                string buddyIcon = string.Empty;
                string url = "https://api.flickr.com/services/rest/?api_key=";
                // The signature input lists api_key, auth_token, method, page and per_page in
                // alphabetical order after the secret. For example, pagenum 2 puts "page2" into
                // this string and page=2 into the query.
                string api_sig = FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "auth_token" + FlickrVariables.Token + "methodflickr.contacts.getListpage" + pagenum + "per_page5";
                url += FlickrVariables.ApiKey + "&auth_token=" + FlickrVariables.Token + "&method=flickr.contacts.getList&per_page=5&page=" + pagenum + "&api_sig=" + fAPI.GetMD5Hash(api_sig);

                //makes a http request and fetches the result in xml format
                string Contents = fAPI.MakeWebRequest(url);

                #region NetStatus False condition
                // Unlike the photo loader, this offline path leaves ViewNoContacts unchanged.
                // DoWork sets it after the call from the contact count.
                if (!FlickrVariables.NetStatus)
                {
                    FlickrVariables.Page = "0";
                    FlickrVariables.Pages = "0";
                    FlickrVariables.Perpage = "0";
                    FlickrVariables.Total = "0";
                    if (obsCollectionPhotostream.Count > 0)
                    {
                        obsCollectionPhotostream.Clear();
                    }
                    NoContactsToolTip = fAPI.RetrieveCultureInfo("NetConnectionMsg");
                    if (FlickrVariables.ProcessFlag == "Contact")
                    {
                        m_AggregateViewModel.PanelList[0] = this;
                    }
                }
                #endregion
                #region NetStatus True Condition
                else
                {
                    //parsing of XML data
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(Contents);
                    //checking xml status function
                    bool IsStatus = XmlStatus(doc);
                    if (IsStatus)
                    {
                        XmlNodeList contactAttr = doc.SelectNodes("/rsp/contacts");
                        foreach (XmlNode node in contactAttr)
                        {
                            // These strings feed DoWork, which converts Total and Pages to
                            // integers to set totalItems and the paging buttons.
                            FlickrVariables.Page = node.Attributes["page"].Value.ToString();
                            FlickrVariables.Pages = node.Attributes["pages"].Value.ToString();
                            FlickrVariables.Perpage = node.Attributes["perpage"].Value.ToString();
                            FlickrVariables.Total = node.Attributes["total"].Value.ToString();
                        }

                        XmlNodeList contactlist = doc.SelectNodes("/rsp/contacts/contact");
                        //workaround for developing RelayCommand for delegates, above code contains all the data process
                        foreach (XmlNode node in contactlist)
                        {
                            Contacts tempContact = new Contacts();
                            // Each listed attribute must exist on the contact node. The first
                            // missing one throws and ends the loop, keeping only the contacts
                            // already queued.
                            tempContact.Nsid = node.Attributes["nsid"].Value.ToString();
                            tempContact.Username = node.Attributes["username"].Value.ToString();
                            tempContact.Iconserver = node.Attributes["iconserver"].Value.ToString();
                            tempContact.Iconfarm = node.Attributes["iconfarm"].Value.ToString();
                            tempContact.Ignored = node.Attributes["ignored"].Value.ToString();
                            tempContact.Realname = node.Attributes["realname"].Value.ToString();
                            tempContact.Friend = node.Attributes["friend"].Value.ToString();
                            tempContact.Family = node.Attributes["family"].Value.ToString();
                            tempContact.Path_alias = node.Attributes["path_alias"].Value.ToString();
                            tempContact.Loacation = node.Attributes["location"].Value.ToString();
                            //getting images for contacts
                            if (Convert.ToInt32(tempContact.Iconserver) > 0)
                            {
                                // Iconserver is parsed as an integer. A positive value builds the
                                // contact's own buddy icon address from farm, server and nsid,
                                // while 0 selects the shared default icon. A non-numeric value
                                // throws FormatException, which ends the load.
                                buddyIcon = "http://farm" + tempContact.Iconfarm + ".static.flickr.com/" + tempContact.Iconserver + "/buddyicons/" + tempContact.Nsid + ".jpg";
                            }
                            else
                            {
                                buddyIcon = "http://www.flickr.com/images/buddyicon.jpg";
                            }
                            tempContact.ProfileImage = buddyIcon;
                            //ObservableCollection for each contacts, not always need of this, becoz, task is performed in contact
                            //view model, nothing to do with the ui elements.

                            workerdelegate OperationOnUIThread = delegate()
                            {
                                // Adds on the UI thread and raises PhotostreamCollection again so
                                // bindings refresh. The contact list grows one item at a time.
                                obsCollectionPhotostream.Add(tempContact);
                                //OnPropertyChanged Event of obsCollectionPhotostream --> corresponds to the whole set of all Contacts
                                this.OnPropertyChanged("PhotostreamCollection");
                                if (obsCollectionPhotostream.Count > 0)
                                {
                                    /*bool values for displaying the tile i.e, changes propagates up thus reflecting the view
                                     in RightSideSubView UserControl  */
                                    ViewMyContacts = Visibility.Visible;
                                    ViewNoContacts = Visibility.Hidden;
                                }
                                else
                                {
                                    ViewPagination = Visibility.Hidden;
                                    this.OnPropertyChanged("ViewPagination");
                                    ViewMyContacts = Visibility.Collapsed;
                                    ViewNoContacts = Visibility.Visible;
                                }
                                if (FlickrVariables.ProcessFlag == "Contact")
                                {
                                    m_AggregateViewModel.PanelList[0] = this;
                                }
                            };
                            // Input priority keeps the additions behind the Clear that
                            // InitialiseRightSideView queued earlier at the same priority.
                            _dispatcher.BeginInvoke(DispatcherPriority.Input, OperationOnUIThread);
                        }
                    }
                }
                #endregion
            }
            catch (XmlException xmlExp)
            {
                CLog.writeException(xmlExp.Message, "Flickr_ContactsPhoto", xmlExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "Flickr_ContactsPhoto", exp);
            }
        }

        /// <summary>
        /// This method accesses flickr api for getting the data of search images and other params, here by using
        /// the predefined urls with api key and api_sig(MD5 hashed secret key string)
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                workerdelegate OperationOnUIThread = delegate()
                {                
                        // Queued before the worker starts. Later additions are queued on the same
                        // dispatcher at the same Input priority, so this Clear runs before any
                        // contact of the new page is added.
                        obsCollectionPhotostream.Clear();
                   
                };
                _dispatcher.BeginInvoke(DispatcherPriority.Input, OperationOnUIThread);
                //bool values for displaying the lowerlevel tile depending upon the params
                if (worker == null)
                {
                    // Only one contacts load runs at a time; while a worker exists, this call only
                    // queues the Clear. ProcessFlag "Contact" lets the loaders and the completion
                    // handler put this view model into PanelList slot 0.
                    FlickrVariables.ProcessFlag = "Contact";
                    FirstToolTip = fAPI.RetrieveCultureInfo("First");
                    PrevToolTip = fAPI.RetrieveCultureInfo("Previous");
                    NextToolTip = fAPI.RetrieveCultureInfo("Next");
                    LastToolTip = fAPI.RetrieveCultureInfo("Last");
                    OfToolTip = " " + fAPI.RetrieveCultureInfo("OF") + " ";
                    ToToolTip = " " + fAPI.RetrieveCultureInfo("TO") + " ";
                    NoContactsToolTip = fAPI.RetrieveCultureInfo("NoContacts");
                    ViewPagination = Visibility.Hidden;
                    this.OnPropertyChanged("ViewPagination");
                    ViewNoContacts = Visibility.Hidden;
                    // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised through
                    // the synchronization context captured by RunWorkerAsync, which is the UI
                    // thread when a command or the view starts the load.
                    worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(DoWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                    worker.RunWorkerAsync();
                }
            }
            catch (InvalidOperationException invExp)
            {
                CLog.writeException(invExp.Message, "InitialiseRightSideView", invExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "InitialiseRightSideView", exp);
            }
        }
        /// <summary>
        /// Stores the click parameter in Param and starts a worker running DoWork1. Clicks are
        /// ignored while PaginationProgress is set. The worker field is replaced whether or not
        /// another worker already exists.
        /// </summary>
        public void InitialiseView(object param)
        {
            try
            {
                if (!PaginationProgress)
                {
                    Param = param;
                    NoImagesToolTip = fAPI.RetrieveCultureInfo("NoImages");
                    SlideshowToolTip = fAPI.RetrieveCultureInfo("Slideshow");

                    worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(DoWork1);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                    worker.RunWorkerAsync();
                }
            }
            catch (ArgumentNullException argExp)
            {
                CLog.writeException(argExp.Message, "InitialiseView", argExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "InitialiseView", exp);
            }
        }

        /// <summary>
        /// Back Button Click Event, changing locally the FlickrViewModel and RightSideSubview control,by assigning the
        /// view of Paneslist(0) to the previous images, and setting the bool values for the tile to displaying
        /// </summary>
        public void InitialiseRightSideViewBack()
        {
            // PhotostreamCollection is null only after Dispose or an explicit null assignment.
            // Normally this call just puts this view model, with its loaded contacts, back into
            // PanelList slot 0; otherwise it starts a fresh load.
            try
            {
                //Changing the Local variable PanelList to previous images
                if (PhotostreamCollection != null)
                {
                    FlickrVariables.ProcessFlag = "Contact";
                    m_AggregateViewModel.PanelList[0] = this;
                }
                else
                {
                    InitialiseRightSideView();
                }
            }
            catch (InvalidOperationException invExp)
            {
                CLog.writeException(invExp.Message, "InitialiseRightSideViewBack", invExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "InitialiseRightSideViewBack", exp);
            }
        }

        /// <summary>
        /// Event handler for ProgressBar control to remove after the task getting completed
        /// </summary>
        public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Hides the progress bar and releases the worker so InitialiseRightSideView may
                // start another. It then raises ViewPagination, whose setter does not notify, so
                // values set inside DoWork reach the view.
                SetProgressBarVisibility(false);
                worker = null;
                if (FlickrVariables.ProcessFlag == "Contact")
                {
                    m_AggregateViewModel.PanelList[0] = this;
                }
                this.OnPropertyChanged("ViewPagination");
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "worker_RunWorkerCompleted", exp);
            }
        }

        /// <summary>
        /// Sets the progress bar visibiity dependent upon the parameter sent
        /// </summary>
        public void SetProgressBarVisibility(bool isvisible)
        {
            try
            {
                // PanelList.Count > 0 does not ensure a second entry. With exactly one entry,
                // ElementAt(1) throws ArgumentOutOfRangeException, which has its own handler.
                if (PanelList != null && PanelList.Count > 0 && PanelList.ElementAt(1) != null)
                {
                    object obj = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> col = (ObservableCollection<CustomCollection>)obj;
                    FlickrViewModel aggtile = (FlickrViewModel)col.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => temp.Value).FirstOrDefault();
                    if (aggtile != null)
                    {
                        // Sets the visibility field on every entry keyed "FlickrViewModel", then
                        // calls MakeProgressBarVisibile on the first one found.
                        foreach (var data in col)
                        {
                            if (data.Key == "FlickrViewModel")
                            {
                                if (isvisible)
                                {
                                    ((FlickrViewModel)data.Value).visibility = Visibility.Visible;
                                }
                                else
                                {
                                    ((FlickrViewModel)data.Value).visibility = Visibility.Hidden;
                                }
                            }
                        }

                        aggtile.MakeProgressBarVisibile(isvisible);
                    }
                    obj = null;
                    aggtile = null;
                }
            }
            catch (ArgumentNullException argExp)
            {
                CLog.writeException(argExp.Message, "SetProgressBarVisibility", argExp);
            }
            catch (ArgumentOutOfRangeException argOut)
            {
                CLog.writeException(argOut.Message, "SetProgressBarVisibility", argOut);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "SetProgressBarVisibility", exp);
            }
        }
        /// <summary>
        /// Worker-thread handler for a contacts page. It marks loading, fetches page Start, then
        /// derives totalItems and the paging buttons from the FlickrVariables strings.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                SetProgressBarVisibility(true);
                PaginationProgress = true;
                //Methods for recieving all the contacts existed with its own user id and very essential informations
                Flickr_ContactsPhoto(Start);
                // Converting the "0" written by the offline path gives 0, and a null Total also
                // gives 0. A non-numeric string throws FormatException and skips the rest of this
                // handler.
                totalItems = Convert.ToInt32(FlickrVariables.Total);

                // Contacts are added through queued dispatcher calls, so this count includes only
                // the items the UI thread has already added.
                if (obsCollectionPhotostream.Count > 0)
                {
                    ViewMyContacts = Visibility.Visible;
                    ViewNoContacts = Visibility.Hidden;
                }
                else
                {
                    ViewPagination = Visibility.Hidden;
                    this.OnPropertyChanged("ViewPagination");
                    ViewMyContacts = Visibility.Collapsed;
                    ViewNoContacts = Visibility.Visible;
                }
                //if the number of items is greater than the count, that is the total Pages greater than zero
                //we need to display the continue with ">" symbol, that is nextccommand to 
                //get visible to take the of the total pages;
                if (Convert.ToInt32(FlickrVariables.Pages) > 0)
                {
                    // Worked cases: with Pages 3 and start 0, pagination and Next/Last show. With
                    // Pages 3 and start 2, the next check hides Next/Last. With Pages 1, all four
                    // buttons hide.
                    ViewPagination = Visibility.Visible;
                    NextLastButtonEnabled =  Visibility.Visible;
                }
                //for checking the pages count, if the total pages are equal to array of pages in xml,
                //then next, and last buttons should be disabled, i.e the array of index
                if (Convert.ToInt32(FlickrVariables.Pages) == start + 1)
                {
                    NextLastButtonEnabled = Visibility.Hidden;
                }
                //for checking if the pages count is equal to one, then disable all the buttons like,
                //next,last, first and pre, as we only have one set of items, ie images in respect to a user.
                if (Convert.ToInt32(FlickrVariables.Pages) == 1)
                {
                    FirstPrevButtonEnabled = Visibility.Hidden;
                    NextLastButtonEnabled = Visibility.Hidden;
                }
                //finally we need the property to get changed of the variables
                this.OnPropertyChanged("Start");
                this.OnPropertyChanged("StartItem");
                this.OnPropertyChanged("End");
                this.OnPropertyChanged("TotalItems");
                IsVisible = false;
                // Clearing the flag lets the paging commands and InitialiseView act again.
                PaginationProgress = false;
                if (FlickrVariables.ProcessFlag == "Contact")
                {
                    m_AggregateViewModel.PanelList[0] = this;
                }
            }
            catch (ArgumentNullException argExp)
            {
                CLog.writeException(argExp.Message, "DowWork", argExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "DowWork", exp);
            }
        }

        /// <summary>
        /// Worker-thread handler for a contact click. It clears the photo list, resolves the user
        /// id and loads page 1 of that user's photos, then sets the image visibility flags.
        /// </summary>
        public void DoWork1(object sender, DoWorkEventArgs e)
        {
            try
            {
                string user_id = string.Empty;
                SetProgressBarVisibility(true);
                PaginationProgress = true;
                //passing the selected(or first image) image data to get all the new informations for the image
                workerdelegate OperationOnUIThread = delegate()
                {
                    if (obsCollectionPhotostream1 != null && obsCollectionPhotostream1.Count > 0)
                    {
                        obsCollectionPhotostream1.Clear();
                    }
                };
                // Queued before Flickr_GetContactsPhoto runs, so it executes ahead of the photo
                // additions that call queues.
                _dispatcher.BeginInvoke(DispatcherPriority.Input, OperationOnUIThread);
                // Param must be an EventCommandParameter whose CustomParameter is a string.
                // user_id is still empty at this point, so the fallback to the first contact's
                // Nsid applies whenever Param is null; with no contacts, an empty user id is sent.
                if (Param != null)
                {
                    user_id = (string)((EventCommandParameter<object, RoutedEventArgs>)Param).CustomParameter;
                }
                else if (user_id == "" && PhotostreamCollection.Count > 0)
                {
                    user_id = PhotostreamCollection[0].Nsid;
                }
                // Always requests page 1. The photo list has no paging of its own in this class.
                Flickr_GetContactsPhoto(user_id, 1);
                
                #region NetStatus
                // Offline after the photo request: both lists are cleared on the UI thread and
                // every content flag, pagination and the slideshow button are hidden, leaving only
                // the network message.
                if (!FlickrVariables.NetStatus)
                {
                    FlickrVariables.Page = "0";
                    FlickrVariables.Pages = "0";
                    FlickrVariables.Perpage = "0";
                    FlickrVariables.Total = "0";
                    workerdelegate OperationOnUIThread1 = delegate()
                    {
                        if (obsCollectionPhotostream1.Count > 0)
                        {
                            obsCollectionPhotostream1.Clear();
                        }
                        if (obsCollectionPhotostream.Count > 0)
                        {
                            obsCollectionPhotostream.Clear();
                        }
                    };
                    _dispatcher.BeginInvoke(DispatcherPriority.Input, OperationOnUIThread1);
                    NoContactsToolTip = fAPI.RetrieveCultureInfo("NetConnectionMsg");
                    ViewNoContacts = Visibility.Visible;
                    ViewMyContacts = Visibility.Hidden;
                    ViewMyImages = Visibility.Hidden;
                    ViewPagination = Visibility.Hidden;
                    ViewSlideshowBtn = Visibility.Hidden;
                    if (FlickrVariables.ProcessFlag == "Contact")
                    {
                        m_AggregateViewModel.PanelList[0] = this;
                    }
                }
                #endregion
                #region NetStatus Condition
                else if (obsCollectionPhotostream1.Count > 0)
                {
                    // As with contacts, this count reflects only the photos already added on the
                    // UI thread when the line runs.
                    ViewMyImages = Visibility.Visible;
                    ViewNoImages = Visibility.Collapsed;
                    ViewSlideshowBtn = Visibility.Visible;
                }
                else
                {
                    ViewMyImages = Visibility.Collapsed;
                    ViewNoImages = Visibility.Visible;
                    ViewSlideshowBtn = Visibility.Hidden;
                }
                #endregion
                PaginationProgress = false;
            }
            catch (ArgumentNullException argExp)
            {
                CLog.writeException(argExp.Message, "DowWork1", argExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "DowWork1", exp);
            }
        }

        public void Dispose()
        {
            try
            {
                // Disposes the worker without cancelling it, then drops both collections and the
                // aggregate reference. Later calls that touch them reach null references, which
                // their own handlers log.
                if (worker != null)
                {
                    worker.Dispose();
                }
                obsCollectionPhotostream = null;
                obsCollectionPhotostream1 = null;
                m_AggregateViewModel = null;
            }
            catch (ArgumentNullException argExp)
            {
                CLog.writeException(argExp.Message, "Dispose", argExp);
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "Dispose", exp);
            }
        }
        #endregion
    }
}
