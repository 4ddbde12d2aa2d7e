/*
 * Models a VAT settlement payment: year and period, settlement type, bank rows with their tax
 * rows, settlement, interest and total amounts, and the settings for automatic accounting entries.
 * Property setters share one pattern, raising changing and changed with the property name only
 * when the value differs. A caller sets the base currency with SetValutaBase before calling
 * SetLiquidazioneIva, which rounds the interest with that currency and stores the total.
 * AggiornaTipoLiquidazione derives the settlement type from Periodo, and OnIsValid reports period,
 * credit and missing-date problems as warnings in the supplied message list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entità che prevede tutto ciò che riguarda la parte di Liquidazione IVA
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VersamentiIvaEntity : AbstractCardEntity
    {

        /// <summary>
        /// Backing fields for the first three properties, declared together here instead of beside
        /// each property.
        /// </summary>
        string mCommentoRegAutomatica;
        string mCausaleRegAutomatica;
        int mIdDocumentoCollegato;

        /// <summary>
        /// Costruttore
        /// </summary>
        public VersamentiIvaEntity()
        {
            // The dictionary starts empty so entries can be added without a null check;
            // RigheVersamenti and Messaggi are not created here and stay null until assigned.
            // DataContractSerializer does not run constructors, so a deserialized instance gets
            // this dictionary only from the serialized data.
            ParametriIvaTrimestrali = new Dictionary<short, bool>();
        }

        #region Properties
        
        /// <summary>
        /// Comento della registrazione automatica da inserire
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string CommentoRegAutomatica
        {
            // StringLen(50) is metadata only; the setter itself accepts a string of any length.
            get { return mCommentoRegAutomatica; }
            set
            {
                // Ordinal comparison; going from null to an empty string counts as a change.
                if (mCommentoRegAutomatica != value)
                {
                    RaiseNotifyPropertyChanging("CommentoRegAutomatica");
                    mCommentoRegAutomatica = value;
                    RaiseNotifyPropertyChanged("CommentoRegAutomatica");
                }
            }
        }

        /// <summary>
        /// Causale della registrazione automatica da inserire
        /// </summary>
        [DataMember]
        public string CausaleRegAutomatica
        {
            get { return mCausaleRegAutomatica; }
            set
            {
                if (mCausaleRegAutomatica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleRegAutomatica");
                    mCausaleRegAutomatica = value;
                    RaiseNotifyPropertyChanged("CausaleRegAutomatica");
                }
            }
        }

        /// <summary>
        /// Documento collegato a cui fa riferimento questa registrazione
        /// </summary>
        [DataMember]
        [Column(Name = "IdLink")]
        public int IdDocumentoCollegato
        {
            // Stored under the column IdLink, although the property is named IdDocumentoCollegato.
            get { return mIdDocumentoCollegato; }
            set
            {
                if (mIdDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoCollegato");
                    mIdDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("IdDocumentoCollegato");
                }
            }
        }

        /// <summary>
        /// Genera and the following settings carry no Column attribute, unlike the key and period
        /// properties.
        /// </summary>
        bool mGenera;
        /// <summary>
        /// Se true genera le registrazioni in contabilità
        /// </summary>
        [DataMember]
        public bool Genera
        {
            get { return mGenera; }
            set
            {
                if (mGenera != value)
                {
                    RaiseNotifyPropertyChanging("Genera");
                    mGenera = value;
                    RaiseNotifyPropertyChanged("Genera");
                }
            }
        }

        bool mRegAutomaticheAbilitate;
        /// <summary>
        /// Se true le registrazioni automatiche in contabilità sono abilitate
        /// da consentire in inserimento
        /// </summary>
        [DataMember]
        public bool RegAutomaticheAbilitate
        {
            get { return mRegAutomaticheAbilitate; }
            set
            {
                if (mRegAutomaticheAbilitate != value)
                {
                    RaiseNotifyPropertyChanging("RegAutomaticheAbilitate");
                    mRegAutomaticheAbilitate = value;
                    RaiseNotifyPropertyChanged("RegAutomaticheAbilitate");
                }
            }
        }

        string mSezionaleRegistrazioni;
        /// <summary>
        /// Sezionale da utilizzare per le registrazioni
        /// da consentire in inserimento
        /// </summary>
        [DataMember]
        public string SezionaleRegistrazioni
        {
            get { return mSezionaleRegistrazioni; }
            set
            {
                if (mSezionaleRegistrazioni != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleRegistrazioni");
                    mSezionaleRegistrazioni = value;
                    RaiseNotifyPropertyChanged("SezionaleRegistrazioni");
                }
            }
        }

        string mCodProprietaRegistrazioni;
        /// <summary>
        /// Codice della proprietà gestionale da utilizzare
        /// </summary>
        [DataMember]
        public string CodProprietaRegistrazioni
        {
            get { return mCodProprietaRegistrazioni; }
            set
            {
                if (mCodProprietaRegistrazioni != value)
                {
                    RaiseNotifyPropertyChanging("CodProprietaRegistrazioni");
                    mCodProprietaRegistrazioni = value;
                    RaiseNotifyPropertyChanged("CodProprietaRegistrazioni");
                }
            }
        }


        /// <summary>
        /// Both registration dates default to DateTime.MinValue until assigned.
        /// </summary>
        DateTime mDataRegistrazione;
        /// <summary>
        /// Data di registrazione automatica da utilizzare in contabilità
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        DateTime mDataCompetenzaContabile;
        /// <summary>
        /// Data di competenza contabile
        /// </summary>

        [DataMember]
        public DateTime DataCompetenzaContabile
        {
            get { return mDataCompetenzaContabile; }
            set
            {
                if (mDataCompetenzaContabile != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaContabile");
                    mDataCompetenzaContabile = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaContabile");
                }
            }
        }


        /// <summary>
        /// IdVersamento is the value that RigaBanche and RigaVersamenti carry in their own
        /// IdVersamento properties; nothing in this class copies it into them.
        /// </summary>
        int mIdVersamento;
        /// <summary>
        /// Chiave numerica dell'entità; valore autoincrementale
        /// </summary>
        [DataMember]
        [Column(Name = "IdVersamento")]
        public int IdVersamento
        {
            get { return mIdVersamento; }
            set
            {
                // A key change notifies like any other property; the detail rows are not updated
                // with it.
                if (mIdVersamento != value)
                {
                    RaiseNotifyPropertyChanging("IdVersamento");
                    mIdVersamento = value;
                    RaiseNotifyPropertyChanged("IdVersamento");
                }
            }
        }

        /// <summary>
        /// Anno is marked Required with the title Anno, but the setter itself accepts any short,
        /// including 0.
        /// </summary>
        short mAnno;
        /// <summary>
        /// Anno di riferimento della liquidazione iva
        /// </summary>
        [DataMember]
        [Required(Title = "Anno")]
        [Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Periodo is the value read by AggiornaTipoLiquidazione and by the first check in
        /// OnIsValid, where 0 triggers the missing-period warning.
        /// </summary>
        short mPeriodo;
        /// <summary>
        /// Periodo di riferimento (vedi ListaMesiPerLiquidazioneIva)
        /// </summary>
        [DataMember]
        [Column(Name = "Periodo")]
        public short Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// PeriodoTabellato is set independently of Periodo: no code here keeps them in step. Even
        /// so, OnIsValid attaches its missing-period warning to the PeriodoTabellato field name.
        /// </summary>
        short mPeriodoTabellato;
        /// <summary>
        /// Periodo di riferimento (vedi ListaMesiPerLiquidazioneIva)
        /// </summary>
        [DataMember]
        [Column(Name = "PeriodoTabellato")]
        [Required]
        public short PeriodoTabellato
        {
            get { return mPeriodoTabellato; }
            set
            {
                if (mPeriodoTabellato != value)
                {
                    RaiseNotifyPropertyChanging("PeriodoTabellato");
                    mPeriodoTabellato = value;
                    RaiseNotifyPropertyChanged("PeriodoTabellato");
                }
            }
        }


        /// <summary>
        /// The list pairs each RigaBanche master with its RigaVersamenti details. OnIsValid reads
        /// its Master collection, so the list must be assigned before validation.
        /// </summary>
        ObservableList1N<RigaBanche, RigaVersamenti> mRigheVersamenti;
        /// <summary>
        /// Righe di dettaglio dei movimenti di versamento
        /// </summary>
        [DataMember]
        public ObservableList1N<RigaBanche, RigaVersamenti> RigheVersamenti
        {
            get { return mRigheVersamenti; }
            set
            {
                // Reference comparison: assigning the same list instance raises nothing, while a
                // different list with equal content notifies.
                if (mRigheVersamenti != value)
                {
                    RaiseNotifyPropertyChanging("RigheVersamenti");
                    mRigheVersamenti = value;
                    RaiseNotifyPropertyChanged("RigheVersamenti");
                }
            }
        }

        /// <summary>
        /// Normally set by AggiornaTipoLiquidazione, but the public setter lets callers assign any
        /// value directly.
        /// </summary>
        TipoLiquidazioneIva mTipoLiquidazioneIva;
        /// <summary>
        /// Tipo liquidazione iva
        /// </summary>
        [DataMember]
        public TipoLiquidazioneIva TipoLiquidazioneIva
        {
            get { return mTipoLiquidazioneIva; }
            set
            {
                // Enum comparison on the underlying value, so reassigning the same type raises
                // nothing.
                if (mTipoLiquidazioneIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoLiquidazioneIva");
                    mTipoLiquidazioneIva = value;
                    RaiseNotifyPropertyChanged("TipoLiquidazioneIva");
                }
            }
        }

        /// <summary>
        /// Trimestrale is an independent flag; AggiornaTipoLiquidazione neither reads nor sets it.
        /// </summary>
        bool mTrimestrale;
        ///<summary>
        ///Flag Trimestrale Iva
        ///</summary>
        [DataMember]
        public bool Trimestrale
        {
            get { return mTrimestrale; }
            set
            {
                if (mTrimestrale != value)
                {
                    RaiseNotifyPropertyChanging("Trimestrale");
                    mTrimestrale = value;
                    RaiseNotifyPropertyChanged("Trimestrale");
                }
            }
        }

        #region Dati Del versamento

        /// <summary>
        /// SetLiquidazioneIva stores Liquidazione as given, without rounding; a negative value
        /// makes OnIsValid warn of a credit.
        /// </summary>
        decimal mLiquidazione;
        /// <summary>
        /// Importo di liquidazione
        /// </summary>
        [DataMember]
        public decimal Liquidazione
        {
            get { return mLiquidazione; }
            set
            {
                if (mLiquidazione != value)
                {
                    RaiseNotifyPropertyChanging("Liquidazione");
                    mLiquidazione = value;
                    RaiseNotifyPropertyChanged("Liquidazione");
                }
            }
        }

        /// <summary>
        /// Interessi holds whatever is assigned; only SetLiquidazioneIva rounds it through the base
        /// currency.
        /// </summary>
        decimal mInteressi;
        /// <summary>
        /// Importo di interessi di liquidazione
        /// </summary>
        [DataMember]
        public decimal Interessi
        {
            get { return mInteressi; }
            set
            {
                if (mInteressi != value)
                {
                    RaiseNotifyPropertyChanging("Interessi");
                    mInteressi = value;
                    RaiseNotifyPropertyChanged("Interessi");
                }
            }
        }

        /// <summary>
        /// Totale is computed only in SetLiquidazioneIva; setting Liquidazione or Interessi
        /// directly does not refresh it.
        /// </summary>
        decimal mTotale;
        /// <summary>
        /// Totale del versamento (liquidazione + interessi)
        /// </summary>
        [DataMember]
        public decimal Totale
        {
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// OnIsValid does not fill this list; it writes to the list passed to it.
        /// </summary>
        MessageList mMessaggi;
        /// <summary>
        /// Eventuali messaggi di errore.
        /// </summary>
        [DataMember]
        public MessageList Messaggi
        {
            get { return mMessaggi; }
            set
            {
                if (mMessaggi != value)
                {
                    RaiseNotifyPropertyChanging("Messaggi");
                    mMessaggi = value;
                    RaiseNotifyPropertyChanged("Messaggi");
                }
            }
        }

        /// <summary>
        /// Parametri iva trimestrali per periodo
        /// </summary>
        [DataMember]
        public Dictionary<short, bool> ParametriIvaTrimestrali { get; set; }

        /// <summary>
        /// Chiusura iva
        /// </summary>
        [DataMember]
        public ChiusuraIva ChiusuraIva { get; set; }



        /// <summary>
        /// Valuta di base (impostata tramite SetValutaBase)
        /// </summary>
        [DataMember]
        public Valuta ValutaBaseEDI { get; private set; }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Validazione
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Every check here adds a warning rather than an error, and the checks are
            // independent, so one call can add up to three messages.
            if (Periodo == 0)
            {
                messageList.Add(new MessageItem("E' necessario impostare un periodo", -1, "PeriodoTabellato", MessageType.Warning));
            }

            // Zero passes; only a strictly negative amount, for example -150.00, adds the credit
            // warning.
            if (Liquidazione < 0.0M)
            {
                messageList.Add(new MessageItem("La liquidazione per il periodo selezionato risulta a Credito", -1, MessageType.Warning));
            }

            // Counts bank rows whose DataVersamento equals DBHelper.NullDateValue. With three rows
            // of which one has that date, the count is 1 and the warning is added once, not once
            // per row. An empty Master yields 0 and no message.
            int numRigheNoData =(from m in RigheVersamenti.Master where m.DataVersamento == DBHelper.NullDateValue select m).Count();
            if (numRigheNoData != 0)
            {
                messageList.Add(new MessageItem("Impostare la data versamento su tutte le righe banca", -1, MessageType.Warning));
            }

        }
        /// <summary>
        /// si occupa di aggiornare il tipo di liquidazione in base
        /// ai periodi
        /// </summary>
        public void AggiornaTipoLiquidazione()
        {
            // Only Periodo is read: 13 yields PrimoTrimestre, 14 yields SecondoTrimestre, and
            // every other value, including 0, falls to Altro.
            switch (this.Periodo)
            {
                case 13:
                    this.TipoLiquidazioneIva = TipoLiquidazioneIva.PrimoTrimestre;
                    break;
                case 14:
                    this.TipoLiquidazioneIva = TipoLiquidazioneIva.SecondoTrimestre;
                    break;
                // Altro also replaces any earlier quarterly type, so calling this after Periodo
                // changes from 13 to 5 resets the type.
                default:
                    this.TipoLiquidazioneIva = TipoLiquidazioneIva.Altro;
                    break;
            }
        }

        /// <summary>
        ///  imposta la valuta di base utilizzata per gli arrotondamenti.
        /// </summary>
        /// <param name="valutaBaseEDI"></param>
        public void SetValutaBase(Valuta valutaBaseEDI)
        {
            // Stores the currency that SetLiquidazioneIva uses for rounding; with the private
            // setter, this method is the only public way to assign it.
            ValutaBaseEDI = valutaBaseEDI;
        }


        /// <summary>
        /// Expects the settlement amount already rounded by the caller and rounds only the
        /// interest. SetValutaBase must have been called first, since ValutaBaseEDI is dereferenced
        /// here.
        /// </summary>
        public void SetLiquidazioneIva(decimal importoLiquidazioneArrotondato, decimal importoInteressi)
        {
            Liquidazione = importoLiquidazioneArrotondato;
            // Interest is rounded before the total is formed, so the total uses the rounded value:
            // with 200.00 and an interest of 1.237 that Arrotonda turns into 1.24, Totale is
            // 201.24.
            Interessi = ValutaBaseEDI.Arrotonda(importoInteressi);
            // Reads back the two properties just set, so the total equals exactly what is stored.
            this.Totale = this.Liquidazione + this.Interessi;
        }

        


        #endregion

    }
}
