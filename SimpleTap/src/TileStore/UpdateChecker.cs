using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Evritra.TELREVEX.CustomerFeedback.Manager;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap.TileStore
{
    public class UpdateChecker : IUpdateChecker
    {
        IAddonsStore _addonStore;
        ITilesRepository _tileRepository;
        IUpdateSettingsRepository _updateSettings;
        bool _forceCheck;
        AddonCollection _storeResponse = null;

        public UpdateChecker(IAddonsStore addonStore, ITilesRepository tileRepository, IUpdateSettingsRepository updateSettings)
            : this(addonStore, tileRepository, updateSettings, false) { }

        public UpdateChecker(IAddonsStore addonStore, ITilesRepository tileRepository, IUpdateSettingsRepository updateSettings, bool forceCheck) // Parameterized constructor to inject dependent objects
        {
            _addonStore = addonStore;
            _tileRepository = tileRepository;
            _updateSettings = updateSettings;
            _forceCheck = forceCheck;
        }

        public bool IsUpdateCheckNeeded()
        {
            bool update = false;

            //LastCheck feature - to check when the last ran to perform the update on a set interval.
            DateTime lastCheck = _updateSettings.LastCheck;
            TimeSpan nextCheck = lastCheck - DateTime.Now;

            // A forced check ignores both the CheckForUpdates setting and the interval.
            if (_forceCheck) // Force update check, used for the button click event on the Updates settings page.
            {
                update = true;
            }
            else // Default startup - only check if the conditions are met.
            {
                // nextCheck is negative once LastCheck is in the past, and Days truncates toward
                // zero. For example, with a frequency of 3, a check 3 days 5 hours ago gives -3
                // and is due, while 2 days 23 hours ago gives -2 and is not.
                if (_updateSettings.CheckForUpdates && nextCheck.Days <= ((-1) * _updateSettings.CheckFrequency))
                    update = true;
            }

            return update;
        }

        public AddonCollection StoreResponse
        {
            get
            {
                if (_storeResponse == null)
                {
                    // A null result becomes an empty collection so the count properties have
                    // something to read.
                    _storeResponse = (FetchStoreResponseForAddonUpdates()) ?? (new AddonCollection()); // Have to fetch it now
                    // The date is stamped at midnight even when the fetch yields nothing, so the
                    // next interval counts whole days from today. This runs only on first access;
                    // later reads reuse the cached response for this object's lifetime.
                    _updateSettings.LastCheck = DateTime.Today;
                }

                return _storeResponse;
            }
        }

        public int NumberOfUpdatesAvailable
        {
            get
            {
                return StoreResponse.Addons.Count;
            }
        }

        public bool AreUpdatesAvailable
        {
            get
            {
                return (NumberOfUpdatesAvailable > 0);
            }
        }

        private AddonCollection FetchStoreResponseForAddonUpdates()
        {
            AddonCollection updates = new AddonCollection();

            // Without a store, an empty collection is returned and no query is sent.
            if (_addonStore != null)
            {
                AddonCollection installedAddons = GetAddons();
                // serializing the collection to make it ready to send over network in pure XML format
                System.Xml.XmlDocument xmlObj = AddonCollection.Serialize(installedAddons);
                // sending updates querry to the online repository
                System.Xml.XmlDocument resultXml = _addonStore.CheckForUpdates(xmlObj);
                // deserializing the XML response
                updates = AddonCollection.Deserialize(resultXml);
            }

            return updates;
        }

        private AddonCollection GetAddons()
        {
            AddonCollection allInstalledAddons = new AddonCollection();
            try
            {
                // here we dump only add-ons 
                List<Evritra.SimpleTap.TileStore.Addon> addons = new List<Evritra.SimpleTap.TileStore.Addon>();
                List<Tile> tiles = _tileRepository.GetTiles();
                if (tiles != null && tiles.Count > 0)
                {
                    foreach (Tile tile in tiles)
                    {
                        // Tiles whose company is "$user" are left out of the query.
                        if (tile != null && tile.TileInfo != null && tile.TileInfo.Company != "$user")
                        {
                            //fill in the rest of the tile object to serialize
                            try
                            {
                                Evritra.SimpleTap.TileStore.Addon addon = new Evritra.SimpleTap.TileStore.Addon();
                                addon.Company = tile.TileInfo.Company;
                                addon.Name = tile.TileInfo.TileName;
                                addon.ID = tile.TileInfo.ID;
                                addon.CurrentVersion = tile.TileInfo.TileVersion.ToString();
                                addon.UpdateVersion = String.Empty; // Initally no updates available
                                addons.Add(addon);
                            }
                            catch (Exception e)
                            {
                                Evritra.TELREVEX.Core.Logging.CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                            }
                        }
                    }
                }

                // composing the query object for sending it to the add-ons store
                allInstalledAddons = new Evritra.SimpleTap.TileStore.AddonCollection
                {
                    Addons = addons,
                    SimpleTapInfo = new Evritra.SimpleTap.TileStore.SimpleTap()
                    {
                        Version = RegistryFuncs.InstalledSimpleTapMajorMinorVersion,
                        Bitness = RegistryFuncs.Bitness
                    },
                    GroupID = new Guid(CustomerFeedbackManager.MachineId)
                };
            }
            catch (Exception e)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }
            return allInstalledAddons;
        }
    }
}
