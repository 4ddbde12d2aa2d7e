/*
 * Holds one row that pairs a payment-type code with a description and an accounting causal code,
 * mapped column by column and exposed to data-contract serialization. Each setter changes its
 * field only when the new value differs. It calls RaiseNotifyPropertyChanging before the
 * assignment and RaiseNotifyPropertyChanged after it, so reassigning an equal string calls
 * neither. Validation adds one rule of its own.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AssociaTDCausaliContabiliEntity : AbstractCardEntity
    {

        #region Entity
        /// <summary>
        /// Campo : Codice
        /// </summary>
        private string mCodTipoPagamento;
        /// <summary>
        /// The property is CodTipoPagamento but the mapped column is Codice, so any query or
        /// mapping written against the column must use that name.
        /// </summary>
        [DataMember]
        [Column(Name = "Codice")]
        public string CodTipoPagamento
        {
            get
            {
                return mCodTipoPagamento;
            }
            set
            {
                if (mCodTipoPagamento != value)
                {
                    RaiseNotifyPropertyChanging("CodTipoPagamento");
                    mCodTipoPagamento = value;
                    RaiseNotifyPropertyChanged("CodTipoPagamento");
                }
            }
        }

        /// <summary>
        /// Campo : Descrizione
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Campo : CodCausale
        /// </summary>
        private string mCodCausale;
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale
        {
            get
            {
                return mCodCausale;
            }
            set
            {

                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }
        #endregion

        /// <summary>
        /// Gestisce la validazione specifica dell'entity
        /// </summary>
        /// <param name="messageList">Lista degli eventuali errori</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Null, empty and whitespace-only descriptions all fail, and the message is keyed to
            // Descrizione. CodCausale and CodTipoPagamento are not checked here, so an empty
            // causal or payment code passes this rule.
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
        }
    }
}
