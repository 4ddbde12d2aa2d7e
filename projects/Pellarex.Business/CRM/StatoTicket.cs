/*
 * Holds one ticket status: a numeric id, a ChiudiTicket flag and a description, each tagged with a
 * column name equal to its property name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoTicket : EntityDataInfoBase
    {
        #region Costruttori
        public StatoTicket() : base()
        {
        }
        #endregion

        #region Proprietà
        [DataMember]
        [Column(Name="IdStatoTicket")]
        public int IdStatoTicket { get; set; }

        /// <summary>
        /// ChiudiTicket is a bool, so it is false until it is set.
        /// </summary>
        [DataMember]
        [Column(Name = "ChiudiTicket")]
        public bool ChiudiTicket { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        #endregion
    }
}
