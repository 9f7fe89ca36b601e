namespace Lorvolin.RapidConfiguration.Profile
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// One table of the scheme: its groups, and whether its data goes into barcodes.
    /// </summary>
    internal class SchemeTable
    {
        internal string Name { get; set; }

        internal string Title { get; set; }

        internal string Description { get; set; }

        internal string Headline { get; set; }

        internal bool UseForBarcode { get; set; }

        internal int ItemCount { get; set; }

        internal Collection<SchemeGroup> SchemeGroups
        {
            get
            {
                return this.schemeGroups;
            }
        }

        /// <summary>
        /// The settings dialog's staging-order list shows the title.
        /// </summary>
        public override string ToString()
        {
            return this.Title ?? this.Name;
        }

        private Collection<SchemeGroup> schemeGroups = new Collection<SchemeGroup>();
    }
}
