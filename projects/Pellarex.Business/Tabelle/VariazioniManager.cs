/*
 * Card manager with no screen rules: OnInit creates a CardCommand, and Entity returns the loaded
 * entity as VariazioniEntity, or null when the type differs.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class VariazioniManager : UIManagerBase
    {

        #region Membri

        protected CardCommand mCommand;

        #endregion

        #region Proprietà

        #endregion

        #region Costruttori

        public VariazioniManager()
        {
        }

        #endregion

        #region Metodi

        /// <summary>
        /// The command is kept in mCommand but nothing else here reads it.
        /// </summary>
        public override void OnInit()
        {
            this.mCommand = base.CreateCommand<CardCommand>();
        }

        #endregion

        #region Properties

        public VariazioniEntity Entity
        {
            get
            {
                return mEntity as VariazioniEntity;
            }
        }

        #endregion
    }
}
