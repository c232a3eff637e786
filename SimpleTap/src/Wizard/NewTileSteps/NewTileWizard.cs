using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Drawing;

using System.IO;
using System.Globalization;
using Evritra.SimpleTap.UI.QuickApp;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.File;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap.UserControls;
using Evritra.SimpleTap;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;

namespace Evritra.SimpleTap.Wizard.NewTileSteps {
    /// <summary>
    /// Shared state that both wizard pages and this control read and write; the wizard holds it as
    /// an untyped object, so every use casts it back with "as" and checks for null.
    /// </summary>
    internal class NewTileData {
        public SpecialLauncherTile LauncherTile {get; set;}
        public TileTarget TileTargetType { get; set; }
        public string TargetPath { get; set; }
        public string TileColor { get; set; }
        public string TileTitle { get; set; }
        public int WorkspaceIndex { get; set; }
        public Bitmap TileIcon { get; set; }
        public NewTileData() { }

    }
  /// <summary>
  /// Interaction logic for NewTileWizard.xaml
  /// </summary>
  public partial class NewTileWizard : System.Windows.Controls.UserControl {

    #region Member Vars
    /// <summary>
    /// Set only when the tile was built; it is read by whoever handles the Finished event, and it
    /// stays null if creation failed.
    /// </summary>
    public TileInfo NewTileInfo;
    #endregion Member Vars

    #region Constructors
    /// <summary>
    /// Data has to be assigned before the pages are added and before the navigation arrows are set,
    /// because the arrow update can call UpdateFinishButtonAbleness, which reads Data.
    /// </summary>
    public NewTileWizard() {

      InitializeComponent();
      CreateNewTile.Text = StringTable.createNewTile;

      // Zero is used when there is no valid active workspace, so a new tile always has a workspace
      // index.
      int workspaceIndex = 0;

      if (SimpleTapStatus.ActiveWorkspaceIsValid)
        workspaceIndex = SimpleTapStatus.SimpleTapDesktop.GetWorkspaceIndex(SimpleTapStatus.ActiveWorkspace);

      //  Define the Wizard's data
      
      wizard.Data = new NewTileData()  {
                                        TileTargetType = TileTarget.Program, 
                                        WorkspaceIndex = workspaceIndex,
                                        TileColor = "Black"
                                       };

      //  Add the wizard's pages (UserControls that implement [IStepWizardPage])
      wizard.AddPages(new UserControl[] { 
                                          new NewTile_Step1(this),
                                          new NewTile_Step2(this)
                                        });


      //  Update the Pagination Info text on the wizard's UI
      SetPaginationInfo();
      // This has to run after AddPages, because CanGoForward and CanGoBackward depend on the pages
      // that are loaded.
      SetNavigationArrowsVisibility();
      // Once the parent is set, the preview forwards each color change into the wizard data
      // through ReceiveColor.
      preview.SetParent(this);
      Keyboard.Focus(FocusStart);

    }
    #endregion Constructors

    #region Events
    ///  <Summary>
    /// When the user finishes creating the [new tile data],
    /// we trigger the event to pass the new data
    /// out to the container that created and is listening to this control
    /// </Summary>
    public event EventHandler Finished;
    #endregion Events

    #region Methods
    /// <summary>
    /// Called from the preview's TileColor setter, which can fire during its Loaded handler, so the
    /// wizard or its data may not be ready yet; both cases are logged rather than thrown.
    /// </summary>
    public void ReceiveColor(string color)
      
      {
	if (wizard != null && wizard.Data != null) {
	  NewTileData finalData = wizard.Data as NewTileData;
	  
	  if(finalData != null) {
	    finalData.TileColor = color;
	  }
	  else {
	    CLog.writeError("Tile data is null", TilesLogInfo.methodName());
	  }
	}
	else {
	  CLog.writeError("wizard is null", TilesLogInfo.methodName());
	}
      }

    /// <summary>
    /// Check to see if the essential elements needed to construct
    /// a new TileInfo object from the data are present
    /// If so, button is enabled - if not it is disabled
    /// </summary>
    public void UpdateFinishButtonAbleness() {
      NewTileData data = wizard.Data as NewTileData;

      if (data != null) {
        if (IsEsentialTileInfoPresent(data))
          FinishButton.IsEnabled = true;
        else
          FinishButton.IsEnabled = false;
       
      } else
        CLog.writeError("Tile data is null", TilesLogInfo.methodName());
    }

