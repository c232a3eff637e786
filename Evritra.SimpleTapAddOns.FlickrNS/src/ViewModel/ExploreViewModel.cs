/*
 * Loads a Flickr Explore (interestingness) photo list for a chosen date, one page at a time, and
 * pages through it. A BackgroundWorker runs the load while photos are added to a shared static
 * collection on the UI dispatcher. Paging commands move two zero-based counters and start a new
 * load. The owner's PanelList[0] is set to this instance so the view shows it. Entries in
 * PanelList element 1, found by string key, are driven for the enlarged view, the slideshow and
 * the progress bar. A date picked during a load is queued in reloadPending and loaded once the
 * worker completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Xml;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Pagination state lives in start (zero-based page index), startItem (zero-based index of the
    /// page's first photo), totalItems (taken from the last response's total) and itemCount (page
    /// size, FlickrVariables.PageLimit); the commands change these and then call
    /// InitialiseRightSideView.
    /// </summary>
    public class ExploreViewModel : AggregateTileBaseViewModel, IDisposable
    {
        /// <summary>
        /// Owner view model; assigning this instance to its PanelList[0] is how each load or back
        /// action puts the explore view on screen, so the parameterised constructor must supply it.
        /// </summary>
        private AggregateTileBaseViewModel m_AggregateTileViewModel;
        /// <summary>
        /// Non-null only while a load runs; InitialiseRightSideView starts a new load only when it
        /// is null, and worker_RunWorkerCompleted sets it back to null.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// Set by StartDate when a date is picked while a load runs; worker_RunWorkerCompleted
        /// clears it and starts one more load so the newest date is fetched.
        /// </summary>
        private bool reloadPending;
        /// <summary>
        /// Dispatcher that photo additions and collection clears are marshalled to, because DoWork
        /// and Flickr_Explore run on the worker thread while the collection is bound to the UI.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Used here only to read localised strings through RetrieveCultureInfo; Flickr_Explore
        /// makes its requests through its own local FlickrAPI instance.
        /// </summary>
        private Model.FlickrAPI objApi = new Model.FlickrAPI();
        /// <summary>
        /// Starts hidden and is made visible by DoWork once a response reports at least one page;
        /// it is hidden again when the total is zero.
        /// </summary>
        private Visibility viewSlideshowBtn = Visibility.Hidden;
        public Visibility ViewSlideshowBtn
        {
            get { return viewSlideshowBtn; }
            set
            {
                viewSlideshowBtn = value;
                OnPropertyChanged("ViewSlideshowBtn");
            }
        }

        /// <summary>
        /// Parameters:-delegate for the event handler
        /// </summary>  
        private delegate void workerdelegate();
        /// <summary>
        /// LastDate property specifies date for which photos has to be loaded
        /// </summary>
        private string lastDate;
        public string LastDate
        {
            get
            {
                return lastDate;
            }
            set
            {
                lastDate = value;
                OnPropertyChanged("LastDate");
            }
        }

        /// <summary>
        /// ViewMyExplore propery specifies whether to view explore
        /// </summary>  
        private Visibility viewMyExplore;
        public Visibility ViewMyExplore
        {
            get
            {
                return viewMyExplore;
            }
            set
            {
                viewMyExplore = value;
                OnPropertyChanged("ViewMyExplore");
            }
        }

        /// <summary>
        /// Shown by DoWork when the response total is zero or the network is down, and hidden again
        /// at the start of each load.
        /// </summary>
        private Visibility viewNoPictures = Visibility.Hidden;
        public Visibility ViewNoPictures
        {
            get
            {
                return viewNoPictures;
            }
            set
            {
                viewNoPictures = value;
                OnPropertyChanged("ViewNoPictures");
            }
        }
        /// <summary>
        /// ViewDate property specifies whether to view nav control
        /// </summary>  
        private Visibility viewDate;
        public Visibility ViewDate
        {
            get
            {
                return viewDate;
            }
            set
            {
                viewDate = value;
                OnPropertyChanged("ViewDate");
            }
        }

        /// <summary>
        /// SlideshowToolTip property specifies tooltip content for slideshow button
        /// </summary>  
        private string slideshowToolTip;
        public string SlideshowToolTip
        {
            get
            {
                return slideshowToolTip;
            }
            set
            {
                slideshowToolTip = value;
                OnPropertyChanged("SlideshowToolTip");
            }
        }
        /// <summary>
        /// NoImagesToolTip  property specifies message when no images are available
        /// </summary>  
        private string noImagesToolTip;
        public string NoImagesToolTip
        {
            get
            {
                return noImagesToolTip;
            }
            set
            {
                noImagesToolTip = value;
                OnPropertyChanged("NoImagesToolTip");
            }
        }
        /// <summary>
        /// NextToolTip property specfies tooltip content for next button
        /// </summary>  
        private string nextToolTip;
        public string NextToolTip
        {
            get
            {
                return nextToolTip;
            }
            set
            {
                nextToolTip = value;
                OnPropertyChanged("NextToolTip");
            }
        }
        /// <summary>
        /// PrevToolTip property specifies tooltip content for prev button
        /// </summary>  
        private string prevToolTip;
        public string PrevToolTip
        {
            get
            {
                return prevToolTip;
            }
            set
            {
                prevToolTip = value;
                OnPropertyChanged("PrevToolTip");
            }
        }
        /// <summary>
        /// FirstToolTip property specifies tooltip content for first button
        /// </summary>  
        private string firstToolTip;
        public string FirstToolTip
        {
            get
            {
                return firstToolTip;
            }
            set
            {
                firstToolTip = value;
                OnPropertyChanged("FirstToolTip");
            }
        }
        /// <summary>
        /// LastToolTip property specifies tooltip content for Last button
        /// </summary>  
        private string lastToolTip;
        public string LastToolTip
        {
            get
            {
                return lastToolTip;
            }
            set
            {
                lastToolTip = value;
                OnPropertyChanged("LastToolTip");
            }
        }
        /// <summary>
        /// GoToolTip property specifies tooltip content for Go text
        /// </summary>  
        private string goToolTip;
        public string GoToolTip
        {
            get
            {
                return goToolTip;
            }
            set
            {
                goToolTip = value;
                OnPropertyChanged("GoToolTip");
            }
        }
        /// <summary>
        /// OfToolTip property specifies tooltip content for Of text
        /// </summary>  
        private string ofToolTip;
        public string OfToolTip
        {
            get
            {
                return ofToolTip;
            }
            set
            {
                ofToolTip = value;
                OnPropertyChanged("OfToolTip");
            }
        }
        /// <summary>
        /// ToToolTip property specifies tooltip content for To text
        /// </summary>  
        private string toToolTip;
        public string ToToolTip
        {
            get
            {
                return toToolTip;
            }
            set
            {
                toToolTip = value;
                OnPropertyChanged("ToToolTip");
            }
        }


        /// <summary>
        /// Page index, first item index, total items count and page size which are used to paginate
        /// </summary>
        private int start = 0, startItem = 0, totalItems, itemCount = FlickrVariables.PageLimit;
        /// <summary>
        /// Both navigation visibilities start hidden; the commands and DoWork change them as the
        /// page index moves, with no separate enabled flag.
        /// </summary>
        private Visibility firstPrevButtonEnabled = Visibility.Hidden;
        public Visibility FirstPrevButtonEnabled
        {
            get
            {
                return firstPrevButtonEnabled;
            }
            set
            {
                firstPrevButtonEnabled = value;
                OnPropertyChanged("FirstPrevButtonEnabled");
            }
        }
        private Visibility nextLastButtonEnabled = Visibility.Hidden;
        public Visibility NextLastButtonEnabled
        {
            get
            {
                return nextLastButtonEnabled;
            }
            set
            {
                nextLastButtonEnabled = value;
                OnPropertyChanged("NextLastButtonEnabled");
            }
        }
        /// <summary>
        /// ViewPagination property speifies whether to view pagination block
        /// </summary> 
        private Visibility viewPagination = Visibility.Hidden;
        public Visibility ViewPagination
        {
            get
            {
                return viewPagination;
            }
            // This setter raises no change notification, so every place that assigns
            // ViewPagination calls OnPropertyChanged("ViewPagination") itself; keep that pairing
            // when adding new assignments.
            set
            {
                viewPagination = value;
            }
        }
        /// <summary>
        /// PaginationProgress property specifies wheter to viw pagination progressbar
        /// </summary> 
        private bool paginationProgress;
        /// <summary>
        /// True from the start of DoWork until worker_RunWorkerCompleted; the four paging commands
        /// do nothing while it is true, so clicks during a load do not move the counters.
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
                OnPropertyChanged("PaginationProgress");
            }
        }
        #region "Properties"
        /// <returns>The <see cref="StartItem"/> property first item of current page</returns>
        public int StartItem
        {
            // One-based for display: startItem 20 is shown as 21.
            get
            {
                return startItem + 1;
            }
        }
        /// <returns>The <see cref="Start"/> property number of current page</returns>
        public int Start
        {
            // One-based page number; DoWork passes this value to Flickr_Explore as the page
            // argument, so start 0 requests page 1.
            get
            {
                return start + 1;
            }
        }
        /// <returns>The <see cref="End"/>proerty ending item of the page</returns>
        public int End
        {
            get
            {
                // Last item on the current page, clamped to the total: with itemCount 10 and
                // totalItems 45, startItem 40 gives 50, which is at least 45, so 45 is returned.
                if ((startItem + itemCount) >= totalItems)
                {
                    return totalItems;
                }
                // Full page case, for example startItem 20 with itemCount 10 gives 30.
                return (startItem + itemCount);
            }
        }
        /// <returns>The <see cref="TotalItems"/> property total no of items for the gallery</returns>
        public int TotalItems
        {
            get
            {
                return totalItems;
            }
        }
        /// <returns>The <see cref="ExploreCollection"/> observable collection which stores list of Photo class of type Photo </returns>  
        private static ObservableCollection<Photo> obsCollectionPhotostream = new ObservableCollection<Photo>();
        /// <summary>
        /// Backed by a static field, so every instance reads and replaces the same collection;
        /// setting it here changes what any other instance sees.
        /// </summary>
        public ObservableCollection<Photo> ExploreCollection
        {
            get
            {
                return ExploreViewModel.obsCollectionPhotostream;
            }
            // Assigning null (StartDate, Dispose) empties the shared field for all instances;
            // DoWork assigns a fresh collection before loading.
            set
            {
                obsCollectionPhotostream = value;
                OnPropertyChanged("ExploreCollection");
            }
        }

        #endregion

        /// <summary>
        /// Leaves the owner and dispatcher unset; loads and back actions use both, so they depend
        /// on the other constructor.
        /// </summary>
        public ExploreViewModel()
        {
        }

        /// <summary>
        /// Constructor which takes AggregateTileBaseViewModel
        /// </summary> 
        public ExploreViewModel(AggregateTileBaseViewModel AggregateTileViewModel)
        {
            try
            {
                m_AggregateTileViewModel = AggregateTileViewModel;
                // Replaces the shared static collection, so a new instance starts with no photos
                // and any earlier instance's ExploreCollection now returns this same new
                // collection.
                ExploreViewModel.obsCollectionPhotostream = new ObservableCollection<Photo>();
                // Prefers the application dispatcher so marshalled work reaches the UI thread;
                // with no WPF Application it falls back to the dispatcher of the thread running
                // the constructor.
                if (System.Windows.Application.Current != null)
                {
                    // Create the instance of dispatcher object 
                    _dispatcher = System.Windows.Application.Current.Dispatcher;
                }
                else
                {
                    // Create the instance of dispatcher object 
                    _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                }

            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the object may be left with some fields unset.
                CLog.writeException(ex.Message, "ExploreViewModel", ex, 0, null, null);
            }
        }

        /// <summary>
        /// EnlargeCommand command is used to enlarge the selected photo
        /// </summary>
        /// <returns>The <see cref="EnlargeCommand"/>command</returns>  
        private RelayCommand m_EnlargeCommand;
        public RelayCommand EnlargeCommand
        {
            get
            {
                // Created on first read and then reused, so bindings always get the same command
                // instance.
                if (m_EnlargeCommand == null)
                    m_EnlargeCommand = new RelayCommand((param) => this.EnlargeViewMethod(param));

                return m_EnlargeCommand;
            }
        }

        #region "EnlargeSlideCommand"
        /// <summary>
        /// EnlargeSlide command is used to play the photo in slideshow
        /// </summary>
        /// <returns>The <see cref="EnlargeSlideCommand"/>command</returns>  
        private RelayCommand m_EnlargeSlideCommand = null;
        public RelayCommand EnlargeSlideCommand
        {
            get
            {
                if (m_EnlargeSlideCommand == null)
                    m_EnlargeSlideCommand =
                        new RelayCommand((param) => this.EnlargeSlideViewMethod());

                return m_EnlargeSlideCommand;
            }
        }
        #endregion
        /// <summary>
        /// FirstCommand property is to load first page photos
        /// </summary> 
        private ICommand firstCommand;
        /// <summary>
        /// Jumps to page index 0, hides First/Previous, shows Next/Last and starts a load.
        /// </summary>
        public ICommand FirstCommand
        {
            get
            {
                if (firstCommand == null)
                {
                    firstCommand = new RelayCommand((param) =>
                        {
                            // Ignored while a load is running.
                            if (!PaginationProgress)
                            {
                                start = startItem = 0;
                                FirstPrevButtonEnabled = Visibility.Hidden;
                                NextLastButtonEnabled = Visibility.Visible;
                                InitialiseRightSideView();
                            }
                        }
                    );
                }
                return firstCommand;
            }
        }
        /// <summary>
        /// PreviousCommand property is to load previous page photos
        /// </summary> 
        private ICommand previousCommand;
        public ICommand PreviousCommand
        {
            get
            {
                if (previousCommand == null)
                {
                    previousCommand = new RelayCommand((param) =>
                       {
                           if (!PaginationProgress)
                           {
                               // Moves back one page; both counters move together so startItem
                               // stays start * itemCount, for example start 2 and startItem 20
                               // become 1 and 10 with itemCount 10.
                               start = start - 1;
                               startItem = startItem - itemCount;
                               // First/Previous hide only on reaching page index 0; Next/Last
                               // always reappear because a later page exists.
                               if (start == 0)
                               {
                                   FirstPrevButtonEnabled = Visibility.Hidden;
                               }
                               NextLastButtonEnabled = Visibility.Visible;
                               InitialiseRightSideView();
                           }
                       }
                   );
                }
                return previousCommand;
            }
        }
        /// <summary>
        /// NextCommand property is to load next page photos
        /// </summary> 
        private ICommand nextCommand;
        public ICommand NextCommand
        {
            get
            {
                if (nextCommand == null)
                {
                    nextCommand = new RelayCommand((param) =>
                       {
                           if (!PaginationProgress)
                           {
                               // Moves forward one page; startItem grows by itemCount so it stays
                               // start * itemCount.
                               start = start + 1;
                               startItem = startItem + itemCount;
                               // Hides Next/Last when start reaches totalItems / itemCount - 1
                               // using integer division: with 40 items and 10 per page that is 3,
                               // the last page. DoWork also hides them after the load when the
                               // reported page count equals start + 1.
                               if (start == (totalItems / (itemCount)) - 1)
                               {
                                   NextLastButtonEnabled = Visibility.Hidden;
                               }
                               FirstPrevButtonEnabled = Visibility.Visible;
                               InitialiseRightSideView();
                           }
                       }
                   );
                }
                return nextCommand;
            }
        }
        /// <summary>
        /// LastCommand is to load last page photos 
        /// </summary> 
        private ICommand lastCommand;
        public ICommand LastCommand
        {
            get
            {
                if (lastCommand == null)
                {
                    lastCommand = new RelayCommand((param) =>
                       {
                           if (!PaginationProgress)
                           {
                               // Picks the last zero-based page index: with 40 items and 10 per
                               // page the remainder is 0, so start is 40 / 10 - 1 = 3 and
                               // startItem is 30.
                               if ((totalItems % (itemCount)) == 0)
                               {
                                   start = (totalItems / (itemCount)) - 1;
                               }
                               else
                               {
                                   // With a remainder the partial page is last: 45 items and 10
                                   // per page give start 4 and startItem 40, where End then clamps
                                   // to 45.
                                   start = totalItems / (itemCount);
                               }
                               startItem = start * itemCount;
                               NextLastButtonEnabled = Visibility.Hidden;
                               FirstPrevButtonEnabled = Visibility.Visible;

                               InitialiseRightSideView();
                           }
                       }
                   );
                }
                return lastCommand;
            }
        }
        /// <summary>
        /// DateCommand is invoked when user enters date and clicks go button
        /// </summary> 
        private RelayCommand m_DateCommand;
        public RelayCommand DateCommand
        {
            get
            {
                // The command parameter is passed to StartDate, which casts it to DateTime.
                if (m_DateCommand == null)
                    m_DateCommand = new RelayCommand((param) => this.StartDate(param));

                return m_DateCommand;
            }
        }
        /// <summary>
        /// EnlargeViewMethod method is used to enlarge the selectrd photo
        /// </summary>  
        private void EnlargeViewMethod(object param)
        {
            // Fills the enlarge view model with the clicked photo and then has it initialise
            // itself; any failure, such as a null field reached by ToString, is caught and logged.
            try
            {
                // The command parameter must be an EventCommandParameter whose CustomParameter is
                // a Photo; anything else makes the cast throw, and the outer handler logs it.
                Photo tempImage = (Photo)((EventCommandParameter<object, RoutedEventArgs>)param).CustomParameter;
                if (tempImage != null)
                {
                    // PanelList element 1 is expected to hold an
                    // ObservableCollection<CustomCollection> of view models keyed by name; the
                    // list needs at least two entries for ElementAt(1) to succeed.
                    if (PanelList.ElementAt(1) != null)
                    {
                        var EnlargeSlideshow = PanelList.Select(temp => temp).ElementAt(1);
                        ObservableCollection<CustomCollection> objcolprofiles = (ObservableCollection<CustomCollection>)EnlargeSlideshow;
                        // Finds the entry keyed "EnlargeViewModel"; if none exists, FirstOrDefault
                        // returns null and the GetType call below throws into the general handler.
                        AggregateTileBaseViewModel MyObject = objcolprofiles.Where(temp => temp.Key.ToString() == "EnlargeViewModel").Select(temp => temp.Value).FirstOrDefault();
                        Type inputType = MyObject.GetType();
                        ((EnlargeViewModel)MyObject).SourcePath = tempImage.Medium500Source.ToString();
                        ((EnlargeViewModel)MyObject).DownloadPath = tempImage;
                        ((EnlargeViewModel)MyObject).Title = tempImage.Title.ToString();
                        ((EnlargeViewModel)MyObject).Description = tempImage.PhotoDescription.ToString();
                        ((EnlargeViewModel)MyObject).Tags = tempImage.PhotoTags.ToString();
                        // InitialiseRightSideView is found and invoked by reflection on the
                        // runtime type, so the target must have a public parameterless method of
                        // that name.
                        var MyClassMethod = inputType.GetMethod("InitialiseRightSideView");
                        MyClassMethod.Invoke(MyObject, null);
                        EnlargeSlideshow = null;
                        objcolprofiles = null;
                        MyObject = null;

                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "EnlargeViewMethod", ex, 0, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "EnlargeViewMethod", ex, 0, null, null);
            }
        }
        /// <summary>
        /// EnlargeSlideViewMethod method is used to load photo in slideshow view
        /// </summary>  
        private void EnlargeSlideViewMethod()
        {
            // Starts the slideshow at the first loaded photo, collapses the expander and sizes the
            // main Flickr view to the primary monitor's width.
            try
            {
                var EnlargeSlideshow = PanelList.Select(temp => temp).ElementAt(1);
                ObservableCollection<CustomCollection> objcolprofiles = (ObservableCollection<CustomCollection>)EnlargeSlideshow;
                // Looks up the slideshow view model by its key in PanelList element 1, the same
                // way EnlargeViewMethod finds the enlarge view model.
                AggregateTileBaseViewModel MyObject = objcolprofiles.Where(temp => temp.Key.ToString() == "ExploreSlideshowViewModel").Select(temp => temp.Value).FirstOrDefault();
                // The slideshow starts from the first photo of the current page, so an empty
                // collection throws on the index below and the call only logs.
                Type inputType = MyObject.GetType();                
                ((ExploreSlideshowViewModel)MyObject).SourcePath = this.ExploreCollection[0].Medium500Source; 
                var MyClassMethod = inputType.GetMethod("InitialiseRightSideView");
                MyClassMethod.Invoke(MyObject, null);                
                // The "FlickrViewModel" entry is the one whose rectangle width is set below; it
                // must exist, or the cast call throws.
                AggregateTileBaseViewModel MyRightObject = objcolprofiles.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => temp.Value).FirstOrDefault();
                IsExpanded = false;
                ExpanderEnabled = true;
                // Width in pixels of the primary monitor, read through Windows Forms
                // SystemInformation; it is passed with false to SetRectangleWidth.
                var rectangleWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                ((FlickrViewModel)MyRightObject).SetRectangleWidth(rectangleWidth, false);
                EnlargeSlideshow = null;
                objcolprofiles = null;
                MyObject = null;
                inputType = null;
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "EnlargeSlideViewMethod", ex, 0, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "EnlargeSlideViewMethod", ex, 0, null, null);
            }
        }
        /// <summary>
        /// StartDate method is invoked when user enters date and clicks go button
        /// </summary>  
        public void StartDate(object param)
        {
            // Resets to the first page for a new date and starts a load, or queues one when a load
            // is already running.
            try
            {
                // The parameter must be a boxed DateTime; other types throw and are only logged.
                DateTime PickedDate = (DateTime)param;
                // Stored as a four-digit year, two-digit month and two-digit day joined by
                // hyphens, which is the form placed into the request's date parameter.
                LastDate = PickedDate.ToString("yyyy-MM-dd");
                this.start = 0;
                startItem = 0;
                FirstPrevButtonEnabled = Visibility.Hidden;
                ViewMyExplore = Visibility.Visible;
                // ViewPagination's setter does not notify, hence the explicit OnPropertyChanged
                // calls that follow.
                ViewPagination = Visibility.Hidden;
                OnPropertyChanged("ViewPagination");
                OnPropertyChanged("ViewMyExplore");
                ViewNoPictures = Visibility.Hidden;
                OnPropertyChanged("ViewNoPictures");
                // Drops the previous day's photos before loading. DoWork then creates the
                // collection again. While a load is running, the new date is loaded when it ends.
                if (ExploreCollection != null && this.worker == null)
                {
                    ExploreCollection = null;
                }
                if (this.worker != null)
                {
                    reloadPending = true;
                }
                // With no worker running this starts the load at once; with one running it only
                // sets ProcessFlag, and the pending flag set above makes the completion handler
                // start the load.
                InitialiseRightSideView();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "StartDate", ex, 0, null, null);
            }
        }
        /// <summary>
        /// XmlStatus method is used to identify the status of xml request whether Ok status or not
        /// </summary>  
        public bool XmlStatus(XmlDocument xmlDoc)
        {
            // Returns true only when the response's rsp element carries stat "ok".
            try
            {
                // Every rsp node is read and the last one's stat wins; with no rsp node, status
                // stays empty and the method returns false.
                XmlNodeList StatNodes = xmlDoc.SelectNodes("/rsp"); string status = string.Empty;
                // An rsp node without a stat attribute throws NullReferenceException here, which
                // the general handler logs before returning false.
                foreach (XmlNode node in StatNodes)
                    status = node.Attributes["stat"].Value.ToString();
                if (status == "ok")
                    return true;
                else return false;
            }
            catch (System.Xml.XmlException ex)
            {
                CLog.writeException(ex.Message, "XmlStatus", ex, 0, null, null);
                return false;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "XmlStatus", ex, 0, null, null);
                return false;
            }
        }
        /// <summary>
        /// Flickr_Explore method is used to get most interesting photos list on a given date using http request
        /// </summary>  
        public void Flickr_Explore(string date, int pagenum = 1)
        {
            // Runs on the worker thread. It fetches one page of the list, then makes two more
            // requests for each photo, for its sizes and for its info, and queues each finished
            // Photo onto the UI dispatcher.
            try
            {
                Model.FlickrAPI objAPIMethod = new Model.FlickrAPI();
                // Request parameters are the API key, the date, the Flickr method name, the page
                // size from FlickrVariables.PageLimit and the one-based page number.
                string exploreURL = "http://api.flickr.com/services/rest/?api_key=" + FlickrVariables.ApiKey + "&date=" + date + "&method=flickr.interestingness.getList&per_page=" + FlickrVariables.PageLimit + "&page=" + pagenum;
                string ResponseXml = objAPIMethod.MakeWebRequest(exploreURL);

                // The branch is chosen by FlickrVariables.NetStatus as it stands once the request
                // has returned.
                if (!FlickrVariables.NetStatus)
                {
                    // Page counters are stored as strings; "0" keeps the later Convert.ToInt32
                    // calls in DoWork producing zero.
                    FlickrVariables.Page = "0";
                    FlickrVariables.Pages = "0";
                    FlickrVariables.Perpage = "0";
                    FlickrVariables.Total = "0";

                    // This clear runs on the calling thread, not through the dispatcher.
                    if (ExploreViewModel.obsCollectionPhotostream.Count > 0)
                        ExploreViewModel.obsCollectionPhotostream.Clear();
                    NoImagesToolTip = objApi.RetrieveCultureInfo("NetConnectionMsg");
                    ViewDate = Visibility.Hidden;
                    // The panel is swapped in only while Explore is still the active process, so a
                    // load that ends after the user moved elsewhere does not replace the other
                    // view.
                    if (FlickrVariables.ProcessFlag == "Explore")
                    {
                        m_AggregateTileViewModel.PanelList[0] = this;
                    }
                }
                else
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external resources such as DTDs
                    // referenced by the response.
                    xmlDoc.XmlResolver = null;
                    // Malformed XML throws XmlException, which the dedicated handler logs, and no
                    // photos are added.
                    xmlDoc.LoadXml(ResponseXml);
                    bool status = XmlStatus(xmlDoc);
                    // The date picker is shown whenever the request got through, even when the
                    // status is not ok.
                    ViewDate = Visibility.Visible;
                    if (status == true)
                    {
                        // Copies the paging attributes of the photos element into FlickrVariables,
                        // where DoWork reads Total and Pages after this method returns.
                        XmlNodeList node = xmlDoc.SelectNodes("/rsp/photos");
                        foreach (XmlNode tagNode in node)
                        {
                            FlickrVariables.Page = tagNode.Attributes["page"].Value.ToString();
                            FlickrVariables.Pages = tagNode.Attributes["pages"].Value.ToString();
                            FlickrVariables.Perpage = tagNode.Attributes["perpage"].Value.ToString();
                            FlickrVariables.Total = tagNode.Attributes["total"].Value.ToString();
                        }
                        // Each photo element becomes one Photo; its size and info requests are
                        // made one after another on this thread, so a page of N photos costs 2N
                        // further requests.
                        XmlNodeList Photonodes = xmlDoc.SelectNodes("/rsp/photos/photo");
                        foreach (XmlNode Photonode in Photonodes)
                        {
                            Photo photo = new Photo();
                            photo.Id = Photonode.Attributes["id"].Value.ToString();
                            List<Sizes> objSize = objAPIMethod.GetPhotoSizes(photo.Id);
                            // NetStatus is checked again because the size request can lose the
                            // connection part-way through the page; this photo is then skipped and
                            // the collection cleared, and the loop carries on.
                            if (!FlickrVariables.NetStatus)
                            {
                                FlickrVariables.Page = "0";
                                FlickrVariables.Pages = "0";
                                FlickrVariables.Perpage = "0";
                                FlickrVariables.Total = "0";
                                var exe = new workerdelegate(() =>
                                {
                                    if (ExploreViewModel.obsCollectionPhotostream.Count > 0)
                                        ExploreViewModel.obsCollectionPhotostream.Clear();
                                });
                                // Queued at Input priority because the collection is bound to the
                                // UI and may only be changed on the dispatcher thread.
                                _dispatcher.BeginInvoke(DispatcherPriority.Input, exe);

                                NoImagesToolTip = objApi.RetrieveCultureInfo("NetConnectionMsg");
                                ViewDate = Visibility.Hidden;
                                if (FlickrVariables.ProcessFlag == "Explore")
                                {
                                    m_AggregateTileViewModel.PanelList[0] = this;
                                }
                            }
                            else if (objSize != null)
                            {
                                // Copies each size into the Photo by its label; Medium500Source,
                                // used by the enlarge view and the slideshow, comes from the
                                // "Medium" label.
                                for (int numsize = 0; numsize < objSize.Count; numsize++)
                                {
                                    if (objSize[numsize].Label == "Square")
                                    {
                                        photo.SquareSource = objSize[numsize].Source;
                                        photo.SquareWidth = objSize[numsize].Width;
                                        photo.SquareHeight = objSize[numsize].Height;
                                    }
                                    else if (objSize[numsize].Label == "Thumbnail")
                                    {
                                        photo.ThumbSource = objSize[numsize].Source;
                                        photo.ThumbWidth = objSize[numsize].Width;
                                        photo.ThumbHeight = objSize[numsize].Height;
                                    }
                                    else if (objSize[numsize].Label == "Small")
                                    {
                                        photo.SmallSource = objSize[numsize].Source;
                                        photo.SmallWidth = objSize[numsize].Width;
                                        photo.SmallHeight = objSize[numsize].Height;
                                    }
                                    else if (objSize[numsize].Label == "Medium")
                                    {
                                        photo.Medium500Source = objSize[numsize].Source;
                                        photo.Medium500Width = objSize[numsize].Width;
                                        photo.Medium500Height = objSize[numsize].Height;
                                    }
                                    else if (objSize[numsize].Label == "Medium 640")
                                    {
                                        photo.Medium640Source = objSize[numsize].Source;
                                        photo.Medium640Width = objSize[numsize].Width;
                                        photo.Medium640Height = objSize[numsize].Height;
                                    }
                                    else if (objSize[numsize].Label == "Large")
                                    {
                                        photo.LargeSource = objSize[numsize].Source;
                                        photo.LargeWidth = objSize[numsize].Width;
                                        photo.LargeHeight = objSize[numsize].Height;
                                    }
                                    else
                                    {

                                        // Every label not matched above lands here, so when
                                        // several such labels are returned, the last one in the
                                        // list is the one kept.
                                        photo.OriginalSource = objSize[numsize].Source;
                                        photo.OriginalWidth = objSize[numsize].Width;
                                        photo.OriginalHeight = objSize[numsize].Height;
                                    }
                                }
                                // Description and tags come from the first entry of the info list.
                                List<PhotoInfo> objInfo = objAPIMethod.GetPhotoInfo(photo.Id);
                                photo.PhotoDescription = objInfo[0].Description;
                                photo.PhotoTags = objInfo[0].Tags;
                                // Remaining fields are read from the list element's own
                                // attributes; a missing attribute throws, and the handlers below
                                // end the whole page load.
                                photo.Owner = Photonode.Attributes["owner"].Value.ToString();
                                photo.Secret = Photonode.Attributes["secret"].Value.ToString();
                                photo.Server = Photonode.Attributes["server"].Value.ToString();
                                photo.Farm = Photonode.Attributes["farm"].Value.ToString();
                                photo.Title = Photonode.Attributes["title"].Value.ToString();
                                photo.IsPublic = Photonode.Attributes["ispublic"].Value.ToString();
                                photo.IsFamily = Photonode.Attributes["isfamily"].Value.ToString();
                                photo.IsFriend = Photonode.Attributes["isfriend"].Value.ToString();
                                // Flags the photo as coming from Explore.
                                photo.ISExplore = true;
                                // Each photo is queued separately, so photos appear one by one as
                                // the loop progresses rather than once the page is complete.
                                var exe = new workerdelegate(() =>
                                {
                                    ExploreViewModel.obsCollectionPhotostream.Add(photo);
                                    OnPropertyChanged("ExploreCollection");
                                    if (FlickrVariables.ProcessFlag == "Explore")
                                    {
                                        // PanelList is checked here because the delegate runs
                                        // later on the UI thread, when the owner's list may have
                                        // changed.
                                        if (m_AggregateTileViewModel.PanelList != null && m_AggregateTileViewModel.PanelList.Count > 0)
                                            m_AggregateTileViewModel.PanelList[0] = this;
                                    }
                                });
                                _dispatcher.BeginInvoke(DispatcherPriority.Input, exe);
                            }
                        }
                    }
                    else
                    {
                        // A non-ok status zeroes the counters, so DoWork then sees a total of
                        // zero.
                        FlickrVariables.Page = "0";
                        FlickrVariables.Pages = "0";
                        FlickrVariables.Perpage = "0";
                        FlickrVariables.Total = "0";
                    }
                }
            }
            catch (System.Xml.XmlException ex)
            {
                CLog.writeException(ex.Message, "Flickr_Explore", ex, 0, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "Flickr_Explore", ex, 0, null, null);
            }
        }
        /// <summary>
        /// PreProcess method is used mandatory member function used to prepare data for the processing
        /// </summary>
        /// <returns>Will return <see cref="bool"/> returns status of operation</returns>  
        public override bool PreProcess()
        {
            // Nothing to prepare; always reports success.
            return true;
        }
        /// <summary>
        /// InitialiseRightSideView method is used to initialize the objects and variables required to invoke explore webservice call
        /// </summary>  
        public void InitialiseRightSideView()
        {
            // Entry point for every load: paging commands, StartDate, back navigation and the
            // completion handler when a reload is pending.
            try
            {
                // ProcessFlag is set even when no new worker starts, so a load already running
                // still hands its panel over when it finishes.
                FlickrVariables.ProcessFlag = "Explore";
                // Only one load runs at a time; the field is cleared in worker_RunWorkerCompleted.
                if (this.worker == null)
                {

                    FlickrVariables.ProcessFlag = "Explore";
                    // Tooltips are reloaded from the culture resources before every load.
                    FirstToolTip = objApi.RetrieveCultureInfo("First");
                    PrevToolTip = objApi.RetrieveCultureInfo("Previous");
                    NextToolTip = objApi.RetrieveCultureInfo("Next");
                    LastToolTip = objApi.RetrieveCultureInfo("Last");
                    NoImagesToolTip = objApi.RetrieveCultureInfo("NoImages");
                    SlideshowToolTip = objApi.RetrieveCultureInfo("Slideshow");
                    GoToolTip = objApi.RetrieveCultureInfo("Go");
                    // OF and TO are padded with spaces because they sit between the numbers of the
                    // page-range text.
                    OfToolTip = " " + objApi.RetrieveCultureInfo("OF") + " "
                     ; ToToolTip = " " + objApi.RetrieveCultureInfo("TO") + " ";
                    ViewPagination = Visibility.Hidden;
                    OnPropertyChanged("ViewPagination");
                    ViewNoPictures = Visibility.Hidden;
                    // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised on the
                    // synchronisation context captured by RunWorkerAsync, which is the UI thread
                    // when called from it.
                    this.worker = new BackgroundWorker();
                    this.worker.DoWork +=
                        new DoWorkEventHandler(DoWork);
                    this.worker.RunWorkerCompleted +=
                        new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                    this.worker.RunWorkerAsync();

                }
            }
            catch (System.InvalidOperationException ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex, 0, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex, 0, null, null);
            }
        }
        /// <summary>
        /// InitialiseRightSideView method is used to initialize the objects and varaible only in back action
        /// </summary>  
        public void InitialiseRightSideViewBack()
        {
            try
            {
                // A non-null collection means a page is already loaded, so going back just
                // redisplays it without a new request; otherwise a fresh load starts.
                if (ExploreCollection != null)
                {
                    FlickrVariables.ProcessFlag = "Explore";
                    m_AggregateTileViewModel.PanelList[0] = this;
                }
                else
                {
                    InitialiseRightSideView();
                }
            }
            catch (System.InvalidOperationException ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideViewBack", ex, 0, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideViewBack", ex, 0, null, null);
            }
        }
        /// <summary>
        /// PostProcess method is used mandatory member function used to preserve data from the processing
        /// </summary>
        /// <returns>Will return <see cref="bool"/> returns status of operation</returns>  
        public override bool PostProcess()
        {
            // Nothing to preserve; always reports success.
            return true;
        }
        /// <summary>
        /// worker_RunWorkerCompleted method is handled worker thread completion event
        /// </summary>  
        public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Runs when DoWork ends, whether it succeeded or only logged an error, and turns
                // the load state back off.
                SetProgressBarVisibility(false);

                PaginationProgress = false;
                // Clearing the worker lets the next InitialiseRightSideView start a new load.
                this.worker = null;
                // Re-announces ViewPagination, whose setter does not notify, so bindings pick up
                // the value DoWork left.
                OnPropertyChanged("ViewPagination");
                // Handles a date chosen while the previous load ran: exactly one more load starts,
                // for whatever LastDate is now.
                if (reloadPending)
                {
                    reloadPending = false;
                    InitialiseRightSideView();
                }

            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "worker_RunWorkerCompleted", ex, 0, null, null);
            }
        }
        /// <summary>
        /// SetProgressBarVisibility method notify in right side views whether to progress bar
        /// </summary>  
        public void SetProgressBarVisibility(bool isvisible)
        {
            try
            {
                // Needs at least two entries in PanelList; with exactly one, ElementAt(1) throws
                // and the ArgumentOutOfRangeException handler logs it.
                if (PanelList != null && PanelList.Count > 0 && PanelList.ElementAt(1) != null)
                {
                    var EnlargeSlideshow = PanelList.Select(temp => temp).ElementAt(1);
                    ObservableCollection<CustomCollection> objcolprofiles = (ObservableCollection<CustomCollection>)EnlargeSlideshow;

                    // The "FlickrViewModel" entry in PanelList element 1 owns the progress bar;
                    // without it nothing is changed.
                    FlickrViewModel FlickrView = (FlickrViewModel)(objcolprofiles.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => (temp.Value)).FirstOrDefault());
                    if (FlickrView != null)
                    {
                        // Sets the visibility field of every entry keyed "FlickrViewModel", in
                        // case the key appears more than once, then lets the first one show or
                        // hide its bar.
                        foreach (var body in objcolprofiles)
                        {
                            if (body.Key == "FlickrViewModel")
                            {
                                if (isvisible)
                                {
                                    ((FlickrViewModel)body.Value).visibility = Visibility.Visible;
                                }
                                else
                                {
                                    ((FlickrViewModel)body.Value).visibility = Visibility.Hidden;
                                }
                            }
                        }
                        FlickrView.MakeProgressBarVisibile(isvisible);
                    }
                    EnlargeSlideshow = null;
                    FlickrView = null;
                }
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "SetProgressBarVisibility", ex, 0, null, null);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "SetProgressBarVisibility", ex, 0, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "SetProgressBarVisibility", ex, 0, null, null);
            }
        }
        /// <summary>
        /// DoWork method is handler function for paginating the list of photos on the activation of each button in paginator
        /// </summary>  
        public void DoWork(object sender,
            DoWorkEventArgs e)
        {
            try
            {
                // Called on the worker thread, so the progress bar change and every property
                // notification below start from a non-UI thread.
                SetProgressBarVisibility(true);
                PaginationProgress = true;

                // Replaces the shared collection and notifies. The clear queued next runs later on
                // the UI thread against whatever the shared field holds at that point.
                ExploreCollection = new ObservableCollection<Photo>();
                var exe = new workerdelegate(() =>
                {
                    if (ExploreViewModel.obsCollectionPhotostream != null && ExploreViewModel.obsCollectionPhotostream.Count > 0)
                        ExploreViewModel.obsCollectionPhotostream.Clear();
                });

                // Queued before the request starts, so on the dispatcher's queue it comes ahead of
                // the photo additions Flickr_Explore queues.
                _dispatcher.BeginInvoke(DispatcherPriority.Input, exe); 
                // Start is one-based, matching the page number the request expects.
                Flickr_Explore(LastDate, Start);
                // Repeats the offline handling, additionally showing the no-pictures message,
                // because Flickr_Explore only logs its failures and returns no status.
                if (!FlickrVariables.NetStatus)
                {
                    FlickrVariables.Page = "0";
                    FlickrVariables.Pages = "0";
                    FlickrVariables.Perpage = "0";
                    FlickrVariables.Total = "0";

                    var exe2 = new workerdelegate(() =>
                    {
                        if (ExploreViewModel.obsCollectionPhotostream != null && ExploreViewModel.obsCollectionPhotostream.Count > 0)
                            ExploreViewModel.obsCollectionPhotostream.Clear();
                    });
                    _dispatcher.BeginInvoke(DispatcherPriority.Input, exe2);

                    NoImagesToolTip = objApi.RetrieveCultureInfo("NetConnectionMsg");
                    ViewNoPictures = Visibility.Visible;
                    ViewDate = Visibility.Hidden;
                    if (FlickrVariables.ProcessFlag == "Explore")
                    {
                        m_AggregateTileViewModel.PanelList[0] = this;
                    }
                }
                else
                {
                    // Total and Pages are the strings Flickr_Explore stored; "0" from any failure
                    // path gives zero here.
                    totalItems = Convert.ToInt32(FlickrVariables.Total);
                    // A response with at least one page shows the paginator, the slideshow button
                    // and Next/Last; the checks below hide the buttons again on the last page.
                    if (Convert.ToInt32(FlickrVariables.Pages) > 0)
                    {
                        ViewPagination = Visibility.Visible;
                        ViewSlideshowBtn = Visibility.Visible;
                        NextLastButtonEnabled = Visibility.Visible;
                    }
                    // On the last page Next/Last hide: with 4 pages, start 3 gives start + 1 = 4.
                    if (Convert.ToInt32(FlickrVariables.Pages) == start + 1)
                    {
                        NextLastButtonEnabled = Visibility.Hidden;
                    }
                    // The count only includes photos whose queued additions the dispatcher has
                    // already run when this line executes.
                    if (ExploreViewModel.obsCollectionPhotostream != null && ExploreViewModel.obsCollectionPhotostream.Count > 0)
                    {
                        if (ExploreViewModel.obsCollectionPhotostream.Count > 0)
                        {
                            ViewMyExplore = Visibility.Visible;
                            OnPropertyChanged("ViewMyExplore");
                            ViewSlideshowBtn = Visibility.Visible;
                            ViewNoPictures = Visibility.Hidden;
                        }
                    }
                    else if (totalItems == 0)
                    {
                        // A zero total switches to the no-pictures message, hides the paginator
                        // and slideshow button, and collapses the photo area.
                        ViewPagination = Visibility.Hidden;
                        OnPropertyChanged("ViewPagination");
                        ViewSlideshowBtn = Visibility.Hidden;
                        ViewMyExplore = Visibility.Collapsed;
                        ViewNoPictures = Visibility.Visible;
                    }

                    // A single page needs no navigation at all, so both button pairs are hidden
                    // whatever the checks above set.
                    if (Convert.ToInt32(FlickrVariables.Pages) == 1)
                    {
                        FirstPrevButtonEnabled = Visibility.Hidden;
                        NextLastButtonEnabled = Visibility.Hidden;
                    }
                }
                // Puts this view in the owner's first panel only if Explore is still the active
                // process.
                if (FlickrVariables.ProcessFlag == "Explore")
                {
                    m_AggregateTileViewModel.PanelList[0] = this;
                }
                // These properties are computed from the counters and have no setters, so they are
                // announced here after the page and total have been updated.
                OnPropertyChanged("Start");
                OnPropertyChanged("StartItem");
                OnPropertyChanged("End");
                OnPropertyChanged("TotalItems");
                IsVisible = false;
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "DowWork", ex, 0, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "DowWork", ex, 0, null, null);
            }
        }
        /// <summary>
        /// Dispose method is used to dispose the objects
        /// </summary>  
        public void Dispose()
        {
            // Disposes a running worker if one exists and releases the shared collection and the
            // owner reference.
            try
            {
                if (worker != null)
                {
                    worker.Dispose();
                }
                // Because the collection is static, this also empties ExploreCollection for every
                // other instance.
                ExploreCollection = null;
                m_AggregateTileViewModel = null;
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "Dispose", ex, 0, null, null);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "Dispose", ex, 0, null, null);
            }
        }
    }
}
