/*
 * Describes one field for the report: its display name, database column name, type, length,
 * precision, scale and owning table. Each property is bound by a Column attribute to a source
 * column of the same name.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Statistiche
{
    public class CampoNCP
    {
        [Column(Name = "NomeCampo")]
        public string NomeCampo { get; set; }

        [Column(Name = "NomeCampoDatabase")]
        public string NomeCampoDatabase { get; set; }

        [Column(Name = "TipoCampo")]
        public string TipoCampo { get; set; }

        [Column(Name = "Lunghezza")]
        public int Lunghezza { get; set; }

        [Column(Name = "Precisione")]
        public int Precisione { get; set; }

        [Column(Name = "Scala")]
        public int Scala { get; set; }

        [Column(Name = "NomeTabella")]
        public string NomeTabella { get; set; }
    }
}
