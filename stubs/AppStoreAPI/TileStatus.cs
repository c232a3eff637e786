// Stand-in for AppStoreAPI.TileStatus, the add-on store's web-service client. No store is
// reachable here, so nothing is offered: the answer keeps the query's header and lists no add-on.
using System.Xml;

namespace AppStoreAPI
{
    public class TileStatus
    {
        /// <summary>
        /// Answers an update query (an AddOns document listing the installed add-ons) with the
        /// add-ons that have updates: here none, so every AddOn element is dropped.
        /// </summary>
        public XmlDocument GetUpdatedTiles(XmlDocument installedTiles)
        {
            XmlDocument answer = (XmlDocument)installedTiles.CloneNode(true);
            if (answer.DocumentElement != null)
            {
                foreach (XmlNode addOn in answer.DocumentElement.SelectNodes("AddOn"))
                {
                    answer.DocumentElement.RemoveChild(addOn);
                }
            }
            return answer;
        }
    }
}
