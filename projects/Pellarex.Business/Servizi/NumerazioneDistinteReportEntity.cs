using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    ///     Entità contenitore dei criteri di filtro per la stampa report delle numerazioni distinte
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneDistinteReportEntity : InvioMailBaseReportEntity
    {
        #region Membri privati

        /// <summary>
        /// Exercise and class bounds declare no DataParameter, so TipoDocumento is the only
        /// property here turned into a record-selection condition through that attribute.
        /// </summary>
        private Int16 mEsercizioDa;
        private Int16 mEsercizioA;
        private String mClasseDa;
        private String mClasseA;
        private TipologiaDocumento mTipoDocumento;

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        ///     Recupera o imposta l'esercizio di partenza nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceEsercizio")]
        public Int16 EsercizioDa
        {
            // Both exercise bounds name CodiceEsercizio as source, so input mapping gives start
            // and end the same code. Int16 caps the code at 32767.
            get { return mEsercizioDa; }
            set
            {
                if (mEsercizioDa != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioDa");
                    mEsercizioDa = value;
                    RaiseNotifyPropertyChanged("EsercizioDa");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta l'esercizio di fine nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceEsercizio")]
        public Int16 EsercizioA
        {
            get { return mEsercizioA; }
            set
            {
                if (mEsercizioA != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioA");
                    mEsercizioA = value;
                    RaiseNotifyPropertyChanged("EsercizioA");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta l'classe numerazione di partenza nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "ClasseNumerazione")]
        public String ClasseDa
        {
            // Same pattern for the numbering class: both bounds map from ClasseNumerazione and may
            // be null.
            get { return mClasseDa; }
            set
            {
                if (mClasseDa != value)
                {
                    RaiseNotifyPropertyChanging("ClasseDa");
                    mClasseDa = value;
                    RaiseNotifyPropertyChanged("ClasseDa");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta l'classe numerazione di fine nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "ClasseNumerazione")]
        public String ClasseA
        {
            get { return mClasseA; }
            set
            {
                if (mClasseA != value)
                {
                    RaiseNotifyPropertyChanging("ClasseA");
                    mClasseA = value;
                    RaiseNotifyPropertyChanged("ClasseA");
                }
            }
        }


        /// <summary>
        ///     Recupera o imposta il tipo della distinta
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "COGNumerazioniDistinte",
            FieldName = nameof(NumerazioniDistinte.TipoDocumento), Operator = Operator.Equal)]
        [MapInputProperty]
        public TipologiaDocumento TipoDocumento
        {
            // This condition has no IgnoreIfDefault, so it is applied even at the enum's default
            // value. Leaving TipoDocumento unset still restricts the selection to records of that
            // default type.
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        #endregion

        #region Metodi di NotifyPropertyChanged Members

        /// <summary>
        ///     Validà i parametri dell'entità
        /// </summary>
        /// <param name="messageList">lista dei messaggi di errore </param>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion
    }
}
