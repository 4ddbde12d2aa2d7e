using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entity result contenente i dettagli di una riga riordinabile del report del dettaglio degli Articoli da Riordinare (dettaglioArticoliDaRiordinare)
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DettagliRigaRiordinoArticoliDaSottoScortaResult : EntityDataInfoBase
    {
        #region Proprietà

     
        /// <summary>
        /// Lista delle righe documenti di movimentazione delle righe accodati al risultato
        /// </summary>
        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set; }

        #endregion

        #region Costruttori

        /// <summary>
        /// Standard Entity constructor.
        /// </summary> 
        public DettagliRigaRiordinoArticoliDaSottoScortaResult()
        {
            // Deserialization does not run this constructor. A result read from the wire keeps
            // IsValid and the list only as sent, and the list can be null.
            this.IsValid = true;
            // Created empty so code building the result can add rows without a null check.
            this.DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();

        }

        #endregion Costruttori
    }
}
