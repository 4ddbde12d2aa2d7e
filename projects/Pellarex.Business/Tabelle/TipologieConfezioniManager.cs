/*
 * Manages the packaging-type card: OnInit creates a CardCommand, and on each load Volume becomes
 * read-only when the entity reports the type as already used. Entity uses "as" and yields null on
 * a mismatch.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class TipologieConfezioniManager : UIManagerBase
    {

        #region Membri

        protected CardCommand mCommand;

        #endregion

        #region Proprietà

        public ControlDescriptor Volume { get; protected set; }

        #endregion

        #region Costruttori

        public TipologieConfezioniManager()
        {
        }

        #endregion

        #region Properties

        public TipologieConfezioniEntity Entity
        {
            get
            {
                return mEntity as TipologieConfezioniEntity;
            }
        }

        #endregion

        #region Metodi

        public override void OnInit()
        {
            this.mCommand = base.CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Evaluated only on load, so a change to TipologiaUtilizzata during editing does not
            // relock the field. When the flag is false, Volume is made editable.
            this.Volume.IsReadOnly = this.Entity.TipologiaUtilizzata;
        }

        #endregion
    }
}
