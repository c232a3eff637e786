/*
 * Declares a delegate type that takes a piece of text and a result limit and returns an untyped
 * sequence.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
namespace Evritra.SimpleTapAddOns.Wikipedia
{
    public delegate System.Collections.IEnumerable AutoCompleteEventHandler(string text, int maxResults);
}
