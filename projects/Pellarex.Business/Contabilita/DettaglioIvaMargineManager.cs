/*
 * Drives a modal window that shows an IVA margin detail grid and its totals as read-only data. The
 * grid is locked once initialization finishes, and the totals field is locked once data has
 * loaded. Cancelling clears the entity's Result, while OK leaves it as it was.
 */
namespace Pellarex.Contabilita
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using Pellarex.Common;


    public class DettaglioIvaMargineManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public DettaglioIvaMargineManager()
        {

        }

        public GridControlDescriptor DettaglioIvaMargine { get; set; }

        public NumericControlDescriptor Totali { get; set; }

        public DettaglioIvaMargineEntity Entity => (mEntity as DettaglioIvaMargineEntity);

        #region OnEventHandler
        public override void OnInit()
        {
            // The modal command is created before the base initialization, and the grid is locked
            // only after base.OnInit returns.
            mServerCommand = CreateCommand<ModalCommand>();
            base.OnInit();
            DettaglioIvaMargine.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The totals are locked after the base load, so they stay read-only for each loaded
            // data set.
            Totali.IsReadOnly = true;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);
            var list = new MessageList();
            return list;
        }

        protected override void OnAction(string action)
        {
            switch(action)
            {
                case SystemActions.Ok:
                    break;
                case SystemActions.Cancel:
                    // Cancel clears Result so the caller gets no detail back; the base handler
                    // still runs afterwards for every action.
                    Entity.Result = null;
                    break;

            }
            base.OnAction(action);
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)

        {
            base.OnDataSlaveChanged(e);
        }
        #endregion

        private void Confirm()
        {
            Entity.Result = this.Entity;
        }

    }
}
