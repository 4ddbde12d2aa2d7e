/*
 * Drives the screen that recalculates contract values: the user narrows contracts with the type
 * and class filters, then refreshes, saves or cancels. Each request goes through one server
 * command with the whole entity, and the contract table held on the entity is cleared after a
 * successful save or a cancel.
 */
using Pellarex.EstroAF;
using Pellarex.Vendite;

namespace Pellarex.Vendite
{
    public class AggiornaValoriIstatManager : UIManagerBase
    {
        /// <summary>
        /// Created once in OnInit; it sends "Refresh" and "Save" to the server, passing the bound
        /// entity.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        public AggiornaValoriIstatEntity Entity
        {
            get { return mEntity as AggiornaValoriIstatEntity; }
        }

        public CodeControlDescriptor TipologiaContratto { get; protected set; }

        public CodeControlDescriptor CodClasse { get; protected set; }

        public GridControlDescriptor RigheContratti { get; protected set; }

        #region ManagerBase Members
        public override void OnInit()
        {
            // The lookup views must be set here, before the user opens either code browser.
            this.mServerCommand = CreateCommand<ActionViewCommand>();
            this.TipologiaContratto.ViewName = "TipologieContratti";
            this.CodClasse.ViewName = "CodClasseContratti";
            // Contract rows come only from the server refresh, so the grid blocks adding and
            // deleting rows by hand.
            this.RigheContratti.AllowAddNew = false;

            this.RigheContratti.AllowDelete = false;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Every call in this class passes false, so the filters stay editable after load,
            // refresh, save and cancel.
            this.AbilitazioneFiltri(false);
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    this.VisualizzaContratti();
                    break;
                case "Cancel":
                    // Dropping the loaded rows empties the grid.
                    Entity.TabellaDatiContratti = null;
                    AbilitazioneFiltri(false);
                    break;
                case "Save":
                    this.SalvaContratti();
                    break;
                default:
                    break;
            }
        }

        private void VisualizzaContratti()
        {
            ResultEntity result = this.mServerCommand.ExecuteAction("Refresh", Entity);
            if (!result.MessageList.HasErrors)
                AbilitazioneFiltri(false);
        }

        private void SalvaContratti()
        {
            ResultEntity result = this.mServerCommand.ExecuteAction("Save", Entity);
            if (!result.MessageList.HasErrors)
            {
                // The rows are kept only when warnings are marked blocking and the server returned
                // at least one warning. For example, blocking on with one warning keeps the table
                // so the user can review it, while blocking off with the same warning clears it.
                if (!Entity.WarningBloccanti || !result.MessageList.HasWarnings)
                {
                    Entity.TabellaDatiContratti = null;
                    AbilitazioneFiltri(false);
                }
            }
        }
        #endregion ManagerBase Members

        private void AbilitazioneFiltri(bool readOnly)
        {
            this.TipologiaContratto.IsReadOnly = readOnly;
            this.CodClasse.IsReadOnly = readOnly;
        }
    }
}
