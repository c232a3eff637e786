/*
 * Reads and writes SimpleTap's per-user launch preferences: show when Tiles starts, show in tablet
 * mode, the touchscreen gesture flag, and the touchpad two-finger double-tap hook. Getters write
 * the value into a ref parameter and return whether the setting could be determined. Setters
 * return whether the write succeeded. Every method logs exceptions and returns false instead of
 * throwing. Touchpad state combines native touchpad calls with a per-version PlugInConfig registry
 * entry. SetTouchpadGestureEnabled and InitTouchPad both re-read that state, through
 * TouchPadInUseByAnotherProgram or IsTouchpadGestureEnabled, before changing it.
 */
using System;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Interop;

using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;
using TilesLogInfo = Evritra.SimpleTapResources.TilesLogInfo;

namespace Evritra.SimpleTap
{
  public static class LaunchSettings
  {
    /// <summary>
    /// Set after the first failure other than a missing DLL in IsTouchpadGestureEnabled, so later
    /// failures in this process are not logged; it is never reset.
    /// </summary>
    static private Boolean IsTouchPadErrorLogged { get; set; }


    /// <summary>
    /// Returns whether ShowWhenTilesStarts was found under HKEY_CURRENT_USER, with its value
    /// written into bShowWhenTilesStarts; an exception is logged and gives false.
    /// </summary>
    public static bool IsShowWhenTilesStarts( ref bool bShowWhenTilesStarts )
    {
      bool bEntryFound = false;

      try
      {
        bEntryFound = RegistryFuncs.getRegistryBool( Registry.CurrentUser, "ShowWhenTilesStarts", ref bShowWhenTilesStarts, true );
      }
      catch ( Exception e )
      {
        Logging.LogShortException(e);
      }

      return bEntryFound;
    }

    /// <summary>
    /// Same pattern as IsShowWhenTilesStarts, for the ShowWhenTabletMode entry.
    /// </summary>
    public static bool IsShowWhenTabletMode(ref bool bShowWhenTabletMode)
    {
      bool bEntryFound = false;

      try
      {
        bEntryFound = RegistryFuncs.getRegistryBool(Registry.CurrentUser, "ShowWhenTabletMode", ref bShowWhenTabletMode, true);
      }
      catch (Exception e)
      {
        Logging.LogShortException(e);
      }

      return bEntryFound;
    }

