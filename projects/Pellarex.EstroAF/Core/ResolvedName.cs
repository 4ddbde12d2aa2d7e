namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Associa il nome di una proprietà al nome della colonna corrispondente
    /// </summary>
    internal struct ResolvedName
    {
        /// <summary>
        /// Nome della proprietà
        /// </summary>
        public string Property { get; set; }

        /// <summary>
        /// Nome della colonna
        /// </summary>
        public string Column { get; set; }
    }
}
