/*
 * Wrapper returned by GetDettaglioAgenti that holds the document's RigaDettaglioAgenti rows in
 * Dettaglio, which is null until assigned.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioAgenti : EntityDataInfoBase
    {
        public DettaglioAgenti() { }

        [DataMember]
        public List<RigaDettaglioAgenti> Dettaglio { get; set; }
    }
}
