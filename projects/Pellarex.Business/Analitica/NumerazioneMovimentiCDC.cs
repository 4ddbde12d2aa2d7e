/*
 * Holds one numbering row for cost-centre movements: an id, a class code, an exercise, a last
 * registration number and a description column.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneMovimentiCDC : EntityDataInfoBase
    {
        public NumerazioneMovimentiCDC() : base()
        {

        }

        [DataMember]
        [Column(Name = nameof(IdNumerazione))]
        public int IdNumerazione { get; set; }

        /// <summary>
        /// There is no DataMember here, so CodClasse is bound to a column but left out of the
        /// serialized contract. The same holds for Descrizione below.
        /// </summary>
        [Column(Name = nameof(CodClasse))]
        public string CodClasse { get; set; }

        [DataMember]
        [Column(Name = nameof(CodEsercizio))]
        public int CodEsercizio { get; set; }

        /// <summary>
        /// Held as a short, so it can carry at most 32767.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(UltimoNrReg))]
        public short UltimoNrReg { get; set; }

        [Column(Name = nameof(Descrizione))]
        public int Descrizione { get; set; }
       
    }
}
