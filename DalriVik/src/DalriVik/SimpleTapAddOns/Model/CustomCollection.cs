/*
 * Pairs a string key with an AggregateTileBaseViewModel. The constructor sets both properties, and
 * they stay writable afterwards.
 */
using DalriVik.SimpleTapAddOns.ViewModel;

namespace DalriVik.SimpleTapAddOns.Model
{
    public class CustomCollection
    {
        public CustomCollection(string key, AggregateTileBaseViewModel value)
        {
            Key = key;
            Value = value;
        }

        public string Key
        {
            get;
            set;
        }

        public AggregateTileBaseViewModel Value
        {
            get;
            set;
        }
    }
}
