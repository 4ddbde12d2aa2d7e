/*
 * Saves a production plan and writes its planned dates back to the documents its output rows link
 * to. Update runs the base save, keeps the DataDB it received and then calls AggiornaDocumenti.
 * The document updates therefore run on that same DataDB after the plan itself has been written.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.ProduzioneAvanzata
{
    public class PianoProduzioneEngine : CardEngineBase
    {
        #region "Macchina a Stati"

        protected override void Update(DataDB db)
        {
            base.Update(db);

            mDbAggiornamento = db;
            AggiornaDocumenti();
        }

        #endregion

        protected PianoProduzioneEntity Entity { get { return (PianoProduzioneEntity)mBusinessEntity; } }

        /// <summary>
        /// Set by Update; AggiornaDocumenti creates a new DataDB only when this is null.
        /// </summary>
        private DataDB mDbAggiornamento;

        protected PianoProduzioneEngine(string itemName)
           : base(itemName)
        {
        }


        #region "Aggiornamento Documenti Produzione, Ordine Cliente e Ordine Fornitore"
        /// <summary>
        /// Only output rows in Modified state are written back. Customer orders and sales offers
        /// get the requested delivery date on the linked row. Supplier orders also get the
        /// raw-material dispatch date, taken from DataPresuntoInizio. Production orders get start
        /// and delivery dates on the header, matched by IdDoc alone. Other document types are
        /// skipped.
        /// </summary>
        private void AggiornaDocumenti() 
	    {
            var db = mDbAggiornamento ?? DataDBFactory.DBCreate();
            StringBuilder sbUpdate = new StringBuilder();

            foreach (var rigaOutput in Entity.RigheOutputPianoProduzione.Where(a => a.State == EntityState.Modified))
            {
                // Parameters are rebuilt for every row, while the StringBuilder is reused and
                // cleared before each statement.
                var pars = new DataParameters();
                pars.Add(new DataParameter("@IdDoc", DataType.Int, rigaOutput.IdDocumentoLink));

                switch (rigaOutput.TipoDocumentoLink)
                {
                    case Enum.TipologiaDocumento.OrdineDaCliente:
                    case Enum.TipologiaDocumento.OffertaDiVendita:
                        pars.Add(new DataParameter("@IdRiga", DataType.Int, rigaOutput.IdRigaLink));
                        pars.Add(new DataParameter("@DataPresConsegna", DataType.Date, rigaOutput.DataPresuntaConsegna));
                        sbUpdate.Clear();
                        sbUpdate.Append("UPDATE PASDocRighe SET DataPresConsegnaRichiesta = @DataPresConsegna ");
                        sbUpdate.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga");
                        db.ExecuteCommand(sbUpdate.ToString(), pars);
                        break;
                    case Enum.TipologiaDocumento.OrdineAFornitore:
                        pars.Add(new DataParameter("@IdRiga", DataType.Int, rigaOutput.IdRigaLink));
                        pars.Add(new DataParameter("@DataInvioMatPrime", DataType.Date, rigaOutput.DataPresuntoInizio));
                        pars.Add(new DataParameter("@DataPresConsegna", DataType.Date, rigaOutput.DataPresuntaConsegna));
                        sbUpdate.Clear();
                        sbUpdate.Append("UPDATE PASDocRighe SET DataInvioMatPrime = @DataInvioMatPrime, DataPresConsegnaRichiesta = @DataPresConsegna ");
                        sbUpdate.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga");
                        db.ExecuteCommand(sbUpdate.ToString(), pars);
                        break;
                    case Enum.TipologiaDocumento.OrdineProduzione:
                        pars.Add(new DataParameter("@DataPresInizioProd", DataType.Date, rigaOutput.DataPresuntoInizio));
                        pars.Add(new DataParameter("@DataPresConsegna", DataType.Date, rigaOutput.DataPresuntaConsegna));
                        sbUpdate.Clear();
                        sbUpdate.Append("UPDATE PRDDocTeste SET DataPresInizioProd = @DataPresInizioProd, DataPresConsegna = @DataPresConsegna ");
                        sbUpdate.Append("WHERE IdDoc = @IdDoc");
                        db.ExecuteCommand(sbUpdate.ToString(), pars);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

    }
}
