using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Evritra.SimpleTapAddOns.FlickrNS.Command;
using Evritra.SimpleTapAddOns.FlickrNS.Model;

namespace Evritra.SimpleTapAddOns.FlickrNS.ViewModel
{
    /// <summary>
    /// Base of every screen view model of the tile: the shared panel list (slot 0 the screen on the
    /// right, slot 1 the provider list), the layout sizes, the sign-in state and the progress bar.
    /// </summary>
    public class AggregateTileBaseViewModel : INotifyPropertyChanged
    {
        public enum PanelPosition
        {
            Right = 0,
            Left = 1
        }

        private static ObservableCollection<object> m_PanelList = new ObservableCollection<object>();
        private RelayCommand m_DelegateCommand;
        private int userWrapWidth, userControlWidth, rightRectangleWidth, containerHeight, topLeftRectangleHeight, bottomLeftRectangleHeight;
        private int contactsControlHeight, topContactsControlHeight;
        private Visibility m_visibility = Visibility.Hidden;
        private bool isenabled, isExpanded, expanderEnabled, isVisible;
        private string opacity, loginMessage, loginUserName, loginButton, loginCommandParameters, homeCommandParameters;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Static, so every view model of the tile reads the same list.
        /// </summary>
        public ObservableCollection<object> PanelList
        {
            get { return m_PanelList; }
            set
            {
                m_PanelList = value;
                OnPropertyChanged("PanelList");
            }
        }

        /// <summary>
        /// Runs InvokeViewModelMethod with the button's "Method,Key" parameter.
        /// </summary>
        public RelayCommand DelegateCommand
        {
            get
            {
                if (m_DelegateCommand == null)
                {
                    m_DelegateCommand = new RelayCommand(param => this.InvokeViewModelMethod(param));
                }
                return m_DelegateCommand;
            }
        }

        /// <summary>
        /// Calls the public parameterless method named before the comma on the provider whose key
        /// follows it, e.g. "InitialiseRightSideView,LoginViewModel".
        /// </summary>
        public virtual void InvokeViewModelMethod(object parameter)
        {
            if (parameter != null)
            {
                string[] arguments = parameter.ToString().Split(',');
                if (this.PanelList.ElementAt(1) != null)
                {
                    var providers = (ObservableCollection<CustomCollection>)this.PanelList.ElementAt(1);
                    var providerViewModel = providers.Where(temp => temp.Key == arguments[1]).Select(temp => temp.Value).FirstOrDefault();
                    if (providerViewModel != null)
                    {
                        providerViewModel.GetType().GetMethod(arguments[0]).Invoke(providerViewModel, null);
                    }
                }
            }
        }

        public virtual bool PreProcess()
        {
            return true;
        }

        public virtual bool PostProcess()
        {
            return true;
        }

        public int UserWrapWidth { get { return userWrapWidth; } set { userWrapWidth = value; OnPropertyChanged("UserWrapWidth"); } }
        public int UserControlWidth { get { return userControlWidth; } set { userControlWidth = value; OnPropertyChanged("UserControlWidth"); } }
        public int RightRectangleWidth { get { return rightRectangleWidth; } set { rightRectangleWidth = value; OnPropertyChanged("RightRectangleWidth"); } }
        public int ContainerHeight { get { return containerHeight; } set { containerHeight = value; OnPropertyChanged("ContainerHeight"); } }
        public int TopLeftRectangleHeight { get { return topLeftRectangleHeight; } set { topLeftRectangleHeight = value; OnPropertyChanged("TopLeftRectangleHeight"); } }
        public int BottomLeftRectangleHeight { get { return bottomLeftRectangleHeight; } set { bottomLeftRectangleHeight = value; OnPropertyChanged("BottomLeftRectangleHeight"); } }
        public int ContactsControlHeight { get { return contactsControlHeight; } set { contactsControlHeight = value; OnPropertyChanged("ContactsControlHeight"); } }
        public int TopContactsControlHeight { get { return topContactsControlHeight; } set { topContactsControlHeight = value; OnPropertyChanged("TopContactsControlHeight"); } }

        /// <summary>
        /// The progress bar's visibility; hidden until a screen starts loading.
        /// </summary>
        public Visibility visibility { get { return m_visibility; } set { m_visibility = value; OnPropertyChanged("visibility"); } }

        public bool Isenabled { get { return isenabled; } set { isenabled = value; OnPropertyChanged("Isenabled"); } }
        public bool IsExpanded { get { return isExpanded; } set { isExpanded = value; OnPropertyChanged("IsExpanded"); } }
        public bool ExpanderEnabled { get { return expanderEnabled; } set { expanderEnabled = value; OnPropertyChanged("ExpanderEnabled"); } }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; OnPropertyChanged("IsVisible"); } }

        public string Opacity { get { return opacity; } set { opacity = value; OnPropertyChanged("Opacity"); } }
        public string LoginMessage { get { return loginMessage; } set { loginMessage = value; OnPropertyChanged("LoginMessage"); } }
        public string LoginUserName { get { return loginUserName; } set { loginUserName = value; OnPropertyChanged("LoginUserName"); } }
        public string LoginButton { get { return loginButton; } set { loginButton = value; OnPropertyChanged("LoginButton"); } }
        public string LoginCommandParameters { get { return loginCommandParameters; } set { loginCommandParameters = value; OnPropertyChanged("LoginCommandParameters"); } }
        public string HomeCommandParameters { get { return homeCommandParameters; } set { homeCommandParameters = value; OnPropertyChanged("HomeCommandParameters"); } }
    }
}
