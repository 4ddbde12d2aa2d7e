/*
 * Manages a modal confirmation dialog whose result is the entity's CancellaConto flag on Ok and
 * false on Cancel. On load, a blank Conto is normalized to an empty string. When the dialog was
 * opened for a Save action, the CancellaConto option is hidden from the Flag checklist.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Anagrafiche
{
    public class OperazioniAnagraficaManager : UIManagerBase
    {
        #region ModalObjects

        protected ModalCommand mServerCommand;

        #endregion

        #region GridControl

        public ChecklistControlDescriptor Flag { get; protected set; }

        #endregion

        public OperazioniAnagraficaManager()
        {
        }

        #region Entity

        /// <summary>
        /// Entity associata alla pagina
        /// </summary>
        /// <value>Un entità di tipo OperazioniAnagraficaEntity</value>
        public OperazioniAnagraficaEntity Entity
        {
            get
            {
                // Uses as, so if mEntity is of another type this returns null and the members that
                // read Entity would throw a NullReferenceException.
                return mEntity as OperazioniAnagraficaEntity;
            }
        }

        #endregion

        #region OnINIT

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }

        #endregion

        #region EVENTI

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Null or whitespace-only values become empty, so a Conto of three spaces is stored as
            // an empty string.
            if (String.IsNullOrWhiteSpace(Entity.Conto))
                Entity.Conto = String.Empty;

            if (Entity.Action == UIActions.Command.Save)
                Flag.HiddenValues.Add("CancellaConto");
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case UIActions.Command.Ok:
                    EseguiChiusura();
                    break;

                case UIActions.Command.Cancel:
                    Entity.Result = false;
                    break;
            }
        }

        #endregion

        #region METODI PRIVATI

        /// <summary>
        /// Produces the same result as Ok through EseguiChiusura, then asks the window to close.
        /// </summary>
        private void UserSelect(UserSelectArg arg)
        {
            EseguiChiusura();
            arg.CloseWindow = true;
        }

        private void EseguiChiusura()
        {
            // Result is the current CancellaConto value, so Ok yields true only when that flag is
            // set.
            Entity.Result = Entity.CancellaConto;
        }

        #endregion
    }
}
