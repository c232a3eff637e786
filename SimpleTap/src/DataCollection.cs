/*
 * Builds usage-analytics records for SimpleTap and hands them to the customer-feedback manager.
 * Each public Log method fills a string dictionary with fixed event fields and with values read
 * from SimpleTapStatus, the registry helpers and the self-update setting, then passes it to
 * SafeLogEvent. LogEvent adds user and machine IDs, the development or production report suite,
 * the required attributes and a timestamp, then sends the record. Failures are written to CLog and
 * never reach the callers, so the UI code that triggers these events is not interrupted.
 */
namespace Evritra.SimpleTap
{
    using AddonInfo;
    using Evritra.TELREVEX.Core.Logging;
    using Evritra.TELREVEX.CustomerFeedback.Manager;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;

    public sealed class DataCollection
    {
        /// <summary>
        /// Every member is static, and the private constructor keeps the type from being
        /// instantiated.
        /// </summary>
        private DataCollection() { }


        // '==============================================================
        //  '
        //  ' Event 13
        //  '
        //  '==============================================================

        public static void LogSimpleUserOptIn()
        {
            // Every public Log method wraps its body this way. An exception while gathering values
            // is written to CLog and swallowed, and the record is then not sent.
            try
            {
                // This fixed record reads no state, so it always sends these three fields plus
                // what LogEvent adds.
                var eventData = new Dictionary<string, string>()
                {
                    { "eVar11", "mouse" },
                    { "eVar13", "not applicable" },
                    { "events", "event13" }
                };

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Event 23
        // '
        // '==============================================================

        public static void LogSimpleHelpWindowOpened()
        {
            try
            {
                // Same shape as the opt-in record; only eVar13 ('toolbar') and the event id
                // differ.
                var eventData = new Dictionary<string, string>()
                {
                    { "eVar11", "mouse" },
                    { "eVar13", "toolbar" },
                    { "events", "event23" }
                };

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Event 22
        // '
        // '==============================================================

        public static void LogThemeChangedEvent(string ThemeName)
        {
            try
            {
                // Add throws on a repeated key, so each key may be added only once per record; the
                // indexer in LogEvent is the only place that may overwrite.
                var eventData = new Dictionary<string, string>();

                eventData.Add("eVar11", "mouse");
                eventData.Add("eVar13", "background");
                eventData.Add("events", "event22");

                // A null or empty theme name is sent as 'not applicable' rather than being left
                // out, so eVar20 is always present.
                if (!string.IsNullOrEmpty(ThemeName))
                { eventData.Add("eVar20", ThemeName); }
                else
                { eventData.Add("eVar20", "not applicable"); }

                // eVar22 is the one-based active workspace from GetMyWorkspaceIndex; for example,
                // MyIndex 2 is reported as '3'.
                if (SimpleTapStatus.ActiveWorkspaceIsValid)
                { eventData.Add("eVar22", GetMyWorkspaceIndex().ToString(CultureInfo.InvariantCulture)); }
                else
                { eventData.Add("eVar22", "not applicable"); }

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Event 20
        // '
        // '==============================================================

        public static void LogSimpleTapUpdated()
        {
            try
            {
                // Builds the same fields as LogSimpleTapUpdatesChecked except for the event id, so
                // keep the two in step when changing fields.
                var eventData = new Dictionary<string, string>();

                eventData.Add("eVar11", "mouse");
                eventData.Add("eVar13", "not applicable");
                eventData.Add("events", "event20");

                //' the last installed version?
                var sTemp = "0.0.0.0";
                if (null != Evritra.SimpleTapResources.RegistryFuncs.InstalledSimpleTapVersion)
                { sTemp = Evritra.SimpleTapResources.RegistryFuncs.InstalledSimpleTapVersion.ToString(); }
                eventData.Add("eVar18", sTemp);

                // ' SimpleTap auto-update enabled/disabled
                if (SelfUpdate.UserUpdateEnabled)
                {
                    eventData.Add("eVar19", "auto-update enabled");
                }
                else
                {
                    eventData.Add("eVar19", "auto-update disabled");
                }

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Event 21
        // '
        // '==============================================================

        public static void LogSimpleTapUpdatesChecked()
        {
            try
            {
                // Matches LogSimpleTapUpdated field for field; only the events value (event21)
                // differs.
                var eventData = new Dictionary<string, string>();

                eventData.Add("eVar11", "mouse");
                eventData.Add("eVar13", "not applicable");
                eventData.Add("events", "event21");

                // ' the last installed version?
                var sTemp = "0.0.0.0";
                if (null != Evritra.SimpleTapResources.RegistryFuncs.InstalledSimpleTapVersion)
                { sTemp = Evritra.SimpleTapResources.RegistryFuncs.InstalledSimpleTapVersion.ToString(); }
                eventData.Add("eVar18", sTemp);

                // ' SimpleTap auto-update enabled/disabled
                if (SelfUpdate.UserUpdateEnabled)
                {
                    eventData.Add("eVar19", "auto-update enabled");
                }
                else
                {
                    eventData.Add("eVar19", "auto-update disabled");
                }

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Event 18
        // '
        // '==============================================================

        public static void LogAlignEvent()
        {
            try
            {
                // eVar16 is a constant. No align setting is read, so every record sends 'align
                // enabled'.
                var eventData = new Dictionary<string, string>()
                { 
                    { "eVar11", "mouse" },
                    { "eVar13", "desktop" },
                    { "events", "event18" },
                    { "eVar16", "align enabled" } // ' align enabled/disabled
                };

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Event 19
        // '
        // '==============================================================

        public static void LogDisplaySettingsDialog()
        {
            try
            {
                // Fixed record with no state read; only the event id separates it from the opt-in
                // record.
                var eventData = new Dictionary<string, string>()
                { 
                    { "eVar11", "mouse" },
                    { "eVar13", "not applicable" },
                    { "events", "event19" }
                };

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Events 25 & 17
        // '
        // '==============================================================

        public static void LogWorkspaceEvent(string sWorkspaceEvent)
        {
            try
            {
                // The caller supplies the event id, and null or empty becomes 'not applicable'.
                // Tile and workspace counts are formatted with InvariantCulture, so they are plain
                // digits in any locale.
                var eventData = new Dictionary<string, string>();

                eventData.Add("eVar11", "mouse");
                eventData.Add("eVar13", "desktop");

                if (!string.IsNullOrEmpty(sWorkspaceEvent))
                { eventData.Add("events", sWorkspaceEvent); }
                else
                { eventData.Add("events", "not applicable"); }

                // active tiles count
                eventData.Add("eVar12", SimpleTapStatus.TotalTiles.ToString(CultureInfo.InvariantCulture));

                // workspace count
                eventData.Add("eVar15", SimpleTapStatus.TotalWorkspaces.ToString(CultureInfo.InvariantCulture));

                // active workspace
                if (SimpleTapStatus.ActiveWorkspaceIsValid)
                { eventData.Add("eVar22", GetMyWorkspaceIndex().ToString(CultureInfo.InvariantCulture)); }
                else
                { eventData.Add("eVar22", "not applicable"); }

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Event 15
        // '
        // '==============================================================

        public static void LogSimpleTapClose(string closeMethod)
        {
            try
            {
                // eVar14 is added after the initializer because its value depends on closeMethod;
                // null or empty is sent as 'not applicable'.
                var eventData = new Dictionary<string, string>()
                { 
                    { "eVar11", "mouse" },
                    { "eVar13", "not applicable" },
                    { "events", "event15" }
                };

                // 'manual, setting menu
                if (!String.IsNullOrEmpty(closeMethod))
                { eventData.Add("eVar14", closeMethod); }
                else
                { eventData.Add("eVar14", "not applicable"); }

                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Event 14
        // '
        // '==============================================================

        public static void LogSimpleTapLaunch(string launchMethod)
        {
            try
            {
                // The launch record carries the most fields. eVar20 is the toolbar theme name only
                // when MainTileWindow, Toolbar, CurrentTheme and Info are all non-null and Name is
                // non-empty; otherwise it is 'not applicable'. eVar22 is the registry's last
                // workspace plus one, so a stored 0 is sent as '1'.
                var eventData = new Dictionary<string, string>()
                { 
                    { "eVar11", "mouse" },
                    { "eVar13", "not applicable" },
                    { "events", "event14" }
                };

                // 'launch method, manual/tray/windows start
                if (string.IsNullOrEmpty(launchMethod))
                { launchMethod = "manual"; }
                // launchMethod was defaulted just above, so eVar9 is never empty; passing null
                // records 'manual'.
                eventData.Add("eVar9", launchMethod);

                // ' active tiles on current desktop
                if (null != SimpleTap.SimpleTapStatus.SimpleTapDesktop)
                {
                    // Counts are read only when SimpleTapDesktop exists. Otherwise eVar12 and
                    // eVar15 are both sent as '0', not 'not applicable'.
                    eventData.Add("eVar12", SimpleTapStatus.TotalTiles.ToString(CultureInfo.InvariantCulture));

                    // ' workspace count
                    eventData.Add("eVar15", SimpleTapStatus.TotalWorkspaces.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    eventData.Add("eVar12", "0");
                    eventData.Add("eVar15", "0");
                }

                // ' align enabled/disabled
                eventData.Add("eVar16", "align enabled");

                // ' move enabled/disabled
                eventData.Add("eVar17", "not applicable");

                // ' the last installed version?
                var sTemp = "0.0.0.0";
                if (null != Evritra.SimpleTapResources.RegistryFuncs.InstalledSimpleTapVersion)
                { sTemp = Evritra.SimpleTapResources.RegistryFuncs.InstalledSimpleTapVersion.ToString(); }
                eventData.Add("eVar18", sTemp);

                // ' SimpleTap auto-update enabled/disabled
                if (SelfUpdate.UserUpdateEnabled)
                {
                    eventData.Add("eVar19", "auto-update enabled");
                }
                else
                {
                    eventData.Add("eVar19", "auto-update disabled");
                }

                // ' current toolbar
                if ((null != SimpleTapStatus.MainTileWindow) &&
                    (null != SimpleTapStatus.Toolbar) &&
                    (null != SimpleTapStatus.Toolbar.CurrentTheme) &&
                    (null != SimpleTapStatus.Toolbar.CurrentTheme.Info) &&
                    (!string.IsNullOrEmpty(SimpleTapStatus.Toolbar.CurrentTheme.Info.Name)))
                { eventData.Add("eVar20", SimpleTapStatus.Toolbar.CurrentTheme.Info.Name); }
                else
                { eventData.Add("eVar20", "not applicable"); }

                // ' trash confirm enabled/disabled - curr_wkspc for deleting
                eventData.Add("eVar21", GetTrashConfirmStatus());

                // ' the user's last workspace
                eventData.Add("eVar22", (Evritra.SimpleTapResources.RegistryFuncs.UsersLastWorkspace + 1).ToString(CultureInfo.InvariantCulture));

                // The region is taken as its English name, so the value does not depend on the UI
                // language.
                eventData.Add("eVar30", System.Globalization.RegionInfo.CurrentRegion.EnglishName);
                eventData.Add("eVar31", System.Environment.OSVersion.VersionString);
                // CalcScreenResolution returns null when there is no main window or the lookup
                // fails; '0x0' is sent in that case.
                eventData.Add("resolution", CalcScreenResolution() ?? "0x0");
              
                SafeLogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==============================================================
        // '
        // ' Events 1, 2, 3, 4 and 7
        // '
        // '==============================================================

        public static void LogTileEvent(TileInfo tileUsedInfo, string tileEvent)
        {
            // Passes 'tiles' as the action context to the three-argument overload, which builds
            // the record.
            LogTileEvent(tileUsedInfo, tileEvent, "tiles");
        }

        /// <summary>
        /// Creates a tile event
        /// </summary>
        /// <param name="tileUsedInfo">The TileInfo for the tile to use for analysis.</param>
        /// <param name="tileEvent">The TileEvent to use for analysis.</param>
        /// <param name="actionContext">The ActionContext.</param>
        public static void LogTileEvent(TileInfo tileUsedInfo, string tileEvent, string actionContext)
        {
            try
            {
                // When any argument is null, nothing is sent and nothing is logged. An empty
                // tileEvent passes this check.
                if (null != tileUsedInfo && null != tileEvent && null != actionContext)
                {
                    var eventData = new Dictionary<string, string>();

                    eventData.Add("eVar11", "mouse");
                    eventData.Add("eVar13", actionContext);

                    // tileEvent is non-null here, so only an empty string becomes 'not
                    // applicable'. The Equals checks further down then compare the empty string
                    // without error.
                    if (!string.IsNullOrEmpty(tileEvent))
                    { eventData.Add("events", tileEvent); }
                    else
                    { eventData.Add("events", "not applicable"); }

                    // tile names
                    if ((!string.IsNullOrEmpty(tileUsedInfo.Company)) &&
                        (!string.IsNullOrEmpty(tileUsedInfo.TileName)))
                    {
                        // Names are sent only when both Company and TileName are non-empty; for
                        // example, Company 'A' and TileName 'B' give prop1 and eVar1 'A/B'. Each
                        // prop field has an eVar twin with the same value.
                        eventData.Add("prop1", (tileUsedInfo.Company + "/" + tileUsedInfo.TileName));
                        eventData.Add("prop2", tileUsedInfo.TileName);
                        eventData.Add("prop5", tileUsedInfo.Company);
                        eventData.Add("eVar1", (tileUsedInfo.Company + "/" + tileUsedInfo.TileName));
                        eventData.Add("eVar2", tileUsedInfo.TileName);
                        eventData.Add("eVar8", tileUsedInfo.Company);
                    }
                    else
                    {
                        // If either part is missing, all six name fields fall back together, so a
                        // company on its own is never reported.
                        eventData.Add("prop1", "not applicable");
                        eventData.Add("prop2", "not applicable");
                        eventData.Add("prop5", "not applicable");
                        eventData.Add("eVar1", "not applicable");
                        eventData.Add("eVar2", "not applicable");
                        eventData.Add("eVar8", "not applicable");
                    }

                    // tile owner
                    var tileOwner = "vendor";
                    // Owner defaults to "vendor"; a Company containing "$user" wins over the
                    // EvritraDefault flag, and an empty Company always stays "vendor".
                    if (!string.IsNullOrEmpty(tileUsedInfo.Company))
                    {
                        // string.Contains is an ordinal, case-sensitive match, so only the exact
                        // text '$user' makes the owner 'user'.
                        if (tileUsedInfo.Company.Contains("$user"))
                        {
                            tileOwner = "user";
                        }
                        else if (tileUsedInfo.EvritraDefault)
                        {
                            tileOwner = "hardware/default";
                        }
                    }
                    eventData.Add("prop3", tileOwner);
                    eventData.Add("eVar3", tileOwner);

                    // version
                    if (null != tileUsedInfo.TileVersion)
                    {
                        eventData.Add("prop4", tileUsedInfo.TileVersion.ToString());
                        eventData.Add("eVar4", tileUsedInfo.TileVersion.ToString());
                    }
                    else
                    {
                        eventData.Add("prop4", "not applicable");
                        eventData.Add("eVar4", "not applicable");
                    }

                    // ' tile params and type
                    // ' event1 is for open the built in menu (empty parameter and assembly)
                    // ' event26 is for left/right, SimpleTapResources.dll
                    if (tileEvent.Equals("event1"))
                    {
                        // ' SimpleTapSettings.exe - resdll.dll
                        eventData.Add("eVar5", "not applicable");
                        eventData.Add("eVar6", "not applicable");
                    }
                    else // ' if (tileEvent)
                    {
                        // ' tile parameters
                        if (!string.IsNullOrEmpty(tileUsedInfo.Parameters))
                        {   eventData.Add("eVar5", tileUsedInfo.Parameters);  }
                        else
                        {   eventData.Add("eVar5", "not applicable");  }

                        // ' tile assembly
                        if ((!tileEvent.Equals("event26")) && (!string.IsNullOrEmpty(tileUsedInfo.Assembly)))
                        { eventData.Add("eVar6", tileUsedInfo.Assembly.ToLowerInvariant()); }
                        else
                        { eventData.Add("eVar6", "not applicable"); }
                    }// ' if (tileEvent)

                    // ' tile window color
                    if (null != tileUsedInfo.BackgroundColor)
                    { eventData.Add("eVar7", tileUsedInfo.BackgroundColor.ToLowerInvariant()); }
                    else
                    { eventData.Add("eVar7", "not applicable"); }

                    // Only event4 records carry the trash-confirmation setting in eVar21.
                    if (tileEvent.Equals("event4"))
                    {
                        eventData.Add("eVar21", GetTrashConfirmStatus());
                    }

                    // ' get workspace index for Mouse and QuickKey activty only
                    if (!(tileEvent.Equals("event27")) && !(tileEvent.Equals("event26")))
                    {
                        // ' active workspace index
                        if (SimpleTapStatus.ActiveWorkspaceIsValid)
                        { 
                            // Any event other than event26 and event27 gets the one-based active
                            // index here. When no workspace is valid it gets '1', the same value
                            // GetMyWorkspaceIndex falls back to.
                            eventData.Add("eVar22", GetMyWorkspaceIndex().ToString(CultureInfo.InvariantCulture)); 
                        }
                        else
                        { 
                            // ' the first desktop
                            eventData.Add("eVar22", "1"); 
                        }
                    }

                    // ' twin tiles activity
                    if (tileEvent.Equals("event27") || tileEvent.Equals("event26"))
                    { eventData.Add("eVar27", "not applicable"); }

                    // At this point, event26 and event27 records hold eVar27 and no eVar22; every
                    // other event holds eVar22 and no eVar27.
                    SafeLogEvent(eventData);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }


        // '==========================================================================

        #region *** private helpers ***

        private static void SafeLogEvent(Dictionary<string, string> eventData)
        {
            // Catches failures from LogEvent and the feedback manager, logs them here, and returns
            // normally to the public method.
            try
            {
                LogEvent(eventData);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// NoInlining keeps LogEvent as its own frame on the call stack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogEvent(Dictionary<string, string> eventData)
        {
            // These keys are set with the indexer, so they replace any value a caller stored under
            // the same key instead of throwing as Add would.
            eventData["visitorID"] = CustomerFeedbackManager.UserId;

            eventData["eVar10"] = CustomerFeedbackManager.UserId;
            eventData["eVar29"] = CustomerFeedbackManager.MachineId;

            // The flag picks the report suite ID and server URL as a pair, so one record never
            // mixes development and production targets.
            if (SimpleTapStatus.LogDataToDevelopmentServer)
            {
                eventData["reportSuiteID"] = "DEV_REPORT_SUITE_ID";
                eventData["serverUrl"] = "http://analytics.example/b/ss/DEV_REPORT_SUITE_ID/6";
            }
            else
            {
                eventData["reportSuiteID"] = "PROD_REPORT_SUITE_ID";
                eventData["serverUrl"] = "http://analytics.example/b/ss/PROD_REPORT_SUITE_ID/6";
            }// ' if (SimpleTapStatus.LogDataToDevelopmentServer)

            // ' these attributes are required
            eventData["sc_xml_ver"] = "1.0";
            eventData["pageName"] = "simpletap";
            // The 'o' round-trip format writes ISO 8601 local time with its UTC offset and is
            // culture-independent.
            eventData["timestamp"] = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);

            CustomerFeedbackManager.LogEvent("Evritra.TELREVEX.CustomerFeedback.OmnitureSiteCatalyst", eventData);
        }

        /// <summary>
        /// Returns 'WIDTHxHEIGHT' for the monitor that holds the main window; bounds of 1920 by
        /// 1080 give '1920x1080'. Returns null when there is no application or main window, when
        /// the screen lookup returns null, or when it throws.
        /// </summary>
        private static string CalcScreenResolution()
        {
            string scrW_scrH = null;

            try
            {
                // WindowInteropHelper supplies the Win32 handle of the WPF main window, which
                // WinForms Screen.FromHandle needs to choose the monitor.
                if ((null != Application.Current) && (null != Application.Current.MainWindow))
                {
                    WindowInteropHelper helper = new WindowInteropHelper(Application.Current.MainWindow);
                    System.Windows.Forms.Screen thisScreen = System.Windows.Forms.Screen.FromHandle(helper.Handle);
                    if (null != thisScreen)
                    { scrW_scrH = String.Format(CultureInfo.InvariantCulture, "{0:F0}x{1:F0}", thisScreen.Bounds.Width, thisScreen.Bounds.Height); }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return scrW_scrH;
        }

        private static int GetMyWorkspaceIndex()
        {
            // Returns 1 when no workspace is valid; otherwise it returns MyIndex plus one, so
            // MyIndex 0 becomes 1.
            var index = 1;

            if (SimpleTapStatus.ActiveWorkspaceIsValid)
            { index = SimpleTapStatus.ActiveWorkspace.MyIndex + 1; }

            return index;
        }

        /// <summary>
        /// Maps the ConfirmDeleteTile flag under HKEY_CURRENT_USER to an 'ask-me' label. blnTemp
        /// starts true, so the result is 'ask-me enabled' unless the read sets it false; it is also
        /// 'ask-me enabled' if the read throws.
        /// </summary>
        private static string GetTrashConfirmStatus()
        {
            string retval = "ask-me enabled";
            bool blnTemp = true;

            try
            {
                Evritra.SimpleTapResources.RegistryFuncs.getRegistryBool(Microsoft.Win32.Registry.CurrentUser, "ConfirmDeleteTile", ref blnTemp, true);
                if (blnTemp)
                { retval = "ask-me enabled"; }
                else
                { retval = "ask-me disabled"; }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }

            return retval;
        }

        #endregion *** private helpers ***

    }// public sealed class DataCollection

}// namespace Evritra.SimpleTap
