/*
 * Describes a module row: its code, enabled flag and ordering position, plus a flag read from the
 * Funzionalita column.
 */
namespace Pellarex.EstroAF.Core
{
    public class FunctionalityEntity
    {
        /// <summary>
        /// The CodModule column fills the property CodMudule.
        /// </summary>
        [ColumnAttribute("CodModule")]
        public string CodMudule { get; set; }
        [ColumnAttribute("Enabled")]
        public bool Enabled { get; set; }
        [ColumnAttribute("Position")]
        public int Position { get; set; }
        [ColumnAttribute("Funzionalita")]
        public bool IsFunctionality { get; set; }
    }
}
