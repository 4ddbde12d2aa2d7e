/*
 * Built by ManutenzioneColliPackingListEntity.CreaResultManutenzione, which fills both lists with
 * the entity's own list instances rather than copies.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ManutenzioneColliResult : ResultEntity
    {
        [DataMember]
        public List<RigaDettaglioMovimentazionePackingListAssegnazione> DettagliMovimentazionePacking { get; set; }

        [DataMember]
        public List<int> RigheColliDaEliminare { get; set;}
    }
}