    /// <summary>
    /// Sorts the double-tap hook into three outcomes: enabled (the configured app contains
    /// SimpleTap.exe), in use by another app, or neither. Returns true only when both native calls
    /// return 1. For example, launch state on with app "C:\X\SIMPLETAP.EXE /CALLER=TOUCHPAD" gives
    /// enabled=true, inUse=false, result true.
    /// </summary>
    public static bool IsTouchpadGestureEnabled( ref bool bTouchpadGestureEnabled, ref bool bTouchpadGestureInUse )
    {
      bool bEntryFound = false;

      // Both outputs are cleared first, so every path that doesn't set them, including exceptions,
      // leaves them false whatever the caller passed in.
      bTouchpadGestureEnabled = false;
      bTouchpadGestureInUse = false;

      try
      {
        // get Synaptics driver version
        StringBuilder strVersion = new StringBuilder( 256 );     // unknown maximum size, allocate plenty of space
        // A return of 1 means the driver's version key name was written into strVersion; any other
        // value leaves the result false.
        int iReturn = NativeMethods.GetTouchpadRegistryKey( strVersion, strVersion.Capacity );
        if ( 1 == iReturn )
        {
          bool bLaunchState = false;
          // When the driver's launch state is off, the state still counts as found, with the
          // gesture not enabled.
          iReturn = NativeMethods.GetTouchpadLaunchState( ref bLaunchState );
          if ( 1 == iReturn )
          {
            if ( bLaunchState )
            {
              string strLaunchApp = null;
              // The version string selects the per-version PlugInConfig subkey; a missing value
              // counts as found and not enabled.
              if ( RegistryFuncs.getRegistryString( Registry.CurrentUser, @"Software\Synaptics\SynTPEnh\PlugInConfig\" + strVersion.ToString(), "2FingerDoubleTapRunApp", ref strLaunchApp ) )
              {
                // An empty app entry means nothing is hooked, so the gesture is free for SimpleTap
                // to claim.
                if ( String.IsNullOrEmpty( strLaunchApp ) )
                {
                  bTouchpadGestureEnabled = false;
                  bTouchpadGestureInUse = false;

                  bEntryFound = true;
                }
                else
                {
                  strLaunchApp = strLaunchApp.ToUpper( System.Globalization.CultureInfo.InvariantCulture );  // change to upper since SimpleTap.exe could have been capitalized per the user's request in the sniff test but the registry entry will always be upper case
                  // Contains rather than equality, because the stored value is a full command line
                  // with a path and the /CALLER argument that SetTouchpadGestureEnabled writes.
                  if ( strLaunchApp.Contains( "SimpleTap.exe".ToUpper( System.Globalization.CultureInfo.InvariantCulture ) ) )
                  {
                    bTouchpadGestureEnabled = true;
                    bTouchpadGestureInUse = false;

                    bEntryFound = true;
                  }
                  else
                  {
                    // Another app owns the gesture; TouchPadInUseByAnotherProgram reports this and
                    // SetTouchpadGestureEnabled then leaves the entry alone.
                    bTouchpadGestureEnabled = false;
                    bTouchpadGestureInUse = true;

                    bEntryFound = true;
                  }
                }
              }
              else
              {
                bTouchpadGestureEnabled = false;

                bEntryFound = true;
              }
            }
            else
            {
              bTouchpadGestureEnabled = false;

              bEntryFound = true;
            }
          }
        }
      }
      catch ( DllNotFoundException )
      {}
      catch ( Exception exception )
      {
        // A missing native DLL is caught silently above as "no touchpad"; other failures are
        // logged only the first time.
        if ( !IsTouchPadErrorLogged )
        {
          Logging.LogShortException(exception);

          IsTouchPadErrorLogged = true;
        }
      }

      return bEntryFound;
    }

    /// <summary>
    /// Reads EnableTouchScreenGesture only on multi-touch hardware; with zero or one touch point,
    /// the result is false and the ref value stays false.
    /// </summary>
    public static bool IsTouchscreenGestureEnabled( ref bool bTouchscreenGestureEnabled )
    {
      bool bEntryFound = false;

      bTouchscreenGestureEnabled = false;

      try
      {
        var bIsTouchEnabled = false;

        try
        {
          // A failure reading MaxTouchPoints is logged and treated as no touch support, so the
          // registry is not read.
          var nMaxTouches = NativeHelper.MaxTouchPoints;
          if ( ( 0 == nMaxTouches ) || ( 1 == nMaxTouches ) )
          {
            bIsTouchEnabled = false;
          }
          else
          {
            bIsTouchEnabled = true;
          }
        }
        catch ( Exception e )
        {
          CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);
        }

        if ( bIsTouchEnabled )
        {
          // The value SetTouchscreenGestureEnabled writes.
          bEntryFound = RegistryFuncs.getRegistryBool( Registry.CurrentUser, "EnableTouchScreenGesture", ref bTouchscreenGestureEnabled, true );
        }
      }
      catch ( Exception exception )
      {
        Logging.LogShortException(exception);
      }

      return bEntryFound;
    }


    /// <summary>
    /// Points the driver's two-finger double-tap at SimpleTap.exe in the install directory, unless
    /// another program already owns the gesture. Returns true only after the enabling path writes
    /// the PlugInConfig string.
    /// </summary>
    public static bool SetTouchpadGestureEnabled( bool bTouchpadGestureEnabled )
    {
      bool bSet = false;

      try
      {
        if ( !TouchPadInUseByAnotherProgram )
        {
          string strValue = FileFuncs.GetAppInstallDirectory();
          if (!String.IsNullOrEmpty(strValue))
          {
            strValue = Path.Combine(strValue, "SimpleTap.exe");
            // The stored command line carries /CALLER=TOUCHPAD; IsTouchpadGestureEnabled matches
            // only the SimpleTap.exe part of it.
            strValue += " /CALLER=TOUCHPAD";
            if (!String.IsNullOrEmpty(strValue))
            {
              StringBuilder strVersion = new StringBuilder(256);     // unknown maximum size, allocate plenty of space
              int iReturn = NativeMethods.GetTouchpadRegistryKey(strVersion, strVersion.Capacity);
              if (1 == iReturn)
              {
                // The native launch state and the EnableTouchpadGesture preference are both
                // written before nSetState is checked, so the preference is saved even when the
                // driver call fails. InitTouchPad reads that preference back.
                int nSetState = NativeMethods.SetTouchpadLaunchState(bTouchpadGestureEnabled);

                RegistryFuncs.setRegistryBool("EnableTouchpadGesture", bTouchpadGestureEnabled);

                if (1 == nSetState)
                {
                  if (bTouchpadGestureEnabled)
                  {
                    bSet = RegistryFuncs.setRegistryString(@"Software\Synaptics\SynTPEnh\PlugInConfig\" + strVersion.ToString(),
                                "2FingerDoubleTapRunApp", strValue);
                  }
                }
              }
            }
            else
            {
              Logging.LogShortError("unable to combine strValue and " + @"SimpleTap.exe");
            }
          }
          else
          {
            Logging.LogShortError("unable to get app install directory");
          }
        }
      }
      catch ( Exception e )
      {
        Logging.LogShortException(e);
      }

      return bSet;
    }

    /// <summary>
    /// Writes the flag that IsTouchscreenGestureEnabled reads; exceptions are logged and give
    /// false.
    /// </summary>
    public static bool SetTouchscreenGestureEnabled( bool bTouchscreenGestureEnabled )
    {
      bool bSet = false;

      try
      {
        bSet = RegistryFuncs.setRegistryBool("EnableTouchScreenGesture", bTouchscreenGestureEnabled);
      }
      catch ( Exception exception )
      {
        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), exception);
      }

