/*
 * Wraps a list of sales document result rows. The constructor starts it empty, but
 * DataContractSerializer skips constructors, so a deserialized instance's list comes only from the
 * payload.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class RigheDetrattoResult : EntityDataInfoBase
    {
        public RigheDetrattoResult()
        {
            this.RigheDetratto = new List<RigaDocumentoVenditaResult>();
        }

        [DataMember]
        public List<RigaDocumentoVenditaResult> RigheDetratto { get; set; } 
    }
}
