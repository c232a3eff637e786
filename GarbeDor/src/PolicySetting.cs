/*
 * Describes one setting: registry value name, subkey under the application's Settings key, default
 * value and type, with typed default variants.
 */
using System;

namespace GarbeDor {
    public class PolicySetting {
        public string ValueName { get; set; }
        public string SubKey { get; set; }
        public object DefaultValue { get; set; }
        public SettingType Type { get; set; }
    }

    public class BooleanActiveDirectoryTableEntry : PolicySetting {
        /// <summary>
        /// This hides the base DefaultValue; GarbeDor reads through PolicySetting, so it gets the
        /// base property.
        /// </summary>
        public new bool DefaultValue { get; set; }
    }

    public class Int32ActiveDirectoryTableEntry : PolicySetting {
        public new int DefaultValue { get; set; }
    }

    public class StringActiveDirectoryTableEntry : PolicySetting {
        public new string DefaultValue { get; set; }
    }
}
