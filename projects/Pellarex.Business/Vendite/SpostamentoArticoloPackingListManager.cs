/*
 * Collects a parcel row and a quantity to move, then submits them to the server. For Ok,
 * OnBeforeAction requires a selected row from ColliDaSelezionare and stores it in
 * Entity.RigaCollo. OnAction then sends the whole entity through the modal server command and
 * keeps the reply as Result. OnDataChanged rejects a QuantitaSpostamento above Quantita or equal
 * to zero by restoring the previous value.
 */
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary> classe per la gestione degli ui manager </summary>
    public partial class SpostamentoArticoloPackingListManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        /// <summary> The entity </summary>
        public new SpostamentoArticoloPackingListEntity Entity
        {
            get { return ((SpostamentoArticoloPackingListEntity)mEntity); }
        }

        /// <summary> Constructor </summary>
        public SpostamentoArticoloPackingListManager() : base()
        {
        }
        /// <summary>
        /// Definizioni di ListViewControlDescriptors per progetto Vendite
        /// </summary>
        public ListViewControlDescriptor ColliDaSelezionare { get; protected set; }

        /// <summary>
        /// Risorse che non sono collegate ai componenti dell'interfaccia 
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messages = new MessageList();

            if (action == "Ok")
            {
                // Assigning RigaCollo here, before OnAction runs, means the entity already carries
                // the chosen parcel when it is sent to the server.
                RigaDettaglioMovimentazionePackingListAssegnazione riga = this.ColliDaSelezionare.CurrentItem as RigaDettaglioMovimentazionePackingListAssegnazione;
                if (riga == null)
                    messages.Add(new MessageItem("Selezionare una riga.", -1, MessageType.Error));
                else
                    Entity.RigaCollo = riga;

            }
            return messages;
        }

        protected override void OnAction(string action)
        {
            
            switch (action)
            {
                case ("Ok"):
                    
                    // The server's reply to the Ok action becomes the dialog result; Cancel skips
                    // the server call and returns null.
                    Entity.Result = this.mServerCommand.ExecuteAction("Ok", Entity);
                   break;
                case ("Cancel"):
                    Entity.Result = null;
                    break;
                default:
                    break;
            }

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {

            base.OnDataChanged(e);
            if(e.Property == "QuantitaSpostamento")
            {
                // For example, with Quantita 10, entering 12 shows the message and restores the
                // prior value, while entering 10 is accepted.
                if(Entity.QuantitaSpostamento > Entity.Quantita)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Non è possibile indicare una quantità superiore alla quantità originale.", -1));
                    // The cast expects the old value to be a boxed decimal.
                    Entity.QuantitaSpostamento = (decimal)e.OldValue;
                }
                else
                {
                    if (Entity.QuantitaSpostamento == 0)
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Non è possibile indicare una quantità uguale a zero.", -1));
                        // The zero check runs only after the upper-bound check has passed, so each
                        // invalid entry shows a single message.
                        Entity.QuantitaSpostamento = (decimal)e.OldValue;
                    }
                }
            }
        }
    }
}
