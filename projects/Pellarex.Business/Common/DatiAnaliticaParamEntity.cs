/*
 * Carries analytic-accounting selection values as a data contract with no logic of its own:
 * product line, business unit, accounts, commessa and cost centre with their sub-levels, document
 * type and three display switches.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiAnaliticaParamEntity : Pellarex.EstroAF.GenericParamEntity
    {
        /// <summary>
        /// Data contract deserialization creates instances without calling constructors, so setup
        /// added here would not run on received objects.
        /// </summary>
        public DatiAnaliticaParamEntity()
        {
        }

        /// <summary>
        /// Each member is serialized under its short DAP name, not the property name, so a property
        /// can be renamed safely but changing a Name breaks the contract.
        /// </summary>
        [DataMember(Name ="DAP1")]
        public string LineaProdotto { get; set; }

        [DataMember(Name ="DAP2")]
        public string UnitaBusiness { get; set; }

        [DataMember(Name ="DAP3")]
        public string ContoAnalitico { get; set; }

        [DataMember(Name ="DAP4")]
        public string Commessa { get; set; }

        [DataMember(Name ="DAP5")]
        public string SottoCommessa { get; set; }

        [DataMember(Name = "DAP6")]
        public string CentroDiCosto { get; set; }

        [DataMember(Name = "DAP7")]
        public string Sottocentro { get; set; }

        [DataMember(Name = "DAP8")]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember(Name = "DAP9")]
        public Boolean AttivaDettagliAnaliticaCDC { get; set; }

        [DataMember(Name = "DAP10")]
        public Boolean VisualizzaDatiCommesse { get; set; }

        [DataMember(Name = "DAP11")]
        public Boolean VisualizzaDatiCdc { get; set; }

        [DataMember(Name = "DAP12")]
        public string ContoAnaliticoCdc { get; set; }
    }
}
