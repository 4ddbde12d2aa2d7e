/*
 * Edits the quotes of one distinta row in a modal screen. Rows cannot be added or deleted, and
 * each modified row is passed to the entity through SetRigaDettaglio. On Ok the rows are returned
 * as a list in Entity.Result for the calling card to read.
 */
using System.Collections.Generic;

namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.Agenti;

    public class DistinteEnasarcoQuoteManager : UIManagerBase
    {
        private ModalCommand mServerCommand;

        public GridControlDescriptor RigheDettagliQuoteEnasarco { get; protected set; }
        public CodeControlDescriptor RigaQuoteMandati_Agente { get; set; }

        public new DistinteEnasarcoQuoteEntity Entity
        {
            get
            {
                return (DistinteEnasarcoQuoteEntity)mEntity;
            }
        }

        public DistinteEnasarcoQuoteManager()
            : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = this.CreateCommand<ModalCommand>();

            // With add and delete off, the row set stays exactly as loaded from the server, and
            // only existing rows can change.
            this.RigheDettagliQuoteEnasarco.AllowAddNew = false;
            this.RigheDettagliQuoteEnasarco.AllowDelete = false;

            // Quote Mandati
            this.RigaQuoteMandati_Agente.ViewName = "AnagraficaAgenti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == ActionNames.Ok)
            {
                // Builds a new list with the same items in the same order. This list type is what
                // the distinta card's close callback checks for.
                List<DistinteEnasarcoRigaQuota> dettagliQuoteMandati = new List<DistinteEnasarcoRigaQuota>();

                foreach (var dettaglioQuota in this.Entity.DettagliQuoteEnasarco)
                {
                    dettagliQuoteMandati.Add(dettaglioQuota);
                }

                this.Entity.Result = dettagliQuoteMandati;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            DistinteEnasarcoRigaQuota righeQuoteMandati = e.CurrentItem as DistinteEnasarcoRigaQuota;
            // The && stops before State is read when the change belongs to another slave. Edits
            // that leave a row in any state other than Modified are ignored.
            if ((e.DataSlave == "DettaglioQuoteMandati") && (righeQuoteMandati.State == EntityState.Modified))
                this.Entity.SetRigaDettaglio(righeQuoteMandati);
        }
    }
}
