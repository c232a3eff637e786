/*
 * Performs the registry reads and writes behind the policy classes and defines the setting types
 * and lookup locations they share. Reads return null on any failure, while writes convert the text
 * value according to the setting's Type and report success as a bool.
 */
using System;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;



namespace GarbeDor {
    public class PolicyRegistryReader {
        /// <summary>
        /// key is a full path that starts with a hive name, and value is the value name.
        /// Registry.GetValue gets null as its default, so a missing key and a missing value name
        /// both yield null. Any exception is logged as a warning and also yields null.
        /// </summary>
        public object GetRegistryValue(string key, string value, object defaultValue) {
            object returnValue = null;
            try {
                returnValue = Registry.GetValue(key, value, null);
            }
            catch (Exception) {
                CLog.writeWarning("Security , IO or Argument Exception", null, 0, null, null);
            }
            return returnValue;
        }

        public bool SetRegistryValue(string key, string value, PolicySetting policySetting) {
            bool returnValue = false;
            // Boolean and int settings are stored as DWORD and strings as REG_SZ. The text must
            // parse for its type: "true" or "42" succeed, while "yes" for a boolean throws
            // FormatException, which is logged and leaves the result false.
            switch (policySetting.Type) {
                case SettingType.BooleanSetting:
                    try {
                        Registry.SetValue(key, policySetting.ValueName, Convert.ToBoolean(value), RegistryValueKind.DWord);
                        returnValue = true;
                    }
                    catch (Exception nullException) {
                        CLog.writeException("Null Exception", "Sets DWORD", nullException, 0, null, null);
                    }
                    break;
                case SettingType.IntSetting:
                    try {
                        Registry.SetValue(key, policySetting.ValueName, Convert.ToInt32(value), RegistryValueKind.DWord);
                        returnValue = true;
                    }
                    catch (Exception nullException) {
                        CLog.writeException("Null Exception", "Sets int as DWORD", nullException, 0, null, null);
                    }
                    break;
                case SettingType.StringSetting:
                    try {
                        Registry.SetValue(key, policySetting.ValueName.ToString(), value, RegistryValueKind.String);
                        returnValue = true;
                    }
                    catch (Exception nullException) {
                        CLog.writeException("Null Exception", "Sets String", nullException, 0, null, null);
                    }
                    break;
            }
            // False when the write fails or the Type is outside the three cases.
            return returnValue;
        }
    }

    /// <summary>
    /// The underlying values are 0, 1 and 2, and each alias equals its counterpart, so a switch on
    /// Type treats Int32 exactly as IntSetting.
    /// </summary>
    public enum SettingType {
        IntSetting,
        BooleanSetting,
        StringSetting,
        // The names SimpleTapPolicy uses for the same three types.
        Int32 = IntSetting,
        Bool = BooleanSetting,
        String = StringSetting
    };

    /// <summary>
    /// Unknown is 0, the default of an unset Location. NotFound shares the value of DefaultValue,
    /// so it marks the same fallback result that getPolicy reports.
    /// </summary>
    public enum PolicyLocation {
        Unknown,
        MachinePolicy,
        UserPolicy,
        MachinePreference,
        UserPreference,
        DefaultValue,
        // The names SimpleTapPolicy uses: no policy or preference found, machine policy, user policy.
        NotFound = DefaultValue,
        Machine = MachinePolicy,
        User = UserPolicy
    };
}
