/*
 * Exposes SimpleTap's settings as typed properties backed by GarbeDor policy lookups. The
 * protected constructor fills tableEntries with one PolicySetting per known setting, holding its
 * name, subkey group, type and default. getSetting and SetSettings find an entry by matching its
 * ValueName to an enum member's name, then pass it to a newly created GarbeDor. Getters convert
 * the returned PolicyValue to bool, int or string, and log and fall back to a fixed value when
 * that throws. The Legacy* methods and AllowWaterMark read older registry values when the lookup
 * reports NotFound, and every setter writes only the UserPreference location.
 */
using System;
using System.Collections.Generic;
using GarbeDor;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Singleton over GarbeDor. Each property reads the effective value through a table of
    /// known settings, and every property setter writes to UserPreference only.
    /// </summary>
    public class SimpleTapPolicy
    {
        /// <summary>
        /// Replaced by a new GarbeDor("SimpleTap", true) at the start of every getSetting and
        /// SetSettings call, so nothing carries over between calls through this property.
        /// </summary>
        private GarbeDor.GarbeDor GarbeDor { get; set; }

        /// <summary>
        /// Subkey group names that the constructor stores in each PolicySetting's SubKey, sorting
        /// settings into UI, add-on, telemetry, tile and update groups.
        /// </summary>
        public const string ui = "UI";
        public const string addOn = "Add-ons";
        public const string telemetry = "Telemetry";
        public const string tiles = "Tiles";
        public const string update = "Updates";

        /// <summary>
        /// Registry path opened under the 64-bit LocalMachine view by LegacyAllowCreateCustomTiles;
        /// ShowNewButton below is the value name read from it.
        /// </summary>
        public const string legacyKey = @"SOFTWARE\Evritra\SimpleTap";
        public const string ShowNewButton = @"ShowNewButton";
        /// <summary>
        /// Filled by the constructor and scanned linearly by getSetting and SetSettings, so a
        /// setting with no entry here can be neither read nor written.
        /// </summary>
        public List<PolicySetting> tableEntries = new List<PolicySetting>();

        /// <summary>
        /// Initialized through Instance(), so it starts out as the same object Instance() returns.
        /// </summary>
        public static SimpleTapPolicy SimpleTapPolicySettings { get; set; } = Instance();
          //ui settings
        public bool AllowChangeThemes
        {
            // A value that makes Convert.ToBoolean throw, or a null lookup, yields false rather
            // than the table default of true.
            get { return GetBooleanSetting(PolicySettings.AllowChangeThemes); }
            set { SetBooleanSetting(PolicySettings.AllowChangeThemes, PolicyLocation.UserPreference, value); }
        }

        //legacy ui settings
        public bool AllowChangeSetting
        {
            // Reads through LegacyAllowChangeSetting, so when the policy lookup reports NotFound
            // the legacy ShowSettingsButton registry value is used; the setter still writes the
            // policy's UserPreference.
            get { return LegacyAllowChangeSetting(); }
            set { SetBooleanSetting(PolicySettings.AllowChangeSettings, PolicyLocation.UserPreference, value); }
        }

        public bool AllowMovingTiles
        {
            get { return GetBooleanSetting(PolicySettings.AllowMovingTiles); }
            set { SetBooleanSetting(PolicySettings.AllowMovingTiles, PolicyLocation.UserPreference, value); }
        }
          //kiosk mode
        public bool kioskMode
        {
            // KioskMode is the only Boolean setting the constructor inserts with a default of
            // false.
            get { return GetBooleanSetting(PolicySettings.KioskMode); }
            set { SetBooleanSetting(PolicySettings.KioskMode, PolicyLocation.UserPreference, value); }
        }

        //legacy tile settings
        public bool AllowCreateCustomTiles
        {
            // Reads through LegacyAllowCreateCustomTiles, which falls back to the legacy
            // ShowNewButton value when the policy lookup reports NotFound.
            get { return LegacyAllowCreateCustomTiles(); }
            set { SetBooleanSetting(PolicySettings.AllowCreateCustomTiles, PolicyLocation.UserPreference, value); }
        }

        public bool AllowDeleteCustomTiles
        {
            get { return GetBooleanSetting(PolicySettings.AllowDeleteCustomTiles); }
            set { SetBooleanSetting(PolicySettings.AllowDeleteCustomTiles, PolicyLocation.UserPreference, value); }
        }

        public bool AllowUninstallAddOnTiles
        {
            get { return GetBooleanSetting(PolicySettings.AllowUninstallAddOnTiles); }
            set { SetBooleanSetting(PolicySettings.AllowUninstallAddOnTiles, PolicyLocation.UserPreference, value); }
        }

        public bool CheckForUpdates
        {
            get { return GetBooleanSetting(PolicySettings.CheckForUpdates); }
            set { SetBooleanSetting(PolicySettings.CheckForUpdates, PolicyLocation.UserPreference, value); }
        }
          //legacy update settings
        public int UpdateFrequency
        {
            // LegacyUpdateFrequency returns 7 when neither the policy value nor the legacy
            // registry value can be read.
            get { return LegacyUpdateFrequency(); }
            set { SetInt32Setting(PolicySettings.UpdateFrequency, PolicyLocation.UserPreference, value); }
        }

        public int AddOnUpdateFrequency
        {
            // GetIntSetting returns 0 on failure, not the table default of 1.
            get { return GetIntSetting(PolicySettings.AddOnUpdateFrequency); }
            set { SetInt32Setting(PolicySettings.AddOnUpdateFrequency, PolicyLocation.UserPreference, value); }
        }

        public bool AllowInstallAddOn
        {
            get { return GetBooleanSetting(PolicySettings.AllowInstallAddOns); }
            set { SetBooleanSetting(PolicySettings.AllowInstallAddOns, PolicyLocation.UserPreference, value); }
        }
          //legacy add on settings
        public bool ShadowCopyAddOns
        {
            // Falls back to the UseShadowCopy value under LocalMachine when the policy lookup
            // reports NotFound.
            get { return LegacyShadowCopyAddOns(); }
            set { SetBooleanSetting(PolicySettings.ShadowCopyAddOns, PolicyLocation.UserPreference, value); }
        }


        public bool AllowNewWorkspaces
        {
            get { return GetBooleanSetting(PolicySettings.AllowNewWorkspaces); }
            set { SetBooleanSetting(PolicySettings.AllowNewWorkspaces, PolicyLocation.UserPreference, value); }
        }

        //telemetry
        public bool CustomerFeedbackOptIn
        {
            get { return GetBooleanSetting(PolicySettings.CustomerFeedbackOptIn); }
            set { SetBooleanSetting(PolicySettings.CustomerFeedbackOptIn, PolicyLocation.UserPreference, value); }
        }

        public bool AllowAppStore
        {
            get { return GetBooleanSetting(PolicySettings.AllowAppStore); }
            set { SetBooleanSetting(PolicySettings.AllowAppStore, PolicyLocation.UserPreference, value); }
        }

        public string LastAddonCheck
        {
            // GetStringSetting returns an empty string on failure; the setter stores the text as
            // given, with no format imposed.
            get { return GetStringSetting(PolicySettings.LastAddonCheck); }
            set { SetStringSetting(PolicySettings.LastAddonCheck, PolicyLocation.UserPreference, value); }
        }

        /// <summary>
        /// Pairs a Boolean value with whether it came from a Machine or User location; Location
        /// here is a bool, not a PolicyLocation.
        /// </summary>
        public class PolicyValueAndLocation
        {
            public bool Setting { get; set; }
            public bool Location { get; set; }
        }
          //ui settings

          //water mark
        public PolicyValueAndLocation AllowWaterMark
        {
            get
            {
                bool setting = false;
                bool inPolicy = false;
                // Passed by ref to getRegistryBool. Its value after the call is used whatever the
                // call returns, so this starting true remains if the call doesn't assign it.
                bool defaultRegistryResult = true;
                var p1 = getSetting(PolicySettings.AllowWatermark);

                // A found value is converted. A conversion failure is logged and leaves setting
                // false.
                if (p1.Location != PolicyLocation.NotFound)
                {
                    try
                    {
                        //attempt to get the policy setting
                        setting = Convert.ToBoolean(p1.PolicyValue);

                    }
                    catch (Exception ex)
                    {
                        Logging.LogShortException(ex);
                    }
                }
                else
                {
                    //legacy checking for first time install
                    try
                    {
                        // The return value isn't checked here, whereas the Legacy* methods take
                        // the registry result only when getRegistryBool returns true.
                        RegistryFuncs.getRegistryBool(Microsoft.Win32.Registry.CurrentUser, "EnableWatermark", ref defaultRegistryResult, true);
                        setting = defaultRegistryResult;
                    }
                    catch (Exception ex)
                    {
                        Logging.LogShortException(ex);
                    }
                }

                // Computed apart from conversion, so a Machine or User value that fails to convert
                // reports Location true with Setting false.
                if (p1.Location == PolicyLocation.Machine || p1.Location == PolicyLocation.User)
                {
                    inPolicy = true;
                }
                
                var result = new PolicyValueAndLocation();
                result.Location = inPolicy;
                result.Setting = setting;

                return result;
            }

            // Only value.Setting is written; value.Location is ignored and the write always
            // targets UserPreference.
            set { SetBooleanSetting(PolicySettings.AllowWatermark, PolicyLocation.UserPreference, value.Setting); }
        }

          //telemetry

        public PolicyValueAndLocation EnableCustomerFeedback
        {
            get
            {
                bool setting = false;
                bool inPolicy = false;

                var p1 = getSetting(PolicySettings.EnableCustomerFeedback);

                // There is no registry fallback here, and Location is set only after conversion
                // succeeds, so an unconvertible value reports both Location and Setting as false.
                try
                {
                    //attempt to get the policy setting
                    setting = Convert.ToBoolean(p1.PolicyValue);

                    //if that succeeded then determine what uses it.
                    if (p1.Location == PolicyLocation.Machine || p1.Location == PolicyLocation.User)
                    {
                        inPolicy = true;
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogShortException(ex);
                }
                var result = new PolicyValueAndLocation();
                result.Location = inPolicy;
                result.Setting = setting;

                return result;
            }
            // As with AllowWaterMark, only Setting is stored, always at UserPreference.
            set { SetBooleanSetting(PolicySettings.EnableCustomerFeedback, PolicyLocation.UserPreference, value.Setting); }
        }


        /// <summary>
        /// Member names double as keys: the Insert helpers store ToString() as ValueName and
        /// lookups compare against it, so renaming a member changes the stored value name.
        /// LaunchAtStartup is not inserted by the constructor, so getSetting finds no entry for it.
        /// </summary>
        public enum PolicySettings
        {
            AllowChangeThemes,
            AllowCreateCustomTiles,
            KioskMode,
            AllowChangeSettings,
            AllowUninstallAddOnTiles,
            AllowDeleteCustomTiles,
            AllowInstallAddOns,
            AllowAppStore,
            LaunchAtStartup,
            AllowWatermark,
            CheckForUpdates,
            UpdateFrequency,
            EnableCustomerFeedback,
            CustomerFeedbackOptIn,
            AllowMovingTiles,
            AllowNewWorkspaces,
            ShadowCopyAddOns,
            AddOnUpdateFrequency,
            LastAddonCheck

        }
        
        /// <summary>
        /// Returns the instance of the SimpleTapPolicy object
        /// </summary>
        /// <returns>Instance of SimpleTapPolicy</returns>
        public static SimpleTapPolicy Instance()
        {
            // Double-checked locking. The unlocked test skips the lock once the object exists; the
            // second test inside the lock stops two threads that both saw null from each
            // constructing one. Because _instance is volatile, other threads see the completed
            // assignment.
            if (_instance == null)
            {
                lock (typeof(SimpleTapPolicy))
                {
                    if (_instance == null)
                    {
                        _instance = new SimpleTapPolicy();
                    }
                }
            }
            return _instance;
        }

        private static volatile SimpleTapPolicy _instance;
        
        /// <summary>
        /// Protected, so other code obtains the object through Instance(). Each call below adds one
        /// table entry with its default and subkey group; these 18 settings are the only ones
        /// readable or writable.
        /// </summary>
        protected SimpleTapPolicy()
        {
            
            InsertNewBooleanSetting(PolicySettings.AllowChangeThemes, true,ui);
            InsertNewBooleanSetting(PolicySettings.AllowChangeSettings, true,ui);
            InsertNewBooleanSetting(PolicySettings.AllowMovingTiles, true,ui);
            InsertNewBooleanSetting(PolicySettings.AllowNewWorkspaces, true, ui);
            InsertNewBooleanSetting(PolicySettings.AllowWatermark, true,ui);
            InsertNewBooleanSetting(PolicySettings.AllowAppStore, true, ui);
            InsertNewBooleanSetting(PolicySettings.KioskMode, false,ui);

            InsertNewBooleanSetting(PolicySettings.ShadowCopyAddOns, true, addOn);
            InsertNewBooleanSetting(PolicySettings.AllowInstallAddOns, true, addOn);
                
            InsertNewBooleanSetting(PolicySettings.AllowCreateCustomTiles, true,tiles);
            InsertNewBooleanSetting(PolicySettings.AllowDeleteCustomTiles, true,tiles);
            InsertNewBooleanSetting(PolicySettings.AllowUninstallAddOnTiles, true, tiles);
            
            InsertNewBooleanSetting(PolicySettings.CheckForUpdates, true, update);
            // The two frequencies are Int32 settings, defaulting to 7 for UpdateFrequency and 1
            // for AddOnUpdateFrequency.
            InsertNewInt32Setting(PolicySettings.UpdateFrequency, 7, update);
            InsertNewInt32Setting(PolicySettings.AddOnUpdateFrequency, 1, update);
            
            InsertNewBooleanSetting(PolicySettings.EnableCustomerFeedback, true,telemetry);
            InsertNewBooleanSetting(PolicySettings.CustomerFeedbackOptIn, true,telemetry);

            InsertNewStringSetting(PolicySettings.LastAddonCheck, string.Empty, update);
        }

        /// <summary>
        /// Starts at true, so any exception, a missing key or a missing value leaves the result
        /// true.
        /// </summary>
        public bool LegacyAllowCreateCustomTiles()
        {
            bool setting = true;
            var p1 = getSetting(PolicySettings.AllowCreateCustomTiles);

            try
            {
                if (p1.Location != PolicyLocation.NotFound)
                {
                    //attempt to get the policy setting
                    setting = Convert.ToBoolean(p1.PolicyValue);
                }
                else 
                {
                    try
                    {
                        //not found so this must be a legacy install.  There was no policy object before V3.
                        //migrate any legacy customer settings to the new policy

                        var ShowNewButtonKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(legacyKey);

                        // OpenSubKey returns null when the path doesn't exist, and a missing value
                        // returns null from GetValue; either case keeps the default.
                        if (ShowNewButtonKey != null)
                        {
                            if (ShowNewButtonKey.GetValue(ShowNewButton) != null)
                            {
                                // Convert.ToBoolean gives false for a DWORD 0 and true for any
                                // other number. A string must read True or False in any case, so a
                                // string such as "1" throws, is logged and leaves setting true.
                                setting = Convert.ToBoolean(ShowNewButtonKey.GetValue(ShowNewButton));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.LogShortException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogShortException(ex);
            }

            return setting;
            
            

        }

        /// <summary>
        /// Same shape as LegacyAllowCreateCustomTiles with a default of true, but the legacy value
        /// comes from getRegistryBool and is taken only when that call returns true.
        /// </summary>
        public bool LegacyShadowCopyAddOns()
        {
            bool setting = true;

            bool defaultRegistryResult = true;
            var p1 = getSetting(PolicySettings.ShadowCopyAddOns);

            try
            {
                if (p1.Location != PolicyLocation.NotFound)
                {
                    //attempt to get the policy setting
                    setting = Convert.ToBoolean(p1.PolicyValue);
                }
                else
                {
                    try
                    {
                        string useShadowCopy = "UseShadowCopy";
                        if (RegistryFuncs.getRegistryBool(Microsoft.Win32.Registry.LocalMachine, useShadowCopy, ref defaultRegistryResult, true))
                        {
                            setting = defaultRegistryResult;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.LogShortException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogShortException(ex);
            }

            return setting;

        }

        /// <summary>
        /// Starts at false, unlike the other Legacy* methods. A NotFound lookup whose legacy read
        /// doesn't return true therefore yields false, even though the table default is true.
        /// </summary>
        public bool LegacyAllowChangeSetting()
        {
            bool setting = false;
            
            var p1 = getSetting(PolicySettings.AllowChangeSettings);

            if (p1.Location != PolicyLocation.NotFound)
            {
                try
                {
                    //attempt to get the policy setting
                    setting = Convert.ToBoolean(p1.PolicyValue);
                }
                catch (Exception ex)
                {
                    Logging.LogShortException(ex);
                }
            }
            else
            {
                try
                {
                    //not found so this must be a legacy install.  There was no policy object before V3.
                    //migrate any legacy customer settings to the new policy
                    bool defaultRegistryResult = true;
                    string showSettingsButton = "ShowSettingsButton";

                    if (RegistryFuncs.getRegistryBool(Microsoft.Win32.Registry.LocalMachine, showSettingsButton, ref defaultRegistryResult, true))
                    {
                        setting = defaultRegistryResult;
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogShortException(ex);
                }
            }

            return setting;

        }

        /// <summary>
        /// Returns 7 unless the policy value converts to Int32 or the legacy Frequency value under
        /// the Updates key is read successfully.
        /// </summary>
        public int LegacyUpdateFrequency()
        {
            int setting = 7;
            
            var policyResult = getSetting(PolicySettings.UpdateFrequency);
            
            try
            {
                // A policy string such as "14" gives 14. A non-numeric string throws, is logged by
                // the outer handler and leaves 7.
                if (policyResult.Location != PolicyLocation.NotFound)
                {
                    //attempt to get the policy setting
                    setting = Convert.ToInt32(policyResult.PolicyValue);
                }
                else
                {
                    try
                    {
                        //not found so this must be a legacy install.  There was no policy object before V3.
                        //migrate any legacy customer settings to the new policy
                        int defaultRegistryResult = 7;

                        const string softwareFrequency = @"Software\Evritra\SimpleTap\Updates";
                        const string updatesFrequency = "Frequency";

                        // Both the ref seed and the last argument are 7, matching the table
                        // default for UpdateFrequency.
                        if (RegistryFuncs.getRegistryInt(Microsoft.Win32.Registry.LocalMachine, softwareFrequency, updatesFrequency, ref defaultRegistryResult, 7))
                        {
                            setting = defaultRegistryResult;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.LogShortException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogShortException(ex);
            }

            return setting;

        }

        /// <summary>
        /// funcs for settings
        /// </summary>
        private PolicyObject getSetting(PolicySettings Settings)
        {
            GarbeDor = new GarbeDor.GarbeDor("SimpleTap", true);
            
            PolicyObject stPolicy = null;

            foreach (var item in this.tableEntries)
            {
                if (item.ValueName == Settings.ToString())
                {
                    stPolicy = (PolicyObject)this.GarbeDor.getPolicy(item);
                    
                }
            }
            
            return stPolicy;
        }

        /// <summary>
        /// Writes the value for each matching entry to the one location named by policyKey. A
        /// location with no branch here, such as NotFound, writes nothing. The typed Set* wrappers
        /// have already turned the value into a string.
        /// </summary>
        public void SetSettings(PolicySettings settings, PolicyLocation policyKey, string value)
        {
            GarbeDor = new GarbeDor.GarbeDor("SimpleTap", true);

            foreach (var item in this.tableEntries)
            {
                if (item.ValueName == settings.ToString())
                {
                    if (policyKey == PolicyLocation.Machine)
                    {
                        this.GarbeDor.setMachinePolicy(item, value);
                    }

                    if (policyKey == PolicyLocation.User)
                    {
                        this.GarbeDor.setUserPolicy(item, value);
                    }

                    if (policyKey == PolicyLocation.MachinePreference)
                    {
                        this.GarbeDor.setMachinePreference(item, value);
                    }

                    if (policyKey == PolicyLocation.UserPreference)
                    {
                        this.GarbeDor.setUserPreference(item, value);
                    }                  
                }
            }

        }

        #region "settings"
        public void SetStringSetting(PolicySettings settings, PolicyLocation policyKey, string value)
        {
            SetSettings(settings, policyKey,value);
        }

        public void SetBooleanSetting(PolicySettings settings, PolicyLocation policyKey, bool value)
        {
            // bool.ToString gives "True" or "False", which Convert.ToBoolean in GetBooleanSetting
            // parses back.
            SetSettings(settings, policyKey, value.ToString());
        }

        public void SetInt32Setting(PolicySettings settings, PolicyLocation policyKey, int value)
        {
            // For example, 7 becomes "7", which Convert.ToInt32 in GetIntSetting turns back into
            // 7.
            SetSettings(settings, policyKey, value.ToString());
        }

        /// <summary>
        /// Returns false when getSetting returns null or when converting PolicyValue throws; the
        /// exception is logged, not rethrown. No default from tableEntries is applied in this
        /// method.
        /// </summary>
        private bool GetBooleanSetting(PolicySettings setting)
        {
            bool setting1 = false;

            try
            {
                //attempt to get the policy setting
                setting1 = Convert.ToBoolean(getSetting(setting).PolicyValue);
            }
            catch (Exception ex)
            {
                Logging.LogShortException(ex);
            }
            

            return setting1;
        }

        /// <summary>
        /// Falls back to 0 on any exception, including a null lookup.
        /// </summary>
        private int GetIntSetting(PolicySettings setting)
        {
            int setting1 = 0;
            try
            {
                //attempt to get the policy setting
                setting1 = Convert.ToInt32(getSetting(setting).PolicyValue);
            }
            catch (Exception ex)
            {
                Logging.LogShortException(ex);
            }


            return setting1;
        }

        /// <summary>
        /// Convert.ToString turns a null PolicyValue into an empty string without throwing, so an
        /// empty result can mean either a null value or the exception fallback.
        /// </summary>
        private string GetStringSetting(PolicySettings setting)
        {
            string setting1 = string.Empty;
            try
            {
                //attempt to get the policy setting
                setting1 = Convert.ToString(getSetting(setting).PolicyValue);
            }
            catch (Exception ex)
            {
                Logging.LogShortException(ex);
            }


            return setting1;
        }

        

        /// <summary>
        /// Each Insert helper records the enum name as ValueName, the subkey group, a typed default
        /// and a SettingType. Nothing prevents a second insert with the same name, in which case
        /// getSetting ends on the later entry.
        /// </summary>
        private void InsertNewStringSetting(PolicySettings settingName, string defaultValue, string skey)
        {
            tableEntries.Add(new PolicySetting { ValueName = settingName.ToString(), SubKey = skey, DefaultValue = defaultValue, Type = SettingType.String });
        }

        private void InsertNewInt32Setting(PolicySettings settingName, int defaultValue, string skey)
        {
            tableEntries.Add(new PolicySetting { ValueName = settingName.ToString(), SubKey = skey, DefaultValue = defaultValue, Type = SettingType.Int32 });
        }

        private void InsertNewBooleanSetting(PolicySettings settingName, bool defaultValue, string skey)
        {
            tableEntries.Add(new PolicySetting { ValueName = settingName.ToString(), SubKey = skey, DefaultValue = defaultValue, Type = SettingType.Bool });
        }
        #endregion
        
    
    }
}
