/*
 * Shows a WPF dialog of launch options as checkboxes. The constructor loads each option's current
 * state from LaunchSettings and Startup, and OK writes the states back; Cancel, Escape and the
 * close image exit without saving. Each constructor section runs in its own try block, so a
 * failure in one section logs the error and at most hides that row while the rest still loads.
 * SetupTouchpadControls runs once during construction and again on every activation, so the
 * touchpad row follows whether an external app holds that gesture. m_reason decides which
 * show-at-launch setting the bottom checkbox reads and saves, and the other handlers toggle rows,
 * play tutorial videos, drag the window and close it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

using Evritra.TELREVEX.Core.Logging;

using Evritra.SimpleTap.Tutorial;

using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;

namespace Evritra.SimpleTap
{
  public sealed partial class LaunchDlgWpf
  {
    /// <summary>
    /// Height in device-independent pixels of the top strip that works as a drag handle: a press at
    /// Y=40 from the window's top edge drags the window, while one at Y=120 does not.
    /// </summary>
    private const Int32 TITLE_BAR_HEIGHT = 75;

    /// <summary>
    /// Set once in the constructor and read there and in OnClickOK, so checkboxDontShow loads and
    /// saves the same setting, either the tablet-mode one or the start-up one.
    /// </summary>
    private LaunchDlgReason m_reason;

    public LaunchDlgWpf( LaunchDlgReason reason )
    {
      try
      {
        // Builds the controls declared in the markup; the exception is rethrown because every
        // later step uses those controls.
        InitializeComponent();
      }
      catch (Exception e)
      {
        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);

        throw;
      }

      try
      {
        m_reason = reason;
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }

      try
      {
        textTitle.Text    = StringTable.evritraSimpletap + " " + RegistryFuncs.InstalledSimpleTapMajorMinorVersion;
        textSubtitle.Text = StringTable.launchDialogCaption;
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }

      try
      {
        textChooseHowToLaunch.Text = StringTable.launchOptionsText;

        // Used only by the touchscreen check below; it stays false unless
        // IsTouchscreenGestureEnabled writes through the ref argument.
        Boolean bEnabled = false;

        try
        {
          textUseWatermarkCheckbox.Text = StringTable.watermarkLaunch;

          // The row is made visible with its stored state first, and the policy check below may
          // then collapse it, which also frees its layout space.
          checkboxUseWatermark.IsChecked = Startup.GetWatermarkStatus();
          stackPanelUseWatermark.Visibility = Visibility.Visible;

          // but if the policy no, don't show it
          if (SimpleTapPolicy.SimpleTapPolicySettings.AllowWaterMark.Location)
            stackPanelUseWatermark.Visibility = Visibility.Collapsed;
        }
        catch (Exception e)
        {
          // Hidden, unlike the Collapsed used for the policy case, keeps the row's space, so the
          // other rows do not shift when the state cannot be read.
          stackPanelUseWatermark.Visibility = Visibility.Hidden;

          CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), e);
        }

        try
        {
          textUseTouchscreenGestureCheckbox.Text = StringTable.touchScreenGesture;

          // The return value says whether the setting could be read; on false the whole row is
          // hidden instead of showing an unchecked box.
          if (LaunchSettings.IsTouchscreenGestureEnabled(ref bEnabled))
            checkboxUseTouchscreenGesture.IsChecked = bEnabled;
          else
            stackPanelUseTouchscreenGesture.Visibility = Visibility.Hidden;
        }
        catch (Exception e)
        {
          stackPanelUseTouchscreenGesture.Visibility = Visibility.Hidden;

          CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), e);
        }

        try
        {
          textUseTouchpadGestureCheckbox.Text = StringTable.touchPadGesture;

          // Converts the system warning icon's handle to a WPF bitmap at its own size;
          // SetupTouchpadControls shows imgWarning only while an external app holds the touchpad
          // gesture.
          imgWarning.Source = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle,
                                                                  Int32Rect.Empty,
                                                                  BitmapSizeOptions.FromEmptyOptions());
        }
        catch (Exception e)
        {
          CLog.writeException("Unhandled Exception", TilesLogInfo.methodName(), e);
        }

        // Passing true copies the stored touchpad state into the checkbox; OnActivated later
        // passes false.
        SetupTouchpadControls(true);

        textWorkingWithTiles.Text        = StringTable.workingWithTilesSwf;
        textWorkingWithTilesDetails.Text = StringTable.workingWithTilesText;
        textWatchVideo.Text              = StringTable.watchVideo;
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }

      try
      {
        // OnKeyDown plays the matching video when one of these labels has focus and Space or
        // Return is pressed.
        textUseWatermark.Text = StringTable.seeHow;

        textUseTouchscreenGesture.Text  = StringTable.seeHow;

        textUseTouchpadGesture.Text     = StringTable.seeHow;
        textUpdate.Text                 = StringTable.update;
        textTouchpadInUse.Text          = StringTable.touchpadGestureInUse;
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }

      try
      {
        // Each branch sets the matching label text and reads the matching stored setting, and
        // OnClickOK writes back to that same setting.
        if (m_reason == LaunchDlgReason.TilesTabletMode)
        {
          textDontShow.Text = StringTable.showThisWindowTabletMode;

          Boolean bShowWhenTabletMode = false;

          if (LaunchSettings.IsShowWhenTabletMode(ref bShowWhenTabletMode))
          {
            // The box is set here only when the stored value is true; a failed read or a false
            // value leaves the state the markup gives it.
            if (bShowWhenTabletMode)
              checkboxDontShow.IsChecked = bShowWhenTabletMode;
          }
        }
        else
        {
          textDontShow.Text = StringTable.showThisWindowWhenTilesOpens;

          Boolean bShowWhenTilesStarts = false;

          if (LaunchSettings.IsShowWhenTilesStarts(ref bShowWhenTilesStarts))
          {
            if (bShowWhenTilesStarts)
              checkboxDontShow.IsChecked = bShowWhenTilesStarts;
          }
        }
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }

      try
      {
        btnOK.Content     = StringTable.ok;
        btnCancel.Content = StringTable.cancel;

				// With Owner set, WPF keeps this dialog in front of Startup.m_tcw and minimizes it
				// together with that window; if this fails, the error is logged and the dialog has
				// no owner.
				Owner = Startup.m_tcw;
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }
    }

    /// <summary>
    /// Shows, greys out or hides the touchpad row. LaunchSettings.IsTouchpadGestureEnabled reports
    /// whether the setting exists and passes back whether it is on and whether an external app
    /// holds it. bInitial true copies the stored state into the box, while false keeps the user's
    /// current, unsaved choice.
    /// </summary>
    private void SetupTouchpadControls( Boolean bInitial )
    {
      try
      {
        Boolean bIsChecked     = false;
        Boolean bIsExternalApp = false;

        if (LaunchSettings.IsTouchpadGestureEnabled(ref bIsChecked,
                                                    ref bIsExternalApp))
        {
          stackPanelUseTouchpadGesture.Visibility = Visibility.Visible;

          // The box is disabled and unchecked, so OnClickOK saves false; in place of the "see how"
          // label, the update link, the in-use note and the warning icon appear.
          if (bIsExternalApp)
          {
            checkboxUseTouchpadGesture.IsEnabled = false;
            checkboxUseTouchpadGesture.IsChecked = false;

            textUseTouchpadGestureCheckbox.Foreground = SystemColors.GrayTextBrush;

            imgUseTouchpadGesture.IsEnabled = false;
            imgUseTouchpadGesture.Opacity   = 0.5;

            textUseTouchpadGesture.Visibility = Visibility.Hidden;

            textUpdate.Visibility = textTouchpadInUse.Visibility = imgWarning.Visibility = Visibility.Visible;
          }
          else
          {
            // Restores every property the external-app branch changed, because OnActivated can
            // rerun this after the other app stops holding the gesture.
            checkboxUseTouchpadGesture.IsEnabled = true;

            if (bInitial)
              checkboxUseTouchpadGesture.IsChecked = bIsChecked;

            textUseTouchpadGestureCheckbox.Foreground = SystemColors.WindowTextBrush;

            imgUseTouchpadGesture.IsEnabled = true;
            imgUseTouchpadGesture.Opacity   = 1.0;

            textUseTouchpadGesture.Visibility = Visibility.Visible;

            textUpdate.Visibility = textTouchpadInUse.Visibility = imgWarning.Visibility = Visibility.Hidden;
          }
        }
        else
        {
          // The setting could not be read, so the row is hidden but keeps its layout space.
          stackPanelUseTouchpadGesture.Visibility = Visibility.Hidden;
        }
      }
      catch (Exception e)
      {
        stackPanelUseTouchpadGesture.Visibility = Visibility.Hidden;

        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }
    }

    private void OnMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
      try
      {
        if (e != null)
        {
          // GetPosition(this) is measured from this window's top-left corner; DragMove needs the
          // left button to be down, which holds inside this handler.
          if (e.GetPosition(this).Y < TITLE_BAR_HEIGHT)
            this.DragMove();
        }
        else
        {
          CLog.writeError("argument e is null", TilesLogInfo.methodName());
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void OnClickCancel( object sender, RoutedEventArgs e )
    {
      try
      {
        Close();
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    /// <summary>
    /// Saves each checkbox in turn and closes only after all the saves succeed; on an exception the
    /// error is logged, the dialog stays open, and the saves made before the failing step remain.
    /// </summary>
    private void OnClickOK( object sender, RoutedEventArgs e )
    {
      try
      {
        // did user check or uncheck what we had?
        if (m_reason == LaunchDlgReason.TilesTabletMode)
          LaunchSettings.SetShowWhenTabletMode(checkboxDontShow.IsChecked.Value);
        else
          LaunchSettings.SetShowWhenTilesStart(checkboxDontShow.IsChecked.Value);

        Startup.SetWatermarkStatus(checkboxUseWatermark.IsChecked.Value);

        LaunchSettings.SetTouchscreenGestureEnabled(checkboxUseTouchscreenGesture.IsChecked.Value);
        // The touchscreen choice goes to both LaunchSettings and Startup.EnableTouchscreenGesture,
        // while the watermark and touchpad choices each go to a single call.
        Startup.EnableTouchscreenGesture(checkboxUseTouchscreenGesture.IsChecked.Value);

        LaunchSettings.SetTouchpadGestureEnabled(checkboxUseTouchpadGesture.IsChecked.Value);

        // Passes true when at least one of the three options is checked and false only when all
        // are unchecked; for example, watermark off, touchscreen on and touchpad off passes true.
        StartupTasks.CreateStartupTask(checkboxUseWatermark.IsChecked.Value ||
                                       checkboxUseTouchscreenGesture.IsChecked.Value ||
                                       checkboxUseTouchpadGesture.IsChecked.Value);

        Close();
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    /// <summary>
    /// Each of the four static helpers passes a fixed file name to showVideo; File.Exists resolves
    /// a relative name against the process's current directory.
    /// </summary>
    private static void showWatermarkVideo()
    {
      try
      {
        showVideo("Open_SingleTap.wmv");
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }
    }

    private static void showTouchscreenGestureVideo()
    {
      try
      {
        showVideo("Open_DoubleTap2.wmv");
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }
    }

    private static void showTouchpadGestureVideo()
    {
      try
      {
        showVideo("Open_DoubleTap_TrackPadF03.wmv");
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }

    }
    private static void showWorkingWithTilesVideo()
    {
      try
      {
        showVideo("VolumeFlingRealign.wmv");
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }
    }

    /// <summary>
    /// ShowDialog blocks this dialog until the tutorial window closes; an empty name or a missing
    /// file is logged and no window opens.
    /// </summary>
    private static void showVideo( String strAnimationFilename )
    {
      try
      {
        if (!String.IsNullOrEmpty(strAnimationFilename))
        {
          if (File.Exists(strAnimationFilename))
          {
            TutorialWindow tutorialWindow = new TutorialWindow(strAnimationFilename);

            tutorialWindow.ShowDialog();
          }
          else
          {
            CLog.writeError(strAnimationFilename + " does not exist", TilesLogInfo.methodName());
          }
        }
        else
        {
          CLog.writeError("strAnimationFilename is null or empty", TilesLogInfo.methodName());
        }
      }
      catch (Exception e)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
      }
    }

    /// <summary>
    /// Hover, leave and press each swap imgClose to a different image, and closing happens only on
    /// mouse release.
    /// </summary>
    private void OnMouseEnterCloseBtn( object sender, MouseEventArgs e )
    {
      try
      {
        ImageUtilities.setImage(ref imgClose, ImageResources.closerollo);
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void OnMouseLeaveCloseBtn( object sender, MouseEventArgs e )
    {
      try
      {
        ImageUtilities.setImage(ref imgClose, ImageResources.closeact);
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void OnMouseDownCloseBtn( object sender, MouseButtonEventArgs e )
    {
      try
      {
        // Marking the press handled stops it from reaching handlers further along the route that
        // do not ask for handled events.
        ImageUtilities.setImage(ref imgClose, ImageResources.closeclicked);

        if (e != null)
        {
          e.Handled = true;
        }
        else
        {
          CLog.writeError("argument e is null", TilesLogInfo.methodName());
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void OnMouseUpCloseBtn( object sender, MouseButtonEventArgs e )
    {
      try
      {
        // Closes on release, after OnMouseDownCloseBtn has shown the pressed image.
        Close();
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void OnKeyDown( object sender, KeyEventArgs e )
    {
      try
      {
        if (e != null)
        {
          // Keyboard.IsKeyDown reads the live key state rather than e.Key, so any key press while
          // Escape is held closes the window; each of the other branches needs its label focused
          // and Space or Return as the pressed key.
          if (Keyboard.IsKeyDown(Key.Escape))
          {
            Close();
          }
          else if (textUseWatermark.IsFocused && ((e.Key == Key.Space) || (e.Key == Key.Return)))
          {
            showWatermarkVideo();
          }
          else if (textUseTouchscreenGesture.IsFocused && ((e.Key == Key.Space) || (e.Key == Key.Return)))
          {
            showTouchscreenGestureVideo();
          }
          else if (textUseTouchpadGesture.IsFocused && ((e.Key == Key.Space) || (e.Key == Key.Return)))
          {
            showTouchpadGestureVideo();
          }
          else if (textWatchVideo.IsFocused && ((e.Key == Key.Space) || (e.Key == Key.Return)))
          {
            showWorkingWithTilesVideo();
          }
        }
        else
        {
          CLog.writeError("argument e is null", TilesLogInfo.methodName());
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void LaunchMouseProperties( object sender, MouseButtonEventArgs e )
    {
      // Calls ProcessFuncs.LaunchMouseProperties without a try block; when this dialog is
      // activated again, OnActivated refreshes the touchpad row.
      ProcessFuncs.LaunchMouseProperties();
    }

    /// <summary>
    /// The four mouse handlers give the same video paths as the Space and Return keys in OnKeyDown.
    /// </summary>
    private void ShowWatermarkVideo( object sender, MouseButtonEventArgs e )
    {
      try
      {
        showWatermarkVideo();
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void ShowTouchscreenGestureVideo( object sender, MouseButtonEventArgs e )
    {
      try
      {
        showTouchscreenGestureVideo();
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void ShowTouchpadGestureVideo( object sender, MouseButtonEventArgs e )
    {
      try
      {
        showTouchpadGestureVideo();
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void ShowWorkingWithTilesVideo( object sender, MouseButtonEventArgs e )
    {
      try
      {
        showWorkingWithTilesVideo();
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void stackPanelDontShowMouseUp( object sender, MouseButtonEventArgs e )
    {
      try
      {
        // Clicking anywhere on the row toggles the box; negating a null IsChecked gives null, so
        // an indeterminate box stays indeterminate.
        checkboxDontShow.IsChecked = !checkboxDontShow.IsChecked;
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void stackPanelUseWatermarkCheckboxChecked( object sender, MouseButtonEventArgs e )
    {
      try
      {
        checkboxUseWatermark.IsChecked = !checkboxUseWatermark.IsChecked;
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void stackPanelUseTouchscreenGestureCheckboxChecked( object sender, MouseButtonEventArgs e )
    {
      try
      {
        checkboxUseTouchscreenGesture.IsChecked = !checkboxUseTouchscreenGesture.IsChecked;
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void stackPanelUseTouchpadGestureCheckboxChecked( object sender, MouseButtonEventArgs e )
    {
      try
      {
        // Checking IsEnabled stops a row click from checking the box while an external app holds
        // the gesture.
        if (checkboxUseTouchpadGesture.IsEnabled)
          checkboxUseTouchpadGesture.IsChecked = !checkboxUseTouchpadGesture.IsChecked;
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void OnLoaded( object sender , RoutedEventArgs e )
    {
      try
      {
        // Setting Topmost to true and then false brings the window to the front once without
        // keeping it above other windows.
        Topmost = true;
        Topmost = false;
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void OnActivated( object sender , EventArgs e )
    {
      try
      {
        // Passing false refreshes only the row's availability and leaves the user's current
        // checkbox choice unchanged.
        SetupTouchpadControls(false);
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
      }
    }

    private void checkboxUseWatermark_Checked( object sender , RoutedEventArgs e )
    {

    }
  }
}
