/*
 * Maps result columns through Column attributes: article code, Deposito, unit, QtaRiordino,
 * supplier id and name, and a FornitoreAssegnato flag.
 */
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    public class RigaSottoscorta
    {
        [Column(Name = "CodArt")]
        public string CodArt { get; set; }

        [Column(Name = "Deposito")]
        public string Deposito { get; set; }

        /// <summary>
        /// Column CodUnMis is read into a property with a different name.
        /// </summary>
        [Column(Name = "CodUnMis")]
        public string UnitaMisura { get; set; }

        [Column(Name = "QtaRiordino")]
        public decimal QtaRiordino { get; set; }

        [Column(Name = "IdAnagraficaFornitore")]
        public int IdAnagraficaFornitore { get; set; }

        [Column(Name = "RagioneSocialeFornitore")]
        public string RagioneSocialeFornitore { get; set; }

        [Column(Name = "FornitoreAssegnato")]
        public bool FornitoreAssegnato { get; set; }
    }
}
