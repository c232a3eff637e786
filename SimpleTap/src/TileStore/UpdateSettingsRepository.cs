/*
 * Reads add-on update settings from the SimpleTap policy settings, and stores the time of the last
 * add-on check there as text in a fixed, culture-invariant format.
 */
using Evritra.SimpleTap;
using Evritra.SimpleTapResources;
using System;
using System.Globalization;

namespace Evritra.SimpleTap.TileStore
{
    public class UpdateSettingsRepository : IUpdateSettingsRepository
    {
        /// <summary>
        /// HH gives a 24-hour hour and tt appends the AM/PM designator. Seconds are not stored, so
        /// a time written at 14:05:37 reads back as 14:05.
        /// </summary>
        const string timeFormat = "yyyy-MM-dd HH:mm tt";

        public bool CheckForUpdates
        {
            get
            {
                return SimpleTapPolicy.SimpleTapPolicySettings.AllowAppStore;
            }
        }

        public int CheckFrequency
        {
            get
            {
                return SimpleTapPolicy.SimpleTapPolicySettings.AddOnUpdateFrequency;
            }
        }

        public DateTime LastCheck
        {
            get
            {
                // When no time is stored, or the stored text fails to parse, the result is thirty
                // years before now, so the last check appears long past.
                DateTime result = DateTime.Now.AddYears( -30);
                string lastCheckString = SimpleTapPolicy.SimpleTapPolicySettings.LastAddonCheck;
                if( ! string.IsNullOrWhiteSpace( lastCheckString))
                {
                    try
                    {
                        result = DateTime.ParseExact(lastCheckString, timeFormat, CultureInfo.InvariantCulture );
                    }
                    catch( Exception ex)
                    {
                        Logging.LogShortException( ex);
                    }
                }
                return result;
            }
            set
            {
                try
                {
                    var aString = value.ToString( timeFormat, CultureInfo.InvariantCulture);
                    SimpleTapPolicy.SimpleTapPolicySettings.LastAddonCheck = aString;
                }
                catch (Exception ex)
                {
                    // A formatting or storing failure is only logged and does not reach the
                    // caller.
                    Logging.LogShortException( ex);
                }
            }
        }
    }
}
