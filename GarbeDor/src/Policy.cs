/*
 * Maps each PolicyLocation to the registry root that subclasses build their keys from. It also
 * declares the eight get and set operations, one per location and direction, that subclasses
 * implement.
 */
using System;
using Microsoft.Win32;

namespace GarbeDor {
    public abstract class Policy {
        /// <summary>
        /// On a 64-bit OS the machine roots point into Wow6432Node, the 32-bit registry view; the
        /// user roots have no such branch.
        /// </summary>
        public string machinePolicy {
            get {
                if (Environment.Is64BitOperatingSystem) {
                    return @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Policies";
                } else {
                    return @"HKEY_LOCAL_MACHINE\SOFTWARE\Policies";
                }
            }
        }

        public string userPolicy {
            get {
                return @"HKEY_CURRENT_USER\SOFTWARE\Policies";
            }
        }

        public string machinePreference {
            get {
                if (Environment.Is64BitOperatingSystem) {
                    return @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node";
                } else {
                    return @"HKEY_LOCAL_MACHINE\SOFTWARE";
                }
            }
        }

        public string userPreference {
            get {
                return @"HKEY_CURRENT_USER\SOFTWARE";
            }
        }

        /// <summary>
        /// This is not a hive root, so a Registry call given a key that starts with it throws
        /// ArgumentException.
        /// </summary>
        public string defaultPath {
            get {
                return @"Default";
            }
        }

        public Policy(bool openKeys) {}
        
        /// <summary>
        /// Unknown, and any value outside the listed cases, leaves path as the empty string.
        /// Aliases such as Machine or NotFound land in the case of the member they equal.
        /// </summary>
        public string getActualPathForLocation(PolicyLocation location) {
            string path = string.Empty;
            switch (location) {
                case PolicyLocation.DefaultValue:
                    path = defaultPath;
                    break;
                case PolicyLocation.MachinePreference:
                    path = machinePreference;
                    break;
                case PolicyLocation.UserPreference:
                    path = userPreference;
                    break;
                case PolicyLocation.MachinePolicy:
                    path = machinePolicy;
                    break;
                case PolicyLocation.UserPolicy:
                    path = userPolicy;
                    break;
            }
            
            return path;
        }

        public abstract object getUserPreference(PolicySetting policySetting);
        public abstract object getMachinePreference(PolicySetting policySetting);
        public abstract object getUserPolicy(PolicySetting policySetting);
        public abstract object getMachinePolicy(PolicySetting policySetting);

        public abstract object setUserPreference(PolicySetting policySetting, string policyValue);
        public abstract object setMachinePreference(PolicySetting policySetting, string policyValue);
        public abstract object setUserPolicy(PolicySetting policySetting, string policyValue);
        public abstract object setMachinePolicy(PolicySetting policySetting, string policyValue);
    }
}
