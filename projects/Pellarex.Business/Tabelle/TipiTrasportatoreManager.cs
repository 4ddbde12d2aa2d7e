/*
 * Backs a card screen whose only setup is creating the card command in OnInit.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class TipiTrasportatoreManager : UIManagerBase
    {
        protected CardCommand mCommand;

        public TipiTrasportatoreManager()
        {
        }

        public override void OnInit()
        {
            this.mCommand = this.CreateCommand<CardCommand>();
        }

        /// <summary>
        /// The as cast yields null for an entity of another type.
        /// </summary>
        public TipiTrasportatoreEntity Entity => this.mEntity as TipiTrasportatoreEntity;
    }
}
