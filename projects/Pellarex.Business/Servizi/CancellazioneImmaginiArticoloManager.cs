/*
 * Runs a confirmation dialog that deletes article images listed in a grid. Moving through the grid
 * loads a scaled preview of the current row into Immagine through the image command. On Ok,
 * OnBeforeAction first asks the user to confirm and returns a message when the answer is No.
 * OnAction then sends the entity to the server action EliminaImmagini and stores what it returns
 * in Result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi {
    public class CancellazioneImmaginiArticoloManager : UIManagerBase {
        protected ModalCommand mServerCommand;
        protected ImageCommand imageCommand;

        /// <summary>
        /// Backing field for the preview. The setter compares arrays by reference, so assigning a
        /// new array with identical bytes still raises the change notification.
        /// </summary>
        private byte[] mImmagine;
        public byte[] Immagine {
            get { return mImmagine; }
            set {
                if (mImmagine != value) {
                    mImmagine = value;
                    RaiseNotifyPropertyChanged("Immagine");
                }
            }
        }

        public GridControlDescriptor ElencoImmagini { get; protected set; }

        public CancellazioneImmaginiArticoloManager() { }

        public override void OnInit() {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();

            // Rows cannot be added or removed in the grid, so it serves only as a list to pick
            // from.
            ElencoImmagini.AllowAddNew = false;
            ElencoImmagini.AllowDelete = false;
            ElencoImmagini.CurrentPositionChanged = ElencoImmagini_CurrentPositionChanged;

            imageCommand = CreateCommand<ImageCommand>();
        }
        public new CancellazioneImmaginiArticoloEntity Entity {
            get {return mEntity as CancellazioneImmaginiArticoloEntity;}
        }
        protected override MessageList OnBeforeAction(string action) {
            var messageList = new MessageList();
            if (action == "Ok") {
                // Asked only for Ok. A No answer adds one message; any other answer leaves the
                // list empty.
                var result = ClientCommand.ShowUserMessage(new TextItem("Le immagini selezionate verranno eliminate definitivamente.\nSi vuole continuare?"), UserMessageButton.YesNo);
                if (result == UserMessageResult.No) {
                    messageList.Add(new MessageItem("Operazione interrotta dall'utente"));
                }
            }
            return messageList;
        }
        protected override void OnAction(string action) {
            base.OnAction(action);
            if (action == "Ok") {
                Entity.Result = mServerCommand.ExecuteAction("EliminaImmagini", Entity);
                return;
            }
        }

        /// <summary>
        /// Rows that are not ImmagineArticoloDaElminiare, including a null current item, leave the
        /// previous preview unchanged. The 150 is passed as a fixed argument to the scaling call.
        /// </summary>
        private void ElencoImmagini_CurrentPositionChanged(CurrentPositionArg arg) {
            var immaginiArticolo = arg.CurrentItem as ImmagineArticoloDaElminiare;
            if (immaginiArticolo != null) {
                Immagine = imageCommand.GetProductScaledImage(immaginiArticolo.Articolo, immaginiArticolo.NomeFile, 150);
            }
        }
    }
}
