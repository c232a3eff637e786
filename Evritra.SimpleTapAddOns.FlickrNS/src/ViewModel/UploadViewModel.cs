namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    #region NameSpace
    using System;
    using System.Net;
    using System.Windows.Input;
    using Evritra.SimpleTapAddOns.FlickrNS.Model;
    using System.Windows;
    using System.Xml;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using Evritra.SimpleTapAddOns.FlickrNS.Command;
    using System.Linq;
    using System.Threading;
    using Evritra.TELREVEX.Core.Logging;
    using System.Windows.Media.Animation;
    #endregion

    public class UploadViewModel : AggregateTileBaseViewModel, IDataErrorInfo
    {
        #region Datamembers/Properties
        FlickrAPI objApi = new FlickrAPI();
        private string title;
        /// <summary>
        /// Title Property which is bound with the UI.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        #region TheList
        private ObservableCollection<BoolStringClass> m_TheList;
        public ObservableCollection<BoolStringClass> TheList
        {
            get
            {
                // Each read builds a new list with the Friend (1) and Family (2) entries. Any
                // value assigned through the setter is therefore never returned.
                m_TheList = new ObservableCollection<BoolStringClass>();
                m_TheList.Add(new BoolStringClass() { TheText = "Friend", TheValue = 1 });
                m_TheList.Add(new BoolStringClass() { TheText = "Family", TheValue = 2 });
                return m_TheList;
            }
            set
            {
                m_TheList = value;
                OnPropertyChanged("TheList");
            }
        }
        #endregion

        private string description;
        /// <summary>
        /// Description Property which is bound with the UI.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }

        private string image;
        /// <summary>
        /// Image Property which is bound with the UI.
        /// </summary>
        public string Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        private bool is_Public;
        /// <summary>
        /// is_Public Property which is bound with the UI.
        /// </summary>
        public bool Is_Public
        {
            get
            {
                return is_Public;
            }
            set
            {
                is_Public = value;
                OnPropertyChanged("Is_Public");
            }

        }

        private bool is_Friend;
        /// <summary>
        /// Is_Friend property which is bound with the UI.
        /// </summary>
        public bool Is_Friend
        {
            get
            {
                return is_Friend;
            }
            set
            {
                is_Friend = value;
                OnPropertyChanged("Is_Friend");
            }
        }

        private bool is_Family;
        /// <summary>
        /// Is_Family Property which is bound with the UI.
        /// </summary>
        public bool Is_Family
        {
            get
            {
                return is_Family;
            }
            set
            {
                is_Family = value;
                OnPropertyChanged("Is_Family");
            }
        }

        private string tags;
        /// <summary>
        /// Tags Property which is bound with the UI.
        /// </summary>
        public string Tags
        {
            get
            {
                return tags;
            }
            set
            {
                tags = value;
                OnPropertyChanged("Tags");
            }
        }

        private string className;
        /// <summary>
        /// ClassName Property which is bound with the UI.
        /// </summary>
        public string ClassName
        {
            get
            {
                return className;
            }
            set
            {
                className = value;
            }
        }

        private string methodName;
        /// <summary>
        /// MethodName Property which is bound with the UI.
        /// </summary>
        public string MethodName
        {
            get
            {
                return methodName;
            }
            set
            {
                methodName = value;
            }

        }

        private string _imageError;
        /// <summary>
        /// ImageError Property which is bound with the UI.
        /// </summary>
        public string ImageError
        {
            get
            {
                return _imageError;
            }
            set
            {
                _imageError = value;
                OnPropertyChanged("ImageError");
            }
        }

        private string uploadResult;
        /// <summary>
        /// UploadResult Property which is bound with the UI.
        /// </summary>
        public string UploadResult
        {
            get
            {
                return uploadResult;
            }
            set
            {
                uploadResult = value;
                OnPropertyChanged("UploadResult");
            }
        }

        private bool m_UploadEnabled = true;
        /// <summary>
        /// UploadEnabled Property to UnBlock the UserInput which is bound with the UI.
        /// </summary>
        public bool UploadEnabled
        {
            get
            {
                return m_UploadEnabled;
            }
            set
            {
                m_UploadEnabled = value;
                OnPropertyChanged("UploadEnabled");
            }
        }

        private object parameter;
        /// <summary>
        /// Parameter which will be used for passing paramers between UI and UploadViewModel.
        /// </summary>
        public object Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
            }
        }

        private string titleText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string TitleText
        {
            get
            {
                return titleText;
            }
            set
            {
                titleText = value;
                OnPropertyChanged("TitleText");
            }
        }

        private string descriptionText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string DescriptionText
        {
            get
            {
                return descriptionText;
            }
            set
            {
                descriptionText = value;
                OnPropertyChanged("DescriptionText");
            }
        }

        private string imageText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string ImageText
        {
            get
            {
                return imageText;
            }
            set
            {
                imageText = value;
                OnPropertyChanged("ImageText");
            }
        }

        private string viewText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string ViewText
        {
            get
            {
                return viewText;
            }
            set
            {
                viewText = value;
                OnPropertyChanged("ViewText");
            }
        }

        private string publicText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string PublicText
        {
            get
            {
                return publicText;
            }
            set
            {
                publicText = value;
                OnPropertyChanged("PublicText");
            }
        }

        private string friendText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string FriendText
        {
            get
            {
                return friendText;
            }
            set
            {
                friendText = value;
                OnPropertyChanged("FriendText");
            }
        }

        private string familyText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string FamilyText
        {
            get
            {
                return familyText;
            }
            set
            {
                familyText = value;
                OnPropertyChanged("FamilyText");
            }
        }

        private string tagsText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string TagsText
        {
            get
            {
                return tagsText;
            }
            set
            {
                tagsText = value;
                OnPropertyChanged("TagsText");
            }
        }

        private string uploadText;
        /// <summary>
        /// Text property for property Label.
        /// </summary>
        public string UploadText
        {
            get
            {
                return uploadText;
            }
            set
            {
                uploadText = value;
                OnPropertyChanged("UploadText");
            }
        }

        private string headerText;
        /// <summary>
        /// Text property for Header Label.
        /// </summary>
        public string HeaderText
        {
            get
            {
                return headerText;
            }
            set
            {
                headerText = value;
                OnPropertyChanged("HeaderText");
            }
        }

        private string sizeErrorText;
        /// <summary>
        /// Size error which will be shown at the UI label.
        /// </summary>
        public string SizeErrorText
        {
            get
            {
                return sizeErrorText;
            }
            set
            {
                sizeErrorText = value;
                OnPropertyChanged("SizeErrorText");
            }
        }

        private string emptyErrorText;
        /// <summary>
        /// Empty image error which will be shown at the UI label.
        /// </summary>
        public string EmptyErrorText
        {
            get
            {
                return emptyErrorText;
            }
            set
            {
                emptyErrorText = value;
                OnPropertyChanged("EmptyErrorText");
            }
        }

        private string typeErrorText;
        /// <summary>
        /// Image type error which will be shown at the UI label.
        /// </summary>
        public string TypeErrorText
        {
            get
            {
                return typeErrorText;
            }
            set
            {
                typeErrorText = value;
                OnPropertyChanged("TypeErrorText");
            }
        }

        private bool m_isEnabled;
        /// <summary>
        /// isEnabled Property to enable and disable controls which is bound with the UI.
        /// </summary>
        public bool isEnabled
        {
            get
            {
                return m_isEnabled;
            }
            set
            {
                m_isEnabled = value;
                OnPropertyChanged("isEnabled");
            }
        }


        /// <summary>
        /// Ischecked Property which is bound with the UI.
        /// </summary>
        private bool m_Ischecked = true;
        public bool Ischecked
        {
            get
            {
                return m_Ischecked;
            }
            set
            {
                m_Ischecked = value;
                OnPropertyChanged("Ischecked");
            }
        }

        private bool m_IsFamilychecked = false;
        /// <summary>
        /// IsFamilychecked Property which is bound with the UI.
        /// </summary>
        public bool IsFamilychecked
        {
            get
            {
                return m_IsFamilychecked;
            }
            set
            {
                m_IsFamilychecked = value;
                OnPropertyChanged("IsFamilychecked");
            }

        }

        private bool m_IsFriendchecked = false;
        /// <summary>
        /// IsFriendchecked Property which is bound with the UI.
        /// </summary>
        public bool IsFriendchecked
        {
            get
            {
                return m_IsFriendchecked;
            }
            set
            {
                m_IsFriendchecked = value;
                OnPropertyChanged("IsFriendchecked");
            }
        }

        private Evritra.SimpleTapAddOns.FlickrNS.Model.UploadCommandParameters objUploadCommandParameters;
        public Evritra.SimpleTapAddOns.FlickrNS.Model.UploadCommandParameters ObjUploadCommandParameters
        {
            get { return objUploadCommandParameters; }
            set { objUploadCommandParameters = value; }
        }

        private Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFamily isFamily;
        public Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFamily IsFamily
        {
            get { return isFamily; }
            set { isFamily = value; }
        }

        private Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFriend isFriend;
        public Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFriend IsFriend
        {
            get { return isFriend; }
            set { isFriend = value; }
        }

        /// <summary>
        /// Uploads default to public, which matches Ischecked starting as true.
        /// </summary>
        private Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsPublic isPublic = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsPublic.Yes;
        public Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsPublic IsPublic
        {
            get { return isPublic; }
            set { isPublic = value; }
        }

        /// <summary>
        /// These are the property names that IsValid and GetValidationError check. Only Image is
        /// validated.
        /// </summary>
        private static readonly string[] ValidatedProperties = { "Image" };

        private double m_gridWidth;
        /// <summary>
        /// GridWidth is set from the control width in InitialiseRightSideView and is capped at 550.
        /// </summary>
        public double GridWidth
        {
            get { return m_gridWidth; }
            set
            {
                m_gridWidth = value;
                OnPropertyChanged("GridWidth");
            }
        }

        /// <summary>
        /// Returns the validation error for the given property, or null if the property is valid.
        /// </summary>
        /// <param name="propertyName"></param>
        private string GetValidationError(string propertyName)
        {
            try
            {
                // Only names listed in ValidatedProperties are checked, and any other name is
                // treated as valid.
                if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
                {
                    return null;
                }
                // ImageError is reset before each validation, so a stale message does not stay on
                // screen after the input becomes valid.
                ImageError = null;
                switch (propertyName)
                {
                    case "Image":
                        {
                            ImageError = ValidateImage();
                            break;
                        }
                }
                // Returns ImageError, which ValidateImage's result has just replaced. Null means
                // the property is valid.
                return ImageError;
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "GetValidationError", ex);
                return null;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "GetValidationError", ex);
                return null;
            }
        }

        /// <summary>
        /// Checks whether the value is null, empty or only whitespace.
        /// </summary>
        /// <param name="value"></param>  
        private static bool IsStringMissing(string value)
        {
            // A whitespace-only path counts as missing. For example, "   " trims to empty.
            return String.IsNullOrEmpty(value) || value.Trim() == String.Empty;
        }

        /// <summary>
        /// Checks that an image is entered and that it has a supported file extension.
        /// </summary>
        private string ValidateImage()
        {
            try
            {
                // A missing path returns the empty-image message before the type check. The type
                // check would otherwise report "wrong type" for a blank path.
                if (IsStringMissing(Image))
                {
                    EmptyErrorText = objApi.RetrieveCultureInfo("ImagecannotbeEmpty");
                    return EmptyErrorText;
                }

                // The extension check is a case-insensitive substring match, not a check of the
                // file's ending. For example, "a.jpg.txt" passes and "a.gif" fails. The field
                // image is read directly here, and it matches Image.
                if (!image.ToString().ToLower().Contains(".jpg")
                    && !image.ToString().ToLower().Contains(".bmp")
                    && !image.ToString().ToLower().Contains(".jpeg")
                    && !image.ToString().ToLower().Contains(".png"))
                {
                    TypeErrorText = objApi.RetrieveCultureInfo("Imagetype");
                    return TypeErrorText;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "ValidateImage", ex);
            }
            return null;
        }

        /// <summary>
        /// Property for the UI to bind the method of PageSwitch.
        /// </summary>
        public string BindingViewModel
        {
            get
            {
                // This string is read by the page switch. It names the method to run before the
                // page is shown and the class that owns it, in the form "Method,Class".
                return "InitialiseRightSideView,UploadViewModel";
            }
        }
        #endregion

        private AggregateTileBaseViewModel m_AggregateViewModel;

        /// <summary>
        /// A constructor.
        /// </summary>
        public UploadViewModel()
        {
        }

        /// <summary>
        /// A constructor.
        /// </summary>
        /// <param name="aggregateViewModel"></param>
        public UploadViewModel(AggregateTileBaseViewModel aggregateViewModel)
        {
            try
            {
                m_AggregateViewModel = aggregateViewModel;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "UploadViewModel", ex);
            }
        }

        /// <summary>
        /// As we have setted the PageSwitch methodname and Executeclass to this method.
        /// It will be get executed before switching the UI to this page.
        /// </summary>
        public void InitialiseRightSideView()
        {
            try
            {
                UploadResult = "";
                // Marks the current process as an upload for code that reads the shared
                // FlickrVariables.
                FlickrVariables.ProcessFlag = "Upload";
                TitleText = objApi.RetrieveCultureInfo("Title");
                DescriptionText = objApi.RetrieveCultureInfo("Description");
                ImageText = objApi.RetrieveCultureInfo("Image");
                ViewText = objApi.RetrieveCultureInfo("ViewTo");
                PublicText = objApi.RetrieveCultureInfo("Public");
                FriendText = objApi.RetrieveCultureInfo("Friend");
                FamilyText = objApi.RetrieveCultureInfo("Family");
                TagsText = objApi.RetrieveCultureInfo("Tags");
                HeaderText = objApi.RetrieveCultureInfo("FlickrUpload");
                UploadText = objApi.RetrieveCultureInfo("Upload");
                // The width is capped at 550. For example, a control width of 800 gives 550, and
                // 400 gives 400.
                if (UserControlWidth >= 550)
                {
                    GridWidth = 550;
                }
                else
                {
                    GridWidth = UserControlWidth;
                }
                // Registers this view model as the right-hand panel in the aggregate's PanelList.
                // This throws if the parameterless constructor was used, because
                // m_AggregateViewModel is then null; the exception is caught and logged.
                m_AggregateViewModel.PanelList[Convert.ToInt16(PanelPosition.Right)] = this;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "InitialiseRightSideView", ex);
            }
        }

        /// <summary>
        /// If one of the properties fails the validation, the IsValid Property returns false.
        /// </summary>
        public bool IsValid
        {
            get
            {
                foreach (var property in ValidatedProperties)
                {
                    if (GetValidationError(property) != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// This method checks whether the downloaded image data is of valid size.
        /// If the image is larger than 2MB then, the user will be notified with the message on UI that the image size cannot be more than 2MB.
        /// </summary>
        /// <param name="imagesize"></param>
        public bool IsValidSize(byte[] imagesize)
        {
            bool flag = true;
            try
            {
                // The limit is 2097152 bytes, which is 2 × 1024 × 1024, or 2 MB. An image of
                // exactly 2097152 bytes still passes. A null array throws, and the exception is
                // caught, logged and leaves flag true.
                if (imagesize.Length > FlickrVariables.UploadImageSize)
                {
                    // The size message is written to both ImageError and SizeErrorText so that
                    // either bound label can show it.
                    ImageError = objApi.RetrieveCultureInfo("ImageSize");
                    SizeErrorText = objApi.RetrieveCultureInfo("ImageSize");
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "IsValidSize", ex);
            }
            return flag;
        }

        private BackgroundWorker worker;

        /// <summary>
        /// Stores the upload parameters and starts the background upload unless one is already running.
        /// </summary>
        /// <param name="parameter"></param>
        public void UploadtoFlickr(object parameter)
        {
            try
            {
                Parameter = parameter;
                UploadResult = string.Empty;
                // A new worker is created only when none is running, so a second click during an
                // upload does nothing. worker_RunWorkerCompleted resets the field to null, which
                // allows the next upload.
                if (worker == null)
                {
                    worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(DoWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                    worker.RunWorkerAsync();
                }
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "UploadtoFlickr", ex);
            }
            catch (WebException ex)
            {
                CLog.writeException(ex.Message, "UploadtoFlickr", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "UploadtoFlickr", ex);
            }
        }

        /// <summary>
        /// Error info.
        /// </summary>
        string IDataErrorInfo.Error
        {
            // This is constant text and does not depend on the current input.
            get { return "Image is Required field"; }
        }

        /// <summary>
        /// Column error info; always returns null.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        string IDataErrorInfo.this[string columnName]
        {
            // Returns null for every column, so WPF bindings that rely on IDataErrorInfo never
            // show an error. Validation messages reach the UI through ImageError and the
            // *ErrorText properties instead.
            get { return null; }
        }

        /// <summary>
        /// As the xml is pulled from the response of response of the API, this method is used to check whether we sucessfully fecthed the xml.
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public bool XmlStatus(XmlDocument xmlDoc)
        {
            try
            {
                // The status comes from the "stat" attribute of the root rsp element, and only
                // "ok" returns true. If there are several rsp nodes, the last one decides. A
                // missing attribute throws, and the method returns false.
                XmlNodeList nodeList = xmlDoc.SelectNodes("/rsp");
                string status = string.Empty;
                foreach (XmlNode node in nodeList)
                {
                    status = node.Attributes["stat"].Value.ToString();
                }
                if (status == "ok")
                    return true;
                else
                    return false;
            }
            catch (XmlException ex)
            {
                CLog.writeException(ex.Message, "XmlStatus", ex);
                return false;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "XmlStatus", ex);
                return false;
            }
        }

        private RelayCommand m_UploadCommand;
        /// <summary>
        /// Bound to the Upload button; its parameter is the UploadCommandParameters the converter builds.
        /// </summary>
        public RelayCommand UploadCommand
        {
            get
            {
                if (m_UploadCommand == null)
                {
                    m_UploadCommand = new RelayCommand(param => this.UploadtoFlickr(param));
                }
                return m_UploadCommand;
            }
        }

        private RelayCommand m_CheckedCommand;
        /// <summary>
        /// This command will be binded to ischecked comamnd in xaml.
        /// </summary>
        public RelayCommand CheckedCommand
        {
            get
            {
                if (m_CheckedCommand == null)
                {
                    m_CheckedCommand = new RelayCommand(param => this.CheckChangedEvent());
                }
                return m_CheckedCommand;
            }
        }
        /// <summary>
        /// Based on the state check box the properties will be activated and deactivated appropriately.
        /// </summary>
        private void CheckChangedEvent()
        {
            try
            {
                // Public visibility excludes friend and family. Ticking it clears both boxes,
                // disables them and sets the upload flags to public only.
                if (Ischecked)
                {
                    isEnabled = false;
                    IsFamilychecked = false;
                    IsFriendchecked = false;
                    IsFamily = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFamily.No;
                    IsFriend = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFriend.No;
                    IsPublic = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsPublic.Yes;
                    // The isEnabled setter already raises this notification, so this raises it a
                    // second time.
                    OnPropertyChanged("isEnabled");
                }

                else
                {
                    // When the upload is not public, the friend and family flags follow their
                    // check boxes, and IsPublic is No.
                    isEnabled = true;

                    if (IsFamilychecked)
                    {
                        IsFamily = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFamily.Yes;
                    }
                    else
                    {
                        IsFamily = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFamily.No;
                    }
                    if (IsFriendchecked)
                    {
                        IsFriend = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFriend.Yes;
                    }
                    else
                    {
                        IsFriend = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFriend.No;
                    }
                    IsPublic = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsPublic.No;
                    OnPropertyChanged("isEnabled");
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "CheckChangedEvent", ex);
            }
        }

        /// <summary>
        /// On completion of the background thread this method is invoked. 
        /// This will make the progressbar and its content hidden and it will also set the worker to null to invoke the asynchronous operation again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The Upload button comes back when the upload ends, whatever came back.
                UploadEnabled = true;
                SetProgressBarVisibility(false);
                // Image is cleared on every completion, including validation and size failures.
                Image = string.Empty;
                // Clearing the worker lets UploadtoFlickr start a new upload. This runs after
                // SetProgressBarVisibility, so an exception there skips this line, and no later
                // upload can start.
                worker = null;
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "worker_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// This mehthod recieves a boolean flag as parameter to set the visibility of the progressbar and its content.
        /// </summary>
        public void SetProgressBarVisibility(bool isvisible)
        {
            try
            {
                // The left panel is read from PanelList index 1 as a collection of
                // CustomCollection. ElementAt throws ArgumentOutOfRangeException when there is
                // only one entry, and that exception is caught below.
                if (PanelList != null && PanelList.Count > 0)
                {
                    if (PanelList.ElementAt(1) != null)
                    {
                        ObservableCollection<CustomCollection> PanelListLeftPanel = (ObservableCollection<CustomCollection>)PanelList.Select(temp => temp).ElementAt(1);
                        FlickrViewModel objFlickrViewModel = (FlickrViewModel)(PanelListLeftPanel.Where(temp => temp.Key.ToString() == "FlickrViewModel").Select(temp => temp.Value)).FirstOrDefault();
                        if (objFlickrViewModel != null)
                        {
                            // Every entry keyed "FlickrViewModel" has its visibility set. The
                            // progress bar is then toggled only on the first such entry, which was
                            // found above.
                            foreach (CustomCollection dictionaryitem in PanelListLeftPanel)
                            {
                                if (dictionaryitem.Key == "FlickrViewModel")
                                {
                                    if (isvisible)
                                    {
                                        ((FlickrViewModel)dictionaryitem.Value).visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        ((FlickrViewModel)dictionaryitem.Value).visibility = Visibility.Hidden;
                                    }
                                }
                            }
                            objFlickrViewModel.MakeProgressBarVisibile(isvisible);
                        }
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "SetProgressBarVisibility", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                CLog.writeException(ex.Message, "SetProgressBarVisibility", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "SetProgressBarVisibility", ex);
            }
        }

        /// <summary>
        /// This is the main method where the user inputs are checked for the validity and based on the outcome the uploadprocess is initaited.
        /// This method inturn invokes Uploader class method (Uploadphoto) will responsible for POST action to the Flickr API.
        /// After the post operation is finished the upload result will be returned to this method and it will be used for checking the result
        /// at the API side to know whether the upload is success or not and if the upload is fail then the reason for the failure is obtained.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // DoWork runs on the BackgroundWorker thread, so every property set in this method
                // raises PropertyChanged from that thread.
                SetProgressBarVisibility(true);
                this.ImageError = null;
                this.UploadResult = null;
                // Uploader.UploadResult is static and shared, so it is cleared before the upload
                // starts. Otherwise the wait loop below would see the previous upload's result and
                // stop at once.
                Uploader.UploadResult = string.Empty;
                Uploader objUploader = new Uploader();
                WebClient webClient = new WebClient();
                // Parameter must be an UploadCommandParameters, because the cast throws otherwise.
                // Setting Image here makes the IsValid check below validate the path that is about
                // to be uploaded.
                Image = ((UploadCommandParameters)Parameter).Image;
                UploadEnabled = false;
                if (IsValid)
                {
                    FlickrAPI objFlickrAPI = new FlickrAPI();
                    // An auth token is requested only when none is cached. A null token does not
                    // match string.Empty and is not fetched here.
                    if (FlickrVariables.Token == string.Empty)
                    {
                        objFlickrAPI.GetAuthToken();
                    }

                    // The full image is downloaded through WebClient only so that its byte length
                    // can be checked. The path in Image may be a local file path or a URL. A
                    // download failure throws and is caught below.
                    byte[] imageData = webClient.DownloadData(Image);

                    if (IsValidSize(imageData))
                    {
                        // Tags.ToString() throws if Tags is null. The exception is caught and
                        // logged below.
                        var stringTags = ((UploadCommandParameters)Parameter).Tags.ToString();

                        objUploader.UploadPhoto(((UploadCommandParameters)Parameter).Image, ((UploadCommandParameters)Parameter).Title, ((UploadCommandParameters)Parameter).Description, stringTags, this.IsPublic, this.IsFriend, this.IsFamily);

                        int waitCount = 0;
                        // Polls the shared static Uploader.UploadResult every 100 ms until it is
                        // non-empty or 30000 ms have been counted, which is 300 polls. The time
                        // spent in UploadPhoto itself is not counted, so the real wait can be
                        // longer.
                        while ((Uploader.UploadResult == null || Uploader.UploadResult == String.Empty) && waitCount < 30000)
                        {
                            Thread.Sleep(100);
                            waitCount += 100;
                        }
                        UploadResult = Uploader.UploadResult;

                        // Once a result has come, the form is cleared, visibility reset to public
                        // only and the Upload button re-enabled.
                        if (UploadResult != string.Empty && UploadResult != null)
                        {
                            Title = string.Empty;
                            Description = string.Empty;
                            Image = string.Empty;
                            Tags = string.Empty;
                            Ischecked = true;
                            IsFriendchecked = false;
                            IsFamilychecked = false;
                            isEnabled = false;
                            IsFamily = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFamily.No;
                            IsFriend = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsFriend.No;
                            IsPublic = Evritra.SimpleTapAddOns.FlickrNS.Model.Uploader.IsPublic.Yes;
                            UploadEnabled = true;
                        }
                        else if (!FlickrAPI.CheckConnection())
                        {
                            // No result came and there is no connection.
                            UploadResult = objApi.RetrieveCultureInfo("NetConnectionMsg");

                        }
                    }
                    else
                    {
                        UploadEnabled = true;
                    }
                }
                else
                {
                    UploadEnabled = true;
                }
            }

            catch (ArgumentNullException ex)
            {
                CLog.writeException(ex.Message, "DowWork", ex);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, "DoWork", ex);
            }
        }
    }

    /// <summary>
    /// Boolstring for show the array ins the radio buttons as simple strings.
    /// </summary>
    public class BoolStringClass
    {
        /// <summary>
        /// The label shown for the option.
        /// </summary>
        public string TheText { get; set; }
        /// <summary>
        /// The option's number: 1 for Friend and 2 for Family in TheList.
        /// </summary>
        public int TheValue { get; set; }
    }
}
