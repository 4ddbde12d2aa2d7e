/*
 * Card manager for the intra delivery-condition entity that only creates its command in OnInit;
 * Entity returns null rather than throwing if mEntity is another type.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CondizioniConsegnaIntraManager : UIManagerBase
    {
        /// <summary>
        /// Entità gestita
        /// </summary>
        public CondizioniConsegnaIntraEntity Entity
        {
            get { return mEntity as CondizioniConsegnaIntraEntity; }
        }

        #region Dichiarazione di proprietà
        #endregion

        protected CardCommand mCommand;
        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();
        }
    }
}
