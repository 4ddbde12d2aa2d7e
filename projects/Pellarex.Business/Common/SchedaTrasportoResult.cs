/*
 * A serializable result with a single Descrizione string, tagged EDICachable with two card item
 * names. Its constructor sets the inherited IsValid to true.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

#pragma warning disable 1591

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "ParametriAzienda", "ParametriAziendaAvanzati" })]
    public class SchedaTrasportoResult : EntityDataInfoBase
    {
        public SchedaTrasportoResult()
        {
            IsValid = true;
        }

        [DataMember]
        public string Descrizione { get; set; }
    }
}
