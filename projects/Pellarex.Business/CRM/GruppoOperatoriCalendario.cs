/*
 * Wraps a serializable list of calendar operators as an entity derived from EntityDataInfoBase.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class GruppoOperatoriCalendario : EntityDataInfoBase
    {
        public GruppoOperatoriCalendario() : base() { }

        /// <summary>
        /// Marked DataMember but with no Column attribute; this constructor does not create the
        /// list, so it starts null.
        /// </summary>
        [DataMember]
        public List<OperatoriCalendarioCRM> ListaOperatori { get; set; }
    }
}
