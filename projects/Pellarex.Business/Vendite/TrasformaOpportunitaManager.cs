/*
 * Runs a modal dialog that transforms an opportunity, collecting the offer class, status and
 * pipeline, and submits it with Ok. The status lookup lists pipeline-specific rows when a pipeline
 * is set and the general status view otherwise. That choice is made after load and again whenever
 * the pipeline changes. Choosing a status reads it from the server to derive the closing state,
 * which the user cannot edit. Changing the pipeline clears the status.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.CRM;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class TrasformaOpportunitaManager : UIManagerBase
    {
        /// <summary>
        /// Used both to read status records in OnDataChanged and to run the Ok action, so it is
        /// created at the start of OnInit.
        /// </summary>
        protected ModalCommand mServerCommand;
        public CodeControlDescriptor ClasseOfferta { get; protected set; }
        public CodeControlDescriptor StatoOpportunita { get; protected set; }
        public ControlDescriptor StatoChiusura { get; protected set; }
        public CodeControlDescriptor IdPipeline { get; protected set; }

        public new TrasformaOpportunitaEntity Entity => (TrasformaOpportunitaEntity)mEntity;

        public TrasformaOpportunitaManager() : base()
        {

        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
            ClasseOfferta.ViewName = "CodClasseOfferteVendita";
            ClasseOfferta.BrowserFilter = CodClasseOfferta_BrowserFilter;
            StatoOpportunita.ViewName = "StatiOpportunita";
            StatoOpportunita.BrowserFilter = StatoOpportunita_BrowserFilter;
            StatoChiusura.IsReadOnly = true;
            IdPipeline.ViewName = "Pipeline";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Applies the same view rule as an IdPipeline change to a pipeline already set when
            // the data is loaded.
            if (Entity.IdPipeline != 0)
            {
                StatoOpportunita.ViewName = "StatiOpportunitaRighe";
            }
            else
            {
                StatoOpportunita.ViewName = "StatiOpportunita";
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "IdStatoOpportunita":
                    {
                        // A status of 0 counts as open without a server call. Otherwise, the
                        // status record's ChiudiOpportunita flag decides between closed and open.
                        if (Entity.IdStatoOpportunita != 0)
                        {
                            StatoOpportunita stato = AlbeTorCRM.GetStatoOpportunita(mServerCommand.AlbeTor, Entity.IdStatoOpportunita);
                            if (stato.ChiudiOpportunita)
                            {
                                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
                            }
                            else
                            {
                                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
                            }
                        }
                        else
                        {
                            Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
                        }
                        break;
                    }
                case "IdPipeline":
                    {
                        if (Entity.IdPipeline != 0)
                        {
                            StatoOpportunita.ViewName = "StatiOpportunitaRighe";
                        }
                        else
                        {
                            StatoOpportunita.ViewName = "StatiOpportunita";
                        }
                        // Clearing the status drops a choice made from the previous pipeline's
                        // list, since the available statuses change with the view.
                        Entity.IdStatoOpportunita = 0;
                        break;
                    }
                default: break;
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    {
                        // The server performs the transformation. Its result is kept on the entity
                        // instead of being returned.
                        ResultEntity result = mServerCommand.ExecuteAction("Ok", Entity);
                        Entity.Result = result;
                        break;
                    }
                case "Cancel":
                    {
                        break;
                    }
                default: break;
            }
        }

        /// <summary>
        /// Offer classes are limited to the year of the application date at the moment the browser
        /// opens.
        /// </summary>
        void CodClasseOfferta_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, EstroAF.UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// Without a pipeline, no filter is added. With one, only CRMPipelineRighe rows for that
        /// pipeline are listed, matching the StatiOpportunitaRighe view chosen elsewhere.
        /// </summary>
        public void StatoOpportunita_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IdPipeline != 0)
            {
                arg.Filters.Add(new DataParameter("Pipeline", "IdPipeline", "CRMPipelineRighe", DataType.Int, Operator.Equal, Entity.IdPipeline));
            }
        }
    }
}
