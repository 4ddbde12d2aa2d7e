/*
 * Groups parameters into one data-contract object that has no behaviour of its own: identifiers,
 * document data, dates, flags, amount totals, the RigheScadenze list and a CambioEDI object. Every
 * member is an auto-property marked [DataMember], so the whole object is serialized member by
 * member. Nothing is computed, validated or linked here, and members left unset keep their type
 * defaults.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// Uses the same contract namespace as DettaglioPercipienteEntity, so both types serialize
    /// under one namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriScadenzeApertura : GenericParamEntity
    {
        #region GETTERS & SETTERS

        /// <summary>
        /// Enum-typed members default to the value whose underlying number is 0. A payload that
        /// omits them leaves that default, because DataContractSerializer does not run the
        /// constructor.
        /// </summary>
        [DataMember]
        public TipoAnagraficaOperativa TipoAnagrafica { get; set; }

        /// <summary>
        /// Id members default to 0, so a 0 cannot be told apart from an id that was never assigned.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public int IdScadenza { get; set; }

        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public int IdRiga { get; set; }

        [DataMember]
        public int IdBancaCliente { get; set; }

        [DataMember]
        public int IdBancaDitta { get; set; }

        [DataMember]
        public TipoSezioneContabile SezioneContabile { get; set; }

        /// <summary>
        /// String members default to null, not to an empty string.
        /// </summary>
        [DataMember]
        public string CodiceValutaDoc { get; set; }

        [DataMember]
        public string Partita { get; set; }

        [DataMember]
        public string NumeroDocumento { get; set; }

        [DataMember]
        public string CodicePagamento { get; set; }

        [DataMember]
        public string AnnotazioneAutomatica { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        /// <summary>
        /// DateTime members default to DateTime.MinValue when never set.
        /// </summary>
        [DataMember]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        public DateTime DataInizioScadenze { get; set; }

        /// <summary>
        /// Bool flags default to false, so any behaviour they enable elsewhere is off unless a
        /// caller sets them.
        /// </summary>
        [DataMember]
        public bool AggiornaBancaScadenzeAnagrafica { get; set; }

        [DataMember]
        public bool AggiornaBancaScadenzeDitta { get; set; }

        #region TOTALI

        /// <summary>
        /// The totals are independent decimals: nothing here derives TotaleDaPagare from Totale,
        /// Imposta or the withholding amounts, so callers must set each one they need.
        /// </summary>
        [DataMember]
        public decimal Totale { get; set; }

        [DataMember]
        public decimal TotaleVB { get; set; }

        [DataMember]
        public decimal Imposta { get; set; }

        [DataMember]
        public decimal TotaleDaPagare { get; set; }

        [DataMember]
        public decimal TotaleDaPagareVB { get; set; }

        [DataMember]
        public decimal ImportoRitenuta { get; set; }

        [DataMember]
        public decimal ImportoEnasarco { get; set; }

        [DataMember]
        public decimal ImportoInps { get; set; }

        [DataMember]
        public decimal ImportoIrpef { get; set; }

        [DataMember]
        public decimal ImportoInail { get; set; }

        [DataMember]
        public decimal EnasarcoPercipienti { get; set; }

        [DataMember]
        public decimal EnasarcoAzienda { get; set; }

        /// <summary>
        /// Each VB amount is stored apart from its counterpart without the suffix, for example
        /// ImportoRitenuta and ImportoRitenutaVB, so setting one leaves the other at its previous
        /// value.
        /// </summary>
        [DataMember]
        public decimal ImportoRitenutaVB { get; set; }

        [DataMember]
        public decimal ImportoEnasarcoVB { get; set; }

        [DataMember]
        public decimal ImportoInpsVB { get; set; }

        [DataMember]
        public decimal ImportoIrpefVB { get; set; }

        [DataMember]
        public decimal ImportoInailVB { get; set; }

        [DataMember]
        public decimal EnasarcoPercipientiVB { get; set; }

        [DataMember]
        public decimal EnasarcoAziendaVB { get; set; }

        [DataMember]
        public decimal ContributoInpsPercipiente { get; set; }

        [DataMember]
        public decimal ContributoInpsPercipienteVB { get; set; }

        [DataMember]
        public decimal ContributoInailPercipiente { get; set; }

        [DataMember]
        public decimal ContributoInailPercipienteVB { get; set; }

        #endregion

        [DataMember]
        public bool OnlyBrowsing { get; set; }

        [DataMember]
        public Cambio CambioEDI { get; set; }

        [DataMember]
        public bool RigeneraRighe { get; set; }

        [DataMember]
        public bool RigeneraRataZero { get; set; }

        /// <summary>
        /// RigheScadenze is null until assigned, because the constructor creates no list, so
        /// readers must handle null.
        /// </summary>
        [DataMember]
        public List<RigaScadenza> RigheScadenze { get; set; }

        [DataMember]
        public TipologiaDocumento DocumentoChiamante { get; set; }

        [DataMember]
        public bool NumeroDocModificato { get; set; }

        [DataMember]
        public bool AnnotazioneModificata { get; set; }

        [DataMember]
        public string CodConto { get; set; }

        [DataMember]
        public decimal TotalaImpostaSplit { get; set; }

        [DataMember]
        public decimal TotalaImpostaSplitVB { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public string CausaleContabile { get; set; }

        [DataMember]
        public bool AperturaConScadenzeManuali { get; set; }

        /// <summary>
        /// The threshold defaults to 0 like every other decimal here.
        /// </summary>
        [DataMember]
        public decimal SogliaAutorizzazioneSingolaRata { get; set; }

        [DataMember]
        public bool IsScadenzePregresseAutorizzazioni { get; set; }

        [DataMember]
        public bool IsDocumentoSPAttivo { get; set; }

        [DataMember]
        public bool AccontoAbbuonoOmaggio { get; set; }


        #endregion

        /// <summary>
        /// Only chains to the GenericParamEntity constructor and sets nothing, so every member
        /// starts at its type default.
        /// </summary>
        public ParametriScadenzeApertura() : base()
        {
            
        }
    }
}
