/*
 * Card manager for financial items: OnInit only creates a CardCommand, and Entity exposes the
 * loaded entity as VociFinanziarieEntity, returning null rather than throwing on a mismatch.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class VociFinanziarieManager : UIManagerBase
    {

        #region Membri

        protected CardCommand mCommand;

        #endregion

        #region Proprietà

        #endregion

        #region Costruttori

        public VociFinanziarieManager()
        {
        }

        #endregion

        #region Properties

        public VociFinanziarieEntity Entity
        {
            get
            {
                return mEntity as VociFinanziarieEntity;
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// No descriptors or handlers are configured, only the command.
        /// </summary>
        public override void OnInit()
        {
            this.mCommand = base.CreateCommand<CardCommand>();
        }

        #endregion
    }
}
