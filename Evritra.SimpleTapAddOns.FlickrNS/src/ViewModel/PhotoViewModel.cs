/*
 * Shows one page at a time of the Flickr photostream for the user in FlickrVariables.Nsid. A
 * BackgroundWorker fetches the page and builds a Photo for each entry, with its size URLs,
 * description and tags, and adds it to PhotostreamCollection through the dispatcher.
 * InitialiseRightSideView starts a fetch only when no worker is running. DoWork calls
 * Flickr_GetPhotoStream, then sets pagination, slideshow and no-photos visibility from the page
 * counters the fetch writes into the shared FlickrVariables; worker_RunWorkerCompleted then clears
 * the worker and PaginationProgress. The First, Previous, Next and Last commands move the
 * zero-based page index and item offset and fetch again, and they do nothing while a fetch runs.
 * Sibling panels are found by key in the collection at PanelList index 1, and this view model puts
 * itself in slot 0 of the aggregate's PanelList while FlickrVariables.ProcessFlag is "You".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Threading;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;
using Microsoft.WindowsAPICodePack.Shell;
using System.Windows.Shell;
using System.IO;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    public class PhotoViewModel : AggregateTileBaseViewModel, IDisposable
    {
        /// <summary>
        /// Helper used for the web requests, the MD5 request signature, the per-photo size and info
        /// lookups, and the localized strings read through RetrieveCultureInfo.
        /// </summary>
        Model.FlickrAPI fAPI = new Model.FlickrAPI();
        /// <summary>
        /// Aggregate whose PanelList slot 0 receives this view model after each fetch step; only
        /// the second constructor sets it, and Dispose clears it.
        /// </summary>
        private AggregateTileBaseViewModel m_AggregateViewModel;
        /// <summary>
        /// Backing store for PhotostreamCollection; DoWork replaces it with a new empty collection
        /// at the start of every fetch, and photos are then added to it on the dispatcher's thread.
        /// </summary>
        private ObservableCollection<Model.Photo> obsCollectionPhotostream = new ObservableCollection<Model.Photo>();
        private Visibility viewSlideshowBtn = Visibility.Hidden;
        private Visibility viewYourPhotos;
        private Visibility viewNoPictures = Visibility.Hidden;
        private string slideshowToolTip;
        private string noImagesToolTip;
        private string nextToolTip;
        private string prevToolTip;
        private string firstToolTip;
        private string lastToolTip;
        private string ofToolTip;
        private string toToolTip;
        /// <summary>
        /// Zero-based index of the page being shown; Start adds one to it to form the one-based
        /// page number sent to Flickr.
        /// </summary>
        private int start = 0;
        /// <summary>
        /// Zero-based offset of the first item on the current page; the navigation commands keep it
        /// equal to start * itemCount.
        /// </summary>
        private int startItem = 0;
        /// <summary>
        /// Items per page, taken from the same PageLimit that the request sends as per_page; the
        /// page arithmetic divides by it, so it has to be nonzero.
        /// </summary>
        private int itemCount = FlickrVariables.PageLimit;
        /// <summary>
        /// Total photo count copied from FlickrVariables.Total in DoWork; End and the Next and Last
        /// commands depend on it.
        /// </summary>
        private int totalItems;
        private Visibility firstPrevButtonEnabled = Visibility.Hidden;
        private Visibility nextLastButtonEnabled = Visibility.Hidden;
        private Visibility viewPagination = Visibility.Hidden;
        /// <summary>
        /// True from the start of DoWork until worker_RunWorkerCompleted; the navigation commands
        /// check it so clicks made during a fetch are ignored.
        /// </summary>
        private bool paginationProgress = false;
        private ICommand firstCommand;
        private ICommand previousCommand;
        private ICommand nextCommand;
        private ICommand lastCommand;
        /// <summary>
        /// Non-null while a fetch is running; InitialiseRightSideView starts a new worker only when
        /// this is null, and the completed handler sets it back to null.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// Dispatcher that collection changes are queued on, because DoWork and
        /// Flickr_GetPhotoStream run on the worker's thread.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Parameterless delegate type used to cast anonymous methods, since Dispatcher.BeginInvoke
        /// takes a Delegate and cannot accept an anonymous method without a concrete delegate type.
        /// </summary>
        private delegate void workerdelegate();

        #region Enlarge
        RelayCommand m_EnlargeCommand;
        RelayCommand m_EnlargeSlideCommand;
        #endregion

        /// <summary>
        /// Replacing the collection raises PropertyChanged so bindings move to the new instance;
        /// adding items does not go through this setter.
        /// </summary>
        public ObservableCollection<Photo> PhotostreamCollection
        {
            get { return obsCollectionPhotostream; }
            set { obsCollectionPhotostream = value; OnPropertyChanged("PhotostreamCollection"); }
        }

        public Visibility ViewSlideshowBtn
        {
            get { return viewSlideshowBtn; }
            set { viewSlideshowBtn = value; OnPropertyChanged("ViewSlideshowBtn"); }
        }

        public Visibility ViewYourPhotos
        {
            get { return viewYourPhotos; }
            set { viewYourPhotos = value; OnPropertyChanged("ViewYourPhotos"); }
        }

        public Visibility ViewNoPhotos
        {
            get { return viewNoPictures; }
            set { viewNoPictures = value; OnPropertyChanged("ViewNoPhotos"); }
        }

        public string SlideshowToolTip
        {
            get { return slideshowToolTip; }
            set { slideshowToolTip = value; OnPropertyChanged("SlideshowToolTip"); }
        }

        public string NoImagesToolTip
        {
            get { return noImagesToolTip; }
            set { noImagesToolTip = value; OnPropertyChanged("NoImagesToolTip"); }
        }

        public string NextToolTip
        {
            get { return nextToolTip; }
            set { nextToolTip = value; OnPropertyChanged("NextToolTip"); }
        }

        public string PrevToolTip
        {
            get { return prevToolTip; }
            set { prevToolTip = value; OnPropertyChanged("PrevToolTip"); }
        }

        public string FirstToolTip
        {
            get { return firstToolTip; }
            set { firstToolTip = value; OnPropertyChanged("FirstToolTip"); }
        }

        public string LastToolTip
        {
            get { return lastToolTip; }
            set { lastToolTip = value; OnPropertyChanged("LastToolTip"); }
        }

        public string OfToolTip
        {
            get { return ofToolTip; }
            set { ofToolTip = value; OnPropertyChanged("OfToolTip"); }
        }

        public string ToToolTip
        {
            get { return toToolTip; }
            set { toToolTip = value; OnPropertyChanged("ToToolTip"); }
        }

        public Visibility FirstPrevButtonEnabled 
        {
           get { return firstPrevButtonEnabled; }
            set { firstPrevButtonEnabled = value; OnPropertyChanged("FirstPrevButtonEnabled"); }
        }

        public Visibility NextLastButtonEnabled
        {
            get { return nextLastButtonEnabled; }
            set { nextLastButtonEnabled = value; OnPropertyChanged("NextLastButtonEnabled"); }
        }
        /// <summary>
        /// The setter raises no change notification, so each place that sets ViewPagination and
        /// needs the view to update calls OnPropertyChanged("ViewPagination") itself.
        /// </summary>
        public Visibility ViewPagination
        {
            get { return viewPagination; }
            set { viewPagination = value; }
        }

        public bool PaginationProgress
        {
            get { return paginationProgress; }
            set { paginationProgress = value; OnPropertyChanged("PaginationProgress"); }
        }

        /// <summary>
        /// One-based number of the first item on the page, for display.
        /// </summary>
        public int StartItem
        {
           get { return startItem+1; }
        }
        public int Start
        {
            get { return start + 1; }
        }
        /// <summary>
        /// Last item number on the page, capped at the total. With itemCount 20, totalItems 45 and
        /// startItem 40, 40 + 20 = 60 is at least 45, so End is 45 and the range reads 41 to 45.
        /// </summary>
        public int End
        {
            get { if (((startItem + itemCount) >= totalItems)) return totalItems; else return startItem + itemCount; }
        }
        /// <summary>
        /// Start, StartItem, End and TotalItems have no setters, so DoWork raises their change
        /// notifications after each fetch.
        /// </summary>
        public int TotalItems
        {
            get { return totalItems; }
        }

        public ICommand FirstCommand
        {
            get
            {
                if (firstCommand == null)
                {
                    // Created once on first read and cached; resets both indexes to the first page
                    // and hides First/Previous before fetching.
                    firstCommand = new RelayCommand((param) =>
                    {
                        if(!PaginationProgress)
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
                    // Steps back one page; there is no lower bound here, so it relies on the
                    // Previous button being hidden once start reaches 0.
                    previousCommand = new RelayCommand((param) =>
                    {
                        if (!PaginationProgress)
                        {
                            start--;
                            startItem = startItem - itemCount;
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
                    // Steps forward one page and hides Next/Last when start equals totalItems /
                    // itemCount in integer division. With 45 items and 20 per page that is 2, so
                    // moving to index 2 (items 41 to 45) hides them. DoWork also hides them when
                    // the fetched page equals FlickrVariables.Pages.
                    nextCommand = new RelayCommand((param) =>
                    {
                        if (!PaginationProgress)
                        {
                            start++;
                            startItem = startItem + itemCount;
                            if (start == (totalItems / itemCount))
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
                    lastCommand = new RelayCommand((param) =>
                    {
                        if (!PaginationProgress)
                        {
                            // Picks the index of the last page: an exact multiple has no partial
                            // page. With 40 items and 20 per page, 40 % 20 is 0 and start is 1;
                            // with 45 items, 45 / 20 gives start 2 and startItem 40.
                            if (totalItems % itemCount == 0)
                            {
                                start = (totalItems / itemCount) - 1;
                            }
                            else
                            {
                                start = (totalItems / itemCount);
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


        #region Enlarge
        public RelayCommand EnlargeCommand
        {
            get
            {
                // Expects a parameter that EnlargeViewMethod casts to
                // EventCommandParameter<object, RoutedEventArgs> carrying the clicked Photo in
                // CustomParameter.
                return m_EnlargeCommand ?? (m_EnlargeCommand = new RelayCommand((param) =>
                {
                        EnlargeViewMethod(param);
                }));
            }
        }

        public RelayCommand EnlargeSlideCommand
        {
            get
            {
                // Starts the slideshow from the first photo of the current page; takes no
                // parameter.
                return m_EnlargeSlideCommand ?? (m_EnlargeSlideCommand = new RelayCommand((param) =>
                {
                        EnlargeSlideViewMethod();
                }));
            }
        }

        private void EnlargeViewMethod(object param)
        {
            try
            {
                // The casts throw InvalidCastException when param has another type or
                // CustomParameter is not a Photo, and the general catch below logs it.
                Photo obj = (Photo)(((EventCommandParameter<object, System.Windows.RoutedEventArgs>)param).CustomParameter);
                // A null CustomParameter passes the cast and is stopped here.
                if (obj != null && PanelList.ElementAt<object>(1) != null)
                {
                    // PanelList index 1 holds the keyed collection of sibling panel view models;
                    // each entry's Key names a panel and its Value is that panel's view model.
                    object o = PanelList.Select(temp => temp).ElementAt<object>(1);
                    ObservableCollection<CustomCollection> collection = (ObservableCollection<CustomCollection>)o;
                    AggregateTileBaseViewModel obj2 = collection
                                .Where(temp => temp.Key.ToString() == "YourPhotoEnlargeModel")
                                .Select(temp => temp.Value).FirstOrDefault();
                    // obj2 is null when no entry has the key "YourPhotoEnlargeModel", and GetType
                    // then throws NullReferenceException, which is logged. The photo's fields are
                    // copied before InitialiseRightSideView runs so that panel sees the chosen
                    // photo.
                    Type t = obj2.GetType();
                    ((YourPhotoEnlargeModel)obj2).SourcePath = obj.Medium500Source.ToString();
                    ((YourPhotoEnlargeModel)obj2).DownloadPath = obj;
                    ((YourPhotoEnlargeModel)obj2).Title = obj.Title.ToString();
                    ((YourPhotoEnlargeModel)obj2).Description = obj.PhotoDescription.ToString();
                    ((YourPhotoEnlargeModel)obj2).Tags = obj.PhotoTags.ToString();
                    // GetMethod finds the public InitialiseRightSideView by name on the runtime
                    // type, and Invoke calls it with no arguments; if the type has no such method,
                    // GetMethod returns null and Invoke throws, which is logged.
                    t.GetMethod("InitialiseRightSideView").Invoke(obj2, null);
                    o = null;
                    collection = null;
                    obj2 = null;
                }
            }
            catch (ArgumentNullException argEx)
            {
                CLog.writeException(argEx.Message, "EnlargeViewMethod", argEx);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "EnlargeViewMethod", ex);
            }
        }

        private void EnlargeSlideViewMethod()
        {
            try
            {
                object o = PanelList.Select(temp => temp).ElementAt<object>(1);
                ObservableCollection<CustomCollection> collection = (ObservableCollection<CustomCollection>)o;
                AggregateTileBaseViewModel obj = collection
                        .Where(temp => temp.Key.ToString() == "PhotoStreamSlideshowViewModel")
                        .Select(temp => temp.Value).FirstOrDefault();
                // PhotostreamCollection[0] throws ArgumentOutOfRangeException when the page has no
                // photos; the general catch logs it and the slideshow panel is not started.
                Type t = obj.GetType();
                ((PhotoStreamSlideshowViewModel)obj).SourcePath = PhotostreamCollection[0].Medium500Source;
                t.GetMethod("InitialiseRightSideView").Invoke(obj, null);
                // obj is reused to hold the FlickrViewModel entry, whose rectangle width is set
                // after the expander is collapsed.
                obj = collection
                        .Where(temp => temp.Key.ToString() == "FlickrViewModel")
                        .Select(temp => temp.Value).FirstOrDefault();
                IsExpanded = false;
                ExpanderEnabled = true;
                // Width of the primary monitor in pixels, read through the WinForms
                // SystemInformation class and passed to SetRectangleWidth with false.
                int xSize = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                ((FlickrViewModel)obj).SetRectangleWidth(xSize, false);
                o = null;
                collection = null;
                obj = null;
                t = null;
            }
            catch (ArgumentNullException argEx)
            {
                CLog.writeException(argEx.Message, "EnlargeSlideViewMethod", argEx);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "EnlargeSlideViewMethod", ex);
            }
        }

        #endregion


        /// <summary>
        /// Leaves m_AggregateViewModel and _dispatcher unset; the fetch path uses both, so
        /// instances that load photos are made with the other constructor.
        /// </summary>
        public PhotoViewModel()
        {
        }

        public PhotoViewModel(AggregateTileBaseViewModel aggregateViewModel)
        {
            try
            {
                m_AggregateViewModel = aggregateViewModel;
                IsVisible = false;
                // Application.Current is null when no WPF Application object exists; the current
                // thread's dispatcher is used then, so the constructor should run on the thread
                // that owns the bound UI.
                if (Application.Current != null)
                    _dispatcher = Application.Current.Dispatcher;
                else
                    _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "PhotoViewModel", ex);
            }
        }

        /// <summary>
        /// To check whether the XML node is ok or not.
        /// </summary>
        /// <returns></returns>
        public bool XmlStatus(XmlDocument xmlDoc)
        {
            try
            {
                // An absolute path to /rsp can match at most the root element, so the loop runs
                // once or not at all. No rsp root leaves status empty and returns false; a root
                // without a stat attribute throws NullReferenceException, which is caught and also
                // returns false.
                XmlNodeList xmlNodeFlickr = xmlDoc.SelectNodes("/rsp");
                string status = string.Empty;
                foreach (XmlNode xmlNode1 in xmlNodeFlickr)
                {
                    status = xmlNode1.Attributes["stat"].Value.ToString();
                }
                if (status == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (XmlException xmlEx)
            {
                CLog.writeException(xmlEx.Message, "XmlStatus", xmlEx);
                return false;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "XmlStatus", ex);
                return false;
            }
        }

        /// <summary>
        /// To fetch the Photos in Your Stream
        /// </summary>
        /// <param name="user_id"></param>
        /// <param name="pagenum"></param>
        public void Flickr_GetPhotoStream(string user_id, int pagenum = 1)
        {
            try
            {
                // Builds a signed flickr.people.getPhotos request for one page of the user's
                // photos.
                string strReq = "http://api.flickr.com/services/rest/?api_key=";
                // Flickr's request signature is the MD5 of the shared secret followed by each
                // argument name and value, sorted by name, with no separators. Here the names run
                // api_key, auth_token, method, page, per_page, user_id. Any argument added to or
                // changed in the URL must be added here in the same sorted place, or the signature
                // will not match.
                string temp = FlickrVariables.ApiSecret + "api_key" + FlickrVariables.ApiKey + "auth_token" + FlickrVariables.Token + "methodflickr.people.getPhotospage" + pagenum + "per_page" + FlickrVariables.PageLimit + "user_id" + user_id;
                // The order of arguments in the query string does not matter. per_page uses
                // FlickrVariables.PageLimit, the same value itemCount holds, so the page
                // arithmetic matches what Flickr returns.
                strReq += FlickrVariables.ApiKey + "&user_id=" + user_id + "&page=" + pagenum + "&per_page=" + FlickrVariables.PageLimit + "&auth_token=" + FlickrVariables.Token + "&method=flickr.people.getPhotos&api_sig=" + fAPI.GetMD5Hash(temp);
                string responseFlickr = fAPI.MakeWebRequest(strReq);
                // A false NetStatus after the request is treated as no connection. The page
                // counters are reset to "0" so DoWork's Convert.ToInt32 calls read zero pages and
                // zero items, and the offline message replaces the no-images tooltip.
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
                    NoImagesToolTip = fAPI.RetrieveCultureInfo("NetConnectionMsg");
                    if (FlickrVariables.ProcessFlag == "You")
                        m_AggregateViewModel.PanelList[0] = this;

                }
                else
                {
                    XmlDocument xmlReader = new XmlDocument();
                    // With no resolver, LoadXml does not fetch DTDs or external entities that the
                    // response refers to.
                    xmlReader.XmlResolver = null;
                    xmlReader.LoadXml(responseFlickr);
                    bool myStatus = XmlStatus(xmlReader);
                    if (myStatus)
                    {
                        // Copies the paging attributes of the photos element as strings into the
                        // shared FlickrVariables; DoWork converts Pages and Total to int after
                        // this method returns.
                        XmlNodeList xmlNodeFlickr = xmlReader.SelectNodes("/rsp/photos");
                        foreach (XmlNode xmlNode in xmlNodeFlickr)
                        {
                            FlickrVariables.Page = xmlNode.Attributes["page"].Value.ToString();
                            FlickrVariables.Pages = xmlNode.Attributes["pages"].Value.ToString();
                            FlickrVariables.Perpage = xmlNode.Attributes["perpage"].Value.ToString();
                            FlickrVariables.Total = xmlNode.Attributes["total"].Value.ToString();
                        }
                        XmlNodeList xmlNodeFlickr2 = xmlReader.SelectNodes("/rsp/photos/photo");
                        // Each photo costs two more requests, one for sizes and one for info, so a
                        // page of N photos makes 1 + 2N requests, all on the worker's thread.
                        foreach (XmlNode xmlNode in xmlNodeFlickr2)
                        {
                            // tempPhoto is declared inside the loop, so each queued dispatcher
                            // delegate below captures its own Photo rather than the last one.
                            Photo tempPhoto = new Photo();
                            tempPhoto.Id = xmlNode.Attributes["id"].Value.ToString();
                            List<Sizes> getSizes = fAPI.GetPhotoSizes(tempPhoto.Id);
                            // The sizes request gets the same NetStatus check as the page request.
                            // When it reads false, the counters are reset, this photo is skipped,
                            // and the loop goes on to the next node.
                            if (!FlickrVariables.NetStatus)
                            {
                                FlickrVariables.Page = "0";
                                FlickrVariables.Pages = "0";
                                FlickrVariables.Perpage = "0";
                                FlickrVariables.Total = "0";
                                _dispatcher.BeginInvoke(DispatcherPriority.Input, (workerdelegate)delegate()
                                {
                                    if (obsCollectionPhotostream.Count > 0)
                                    {
                                        obsCollectionPhotostream.Clear();
                                    }
                                });
                                NoImagesToolTip = fAPI.RetrieveCultureInfo("NetConnectionMsg");
                                if (FlickrVariables.ProcessFlag == "You")
                                    m_AggregateViewModel.PanelList[0] = this;
                            }
                            else
                            {
                                // Matches each size by its exact label. Labels are checked in
                                // order and a later entry with the same label overwrites an
                                // earlier one.
                                for (int j = 0; j < getSizes.Count; j++)
                                {
                                    if (getSizes[j].Label == "Square")
                                    {
                                        tempPhoto.SquareSource = getSizes[j].Source;
                                        tempPhoto.SquareWidth = getSizes[j].Width;
                                        tempPhoto.SquareHeight = getSizes[j].Height;
                                    }
                                    else if (getSizes[j].Label == "Thumbnail")
                                    {
                                        tempPhoto.ThumbSource = getSizes[j].Source;
                                        tempPhoto.ThumbWidth = getSizes[j].Width;
                                        tempPhoto.ThumbHeight = getSizes[j].Height;
                                    }
                                    else if (getSizes[j].Label == "Small")
                                    {
                                        tempPhoto.SmallSource = getSizes[j].Source;
                                        tempPhoto.SmallWidth = getSizes[j].Width;
                                        tempPhoto.SmallHeight = getSizes[j].Height;
                                    }
                                    else if (getSizes[j].Label == "Medium")
                                    {
                                        tempPhoto.Medium500Source = getSizes[j].Source;
                                        tempPhoto.Medium500Width = getSizes[j].Width;
                                        tempPhoto.Medium500Height = getSizes[j].Height;
                                    }
                                    else if (getSizes[j].Label == "Medium 640")
                                    {
                                        tempPhoto.Medium640Source = getSizes[j].Source;
                                        tempPhoto.Medium640Width = getSizes[j].Width;
                                        tempPhoto.Medium640Height = getSizes[j].Height;
                                    }
                                    else if (getSizes[j].Label == "Large")
                                    {
                                        tempPhoto.LargeSource = getSizes[j].Source;
                                        tempPhoto.LargeWidth = getSizes[j].Width;
                                        tempPhoto.LargeHeight = getSizes[j].Height;
                                    }
                                    else
                                    {
                                        // Any label not matched above lands in the Original
                                        // fields, so when several such labels appear, the last one
                                        // in the list is kept.
                                        tempPhoto.OriginalSource = getSizes[j].Source;
                                        tempPhoto.OriginalWidth = getSizes[j].Width;
                                        tempPhoto.OriginalHeight = getSizes[j].Height;
                                    }
                                }
                                // Only the first PhotoInfo entry is read; an empty list throws
                                // ArgumentOutOfRangeException, and the outer catch ends the page
                                // there, keeping the photos already queued.
                                List<PhotoInfo> getphotoinfo = fAPI.GetPhotoInfo(tempPhoto.Id);
                                tempPhoto.PhotoDescription = getphotoinfo[0].Description;
                                tempPhoto.PhotoTags = getphotoinfo[0].Tags;
                                tempPhoto.Owner = xmlNode.Attributes["owner"].Value.ToString();
                                tempPhoto.Secret = xmlNode.Attributes["secret"].Value.ToString();
                                tempPhoto.Server = xmlNode.Attributes["server"].Value.ToString();
                                tempPhoto.Farm = xmlNode.Attributes["farm"].Value.ToString();
                                tempPhoto.Title = xmlNode.Attributes["title"].Value.ToString();
                                tempPhoto.IsPublic = xmlNode.Attributes["ispublic"].Value.ToString();
                                tempPhoto.IsFamily = xmlNode.Attributes["isfamily"].Value.ToString();
                                tempPhoto.IsFriend = xmlNode.Attributes["isfriend"].Value.ToString();
                                // DoWork passes FlickrVariables.Nsid as user_id, so photos fetched
                                // through that path are marked as the user's own stream.
                                if (FlickrVariables.Nsid == user_id)
                                    tempPhoto.ISYourStream = true;
                                else
                                    tempPhoto.ISYourStream = false;
                                // BeginInvoke queues the add on the dispatcher's thread without
                                // waiting, so CollectionChanged is raised there instead of on the
                                // worker thread. The panel slot is set inside the same delegate,
                                // after the add.
                                _dispatcher.BeginInvoke(DispatcherPriority.Input, (workerdelegate)delegate()
                                {
                                    obsCollectionPhotostream.Add(tempPhoto);
                                    OnPropertyChanged("PhotostreamCollection");
                                    if (FlickrVariables.ProcessFlag == "You")
                                        m_AggregateViewModel.PanelList[0] = this;
                                });
                            }
                        }
                    }
                    else
                    {
                        // A response whose stat is not "ok" is handled like an offline response
                        // for the counters, but the collection and tooltip are left as they are.
                        FlickrVariables.Page = "0";
                        FlickrVariables.Pages = "0";
                        FlickrVariables.Perpage = "0";
                        FlickrVariables.Total = "0";
                    }
                }
            }
            catch (XmlException xmlEx)
            {
                // Any exception stops the rest of the page; photos already queued on the
                // dispatcher are still added.
                CLog.writeException(xmlEx.Message, "Flickr_GetPhotoStream", xmlEx);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "Flickr_GetPhotoStream", ex);
            }
        }

        /// <summary>
        /// To initialise the right side view with label,progress bar and thumbnails
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                // A call made while a fetch is running is ignored, including navigation from other
                // callers; the completed handler sets worker back to null.
                if (worker == null)
                {
                    // Marks this view as the active one, so DoWork and the fetch place this view
                    // model in PanelList slot 0 unless something else changes the flag first.
                    FlickrVariables.ProcessFlag = "You";
                    FirstToolTip = fAPI.RetrieveCultureInfo("First");
                    PrevToolTip = fAPI.RetrieveCultureInfo("Previous");
                    NextToolTip = fAPI.RetrieveCultureInfo("Next");
                    LastToolTip = fAPI.RetrieveCultureInfo("Last");
                    OfToolTip = " " + fAPI.RetrieveCultureInfo("OF") + " ";
                    ToToolTip = " " + fAPI.RetrieveCultureInfo("TO") + " ";
                    NoImagesToolTip = fAPI.RetrieveCultureInfo("NoImages");
                    SlideshowToolTip = fAPI.RetrieveCultureInfo("Slideshow");
                    // Pagination and the no-photos message are hidden before the fetch; DoWork
                    // shows them again depending on the page counters.
                    ViewPagination = Visibility.Hidden;
                    OnPropertyChanged("ViewPagination");
                    ViewNoPhotos = Visibility.Hidden;
                    // A new worker is created for each fetch and hooked to DoWork and the
                    // completed handler before RunWorkerAsync, so both handlers are attached when
                    // the work starts.
                    worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(DoWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                    worker.RunWorkerAsync();
                }
            }
            catch (InvalidOperationException invOpEx)
            {
                CLog.writeException(invOpEx.Message, "InitialiseRightSideView", invOpEx);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }
        }

        /// <summary>
        /// Reinitialises the thumbnails again
        /// </summary>
        public void InitialiseRightSideViewBack()
        {
            try
            {
                // While a collection exists, the view is shown again from the photos already held,
                // without a new request; only a null collection, as after Dispose, triggers a
                // fetch.
                if (PhotostreamCollection != null)
                {
                    FlickrVariables.ProcessFlag = "You";
                    m_AggregateViewModel.PanelList[0] = this;
                }
                else
                {
                    InitialiseRightSideView();
                }
            }
            catch (InvalidOperationException invOpEx)
            {
                CLog.writeException(invOpEx.Message, "InitialiseRightSideViewBack", invOpEx);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideViewBack", ex);
            }
        }

        /// <summary>
        /// Background worker completed Event to hide progress bar and set thumbnails
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // BackgroundWorker raises this after DoWork returns, on the thread that called
                // RunWorkerAsync when it has a synchronization context. DoWork catches its own
                // exceptions, so this runs after failed fetches too.
                SetProgressBarVisibility(false);
                // Clearing worker lets the next InitialiseRightSideView start a fetch, and
                // clearing PaginationProgress enables the navigation commands again.
                worker = null;
                PaginationProgress = false;
                OnPropertyChanged("ViewPagination");
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "worker_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// Sets Progress Bar Visibility
        /// </summary>
        /// <param name="isvisible"></param>
        public void SetProgressBarVisibility(bool isvisible)
        {
            try
            {
                // Count > 0 does not ensure an index 1: ElementAt(1) on a one-item list throws
                // ArgumentOutOfRangeException, which the catch below logs.
                if (PanelList!=null && PanelList.Count >0 && PanelList.ElementAt<object>(1)!=null)
                {
                    object o = PanelList.Select(temp => temp).ElementAt<object>(1);
                    ObservableCollection<CustomCollection> collection = (ObservableCollection<CustomCollection>)o;
                    FlickrViewModel obj = (FlickrViewModel)collection
                                .Where(temp => temp.Key.ToString() == "FlickrViewModel")
                                .Select(temp => temp.Value)
                                .FirstOrDefault();
                    if (obj != null)
                    {
                        // Sets the visibility field on every entry keyed "FlickrViewModel", while
                        // only the first such entry, obj, gets MakeProgressBarVisibile.
                        foreach (CustomCollection c in collection)
                        {
                            if (c.Key == "FlickrViewModel")
                            {
                                if (isvisible)
                                    ((FlickrViewModel)c.Value).visibility = Visibility.Visible;
                                else
                                    ((FlickrViewModel)c.Value).visibility = Visibility.Hidden;
                            }
                        }
                        obj.MakeProgressBarVisibile(isvisible);
                    }
                    o = null;
                    obj = null;
                }
            }
            catch (ArgumentNullException argEx)
            {
                CLog.writeException(argEx.Message, "SetProgressBarVisibility", argEx);
            }
            catch (ArgumentOutOfRangeException argoutEx)
            {
                CLog.writeException(argoutEx.Message, "SetProgressBarVisibility", argoutEx);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "SetProgressBarVisibility", ex);
            }
        }

        /// <summary>
        /// Do Work function for background worker to process the images fetching
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker's thread. The order matters: the progress bar and
                // PaginationProgress are set before the request, so navigation is blocked for the
                // whole fetch.
                SetProgressBarVisibility(true);
                PaginationProgress = true;
                // A new collection drops the previous page's photos before the new page is added
                // to it.
                PhotostreamCollection = new ObservableCollection<Photo>();
                // Start is the one-based page number: start 0 asks Flickr for page 1.
                Flickr_GetPhotoStream(FlickrVariables.Nsid,Start);
                if (!FlickrVariables.NetStatus)
                {
                    FlickrVariables.Page = "0";
                    FlickrVariables.Pages = "0";
                    FlickrVariables.Perpage = "0";
                    FlickrVariables.Total = "0";
                    _dispatcher.BeginInvoke(DispatcherPriority.Input, (workerdelegate)delegate()
                   {
                       if (obsCollectionPhotostream.Count > 0)
                       {
                           obsCollectionPhotostream.Clear();
                       }
                   });
                    NoImagesToolTip = fAPI.RetrieveCultureInfo("NetConnectionMsg");
                    ViewNoPhotos = Visibility.Visible;
                    if (FlickrVariables.ProcessFlag == "You")
                        m_AggregateViewModel.PanelList[0] = this;
                }
                else
                {
                    // The counters are strings written by the fetch. Convert.ToInt32 returns 0 for
                    // null, and a non-numeric value throws FormatException, which the general
                    // catch logs.
                    totalItems = Convert.ToInt32(FlickrVariables.Total);
                    // Any page count above zero shows pagination, the slideshow button and
                    // Next/Last; the checks below then hide what does not apply.
                    if ((Convert.ToInt32(FlickrVariables.Pages)) > 0)
                    {
                        ViewPagination = Visibility.Visible;
                        ViewSlideshowBtn = Visibility.Visible;
                        NextLastButtonEnabled = Visibility.Visible;
                    }
                    // When the fetched page is the last one Flickr reports, Next/Last are hidden.
                    // For example, Pages 3 and start 2 match.
                    if (((Convert.ToInt32(FlickrVariables.Pages)) == start + 1))
                    {
                        NextLastButtonEnabled = Visibility.Hidden;
                    }
                    if(obsCollectionPhotostream != null && obsCollectionPhotostream.Count > 0)
                    {
                        if (obsCollectionPhotostream.Count > 0)
                        {
                            ViewSlideshowBtn = Visibility.Visible;
                            ViewYourPhotos = Visibility.Visible;
                        }
                    }
                    else if (totalItems == 0)
                    {
                        // No photos on the account: pagination and the slideshow are hidden and
                        // the no-photos message is shown.
                        ViewSlideshowBtn = Visibility.Hidden;
                        ViewPagination = Visibility.Hidden;
                        OnPropertyChanged("ViewPagination");
                        ViewYourPhotos = Visibility.Collapsed;
                        ViewNoPhotos = Visibility.Visible;
                    }
                    // A single page needs no navigation in either direction.
                    if ((Convert.ToInt32(FlickrVariables.Pages)) == 1)
                    {
                        FirstPrevButtonEnabled = Visibility.Hidden;
                        NextLastButtonEnabled = Visibility.Hidden;
                    }
                    // These getters are computed from start, startItem, itemCount and totalItems,
                    // so the view is told to re-read them after each fetch.
                    OnPropertyChanged("Start");
                    OnPropertyChanged("StartItem");
                    OnPropertyChanged("End");
                    OnPropertyChanged("TotalItems");
                }
                // Set again after the flags so the panel slot holds this view model with its
                // updated state, unless ProcessFlag has moved away from "You".
                if (FlickrVariables.ProcessFlag == "You")
                    m_AggregateViewModel.PanelList[0] = this;
                IsVisible = false;
            }
            catch (ArgumentNullException argEx)
            {
                CLog.writeException(argEx.Message, "DowWork", argEx);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "DoWork", ex);
            }
        }

        /// <summary>
        ///Dispose function to clear the objects and viewmodels
        /// </summary>
        public void Dispose()
        {
            try
            {
                // worker is non-null only while a fetch is running. The collection and aggregate
                // references are dropped after it, and the PhotostreamCollection setter raises a
                // change with the null value.
                if (worker != null)
                    worker.Dispose();
                PhotostreamCollection = null;
                m_AggregateViewModel = null;
            }
            catch (ArgumentNullException argEx)
            {
                CLog.writeException(argEx.Message, "Dispose", argEx);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "Dispose", ex);
            }
        }
    }
}
