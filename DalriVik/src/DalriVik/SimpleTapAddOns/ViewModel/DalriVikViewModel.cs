/*
 * Builds and switches a tile's provider panel. InitialisePanelView reads view-model entries from
 * CultureInformation and creates one provider view model for each name enabled in the current
 * region. It then registers a wrapper DalriVikViewModel whose parent is the building instance.
 * Providers later find that wrapper in TempProvidersList and call SetVisibility with their own
 * key, which marks that provider active, dims its regional partner and shows the content area on
 * the parent. SetMediaPlayerVisibility, reached through VisibleCommand, shows the music control
 * and gives the region's providers the inactive brush. The provider list and TempProvidersList are
 * shared by all instances, so InitialisePanelView must run before either switch method finds
 * anything.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Evritra.TELREVEX.Core.Logging;

using DalriVik.SimpleTapAddOns.Command;
using DalriVik.SimpleTapAddOns.Model;

namespace DalriVik.SimpleTapAddOns.ViewModel
{

    /// <summary>
    /// This class is the ViewModel for DalriVik
    /// </summary>
    public class DalriVikViewModel : AggregateTileBaseViewModel
    {
        #region Variable

        //Set initial color for all providers
        SolidColorBrush m_brushInActive;
        /// <summary>
        /// Both brushes stay null until SetColor runs. Each switch method calls it first, and every
        /// call builds fresh brushes.
        /// </summary>
        SolidColorBrush m_brushActive;
        BrushConverter m_brushClickedConverter;

        /// <summary>
        /// Parent passed to the second constructor. For the wrapper registered by
        /// InitialisePanelView, it is the instance that built ProvidersList, and SetVisibility
        /// writes the parent's visibility and colour properties through it. It is null when the
        /// parameterless constructor is used.
        /// </summary>
        private AggregateTileBaseViewModel m_AggregateTileViewModel;
        /// <summary>
        /// Static, so every DalriVikViewModel instance shares one provider list, including the
        /// wrapper registered in TempProvidersList. SetVisibility and SetMediaPlayerVisibility
        /// called on the wrapper therefore find the providers built by the original instance.
        /// </summary>
        private static ObservableCollection<CustomCollection> m_ProvidersList = new ObservableCollection<CustomCollection>();
        /// <summary>
        /// Created on the first read of VisibleCommand and kept, so bindings always get the same
        /// command object.
        /// </summary>
        private RelayCommand m_VisibleCommand = null;       

        #endregion


        #region Constructor

        /// <summary>
        /// Intializes a new instance of the DalriVikViewModel class.
        /// </summary>
        public DalriVikViewModel()
        {
        }

        /// <summary>
        /// Intializes a new instance of the DalriVikViewModel class with AggregateTileViewModel reference
        /// </summary>
        /// <param name="aggregateTileViewModel">AggregateTileViewModel</param>
        public DalriVikViewModel(AggregateTileBaseViewModel aggregateTileViewModel)
        {
            try
            {
                m_AggregateTileViewModel = aggregateTileViewModel;                
            }
            catch (Exception exp)
            {
                CLog.writeException(exp.Message, "DalriVikViewModel", exp);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// This method is used to set the colors
        /// </summary>
        private void SetColor()
        {
            // BrushConverter parses the ARGB strings, and the casts hold because a colour string
            // converts to a SolidColorBrush.
            m_brushClickedConverter = new BrushConverter();
            m_brushActive = (SolidColorBrush)m_brushClickedConverter.ConvertFrom("#FF262626");
            m_brushInActive = (SolidColorBrush)m_brushClickedConverter.ConvertFrom("#FF000000");

        }

        /// <summary>
        /// Initialise PanelView
        /// </summary>
        public virtual void InitialisePanelView()
        {
            try
            {
                // Clearing happens only when PanelList already has entries, as on a repeat call.
                // If PanelList is empty while the shared ProvidersList is not, nothing is cleared,
                // the provider block below is skipped and no wrapper is registered.
                if (PanelList.Count > 0)
                {
                    PanelList.Clear();
                    ProvidersList.Clear();
                    AggregateTileBaseViewModel.TempProvidersList.Clear();
                }
                // Three empty slots, so that indexed writes such as PanelList[0], and the Right
                // slot a provider fills later, have a target.
                for (int i = 0; i < 3; i++)
                {
                    PanelList.Add(null);
                }

                CultureInformation objcInformation = new CultureInformation();
                // One node per configured view model. Each node's VModelName child carries the
                // ienable and isworldwide attributes tested below.
                System.Xml.XmlNodeList viewmodelNode = objcInformation.RetrieveViewModelInfo();
                string Value = string.Empty; 

                if (ProvidersList.Count == 0)
                {
                    foreach (System.Xml.XmlNode node in viewmodelNode)
                    {
                        // Reset for each node, so a node without a matching child does not reuse
                        // the previous node's name.
                        Value = string.Empty;
                        // North America takes entries marked isworldwide='false' and other regions
                        // those marked 'true'. Both branches also require ienable='true'; a node
                        // that fails the filter leaves Value empty.
                        if (Evritra.SimpleTapAddOns.DalriVik_Impl.IsNorthAmericaRegion)                       
                        {
                             if (node.SelectSingleNode("VModelName[@ienable='true'] [@isworldwide='false']") != null)
                             {
                                 Value = node.SelectSingleNode("VModelName[@ienable='true'] [@isworldwide='false']").InnerText;
                             }                           
                        }
                        else
                        {
                            if (node.SelectSingleNode("VModelName[@ienable='true'] [@isworldwide='true']") != null)
                            {
                                Value = node.SelectSingleNode("VModelName[@ienable='true'] [@isworldwide='true']").InnerText;
                            }
                        }

                        // An empty Value or a name with no case adds nothing. A name listed twice
                        // adds two entries with one key, and the lookups in the switch methods use
                        // the first. NetFlixViewModel stores this instance as its parent and
                        // returns it from AggregatetileviewModel.
                        switch (Value)
                        {
                            case "ClickerViewModel":
                                ProvidersList.Add(new CustomCollection("ClickerViewModel", new ClickerViewModel(this)));
                                break;
                            case "NetFlixViewModel":
                                ProvidersList.Add(new CustomCollection("NetFlixViewModel", new NetFlixViewModel(this)));
                                break;
                            case "AceTraxViewModel":
                                ProvidersList.Add(new CustomCollection("AceTraxViewModel", new AceTraxViewModel(this)));
                                break;
                            case "LoveFilmViewModel":
                                ProvidersList.Add(new CustomCollection("LoveFilmViewModel", new LoveFilmViewModel(this)));
                                break;
                        }
                    }
                    // Insert rather than assignment: the list grows from three to four entries,
                    // the provider collection lands at the Left index, and the null slots from
                    // that index on move up by one.
                    PanelList.Insert(Convert.ToInt16(PanelPosition.Left), ProvidersList);
                    // Registers a second DalriVikViewModel whose parent is this instance. Provider
                    // view models look it up by the key "DalriVikViewModel" to switch views, so the
                    // key must match those lookups.
                    AggregateTileBaseViewModel.TempProvidersList.Add(new CustomCollection("DalriVikViewModel",new DalriVikViewModel(this)));
                }

            }
            catch (Exception e)
            {
                // A failure partway through leaves the lists filled only up to that point; the
                // exception is only logged.
                CLog.writeException(e.Message, "InitialisePanelView", e);
            }
        }

        /// <summary>
        /// Gets or Sets the ProvidersList
        /// </summary>
        public ObservableCollection<CustomCollection> ProvidersList
        {
            get
            {
                return m_ProvidersList;
            }
            set
            {
                // Replaces the static list for every instance, including the wrapper, but only
                // this instance raises the change notification.
                m_ProvidersList = value;
                OnPropertyChanged("ProvidersList");
            }
        }
        public RelayCommand VisibleCommand
        {
            get
            {
                if (m_VisibleCommand == null)
                {
                    // The command parameter is ignored.
                    m_VisibleCommand = new RelayCommand(
                        (param) =>
                        {
                            SetMediaPlayerVisibility();
                        });
                }
                return m_VisibleCommand;
            }
        }
        /// <summary>
        /// This function is used to set provider visibility 
        /// </summary>
        /// <param name="ViewModel">View Model Name</param>
        /// 
        public void SetVisibility(string ViewModel)
        {
            try
            {
                // Brushes are rebuilt first because both colour fields are null until SetColor
                // runs.
                SetColor();
                // These writes go to the parent. On an instance built with the parameterless
                // constructor the parent is null, so this line throws and the exception is only
                // logged, leaving everything unchanged.
                m_AggregateTileViewModel.VisibleContentControl = Visibility.Visible;
                m_AggregateTileViewModel.MusicControlVisiblity = Visibility.Collapsed;
                m_AggregateTileViewModel.FirstVisiblity = Visibility.Hidden;
                // The same visibility values are also set on this instance, with notifications for
                // two of them raised here by hand.
                FirstVisiblity = Visibility.Hidden;

                m_AggregateTileViewModel.PanelList[0] = null;
                VisibleContentControl = Visibility.Visible;
                MusicControlVisiblity = Visibility.Collapsed;
                OnPropertyChanged("VisibleContentControl");
                OnPropertyChanged("MusicControlVisiblity");
                // The parent's top area takes the inactive brush while a provider is selected;
                // SetMediaPlayerVisibility sets it back to the active one.
                m_AggregateTileViewModel.BackGroundColorTop = m_brushInActive;
                
                if (Evritra.SimpleTapAddOns.DalriVik_Impl.IsNorthAmericaRegion)
                {                   
                    // The casts below rely on InitialisePanelView having stored each key with a
                    // view model of the matching type. A provider not enabled for the region gives
                    // null, and its block is skipped.
                    AggregateTileBaseViewModel GlobalNetFlixObj = ProvidersList.Where(temp => temp.Key.ToString() == "NetFlixViewModel").Select(temp => temp.Value).FirstOrDefault();
                    AggregateTileBaseViewModel GlobalClickerObj = ProvidersList.Where(temp => temp.Key.ToString() == "ClickerViewModel").Select(temp => temp.Value).FirstOrDefault();
                    
                    // Example: SetVisibility("NetFlixViewModel") gives NetFlix the active brush
                    // and shows its third area on itself and its parent, while Clicker gets the
                    // inactive brush and its second area hidden. A name that matches no case
                    // leaves only the steps above the switch in effect.
                    switch (ViewModel)
                    {
                        case "NetFlixViewModel":
                            //NetFlix is enabled
                            if (GlobalNetFlixObj != null)
                            {
                                ((NetFlixViewModel)GlobalNetFlixObj).BackGroundColor = m_brushActive;
                                ((NetFlixViewModel)GlobalNetFlixObj).ThirdVisiblity = Visibility.Visible;
                                ((NetFlixViewModel)GlobalNetFlixObj).AggregatetileviewModel.ThirdVisiblity = Visibility.Visible;
                            }
                            if (GlobalClickerObj != null)
                            {
                                //Hiding clikcer tiles small panal contents
                                ((ClickerViewModel)GlobalClickerObj).SecondVisiblity = Visibility.Hidden;
                                ((ClickerViewModel)GlobalClickerObj).AggregatetileviewModel.SecondVisiblity = Visibility.Hidden;
                                ((ClickerViewModel)GlobalClickerObj).BackGroundColor = m_brushInActive;
                            }
                            break;
                        case "ClickerViewModel":
                            //Clicker is enabled
                            if (GlobalNetFlixObj != null)
                            {
                                ((NetFlixViewModel)GlobalNetFlixObj).BackGroundColor = m_brushInActive;
                                ((NetFlixViewModel)GlobalNetFlixObj).ThirdVisiblity = Visibility.Hidden;
                                ((NetFlixViewModel)GlobalNetFlixObj).AggregatetileviewModel.ThirdVisiblity = Visibility.Hidden;
                            }
                            if (GlobalClickerObj != null)
                            {
                                ((ClickerViewModel)GlobalClickerObj).SecondVisiblity = Visibility.Visible;
                                ((ClickerViewModel)GlobalClickerObj).AggregatetileviewModel.SecondVisiblity = Visibility.Visible;
                                ((ClickerViewModel)GlobalClickerObj).BackGroundColor = m_brushActive;
                            }
                            break;
                    }
                    GlobalNetFlixObj = null;
                    GlobalClickerObj = null;
                    // Raised on this instance, which is the wrapper when the call comes through
                    // TempProvidersList.
                    OnPropertyChanged("ProvidersList");
                }
                else
                {
                    // Outside North America only AceTrax and LoveFilm are looked up. AceTrax uses
                    // the second area and LoveFilm the third, the reverse of the Clicker and
                    // NetFlix pairing.
                    AggregateTileBaseViewModel GlobalAceTraxObj = ProvidersList.Where(temp => temp.Key.ToString() == "AceTraxViewModel").Select(temp => temp.Value).FirstOrDefault();
                    AggregateTileBaseViewModel GlobalLovefilmObj = ProvidersList.Where(temp => temp.Key.ToString() == "LoveFilmViewModel").Select(temp => temp.Value).FirstOrDefault();
                    switch (ViewModel)
                    {
                        case "AceTraxViewModel":
                            //Acetrax is enabled
                            if (GlobalAceTraxObj != null)
                            {
                                ((AceTraxViewModel)GlobalAceTraxObj).BackGroundColor = m_brushActive;
                                ((AceTraxViewModel)GlobalAceTraxObj).SecondVisiblity = Visibility.Visible;
                                ((AceTraxViewModel)GlobalAceTraxObj).AggregatetileviewModel.SecondVisiblity = Visibility.Visible;
                            }
                            if (GlobalLovefilmObj != null)
                            {
                                //Hiding Lovefilm tiles small panal contents
                                ((LoveFilmViewModel)GlobalLovefilmObj).ThirdVisiblity = Visibility.Hidden;
                                ((LoveFilmViewModel)GlobalLovefilmObj).AggregatetileviewModel.ThirdVisiblity = Visibility.Hidden;
                                ((LoveFilmViewModel)GlobalLovefilmObj).BackGroundColor = m_brushInActive;
                            }
                            break;
                        case "LoveFilmViewModel":
                            //LoveFilm is enabled
                            if (GlobalAceTraxObj != null)
                            {
                                ((AceTraxViewModel)GlobalAceTraxObj).BackGroundColor = m_brushInActive;
                                ((AceTraxViewModel)GlobalAceTraxObj).SecondVisiblity = Visibility.Hidden;
                                ((AceTraxViewModel)GlobalAceTraxObj).AggregatetileviewModel.SecondVisiblity = Visibility.Hidden;
                            }
                            if (GlobalLovefilmObj != null)
                            {
                                ((LoveFilmViewModel)GlobalLovefilmObj).ThirdVisiblity = Visibility.Visible;
                                ((LoveFilmViewModel)GlobalLovefilmObj).AggregatetileviewModel.ThirdVisiblity = Visibility.Visible;
                                ((LoveFilmViewModel)GlobalLovefilmObj).BackGroundColor = m_brushActive;
                            }
                            break;
                    }
                    GlobalAceTraxObj = null;
                    GlobalLovefilmObj = null;
                    OnPropertyChanged("ProvidersList");
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "SetVisibility", e);
            }
        }

        /// <summary>
        /// This function is used to set mediaplayer visibility
        /// </summary>
        public void SetMediaPlayerVisibility()
        {
            try
            {
                // Expects the wrapper registered by InitialisePanelView. If it is absent, the
                // lookup gives null, the access below throws, and the exception is only logged
                // before any parent or provider property changes.
                AggregateTileBaseViewModel DalriViklobalObj = AggregateTileBaseViewModel.TempProvidersList.Where(temp => temp.Key.ToString() == "DalriVikViewModel").Select(temp => temp.Value).FirstOrDefault();
                
                FirstVisiblity = Visibility.Visible;
                // Notifications for these two properties are raised without this method changing
                // them on this instance.
                OnPropertyChanged("VisibleContentControl");
                OnPropertyChanged("MusicControlVisiblity");
                SetColor();
                // The registered wrapper's parent is the instance that ran InitialisePanelView, so
                // this branch normally runs and switches that parent to the music control with the
                // active top brush. The else branch handles a wrapper whose parent is null.
                if (((DalriVikViewModel)DalriViklobalObj).m_AggregateTileViewModel != null)
                {
                    ((DalriVikViewModel)DalriViklobalObj).m_AggregateTileViewModel.BackGroundColorTop = m_brushActive;
                    ((DalriVikViewModel)DalriViklobalObj).m_AggregateTileViewModel.VisibleContentControl = Visibility.Collapsed;
                    ((DalriVikViewModel)DalriViklobalObj).m_AggregateTileViewModel.MusicControlVisiblity = Visibility.Visible;
                    ((DalriVikViewModel)DalriViklobalObj).m_AggregateTileViewModel.FirstVisiblity = Visibility.Visible;
                }
                else
                {
                    BackGroundColorTop = m_brushInActive;
                    OnPropertyChanged("BackGroundColorTop");
                }
                // Each provider found for the region is deselected, since the media player takes
                // the content area.
                if (Evritra.SimpleTapAddOns.DalriVik_Impl.IsNorthAmericaRegion)
                {
                    AggregateTileBaseViewModel GlobalNetFlixObj = ProvidersList.Where(temp => temp.Key.ToString() == "NetFlixViewModel").Select(temp => temp.Value).FirstOrDefault();
                    if (GlobalNetFlixObj != null)
                    {
                        ((NetFlixViewModel)GlobalNetFlixObj).BackGroundColor = m_brushInActive;
                        ((NetFlixViewModel)GlobalNetFlixObj).ThirdVisiblity = Visibility.Hidden;
                        ((NetFlixViewModel)GlobalNetFlixObj).AggregatetileviewModel.ThirdVisiblity = Visibility.Hidden;
                    }
                    AggregateTileBaseViewModel GlobalClickerObj = ProvidersList.Where(temp => temp.Key.ToString() == "ClickerViewModel").Select(temp => temp.Value).FirstOrDefault();
                    if (GlobalClickerObj != null)
                    {
                        ((ClickerViewModel)GlobalClickerObj).BackGroundColor = m_brushInActive;
                        ((ClickerViewModel)GlobalClickerObj).SecondVisiblity = Visibility.Hidden;
                        ((ClickerViewModel)GlobalClickerObj).AggregatetileviewModel.SecondVisiblity = Visibility.Hidden;
                    }
                    GlobalNetFlixObj = null;
                    GlobalClickerObj = null;
                    DalriViklobalObj = null;
                }
                else
                {
                    // Outside North America only the background colours are reset; the second and
                    // third areas of AceTrax and LoveFilm keep whatever SetVisibility last set.
                    AggregateTileBaseViewModel GlobalAceTraxObj = ProvidersList.Where(temp => temp.Key.ToString() == "AceTraxViewModel").Select(temp => temp.Value).FirstOrDefault();
                    if (GlobalAceTraxObj != null)
                    {
                        ((AceTraxViewModel)GlobalAceTraxObj).BackGroundColor = m_brushInActive;
                    }
                    AggregateTileBaseViewModel GlobalLoveFilmObj = ProvidersList.Where(temp => temp.Key.ToString() == "LoveFilmViewModel").Select(temp => temp.Value).FirstOrDefault();
                    if (GlobalLoveFilmObj != null)
                    {
                        ((LoveFilmViewModel)GlobalLoveFilmObj).BackGroundColor = m_brushInActive;
                    }
                    GlobalAceTraxObj = null;
                    GlobalLoveFilmObj = null;
                    DalriViklobalObj = null;
                }
            }
            catch (Exception e)
            {
                CLog.writeException(e.Message, "SetVisibility", e);
            }
        }

        #endregion
    }
}
