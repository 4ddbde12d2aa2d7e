/*
 * Collects up to two payment entries for a receipt, each a payment type with an amount, along with
 * the total to pay, a displayed total, a registry id and two flags. The two amounts and the
 * follows-invoice flag notify listeners when they change; the other properties are plain
 * auto-properties that raise nothing. OnIsValid rejects a payment type that is chosen without an
 * amount, checking the two entries separately.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostaPagamentoScontrinoEntity : AbstractModalEntity
    {
        private decimal mImportoPagamento;
        /// <summary>
        /// Tipologia di pagamento.
        /// </summary>
        [DataMember]
        public TipoPagamento TipologiaPagamento { get; set; }

        /// <summary>
        /// Importo del pagamento.
        /// </summary>
        [DataMember]
        public decimal ImportoPagamento
        {
            get
            {
                return mImportoPagamento;
            }
            set
            {
                // Decimal equality ignores scale: with 1.0 stored, assigning 1.00 counts as equal,
                // so no notification is raised and the stored 1.0 keeps its scale.
                if (mImportoPagamento != value)
                {
                    RaiseNotifyPropertyChanging("ImportoPagamento");
                    mImportoPagamento = value;
                    RaiseNotifyPropertyChanged("ImportoPagamento");
                }
            }
        }

        private decimal mImportoPagamento2;
        /// <summary>
        /// Tipologia di pagamento.
        /// </summary>
        [DataMember]
        public TipoPagamento TipologiaPagamento2 { get; set; }

        /// <summary>
        /// Importo del pagamento.
        /// </summary>
        [DataMember]
        public decimal ImportoPagamento2
        {
            get
            {
                return mImportoPagamento2;
            }
            set
            {
                if (mImportoPagamento2 != value)
                {
                    RaiseNotifyPropertyChanging("ImportoPagamento2");
                    mImportoPagamento2 = value;
                    RaiseNotifyPropertyChanged("ImportoPagamento2");
                }
            }
        }

        /// <summary>
        /// Qta Totale da pagare.
        /// </summary>
        [DataMember]
        public decimal TotDaPagare { get; set; }

        /// <summary>
        /// Idenitifcativo dell'Anagrafica es. del cliente.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// Kept apart from TotDaPagare; nothing in this class relates the two values or uses either
        /// one in validation.
        /// </summary>
        [DataMember]
        public decimal TotDaPagareVisualizzato { get; set; }

        /// <summary>
        /// Indica se il documento segue la fattura.
        /// </summary>
        private bool mSegueFattura;

        /// <summary>
        /// Indica se il documento segue la fattura.
        /// </summary>
        [DataMember]
        public bool SegueFattura
        {
            get { return mSegueFattura; }
            set
            {
                if (mSegueFattura != value)
                {
                    RaiseNotifyPropertyChanging("SegueFattura");
                    mSegueFattura = value;
                    RaiseNotifyPropertyChanged("SegueFattura");
                }
            }
        }
        /// <summary>
        /// Indica se non arrotondare l'imponibile.
        /// </summary>
        [DataMember]
        public bool NonArrotondareImponibile { get; set; }

        public ImpostaPagamentoScontrinoEntity()
        {

        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Only a zero amount paired with a type other than Nessuno is an error. For example, a
            // type with amount 0 adds the first message, while Nessuno with 50, or any type with
            // -10, adds nothing. The amount is never compared with TotDaPagare.
            if (TipologiaPagamento != TipoPagamento.Nessuno && ImportoPagamento == decimal.Zero)
                messageList.Add(new MessageItem("Impostare un importo per la prima tipologia di pagamento.", -1, MessageType.Error));

            // Checked independently of the first entry, so both messages are added in one pass
            // when both entries have a type but a zero amount.
            if (TipologiaPagamento2 != TipoPagamento.Nessuno && ImportoPagamento2 == decimal.Zero)
                messageList.Add(new MessageItem("Impostare un importo per la seconda tipologia di pagamento.", -1, MessageType.Error));
        }
    }
}
