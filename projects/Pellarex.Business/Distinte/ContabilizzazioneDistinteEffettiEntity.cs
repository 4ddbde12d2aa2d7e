/*
 * Holds the filter values and settings for posting batches of bills (distinte effetti): from/to
 * ranges on batch date, batch number, presentation date and due date, plus the company bank,
 * presentation type, bill state, party id, a row total and the presentation date to apply. Every
 * public property uses the same setter pattern. The setter compares the new value with its private
 * field and raises a changing notification, stores the value, then raises a changed notification,
 * and does nothing when the value is equal. The constructor sets the default operation and posting
 * reason. OnIsValid adds one warning to whatever the base class validation reports.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Entity di dominio per la contabilizzazione distinte effetti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContabilizzazioneDistinteEffettiEntity : ContabilizzazioneDistinteEffettiBaseEntity
    {
        /// <summary>
        /// Tipo di operazione di contabilizzazione
        /// </summary>
        private TipoOperazione mTipoOperazione;

        /// <summary>
        /// Dalla data distinta
        /// </summary>
        private DateTime mDallaDataDistinta;

        /// <summary>
        /// Alla data distinta
        /// </summary>
        private DateTime mAllaDataDistinta;

        /// <summary>
        /// Dal numero distinta
        /// </summary>
        private string mDalNumeroDistinta;

        /// <summary>
        /// Al numero distinta
        /// </summary>
        private string mAlNumeroDistinta;

        /// <summary>
        /// Banca della ditta (distinta) per le transazioni
        /// </summary>
        private int mBancaDitta;

        /// <summary>
        /// Tipo presentazione dell'effetto
        /// </summary>
        private TipoAccreditoEffetti mTipoPresentazione;

        /// <summary>
        /// Dalla data presentazione
        /// </summary>
        private DateTime mDallaDataPresentazione;

        /// <summary>
        /// Alla data presentazione
        /// </summary>
        private DateTime mAllaDataPresentazione;

        /// <summary>
        /// Stato dell'effetto rispetto alla contabilizzazione
        /// </summary>
        private StatoEffettoContabilizzazione mStatoEffetto;

        /// <summary>
        /// Dalla data della scadenza
        /// </summary>
        private DateTime mDallaDataScadenza;

        /// <summary>
        /// Alla data della scadenza
        /// </summary>
        private DateTime mAllaDataScadenza;

        /// <summary>
        /// Proprietario o cliente
        /// </summary>
        private int mIdAnagrafica;

        /// <summary>
        /// Totale delle righe nel temporaneo
        /// </summary>
        private decimal mTotaleRighe;

        /// <summary>
        /// Data di presentazione eseguita
        /// </summary>
        private DateTime mDataPresentazione;
        
        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="ContabilizzazioneDistinteEffettiEntity"/>.
        /// </summary>
        public ContabilizzazioneDistinteEffettiEntity()
        {
            // Both defaults go through property setters (CausaleContabile lives in the base
            // class), so notifications can fire during construction; a new instance starts with
            // Presentazione, which is the operation OnIsValid checks when deciding whether to ask
            // for DataPresentazione.
            TipoOperazione = TipoOperazione.Presentazione;
            CausaleContabile = "GC";
        }

        /// <summary>
        /// Operazione di contabilizzazione da eseguire
        /// </summary>
        [DataMember]
        public TipoOperazione TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                // The equality guard means reassigning the current value raises no notifications,
                // and the fixed order (Changing, assign, Changed) lets handlers see the old value
                // first and the new one afterwards; every setter in this class repeats this
                // pattern with its own property name string, which must match the property name
                // exactly.
                if (mTipoOperazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperazione");
                    mTipoOperazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }

        /// <summary>
        /// Dalla data distinta
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        [Required(Title = "Dalla Data Distinta")]
        public DateTime DallaDataDistinta
        {
            get { return mDallaDataDistinta; }
            set
            {
                // DateTime != compares ticks only and ignores Kind, so a Local and a Utc value
                // with the same ticks count as equal and raise no notification.
                if (mDallaDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataDistinta");
                    mDallaDataDistinta = value;
                    RaiseNotifyPropertyChanged("DallaDataDistinta");
                }
            }
        }

        /// <summary>
        /// Alla data distinta
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [Required(Title = "Alla Data Distinta")]
        public DateTime AllaDataDistinta
        {
            // The DynamicDate default here is AppDate, unlike DallaDataDistinta whose default is
            // FirstDayOfMonth; both batch dates are marked Required.
            get { return mAllaDataDistinta; }
            set
            {
                if (mAllaDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataDistinta");
                    mAllaDataDistinta = value;
                    RaiseNotifyPropertyChanged("AllaDataDistinta");
                }
            }
        }

        /// <summary>
        /// Numero distinta da
        /// </summary>
        [DataMember]
        [StringLen(15)]
        public string DalNumeroDistinta
        {
            get { return mDalNumeroDistinta; }
            set
            {
                // String != compares by value, so assigning an equal string that is a different
                // instance raises nothing, while changing null to "" (or back) counts as a change
                // and notifies.
                if (mDalNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DalNumeroDistinta");
                    mDalNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("DalNumeroDistinta");
                }
            }
        }
        
        /// <summary>
        /// Numero distinta a
        /// </summary>
        [DataMember]
        [StringLen(15)]
        public string AlNumeroDistinta
        {
            // Declared StringLen is 15, the same as DalNumeroDistinta; the setter itself does not
            // enforce the length.
            get { return mAlNumeroDistinta; }
            set
            {
                if (mAlNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("AlNumeroDistinta");
                    mAlNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("AlNumeroDistinta");
                }
            }
        }

        /// <summary>
        /// Banca della ditta
        /// </summary>
        [DataMember]
        public int BancaDitta
        {
            // An int with no attributes, so a new instance holds 0 until a value is assigned.
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }
        
        /// <summary>
        /// Tipo presentazione
        /// </summary>
        [DataMember]
        public TipoAccreditoEffetti TipoPresentazione
        {
            get { return mTipoPresentazione; }
            set
            {
                // Enum values are compared by their underlying numbers, so a cast value that
                // matches no named member is still stored and notified if it differs.
                if (mTipoPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoPresentazione");
                    mTipoPresentazione = value;
                    RaiseNotifyPropertyChanged("TipoPresentazione");
                }
            }
        }
        
        /// <summary>
        /// Dalla data di presentazione
        /// </summary>
        [DataMember]
        [DynamicDate]
        public DateTime DallaDataPresentazione
        {
            // DynamicDate is given with no explicit default here, unlike the batch date range and
            // DataPresentazione.
            get { return mDallaDataPresentazione; }
            set
            {
                if (mDallaDataPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataPresentazione");
                    mDallaDataPresentazione = value;
                    RaiseNotifyPropertyChanged("DallaDataPresentazione");
                }
            }
        }

        /// <summary>
        /// Alla data di presentazione
        /// </summary>
        [DataMember]
        [DynamicDate]
        public DateTime AllaDataPresentazione
        {
            get { return mAllaDataPresentazione; }
            set
            {
                if (mAllaDataPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataPresentazione");
                    mAllaDataPresentazione = value;
                    RaiseNotifyPropertyChanged("AllaDataPresentazione");
                }
            }
        }

        /// <summary>
        /// Stato dell'effetto rispetto alla contabilizzazione
        /// </summary>
        [DataMember]
        public StatoEffettoContabilizzazione StatoEffetto
        {
            // The type here is StatoEffettoContabilizzazione, whereas the temp-table row stores
            // its StatoEffetto as a short.
            get { return mStatoEffetto; }
            set
            {
                if (mStatoEffetto != value)
                {
                    RaiseNotifyPropertyChanging("StatoEffetto");
                    mStatoEffetto = value;
                    RaiseNotifyPropertyChanged("StatoEffetto");
                }
            }
        }

        /// <summary>
        /// Dalla data della scadenza
        /// </summary>
        [DataMember]
        public DateTime DallaDataScadenza
        {
            // The due-date range carries no DynamicDate or Required attribute, so both ends stay
            // at default(DateTime) unless set.
            get { return mDallaDataScadenza; }
            set
            {
                if (mDallaDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataScadenza");
                    mDallaDataScadenza = value;
                    RaiseNotifyPropertyChanged("DallaDataScadenza");
                }
            }
        }
        
        /// <summary>
        /// Alla data della scadenza
        /// </summary>
        [DataMember]
        public DateTime AllaDataScadenza
        {
            get { return mAllaDataScadenza; }
            set
            {
                if (mAllaDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataScadenza");
                    mAllaDataScadenza = value;
                    RaiseNotifyPropertyChanged("AllaDataScadenza");
                }
            }
        }
		
        /// <summary>
        /// Proprietario o cliente
        /// </summary>
        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        
        /// <summary>
        /// Totale delle righe nel temporaneo
        /// </summary>
        [DataMember]
        public decimal TotaleRighe
        {
            // Decimal != compares numeric value and ignores scale: if the field holds 1.0m,
            // assigning 1.00m is treated as equal, so no notification fires and the field keeps
            // 1.0m.
            get { return mTotaleRighe; }
            set
            {
                if (mTotaleRighe != value)
                {
                    RaiseNotifyPropertyChanging("TotaleRighe");
                    mTotaleRighe = value;
                    RaiseNotifyPropertyChanged("TotaleRighe");
                }
            }
        }

        /// <summary>
        /// Data di presentazione eseguita
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.Tomorrow)]
        public DateTime DataPresentazione
        {
            // This is the date OnIsValid checks when the operation is Presentazione; its declared
            // dynamic default is Tomorrow.
            get { return mDataPresentazione; }
            set
            {
                if (mDataPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazione");
                    mDataPresentazione = value;
                    RaiseNotifyPropertyChanged("DataPresentazione");
                }
            }
        }
        
        /// <summary>
        /// Controlla se l'entità e legale (richiamando OnIsValid)
        /// </summary>
        /// <param name="messageList">
        /// Messaggi di risposta
        /// </param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, so any messages it adds come before the warning below in
            // messageList.
            base.OnIsValid(messageList);

            // All three conditions must hold: the base class CurrentState equals the literal
            // "Filtri", the operation is Presentazione, and DBHelper.IsNullDate reports
            // DataPresentazione as empty. Any other state or operation skips the check. The
            // from/to pairs are not compared with each other here.
            if (CurrentState == "Filtri" &&
                TipoOperazione == TipoOperazione.Presentazione &&
                DBHelper.IsNullDate(DataPresentazione))
            {
                // The message uses code -1 and type Warning, and it names the field with the
                // string "DataPresentazione", which has to stay in step with the property name.
                messageList.Add(new MessageItem("Compilare la Data Presentazione", -1, "DataPresentazione", MessageType.Warning));
            }
        }
        
    }
}
