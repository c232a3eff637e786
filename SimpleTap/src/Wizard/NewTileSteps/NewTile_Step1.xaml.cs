using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap;

namespace Evritra.SimpleTap.Wizard.NewTileSteps {
  /// <summary>
  /// This is Step1 of the 2 step New Tile wizard.
  /// Ask the users what TYPE of [TARGET] they want to add to the desktop.
  /// Clicking one of the target types moves the wizard to the next page.
  /// </summary>
  public partial class NewTile_Step1 : UserControl, IStepWizardPage{
    #region Constructors
    /// <summary>
    /// Constructor...the container (Wizard) must have been created
    /// and passed to this constructor as a reference
    /// so that this wizard page can communicate with the wizard
    /// (e.g. go to the next page)
    /// </summary>
    /// <param name="wizard"></param>
    public NewTile_Step1(NewTileWizard wizard) {
      // Required to initialize variables
      InitializeComponent();
      // This reference is used to go forward after a click and to reach the wizard's browse
      // button.
      _wizard = wizard;

    }
    #endregion Constructors

    #region IStepWizardPage implementation

    #region Methods
    /// <summary>
    /// IStepWizardPage implementation
    /// Initialize the control for display - check the radio button
    /// for the current target type and disable the wizard's browse button
    /// </summary>
    public bool OnActivate(object data) {
      // Step 1 only picks the target type, so icon browsing is switched off while this page is
      // shown.
      this.Focus();
      bool success = false;

      try {
        if(_wizard != null && _wizard.BrowseButton  != null)
          _wizard.BrowseButton.IsEnabled = false;

        NewTileData tileData = data as NewTileData;

        if (tileData != null) {
          // Restores the choice that was made earlier when the user comes back to this page, and
          // falls back to Program for any unknown value.
          switch (tileData.TileTargetType) {
            case TileTarget.File:
              OpenFile.IsChecked = true;
              break;
            case TileTarget.Url:
              OpenUrl.IsChecked = true;
              break;
            //  Always default to launching a program
            case TileTarget.Program:
            default:
              LaunchProgram.IsChecked = true;
              break;
          }

          success = true;
        }
        // Focus moves to the radio group even if the data cast failed, but the method then returns
        // false.
        Keyboard.Focus(FocusStart);
      }

      catch (Exception ex) {
        success = false;
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
      return success;
    }

    /// <summary>
    /// IStepWizardPage implementation, called when we go to the next page in the wizard
    /// We assign the IsChecked property of the radio button to the
    /// enumerated value of the target type in the TileData (pass in)
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool OnNext(object data) {
      NewTileData tileData = data as NewTileData;

      if (tileData != null) {
        // IsChecked is a nullable bool and the cast throws on null; radio buttons in a group are
        // checked or unchecked here, never indeterminate. If none is checked, the existing type is
        // kept.
        if ((bool)(LaunchProgram.IsChecked))
          tileData.TileTargetType = TileTarget.Program;
        else if ((bool)(OpenUrl.IsChecked))
          tileData.TileTargetType = TileTarget.Url;
        else if ((bool)(OpenFile.IsChecked))
          tileData.TileTargetType = TileTarget.File;
      }

      // Moving forward is never blocked; the type is just copied from the buttons.
      return true;
    }
    /// <summary>
    /// IStepWizardPage implementation - allow the back / previous action
    /// </summary>
    public bool OnBack(object data) {
      return true;
    }

    #endregion Methods





    #endregion IStepWizardPage implementation
    private NewTileWizard _wizard;




    #region UI eVENTS

    #region Parent Page UI

    //  After the user clicks a TargetType, move to the next page.
    private void LaunchProgram_Click(object sender, System.EventArgs e) {
      // The Click event has already checked the radio button, so OnNext will read this selection.
      _wizard.GoNext();
    }

    //  After the user clicks an Open Web Tile, move to the next page.
    private void OpenUrl_Click(object sender, System.EventArgs e) {
      _wizard.GoNext();
    }

    //  After the user clicks an Open File Tile, move to the next page.
    private void OpenFile_Click(object sender, System.EventArgs e) {
      _wizard.GoNext();
    }

    #endregion Parent Page UI
    #endregion UI eVENTS

  }
}
