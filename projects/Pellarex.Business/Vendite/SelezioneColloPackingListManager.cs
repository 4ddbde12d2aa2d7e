/*
 * Lets the user pick one parcel row from the ColliDaSelezionare list and returns it as Result. For
 * Ok, OnBeforeAction checks that the current item is a
 * RigaDettaglioMovimentazionePackingListAssegnazione and otherwise returns an error message.
 * OnAction then reads the same current item again and stores it, while Cancel sets Result to null.
 */
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary> classe per la gestione degli ui manager </summary>
    public partial class SelezioneColloPackingListManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        /// <summary> The entity </summary>
        public new SelezioneColloPackingListEntity Entity
        {
            get { return ((SelezioneColloPackingListEntity)mEntity); }
        }

        /// <summary> Constructor </summary>
        public SelezioneColloPackingListManager() : base()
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
            // An empty list is returned for any action other than Ok, and for Ok when a row of the
            // expected type is current.
            MessageList messages = new MessageList();

            if (action == "Ok")
            {
                // The as cast yields null both when nothing is selected and when the current item
                // is of another type, so either case produces the error.
                RigaDettaglioMovimentazionePackingListAssegnazione riga = this.ColliDaSelezionare.CurrentItem as RigaDettaglioMovimentazionePackingListAssegnazione;
                if (riga == null)
                    messages.Add(new MessageItem("Selezionare una riga.", -1, MessageType.Error));

            }
            return messages;
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case ("Ok"):
                    RigaDettaglioMovimentazionePackingListAssegnazione riga = this.ColliDaSelezionare.CurrentItem as RigaDettaglioMovimentazionePackingListAssegnazione;
                    // If no row is current at this point, Result is left as it was rather than
                    // cleared.
                    if (riga != null)
                        Entity.Result = riga;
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
        }
    }
}
