using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Parameters read by QuoteAmmortamentoEntity. They are plain auto-properties, so changes raise
    /// no notifications.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriQuoteAmmortamento : GenericParamEntity
    {
        #region PROPRETIES
        [DataMember]
        public string CodCespite
        {
            get; set;
        }

        [DataMember]
        public short Esercizio
        {
            get; set;
        }

        [DataMember]
        public DateTime DateInizioVitaUtile
        {
            get; set;
        }

        [DataMember]
        public DateTime DateFineVitaUtile
        {
            get; set;
        }
        [DataMember]
        public TipologiaCespite TipoCespite
        {
            get; set;
        }

        [DataMember]
        public bool GestitoAVitaUtile
        {
            get; set;
        }

        [DataMember]
        public DateTime DataAcquisto
        {
            get; set;
        }

        [DataMember]
        public decimal PercentualeCivilistica
        {
            get; set;
        }

        [DataMember]
        public short DurataVitaUtile
        {
            get; set;
        }

        [DataMember]
        public decimal PercentualeFiscale
        {
            get; set;
        }

        [DataMember]
        public bool AbilitaAmmtoCivilistico
        {
            get; set;
        }

        /// <summary>
        /// No explicit DataMember Name is given, so the lowercase names quoteFiscali,
        /// quoteFinanziarie and quoteCivilistiche are the serialized member names, and renaming
        /// them changes the contract.
        /// </summary>
        [DataMember]
        public QuoteAmmortamentoFiscali quoteFiscali
        {
            get; set;
        }

        [DataMember]
        public QuoteAmmortamentoFinanziarie quoteFinanziarie
        {
            get; set;
        }

        [DataMember]
        public QuoteAmmortamentoCivilistiche quoteCivilistiche
        {
            get; set;
        }

        /// <summary>
        /// Used by the Imposta methods of QuoteAmmortamentoEntity as the definitive flag when a
        /// missing quota set is replaced by an empty one.
        /// </summary>
        [DataMember]
        public bool AmmortamentoDefinitivo
        {
            get; set;
        }


        //In caso ci siano stati spostamenti di simulazione, finire il calcolo fiscale durante il calcolo dei valori civilistici e finanziari
        // per assicurarsi che tutte e tre le tipologie di ammortamento in caso di anno spostato,
        // abbiano lo stesso valore di ammortamento (con eventuale ammortamento extra che civilisticamente non viene mai superato
        [DataMember]
        public decimal PercentualePrimoEsercizioFiscale
        {
            get; set;
        }
        [DataMember]
        public decimal PercentualePrimoEsercizioCivilistico
        {
            get; set;
        }
        /// <summary>
        /// Indica se la quota e' arrivata dalla determinazione delle quote o dal modale
        /// </summary>
        [DataMember]
        public bool DaDeterminazioneQuote
        {
            // When true, the Imposta methods of QuoteAmmortamentoEntity skip any quota set whose
            // DatiRicalcolati is true.
            get; set;
        }
        /// <summary>
        /// Abilita la tipologia fiscale
        /// </summary>
        [DataMember]
        public bool AbilitaFiscale
        {
            // When false, CalcolaQuotaPersa leaves QuotaPersa unchanged.
            get; set;
        }
        /// <summary>
        /// Abilita la tipologia finanziaria
        /// </summary>
        [DataMember]
        public bool AbilitaFinanziario
        {
            get; set;
        }
        /// <summary>
        /// Indica se il cespite e' a solo fini fiscali o a solo fini finanziari
        /// </summary>
        [DataMember]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
        {
            get; set;
        }
        /// <summary>
        /// Indica se e' possibile sospendere l'ammortamento
        /// </summary>
        [DataMember]
        public bool AbilitaSospensione
        {
            get; set;
        }
        /// <summary>
        /// Indica se i parametri sono gestiti da modale quote
        /// </summary>
        [DataMember]
        public bool DaModaleQuote
        {
            get; set;
        }
        #endregion
    }
}
