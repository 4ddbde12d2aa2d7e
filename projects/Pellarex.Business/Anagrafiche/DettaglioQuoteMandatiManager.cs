/*
 * Manages a modal grid of mandate share details, whose agent column looks up the AnagraficaAgenti
 * view. Whenever a property changes on a newly added row, that row is passed to
 * Entity.SetRigaDettaglio. On Ok, every row in DettaglioQuoteMandati is copied into a new list,
 * which is returned as the result.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
    public class DettaglioQuoteMandatiManager : UIManagerBase
    {
        #region MEMBERS

        private ModalCommand mServerCommand;

        #endregion

        #region CONTROLLI

        public CodeControlDescriptor RigaQuoteMandati_Agente { get; set; }

        public GridControlDescriptor RigheDettagliQuoteMandati { get; set; }

        #endregion

        #region ENTITY

        public DettaglioQuoteMandatiEntity Entity
        {
            get { return (DettaglioQuoteMandatiEntity)mEntity; }
        }

        #endregion

        public DettaglioQuoteMandatiManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
            RigaQuoteMandati_Agente.ViewName = "AnagraficaAgenti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == UIActions.Command.Ok)
            {
                // A new List is built, so the result is separate from the entity's own collection
                // and later changes to that collection do not alter it.
                List<RigaQuoteMandati> righeDettagli = new List<RigaQuoteMandati>();

                foreach (RigaQuoteMandati riga in Entity.DettaglioQuoteMandati)
                    righeDettagli.Add(riga);

                Entity.Result = righeDettagli;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            RigaQuoteMandati rigaAttualeQuote = e.CurrentItem as RigaQuoteMandati;

            // Only rows still in the Added state in the DettaglioQuoteMandati slave are handed on;
            // edits to existing rows, or changes in other slaves, do nothing here.
            if ((e.DataSlave == "DettaglioQuoteMandati") && (rigaAttualeQuote.State == EntityState.Added))
            {
                Entity.SetRigaDettaglio(rigaAttualeQuote);
            }
        }
    }
}
