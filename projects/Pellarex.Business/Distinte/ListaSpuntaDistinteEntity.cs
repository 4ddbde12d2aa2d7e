/*
 * Holds the selection filters for printing the check list of bank slips and makes sure its date
 * ranges are not inverted. Each property setter first compares the new value with its backing
 * field. Only when they differ does it raise the changing notification, store the value and raise
 * the changed notification, so assigning the current value again is silent. The DataParameter
 * attributes declare how the date bounds and the bank id map onto the DataDistinta,
 * DataPresentazione and IdBancaDitta columns of COGDistinte. The DynamicDate attributes name each
 * date's default. Validation chains from OnIsValid to the base class and then to CheckDate.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Entity per la stampa della lista spunta delle distinte cartacee per il report
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListaSpuntaDistinteEntity : InvioMailBaseReportEntity
    {
        #region Membri Privati

        /// <summary>
        /// Lower and upper bounds of the slip date; their DataParameter attributes pair a
        /// GreatEqual and a LessEqual condition on the same column, so both ends of the range are
        /// inclusive.
        /// </summary>
        private DateTime mDataDistintaDa;
        private DateTime mDataDistintaA;
        /// <summary>
        /// Presentation date bounds, paired the same way on DataPresentazione; through DynamicDate
        /// both default to the application date rather than to a year boundary.
        /// </summary>
        private DateTime mDataPresentazioneDa;
        private DateTime mDataPresentazioneA;
        /// <summary>
        /// Slip number bounds, limited to 15 characters by StringLen; unlike the dates they carry
        /// no DataParameter attribute.
        /// </summary>
        private string mNumeroDistintaDa;
        private string mNumeroDistintaA;
        /// <summary>
        /// Bank id, declared as an Equal condition on IdBancaDitta with IgnoreIfDefault set, like
        /// the date bounds.
        /// </summary>
        private int mBancheDitta;
        /// <summary>
        /// Enum filters with no DataParameter attribute; the constructor gives them their starting
        /// values.
        /// </summary>
        private TipoAccreditoEffetti mTipoPresentazione;
        private TipoAccorpamentoDistinta mTipoAccorpamento;
        private TipologieDistinte mTipoDistinte;
        /// <summary>
        /// Payment type id and the bank and payment descriptions, none of which carries a
        /// DataParameter attribute.
        /// </summary>
        private int mTipologiePagamento;
        private string mDescrizioneTipologiaPagamento;
        private string mDescrizioneBanca;

        #endregion

        #region Costruttore

        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="ListaSpuntaDistinteEntity" /> .
        /// </summary>
        public ListaSpuntaDistinteEntity()
            : base()
        {
            // Defaults are assigned through the setters, so a notification is raised only when a
            // default differs from the field's initial zero value.
            TipoDistinte = TipologieDistinte.Tutte;
            TipoPresentazione = TipoAccreditoEffetti.SoloAccreditoEffetti;
            TipoAccorpamento = TipoAccorpamentoDistinta.Analitica;
        }

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        /// Recupera o imposta Data Distinta da.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataDistinta", TableName = "COGDistinte", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataDistintaDa
        {
            get { return mDataDistintaDa; }
            set
            {
                // The inequality check keeps the notification pair from firing when the same date
                // is assigned again.
                if (mDataDistintaDa != value)
                {
                    // Changing is raised before the field is written and Changed after, so a
                    // handler reading the property sees the old value in the first and the new
                    // value in the second.
                    RaiseNotifyPropertyChanging("DataDistintaDa");
                    mDataDistintaDa = value;
                    RaiseNotifyPropertyChanged("DataDistintaDa");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta Data Distinta a.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataDistinta", TableName = "COGDistinte", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataDistintaA
        {
            get { return mDataDistintaA; }
            set
            {
                if (mDataDistintaA != value)
                {
                    RaiseNotifyPropertyChanging("DataDistintaA");
                    mDataDistintaA = value;
                    RaiseNotifyPropertyChanged("DataDistintaA");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta Data Presentazione da.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataPresentazione", TableName = "COGDistinte", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataPresentazioneDa
        {
            get { return mDataPresentazioneDa; }
            set
            {
                if (mDataPresentazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazioneDa");
                    mDataPresentazioneDa = value;
                    RaiseNotifyPropertyChanged("DataPresentazioneDa");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta Data Presentazione a.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataPresentazione", TableName = "COGDistinte", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataPresentazioneA
        {
            get { return mDataPresentazioneA; }
            set
            {
                if (mDataPresentazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazioneA");
                    mDataPresentazioneA = value;
                    RaiseNotifyPropertyChanged("DataPresentazioneA");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta Numero Distinta Da.
        /// </summary>
        [DataMember]
        [StringLen(15)]
        public string NumeroDistintaDa
        {
            get { return mNumeroDistintaDa; }
            set
            {
                // Strings compare by value with != in C#, so an equal string from another instance
                // raises nothing, while null to empty string counts as a change.
                if (mNumeroDistintaDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistintaDa");
                    mNumeroDistintaDa = value;
                    RaiseNotifyPropertyChanged("NumeroDistintaDa");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta Numero Distinta A.
        /// </summary>
        [DataMember]
        [StringLen(15)]
        public string NumeroDistintaA
        {
            get { return mNumeroDistintaA; }
            set
            {
                if (mNumeroDistintaA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistintaA");
                    mNumeroDistintaA = value;
                    RaiseNotifyPropertyChanged("NumeroDistintaA");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta Banca Ditta
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdBancaDitta", TableName = "COGDistinte", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public int BancheDitta
        {
            get { return mBancheDitta; }
            set
            {
                // An int comparison, so resetting the bank to 0 when it is already 0 raises
                // nothing.
                if (mBancheDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancheDitta");
                    mBancheDitta = value;
                    RaiseNotifyPropertyChanged("BancheDitta");
                }
            }
        }

        // Filtro TipoAccreditoEffetti
        /// <summary>
        /// Recupera o imposta il valore Tipo Presentazione.
        /// </summary>
        [DataMember]
        public TipoAccreditoEffetti TipoPresentazione
        {
            get { return mTipoPresentazione; }
            set
            {
                // Enum values compare by their underlying number, so reassigning the same member
                // is silent.
                if (mTipoPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoPresentazione");
                    mTipoPresentazione = value;
                    RaiseNotifyPropertyChanged("TipoPresentazione");
                }
            }
        }

        //Filtro TipoAccorpamentoDistinta

        /// <summary>
        /// Recupera o imposta il Tipo Accorpamento.
        /// </summary>
        [DataMember]
        public TipoAccorpamentoDistinta TipoAccorpamento
        {
            get { return mTipoAccorpamento; }
            set
            {
                if (mTipoAccorpamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoAccorpamento");
                    mTipoAccorpamento = value;
                    RaiseNotifyPropertyChanged("TipoAccorpamento");
                }
            }
        }

        // Filtro su TipologieDistinte

        /// <summary>
        /// Recupera o imposta il Tipo Distinte.
        /// </summary>
        [DataMember]
        public TipologieDistinte TipoDistinte
        {
            get { return mTipoDistinte; }
            set
            {
                if (mTipoDistinte != value)
                {

                    RaiseNotifyPropertyChanging("TipoDistinte");
                    mTipoDistinte = value;
                    RaiseNotifyPropertyChanged("TipoDistinte");
                }
            }
        }

        // Filtro Tipologie Pagamento
        /// <summary>
        /// Recupera o imposta la Tipologie Pagamento.
        /// </summary>
        [DataMember]
        public int TipologiePagamento
        {
            get { return mTipologiePagamento; }
            set
            {
                if (mTipologiePagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiePagamento");
                    mTipologiePagamento = value;
                    RaiseNotifyPropertyChanged("TipologiePagamento");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta Descrizione Tipologia Pagamento.
        /// </summary>
        /// <value>
        /// La descrizione Tipologia Pagamento.
        /// </value>
        [DataMember]
        public string DescrizioneTipologiaPagamento
        {
            get { return mDescrizioneTipologiaPagamento; }
            set
            {
                if (mDescrizioneTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipologiaPagamento");
                    mDescrizioneTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta Descrizione Banca.
        /// </summary>
        /// <value>
        /// Descrizione Banca.
        /// </value>
        [DataMember]
        public string DescrizioneBanca
        {
            get { return mDescrizioneBanca; }
            set
            {
                if (mDescrizioneBanca != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBanca");
                    mDescrizioneBanca = value;
                    RaiseNotifyPropertyChanged("DescrizioneBanca");
                }
            }
        }

        #endregion

        #region Validazione

        /// <summary>
        /// Convalida il valore d'istanza.
        /// </summary>
        /// <param name="messageList">Arriva la lista dei messaggi di verifica della validita</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, so any message it adds is already in messageList when
            // CheckDate reads IsEmpty.
            base.OnIsValid(messageList);

            // When CheckDate returns false a general message is appended after any specific ones;
            // for example, a slip start date one day after its end date yields "Data Distinta: "
            // followed by this message.
            if (!CheckDate(messageList))
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, MessageType.Error));
        }

        /// <summary>
        /// Adds one error per inverted range, then reports success as messageList.IsEmpty. That
        /// test covers every message in the list, including those from base.OnIsValid, so a base
        /// error also makes this return false and adds the general date message.
        /// </summary>
        private bool CheckDate(MessageList messageList)
        {
            // The range is tested only when DBHelper.IsNullDate rejects neither bound; equal
            // bounds pass because the comparison is strict, so a start and end on the same day add
            // nothing.
            if (!DBHelper.IsNullDate(DataDistintaDa) && !DBHelper.IsNullDate(DataDistintaA) && DataDistintaDa > DataDistintaA)
                messageList.Add(new MessageItem("Data Distinta: ", -1, MessageType.Error));

            // Same rule for presentation dates, checked independently of the slip dates, so both
            // ranges can add a message in one pass.
            if (!DBHelper.IsNullDate(DataPresentazioneDa) && !DBHelper.IsNullDate(DataPresentazioneA) && DataPresentazioneDa > DataPresentazioneA)
                messageList.Add(new MessageItem("Data Presentazione: ", -1, MessageType.Error));

            return messageList.IsEmpty;
        }

        #endregion
    }
}
