/*
 * Handles a modal prompt for a historicization date. Ok, and EseguiChiusura when called directly,
 * return the entity's DataStoricizzazione as the modal result, while Cancel returns
 * DBHelper.NullDateValue instead.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Manager di StoricoAnagrafiche
    /// </summary>
    public class StoricoAnagraficheManager : UIManagerBase
    {
        #region Command

        protected ModalCommand mServerCommand;

        #endregion

        /// <summary>
        /// StoricoAnagraficheEntity
        /// </summary>
        public StoricoAnagraficheEntity Entity
        {
            get
            {
                // The as cast yields null rather than throwing when mEntity is of another type.
                return mEntity as StoricoAnagraficheEntity;
            }
        }

        #region OnInit

        public override void OnInit()
        {
            base.OnInit();

            this.mServerCommand = this.CreateCommand<ModalCommand>();
        }

        #endregion
        
        #region OnAction

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Ok":
                    this.EseguiChiusura();
                    break;
                case "Cancel":
                    ((AbstractModalEntity)this.Entity).Result = DBHelper.NullDateValue;
                    break;
            }
        }

        private void EseguiChiusura()
        {
            ((AbstractModalEntity)this.Entity).Result = this.Entity.DataStoricizzazione;
        }
        #endregion                

        #region Events

        private void UserSelect(UserSelectArg arg)
        {
            // Sets the same result as Ok and asks the window to close.
            this.EseguiChiusura();
            arg.CloseWindow = true;
        }

        #endregion     
    }
}
