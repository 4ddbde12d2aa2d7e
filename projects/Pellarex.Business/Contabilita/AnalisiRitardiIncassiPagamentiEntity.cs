/*
 * Holds the filters and results of the analysis of late collections and payments: the document
 * date range, the calculation date, the party, the exclusion and cost filters, and the output
 * tables and selection lists, all exposed as data members. OnIsValid requires both document dates
 * and reports either one combined error or one error for the missing date.
 * SetParametriAziendaContabili copies the passive rate percentage from the company accounting
 * parameters into PercentualeTassoPassivo. Field-backed properties raise a changing and a changed
 * notification only when the value really changes; the trailing auto-properties CodEsercizio,
 * ListaTipologia, ListaContiCliente, ListaContiFornitore and ListaConti raise none.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
#endregion


namespace Pellarex.Contabilita
{
    #region Class AnalisiRitardiIncassiPagamentiEntity

    /// <summary>
    /// Entità di tipo AbstractDataViewEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AnalisiRitardiIncassiPagamentiEntity : AbstractDataViewEntity
    {
        #region Constructors

        /// <summary>
        /// Inizializza una nuova istanza della classe AnalisiRitardiIncassiPagamentiEntity.
        /// </summary>
        public AnalisiRitardiIncassiPagamentiEntity()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Override per la gestione delle regole di validazione dell'entità.
        /// </summary>
        /// <param name="messageList">Lista dei messaggi di errore.</param>
        protected override void OnIsValid(MessageList messageList)
        {
            #region + Controlli +
            // When both dates are missing, a single combined message is added and the method
            // returns at once, so the two individual checks below never add a second and third
            // message for the same input. Example: both unset gives one error; only ADataDocumento
            // unset skips this block and gives one error tagged ADataElaborazione.
            if (DBHelper.IsNullDate(DaDataDocumento) && DBHelper.IsNullDate(ADataDocumento))
            {
                messageList.Add(new MessageItem("Impostare sia la data inizio che la data fine elaborazione", -1, MessageType.Error, "DaDataElaborazione"));
                return;
            }
            // Reached only when at least one date is set, so at most one of these two messages can
            // be added.
            if (DBHelper.IsNullDate(DaDataDocumento))
                messageList.Add(new MessageItem("Impostare la data di inizio elaborazione", -1, MessageType.Error, "DaDataElaborazione"));
            if (DBHelper.IsNullDate(ADataDocumento))
                messageList.Add(new MessageItem("Impostare la data di fine elaborazione", -1, MessageType.Error, "ADataElaborazione"));
            #endregion
        }

        /// <summary>
        /// Overwrites PercentualeTassoPassivo with the company's PercTassoPassivo through the
        /// setter; aziendaContabili is dereferenced without a null check.
        /// </summary>
        public void SetParametriAziendaContabili(ParametriAziendaContabili aziendaContabili)
        {
            PercentualeTassoPassivo = aziendaContabili.PercTassoPassivo;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Ottiene o imposta il campo mTipoAnalisiRitardo
        /// </summary>
        [DataMember]
        public TipoAnalisiRitardo TipoAnalisiRitardo
        {
            get { return mTipoAnalisiRitardo; }
            set
            {
                // Same guard as every field-backed property here: assigning the current value
                // raises nothing; otherwise the changing notification precedes the assignment and
                // the changed notification follows it.
                if (mTipoAnalisiRitardo != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnalisiRitardo");
                    mTipoAnalisiRitardo = value;
                    RaiseNotifyPropertyChanged("TipoAnalisiRitardo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo DaDataDocumento
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = default(DynamicDateValues))]
        public DateTime DaDataDocumento
        {
            // The backing field is mDaDataDocumennto, while the notifications name the property
            // DaDataDocumento.
            get { return mDaDataDocumennto; }
            set
            {
                if (mDaDataDocumennto != value)
                {
                    RaiseNotifyPropertyChanging("DaDataDocumento");
                    mDaDataDocumennto = value;
                    RaiseNotifyPropertyChanged("DaDataDocumento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo ADataDocumento
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = default(DynamicDateValues))]
        public DateTime ADataDocumento
        {
            // OnIsValid checks this value with DBHelper.IsNullDate and reports it under the
            // ADataElaborazione key.
            get { return mADataDocumento; }
            set
            {
                if (mADataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("ADataDocumento");
                    mADataDocumento = value;
                    RaiseNotifyPropertyChanged("ADataDocumento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo DataCalcolo
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue=DynamicDateValues.Yesterday)]
        public DateTime DataCalcolo
        {
            // Unlike the two document dates, whose DynamicDate default is the enum's default
            // value, DataCalcolo declares DynamicDateValues.Yesterday as its default.
            get { return mDataCalcolo; }
            set
            {
                if (mDataCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo IdAnagrafica
        /// </summary>
        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set	
            {
                // An int with no range check; zero, the field default, is stored and compared like
                // any other value.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo EscludiApertureNoteCredito
        /// </summary>
        [DataMember]
        public bool EscludiApertureNoteCredito
        {
            get { return mEscludiApertureNoteCredito; }
            set 
            {
                // Starts false; only a switch between true and false raises notifications.
                if (mEscludiApertureNoteCredito != value)
                {
                    RaiseNotifyPropertyChanging("EscludiApertureNoteCredito");
                    mEscludiApertureNoteCredito = value;
                    RaiseNotifyPropertyChanged("EscludiApertureNoteCredito");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo EscludiAnagraficaNoGGRitardo
        /// </summary>
        [DataMember]
        public bool EscludiAnagraficaNoGGRitardo
        {
            get { return mEscludiAnagraficaNoGGRitardo; }
            set
            {
                if (mEscludiAnagraficaNoGGRitardo != value)
                {
                    RaiseNotifyPropertyChanging("EscludiAnagraficaNoGGRitardo");
                    mEscludiAnagraficaNoGGRitardo = value;
                    RaiseNotifyPropertyChanged("EscludiAnagraficaNoGGRitardo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo ApplicaFiltroCosto
        /// </summary>
        [DataMember]
        public bool ApplicaFiltroCosto
        {
            get { return mApplicaFiltroCosto; }
            set
            {
                // Stored independently of CostoRitardo; setting one leaves the other unchanged.
                if (mApplicaFiltroCosto != value)
                {
                    RaiseNotifyPropertyChanging("ApplicaFiltroCosto");
                    mApplicaFiltroCosto = value;
                    RaiseNotifyPropertyChanged("ApplicaFiltroCosto");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo CostoRitardo
        /// </summary>
        [DataMember]
        [Column(Name = "CostoRitardo")]
        public decimal CostoRitardo
        {
            get { return mCostoRitardo; }
            set
            {
                // Bound through its Column attribute to the CostoRitardo column, the same column
                // name RigaRisultatiAnalisi uses for its CostiRitardo property.
                if (mCostoRitardo != value)
                {
                    RaiseNotifyPropertyChanging("CostoRitardo");
                    mCostoRitardo = value;
                    RaiseNotifyPropertyChanged("CostoRitardo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo RigheRaggruppate
        /// </summary>
        [DataMember]
        public TempTable1N RigheRaggruppate
        {
            get { return mRigheRaggruppate; }
            set
            {
                // The guard uses the != operator of TempTable1N; changing rows inside the same
                // table object does not pass through this setter and raises nothing here.
                if (mRigheRaggruppate != value)
                {
                    RaiseNotifyPropertyChanging("RigheRaggruppate");
                    mRigheRaggruppate = value;
                    RaiseNotifyPropertyChanged("RigheRaggruppate");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo RigheDettaglio
        /// </summary>
        [DataMember]
        public TempTable RigheDettaglio
        {
            get { return mRigheDettaglio; }
            set
            {
                if (mRigheDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("RigheDettaglio");
                    mRigheDettaglio = value;
                    RaiseNotifyPropertyChanged("RigheDettaglio");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta il campo TipologiePagamentoElenco
        /// </summary>
        [DataMember]
        public ObservableList<RigaTipologiaPagamento> TipologiePagamentoElenco
        {
            get { return mTipologiePagamentoElenco; }
            set
            {
                // Replacing the whole list raises notifications here; adding or removing items
                // within the current list does not go through this setter.
                if (mTipologiePagamentoElenco != value)
                {
                    RaiseNotifyPropertyChanging("TipologiePagamentoElenco");
                    mTipologiePagamentoElenco = value;
                    RaiseNotifyPropertyChanged("TipologiePagamentoElenco");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo ContiClientiElenco
        /// </summary>
        [DataMember]
        public ObservableList<RigaContiCliente> ContiClientiElenco
        {
            get { return mContiClientiElenco; }
            set
            {
                if (mContiClientiElenco != value)
                {
                    RaiseNotifyPropertyChanging("ContiClientiElenco");
                    mContiClientiElenco = value;
                    RaiseNotifyPropertyChanged("ContiClientiElenco");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta il campo PercentualeTassoPassivo
        /// </summary>
        [DataMember]
        public decimal PercentualeTassoPassivo
        {
            // Filled by SetParametriAziendaContabili but also settable directly; a later call to
            // that method overwrites any value set by hand.
            get { return mPercentualeTassoPassivo; }
            set
            {
                if (mPercentualeTassoPassivo != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeTassoPassivo");
                    mPercentualeTassoPassivo = value;
                    RaiseNotifyPropertyChanged("PercentualeTassoPassivo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo CodEsercizio
        /// </summary>
        [DataMember]
        public short CodEsercizio { get; set; }
        /// <summary>
        /// Ottiene o imposta il campo ListaTipologia
        /// </summary>
        [DataMember]
        public String  ListaTipologia { get; set; }
        /// <summary>
        /// Ottiene o imposta il campo ListaContiCliente
        /// </summary>
        [DataMember]
        public List<RigaContiCliente> ListaContiCliente { get; set; }
        /// <summary>
        /// Ottiene o imposta il campo ListaContiFornitore
        /// </summary>
        [DataMember]
        public List<RigaContiCliente> ListaContiFornitore { get; set; }
        /// <summary>
        /// Ottiene o imposta il campo ListaConti
        /// </summary>
        [DataMember]
        public String ListaConti { get; set; }

        #endregion

        #region Private fields

        /// <summary>
        /// Backing fields for the notifying properties; until assigned, dates hold
        /// DateTime.MinValue, numbers zero, bools false, the enum its zero value and the tables and
        /// lists null.
        /// </summary>
        private TipoAnalisiRitardo mTipoAnalisiRitardo;
        /// <summary>
        /// mDaDataDocumennto backs DaDataDocumento and is read and written only by that property's
        /// getter and setter.
        /// </summary>
        private DateTime mDaDataDocumennto;
        private DateTime mADataDocumento;
        private DateTime mDataCalcolo;
        private int mIdAnagrafica;
        private bool mEscludiApertureNoteCredito;
        private bool mEscludiAnagraficaNoGGRitardo;
        private bool mApplicaFiltroCosto;
        private decimal mCostoRitardo;
        private TempTable1N mRigheRaggruppate;
        private TempTable mRigheDettaglio;
        private ObservableList<RigaTipologiaPagamento> mTipologiePagamentoElenco;
        private ObservableList<RigaContiCliente> mContiClientiElenco;
        private decimal mPercentualeTassoPassivo;

        #endregion
    }

    #endregion
}
