/*
 * Wraps navigation results either as a DataTable or as a list of RigaListaBase rows. Each
 * constructor fills at most one of the two, leaving the other null. The list is stored by
 * reference, not copied, so later changes the caller makes to it show here.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Data;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Navigazione : EntityDataInfoBase
    {
        public Navigazione()
        {
        }

        public Navigazione(List<RigaListaBase> righe)
        {
            this.RigheDettaglioNavigazione = righe;
        }

        public Navigazione(DataTable documenti)
        {
            this.Documenti = documenti;
        }

        [DataMember]
        public System.Data.DataTable Documenti
        {
            get;
            protected set;
        }

        [DataMember]
        public List<RigaListaBase> RigheDettaglioNavigazione { get; protected set; }
        
    }
}
