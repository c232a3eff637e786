namespace DalriVik.SimpleTapAddOns.ViewModel
{
    using DalriVik.SimpleTapAddOns.Command;
    using DalriVik.SimpleTapAddOns.Model;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Defines the <see cref="AggregateTileBaseViewModel" />
    /// </summary>
    public class AggregateTileBaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The Top, Bottom, TopLeft, et al.
        /// </summary>
        public enum PanelPosition
        {
            /// <summary>
            /// Defines the Right
            /// </summary>
            Right,

            /// <summary>
            /// Defines the Left
            /// </summary>
            Left,

            /// <summary>
            /// Defines the Top
            /// </summary>
            Top,

            /// <summary>
            /// Defines the Bottom
            /// </summary>
            Bottom,

            /// <summary>
            /// Defines the BottomLeft
            /// </summary>
            BottomLeft,

            /// <summary>
            /// Defines the BottomRight
            /// </summary>
            BottomRight,

            /// <summary>
            /// Defines the TopLeft
            /// </summary>
            TopLeft,

            /// <summary>
            /// Defines the TopRight
            /// </summary>
            TopRight
        }

        /// <summary>
        /// Defines the m_brushClickedConverter
        /// </summary>
        private static readonly BrushConverter m_brushClickedConverter = new BrushConverter();

        /// <summary>
        /// Defines the m_SecondVisiblity
        /// </summary>
        private Visibility m_SecondVisiblity = Visibility.Hidden;

        /// <summary>
        /// Defines the m_ThirdVisiblity
        /// </summary>
        private Visibility m_ThirdVisiblity = Visibility.Hidden;

        /// <summary>
        /// Defines the m_FirstVisiblity
        /// </summary>
        private Visibility m_FirstVisiblity;

        /// <summary>
        /// Defines the m_URISource
        /// </summary>
        private Uri m_URISource;

        /// <summary>
        /// Defines the m_BackGroundColor
        /// </summary>
        private SolidColorBrush m_BackGroundColor = (SolidColorBrush)m_brushClickedConverter.ConvertFrom("#000000");

        /// <summary>
        /// Defines the m_DelegateCommand
        /// </summary>
        private RelayCommand m_DelegateCommand;

        /// <summary>
        /// Defines the m_BackGroundColorTop
        /// </summary>
        private SolidColorBrush m_BackGroundColorTop = (SolidColorBrush)m_brushClickedConverter.ConvertFrom("#262626");

        /// <summary>
        /// Defines the m_PanelList
        /// </summary>
        private static ObservableCollection<object> m_PanelList = new ObservableCollection<object>();

        /// <summary>
        /// Defines the m_MusicControlVisiblity
        /// </summary>
        private Visibility m_MusicControlVisiblity;

        /// <summary>
        /// Defines the m_VisibleContentControl
        /// </summary>
        private Visibility m_VisibleContentControl = Visibility.Hidden;

        /// <summary>
        /// Defines the TempProvidersList
        /// </summary>
        public static ObservableCollection<CustomCollection> TempProvidersList = new ObservableCollection<CustomCollection>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregateTileBaseViewModel"/> class.
        /// </summary>
        public AggregateTileBaseViewModel()
        {
        }

        /// <summary>
        /// Gets or sets the PanelList
        /// </summary>
        public ObservableCollection<object> PanelList
        {
            get
            {
                // The backing list is static, so every tile instance reads the same PanelList.
                return m_PanelList;
            }

            set
            {
                // Assigning replaces the list for every instance, yet only this instance raises
                // PropertyChanged, so bindings on other instances keep showing the old list.
                m_PanelList = value;
                this.OnPropertyChanged("PanelList");
            }
        }

        /// <summary>
        /// Defines the PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The OnPropertyChanged
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first stops a handler removed on another thread, between the
            // null check and the call, from causing a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // Setters pass their property name as a literal string and notify on every
                // assignment, even an unchanged value. A name that does not match leaves bound
                // views stale without any error.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gets the DelegateCommand
        /// </summary>
        public RelayCommand DelegateCommand
        {
            get
            {
                // The command is created on first access and then reused, so every binding gets
                // the same command object.
                if (this.m_DelegateCommand == null)
                {
                    this.m_DelegateCommand = new RelayCommand(param =>
                    {
                        this.InvokeViewModelMethod(param);
                    });
                }

                return this.m_DelegateCommand;
            }
        }

        /// <summary>
        /// The InvokeViewModelMethod
        /// </summary>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        public virtual void InvokeViewModelMethod(object parameter)
        {
            // A null command parameter does nothing.
            if (parameter != null)
            {
                object[] arguments = new object[1];
                // The parameter's string form is "Method,Key". For example, "Play,Music" calls
                // Play() on the provider keyed "Music". It must contain a comma, or reading
                // arguments[1] throws IndexOutOfRangeException.
                arguments = parameter.ToString().Split(',');
                // PanelList needs at least two entries, or ElementAt(1) throws. The second entry
                // must be an ObservableCollection<CustomCollection>, or the cast below throws
                // InvalidCastException.
                if (this.PanelList.ElementAt(1) != null)
                {
                    Type viewModelInstance;
                    var providers = (ObservableCollection<CustomCollection>)this.PanelList.Select(temp => temp).ElementAt(1);
                    // Keys are compared with ordinal, case-sensitive string equality. The first
                    // match wins, and when nothing matches the call does nothing.
                    var ProviderViewModel = providers.Where(temp => temp.Key.ToString() == arguments[1].ToString()).Select(temp => temp.Value).FirstOrDefault();
                    if (ProviderViewModel != null)
                    {
                        viewModelInstance = ProviderViewModel.GetType();
                        // GetMethod finds only public methods. An unknown name gives null, which
                        // throws here, and an overloaded name throws AmbiguousMatchException.
                        // Passing null arguments requires a parameterless method, and exceptions
                        // from that method arrive wrapped in TargetInvocationException.
                        viewModelInstance.GetMethod(arguments[0].ToString()).Invoke(ProviderViewModel, null);
                        viewModelInstance = null;
                        ProviderViewModel = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the BackGroundColorTop
        /// </summary>
        public SolidColorBrush BackGroundColorTop
        {
            get
            {
                return this.m_BackGroundColorTop;
            }

            set
            {
                this.m_BackGroundColorTop = value;
                this.OnPropertyChanged("BackGroundColorTop");
            }
        }

        /// <summary>
        /// Gets or sets the VisibleContentControl
        /// </summary>
        public Visibility VisibleContentControl
        {
            get
            {
                return this.m_VisibleContentControl;
            }

            set
            {
                this.m_VisibleContentControl = value;
                this.OnPropertyChanged("VisibleContentControl");
            }
        }

        /// <summary>
        /// Gets or sets the MusicControlVisiblity
        /// </summary>
        public Visibility MusicControlVisiblity
        {
            get
            {
                return this.m_MusicControlVisiblity;
            }

            set
            {
                this.m_MusicControlVisiblity = value;
                this.OnPropertyChanged("MusicControlVisiblity");
            }
        }

        /// <summary>
        /// Gets or sets the BackGroundColor
        /// </summary>
        public SolidColorBrush BackGroundColor
        {
            get
            {
                return this.m_BackGroundColor;
            }

            set
            {
                this.m_BackGroundColor = value;
                this.OnPropertyChanged("BackGroundColor");
            }
        }

        /// <summary>
        /// Gets or sets the SecondVisiblity
        /// </summary>
        public Visibility SecondVisiblity
        {
            get
            {
                return this.m_SecondVisiblity;
            }

            set
            {
                this.m_SecondVisiblity = value;
                this.OnPropertyChanged("SecondVisiblity");
            }
        }

        /// <summary>
        /// Gets or sets the ThirdVisiblity
        /// </summary>
        public Visibility ThirdVisiblity
        {
            get
            {
                return this.m_ThirdVisiblity;
            }

            set
            {
                this.m_ThirdVisiblity = value;
                this.OnPropertyChanged("ThirdVisiblity");
            }
        }

        /// <summary>
        /// Gets or sets the FirstVisiblity
        /// </summary>
        public Visibility FirstVisiblity
        {
            get
            {
                // This field is not initialised, so it starts as Visibility.Visible, the enum's
                // default value, as does MusicControlVisiblity. Second, Third and
                // VisibleContentControl start Hidden.
                return this.m_FirstVisiblity;
            }

            set
            {
                m_FirstVisiblity = value;
                this.OnPropertyChanged("FirstVisiblity");
            }
        }

        /// <summary>
        /// Gets or sets the URISource
        /// </summary>
        public Uri URISource
        {
            get
            {
                return m_URISource;
            }

            set
            {
                this.m_URISource = value;
                OnPropertyChanged("URISource");
            }
        }

        /// <summary>
        /// The PreProcess
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public virtual bool PreProcess()
        {
            // The base implementation always returns true.
            return true;
        }

        /// <summary>
        /// The PostProcess
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public virtual bool PostProcess()
        {
            return true;
        }
    }
}
