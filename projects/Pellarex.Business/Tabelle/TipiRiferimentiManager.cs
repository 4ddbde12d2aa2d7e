namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    /// <summary>
    /// La classe che gestisce la TipiRiferimenti
    /// </summary>
    public class TipiRiferimentiManager : UIManagerBase
    {
        /// <summary>
        /// Null until OnInit creates the card command.
        /// </summary>
        protected CardCommand mCommand;

        public TipiRiferimentiManager()
        {
        }

        public override void OnInit()
        {
            this.mCommand = this.CreateCommand<CardCommand>();
        }

        /// <summary>
        /// Ottiene l'entity manager
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public TipiRiferimentiEntity Entity => this.mEntity as TipiRiferimentiEntity;
    }
}
