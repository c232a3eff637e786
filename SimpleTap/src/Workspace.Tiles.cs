using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Threading;

using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections;
using System.Windows.Interop;

using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapTile;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;




namespace Evritra.SimpleTap
{
  public sealed partial class Workspace : UserControl
  {
    public bool CreateTile( TileInfo ti, bool FadeInWhenComplete )
    {
      Tile t = null;
      try
      {
        // The 90-tile cap applies only until SimpleTapStatus.HasRunOnce is set. The count is
        // raised before the null and culture checks below, so a rejected TileInfo still counts
        // toward the cap here.
        if ( !SimpleTapStatus.HasRunOnce && PotentialTileCount > 90 )
        {
          CLog.writeError( "Max tile count reached", TilesLogInfo.methodName() );
          return false;
        }

        // PotentialTileCount counts tiles that may still be placed. InitializeTileThread lowers it
        // again when initialization fails or the tile does not apply.
        PotentialTileCount++;

        if ( null == ti )
        {
          CLog.writeError( "tile info is null", TilesLogInfo.methodName() );
          return false;
        }

        if ( ti.IsApplicableToCulture == false )
        {
          return false;
        }

        // The workspace index comes from the desktop's view of this control and replaces any index
        // stored in the TileInfo.
        if ( SimpleTapStatus.SimpleTapDesktopIsValid )
        {
          ti.Workspace = SimpleTapStatus.SimpleTapDesktop.GetWorkspaceIndex(this);
        }


        // Launchers
        if ( TileType.LAUNCHER == ti.Type )
        {
          // Special launchers are kept in EvritraDefaultTiles so other code can reach them
          // without searching the tile arrays. The plain launcher in the final else is not
          // registered there.
          if ( SpecialLauncherTile.LOCK == ti.SpecialLauncherType )
          {
            TileLaunchLock launchLock = new TileLaunchLock( ti );
            EvritraDefaultTiles.TileLock = launchLock;
            t = launchLock;
          }
          else if ( SpecialLauncherTile.SUSPEND == ti.SpecialLauncherType )
          {
            TileLaunchSuspend launchSuspend = new TileLaunchSuspend( ti );
            EvritraDefaultTiles.TileSuspend = launchSuspend;
            t = launchSuspend;
          }
          else if ( SpecialLauncherTile.EXTERNAL_BROWSER == ti.SpecialLauncherType )
          {
            TileLaunchBrowser myDefaultBrowser = new TileLaunchBrowser( ti, FadeInWhenComplete);
            t = myDefaultBrowser;
          }
          else if ( SpecialLauncherTile.CONTAINED_BROWSER == ti.SpecialLauncherType )
          {
            TileLaunchContainedBrowser myDefaultBrowser = new TileLaunchContainedBrowser( ti );
            t = myDefaultBrowser;
          }

          else
          {
            TileLauncher myTileLauncher = new TileLauncher( ti, FadeInWhenComplete );
            t = myTileLauncher;
          }
        }


        // Sliders
        else if ( TileType.SLIDER == ti.Type ) 
        {
          // A slider whose Assembly is neither "brightness" nor "volume" leaves t null, so no tile
          // is created and false is returned.
          if ( "brightness" == ti.Assembly )
          {
            TileSliderBrightness brightnessTile = new TileSliderBrightness(ti);
            EvritraDefaultTiles.TileBrightness = brightnessTile;
            t = brightnessTile;
          }
          else if ( "volume" == ti.Assembly )
          {
            TileSliderVolume myDefaultVolume = new TileSliderVolume( ti );
            EvritraDefaultTiles.TileVolume = myDefaultVolume;
            t = myDefaultVolume;
          }
        }

        // Toggles
        else if ( TileType.TOGGLE == ti.Type )
        {
          // Toggles with an unrecognized Assembly also leave t null. Each recognized toggle
          // replaces any earlier tile in its EvritraDefaultTiles slot.
          if ( "volumemute" == ti.Assembly )
          {
            TileToggleVolume internalTile = new TileToggleVolume(ti);
            EvritraDefaultTiles.TileVolumeMute = internalTile;
            t = internalTile;
          }
          else if ( "microphonemute" == ti.Assembly )
          {
            TileToggleMicrophone internalTile = new TileToggleMicrophone(ti);
            EvritraDefaultTiles.TileMicrophoneMute = internalTile;
            t = internalTile;
          }
          else if ( "wirelessradio" == ti.Assembly )
          {
            TileToggleWirelessRadio internalTile = new TileToggleWirelessRadio(ti);
            EvritraDefaultTiles.TileWireless = internalTile;
            t = internalTile;
          }
          else if ( "thinklight" == ti.Assembly )
          {
            TileToggleThinkLight internalTile = new TileToggleThinkLight(ti);
            EvritraDefaultTiles.TileThinkLight = internalTile;
            t = internalTile;
          }
          else if ( "screenlock" == ti.Assembly )
          {
            TileTouchScreen internalTile = new TileTouchScreen(ti);
            EvritraDefaultTiles.TileTouchScreen = internalTile;
            t = internalTile;
          }
        }

        // Plugins 
        else if ( TileType.PLUGIN == ti.Type )
        {
          bool bInitializeThisPlugin = true;
          // The tile with this GUID is skipped entirely when policy disallows the app store; t
          // stays null and CreateTile returns false.
          if ( ti.ID.Equals(SimpleTapFuncs.ArvatoTileStoreGuid) &&
               false == SimpleTapPolicy.SimpleTapPolicySettings.AllowAppStore)
          {
            bInitializeThisPlugin = false;
          }
          if (bInitializeThisPlugin)
          {
            // Plugin construction is timed and logged only when it takes longer than
            // iMaximumTileCreateTimeInMs.
            PerfTimer timer = new PerfTimer("Create Plugin: " + ti.TileName, iMaximumTileCreateTimeInMs);
            t = new TilePlugin(ti);
            timer.LogIfElapsedTimeGreaterThanThreshold();

            // Matching is by PluginType string, so any plugin that reports this type becomes
            // EvritraDefaultTiles.TileWebCam.
            if ("WebcamApi.CameraClass" == ti.PluginType)  // Store off this important tile in case getting webcam state is needed
            {
              EvritraDefaultTiles.TileWebCam = t;
            }
          }
        }

        // Third Party Tiles
        else if ( TileType.THIRDPARTY == ti.Type )
        {
          t = new TileThirdParty( ti );
        }

        #region thread the tile initialization
        // Run the tile initialization method in another thread so it won't lock up the UI thread if the tile is slow to spin up.
        Thread threadNewTileInitialization;
        if (null != t)
        {
          threadNewTileInitialization =new Thread(new ParameterizedThreadStart(InitializeTileThread));
          threadNewTileInitialization.Start(t);
        }
        #endregion thread the tile initialization

      }
      catch(Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }

      // True only means a tile object was built and its initialization thread started, not that it
      // reached the layout; InitializeTileThread can still reject it later.
      return (null != t);
    }

