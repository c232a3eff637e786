using System;
using Microsoft.Win32;

namespace DaltaVex.Util
{
    public class RegistryAccess : IRegistry
    {
        private RegistryKey key;

        public bool TrySetup(RegistryKey root, string path, bool writable)
        {
            if (key != null)
            {
                key.Close();
                key = null;
            }

            try
            {
                key = root.OpenSubKey(path, writable);
            }
            catch (Exception)
            {
                key = null;
            }

            return key != null;
        }

        public string GetValue(string name, string defaultValue)
        {
            if (key == null)
            {
                return defaultValue;
            }

            object value = key.GetValue(name);
            return value != null ? value.ToString() : defaultValue;
        }
    }
}
