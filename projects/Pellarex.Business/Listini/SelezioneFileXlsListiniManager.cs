using Pellarex.EstroAF;
using Pellarex.Listini;

namespace Pellarex.Listini
{
    // classe di partenza per la generazione dei manager delle Schede
    public class SelezioneFileXlsListiniManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public SelezioneFileXlsListiniEntity Entity
        {
            get { return this.mEntity as SelezioneFileXlsListiniEntity; }
        }

        public SelezioneFileXlsListiniManager()
        {
        }

        #region Definzione di tutti i controlli della Scheda

        #endregion

        /// <summary>
        /// la funzione viene chiamata alla creazione del manager e serve a fare le prime inizializzazioni
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
        }

        /// <summary>
        /// Intercetta le azioni lanciate all'interno della Scheda prima che vengano eseguite, può essere usata
        /// ad esempio per prevenire la cancellazione, o per effettuare controlli e inizializzazioni prima del salvataggio
        /// </summary>
        /// <param name="action">Azione appena terminata</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // Only "Ok" copies the chosen path into Result. Any other action leaves Result as it
            // was.
            if (action == "Ok")
                this.Entity.Result = this.Entity.PercorsoNomeFile;
        }
    }
}
