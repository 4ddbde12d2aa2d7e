/*
 * Card manager with no screen rules: OnInit creates the CardCommand, and Entity returns the loaded
 * entity as RegioniEntity, or null on a type mismatch.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class RegioniManager : UIManagerBase
    {

        #region Membri

        protected CardCommand mCommand;

        #endregion

        #region Proprietà

        #endregion

        #region Costruttori

        public RegioniManager()
        {
        }

        #endregion

        #region Metodi

        /// <summary>
        /// The command is stored but not used again in this class.
        /// </summary>
        public override void OnInit()
        {
            this.mCommand = base.CreateCommand<CardCommand>();
        }

        #endregion

        #region Properties

        public RegioniEntity Entity
        {
            get
            {
                return mEntity as RegioniEntity;
            }
        }

        #endregion
    }
}
