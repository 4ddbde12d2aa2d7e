namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    /// <summary>
    /// Classe che gestisce la tabella dei Tipi movimenti contabili
    /// </summary>
    public class TipiMovimentiContabiliManager : UIManagerBase
    {
        /// <summary>
        /// Null until OnInit creates the card command.
        /// </summary>
        protected CardCommand mCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="TipiMovimentiContabiliManager" /> class.
        /// </summary>
        public TipiMovimentiContabiliManager()
        {
        }

        /// <summary>
        /// Ottiene l'entity manager della card
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public TipiMovimentiContabiliEntity Entity => this.mEntity as TipiMovimentiContabiliEntity;

        /// <summary>
        /// Metodo chiamato in fase di inizializzazione del modello
        /// </summary>
        public override void OnInit()
        {
            // Only the card command is created here. No lookups or checks are configured.
            this.mCommand = this.CreateCommand<CardCommand>();
        }
    }
}
