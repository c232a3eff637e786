/*
 * Defines a store that takes an XML document of the current tiles and returns an XML document in
 * reply to an update check.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.File;
using Evritra.SimpleTap.Resources;

using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.TileStore
{
    public interface IAddonsStore
    {
        XmlDocument CheckForUpdates(XmlDocument currentTiles);
    }
}
