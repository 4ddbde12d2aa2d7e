using System.ComponentModel;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Opzioni per il pulsante standard BtnDetail che permette l'apertura di una finestra di editing
    /// </summary>
    public class OpenDetailArg
    {
        /// <summary>
        /// Fixed at construction. There is no setter, so the item to restore after a cancel cannot
        /// be swapped later.
        /// </summary>
        private object mCurrentItem;

        /// <summary>
        /// The other options are plain properties that stay null until a handler sets them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public OpenDetailArg(object currentItem)
        {
      
            mCurrentItem = currentItem;
        }
        
        /// <summary>
        /// Messaggio da visualizzare quando è stato aperta la maschera di dettaglio e l'utente la chiude utilizzando il CANCEL
        /// </summary>
        public MessageItem CancelMessage { get; set; }

        /// <summary>
        /// Entità in input che viene passata alla maschera di detail; tale entità viene poi passata allo EntitySetup del detail.
        /// </summary>
        public AbstractModalEntity InputEntity { get; set; }

        /// <summary>
        /// Parametro passato da client al detail. Questa arg viene passata sia allo EntitySetup del
        /// detail, sia al modalInit.
        /// </summary>
        public object ClientParam { get; set; }

        /// <summary>
        /// Item corrente. Questa proprietà permette di ripristinare la posizione che di fatto è stata cambiata dalla PostCancel 
		/// del model del detail.
        /// </summary>
        public object CurrentItem
        {
            get { return mCurrentItem; }
        }
    }
}
