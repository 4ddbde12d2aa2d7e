/*
 * Drives a distinta card whose grid rows open a quote detail screen. OnInit wires three grid
 * callbacks: opening a row fetches its quotes from the server, closing the detail hands the edited
 * quotes back to the card entity, and deleting a row drops that row's quotes.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    public class DistinteEnasarcoManager : UIManagerBase
    {
        private CardCommand mServerCommand;

        public GridControlDescriptor RigheDistinteEnasarco { get; protected set; }

        public DistinteEnasarcoManager()
            : base()
        {
        }

        public new DistinteEnasarcoEntity Entity
        {
            get
            {
                return mEntity as DistinteEnasarcoEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = this.CreateCommand<CardCommand>();            

            // This name matches the entity name requested in the GetEntity call below and the
            // DistinteEnasarcoQuote slot in ManagerLocator.
            RigheDistinteEnasarco.DetailItemName = "DistinteEnasarcoQuote";
            RigheDistinteEnasarco.OnDetailGetEntity = RigheDistintaEnasarco_OnDetailGetEntity;
            RigheDistinteEnasarco.OnDetailClose = RigheDistintaEnasarco_OnDetailClose;
            RigheDistinteEnasarco.AfterDelete = RigheDistintaEnasarco_AfterDelete;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        private void RigheDistintaEnasarco_OnDetailGetEntity(OpenDetailArg arg)
        {
            var riga = this.RigheDistinteEnasarco.CurrentItem as DistinteEnasarcoRiga;

            // Only SocietaDiPersone rows have quote details. Any other row gets a CancelMessage
            // and returns without setting InputEntity.
            if (riga.TipoAgente != Enum.TipologiaAgente.SocietaDiPersone)
            {
                arg.CancelMessage = new MessageItem($"Dettagli disponibili solo per il tipo agente Società di persone", -1);
                return;
            }

            // The quote entity is keyed by the card's IdDoc plus the selected row's IdRiga.
            DettaglioDistinteEnasarcoParametri parameters = new DettaglioDistinteEnasarcoParametri();
            parameters.IdDoc = this.Entity.IdDoc;
            parameters.IdRiga = riga.IdRiga;

            var uiEntity = this.mServerCommand.GetEntity<DistinteEnasarcoQuoteEntity>("DistinteEnasarcoQuote", parameters);
            arg.InputEntity = uiEntity;
        }

        private void RigheDistintaEnasarco_OnDetailClose(object result)
        {
            var currenDistinta = this.RigheDistinteEnasarco.CurrentItem as DistinteEnasarcoRiga;

            // Only a List<DistinteEnasarcoRigaQuota> updates the card, which is the type the quote
            // screen stores in Result on Ok. A null or other result leaves the card unchanged.
            var righeQuoteMandati = result as List<DistinteEnasarcoRigaQuota>;
            if (righeQuoteMandati != null)
            {
                this.Entity.AggiornaDettagli(righeQuoteMandati);
            }            
        }

        private void RigheDistintaEnasarco_AfterDelete(AfterDeleteArg arg)
        {
            DistinteEnasarcoRiga riga = arg.CurrentItem as DistinteEnasarcoRiga;
            // Removes every quote whose IdRiga and IdDoc both match the deleted row, so no quotes
            // remain for a row that is gone.
            Entity.ATTEnasarcoRigheQuote.RemoveAll(p => p.IdRiga == riga.IdRiga && p.IdDoc == riga.IdDoc);
        }
    }
}
