/*
 * Describes a cost centre: its code, description, default sub-centre and that sub-centre's
 * description, split type and responsible person. Every setter is protected.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "CentriCosto" })]
    public class CentroDiCosto : EntityDataInfoBase
    {
        // The wire names Cdc1 to Cdc6 are not assigned in declaration order, since Cdc5 comes
        // before Cdc4. Serialized data relies on the names, not on where the properties sit in the
        // class.
        [DataMember(Name = "Cdc1")]
        [Column(Name = "CodCdc")]
        public string CdC { get; protected set; }

        [DataMember(Name = "Cdc2")]
        [Column(Name = nameof(Descrizione))]
        public string Descrizione { get; protected set; }

        // Stored under CodSottoCentroDefault; the literal keeps that binding even if the property
        // is renamed.
        [DataMember(Name = "Cdc3")]
        [Column(Name = "CodSottoCentroDefault")]
        public string SottoCentroDefault { get; protected set; }

        [DataMember(Name = "Cdc5")]
        [Column(Name = nameof(DescrizioneSottoCentroDefault))]
        public string DescrizioneSottoCentroDefault { get; protected set; }

        [DataMember(Name = "Cdc4")]
        [Column(Name = nameof(TipoRiparto))]
        public TipoRipartoCdcCom TipoRiparto { get; protected set; }

        [DataMember(Name = "Cdc6")]
        [Column(Name = nameof(Responsabile))]
        public string Responsabile { get; protected set; }
    }
}
