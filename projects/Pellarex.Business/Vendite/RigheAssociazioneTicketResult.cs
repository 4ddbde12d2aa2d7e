/*
 * A result carrying two lists, service rows and ticket rows. The constructor starts both lists
 * empty so a newly built instance does not expose null, though the public setters can still
 * replace them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigheAssociazioneTicketResult : ResultEntity
    {
        public RigheAssociazioneTicketResult()
        {
            this.RigheServizio = new List<RigaDocumentoVenditaResult>();
            this.RigheTicket = new List<RigaAssociazioneTicket>();
        }


        [DataMember]
        public List<RigaDocumentoVenditaResult> RigheServizio
        {
            get;
            set;
        }

        [DataMember]
        public List<RigaAssociazioneTicket> RigheTicket
        {
            get;
            set;
        }

    }
}
