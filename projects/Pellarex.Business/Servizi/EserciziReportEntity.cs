using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    ///     Entità contenitore dei criteri di filtro per la stampa report degli esercizi
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EserciziReportEntity : InvioMailBaseReportEntity
    {
        #region Membri privati

        /// <summary>
        /// Int16 limits exercise codes to 32767. Both bounds stay 0 until set, and OnIsValid adds
        /// no messages, so no range is enforced here.
        /// </summary>
        private Int16 mEsercizioDa;
        private Int16 mEsercizioA;

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        ///     Recupera o imposta l'esercizio di partenza nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceEsercizio")]
        public Int16 EsercizioDa
        {
            // Both bounds name CodiceEsercizio as source, so mapping from one input record gives
            // start and end the same code. No DataParameter is declared, so these do not become
            // record-selection conditions through that attribute.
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
