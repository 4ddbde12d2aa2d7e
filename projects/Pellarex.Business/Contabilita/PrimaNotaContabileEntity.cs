/*
 * Serves as the abstract base for journal entries with no VAT register. The register type is fixed
 * to none, and SetTipoRegistro ignores its input. The sectional is chosen from settings according
 * to whether the document type is provisional. When applying defaults, SetProprieta sets it after
 * the base properties. Totals come from the Dare side. A missing accounting-competence date is
 * derived through DateUtility. Validation ties that date to the fiscal-year bounds for opening and
 * closing causals, and to month end for provisional adjustment entries. An empty abstract row
 * class is also declared, under a literal contract namespace.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class PrimaNotaContabileEntity : PrimaNotaEntity
    {
        #region properties

        private string mRiferimentoDF;
        [DataMember]
        [Column(Name = "RiferimentoDF")]
        [StringLen(40)]
        public string RiferimentoDF
        {
            get => mRiferimentoDF;
            set => Set(ref mRiferimentoDF, value, "RiferimentoDF");
        }

        /// <summary>
        /// Overrides the base property with a backing field held in this class.
        /// </summary>
        private int mIdAnagrafica;
        public override int IdAnagrafica
        {
            get => mIdAnagrafica;
            set => Set(ref mIdAnagrafica, value, "IdAnagrafica");
        }

        private bool mDistintaCollegata;
        /// <summary>
        /// These members are serialized under short names (T111, T122 and so on) instead of their
        /// property names.
        /// </summary>
        [DataMember(Name = "T122")]
        public bool DistintaCollegata
        {
            get => mDistintaCollegata;
            set => Set(ref mDistintaCollegata, value, "DistintaCollegata");
        }

        private bool mDistintaAnticipiCollegata;
        [DataMember(Name = "T123")]
        public bool DistintaAnticipiCollegata
        {
            get => mDistintaAnticipiCollegata;
            set => Set(ref mDistintaAnticipiCollegata, value, "DistintaAnticipiCollegata");
        }

        [DataMember(Name = "T111")]
        public bool DaPresentazioneEffetti { get; set; }

        [DataMember(Name = "T112")]
        public bool EsistonoScadenzeDaOrdine { get; set; }

        [DataMember(Name = "T113")]
        public bool DistintaIncPagCollegata { get; set; }

        [DataMember(Name = "T114")]
        public bool PNGenerataDaBonificiLiberi { get; set; }

        [DataMember(Name = "T115")]
        [NoTemplate]
        public bool Riconciliata { get; set; }

        #endregion

        #region methods

        public override TipoRegistro TipoRegistro => TipoRegistro.Nessuno;

        /// <summary>
        /// A fixing-rate change needs no special handling here; the row exchange rates are simply
        /// recalculated as usual.
        /// </summary>
        public override void CalcolaCambiRigheDaCambioFixing()
        {
            CalcolaCambiRighe();
        }

        /// <summary>
        /// Totals are always recalculated. When ancheBD is set, the base-currency document total
        /// always comes from TotaleDare. The document total is only overwritten when the currency
        /// is not tracked per row.
        /// </summary>
        public override void CalcolaTotali(bool ancheBD)
        {
            CalcolaTotaliContabili();
            if (ancheBD)
            {
                if (!Impostazioni.DivisaSuRighe)
                    TotaleDocumento = TotaleDare;
                TotaleDocumentoVB = TotaleDareVB;
            }
        }

        public override void SetProprieta(Pellarex.Common.ProprietaDocumentoContabile proprietaPN, bool applicaDefault)
        {
            base.SetProprieta(proprietaPN, applicaDefault);
            if (applicaDefault)
            {
                SetSezionale();
            }
        }

        #region imposta default righe

        /// <summary>
        /// Both provisional document types take the provisional sectional. Every other type takes
        /// the definitive one.
        /// </summary>
        public override void SetSezionale()
        {
            if (TipoDocumento == Pellarex.Enum.TipologiaDocumento.PrimaNotaProvvisoria || TipoDocumento == Pellarex.Enum.TipologiaDocumento.ScritturaRettificheProvv)
            {
                // sezionale delle scritture di rettifica
                SezionaleIva = Impostazioni.SezionaleContabileProvvisorio;
            }
            else
            {
                SezionaleIva = Impostazioni.SezionaleContabileDefinitivo;
            }
        }

        public override void SetTipoRegistro(TipoRegistro tipoRegistro, bool applicaDefault)
        {
            // The argument is ignored, so a journal entry never carries a VAT register.
            TipoRegistroIva = Enum.TipoRegistro.Nessuno;
        }

        public override void SetDatiDefaultAnalitica()
        {
            base.SetDatiDefaultAnalitica();
            // The analytic causal default is applied only to entities that have not been saved
            // yet.
            if (EntityState == CardEntityState.Added)
                SetCausaleAnalitica();
        }

        public override void SetCausaleAnalitica()
        {
            // Fills the causal only when it is blank, so an existing code is never replaced.
            if (string.IsNullOrWhiteSpace(CodCausaleCommessa))
                CodCausaleCommessa = Impostazioni.CodCausaleCommessa;
        }

        #endregion

        protected override void CompletaDatiMancantiTestaDocumento()
        {
            base.CompletaDatiMancantiTestaDocumento();
            // Acts only when no competence date is set. Only the competence date computed by
            // SetDefaultDate is kept; the other by-ref dates are discarded.
            if (DBHelper.IsNullDate(DataCompetenzaContabile))
            {
                DateTime df = DataDocumento;
                DateTime dc = DataCompetenzaContabile;
                DateTime dr = DBHelper.NullDateValue;
                DateTime dcl = DBHelper.NullDateValue;
                DateUtility.SetDefaultDate(DataRegistrazione, TipoRegistro, false, TipoDocumento, ref df, ref dc, ref dr, ref dcl, Impostazioni.DataCompetenzaDaDataDocumento, Impostazioni.CompetenzaIvaDaDataDocumento);
                DataCompetenzaContabile = dc;
            }
        }
        /// <summary>
        /// Opening entries must fall on the first day of the fiscal year, and closing entries on
        /// its last day. Other balance types and a missing causal add no check.
        /// </summary>
        protected override void CheckEsercizioCompetenza(MessageList result)
        {
            base.CheckEsercizioCompetenza(result);
            if (CausaleEDI != null)
            {
                switch (CausaleEDI.TipoSaldo)
                {
                    case TipoSaldoContabile.Apertura:
                        if (DataCompetenzaContabile != EsercizioContabileEDI.DataInizio)
                            result.Add(new MessageItem("La data di competenza delle operazioni di apertura deve essere il primo giorno dell'esercizio", -1, "DataCompetenzaContabile", MessageType.Error));
                        break;
                    case TipoSaldoContabile.Chiusura:
                        if (DataCompetenzaContabile != EsercizioContabileEDI.DataFine)
                            result.Add(new MessageItem("La data di competenza delle operazioni di chiusura deve essere l'ultimo giorno di un esercizio gestito", -1, "DataCompetenzaContabile", MessageType.Error));
                        break;
                }
            }
        }
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // A provisional adjustment is accepted only on the last day of the month. For example,
            // the 15th fails, while the 30th of a 30-day month passes.
            if (TipoDocumento == TipologiaDocumento.ScritturaRettificheProvv && DataCompetenzaContabile != DateUtility.UltimoGiornoMese(DataCompetenzaContabile))
            {
                messageList.Add(new MessageItem("Affinchè la prima nota venga considerata occorre che la data competenza sia impostata pari all'ultimo giorno del mese",
                    -1, MessageType.Error, "DataCompetenzaContabile"));
            }
        }
        #endregion
    }

    /// <summary>
    /// Uses a literal contract namespace, not EntityHelper.NAMESPACE like the other classes, so its
    /// rows serialize under that namespace.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pellarex.Common")]
    public abstract class PrimaNotaRigaContabile : PrimaNotaRigaContabileBase
    {

    }
   
}
