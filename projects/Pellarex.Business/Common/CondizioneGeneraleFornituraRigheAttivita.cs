/*
 * Holds one activity row of a general supply condition, the category code read from
 * CodCategoriaAttivitaTicket, read-only from outside.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class CondizioneGeneraleFornituraRigheAttivita : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember, Column(Name="CodCategoriaAttivitaTicket")]
        public string CategoriaAttivitaTicket { get; protected set; }
    }
}