      return bSet;
    }

    /// <summary>
    /// Writes the ShowWhenTilesStarts flag; exceptions are logged and give false.
    /// </summary>
    public static bool SetShowWhenTilesStart( bool bShowWhenTilesStarts )
    {
      bool bSet = false;

      try
      {
        bSet = RegistryFuncs.setRegistryBool("ShowWhenTilesStarts", bShowWhenTilesStarts);
      }
      catch ( Exception exception )
      {
        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), exception);
      }

      return bSet;
    }

    /// <summary>
    /// Writes the ShowWhenTabletMode flag; exceptions are logged and give false.
    /// </summary>
    public static bool SetShowWhenTabletMode(bool bShowWhenTabletMode)
    {
      bool bSet = false;

      try
      {
        bSet = RegistryFuncs.setRegistryBool("ShowWhenTabletMode", bShowWhenTabletMode);
      }
      catch (Exception exception)
      {
        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), exception);
      }

      return bSet;
    }


    /// <summary>
    /// True only when the touchpad state was determined and another app is hooked to the
    /// double-tap; an undetermined state counts as not in use. Each get re-runs the native and
    /// registry queries.
    /// </summary>
    public static bool TouchPadInUseByAnotherProgram
    {
      get
      {
        var bInUse = false;
        var bTouchPadGestureEnabled = false;
        var bTouchPadGestureInUse = false;

        if (IsTouchpadGestureEnabled(ref bTouchPadGestureEnabled, ref bTouchPadGestureInUse))
        {
          bInUse = bTouchPadGestureInUse;
        }
        return bInUse;
      }
    }

    /// <summary>
    /// Function that sets the Synaptic Double-Tap Gesture registery.  By default, 
    /// Synaptics has this off. The gesture is turned on when EnableTouchpadGesture is set
    /// and no other program uses the gesture. The user can turn this on and off in the control panel
    /// </summary>
    public static void InitTouchPad()
    {
        bool bTouchpadGestureEnabled = false;
        bool bTouchpadGestureInUse = false;

      // Nothing happens when the touchpad state can't be determined.
      if (IsTouchpadGestureEnabled(ref bTouchpadGestureEnabled, ref bTouchpadGestureInUse))
      {
        // The gesture already launches SimpleTap, so no write is needed.
        if (bTouchpadGestureEnabled)
        {
          return;
        }

        // Claims the gesture only when no other app holds it and the user's EnableTouchpadGesture
        // preference under HKEY_CURRENT_USER is true.
        if (!bTouchpadGestureInUse)
        {
          bool TouchpadGesture = false;
          RegistryFuncs.getRegistryBool(Registry.CurrentUser, "EnableTouchpadGesture", ref TouchpadGesture, true);
          if (TouchpadGesture)
          {
            // Turn on Double Tap on, because Synaptics gesture is off
            LaunchSettings.SetTouchpadGestureEnabled(true);
          }
        }
      }
    }
  }
}
