namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    /// <summary>
    /// La classe che gestisce la tipologia di pagamento
    /// </summary>
    public class TipologiaPagamentoManager : UIManagerBase
    {
        /// <summary>
        /// Null until OnInit creates the card command.
        /// </summary>
        protected CardCommand mCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="TipologiaPagamentoManager" /> class.
        /// </summary>
        public TipologiaPagamentoManager()
        {
        }

        /// <summary>
        /// Ottiene l'entity manager dell'oggetto Card delle tipologie di pagamento
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public TipologiaPagamentoEntity Entity => this.mEntity as TipologiaPagamentoEntity;

        /// <summary>
        /// Metodo chiamato in fase di inizializzazione del modello
        /// </summary>
        public override void OnInit()
        {
            // Only the card command is created. No lookups or validation are configured.
            this.mCommand = this.CreateCommand<CardCommand>();
        }
    }
}