    /// <summary>
    /// Figure out if we can move forward in the Wizard
    /// </summary>
    public void GoNext() {
      // The page index and the arrows are only refreshed when the move really happens; otherwise
      // the call does nothing.
      if (wizard.CanGoForward()) {
        wizard.NextPage();
        SetPaginationInfo();
        SetNavigationArrowsVisibility();
      }
    }

    /// <summary>
    /// Figure out if we can move backwards in the Wizard
    /// </summary>
    public void GoPrevious() {
      if (wizard.CanGoBackward()) {
        wizard.PreviousPage();
        SetPaginationInfo();
        SetNavigationArrowsVisibility();
      }
    }

    private void Finish_MouseDown(object sender, MouseButtonEventArgs e) {
    }
    private void NextBtn_Click(object sender, RoutedEventArgs e) {
      GoNext();
    }

    private void PreviousBtn_Click(object sender, RoutedEventArgs e) {
      GoPrevious();
    }

    /// <summary>
    /// Set the Next and Previous arrows to be displayed or hidden,
    /// depending on where the Wizard is in its pages
    /// </summary>
    private void SetNavigationArrowsVisibility() {

      // There is no forward step only on the last page, and there the Finish button takes the
      // place of the right arrow.
      bool hideFwdArrow = wizard.CanGoForward() ? false : true;
      bool hideBackArrow = wizard.CanGoBackward() ? false : true;

      btnLeftArrow.Visibility = hideBackArrow ? Visibility.Collapsed : Visibility.Visible;
      btnRightArrow.Visibility = hideFwdArrow ? Visibility.Collapsed : Visibility.Visible;
      FinishButton.Visibility = hideFwdArrow ? Visibility.Visible : Visibility.Collapsed;

      // The enabled state is recomputed only when Finish becomes visible; on earlier pages it is
      // left unchanged.
      if(hideFwdArrow)
        UpdateFinishButtonAbleness();
    }

    /// <summary>
    /// Simply update the "Page x of y" information control
    /// </summary>
    private void SetPaginationInfo() {
      string vFormatString = StringTable.pageXofY;

      int pageNumber = wizard.GetCurrentPageNumber();
      int numberOfPages = wizard.GetNumberOfPages();

      // StringTable.pageXofY is expected to take {0} as the current page and {1} as the page
      // count, for example page 2 of 2.
      PaginationInfo.Text = string.Format(CultureInfo.CurrentCulture, vFormatString, pageNumber, numberOfPages);
    }


    /// <summary>
    /// Determine if the NewTileData that we have to work with
    /// has the essential elements to construct a new TileInfo object
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private bool IsEsentialTileInfoPresent(NewTileData data) {
      //  Essential elements for the NewTileInfo from the Data:
      //  - Title (we start out with empty strings)
      //  - Target Path (e.g. where to launch, we start out with an empty string)
      //  - Workspace
      //  - Icon (we start out with an empty image, but can also use the default)
      //  - Colortype

      bool essentialDataPresent = false;

      // Every target type, program and file as well as web, has to pass the absolute-Uri test on
      // the last line, so a bare relative path keeps Finish disabled.
      if (   (!string.IsNullOrEmpty(data.TargetPath))
          && (data.WorkspaceIndex >= 0)
          && (data.TileIcon != null)
          && (!string.IsNullOrEmpty(data.TileTitle))
          && (!string.IsNullOrEmpty(data.TileColor))
          && IsValidWebAddress(data.TargetPath)) {
        essentialDataPresent = true;
      }

      return(essentialDataPresent);
    }

    /// <summary>
    /// Determine if the TargetPath is a valid URL/web address or not
    /// </summary>
    /// <param name="webAddress"></param>
    /// <returns></returns>
    private bool IsValidWebAddress(string webAddress) {

      // new Uri(string) throws for relative or malformed text, for example "notepad.exe", so any
      // exception here means the address is invalid.
      Uri r = null;

      try {
        r = new Uri(webAddress);
      }
      catch {
        //  no action...we'll figtre uri value below
      }

      return (r != null);

    }
    /// <summary>
    /// We will construct a new taskbar item based on the user's input
    /// and save the result/new task information in the
    /// [NewTileInfo] public member
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void FinishButton_Click(object sender, RoutedEventArgs e) {

      // Finish is disabled first so that repeated clicks cannot create the tile twice; the wizard
      // is closed whether or not creation succeeds.
      if (wizard != null && wizard.Data != null) {

	//	we don't want to allow the user to click this several times
	//	while tile creation is taking place
	FinishButton.IsEnabled = false;

	NewTileData finalData = wizard.Data as NewTileData;
	// data not null in the wizard,
	// so let's build the new tile info
	if (finalData != null) {
	  CreateTileFromTileInfo(finalData);
	}
      }
      else {
        CLog.writeError("Wizard data is null", TilesLogInfo.methodName());
      }

      CloseWizard();

    }

