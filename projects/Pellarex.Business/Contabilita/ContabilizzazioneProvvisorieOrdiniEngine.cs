/*
 * Posts provisional accounting entries linked to orders. A master/slave temporary table pairs
 * closing entries (master) with the opening entries that point at them. The user's selection on
 * the master decides which openings PreparaCont prepares. Each saved entry then sets the next
 * definitive document number and marks the linked order as paid in advance. Refresh fills the
 * tables and the other methods act on them. Every step reads the table names stored in
 * Entity.Provvisorie, so Refresh must run before any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Scadenziario;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Narrows the shared provisional-posting engine to the order flow; the typed Entity property
    /// yields null if mEntity holds an entity of another type.
    /// </summary>
    public class ContabilizzazioneProvvisorieOrdiniEngine : ContabilizzazioneProvvisorieEngine
    {
        protected ContabilizzazioneProvvisorieOrdiniEngine(String itemName) : base(itemName) { }
        protected ContabilizzazioneProvvisorieOrdiniEntity Entity
        {
            get
            {
                return this.mEntity as ContabilizzazioneProvvisorieOrdiniEntity;
            }
        }

        /// <summary>
        /// Whatever the base read loaded, WarningBloccanti, CheckRateChiuse and CambiaDataReg
        /// always start as false after a Read.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            this.mEntity = base.Read();
            Entity.WarningBloccanti = false;
            Entity.CheckRateChiuse = false;
            Entity.CambiaDataReg = false;
            return this.mEntity;
        }

        /// <summary>
        /// Tables from an earlier refresh are dropped first, so repeated refreshes do not pile up
        /// temp tables. The stored procedure then runs with the registration date range and
        /// IdPrimaNota. Its result becomes a master/slave table, linked by master IdPrimaNota to
        /// slave IdPNChiusura and sorted by DataRegistrazione on both sides.
        /// </summary>
        protected override void Refresh(ResultEntity result)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            if (Entity.Provvisorie != null)
            {
                DropTempTable(Entity.Provvisorie.Master);
                DropTempTable(Entity.Provvisorie.Slave);
            }

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@DataDal", DataType.Date, Entity.DataRegistrazioneDal));
            dataParameters.Add(new DataParameter("@DataAl", DataType.Date, Entity.DataRegistrazioneAl));
            dataParameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));

            TempTable1N provvisorie = CreateTempTable1NSP<RigaTemporaneoProvvisorieDaContabilizzare, RigaTemporaneoProvvisorieDaContabilizzare>("Provvisorie", "COGContabilizzazioneProvvisorieOrdini",
                dataParameters, new PropertyRelation("IdPrimaNota", "IdPNChiusura", DataType.Int), "DataRegistrazione", "DataRegistrazione");
            result.Data.Add(provvisorie);
            Entity.Provvisorie = provvisorie;
            // An empty master only adds a warning. The empty table is still stored and returned,
            // so later steps find zero rows rather than a null table.
            if (provvisorie.Master.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));

            }
        }

        /// <summary>
        /// Counts master rows whose IsSelected is anything but 0. Only the master is checked,
        /// because PreparaCont reaches openings through selected closing rows. A count of zero adds
        /// a warning to the caller's list instead of throwing.
        /// </summary>
        protected override void ControllaSelezionati(MessageList messages)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            String sqlSelectRigheSelezionate = string.Format("SELECT COUNT(*) FROM {0} WHERE IsSelected <> {1}", Entity.Provvisorie.Master.TableName, (short)0);
            Int32 numRigheSelezionate = (Int32)dataDb.ExecuteScalar(sqlSelectRigheSelezionate, (DataParameters)null);
            if (numRigheSelezionate == 0)
            {
                messages.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Marks every row of both tables as selected, with no filter, overwriting any choice
        /// already made.
        /// </summary>
        protected override void SelezionaProvviosorie()
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();

            query.AppendFormat("UPDATE {0} ", Entity.Provvisorie.Master.TableName);
            query.AppendFormat("SET {0}.IsSelected = 1 ", Entity.Provvisorie.Master.TableName);
            dataDb.ExecuteCommand(query.ToString());

            query.Clear();

            query.AppendFormat("UPDATE {0} ", Entity.Provvisorie.Slave.TableName);
            query.AppendFormat("SET {0}.IsSelected = 1 ", Entity.Provvisorie.Slave.TableName);            
            dataDb.ExecuteCommand(query.ToString());
        }

        /// <summary>
        /// The base preparation runs first. The opening rows (slave) joined to a selected closing
        /// row (master) are then copied, without duplicates, into a new temp table, with Esercizio
        /// computed from DataIncasso by a database function.
        /// </summary>
        protected override void PreparaCont(ResultEntity result, Boolean aggiornaEntita)
        {
            base.PreparaCont(result, aggiornaEntita);

            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlDaContabilizzate = new StringBuilder();
            sqlDaContabilizzate.Append("SELECT DISTINCT TApertura.CodCausale, TApertura.DataRegistrazione, TApertura.NumeroDocumento, TApertura.DataDocumento, TApertura.DataCompetenza, TApertura.DataIva, TApertura.DataPlafond, TApertura.Riferimento, TApertura.Partita, ");
            sqlDaContabilizzate.Append("TApertura.TotDocumentoVB, TApertura.TipoRegIva, TApertura.InSospensione, TApertura.SezionaleIva, TApertura.IdPrimaNota, TApertura.Commento, TApertura.Protocollo, TApertura.DataIncasso, Esercizio = dbo.FUNCodiceEsercizio(TApertura.DataIncasso)  ");
            sqlDaContabilizzate.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlDaContabilizzate.AppendFormat("FROM {0} TApertura ", Entity.Provvisorie.Slave.TableName);
            sqlDaContabilizzate.AppendFormat("INNER JOIN {0} TChiusura ON TApertura.IdPNChiusura = TChiusura.IdPrimaNota ", Entity.Provvisorie.Master.TableName);
            sqlDaContabilizzate.AppendFormat("AND TChiusura.IsSelected <> {0} ", (short)0);
            TempTable temporaneoDaContabilizzate = CreateTempTable<RigaTemporaneoProvvisorieDaContabilizzare>("DaContabilizzare", sqlDaContabilizzate.ToString());
            List<RigaTemporaneoProvvisorieDaContabilizzare> righeDaContabilizzare = dataDb.ExecuteRead<List<RigaTemporaneoProvvisorieDaContabilizzare>>("SELECT * FROM " + temporaneoDaContabilizzate.TableName);
            if (righeDaContabilizzare.Count > 0)
            {
                // Each row goes to ModificaDati with its DataIncasso, and
                // Entity.DataContabilizzazione is set to that date just before the call. After the
                // loop the entity keeps the last row's date: rows A then B leave B's DataIncasso.
                foreach (RigaTemporaneoProvvisorieDaContabilizzare rigaDaContabilizzare in righeDaContabilizzare)
                {
                    Entity.DataContabilizzazione = rigaDaContabilizzare.DataIncasso;
                    ModificaDati(rigaDaContabilizzare, rigaDaContabilizzare.DataIncasso);
                }
            }
            // The modified rows are written back to the same temp table and reloaded, so what is
            // returned reflects ModificaDati's changes.
            dataDb.ExecuteUpdate(righeDaContabilizzare, "SELECT * FROM " + temporaneoDaContabilizzate.TableName);
            Refresh(temporaneoDaContabilizzate);
            // aggiornaEntita picks where the table goes: it is kept on the entity for later steps,
            // or returned in the result.
            if (aggiornaEntita)
            {
                Entity.DaContabilizzare = temporaneoDaContabilizzate;
            }
            else
            {
                result.Data.Add(temporaneoDaContabilizzate);
            }

        }
        /// <summary>
        /// After the base correction, reads the opening row for this entry's IdPrimaNota from the
        /// slave table. Its CausaleContabile, document date and number go to UtilityScadenze,
        /// together with the entry's ScadenzeApertura and registration date.
        /// </summary>
        protected override void CorreggiAnnotazione(PrimaNotaEntity primaNota)
        {
            base.CorreggiAnnotazione(primaNota);
            DataDB dataDb = DataDBFactory.DBCreate();
            RigaTemporaneoProvvisorieDaContabilizzare rigaTemporaneoProvvisorieDaContabilizzare = dataDb.ExecuteRead<RigaTemporaneoProvvisorieDaContabilizzare>(String.Format("SELECT CodCausale, DataRegistrazione, NumeroDocumento, DataDocumento, IdPrimaNota, SezionaleIva FROM {0} WHERE IdPrimaNota = {1}", Entity.Provvisorie.Slave.TableName, primaNota.IdPrimaNota));
            UtilityScadenze.CorreggiAnnotazioneProvvisoria(rigaTemporaneoProvvisorieDaContabilizzare.CausaleContabile, rigaTemporaneoProvvisorieDaContabilizzare.DataDocumento, rigaTemporaneoProvvisorieDaContabilizzare.NumeroDocumento, primaNota.ScadenzeApertura, primaNota.DataRegistrazione);
        }
        /// <summary>
        /// The base save runs, then pnEngine writes the entry on the given db, and the numbering
        /// and order update that follow use that same db object. The feedback shows the document
        /// number for FatturaAcquisto and the Commento for any other type.
        /// </summary>
        protected override void SalvaPrimaNota(PrimaNotaEngine pnEngine, PrimaNotaEntity pnEntity, DataDB db)
        {
            base.SalvaPrimaNota(pnEngine, pnEntity, db);
            pnEngine.ExecuteUpdate(db);

            if (pnEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.FatturaAcquisto)
            {
                AddFeedback(String.Format("Prima Nota {0} Numero: {1} contabilizzata", pnEntity.TipoPrimaNotaContDoc, pnEntity.NumeroDocumento));
            }
            else
            {
                AddFeedback(String.Format("Prima Nota {0}  {1} contabilizzata", pnEntity.TipoPrimaNotaContDoc, pnEntity.Commento));
            }
            NumerazioneDocumentoDataLayer numeranteDataLayer = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            // Advances the definitive-entry numbering for this registration date, TipoRegistroIva
            // and SezionaleIva, starting from the entry's own NumeroDocumento.
            numeranteDataLayer.SetProssimoNumero(db, TipologiaDocumento.PrimaNotaDefinitiva, TipoFamigliaDocumento.Contabile, pnEntity.DataRegistrazione, pnEntity.TipoRegistroIva, pnEntity.SezionaleIva, pnEntity.NumeroDocumento);

            // The entry's registration date is what gets recorded as the order's payment date.
            AggiornaDatiOrdine(db, pnEntity.DataRegistrazione, pnEntity.IdDocumentoCollegato);
        }        

        /// <summary>
        /// Sets the document head whose IdDoc is idDocCollegato to PagatoAnticipato, with
        /// dataIncasso as DataPagOrdine, using parameters rather than text built from the values.
        /// An id with no matching head updates no row, yet the feedback is still added.
        /// </summary>
        private void AggiornaDatiOrdine(DataDB db, DateTime dataIncasso, int idDocCollegato)
        {
           StringBuilder sqlUpdate = new StringBuilder();
           sqlUpdate.Append("UPDATE ATTDocTeste ");            
           sqlUpdate.Append("SET SituazionePagOrdine = @Pagato, DataPagOrdine = @DataIncasso ");
           sqlUpdate.Append("WHERE IdDoc = @IdDocCollegato ");

           DataParameters sqlParams = new DataParameters();
           sqlParams.Add(new DataParameter("@Pagato", DataType.Int, TipoSituazionePagamentoOrdini.PagatoAnticipato));
           sqlParams.Add(new DataParameter("@Dataincasso", DataType.Date, dataIncasso));  
           sqlParams.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocCollegato));
           db.ExecuteCommand(sqlUpdate.ToString(),sqlParams);
           
           AddFeedback(String.Format("Aggiornamento Ordine Cliente Id: {0} ", idDocCollegato));
        }

      
        
    }
}
