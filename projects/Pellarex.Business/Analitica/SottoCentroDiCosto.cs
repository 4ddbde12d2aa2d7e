/*
 * Describes a cost sub-centre by code and description. Its wire names are the short C1 and C2, and
 * the code is stored under CodSottoCdc.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "SottoCentriDiCosto" })]
    public class SottoCentroDiCosto : EntityDataInfoBase
    {
        public SottoCentroDiCosto() : base()
        {
        }

        [DataMember(Name = "C1")]
        [Column(Name = "CodSottoCdc")]
        public string SottoCdc { get; set; }

        [DataMember(Name = "C2")]
        [Column(Name = nameof(Descrizione))]
        public string Descrizione { get; set; }
    
    }
}
