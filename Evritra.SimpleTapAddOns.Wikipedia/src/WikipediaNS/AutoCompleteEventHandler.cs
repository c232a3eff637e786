/*
 * Describes a search taking typed text and a maximum result count.
 */
using System.Collections;

namespace Evritra.SimpleTapAddOns.WikipediaNS
{
    public delegate IEnumerable AutoCompleteEventHandler(string text, int maxResults);
}
