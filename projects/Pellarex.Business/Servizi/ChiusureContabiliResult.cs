/*
 * Serializable ResultEntity that carries four DateTime values, ten strings and one bool as a
 * single returned object. The values are grouped by the Chiusura, Apertura and RisultatoEsercizio
 * names. Every member is a plain auto-property with no validation and no change notification, so
 * whatever a caller assigns, including null strings, is carried through unchanged.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Every property has a DataMember with no Name, so the wire names are the property names.
    /// Renaming a property, or changing this namespace URI, changes the contract that
    /// DataContractSerializer peers must match.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ChiusureContabiliResult : ResultEntity
    {
        #region Contructors
        /// <summary>
        /// Nothing is initialised here. Until set, the four DateTime properties hold
        /// DateTime.MinValue, the ten strings hold null and EsercizioChiusuraContabilitaChiusa is
        /// false. A reader of the result therefore cannot tell an unset value from one deliberately
        /// set to that default.
        /// </summary>
        public ChiusureContabiliResult()
        {
        }
        #endregion
        #region Properties

        #region Singole

        /// <summary>
        /// ChiusuraDataCompetenza.
        /// </summary>
        [DataMember]
        public System.DateTime DataCompetenzaChiusura { get; set; }

        /// <summary>
        /// ChiusuraDataRegistrazione.
        /// </summary>
        [DataMember]
        public System.DateTime DataRegistrazioneChiusura { get; set; }

        /// <summary>
        /// AperturaDataCompetenza.
        /// </summary>
        [DataMember]
        public System.DateTime DataCompetenzaApertura { get; set; }

        /// <summary>
        /// AperturaDataRegistrazione.
        /// </summary>
        [DataMember]
        public System.DateTime DataRegistrazioneApertura { get; set; }

        /// <summary>
        /// CausaleAperturaContiPatrimoniali.
        /// </summary>
        [DataMember]
        public string CausaleAperturaContiPatrimoniali { get; set; }
        /// <summary>
        /// CausaleRisultatoEsercizioPrec.
        /// </summary>
        [DataMember]
        public string CausaleRisultatoEsercizioPrec { get; set; }
        /// <summary>
        /// CausaleChiusuraContiEconomici.
        /// </summary>
        [DataMember]
        public string CausaleChiusuraContiEconomici { get; set; }
        /// <summary>
        /// CommentoAperturaContiPatrimoniali.
        /// </summary>
        [DataMember]
        public string CommentoAperturaContiPatrimoniali { get; set; }
        /// <summary>
        /// CommentoRisultatoEsercizioPrec.
        /// </summary>
        [DataMember]
        public string CommentoRisultatoEsercizioPrec { get; set; }
        /// <summary>
        /// CausaleChiusuraContiPatrimoniali.
        /// </summary>
        [DataMember]
        public string CausaleChiusuraContiPatrimoniali { get; set; }
        /// <summary>
        /// CausaleRisultatoEsercizio.
        /// </summary>
        [DataMember]
        public string CausaleRisultatoEsercizio { get; set; }
        /// <summary>
        /// CommentoChiusuraContiEconomici.
        /// </summary>
        [DataMember]
        public string CommentoChiusuraContiEconomici { get; set; }
        /// <summary>
        /// CommentoChiusuraContiPatrimoniali.
        /// </summary>
        [DataMember]
        public string CommentoChiusuraContiPatrimoniali { get; set; }
        /// <summary>
        /// CommentoRisultatoEsercizio.
        /// </summary>
        [DataMember]
        public string CommentoRisultatoEsercizio { get; set; }

        /// <summary>
        /// EsercizioChiusuraContabilitaChiusa.
        /// </summary>
        [DataMember]
        public bool EsercizioChiusuraContabilitaChiusa { get; set; }
        #endregion

        #endregion
    }
    
}
