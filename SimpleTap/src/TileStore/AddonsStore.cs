using System.Xml;
using Evritra.SimpleTapResources;
using AppStoreAPI;

namespace Evritra.SimpleTap.TileStore
{
    public class AddonsStore : IAddonsStore
    {
        /// <summary>
        /// If the store call throws, an empty document is returned: no updates.
        /// </summary>
        public XmlDocument CheckForUpdates(XmlDocument currentTiles)
        {
            XmlDocument updatedTiles = new XmlDocument();
            try
            {
                TileStatus status = new TileStatus();
                updatedTiles = status.GetUpdatedTiles(currentTiles);
            }
            catch (System.Exception ex)
            {
                Logging.LogShortException(ex);
            }
            return updatedTiles;
        }
    }
}
