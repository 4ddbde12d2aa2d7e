/*
 * Drives a plain card for notes table types: OnInit creates the card command, and loading adds
 * nothing to the base behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class NotaIntegrativaTipoTabelleManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; no other member of this class reads it.
        /// </summary>
        protected CardCommand mServerCommand;

        #region Public Properties

        public NotaIntegrativaTipoTabelleEntity Entity
        {
            get { return mEntity as NotaIntegrativaTipoTabelleEntity; }
        }

        #endregion

        #region Constructor

        public NotaIntegrativaTipoTabelleManager()
        {
        }

        #endregion

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
