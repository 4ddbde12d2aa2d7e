/*
 * Serializable parameter set for one document row: document and row ids, quantity and base
 * quantity, and the inspection level settings that apply to it. These settings are severity,
 * sampling type, sampling percentage or sample count, unit and unit quantity, rejection and
 * acceptance defect percentages, and how quantity rules are applied. The same object can also
 * bring a DettagliRigaGenerazioneRapportiCollaudoResult back to the caller.
 */
#define  Debug


using System;


using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettagliRigaGenerazioneRapportiCollaudoParamEntity : GenericParamEntity
    {
        public DettagliRigaGenerazioneRapportiCollaudoParamEntity()
        {
        }

        [DataMember()]
        public int IdDocumento { get; set; }
        [DataMember()]
        public int IdRiga { get; set; }
        [DataMember()]
        public decimal Quantita { get; set; }
        [DataMember()]
        public decimal QuantitaBase { get; set; }
        /// <summary>
        /// LivelloIspezione holds the level itself as a string. The LivelloIspezione_ members below
        /// hold its settings as separate flat values, each serialized as its own data member.
        /// </summary>
        [DataMember()]
        public string LivelloIspezione { get; set; }
        [DataMember()]
        public int LivelloIspezione_GradoSeverita { get; set; }
        [DataMember()]
        public TipoCampionamento LivelloIspezione_TipoCampionamento { get; set; }
        [DataMember()]
        public Decimal LivelloIspezione_PercCampionamento { get; set; }
        [DataMember()]
        public int LivelloIspezione_NumeroCampioni { get; set; }
        [DataMember()]
        public string LivelloIspezione_UnitaMisisuraUnita { get; set; }
        [DataMember()]
        public decimal LivelloIspezione_QuantitaUnita { get; set; }
        [DataMember()]
        public Decimal LivelloIspezione_PercDifettiRifiuto { get; set; }
        [DataMember()]
        public Decimal LivelloIspezione_PercDifettiAccettazione { get; set; }
        [DataMember()]
        public TipoQuantitaApplicazioneRegole LivelloIspezione_TipoQuantitaApplicazioneRegole { get; set; }
        
        
        // Per eventuale ritorno del entity modificato
        [DataMember()]
        public DettagliRigaGenerazioneRapportiCollaudoResult DettagliModificati { get; set; }
    }
}
