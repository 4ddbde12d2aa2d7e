/*
 * Extends RigaDocumentoCommonResult with auto-properties exchanged under short data-contract
 * member names of the form RMnn, and its constructor sets IsValid to true and gives
 * RighePromozioni an empty list. The KnownType entry registers RigaDettaglioMovimentazioneBase so
 * the data-contract serializer can handle instances of it in this object graph.
 */
using Pellarex.Enum;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [KnownType(typeof(RigaDettaglioMovimentazioneBase))]
    public class RigaMovimentoResult : RigaDocumentoCommonResult
    {
        /// <summary>
        /// The data-contract serializer does not run constructors when deserializing, so on a
        /// received instance IsValid and RighePromozioni come from the payload, not from this code.
        /// </summary>
        public RigaMovimentoResult()
        {
            IsValid = true;
            // Starting with an empty list lets callers add promotion rows without a null check;
            // items are of this same type, so rows can nest.
            RighePromozioni = new List<RigaMovimentoResult>();
        }

        #region Property di campo

        /// <summary>
        /// The Name values, not the property names, form the serialized shape: renaming a property
        /// keeps compatibility, while changing a Name does not.
        /// </summary>
        [DataMember(Name = "RM02")]
        public TipoRigaLegameDistintaBase TipoRigaLegameDistintaBase
        { get; set; }

        [DataMember(Name = "RM03")]
        public CausaliMagazzino CausaliMagazzinoCaricoSemilavorato
        { get; set; }

        [DataMember(Name = "RM04")]
        public CausaliMagazzino CausaliMagazzinoScaricoSemilavorato
        { get; set; }

        [DataMember(Name = "RM05")]
        public CausaliMagazzino CausaliMagazzinoScaricoMateriaPrima
        { get; set; }

        [DataMember(Name = "RM06")]
        public Deposito DepositoCaricoSemilavorato
        { get; set; }

        [DataMember(Name = "RM07")]
        public Deposito DepositoScaricoSemilavorato
        { get; set; }

        [DataMember(Name = "RM08")]
        public Deposito DepositoScaricoMateriaPrima
        { get; set; }

        [DataMember(Name = "RM09")]
        public TipoMovimentazioneSemilavorati TipoMovimentazioneSemilavorati
        { get; set; }

        [DataMember(Name = "RM10")]
        public TipoMovimentazioneMateriePrime TipoMovimentazioneMateriePrime
        { get; set; }
        
        [DataMember(Name = "RM11")]
        public decimal ValoreProdottoFinito
        { get; set; }

        [DataMember(Name = "RM13")]
        public string LineaProdotto
        { get; set; }

        [DataMember(Name = "RM14")]
        public string ContoAnaliticoDefault
        { get; set; }

        [DataMember(Name = "RM15")]
        public string CategoriaMerceologica
        { get; set; }

        [DataMember(Name = "RM16")]
        public int IdPromozione
        { get; set; }

        [DataMember(Name = "RM17")]
        public List<RigaMovimentoResult> RighePromozioni
        { get; set; }

        /// <summary>
        /// Set independently of QuantitaPagata; no rule here links the two quantities.
        /// </summary>
        [DataMember(Name = "RM18")]
        public decimal QuantitaTotale
        { get; set; }

        [DataMember(Name = "RM19")]
        public decimal QuantitaPagata
        { get; set; }

        /// <summary>
        /// Indica se abilitare o meno la gestione "guidata" delle quantità "non fatturate" al momento dell'inserimento articoli nell'ambito della fase di VENDITA.
        /// </summary>
        [DataMember(Name = "RM20")]
        public bool AbilitaGestioneQuantitaNonFatturata
        { get; set; }


        #endregion
    }
}
