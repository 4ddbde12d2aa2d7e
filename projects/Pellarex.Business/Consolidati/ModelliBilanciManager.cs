/*
 * Drives a plain card for balance models: OnInit creates the card command, and loading adds
 * nothing to the base behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class ModelliBilanciManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; no other member of this class reads it.
        /// </summary>
        protected CardCommand mServerCommand;

        #region Public Properties

        public ModelliBilanciEntity Entity
        {
            get { return mEntity as ModelliBilanciEntity; }
        }

        #endregion

        #region Constructor

        public ModelliBilanciManager()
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
