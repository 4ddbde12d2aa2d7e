/*
 * Holds three groups of key name, value and type, all kept as strings. Each property carries a
 * Column attribute naming a lowercase column such as pk1value, so one row can describe up to three
 * keys.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Online {
    public class DeletedRow {
        [Column("pk1")]
        public string Pk1 { get; set; }
        [Column("pk1value")]
        public string Pk1Value { get; set; }
        [Column("pk1type")]
        public string Pk1Type { get; set; }
        [Column("pk2")]
        public string Pk2 { get; set; }
        [Column("pk2value")]
        public string Pk2Value { get; set; }
        [Column("pk2type")]
        public string Pk2Type { get; set; }
        [Column("pk3")]
        public string Pk3 { get; set; }
        [Column("pk3value")]
        public string Pk3Value { get; set; }
        [Column("pk3type")]
        public string Pk3Type { get; set; }
    }
}
