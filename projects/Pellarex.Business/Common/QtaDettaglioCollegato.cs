using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Entity utilizzata per il legame fra dettagli movimentazione
    /// </summary>
    [DataContract(Namespace = "http://entity.example/entity")]
    public class QtaDettaglioCollegato : AbstractUpdatableEntity
    {
        /// <summary>
        /// Nr. dettaglio nella movimentazione di ORIGINE
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio { get; set; }
        /// <summary>
        /// Nr. dettaglio nella movimentazioni di DESTINAZIONE
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMovimentazione { get; set; }
        /// <summary>
        /// Qta collegata dall'origine alla destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDettaglio")]
        public decimal Qta { get; set; }
    }
}
