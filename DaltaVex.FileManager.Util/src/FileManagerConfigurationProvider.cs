/*
 * Serves fixed configuration values by key from an in-memory table, and exposes a target file path
 * that stays empty. Nothing is read from disk or changed after construction.
 */
using System.Collections.Generic;
using DaltaVex.Util;

namespace DaltaVex.FileManager.Util
{
	public class FileManagerConfigurationProvider : IConfigurationProvider
	{
        /// <summary>
        /// Holds exactly one entry, under the key "SignupUrl". Keys are matched case-sensitively
        /// with the default string comparer.
        /// </summary>
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>
		                                                           {
			                                                           { "SignupUrl", "https://www.signup.example/affiliate/generic?l1=partner&l2=launcher&url=http%3A%2F%2Fwww.signup.example%2Foffers%2Fpartnerv2%2F" }
		                                                           };
	
	    public FileManagerConfigurationProvider()
        {
	        // The setter is private and only this constructor assigns it, so TargetFilePath is
	        // always an empty string and never null.
	        TargetFilePath = string.Empty;
	    }

        #region IConfigurationProvider Members

        public string TargetFilePath { get; private set; }

        public string this[string key]
        {
            get
            {
                // An unknown key returns null instead of throwing KeyNotFoundException. A null key
                // still throws ArgumentNullException from ContainsKey.
                if (settings.ContainsKey(key))
                {
                    return settings[key];
                }

                return null;
            }
        }

        #endregion
    }
}
