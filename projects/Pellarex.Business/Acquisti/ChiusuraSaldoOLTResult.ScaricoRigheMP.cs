using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entity ResultExecute per la Chiusura a Saldo OLT.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = EntityHelper.NAMESPACE)]
    [KnownType(typeof(RigaDocumentoAcquistoResult))]
    public class ChiusuraSaldoOLTResult : EntityDataInfoBase
    {
        #region Proprietà

        /// <summary>
        /// Causale di Scarico di Chiusura Ordine
        /// </summary>
        [DataMember]
        public string CausaleScaricoChiusuraSaldo { get; set; }
        /// <summary>
        /// Risultato della Entity Base della Causale Magazzino
        /// </summary>
        [DataMember]
        public CausaleMagazzinoResult CausaleScaricoResult { get; set; }
        /// <summary>
        /// Lista delle Righe MP da Scaricare
        /// </summary>
        [DataMember]
        public List<RigaMPOLT> RigheMP { get; set; }
        #endregion Proprietà

    }

}
