/*
 * Separates the result of an update check, with its availability, count and store response, from
 * the settings that decide whether and how often to check. LastCheck is the only writable member,
 * so callers record the time of a check through it.
 */
using System;
using System.Xml.Serialization;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.File;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap.Resources;

namespace Evritra.SimpleTap.TileStore
{
    #region Interfaces

    public interface IUpdateChecker
    {
        bool AreUpdatesAvailable { get; }
        bool IsUpdateCheckNeeded();
        int NumberOfUpdatesAvailable { get; }
        AddonCollection StoreResponse { get; }
    }

    public interface IUpdateSettingsRepository
    {
        bool CheckForUpdates { get; }
        int CheckFrequency { get; }
        DateTime LastCheck { get;  set; }
    }
    #endregion
}
