/*
 * Holds the economic-budget options as column-mapped flags, two default codes and a display-type
 * enum. Each flag is a plain bool, so an unset flag reads false. Its DataContract attribute gives
 * no Namespace, so the contract uses the default namespace derived from the CLR namespace, not the
 * explicit entity namespace the other classes here declare.
 */
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract]
    public class ParametriBDGEconomico : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "AggregaPNBudgetEconomico")]
        public bool AggregaPNBudgetEconomico { get; set;}
        /// <summary>
        /// Orders and journal entries have separate blocking flags, so the budget check can block
        /// one and not the other.
        /// </summary>
        [DataMember]
        [Column(Name = "ControlloBDGEconomicoBloccanteOrdini")]
        public bool ControlloBDGEconomicoBloccanteOrdini { get; set; }
        [DataMember]
        [Column(Name = "ControlloBDGEconomicoBloccantePrimeNote")]
        public bool ControlloBDGEconomicoBloccantePrimeNote { get; set; }
        /// <summary>
        /// Both defaults are stored as codes, and the property names drop the Cod prefix that the
        /// column names keep.
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipoRettificaDefault")]
        public string TipoRettificaDefault { get; set; }
        [DataMember]
        [Column(Name = "CodClasseContrattiFornitoreDefault")]
        public string ClasseContrattiFornitoreDefault { get; set; }
        [DataMember]
        [Column(Name = "BloccaIntegrazioneBDGDefinitivo")]
        public bool BloccaIntegrazioneBDGDefinitivo { get; set; }

        [DataMember]
        [Column(Name = "AnaliticaBloccanteInCompilazioneBudget")]
        public bool AnaliticaBloccanteInCompilazioneBudget { get; set; }
        /// <summary>
        /// The column holds the enum TipoVisualizzazioneAnalitica.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoVisualizzazioneAnalitica")]
        public TipoVisualizzazioneAnalitica TipoVisualizzazioneAnalitica { get; set; }
        [DataMember]
        [Column(Name = "SforamentoBudgetBloccante")]
        public bool SforamentoBudgetBloccante { get; set; }
        [DataMember]
        [Column(Name = "DisabilitaControlliAlSalvataggio")]
        public bool DisabilitaControlliAlSalvataggio { get; set; }
        [DataMember]
        [Column(Name = "ConsideraProvvisorie")]
        public bool ConsideraProvvisorie { get; set; }
    }
}
