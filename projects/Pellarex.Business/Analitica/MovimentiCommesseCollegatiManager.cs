/*
 * Specializes the commessa movement manager for linked movements, where rows cannot be added by
 * hand and can only be split or deleted. The entity recalculates its deviation when data loads and
 * whenever a row's cost or revenue value changes, so the figure follows row edits. Splitting works
 * on the grid's current row and is offered only once the entity has left the Added state. The
 * delete hook refuses to remove the last commessa row.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Tabelle;
using System;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    public class MovimentiCommesseCollegatiManager : MovimentiCommesseManager
    {
        #region Properties
        public MovimentoCommessaCollegatoEntity Entity => mEntity as MovimentoCommessaCollegatoEntity;

        #endregion

        #region Constructors

        public MovimentiCommesseCollegatiManager()
        {

        }

        #endregion

        #region Overrides

        public override void OnInit()
        {
            base.OnInit();

            // New rows cannot be typed into the grid; the only way to get one is the split action.
            RigheMovimentoAnalitico.AllowAddNew = false;
            RigheMovimentoAnalitico.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
        }//OnInit

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            Entity.CalcolaScostamento();
        }//OnDataLoaded

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "CMSplitRiga":
                    // Enabled only when the entity is not in the Added state; every other action
                    // is decided by the base manager.
                    return Entity.EntityState != CardEntityState.Added;
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "CMSplitRiga":
                    // The grid's current row is cast to the commessa row type, so a current row of
                    // another type reaches the split as null.
                    Entity.SplitRigaMovimento(RigheMovimentoAnalitico.CurrentItem as RigaMovimentoAnaliticoCommessa);
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.Property)
            {
                case nameof(RigaMovimentoAnalitico.CostoVB):
                case nameof(RigaMovimentoAnalitico.RicavoVB):
                    Entity.CalcolaScostamento();
                    break;
            }
        }
        #endregion

        #region Event Handlers 
        private void RigheMovimentoAnalitico_BeforeDelete(BeforeDeleteArg arg)
        {
            // The count is taken before the delete happens, so a count of 1 means the row being
            // deleted is the last one, and the cancel message is set for that case.
            if (Entity.GetRigheMovimentoAnalitico<RigaMovimentoAnaliticoCommessa>().Count() == 1)
            {
                arg.CancelMessage = new TextItem("Non è possibile cancellare tutte le righe dal movimento", -1);
            }
        }
        #endregion
    }//class
}//namespace
