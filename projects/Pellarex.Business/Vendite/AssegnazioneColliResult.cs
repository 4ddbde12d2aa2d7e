/*
 * Holds the outcome of a package assignment: the detail rows and the total package count, both
 * filled by CreaResultAssegnazione.
 */
using Pellarex.Vendite;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AssegnazioneColliResult : Pellarex.EstroAF.ResultEntity
    {
        [DataMember]
        public List<RigaDettaglioMovimentazionePackingListAssegnazione> DettagliMovimentazione { get; set; }

        [DataMember]
        public int TotaleNumeroColli { get; set; }
    }
}