    /// <summary>
    /// Creates a new tile based on the NewTileData.
    /// Also saves the new TileInfo in the public member [NewTileInfo]
    /// </summary>
    /// <param name="data">The [NewTileData] object with all the data for the new tile</param>
    private void CreateTileFromTileInfo(NewTileData data) {

      // The same checks run again here because the data may have changed after the Finish button
      // was enabled.
      if (!IsEsentialTileInfoPresent(data)) {
        CLog.writeError("A member of the new tile data is not valid", TilesLogInfo.methodName());
        return;
      }

      if (!IsValidWebAddress(data.TargetPath)) {
        string msg = string.Format(CultureInfo.CurrentCulture, "{0} is not a valid URL", data.TargetPath);
        CLog.writeError(msg, TilesLogInfo.methodName());
        return;
      }

      string imageFileName = string.Empty;
      SpecialLauncherTile tileKind = SpecialLauncherTile.ProvidedByFile;
      if (data.TileIcon != null) {
        // The bitmap's file name comes from the target URI with illegal characters removed; the
        // same path always gives the same name, so two tiles with one target share an image file
        // name.
        string titleAsName = FileFuncs.removeIllegalFilenameCharacters(new Uri(data.TargetPath));
        imageFileName = string.Format(CultureInfo.InvariantCulture, "{0}.bmp", titleAsName);
      }


      // Only URL targets pick a browser mode; program and file targets remain ProvidedByFile.
      if (data.TileTargetType.Equals(TileTarget.Url)) {
	tileKind = data.LauncherTile.Equals(SpecialLauncherTile.ContainedBrowser) ? SpecialLauncherTile.ContainedBrowser : SpecialLauncherTile.RedirectedToDefaultBrowser;
      }

      TileInfo t = TileLoader.BuildTileInfoFromFileName(data.TargetPath,
                                                        tileKind,
                                                        data.WorkspaceIndex,
                                                        data.TileIcon,
                                                        data.TileTitle,
                                                        imageFileName,
                                                        data.TileColor);

      if (t != null) {
        NewTileInfo = t;
	// Browser settings are attached to every tile here, whatever its target type.
	NewTileInfo.ContainedBrowser = new ContainedBrowserSettings(data.TargetPath);
        //  Notify/trigger my listeners that we have added
        //  a new tile to the Desktop
        if (Finished != null)
          Finished(this, new EventArgs());
      }
      else {
        CLog.writeError("tileinfo is null", TilesLogInfo.methodName());        
      }


    }

    /// <summary>
    /// Close the wizard by closing the toolbar popup that holds it
    /// </summary>
    private void CloseWizard() {
      if (SimpleTapStatus.ToolbarIsValid)
        SimpleTapStatus.Toolbar.CloseToolbarPopup(false);
    }
    #region UI Events

    private void CloseButton_Click(object sender, RoutedEventArgs e) {

      // The click is marked as handled so it does not bubble on to the toolbar popup that hosts
      // the wizard.
      if (sender != null && e != null) {
        e.Handled = true;
        CloseWizard();
      }
    }
    /// <summary>
    /// Called when the user clicks the [Browse] button to find an [Icon]
    /// </summary>
    private void BrowseForIcon_Click(object sender, RoutedEventArgs e)
    {
        try
      {
            // SelectedFile is read immediately after construction, so the selector is expected to
            // gather the user's choice while it is being constructed.
            ImageSelector imageSelector = new ImageSelector();
            string imageFileName = imageSelector.SelectedFile;
            if (!string.IsNullOrEmpty(imageFileName) && File.Exists(imageFileName))
            {
              Bitmap bmp = TileLoader.GetBitmapForFile(imageSelector.SelectedFile);
              preview.SetIcon(bmp);
              NewTileData data = wizard.Data as NewTileData;
              if (data != null)
              {
                    // The preview shows the icon even if the data cast fails; only the stored data
                    // depends on that cast.
                    data.TileIcon = bmp;
              }
            }
        }
        catch (Exception exception)
        {
            SimpleTapResources.Logging.LogShortException(exception);
        }
    }

    #endregion



    #endregion Methods
  }
}
