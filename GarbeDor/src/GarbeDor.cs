/*
 * Reads and writes one application's settings in the registry at four locations: machine policy,
 * user policy, machine preference and user preference. Each of the eight get and set methods
 * builds a full key from three parts: the root path from Policy.getActualPathForLocation, then
 * BaseKey, then the setting's SubKey. It then passes that key to the PolicyRegistryReader in
 * Locator. getPolicy calls the four getters in order of precedence and returns the first value
 * found, or the setting's default when none is. The constructor sets BaseKey and Locator before
 * any lookup can run, though the public prependBaseKey can reset BaseKey later.
 */
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;

namespace GarbeDor {
    public class GarbeDor : Policy {
        #region Constants
        public const string EvritraBaseKey = @"Evritra";
        #endregion

        #region Fields
        /// <summary>
        /// Set by prependBaseKey and read by every get and set method, so it must be built before
        /// any lookup.
        /// </summary>
        private string BaseKey;
        #endregion

        private PolicyRegistryReader Locator {
            get;
            set;
        }

        public string Application {
            get;
            private set;
        }

        /// <summary>
        /// A null Application concatenates as an empty string, which gives "\Evritra\\Settings\".
        /// </summary>
        public bool prependBaseKey(string Application) {
            bool isValid = false;
            // Starts and ends with a backslash so it joins a root path and a SubKey, e.g.
            // "HKEY_CURRENT_USER\SOFTWARE" + "\Evritra\App\Settings\" + "Sub".
            BaseKey = @"\Evritra\" + Application + @"\Settings\";
            return isValid;
        }

        #region Constructors
        /// <summary>
        /// openKeys goes only to the base constructor; BaseKey and Locator are both in place before
        /// this object can be used.
        /// </summary>
        public GarbeDor(string application, bool openKeys)
            : base(openKeys) {
            this.Application = application;
            this.prependBaseKey(application);
            this.Locator = new PolicyRegistryReader();
        }
        #endregion

        public override object getUserPreference(PolicySetting policySetting) {
            object return_value = null;
            string fullKey = this.getActualPathForLocation(PolicyLocation.UserPreference) + this.BaseKey + policySetting.SubKey;
            string valueName = policySetting.ValueName;
            // This yields null when the key or value is absent or the read throws, and getPolicy
            // tests for that null to move on to the next location.
            return_value = this.Locator.GetRegistryValue(fullKey, valueName, policySetting.DefaultValue);
            return return_value;
        }

        public override object getMachinePreference(PolicySetting policySetting) {
            object return_value = null;
            string fullKey = this.getActualPathForLocation(PolicyLocation.MachinePreference) + this.BaseKey + policySetting.SubKey;
            string valueName = policySetting.ValueName;
            return_value = this.Locator.GetRegistryValue(fullKey, valueName, policySetting.DefaultValue);
            return return_value;
        }

        public override object getUserPolicy(PolicySetting policySetting) {
            object return_value = null;
            string fullKey = this.getActualPathForLocation(PolicyLocation.UserPolicy) + this.BaseKey + policySetting.SubKey;
            string valueName = policySetting.ValueName;
            return_value = this.Locator.GetRegistryValue(fullKey, valueName, policySetting.DefaultValue);
            return return_value;
        }

        public override object getMachinePolicy(PolicySetting policySetting) {
            object return_value = null;
            // On a 64-bit system, with application "App" and SubKey "Sub", fullKey is
            // "HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Policies\Evritra\App\Settings\Sub".
            string fullKey = this.getActualPathForLocation(PolicyLocation.MachinePolicy) + this.BaseKey + policySetting.SubKey;
            string valueName = policySetting.ValueName;
            return_value = this.Locator.GetRegistryValue(fullKey, valueName, policySetting.DefaultValue);
            return return_value;
        }

        public override object setUserPreference(PolicySetting policySetting, string policyValue) {
            object return_value = null;
            string fullKey = this.getActualPathForLocation(PolicyLocation.UserPreference) + this.BaseKey + policySetting.SubKey;
            // The reader returns a bool, boxed here, which is true only when the write succeeded;
            // Registry.SetValue creates any missing keys on the path.
            return_value = this.Locator.SetRegistryValue(fullKey, policyValue, policySetting);
            return return_value;
        }

        public override object setMachinePreference(PolicySetting policySetting, string policyValue) {
            object return_value = null;
            string fullKey = this.getActualPathForLocation(PolicyLocation.MachinePreference) + this.BaseKey + policySetting.SubKey;
            return_value = this.Locator.SetRegistryValue(fullKey, policyValue, policySetting);
            return return_value;
        }

        public override object setUserPolicy(PolicySetting policySetting, string policyValue) {
            object return_value = null;
            string fullKey = this.getActualPathForLocation(PolicyLocation.UserPolicy) + this.BaseKey + policySetting.SubKey;
            return_value = this.Locator.SetRegistryValue(fullKey, policyValue, policySetting);
            return return_value;
        }

        public override object setMachinePolicy(PolicySetting policySetting, string policyValue) {
            object return_value = null;
            string fullKey = this.getActualPathForLocation(PolicyLocation.MachinePolicy) + this.BaseKey + policySetting.SubKey;
            return_value = this.Locator.SetRegistryValue(fullKey, policyValue, policySetting);
            return return_value;
        }

        /// <summary>
        /// Checks the locations from strongest to weakest. Each assignment inside a condition
        /// stores the value before the null test, so the winning branch only has to set Location.
        /// Example: a missing machine policy (null) and a user policy DWORD of 0 give Location
        /// UserPolicy with PolicyValue 0, because only null falls through, not zero or false.
        /// </summary>
        public object getPolicy(PolicySetting policySetting) {
            PolicyObject garbeDorObject = new PolicyObject();

            if ((garbeDorObject.PolicyValue = getMachinePolicy(policySetting)) != null) {
                garbeDorObject.Location = PolicyLocation.MachinePolicy;
            } else if ((garbeDorObject.PolicyValue = getUserPolicy(policySetting)) != null) {
                garbeDorObject.Location = PolicyLocation.UserPolicy;
            } else if ((garbeDorObject.PolicyValue = getMachinePreference(policySetting)) != null) {
                garbeDorObject.Location = PolicyLocation.MachinePreference;
            } else if ((garbeDorObject.PolicyValue = getUserPreference(policySetting)) != null) {
                garbeDorObject.Location = PolicyLocation.UserPreference;
            } else {
                garbeDorObject.Location = PolicyLocation.DefaultValue;
                garbeDorObject.PolicyValue = policySetting.DefaultValue;
            }

            return garbeDorObject;
        }
        
    }
}
