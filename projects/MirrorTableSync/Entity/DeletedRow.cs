/*
 * Describes a deleted row by up to three primary-key columns, each stored as a name, a value and a
 * type string. All of them map to lowercase pk columns.
 */
using Pellarex.EstroAF;


namespace MirrorTableSync.Entity
{
    public class DeletedRow
    {
        [ColumnAttribute("pk1")]
        public string Pk1 { get; set; }
        [ColumnAttribute("pk1value")]
        public string Pk1Value { get; set; }
        [ColumnAttribute("pk1type")]
        public string Pk1Type { get; set; }
        [ColumnAttribute("pk2")]
        public string Pk2 { get; set; }
        [ColumnAttribute("pk2value")]
        public string Pk2Value { get; set; }
        [ColumnAttribute("pk2type")]
        public string Pk2Type { get; set; }
        [ColumnAttribute("pk3")]
        public string Pk3 { get; set; }
        [ColumnAttribute("pk3value")]
        public string Pk3Value { get; set; }
        [ColumnAttribute("pk3type")]
        public string Pk3Type { get; set; }
    }
}
