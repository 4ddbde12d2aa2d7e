/*
 * Models a periodic VAT settlement on top of the shared settlement base. The constructor marks the
 * instance as periodic and starts an empty per-year map of quarterly flags, which the Trimestrale
 * property reads. The overrides follow a set order. AggiornaCampi copies totals from
 * LiquidazioneIvaEDI. SetLiquidazioneIvaAttivita folds in the pro-rata VAT of separate activities.
 * RicalcolaImportiSpecializzata derives the settlement, the balance and the interest from those
 * totals and the variation rows. The "Visualizzato" fields always hold the absolute value of their
 * signed counterpart and are refreshed each time the counterpart changes here.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class LiquidazioneIvaPeriodicaEntity : LiquidazioneIvaEntity
    {
        #region Constructors

        public LiquidazioneIvaPeriodicaEntity()
        {
            // The settlement type is set here, so every instance of this class starts out as
            // periodic.
            TipoLiquidazioneIva = TipoLiquidazioneIva.Periodica;
            // The map is keyed by year. Trimestrale looks up Anno in it, so while the map is empty
            // every year reads as not quarterly.
            ParametriIvaTrimestrali = new Dictionary<short, bool>();
        }

        #endregion

        #region Properties

        private bool mIvaVersata;
        [DataMember]
        public bool IvaVersata
        {
            get => mIvaVersata;
            set => Set(ref mIvaVersata, value, "IvaVersata");
        }

        /// <summary>
        /// Stored in column IdLink, not under the property name.
        /// </summary>
        private int mIdDocumentoCollegato;
        [DataMember]
        [Column(Name = "IdLink")]
        public int IdDocumentoCollegato
        {
            get => mIdDocumentoCollegato;
            set => Set(ref mIdDocumentoCollegato, value, "IdDocumentoCollegato");
        }

        private bool mGenera;
        [DataMember]
        public bool Genera
        {
            get => mGenera;
            set => Set(ref mGenera, value, "Genera");
        }

        /// <summary>
        /// StringLen caps the automatic-posting comment at 50 characters.
        /// </summary>
        private string mCommentoRegAutomatica;
        [DataMember]
        [StringLen(50)]
        public string CommentoRegAutomatica
        {
            get => mCommentoRegAutomatica;
            set => Set(ref mCommentoRegAutomatica, value, "CommentoRegAutomatica");
        }

        private string mCausaleRegAutomatica;
        [DataMember]
        public string CausaleRegAutomatica
        {
            get => mCausaleRegAutomatica;
            set => Set(ref mCausaleRegAutomatica, value, "CausaleRegAutomatica");
        }

        private bool mRegAutomaticheAbilitate;
        [DataMember]
        public bool RegAutomaticheAbilitate
        {
            get => mRegAutomaticheAbilitate;
            set => Set(ref mRegAutomaticheAbilitate, value, "RegAutomaticheAbilitate");
        }

        private string mSezionaleRegistrazioni;
        [DataMember]
        public string SezionaleRegistrazioni
        {
            get => mSezionaleRegistrazioni;
            set => Set(ref mSezionaleRegistrazioni, value, "SezionaleRegistrazioni");
        }

        [DataMember]
        public bool EsistonoParametriIvaAnnoSucc { get; set; }

        [DataMember]
        public Dictionary<short, bool> ParametriIvaTrimestrali { get; set; }

        /// <summary>
        /// True only when the map exists and holds true for the current Anno. A null map, or a year
        /// with no entry, gives false. For example, {2023: true} with Anno 2024 yields false.
        /// </summary>
        public bool Trimestrale
        {
            get
            {
                if (ParametriIvaTrimestrali != null)
                {
                    bool bTrimestrale = false;
                    // TryGetValue leaves bTrimestrale false when the year is absent.
                    ParametriIvaTrimestrali.TryGetValue(Anno, out bTrimestrale);
                    return bTrimestrale;
                }
                else return false;
            }
        }

        [DataMember]
        public bool BloccoRicalcoloDati { get; set; }

        private string mCodProprietaRegistrazioni;
        [DataMember]
        public string CodProprietaRegistrazioni
        {
            get => mCodProprietaRegistrazioni;
            set => Set(ref mCodProprietaRegistrazioni, value, "CodProprietaRegistrazioni");
        }

        private DateTime mDataRegistrazione;
        [DataMember]
        public DateTime DataRegistrazione
        {
            get => mDataRegistrazione;
            set => Set(ref mDataRegistrazione, value, "DataRegistrazione");
        }

        private DateTime mDataCompetenzaContabile;
        [DataMember]
        public DateTime DataCompetenzaContabile
        {
            get => mDataCompetenzaContabile;
            set => Set(ref mDataCompetenzaContabile, value, "DataCompetenzaContabile");
        }

        /// <summary>
        /// Copied from LiquidazioneIvaEDI in AggiornaCampi and persisted in column
        /// CreditoAnnoPrecUsato.
        /// </summary>
        private decimal mCreditoAnnoPrecedenteUsato;
        [DataMember]
        [Column(Name = "CreditoAnnoPrecUsato")]
        public decimal CreditoAnnoPrecedenteUsato
        {
            get => mCreditoAnnoPrecedenteUsato;
            set => Set(ref mCreditoAnnoPrecedenteUsato, value, "CreditoAnnoPrecedenteUsato");
        }

        /// <summary>
        /// The rounded partial total. RicalcolaImportiSpecializzata builds the rounded settlement
        /// from it instead of from TotaleParziale.
        /// </summary>
        private decimal mTotaleParzialeArrotondato;
        [DataMember]
        [Column(Name = "TotaleParzialeArr")]
        public decimal TotaleParzialeArrotondato
        {
            get => mTotaleParzialeArrotondato;
            set => Set(ref mTotaleParzialeArrotondato, value, "TotaleParzialeArrotondato");
        }

        [DataMember]
        public bool CodContoStornoIvaBeniUsatiVuoto { get; set; }

        private decimal mTotaleParzialeArrotondatoVisualizzato;
        [DataMember]
        [Column(Name = "TotaleParzialeArrotondatoVisualizzato")]
        public decimal TotaleParzialeArrotondatoVisualizzato
        {
            get => mTotaleParzialeArrotondatoVisualizzato;
            set => Set(ref mTotaleParzialeArrotondatoVisualizzato, value, "TotaleParzialeArrotondatoVisualizzato");
        }

        [DataMember]
        public bool RegimeIvaAlMargineGlobale { get; set; }

        /// <summary>
        /// A short link to the advance payment, copied from LiquidazioneIvaEDI in AggiornaCampi.
        /// </summary>
        private short mLinkAcconto;
        [DataMember]
        [Column(Name ="LinkAcconto")]
        public short LinkAcconto
        {
            get => mLinkAcconto;
            set => Set(ref mLinkAcconto, value, "LinkAcconto");
        }

        /// <summary>
        /// Signed balance of the tax due, before interest. It is rewritten by AggiornaCampi,
        /// SetLiquidazioneIvaAttivita and RicalcolaImportiSpecializzata.
        /// </summary>
        private decimal mTotaleImpostaSaldo;
        [DataMember]
        public decimal TotaleImpostaSaldo
        {
            get => mTotaleImpostaSaldo;
            set => Set(ref mTotaleImpostaSaldo, value, "TotaleImpostaSaldo");
        }

        private decimal mTotaleImpostaSaldoVisualizzato;
        [DataMember]
        [Column(Name = "TotaleImpostaSaldoVisualizzato")]
        public decimal TotaleImpostaSaldoVisualizzato
        {
            get => mTotaleImpostaSaldoVisualizzato;
            set => Set(ref mTotaleImpostaSaldoVisualizzato, value, "TotaleImpostaSaldoVisualizzato");
        }

        /// <summary>
        /// Not created in the constructor. RicalcolaImportiSpecializzata and OnIsValid enumerate
        /// it, so it must be assigned before either runs.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<VariazioniIvaRiga> VariazioniIvaRighe { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the base load first, then adjusts the period. A new (Added) entity whose source was
        /// not recalculated gets both period fields reset to 0. Otherwise, when Periodo is 12 and
        /// the advance is not confirmed as definitive, only a warning is queued and nothing is
        /// changed.
        /// </summary>
        public override void SetLiquidazioneIva(LiquidazioneIva liquidazioneIvaEDI)
        {
            base.SetLiquidazioneIva(liquidazioneIvaEDI);
            if (!liquidazioneIvaEDI.Ricalcolato && EntityState == CardEntityState.Added)
            {
                Periodo = 0;
                PeriodoTabellato = 0;
            }
            else if (Periodo == 12 && !LiquidazioneIvaEDI.AccontoDefinitivo)
            {
                Messaggi.Add(new MessageItem("L'acconto non è stato confermato in definitivo", -1, MessageType.Warning));
            }

        }

        /// <summary>
        /// The adjustment applies only when there were no activity rows before the base call,
        /// meaning the rows are being loaded for the first time. The old IVAProrata is captured
        /// beforehand so it can be swapped for the new one in the totals.
        /// </summary>
        public override void SetLiquidazioneIvaAttivita(List<LiquidazioneIvaAttivita> liquidazioneIvaAttivita)
        {
            decimal originaleIvaProrata = IVAProrata;
            // Must be read before the base call, which fills RigheLiquidazioneAttivita.
            bool gestioneAttivitaCase = RigheLiquidazioneAttivita.Count() == 0;
            base.SetLiquidazioneIvaAttivita(liquidazioneIvaAttivita);

            if (gestioneAttivitaCase)
            {
                // aggiungo l'iva proporzionale
                var IVAProrataSeparata = RigheLiquidazioneAttivita.Sum(a => a.IVAProrata);
                // The rounded partial total only gains the sum of the separate pro-rata amounts.
                // The two lines below replace the old pro-rata with the new one: with
                // TotaleParziale 1000, old pro-rata 50 and new 80, the result is 1030.
                TotaleParzialeArrotondato = TotaleParzialeArrotondato + IVAProrataSeparata;
                TotaleImpostaSaldo = TotaleImpostaSaldo - originaleIvaProrata + IVAProrata;
                TotaleParziale = TotaleParziale - originaleIvaProrata + IVAProrata;
                // The displayed copies are recomputed after all three totals have changed.
                TotaleParzialeVisualizzato = Math.Abs(TotaleParziale);
                TotaleParzialeArrotondatoVisualizzato = Math.Abs(TotaleParzialeArrotondato);
                TotaleImpostaSaldoVisualizzato = Math.Abs(TotaleImpostaSaldo);
            }
        }

        /// <summary>
        /// The settlement is the partial total plus the previous-period carry-over, minus the
        /// advance, plus debit variations, minus credit variations. For example, 1000 + (-200) -
        /// 100 + 30 - 10 = 720.
        /// </summary>
        protected override void RicalcolaImportiSpecializzata()
        {
            var variazioneIvaDebito = VariazioniIvaRighe.Sum(a => a.VariazioneDebito);
            var variazioneIvaCredito = VariazioniIvaRighe.Sum(a => a.VariazioneCredito);

            Liquidazione = TotaleParziale + RiportoPeriodoPrecedente - Acconto + variazioneIvaDebito - variazioneIvaCredito;
            // The rounded figure uses the rounded partial total and rounds each variation sum
            // separately, so it can differ slightly from Liquidazione.
            IVALiquidazioneArrotondata = TotaleParzialeArrotondato + RiportoPeriodoPrecedente - Acconto + ValutaBaseEDI.Arrotonda(variazioneIvaDebito) - ValutaBaseEDI.Arrotonda(variazioneIvaCredito);
            ImportoTributo = IVALiquidazioneArrotondata;
            // Tax due and the balance both take the rounded settlement, before interest.
            TotaleImpostaSaldo = IVALiquidazioneArrotondata;

            TotaleImpostaSaldoVisualizzato = Math.Abs(TotaleImpostaSaldo);
            // Interest is recalculated only while Interessi still equals the last calculated
            // value. A different amount entered by hand is kept as it is.
            if (Interessi == InteressiCalcolati)
            {
                
                if (Trimestrale)
                {
                    // Applies only to quarterly years and only to a positive settlement; zero or
                    // credit gives 0. For example, 720 at a rate of 1 gives 7.20 after rounding.
                    InteressiCalcolati = (IVALiquidazioneArrotondata > 0) ? ValutaBaseEDI.Arrotonda(IVALiquidazioneArrotondata * PercentualeInteressiTrimestrali / 100) : 0;
                    Interessi = InteressiCalcolati;
                }
            }

            // The final total is the rounded settlement plus whichever interest survived above.
            Totale = IVALiquidazioneArrotondata + Interessi;
            TotaleVisualizzato = Math.Abs(Totale);
        }

        /// <summary>
        /// Refreshes the fields from LiquidazioneIvaEDI after the base update. With separate
        /// activities, the pro-rata sum is added to both partial totals and to the ImportoTributo
        /// left by the base call.
        /// </summary>
        protected override void AggiornaCampi()
        {
            base.AggiornaCampi();
            IVACorrispettivi = LiquidazioneIvaEDI.IVACorrispettivi;
            TotaleParziale = LiquidazioneIvaEDI.TotaleParziale;
            TotaleParzialeArrotondato = LiquidazioneIvaEDI.TotaleParzialeArrotondato;
            if (GestioneAttivitaSeparate)
            {
                var IVAProrataSeparata = RigheLiquidazioneAttivita.Sum(a => a.IVAProrata);
                TotaleParziale += IVAProrataSeparata;
                TotaleParzialeArrotondato += IVAProrataSeparata;
                ImportoTributo += IVAProrataSeparata;
            }
            TotaleParzialeVisualizzato = Math.Abs(TotaleParziale);
            TotaleParzialeArrotondatoVisualizzato = Math.Abs(TotaleParzialeArrotondato);
            // Both interest fields get the same value. This keeps the equality test in
            // RicalcolaImportiSpecializzata true, so interest stays recalculable until it is
            // edited.
            Interessi = LiquidazioneIvaEDI.Interessi;
            InteressiCalcolati = LiquidazioneIvaEDI.Interessi;
            CreditoAnnoPrecedente = LiquidazioneIvaEDI.CreditoAnnoPrecedente;
            CreditoAnnoPrecedenteUsato = LiquidazioneIvaEDI.CreditoAnnoPrecedenteUsato;
            ImportoCompensato = LiquidazioneIvaEDI.ImportoCompensato;
            ImportoRimborso = LiquidazioneIvaEDI.ImportoRimborso;
            TotaleCreditoAnnoPrecUsato = LiquidazioneIvaEDI.TotaleCreditoAnnoPrecUsato;
            LinkAcconto = LiquidazioneIvaEDI.LinkAcconto;
            // Depends on Interessi having been assigned above. The balance excludes interest.
            TotaleImpostaSaldo = LiquidazioneIvaEDI.Totale - Interessi;
            TotaleImpostaSaldoVisualizzato = Math.Abs(TotaleImpostaSaldo);
        }
        /// <summary>
        /// With a credit total, the amounts sent to refund or offset may not exceed the credit. For
        /// example, Totale -500 with refund 300 and offset 300 sums to 100, which is above zero, so
        /// the error is raised.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (TotaleACredito && (Totale + ImportoRimborso + ImportoCompensato) > 0)
            {
                messageList.Add(new MessageItem("Impostare un importo differente. Non è possibile usare in compensazione o a rimborso un importo superiore al saldo", -1, MessageType.Error));
            }
            // Flags every variation row whose code is null, empty or whitespace, reporting the row
            // position.
            RowValidations VariazioniIvaRigheValidations = new RowValidations
            {
                new RowValidation<VariazioniIvaRiga>()
                {
                    Predicate=(a)=>{return (string.IsNullOrWhiteSpace(a.CodiceVariazione));},
                    Message=(row,pos)=>new MessageItem("Riga: {0} - Inserire un Codice di variazione",-1,"VariazioniIvaRighe",MessageType.Error,pos)
                }
            };

            VariazioniIvaRighe.CheckValidationRules(VariazioniIvaRigheValidations, messageList);
        }

        /// <summary>
        /// Zero values fall into the Credito branch, because only a strictly positive amount is
        /// labelled Debito.
        /// </summary>
        public override void AggiornaLabelImporti()
        {
            base.AggiornaLabelImporti();
            TipoSaldoTotaleParzialeArrotondato = TotaleParzialeArrotondato > 0 ? TipoSaldo.Debito : TipoSaldo.Credito;
            TipoSaldoTotale = TotaleACredito ? TipoSaldo.Credito : TipoSaldo.Debito;
            TipoSaldoPeriodoPrecedente = RiportoPeriodoPrecedente > 0 ? TipoSaldo.Debito : TipoSaldo.Credito;
        }

        #endregion
    }
}
