using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Entity modale di input/output di Selezione/Aggiunta/Modifica dettagli sostituzione
    /// </summary>
    [DataContract]
    public class DettagliMovimentazioneSostituzioneModalEntity : DettagliMovimentazioneModalEntity
    {
        private ObservableList<RigaDettaglioMovimentazioneBase> mDettagliMovimentazioneSostituzione;
        /// <summary>
        /// Tabella temporanea di transito dettagli di sostituzione 
        /// (necessario per aggiorn rif.annullati e legami)
        /// </summary>
        [DataMember]
        public TempTable TabellaTemporaneaDettagliMovimentazioneSostituzione { get; set; }
        /// <summary>
        /// Dettagli di sostituzione selezionati dall'utente
        /// </summary>
        [DataMember]
        public ObservableList<RigaDettaglioMovimentazioneBase> DettagliMovimentazioneSostituzione
        {
            get
            { return mDettagliMovimentazioneSostituzione; }
            set
            {
                if (mDettagliMovimentazioneSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("DettagliMovimentazioneSostituzione");
                    mDettagliMovimentazioneSostituzione = value;
                    RaiseNotifyPropertyChanged("DettagliMovimentazioneSostituzione");
                }
            }
        }
        /// <summary>
        /// Verifica parametri e coerenze relative all'entity modale
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Runs first so that the DDT filter below also sees, and can drop, messages added by
            // the base checks.
            base.OnIsValid(messageList);
            //Per i DDT con tutti i dettagli azzerati, rimuove il messaggio di azzeramento senza sostituzioni
            if (ParametriDettagli.TipoDocumento == TipologiaDocumento.DDT)
            {
                // An empty Master also sums to 0 and takes this path.
                if (DettagliMovimentazione.Master.Sum(a => a.QtaDettaglio) == 0)
                {
                    // Despite its name, this collects the messages to keep.
                    MessageList messaggiNonDesiderati = new MessageList();
                    foreach (MessageItem msg in messageList)
                    {
                        // Match is on the exact text; any change in the wording of that message
                        // stops its removal.
                        if (msg.Text != "Impossibile azzerare tutti i dettagli collegati al documento di origine senza effettuare sostituzioni.")
                            messaggiNonDesiderati.Add(msg);
                    }
                    // Cleared and refilled so that the caller's list instance is the one updated.
                    messageList.Clear();
                    messageList.AddRange(messaggiNonDesiderati);
                }
            }
            // Added after the filter, so this error is never removed by it. A placeholder row with
            // quantity 0 passes.
            if (DettagliMovimentazione.Master.Where(a => a.IsDettaglioFittizio && a.QtaDettaglio > 0).Count() > 0)
                messageList.Add(new MessageItem("Sono presenti righe di dettagli fittizi con quantità maggiore di 0. Indicare un dettaglio oppure azzerare la quantità", -1, MessageType.Error));
        }
    }
}
