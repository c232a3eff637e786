/*
 * Decides whether add-on updates should be checked for and, when updates exist, puts a badge with
 * the update count on the toolbar store button and on the shop tile. CheckIfNeccessary must run
 * first, because it caches the checker's answer in _updatesAvailable, and DisplayNotifications
 * does nothing until that cached flag is true.
 */
using Evritra.SimpleTap.UserControls;
using System;
using System.Windows.Threading;
using System.Windows.Media;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap.TileStore
{
    public class UpdateNotifier
    {
        public static string GuidOFAppShopTIle = "4C1BC342-68A8-4DF1-85DE-65B0F87B6634";

        private readonly IUpdateChecker         _checker;
        private readonly ITilesRepository       _tileRepository;
        private bool                            _updatesAvailable = false;

        public UpdateNotifier(IUpdateChecker updateChecker, ITilesRepository tilesRepository)
        {
            _checker            = updateChecker;
            _tileRepository     = tilesRepository;
        }

        /// <summary>
        /// Returns false without touching the cached flag when either dependency is null or no
        /// check is due. An earlier true result therefore stays in effect for DisplayNotifications.
        /// </summary>
        public bool CheckIfNeccessary()
        {
            bool result = false;
            if( _checker != null && _tileRepository != null && 
                _checker.IsUpdateCheckNeeded())
            {
                result = InitiateCheck();
            }
            return result;
        }

        bool InitiateCheck()
        {
            _updatesAvailable = _checker.AreUpdatesAvailable;
            return _updatesAvailable;
        }

        public void DisplayNotifications()
        {
            if (_updatesAvailable)
            {
                DisplayToolbarButtonNotification();
                DisplayShopTileNotification();
            }
        }

        void DisplayToolbarButtonNotification()
        {
            if (SimpleTapStatus.ToolbarIsValid)
            {
                var storeButton = SimpleTapStatus.Toolbar.StoreButton;
                if (storeButton != null)
                {
                    // The count is read from the checker again at display time; it is not cached
                    // along with the flag.
                    storeButton.Badge = new Badge(_checker.NumberOfUpdatesAvailable, BadgeColors.Blue);
                }
            }
        }

        void DisplayShopTileNotification()
        {
            // The shop tile is found by parsing the public static identifier on each call. If that
            // field is reassigned to text that is not a valid GUID, the Guid constructor throws
            // here.
            var guid = new Guid(GuidOFAppShopTIle);
            var tile = _tileRepository.GetTile(guid);
            if (tile != null)
            {
                tile.Badge = new Badge(_checker.NumberOfUpdatesAvailable, BadgeColors.Blue);
                tile.Badge.SetColor(Colors.Black);
            }
        }
    }
}
