/*
 * Carries a list of destination customers and marks it valid only when the list is non-empty. Each
 * ClienteDestino is read-only from outside and is filled through its column mappings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ClientiDestino : EntityDataInfoBase
    {
        public ClientiDestino() : base()
        {
            Clienti = new List<ClienteDestino>();
        }

        [DataMember]
        public List<ClienteDestino> Clienti { get; protected set; }

        /// <summary>
        /// Replaces the whole list. An empty list sets IsValid to false, and any other count sets
        /// it to true.
        /// </summary>
        public void SetRighe(List<ClienteDestino> righe)
        {
            Clienti = righe;
            IsValid = righe.Count != 0;
        }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ClienteDestino : EntityDataInfoBase
    {
        /// <summary>
        /// The value comes from the IdAnagraficaDestino column, even though the property is named
        /// IdAnagrafica.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagraficaDestino")]
        public int IdAnagrafica { get; protected set; }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; protected set; }

        [DataMember]
        [Column(Name = "SincronizzaDestino")]
        public bool SincronizzaDestino { get; protected set; }
    }
}
