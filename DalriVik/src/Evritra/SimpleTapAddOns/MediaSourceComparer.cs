/*
 * Orders SourceData entries by their media source's Rank, ascending by default or descending when
 * the constructor flag is set, for sorts that take an IComparer.
 */
using System;
using System.Collections.Generic;
using MediaSourcesTV;


namespace Evritra.SimpleTapAddOns
{
    class SourceData
    {
        /// <summary>
        /// The media source
        /// </summary>
        public IMediaSource Source { get; set; }    
    }

    class MediaSourceComparer : IComparer<SourceData>
    {
        bool _sortDescending;

        public MediaSourceComparer(bool descending)
        {
            _sortDescending = descending;
        }

        public int Compare(SourceData x, SourceData y)
        {
            // Descending order swaps the operands. A null entry or Source throws
            // NullReferenceException.
            if (_sortDescending)
                return y.Source.Rank.CompareTo(x.Source.Rank);
            else
                return x.Source.Rank.CompareTo(y.Source.Rank);
        }
    }
}
