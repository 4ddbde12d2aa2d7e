/*
 * Extends ProdottiBase with a product's Intrastat data: nomenclature code, province and country of
 * origin, supplementary unit, CPA service code, a net-mass ratio and a flag to skip Intrastat
 * data. Each property has a protected setter and pairs with a Column whose name often differs,
 * such as CodNomenclatura for Nomenclatura.
 */
#region using directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    [EDICachable(CardItemNames = new[] { "AnagraficaArticoli" })]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiIntrastat : ProdottiBase
    {
        #region Properties

        [DataMember]
        [Column(Name = "CodNomenclatura")]
        public string Nomenclatura { get; protected set; }

        [DataMember]
        [Column(Name = "ProvOrigine")]
        public string ProvinciaOrigine { get; protected set; }

        [DataMember]
        [Column(Name = "CodUnMisSupp")]
        public string UnitaSupplementare { get; protected set; }

        [DataMember]
        [Column(Name = "CodPaeseOrigine")]
        public string PaeseOrigine { get; protected set; }

        [DataMember]
        [Column(Name = "CodServizioCPA")]
        public string ServiziCPA { get; protected set; }

        [DataMember]
        [Column(Name = "RapportoPesoKGMassaNetta")]
        public decimal RapportoPesoKGMassaNetta { get; protected set; }

        [DataMember]
        [Column(Name = "NonGenerareDatiIntrastat")]
        public bool NonGenerareDatiIntrastat { get; protected set; }

        #endregion

    }
}
