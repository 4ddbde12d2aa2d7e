/*
 * Holds one IVA settlement card as a serializable, change-notifying entity: persisted amounts
 * mapped to columns, view-only totals and balance labels, and the domain objects they were filled
 * from. SetLiquidazioneIva stores a LiquidazioneIva, resets Messaggi and, unless it stops early
 * with a warning, copies its amounts into the properties through AggiornaCampi.
 * SetLiquidazioneIvaAttivita then rebuilds one row per activity and adds the rows' prorata and
 * ventilazione sums onto the totals already copied, so it must run after SetLiquidazioneIva.
 * RicalcolaImportiIva runs the subclass recalculation hook and then refreshes the balance labels.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity behind the IVA settlement card; every property setter raises the base class's
    /// changing and changed notifications only when the value really differs.
    /// </summary>
    [DataContract(Namespace = "http://www.contracts.example/entity")]
    public class LiquidazioneIvaEntity : AbstractCardEntity
    {
        // Campi Persistenti
        private Int16 mAnno;
        /// <summary>
        /// Together with mAnno and mPeriodoTabellato, identifies the period the settlement refers
        /// to; no method here reads or writes these three.
        /// </summary>
        private Int16 mPeriodo;
        private Int16 mPeriodoTabellato;
        private Decimal mRiportoPeriodoPrecedente;
        private Decimal mIVAVendite;
        private Decimal mIVACorrispettivi;
        private Decimal mIVAVentilazione;
        private Decimal mIVAAcquisti;
        /// <summary>
        /// Backs IVAProrata, which SetLiquidazioneIvaAttivita overwrites with the sum of the
        /// activity rows' prorata amounts.
        /// </summary>
        private Decimal mIvaProrata;
        /// <summary>
        /// Settlement result; a value of zero or below makes LiquidazioneACredito true.
        /// </summary>
        private Decimal mLiquidazione;
        private Boolean mValoriDefinitivi;
        private Decimal mImportoTributo;
        private Decimal mInteressi;
        /// <summary>
        /// Overall result; its absolute value is mirrored in mTotaleVisualizzato and its sign
        /// decides TotaleACredito.
        /// </summary>
        private Decimal mTotale;
        private Decimal mAcconto;
        private Decimal mImportoRimborso;
        private Decimal mImportoCompensato;
        private Decimal mIVAVenditeArrotondata;
        private Decimal mIVAAcquistiArrotondata;
        /// <summary>
        /// Copied from the domain object, then raised by the prorata sum in
        /// SetLiquidazioneIvaAttivita.
        /// </summary>
        private Decimal mIVALiquidazioneArrotondata;
        private Int32 mIdVersamento;
        private Int32 mIdLiquidazione;
        private Decimal mInteressiCalcolati;
        private Decimal mCreditoAnnoPrecedente;
        /// <summary>
        /// Always set to the absolute value of mRiportoPeriodoPrecedente by AggiornaCampi, so the
        /// sign is not kept here.
        /// </summary>
        private Decimal mRiportoPeriodoPrecedenteVisualizzato;
        /// <summary>
        /// Drives TipoSaldoTotaleParziale in AggiornaLabelImporti; no method in this class assigns
        /// it.
        /// </summary>
        private Decimal mTotaleParziale;
        private Boolean mAccontoMetodoAnalitico;
        private Decimal mPercProrata;
        private Decimal mCreditoMargine;
        private Decimal mIVAMargineGlobale;
        /// <summary>
        /// This field and mIVACreditoSplitPayment back properties with DataMember but no Column
        /// attribute, unlike the fields declared above them.
        /// </summary>
        private Decimal mIVASplitPayment;
        private Decimal mIVACreditoSplitPayment;

        #region COSTRUTTORE

        /// <summary>
        /// Messaggi starts as an empty list so warnings can be added before any SetLiquidazioneIva
        /// call; RigheLiquidazioneAttivita is left unassigned and must be set before
        /// SetLiquidazioneIvaAttivita uses it.
        /// </summary>
        public LiquidazioneIvaEntity()
        {
            Messaggi = new MessageList();
        }

        #endregion COSTRUTTORE

        #region CAMPI PERSISTENTI

        /// <summary>
        /// Setter pattern repeated by every notifying property below: skip when equal, raise
        /// Changing, write the field, raise Changed, so an unchanged assignment fires no
        /// notification.
        /// </summary>
        [DataMember]
        [Required(Title = "Anno")]
        [Column(Name = "Anno")]
        public Int16 Anno
        {
            get => mAnno;
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Anno));
                    mAnno = value;
                    RaiseNotifyPropertyChanged(nameof(Anno));
                }
            }
        }

        [DataMember]
        [Column(Name = "Periodo")]
        public Int16 Periodo
        {
            get => mPeriodo;
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Periodo));
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged(nameof(Periodo));
                }
            }
        }

        /// <summary>
        /// Required without a Title, unlike Anno.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "PeriodoTabellato")]
        public Int16 PeriodoTabellato
        {
            get => mPeriodoTabellato;
            set
            {
                if (mPeriodoTabellato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PeriodoTabellato));
                    mPeriodoTabellato = value;
                    RaiseNotifyPropertyChanged(nameof(PeriodoTabellato));
                }
            }
        }

        /// <summary>
        /// Copied from the domain object in AggiornaCampi and mapped to the RiportoPrec column; its
        /// absolute value feeds RiportoPeriodoPrecedenteVisualizzato.
        /// </summary>
        [DataMember]
        [Column(Name = "RiportoPrec")]
        public Decimal RiportoPeriodoPrecedente
        {
            get => mRiportoPeriodoPrecedente;
            set
            {
                if (mRiportoPeriodoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RiportoPeriodoPrecedente));
                    mRiportoPeriodoPrecedente = value;
                    RaiseNotifyPropertyChanged(nameof(RiportoPeriodoPrecedente));
                }
            }
        }

        [DataMember]
        [Column(Name = "IVAVendite")]
        public Decimal IVAVendite
        {
            get => mIVAVendite;
            set
            {
                if (mIVAVendite != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVAVendite));
                    mIVAVendite = value;
                    RaiseNotifyPropertyChanged(nameof(IVAVendite));
                }
            }
        }

        /// <summary>
        /// Not filled by AggiornaCampi; SetLiquidazioneIvaAttivita only copies each activity's
        /// corrispettivi into its row.
        /// </summary>
        [DataMember]
        [Column(Name = "IVACorrispettivi")]
        public Decimal IVACorrispettivi
        {
            get => mIVACorrispettivi;
            set
            {
                if (mIVACorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVACorrispettivi));
                    mIVACorrispettivi = value;
                    RaiseNotifyPropertyChanged(nameof(IVACorrispettivi));
                }
            }
        }

        /// <summary>
        /// Zeroed by AggiornaCampi when GestioneAttivitaSeparate is true, otherwise copied;
        /// SetLiquidazioneIvaAttivita then adds the rows' IvaVentilazione sum on top.
        /// </summary>
        [DataMember]
        [Column(Name = "IVAVentilazione")]
        public Decimal IVAVentilazione
        {
            get => mIVAVentilazione;
            set
            {
                if (mIVAVentilazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVAVentilazione));
                    mIVAVentilazione = value;
                    RaiseNotifyPropertyChanged(nameof(IVAVentilazione));
                }
            }
        }

        [DataMember]
        [Column(Name = "IVAAcquisti")]
        public Decimal IVAAcquisti
        {
            get => mIVAAcquisti;
            set
            {
                if (mIVAAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVAAcquisti));
                    mIVAAcquisti = value;
                    RaiseNotifyPropertyChanged(nameof(IVAAcquisti));
                }
            }
        }

        /// <summary>
        /// Property name differs in casing from its field mIvaProrata; after
        /// SetLiquidazioneIvaAttivita it holds only the sum of the rows' IVAProrata, replacing the
        /// copied value.
        /// </summary>
        [DataMember]
        [Column(Name = "IVAProrata")]
        public Decimal IVAProrata
        {
            get => mIvaProrata;
            set
            {
                if (mIvaProrata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVAProrata));
                    mIvaProrata = value;
                    RaiseNotifyPropertyChanged(nameof(IVAProrata));
                }
            }
        }

        /// <summary>
        /// Copied in AggiornaCampi, then increased by the prorata sum in
        /// SetLiquidazioneIvaAttivita; read by LiquidazioneACredito.
        /// </summary>
        [DataMember]
        [Column(Name = "Liquidazione")]
        public Decimal Liquidazione
        {
            get => mLiquidazione;
            set
            {
                if (mLiquidazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Liquidazione));
                    mLiquidazione = value;
                    RaiseNotifyPropertyChanged(nameof(Liquidazione));
                }
            }
        }

        /// <summary>
        /// Not refreshed by AggiornaCampi; SetLiquidazioneIva reads it to decide whether to warn
        /// about a non-final previous period, so it must already hold the card's own value.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoriDefinitivi")]
        public Boolean ValoriDefinitivi
        {
            get => mValoriDefinitivi;
            set
            {
                if (mValoriDefinitivi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ValoriDefinitivi));
                    mValoriDefinitivi = value;
                    RaiseNotifyPropertyChanged(nameof(ValoriDefinitivi));
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoTributo")]
        public Decimal ImportoTributo
        {
            get => mImportoTributo;
            set
            {
                if (mImportoTributo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoTributo));
                    mImportoTributo = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoTributo));
                }
            }
        }

        [DataMember]
        [Column(Name = "Interessi")]
        public Decimal Interessi
        {
            get => mInteressi;
            set
            {
                if (mInteressi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Interessi));
                    mInteressi = value;
                    RaiseNotifyPropertyChanged(nameof(Interessi));
                }
            }
        }

        /// <summary>
        /// Copied from the domain object, then raised by the prorata sum in
        /// SetLiquidazioneIvaAttivita; every change should be followed by refreshing
        /// TotaleVisualizzato, as both setters of Totale in this class do.
        /// </summary>
        [DataMember]
        [Column(Name = "Totale")]
        public Decimal Totale
        {
            get => mTotale;
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Totale));
                    mTotale = value;
                    RaiseNotifyPropertyChanged(nameof(Totale));
                }
            }
        }

        [DataMember]
        [Column(Name = "Acconto")]
        public Decimal Acconto
        {
            get => mAcconto;
            set
            {
                if (mAcconto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Acconto));
                    mAcconto = value;
                    RaiseNotifyPropertyChanged(nameof(Acconto));
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoRimborso")]
        public Decimal ImportoRimborso
        {
            get => mImportoRimborso;
            set
            {
                if (mImportoRimborso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoRimborso));
                    mImportoRimborso = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoRimborso));
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoCompensato")]
        public Decimal ImportoCompensato
        {
            get => mImportoCompensato;
            set
            {
                if (mImportoCompensato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoCompensato));
                    mImportoCompensato = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoCompensato));
                }
            }
        }

        /// <summary>
        /// Rounded counterparts of IVAVendite, IVAAcquisti and Liquidazione are copied separately
        /// from the domain object, not derived from the unrounded values here.
        /// </summary>
        [DataMember]
        [Column(Name = "IVAVenditeArr")]
        public Decimal IVAVenditeArrotondata
        {
            get => mIVAVenditeArrotondata;
            set
            {
                if (mIVAVenditeArrotondata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVAVenditeArrotondata));
                    mIVAVenditeArrotondata = value;
                    RaiseNotifyPropertyChanged(nameof(IVAVenditeArrotondata));
                }
            }
        }

        [DataMember]
        [Column(Name = "IVAAcquistiArr")]
        public Decimal IVAAcquistiArrotondata
        {
            get => mIVAAcquistiArrotondata;
            set
            {
                if (mIVAAcquistiArrotondata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVAAcquistiArrotondata));
                    mIVAAcquistiArrotondata = value;
                    RaiseNotifyPropertyChanged(nameof(IVAAcquistiArrotondata));
                }
            }
        }

        /// <summary>
        /// Receives the same prorata sum as Liquidazione in SetLiquidazioneIvaAttivita, so both
        /// move together.
        /// </summary>
        [DataMember]
        [Column(Name = "IVALiquidazioneArr")]
        public Decimal IVALiquidazioneArrotondata
        {
            get => mIVALiquidazioneArrotondata;
            set
            {
                if (mIVALiquidazioneArrotondata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVALiquidazioneArrotondata));
                    mIVALiquidazioneArrotondata = value;
                    RaiseNotifyPropertyChanged(nameof(IVALiquidazioneArrotondata));
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVersamento")]
        public Int32 IdVersamento
        {
            get => mIdVersamento;
            set
            {
                if (mIdVersamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdVersamento));
                    mIdVersamento = value;
                    RaiseNotifyPropertyChanged(nameof(IdVersamento));
                }
            }
        }

        [DataMember]
        [Column(Name = "IdLiquidazione")]
        public Int32 IdLiquidazione
        {
            get => mIdLiquidazione;
            set
            {
                if (mIdLiquidazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdLiquidazione));
                    mIdLiquidazione = value;
                    RaiseNotifyPropertyChanged(nameof(IdLiquidazione));
                }
            }
        }

        [DataMember]
        [Column(Name = "InteressiCalcolati")]
        public Decimal InteressiCalcolati
        {
            get => mInteressiCalcolati;
            set
            {
                if (mInteressiCalcolati != value)
                {
                    RaiseNotifyPropertyChanging(nameof(InteressiCalcolati));
                    mInteressiCalcolati = value;
                    RaiseNotifyPropertyChanged(nameof(InteressiCalcolati));
                }
            }
        }

        [DataMember]
        [Column(Name = "CreditoAnnoPrec")]
        public Decimal CreditoAnnoPrecedente
        {
            get => mCreditoAnnoPrecedente;
            set
            {
                if (mCreditoAnnoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CreditoAnnoPrecedente));
                    mCreditoAnnoPrecedente = value;
                    RaiseNotifyPropertyChanged(nameof(CreditoAnnoPrecedente));
                }
            }
        }

        /// <summary>
        /// Column name differs from the property name; AggiornaCampi sets it to the absolute value
        /// of RiportoPeriodoPrecedente, e.g. -250 becomes 250.
        /// </summary>
        [DataMember]
        [Column(Name = "CreditoPeriodoPrecVisualizzato")]
        public Decimal RiportoPeriodoPrecedenteVisualizzato
        {
            get => mRiportoPeriodoPrecedenteVisualizzato;
            set
            {
                if (mRiportoPeriodoPrecedenteVisualizzato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RiportoPeriodoPrecedenteVisualizzato));
                    mRiportoPeriodoPrecedenteVisualizzato = value;
                    RaiseNotifyPropertyChanged(nameof(RiportoPeriodoPrecedenteVisualizzato));
                }
            }
        }

        [DataMember]
        [Column(Name = "TotaleParziale")]
        public Decimal TotaleParziale
        {
            get => mTotaleParziale;
            set
            {
                if (mTotaleParziale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleParziale));
                    mTotaleParziale = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleParziale));
                }
            }
        }

        [DataMember]
        [Column(Name = "AccontoMetodoAnalitico")]
        public Boolean AccontoMetodoAnalitico
        {
            get => mAccontoMetodoAnalitico;
            set
            {
                if (mAccontoMetodoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AccontoMetodoAnalitico));
                    mAccontoMetodoAnalitico = value;
                    RaiseNotifyPropertyChanged(nameof(AccontoMetodoAnalitico));
                }
            }
        }

        /// <summary>
        /// Copied from the domain object's PercentualeProrata; SetLiquidazioneIvaAttivita also
        /// copies each activity's percentage into its row but does not change this value.
        /// </summary>
        [DataMember]
        [Column(Name = "PercProrata")]
        public Decimal PercProrata
        {
            get => mPercProrata;
            set
            {
                if (mPercProrata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PercProrata));
                    mPercProrata = value;
                    RaiseNotifyPropertyChanged(nameof(PercProrata));
                }
            }
        }

        /// <summary>
        /// Copied only when GestioneAttivitaSeparate is false; otherwise AggiornaCampi leaves the
        /// value it held before.
        /// </summary>
        [DataMember]
        [Column(Name = "CreditoMargine")]
        public Decimal CreditoMargine
        {
            get => mCreditoMargine;
            set
            {
                if (mCreditoMargine != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CreditoMargine));
                    mCreditoMargine = value;
                    RaiseNotifyPropertyChanged(nameof(CreditoMargine));
                }
            }
        }

        [DataMember]
        [Column(Name = "IVAMargineGlobale")]
        public Decimal IVAMargineGlobale
        {
            get => mIVAMargineGlobale;
            set
            {
                if (mIVAMargineGlobale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVAMargineGlobale));
                    mIVAMargineGlobale = value;
                    RaiseNotifyPropertyChanged(nameof(IVAMargineGlobale));
                }
            }
        }

        /// <summary>
        /// Auto-property with no change notification and no initial value;
        /// SetLiquidazioneIvaAttivita clears and refills it, so it must be non-null by then.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaLiquidazioneAttivita> RigheLiquidazioneAttivita { get; set; }

        /// <summary>
        /// This property and IVACreditoSplitPayment are copied in AggiornaCampi and serialized, but
        /// carry no Column attribute.
        /// </summary>
        [DataMember]
        public Decimal IVASplitPayment
        {
            get => mIVASplitPayment;
            set
            {
                if (mIVASplitPayment != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVASplitPayment));
                    mIVASplitPayment = value;
                    RaiseNotifyPropertyChanged(nameof(IVASplitPayment));
                }
            }
        }

        [DataMember]
        public Decimal IVACreditoSplitPayment
        {
            get => mIVACreditoSplitPayment;
            set
            {
                if (mIVACreditoSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IVACreditoSplitPayment));
                    mIVACreditoSplitPayment = value;
                    RaiseNotifyPropertyChanged(nameof(IVACreditoSplitPayment));
                }
            }
        }

        #endregion CAMPI PERSISTENTI

        #region CAMPI SUL MODELLO VISUALE

        /// <summary>
        /// Absolute value of Totale, e.g. Totale -120 gives 120; the credit or debit side is
        /// exposed through TotaleACredito instead.
        /// </summary>
        private Decimal mTotaleVisualizzato;
        [DataMember]
        public Decimal TotaleVisualizzato
        {
            get => mTotaleVisualizzato;
            set
            {
                if (mTotaleVisualizzato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleVisualizzato));
                    mTotaleVisualizzato = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleVisualizzato));
                }
            }
        }

        /// <summary>
        /// Not assigned by any method in this class.
        /// </summary>
        private Decimal mTotaleParzialeVisualizzato;
        [DataMember]
        public Decimal TotaleParzialeVisualizzato
        {
            get => mTotaleParzialeVisualizzato;
            set
            {
                if (mTotaleParzialeVisualizzato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleParzialeVisualizzato));
                    mTotaleParzialeVisualizzato = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleParzialeVisualizzato));
                }
            }
        }

        private Decimal mImportoSogliaMinima;
        [DataMember]
        public Decimal ImportoSogliaMinima
        {
            get => mImportoSogliaMinima;
            set
            {
                if (mImportoSogliaMinima != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoSogliaMinima));
                    mImportoSogliaMinima = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoSogliaMinima));
                }
            }
        }

        /// <summary>
        /// View-only amount with no Column attribute; not assigned by any method in this class.
        /// </summary>
        private Decimal mTotaleCreditoAnnoPrecUsato;
        [DataMember]
        public Decimal TotaleCreditoAnnoPrecUsato
        {
            get => mTotaleCreditoAnnoPrecUsato;
            set
            {
                if (mTotaleCreditoAnnoPrecUsato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleCreditoAnnoPrecUsato));
                    mTotaleCreditoAnnoPrecUsato = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleCreditoAnnoPrecUsato));
                }
            }
        }

        private Decimal mPercentualeInteressiTrimestrali;
        [DataMember]
        public Decimal PercentualeInteressiTrimestrali
        {
            get => mPercentualeInteressiTrimestrali;
            set
            {
                if (mPercentualeInteressiTrimestrali != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PercentualeInteressiTrimestrali));
                    mPercentualeInteressiTrimestrali = value;
                    RaiseNotifyPropertyChanged(nameof(PercentualeInteressiTrimestrali));
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning the same list instance raises no notification;
        /// SetLiquidazioneIva always installs a new list, and anyone holding the old reference
        /// keeps the old warnings.
        /// </summary>
        private MessageList mMessaggi;
        [DataMember]
        public MessageList Messaggi
        {
            get => mMessaggi;
            set
            {
                if (!ReferenceEquals(mMessaggi, value))
                {
                    RaiseNotifyPropertyChanging(nameof(Messaggi));
                    mMessaggi = value;
                    RaiseNotifyPropertyChanged(nameof(Messaggi));
                }
            }
        }

        /// <summary>
        /// None of the TipoSaldo properties except TipoSaldoTotaleParziale is assigned in this
        /// class.
        /// </summary>
        private TipoSaldo mTipoSaldoTotale;
        [DataMember]
        public TipoSaldo TipoSaldoTotale
        {
            get => mTipoSaldoTotale;
            set
            {
                if (mTipoSaldoTotale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSaldoTotale));
                    mTipoSaldoTotale = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSaldoTotale));
                }
            }
        }

        /// <summary>
        /// Set by AggiornaLabelImporti from the sign of TotaleParziale.
        /// </summary>
        private TipoSaldo mTipoSaldoTotaleParziale;
        [DataMember]
        public TipoSaldo TipoSaldoTotaleParziale
        {
            get => mTipoSaldoTotaleParziale;
            set
            {
                if (mTipoSaldoTotaleParziale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSaldoTotaleParziale));
                    mTipoSaldoTotaleParziale = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSaldoTotaleParziale));
                }
            }
        }

        private TipoSaldo mTipoSaldoPeriodoPrecedente;
        [DataMember]
        public TipoSaldo TipoSaldoPeriodoPrecedente
        {
            get => mTipoSaldoPeriodoPrecedente;
            set
            {
                if (mTipoSaldoPeriodoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSaldoPeriodoPrecedente));
                    mTipoSaldoPeriodoPrecedente = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSaldoPeriodoPrecedente));
                }
            }
        }

        private TipoSaldo mTipoSaldoTotaleParzialeArrotondato;
        [DataMember]
        public TipoSaldo TipoSaldoTotaleParzialeArrotondato
        {
            get => mTipoSaldoTotaleParzialeArrotondato;
            set
            {
                if (mTipoSaldoTotaleParzialeArrotondato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSaldoTotaleParzialeArrotondato));
                    mTipoSaldoTotaleParzialeArrotondato = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSaldoTotaleParzialeArrotondato));
                }
            }
        }

        /// <summary>
        /// Copied from the domain object at the start of AggiornaCampi and tested right afterwards
        /// in SetLiquidazioneIva to raise the previous-period warning.
        /// </summary>
        private Boolean mPeriodoPrecedenteDefinitivo;
        [DataMember]
        public Boolean PeriodoPrecedenteDefinitivo
        {
            get => mPeriodoPrecedenteDefinitivo;
            set
            {
                if (mPeriodoPrecedenteDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PeriodoPrecedenteDefinitivo));
                    mPeriodoPrecedenteDefinitivo = value;
                    RaiseNotifyPropertyChanged(nameof(PeriodoPrecedenteDefinitivo));
                }
            }
        }

        private Decimal mCreditoAnnoPrecUtilizzatoSalvato;
        [DataMember]
        public Decimal CreditoAnnoPrecUtilizzatoSalvato
        {
            get => mCreditoAnnoPrecUtilizzatoSalvato;
            set
            {
                if (mCreditoAnnoPrecUtilizzatoSalvato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CreditoAnnoPrecUtilizzatoSalvato));
                    mCreditoAnnoPrecUtilizzatoSalvato = value;
                    RaiseNotifyPropertyChanged(nameof(CreditoAnnoPrecUtilizzatoSalvato));
                }
            }
        }

        /// <summary>
        /// Not read or written by any method in this class.
        /// </summary>
        private TipoLiquidazioneIva mTipoLiquidazioneIva;
        [DataMember]
        public TipoLiquidazioneIva TipoLiquidazioneIva
        {
            get => mTipoLiquidazioneIva;
            set
            {
                if (mTipoLiquidazioneIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoLiquidazioneIva));
                    mTipoLiquidazioneIva = value;
                    RaiseNotifyPropertyChanged(nameof(TipoLiquidazioneIva));
                }
            }
        }

        /// <summary>
        /// Read by AggiornaCampi, so it must be set before SetLiquidazioneIva to choose between
        /// zeroing IVAVentilazione and copying the ventilazione and margin amounts.
        /// </summary>
        private Boolean mGestioneAttivitaSeparate;
        [DataMember]
        public Boolean GestioneAttivitaSeparate
        {
            get => mGestioneAttivitaSeparate;
            set
            {
                if (mGestioneAttivitaSeparate != value)
                {
                    RaiseNotifyPropertyChanging(nameof(GestioneAttivitaSeparate));
                    mGestioneAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged(nameof(GestioneAttivitaSeparate));
                }
            }
        }

        /// <summary>
        /// Computed from Liquidazione on every read, so zero counts as credit; assignments through
        /// the protected setter have no effect.
        /// </summary>
        public Boolean LiquidazioneACredito
        {
            get => Liquidazione <= 0;
            protected set { }
        }

        /// <summary>
        /// Computed from Totale on every read, zero counting as credit, and therefore follows the
        /// prorata adjustment made by SetLiquidazioneIvaAttivita without a separate refresh.
        /// </summary>
        public Boolean TotaleACredito
        {
            get => Totale <= 0;
            protected set { }
        }

        #endregion CAMPI SUL MODELLO VISUALE

        #region CAMPI DI DOMINIO

        /// <summary>
        /// Not read or written by any method in this class.
        /// </summary>
        private bool mCancellaRegistrazione;
        [DataMember]
        public Boolean CancellaRegistrazione
        {
            get { return mCancellaRegistrazione; }
            set
            {
                if (mCancellaRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CancellaRegistrazione));
                    mCancellaRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(CancellaRegistrazione));
                }
            }
        }

        /// <summary>
        /// Source of every amount copied by AggiornaCampi; assigned only through
        /// SetLiquidazioneIva, and must be non-null before AggiornaCampi runs.
        /// </summary>
        [DataMember]
        public LiquidazioneIva LiquidazioneIvaEDI { get; protected set; }

        /// <summary>
        /// Replaced on each SetLiquidazioneIvaAttivita call with the list passed in, which is then
        /// iterated to build the rows.
        /// </summary>
        [DataMember]
        public List<LiquidazioneIvaAttivita> LiquidazioneIvaAttivitaEDI { get; protected set; }

        /// <summary>
        /// Assigned only by SetValutaBase and not read by any method in this class.
        /// </summary>
        [DataMember]
        public Valuta ValutaBaseEDI { get; protected set; }

        #endregion CAMPI DI DOMINIO

        #region METODI

        protected override void OnIsValid(MessageList messageList)
        {
            //Non controlliamo quando verificato nel metodo base.
        }

        /// <summary>
        /// Copies the stored domain object's amounts into the properties; LiquidazioneIvaEDI must
        /// be non-null. RiportoPeriodoPrecedente and Totale are written before their absolute-value
        /// mirrors so the mirrors see the new values. Fields such as IVACorrispettivi, Interessi
        /// and ValoriDefinitivi are not copied.
        /// </summary>
        protected virtual void AggiornaCampi()
        {
            PeriodoPrecedenteDefinitivo = LiquidazioneIvaEDI.PeriodoPrecedenteDefinitivo;
            RiportoPeriodoPrecedente = LiquidazioneIvaEDI.RiportoPeriodoPrecedente;
            RiportoPeriodoPrecedenteVisualizzato = Math.Abs(RiportoPeriodoPrecedente);

            IVAAcquisti = LiquidazioneIvaEDI.IVAAcquisti;
            IVAAcquistiArrotondata = LiquidazioneIvaEDI.IVAAcquistiArrotondata;

            IVAProrata = LiquidazioneIvaEDI.IVAProrata;
            PercProrata = LiquidazioneIvaEDI.PercentualeProrata;

            IVAVendite = LiquidazioneIvaEDI.IVAVendite;
            IVAVenditeArrotondata = LiquidazioneIvaEDI.IVAVenditeArrotondata;

            IVASplitPayment = LiquidazioneIvaEDI.IVASplitPayment;
            IVACreditoSplitPayment = LiquidazioneIvaEDI.IVACreditoSplitPayment;

            Liquidazione = LiquidazioneIvaEDI.Liquidazione;
            IVALiquidazioneArrotondata = LiquidazioneIvaEDI.IVALiquidazioneArrotondata;

            //Non vengono visualizzate le compensazioni perchè non sono gestite quando ci sono dei versamenti per attività
            if (GestioneAttivitaSeparate)
            {
                // With separate activity handling, ventilazione starts from zero here and
                // SetLiquidazioneIvaAttivita later adds the per-activity sum; margin fields are
                // left untouched in this branch.
                IVAVentilazione = 0;
            }
            else
            {
                IVAVentilazione = LiquidazioneIvaEDI.IVAVentilazione;
                IVAMargineGlobale = LiquidazioneIvaEDI.IvaAlMargineGlobaleDebito;
                CreditoMargine = LiquidazioneIvaEDI.CreditoMargine;
            }

            Acconto = LiquidazioneIvaEDI.Acconto;
            ImportoTributo = LiquidazioneIvaEDI.ImportoTributo;

            Totale = LiquidazioneIvaEDI.Totale;
            // Mirror refreshed after Totale so it reflects the copied value, not the previous one.
            TotaleVisualizzato = Math.Abs(Totale);
        }

        /// <summary>
        /// Empty hook that derived classes override to recompute amounts; it runs before the labels
        /// are refreshed in RicalcolaImportiIva.
        /// </summary>
        protected virtual void RicalcolaImportiSpecializzata()
        {
        }

        /// <summary>
        /// The order matters: the hook runs first so AggiornaLabelImporti reads the recalculated
        /// TotaleParziale.
        /// </summary>
        public void RicalcolaImportiIva()
        {
            RicalcolaImportiSpecializzata();
            AggiornaLabelImporti();
        }

        /// <summary>
        /// aggiorna le label degli importi
        /// </summary>
        public virtual void AggiornaLabelImporti()
        {
            // Only a strictly positive value is Debito: TotaleParziale 50 gives Debito, while 0
            // and -30 both give Credito.
            TipoSaldoTotaleParziale = TotaleParziale > 0 ? TipoSaldo.Debito : TipoSaldo.Credito;
        }

        /// <summary>
        /// Entry point for loading a settlement: resets Messaggi, stores the domain object, and
        /// either stops with a warning or copies the amounts and checks the previous period. A null
        /// argument fails at the Ricalcolato check because the object is dereferenced there.
        /// </summary>
        public virtual void SetLiquidazioneIva(LiquidazioneIva liquidazioneIva)
        {
            Messaggi = new MessageList();

            LiquidazioneIvaEDI = liquidazioneIva;

            // When the domain object is not recalculated and the card's state is None, a warning
            // that a settlement already exists for the period is added and the method returns;
            // LiquidazioneIvaEDI is already replaced but no amounts are copied.
            if ((!LiquidazioneIvaEDI.Ricalcolato) && (EntityState == CardEntityState.None))
            {
                Messaggi.Add(new MessageItem(@"Per il periodo selezionato esiste già una liquidazione", -1, MessageType.Warning));
                return;
            }

            AggiornaCampi();

            // PeriodoPrecedenteDefinitivo has just been refreshed by AggiornaCampi, while
            // ValoriDefinitivi keeps the card's own value; the warning appears only when both are
            // false, and the amounts stay loaded.
            if (!PeriodoPrecedenteDefinitivo && !ValoriDefinitivi)
            {
                Messaggi.Add(new MessageItem(@"Il periodo precedente non è stato liquidato in definitivo. La liquidazione potrebbe contenere dati non significativi", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Rebuilds the per-activity rows and folds their prorata and ventilazione sums into the
        /// overall totals. Those totals are adjusted by addition, so it must run after
        /// SetLiquidazioneIva has loaded them, and each further call adds the sums again. A null
        /// list fails in the foreach; an empty list leaves Totale, Liquidazione and ventilazione
        /// unchanged but sets IVAProrata to 0.
        /// </summary>
        public virtual void SetLiquidazioneIvaAttivita(List<LiquidazioneIvaAttivita> liquidazioneIvaAttivita)
        {
            LiquidazioneIvaAttivitaEDI = liquidazioneIvaAttivita;

            // Cleared first so a reload replaces the previous rows instead of appending to them.
            RigheLiquidazioneAttivita.Clear();

            Decimal ivaProRata = 0;
            Decimal creditoMargine = 0;

            foreach (var item in LiquidazioneIvaAttivitaEDI)
            {
                // The row is built from the collection itself and is added with Add only after
                // every field has been filled.
                RigaLiquidazioneAttivita row = RigheLiquidazioneAttivita.CreateRow();

                row.IdLiquidazione = item.IdLiquidazione;
                row.Anno = item.Anno;
                row.Periodo = item.Periodo;
                row.CodAttivita = item.CodAttivita;
                row.IvaVendite = item.IVAVendite;
                row.IvaCorrispettivi = item.IVACorrispettivi;
                row.IvaVentilazione = item.IVAVentilazione;
                row.IvaAcquisti = item.IVAAcquisti;
                row.PercProrata = item.PercentualeProrata;
                row.IVAProrata = item.IVAProRata;
                row.Liquidazione = item.Liquidazione;
                row.Acconto = item.Acconto;
                row.LinkAcconto = item.LinkAcconto;
                row.IvaVenditeArr = item.IVAVenditeArrotondata;
                row.IvaAcquistiArr = item.IVAAcquistiArrotondata;
                row.IvaLiquidazioneArr = item.IVALiquidazioneArrotondata;
                row.ImpostaCreditoAccontoAnalitico = item.ImpostaCreditoAccontoAnalitico;
                row.ImpostaDebitoAccontoAnalitico = item.ImpostaDebitoAccontoAnalitico;
                row.DDTEmessiNonFatturati = item.DDTEmessiNonFatturati;
                row.IVAProrataProv = item.IVAProrataProv;
                row.ConguaglioProRata = item.ConguaglioProrata;
                row.RiportoPrec = item.RiportoPeriodoPrecedente;
                row.Descrizione = item.Descrizione;

                // Only a negative activity result is labelled Credito; zero is labelled Debito,
                // e.g. -10 gives Credito and 0 gives Debito.
                if (item.Liquidazione < 0)
                    row.Saldo = @"Credito";
                else
                    row.Saldo = @"Debito";

                //Aggiorniamo le variabili che ci permettono di aggiornare la liquidazione complessiva se in presenza di prorata e margine
                ivaProRata += row.IVAProrata;
                // Accumulates each row's IvaVentilazione, which is later added to IVAVentilazione,
                // not to CreditoMargine.
                creditoMargine += row.IvaVentilazione;

                RigheLiquidazioneAttivita.Add(row);
            }

            //Aggiorniamo i campi complessivi
            IVAProrata = ivaProRata;
            // Worked example: Totale 1000 with rows whose IVAProrata are 30 and 20 gives
            // ivaProRata 50, so Totale becomes 1050 and Liquidazione and
            // IVALiquidazioneArrotondata each rise by 50.
            Totale = Totale + ivaProRata;
            Liquidazione = Liquidazione + ivaProRata;
            IVALiquidazioneArrotondata = IVALiquidazioneArrotondata + ivaProRata;
            // Adds the summed row ventilazione onto the value left by AggiornaCampi, which is 0
            // when GestioneAttivitaSeparate is true.
            IVAVentilazione = IVAVentilazione + creditoMargine;

            // Refreshed because Totale has just changed; TotaleParziale and its label are not
            // touched here.
            TotaleVisualizzato = Math.Abs(Totale);
        }

        /// <summary>
        /// Only stores the currency object; no amount in this class is converted with it.
        /// </summary>
        public void SetValutaBase(Valuta valutaBaseEDI)
        {
            ValutaBaseEDI = valutaBaseEDI;
        }

        #endregion METODI
    }
}
