/*
 * Holds a titled group of SchemeItem entries, with repeat settings, count bounds, a start index
 * and a default (5) and custom (30) sub-group maximum; the item collection is created once per
 * group and filled through its getter.
 */
namespace Lorvolin.RapidConfiguration.Profile
{
    using System.Collections.ObjectModel;

    internal class SchemeGroup
    {
        internal const int DefaultSubGroupMaxCount = 5;
        internal const int CustomSubGroupMaxCount = 30;

        internal const int DefaultStartIndex = 1;

        // For repeat
        internal bool Repeat { get; set; }

        internal string Title { get; set; }

        internal int MinCount { get; set; }

        internal int MaxCount { get; set; }

        internal int StartIndex { get; set; }

        internal Collection<SchemeItem> SchemeItems
        {
            get
            {
                return this.schemeItems;
            }
        }

        /// <summary>
        /// The getter has no setter, so callers add to this one instance.
        /// </summary>
        private Collection<SchemeItem> schemeItems = new Collection<SchemeItem>();
    }
}