    /// <summary>
    /// Runs on a worker thread. All layout and disposal work is marshalled back to the UI thread
    /// through the Dispatcher.
    /// </summary>
    public void InitializeTileThread(Object parm)
    {
      try
      {
        Tile t = (Tile)parm;
        if (null != t)
        {

          // Both conditions must hold; a tile that initializes but reports IsApplicable false is
          // disposed instead of laid out.
          if ((t.InitializeTile() == true) && (true == t.IsApplicable)
)
          {
            // Invoke is synchronous, so this worker thread blocks until the tile has been placed,
            // including any wait for alignment inside AddTileToLayout.
            this.Dispatcher.Invoke(new Action
            (
                            delegate {

                                    AddTileToLayout(t);

                            }
            
            ), DispatcherPriority.Normal, null);

          
          }
          else
          {
            // This undoes the increment made in CreateTile. The decrement runs on the worker
            // thread, not on the UI thread.
            PotentialTileCount--;

            // Disposal runs at Background priority so it does not preempt pending layout work on
            // the UI thread.
            this.Dispatcher.Invoke(new Action(
                    delegate {
                      DisposeTile(t);
                    }), DispatcherPriority.Background, null);
          }
        }
      }
      catch(Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
    }

    /// <summary>
    /// Only known slider and toggle assemblies are refreshed; other tile types and assemblies are
    /// left alone.
    /// </summary>
    public void UpdateTileStatus(Tile t)
    {
      try
      {
        if ((null != t) && (null != t.TileInfo))
        {
          // Update Sliders
          if (TileType.SLIDER == t.TileInfo.Type)
          {
            TileSlider slider = t as TileSlider;
            if (null != slider)
            {
              if ("brightness" == t.TileInfo.Assembly ||
                  "volume" == t.TileInfo.Assembly)
              {
                slider.drawSliderStatus();
              }
            }
          }

          // Update Toggles
          else if ( TileType.TOGGLE == t.TileInfo.Type )
          {
            TileToggle toggle = t as TileToggle;  
            if ( null != toggle )
            {
              if ("volumemute" == t.TileInfo.Assembly)
              {
                toggle.updateStatus();
              }
              else if ("microphonemute" == t.TileInfo.Assembly)
              {
                toggle.updateStatus();
              }
              else if ("wirelessradio" == t.TileInfo.Assembly)
              {
                // The wireless toggle uses the asynchronous update, unlike the other toggles,
                // which update synchronously.
                toggle.AsyncUpdateStatus();
              }
              else if ("thinklight" == t.TileInfo.Assembly)
              {
                toggle.updateStatus();
              }
              else if ("screenlock" == t.TileInfo.Assembly)
              {
                toggle.updateStatus();
              }
            }
          }
        }
      }
      catch(Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
    }

    public void DisposeTile(Tile t)
    {
      if (null != t)
      {
        t.Dispose();
      }
    }


    /// <summary>
    /// Must run on the UI thread. It may block that thread for up to
    /// _TimeToWaitForAlignmentToFinish while alignment completes.
    /// </summary>
    public void AddTileToLayout(Tile t)
    {
      if (null != t)
      {
        try
        {
          // The UI must exist before status is drawn and before the overlap and free-space checks
          // below.
          t.InitializeTileUI(); 

          // Update Sliders 
          UpdateTileStatus(t);

          WaitHandle[] waitHandles = new WaitHandle[] { TilesFinishedAligning, TouchWatermarkWindow.EventApplicationExit };
          if (null != waitHandles && null != TilesFinishedAligning && null != TouchWatermarkWindow.EventApplicationExit)
          {
            // This waits until alignment finishes or the application exits. On timeout the event
            // is set by hand, so later waits on it do not block indefinitely.
            if (WaitHandle.WaitTimeout == WaitHandle.WaitAny(waitHandles, _TimeToWaitForAlignmentToFinish))
            {
              TilesFinishedAligning.Set(); // If alignment was not done, the next method call will wait forever so we need to do something
              Logging.LogWarning("Align finished event did not fire normally");
            }
          }
          else
          {
            Logging.LogError("Issue with waitHandles or event triggers");
          }

          // CloseContainer is set only after the alignment wait.
          t.CloseContainer = true;

          // Potentially find a different place to store the tile
          if (0 == t.TileInfo.m_InitLocation.X &&
              0 == t.TileInfo.m_InitLocation.Y)
          {
            t.TileInfo.m_InitLocation = t.findEmptySpaceForTile(this);
          }
          Point ptToUse = new Point(t.TileInfo.m_InitLocation.X, t.TileInfo.m_InitLocation.Y);
          // A saved position is still checked for overlap, because other tiles may have taken that
          // spot since it was saved.
          if (t.willIOverlapAnyOtherTile())
          {
            ptToUse = t.findEmptySpaceForTile(this);
          }

          if (PutTileInArrayAndOnScreen(t, ptToUse ))
          {
            // Undo history is cleared because the layout changed when the tile was placed.
            clearUndoList();
            // TileToOpen is cleared only when the tile was actually shown. If showing it failed,
            // the request is kept for a later attempt.
            if (t.AmIToBeOpened(SimpleTapStatus.TileToOpen) &&
                SimpleTapStatus.SimpleTapDesktopIsValid)
            {
              if (SimpleTapStatus.SimpleTapDesktop.DisplayTileToUser(t))
              {
                // Only reset if it worked, but we still got here
                SimpleTapStatus.TileToOpen = "";
              }
            }
            
            // See if we have hit the final tile which requires us to add a new workspace on the right
            if ( (SimpleTapStatus.NumberOfWorkspaces == (MyIndex + 1)) &&
                 (SimpleTapStatus.SimpleTapDesktopIsValid) )
            {
              SimpleTapStatus.SimpleTapDesktop.AddNewWorkspace(NewWorkspaceLocation.Right);
            }
          }
          else
          {
            CLog.writeError( "error occurred while placing the tile in the array and on the screen", TilesLogInfo.methodName() );
          }

          return;
        }
        catch (Exception ex)
        {
          // On failure the tile is disposed so a half-built tile is not left on the canvas.
          CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
          // Unwanted temporary tiles can be left on screen if this code is not executed:
          DisposeTile(t);
        }
      }
      else
      {
        CLog.writeError( "tile is null", TilesLogInfo.methodName() );
      }
    }

    private void OnTileInitialized()
    {
      if( null != this.TileInitializedAndReadyToDraw )
      {
        this.TileInitializedAndReadyToDraw( this, null );  // Notify the subscriber that we are ready to draw
      }
    }


    #region Helper methods for the UserControl
    /// <summary>
    /// Main initialization of the tiles' memory
    /// </summary>
    /// <returns>true if successful</returns>
    public bool Init()
    {
      bool bRetVal = true;

      #region init the tile array
      try
      {
        if (null!= m_UnSynchronizedTileArray)
        {
          // m_TileArray wraps the unsynchronized list in a thread-safe view. Both names refer to
          // the same storage, so the view only guards access that goes through m_TileArray.
          m_TileArray = ArrayList.Synchronized( m_UnSynchronizedTileArray );
        }
        else
        {
          bRetVal = false;
          CLog.writeError( "m_UnSynchronizedTileArray is null", TilesLogInfo.methodName() );
        }
      }
      catch (Exception ex)
      {
        bRetVal = false;
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
      #endregion init the tile array

      #region init the timers
      try
      {
        m_timerLaunchSuspendLock = new DispatcherTimer();
        if (null != m_timerLaunchSuspendLock)
        {
          // This sets the suspend/lock launch timer to 250 ms. The timer is only created here, not
          // started.
          m_timerLaunchSuspendLock.Interval = new TimeSpan(0, 0, 0, 0, 250);
        }
        else
        {
          bRetVal = false;
          CLog.writeError( "m_timerLaunchSuspendLock is null", TilesLogInfo.methodName() );
        }
      }
      catch (Exception ex)
      {
        bRetVal = false;
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
      #endregion init the timers

      // False if either step failed. Both steps are still attempted, so the timer is created even
      // when the array setup failed.
      return bRetVal;
    }

    public void ThirdPartyExitSimpleTapCallback()
    {
      try
      {
        ThirdPartyCloseCallback();
        // The container is hidden only after the third-party close callback returns without
        // throwing.
        Startup.m_tcw.hideContainer();  // Hide Simple Tap container
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
    }

    public void StopAllBouncingAndSpinning()
    {
      try
      {
        if (TilesLogInfo.isArrayValid(ref m_TileArray))
        {
          for (int i = 0; i < m_TileArray.Count; i++)
          {
            Tile t = (Tile)m_TileArray[i];
            if (null != t)
            {
              if (null != t.TileBounceThread && t.TileBounceThread.IsBouncing)
              {
                t.TileBounceThread.stopBouncing();
              }

              // Each tile's position is saved after its bouncing stops, so the saved position is a
              // resting one.
              t.savePosition();
            }
            else
            {
              CLog.writeError( "tile is null", TilesLogInfo.methodName() );
            }
          }
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
    }

    /// <summary>
    /// This method is used to allow other UI to update tile status and icons.  For example, typing
    /// the Fn-Pg-Up should change the brightness slider icon.
    /// </summary>
    public static void UpdateStatus()
    {
      // Update Toggles
      #region Update Toggles
      #region Update Wireless
      try
      {
        if ( (null != EvritraDefaultTiles.TileWireless)
             && EvritraDefaultTiles.TileWireless.IsApplicable)
        {
          EvritraDefaultTiles.TileWireless.AsyncUpdateStatus(); 
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
      #endregion Update Wireless

      #region Update think light
      try
      {
        if ((null != EvritraDefaultTiles.TileThinkLight)
            && EvritraDefaultTiles.TileThinkLight.IsApplicable)
        {
          EvritraDefaultTiles.TileThinkLight.updateStatus();
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
      #endregion Update think light

      #region Update Sound Mute
      try
      {
        if ((null != EvritraDefaultTiles.TileVolumeMute)
            && EvritraDefaultTiles.TileVolumeMute.IsApplicable)
        {
          EvritraDefaultTiles.TileVolumeMute.updateStatus(); 
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
      #endregion Update Sound Mute

      #region Update Microphone Mute
      try
      {
        if ((null != EvritraDefaultTiles.TileMicrophoneMute)
            && EvritraDefaultTiles.TileMicrophoneMute.IsApplicable)
        {
          EvritraDefaultTiles.TileMicrophoneMute.updateStatus(); 
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
      #endregion Update Microphone Mute

      #region Update Webcam Toggle

      try
      {
        if ((null != EvritraDefaultTiles.TileWebCamToggle)
            && EvritraDefaultTiles.TileWebCamToggle.IsApplicable)
        {
          EvritraDefaultTiles.TileWebCamToggle.updateStatus(); 
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
      #endregion Update Webcam Toggle
      #endregion Update Toggles

      // Update Sliders
      #region Update Sliders
      #region Update Volume slider
      if ((null != EvritraDefaultTiles.TileVolume)
          && EvritraDefaultTiles.TileVolume.IsApplicable)
      {
        try
        {
          EvritraDefaultTiles.TileVolume.drawSliderStatus(); 
        }
        catch (Exception ex)
        {
          CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
        }
      }
      #endregion Update Volume slider

      #region Update Brightness slider
      if ((null != EvritraDefaultTiles.TileBrightness)
          && EvritraDefaultTiles.TileBrightness.IsApplicable)
      {
        try
        {
          EvritraDefaultTiles.TileBrightness.drawSliderStatus(); 
        }
        catch (Exception ex)
        {
          CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
        }
      }
      #endregion Update Brightness slider
      #endregion Update Sliders
    }
    #endregion Helper methods for the UserControl

    /// <summary>
    /// A null or empty designation saves nothing. The overload without arguments saves each tile's
    /// default position instead.
    /// </summary>
    public void saveTilesLocation(string usersDesignation)
    {
      if (string.IsNullOrEmpty(usersDesignation) == false)
      {
        if (null != m_TileArray)
        {

          foreach (Tile aTile in m_TileArray)
          {
            if (null != aTile)
            {
              aTile.savePosition(usersDesignation);
            }
          }
        }
      }
    }

    public void saveTilesLocation()
    {
      if (null != m_TileArray)
      {
        foreach (Tile aTile in m_TileArray)
        {
          if (null != aTile)
          {
            aTile.savePosition();
          }
        }
      }
    }

    public void HideContainer()
    {
      try
      {
        // CloseFlyouts returning true means a flyout was dismissed, and the container stays open.
        // Only when no flyout was open does the full hide sequence run.
        if ( false == CloseFlyouts() )
        {
          // Stop dragging if that flag is set
          stopDraggingTile();
          // Dragging, animation and grouping state is reset, and positions are saved inside
          // StopAllBouncingAndSpinning, before the tiles fade out.
          ResetLaunchCircles();
          StopAllBouncingAndSpinning();
          clearUndoList();
          RemoveAllJoinedGroups();
          resetScale(false);

          // Remember which workspace user was last on so we can bring them back here when they return
          SaveCurrentWorkspace();

          // Must execute on UI thread
          this.Dispatcher.Invoke(new Action
              (
               delegate
               {
                 // Fade out tiles and when complete, then fade out the container
                 Startup.hideTiles();
               }
              ), null);
        }
        else if ( SimpleTapStatus.MainTileWindowIsValid )
        {
          // Set focus on main tile window so ESC can be used to close quickly
          Keyboard.Focus(SimpleTapStatus.MainTileWindow);
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
    }

    public void SaveCurrentWorkspace()
    {
      // The index is stored so the user returns to the same workspace next time the container
      // opens.
      RegistryFuncs.setRegistryInt("Software\\Evritra\\SimpleTap\\Settings", "Workspace", MyIndex);
    }

    /// <summary>
    /// Deletes registry add-on keys for every other tile in the same package on any workspace, but
    /// leaves those tiles on screen.
    /// </summary>
    private static void DeleteRegistryInfoForTilesInSamePackage(Tile existingTile)
    {
      if (null != existingTile)
      {
        if (null != existingTile.TileInfo)
        {
          if (SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.WorkspacesIsValid)
          {
            // Loop thru all workspaces looking for tile in same package and remove it
            foreach (Workspace workspace in SimpleTapStatus.SimpleTapDesktop.Workspaces)
            {
              if (TilesLogInfo.isArrayValid(ref workspace.m_TileArray))
              {
                // The loop walks backwards. This matches RemoveOtherTilesInSamePackage, where
                // removal during the walk would otherwise skip entries.
                for (int i = workspace.m_TileArray.Count - 1; i >= 0; i--)
                {
                  Tile existing = workspace.m_TileArray[i] as Tile;
                  if (null != existing)
                  {
                    if ((existing != existingTile) && (existingTile.IsTileInSamePackage(existing)))
                    {
                      if (null != existing.TileInfo)
                      {
                        RegistryFuncs.DeleteAddOnKey(existing.TileInfo.Company, existing.TileInfo.TileName);
                      }
                      else
                      {
                        CLog.writeError( "t.TileInfo is null", TilesLogInfo.methodName() );
                      }
                    }
                  }
                  else
                  {
                    CLog.writeError( "t is null", TilesLogInfo.methodName() );
                  }
                }
              }
            }
          }
        }
        else
        {
          CLog.writeError( "existingTile.TileInfo is null", TilesLogInfo.methodName() );
          return;
        }
      }
      else
      {
        CLog.writeError( "existingTile is null", TilesLogInfo.methodName() );
      }
    }

    /// <summary>
    /// Removes every other tile from the same package on all workspaces, uninitializing each
    /// plugin.
    /// </summary>
    private static void RemoveOtherTilesInSamePackage(Tile existingTile)
    {
      if (null != existingTile)
      {
        if (null != existingTile.TileInfo)
        {
          if (SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.WorkspacesIsValid)
          {
            // Loop thru all workspaces looking for tile in same package and remove it
            foreach (Workspace workspace in SimpleTapStatus.SimpleTapDesktop.Workspaces)
            {
              if (TilesLogInfo.isArrayValid(ref workspace.m_TileArray))
              {
                // The loop walks backwards because RemoveTile shrinks this array while it is being
                // walked.
                for (int i = workspace.m_TileArray.Count - 1; i >= 0; i--)
                {
                  Tile existing = workspace.m_TileArray[i] as Tile;
                  // If they are not the same then remove it
                  if (existing != existingTile && existingTile.IsTileInSamePackage(existing))
                  {
                    workspace.RemoveTile(existing, true);
                  }
                }
              }
            }
          }
        }
        else
        {
          CLog.writeError( "existingTile.TileInfo is null", TilesLogInfo.methodName() );
          return;
        }
      }
      else
      {
        CLog.writeError( "existingTile is null", TilesLogInfo.methodName() );
      }
    }

    /// <summary>
    /// This method REMOVES A TILE from the layout.
    /// Removing means: 
    /// 1. The tile is removed from the tile list.
    /// 2. The tile's plugin dll is unregistered, if it is a tile with a plugin dll.
    /// 3. The tile is removed from the container.
    /// The tile will then need to be rebuilt from its xml file if required again.
    /// This method does NOT remove the xml file.
    /// </summary>
    /// <param name="existingTile">the tile to remove from the aray list</param>
    /// <returns>true if successful.  false if there was an error</returns>
    public bool RemoveTile(Tile existingTile, bool bUninitialize)
    {
      // When m_TileArray is invalid or existingTile is null, this returns false without logging
      // anything.
      bool bRetVal = false;
      if (TilesLogInfo.isArrayValid(ref m_TileArray))
      {
        if (null != existingTile)
        {
          if (null != existingTile.TileInfo)
          {
            if (TileType.PLUGIN == existingTile.TileInfo.Type)
            {
              TilePlugin tilePlugin = existingTile as TilePlugin;
              if (null != tilePlugin)
              {
                // Note: Forcing the plugin to unregister could cause tile(s) of the same plugin type that are still running to crash!

                if (bUninitialize)
                {
                  tilePlugin.UninitializePlugin();
                }
              }
              else
              {
                CLog.writeError( "tile plugin is null", TilesLogInfo.methodName() );
              }
            }

            // The tile is removed from both the tile list and the canvas; keeping the two in step
            // prevents orphan visuals. Disposal is left to the caller.
            m_TileArray.Remove(existingTile);
            mycanvas.Children.Remove( existingTile );

            // Clear undo functionality
            clearUndoList();

            bRetVal = true;
          }
          else
          {
            CLog.writeError( "tileinfo is null", TilesLogInfo.methodName() );
          }
        }
      }

      return bRetVal;
    }

    #region View functions
    public void FadeOtherTilesToNormal(Tile notMe)
    {
      try
      {
        if (TilesLogInfo.isArrayValid(ref m_TileArray))
        {
          for (int i = 0; i < m_TileArray.Count; i++)
          {
            bool bProceed = true;
            if (null != notMe)
            {
              // The comparison uses the tile's Index against the array position, so it assumes
              // Index matches the tile's place in m_TileArray.
              if (notMe.Index == i)
              {
                bProceed = false;
              }
            }

            if (bProceed)
            {
              Tile t = (Tile)m_TileArray[ i ];
              if( null != t )
              {
                t.fade(FadeType.FadeIn);
              }
              else
              {
                CLog.writeError( "tile is null", TilesLogInfo.methodName() );
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
    }

    /// <summary>
    /// Get a tile by its company and name
    /// </summary>
    /// <param name="company">the tile's company</param>
    /// <param name="name">The tile's name</param>
    /// <returns>The tile if found or null if not</returns>
    public Tile GetTile(string company, string name)
    {
      Tile returnVar = null;

      if (TilesLogInfo.isArrayValid(ref m_TileArray))
      {
        if ((false == string.IsNullOrEmpty(company)) &&
             (false == string.IsNullOrEmpty(name)))
        {
          foreach (Tile t in m_TileArray)
          {
            if (null != t)
            {
              // Matching ignores case. A tile whose TileInfo is null would throw here, because
              // only the tile itself is null-checked.
              if (t.TileInfo.Company.Equals(company, StringComparison.OrdinalIgnoreCase) &&
                 t.TileInfo.TileName.Equals(name, StringComparison.OrdinalIgnoreCase))
              {
                // Found a match

                // Fix the workspace index which can get messed up if user moves the tile around
                t.TileInfo.Workspace = MyIndex;

                returnVar = t;
                break;
              }
            }
          }
        }
      }

      return returnVar;
    }

    /// <summary>
    /// Get a tile by its XML filename
    /// </summary>
    /// <param name="xmlFileName"></param>
    /// <returns></returns>
    public Tile GetTile(string xmlFileName)
    {
      Tile returnVar = null;

      if (TilesLogInfo.isArrayValid(ref m_TileArray))
      {
        if (false == string.IsNullOrEmpty(xmlFileName))
        {
          foreach (Tile t in m_TileArray)
          {
            if (null != t)
            {
              if (t.TileInfo.XmlFileName.Equals(xmlFileName, StringComparison.OrdinalIgnoreCase) )
              {
                // Found a match

                // Fix the workspace index which can get messed up if user moves the tile around
                t.TileInfo.Workspace = MyIndex;

                returnVar = t;
                break;
              }
            }
          }
        }
      }

      return returnVar;
    }


    /// <summary>
    /// This class method gets and returns all tiles from the Workspace array
    /// </summary>
    /// <returns>A List of tiles</returns>
    public List<Tile> GetTiles()
    {
      List<Tile> returnListVar = new List<Tile>();
      try
      {
        if (TilesLogInfo.isArrayValid(ref m_TileArray))
        {
          for (int i = 0; i < m_TileArray.Count; i++)
          {
            Tile t = (Tile)m_TileArray[i];
            if ((null != t) && (null != t.TileInfo))
            {
              returnListVar.Add(t);
            }
          }
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }

      return returnListVar;
    }

    /// <summary>
    /// This method finds the tile based upon the passed in guid
    /// </summary>
    /// <param name="guidToFind">Guid of tile to find</param>
    /// <returns>The tile if found or null if not</returns>
    public Tile GetTile(Guid guidToFind)
    {
      // The search goes through GetTiles, which already drops tiles with a null TileInfo. It
      // returns the first GUID match, or null.
      Tile returnTileVar = null;

      try
      {
        List<Tile> tileList = GetTiles();
        if( tileList.Count > 0 )
        {
          foreach( Tile t in tileList )
          {
            if ((null != t) && (null != t.TileInfo))
            {
              if (t.TileInfo.ID.Equals(guidToFind))
              {
                returnTileVar = t;
                break;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
      return returnTileVar;
    }


    /// <summary>
    /// Fades all tiles other than the currently active tile (if any) back to normal
    /// </summary>
    public void FadeNonActiveTilesToNormal()
    {
      try
      {
        if (TilesLogInfo.isArrayValid(ref m_TileArray))
        {
          // When there is no active tile, no tile is faded. This differs from
          // FadeOtherTilesToNormal(null), which fades them all.
          if (null != ActiveTile)
          {
            for (int i = 0; i < m_TileArray.Count; i++)
            {
              if (ActiveTile.Index != i)
              {
                Tile t = (Tile)m_TileArray[ i ];
                if( null != t )
                {
                  t.fade(FadeType.FadeIn);
                }
                else
                {
                  CLog.writeError( "tile is null", TilesLogInfo.methodName() );
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
    }

    public void SetFocusabilityOfTiles(bool areFocusable)
    {
      try
      {
        if (TilesLogInfo.isArrayValid(ref m_TileArray))
        {
          for (int i = 0; i < m_TileArray.Count; i++)
          {
            Tile t = (Tile)m_TileArray[ i ];
            if( null != t )
            {
              t.SetFocusability( areFocusable );
            }
            else
            {
              CLog.writeError( "tile is null", TilesLogInfo.methodName() );
            }
          }
        }
      }
      catch (Exception ex)
      {
        CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex );
      }
    }
    #endregion View functions

    /// <summary>
    /// Stores the tile xml into the package xml file, then loads it into the first workspace
    /// that the user would be able to see it.
    /// </summary>
    /// <param name="tileInfo">The tile parameters</param>
    /// <param name="howUserAdding">Whether automatically or manually added</param>
    /// <returns>True if successfully loaded, false if not</returns>
    public bool StoreXmlAndLoadTileIntoWorkspace(TileInfo tileInfo, HowAddingTile howUserAdding )
    {
      bool bLoadSuccess = false;
      if (null != tileInfo)
      {
        // Recursively load this tile into the first matching workspace
        if (m_TileArray.Count < TileInfo.GetMaxTileCount())
        {
          // Place this tile in the XML
          SimpleTapXmlPackage.StoreXmlInfo(tileInfo);
          // Load the tile from the XML file to draw it
          bLoadSuccess = this.LoadTileIntoWorkspace( tileInfo.XmlFileName, howUserAdding );
        }
        else
        {
          // Go to the next workspace
          int currentIndex = MyIndex;
          // MyIndex is -1 when this workspace is not found on the desktop, so there is no next
          // workspace to try.
          if (-1 != currentIndex)
          {
            int nextIndex = currentIndex + 1;
            if (SimpleTapStatus.SimpleTapDesktopIsValid)
            {
              if (0 <= nextIndex && nextIndex < SimpleTapStatus.SimpleTapDesktop.Workspaces.Count)
              {
                Workspace nextWorkspace = SimpleTapStatus.SimpleTapDesktop.Workspaces[nextIndex];
                if (null != nextWorkspace)
                {
                  return nextWorkspace.StoreXmlAndLoadTileIntoWorkspace(tileInfo, howUserAdding);
                }
                else
                {
                  CLog.writeError("nextWorkspace is null", TilesLogInfo.methodName());
                }
              }
              else
              {
                CLog.writeError("Invalid workspace index", TilesLogInfo.methodName());
              }
            }
          }
          else
          {
            CLog.writeError("index is -1", TilesLogInfo.methodName());
          }
        }
      }
      else
      {
        CLog.writeError("tileInfo is null", TilesLogInfo.methodName());
      }

      return bLoadSuccess;
    }
  }
}
