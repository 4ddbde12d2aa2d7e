/*
 * Drives a multi-step wizard that turns supplier return pickups into received transport documents,
 * keeping each step's data in temp tables held on the wizard entity. Moving forward from Filtri or
 * Impostazioni loads the candidate pickups into SelezioneRitiri. From Selezione, the rows the user
 * ticked are copied into DocumentiDaGenerare, one numbered row per return. From Simulazione or
 * ListaControllo, every DDT row goes through GeneraDDTRicevuto and the results are collected in
 * the positive and negative outcome tables. Only a non-simulated run then moves the pickups with
 * no negative outcome to the closing status read from the company parameters.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    public class GeneraDocumentiDaResiAcquistiEngine : WizardEngineBase
    {
        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneraDocumentiDaResiAcquistiEngine"/> class.
        /// </summary>
        /// <param name="itemName">Nome Item associato al Engine</param>
        protected GeneraDocumentiDaResiAcquistiEngine(string itemName)
            : base(itemName)
        {

        }

        #endregion Protected Constructors

        #region Protected Properties

        /// <summary>
        /// Typed view of the base wizard state; the "as" cast yields null when mEntity is not a
        /// GeneraDocumentiDaResiAcquistiEntity.
        /// </summary>
        protected GeneraDocumentiDaResiAcquistiEntity Entity
        {
            get { return mEntity as GeneraDocumentiDaResiAcquistiEntity; }
            set { mEntity = value; }
        }

        #endregion Protected Properties

        #region Protected Methods

        protected override AbstractWizardEntity Read()
        {
            // Stores the base result in mEntity before returning it, so that every later call
            // through Entity sees the freshly read state.
            mEntity = base.Read();
            return Entity;
        }

        #region Navigazione

        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Validation runs only on forward moves, so going back or to the first state is never
            // blocked.
            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
            {
                string stato = Entity.CurrentState;
                switch (stato)
                {
                    case "Selezione":
                        // Relies on SelezioneRitiri having been built by DaImpostazioniASelezione,
                        // because the check queries that temp table by name.
                        if (!CheckRitiriSelezionati())
                        {
                            messageList.Add(new MessageItem("Selezionare almeno un Ritiro", -1));
                            // Returns at once, so no further checks run after this error.
                            return;
                        }
                        break;
                    case "Impostazioni":
                        break;
                    case "Simulazione":
                        // A zero closing status means no value is configured or the parameter row
                        // is missing; the message is added but the switch still completes.
                        if (LeggiStatoRitiroChiusura() == 0)
                        {
                            messageList.Add(new MessageItem("Impostare nei parametri Azienda Avanzati lo Stato Ritiro Merce in Chiusura", -1));

                        }
                        break;
                }
            }   
        }


        protected override ResultEntity ToFirstState()
        {
            ResultEntity result = new ResultEntity();
            string stato = Entity.CurrentState;
            switch (stato)
            {
                // Every listed state falls through to an empty break, so the result has no
                // messages and no data.
                case "Selezione":
                case "Simulazione":
                case "Esito":
                    break;

            }

            return result;
        }
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            string stato = Entity.CurrentState;
            switch (stato)
            {
               
                // Jumping to the end from Selezione does both remaining steps in one call: builds
                // DocumentiDaGenerare, then runs a real (non-simulated) generation.
                case "Selezione":
                    {
                        PreparaDocumenti(result);
                        CreaDocumenti(result, false);
                    }
                    break;
                case "ListaControllo":
                case "Simulazione":
                    {
                        // Here DocumentiDaGenerare must already exist from an earlier
                        // PreparaDocumenti call, because CreaDocumenti reads it by table name.
                        CreaDocumenti(result, false);
                    }
                    break;

            }
            return result;


        }
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            string stato = Entity.CurrentState;
            switch (stato)
            {
                case "Filtri":
                case "Impostazioni":
                    // Filtri and Impostazioni both rebuild the selection grid from the current
                    // filter values.
                    DaImpostazioniASelezione(result);
                    break;
                case "Selezione":
                    PreparaDocumenti(result);
                    break;
                case "Simulazione":
                    // Passes true, so documents are processed without updating the pickup status
                    // table.
                    CreaDocumenti(result, true);
                    break;
                case "ListaControllo":
                    // Passes false: this is the real run, after which the pickups get the closing
                    // status.
                    CreaDocumenti(result, false);
                    break;

            }

            return result;
        }

        protected override ResultEntity ToPreviousState()
        {

            // Going back changes no data; the temp tables from later steps remain on the entity
            // until they are rebuilt.
            return new ResultEntity();
        }

        protected override ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                // "DeselezionaNonTarget" has no handling of its own here and, like any other
                // action, is passed to the base implementation.
                case "DeselezionaNonTarget":
                    break;
                
            }

            return base.Action(actionName);
        }

        #endregion Navigazione

        private void DaImpostazioniASelezione(ResultEntity result)
        {

            // Drops the previous selection table first, so that repeated visits to this step do
            // not leave orphan temp tables.
            if (Entity.SelezioneRitiri != null)
            {
                DropTempTable(Entity.SelezioneRitiri);
            }
            var dataDB = DataDBFactory.DBCreate();
            var dataParameters = Entity.GetDataParameters("Filtri");

            // Fills the table from the stored procedure using the "Filtri" parameters, ordered by
            // RagioneSociale and then NumeroRitiro.
            TempTable tab = CreateTempTableSP<RigaSelezioneRitiriFornitore>(
                "SelezioneRitiri",
                "TRSGetRitiriFornitoriDaElaborare",
                dataParameters,
                "RagioneSociale,NumeroRitiro");
            Entity.SelezioneRitiri = tab;
            // An empty result only adds a warning; the empty table is still stored and returned,
            // so the grid shows no rows.
            if (Entity.SelezioneRitiri.Records == 0)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1));
            }
            result.Data.Add(tab);


        }

        private int LeggiStatoRitiroChiusura()
        {
            // Reads the single parameter row with IdParametri = 1; only NCP_StatoRitiroChiusura is
            // used from the columns selected.
            string queryCategoriaRitiro = @"SELECT NCP_ProprietaRitiroMerciClienti, NCP_ProprietaRitiroMerciFornitori,NCP_CausaleRitiroMerciClienti,
                                NCP_StatoRitiroCreazione,NCP_StatoRitiroChiusura, NCP_StatoAnomaliaCreazione, NCP_StatoAnomaliaChiusura, NCP_CausaleRimborsoAssicurativo
                            FROM STDParametriAziendaExt
                            WHERE IdParametri = 1";
            DataTable dt = new DataTable();
            DataDBFactory.DBCreate().ExecuteRead(dt, queryCategoriaRitiro);
            if (dt.Rows.Count > 0)
            {
                return DataTableHelper.GetField<int>(dt.Rows[0], "NCP_StatoRitiroChiusura");
            }
            // No parameter row gives 0, which CheckEntity reports as an unset closing status.
            return 0;
        }
        private void PreparaDocumenti(ResultEntity result)
        {
            //Creo la tabella dei  documenti da Generare
            var dataDB = DataDBFactory.DBCreate();
            // Drops the earlier output of this step so that re-entering Selezione starts from an
            // empty table.
            if (Entity.DocumentiDaGenerare != null)
            {
                DropTempTable(Entity.DocumentiDaGenerare);
            }

            //Creazione Tabella Temporanea documentiDaGenerare
            StringBuilder queryCreaTabellaDocumentiDaGenerare = new StringBuilder();
            // SELECT ... INTO with "where 0=1" creates the temp table with the listed column types
            // but copies no rows.
            queryCreaTabellaDocumentiDaGenerare.AppendFormat(@"select IdProgressivo = Convert(int,0), IdDocReso = Convert(int,0) ,DataRitiro = Convert(datetime,'20160101'), NumeroRitiro = REPLICATE(16, '') ,
                                 DataRegistrazione = Convert(datetime,'20160101'), RagioneSociale = REPLICATE(80, ''),NumeroDocumento = REPLICATE(16, ''),
                                DataDocumento = Convert(datetime,'20160101'), IdAnagrafica = convert(int,0),NumeraDDT= convert(int,0),RegistraDDT= convert(int,0),CodProprietaAnomalia= REPLICATE(25, ''),TipoDocumento = REPLICATE(16, '')
                                 INTO {0}
                                where 0=1", TempTablePlaceHolder);
            var dtDocumentiDaGenerare = CreateTempTable<RigaSimulazioneRitiriFornitore>("DocumentiDaGenerare", queryCreaTabellaDocumentiDaGenerare.ToString());

            //Riempio la tabella dei  documenti da Generare
            queryCreaTabellaDocumentiDaGenerare.Clear();
            // Supplies @DataRegistrazione and @DataDocumento, which are written identically on
            // every inserted row.
            var query = Entity.GetDataParameters("ImpostazioniParametri");
            // Copies only the rows ticked in SelezioneRitiri, fixing TipoDocumento to 'DDT' and
            // leaving NumeroDocumento null; IdProgressivo is set to 0 here and numbered
            // afterwards.
            queryCreaTabellaDocumentiDaGenerare.AppendFormat(
                @"insert into {0} (IdProgressivo,IdDocReso,DataRitiro,NumeroRitiro,DataRegistrazione,RagioneSociale,NumeroDocumento,DataDocumento ,IdAnagrafica,TipoDocumento,NumeraDDT,RegistraDDT,CodProprietaAnomalia)
                                select 0,t.IdDocReso,t.DataRitiro,t.NumeroRitiro,@DataRegistrazione,t.RagioneSociale,Null,@DataDocumento,t.IdAnagrafica ,'DDT',T.NumeraDDT,T.RegistraDDT,T.CodProprietaAnomalia
                                from {1} t
                                   where t.IsSelected = 1  "
                , dtDocumentiDaGenerare.TableName
                , Entity.SelezioneRitiri.TableName);
            dataDB.ExecuteCommand(queryCreaTabellaDocumentiDaGenerare.ToString(), query);
            queryCreaTabellaDocumentiDaGenerare.Clear();
             // Numbers rows from 1 in IdDocReso order; for example, selected returns with
             // IdDocReso 12 and 7 get IdProgressivo 2 and 1. The outcome tables are linked through
             // this same column name.
             queryCreaTabellaDocumentiDaGenerare.AppendFormat(@"UPDATE {0} SET IdProgressivo=T2.CONT
                            from {0} T1 inner join 
                          (select ROW_NUMBER() OVER ( ORDER BY IdDocReso,TipoDocumento ASC) as CONT,IdDocReso,TipoDocumento from {0}) T2 
                          on T1.IdDocReso=T2.IdDocReso and T1.TipoDocumento=T2.TipoDocumento ", dtDocumentiDaGenerare.TableName);

           
            dataDB.ExecuteCommand(queryCreaTabellaDocumentiDaGenerare.ToString(), query);
            // Refresh is needed so the TempTable object reflects the rows just inserted by direct
            // SQL before it is stored and returned.
            Refresh(dtDocumentiDaGenerare);
            Entity.DocumentiDaGenerare = dtDocumentiDaGenerare;
            result.Data.Add(dtDocumentiDaGenerare);

        }

        private void CreaDocumenti(ResultEntity result, Boolean isSimulazione)
        {
            //Creo la tabella dell'esito positivo e l'esito negativo
            var esitoPositivo = CreaTabellaTemporanea_EsitoPositivo();
            // The new outcome tables are created before the old ones are dropped, while Entity
            // still points at the old ones, so CancellaTabelleTemporaneeEsiti removes only the
            // previous run's tables.
            var esitoNegativo = CreaTabelleTemporanee_EsitoNegativo();
            var dataDB = DataDBFactory.DBCreate();
            this.CancellaTabelleTemporaneeEsiti();
            Entity.EsitoPositivo = esitoPositivo;
            Entity.EsitoNegativo = esitoNegativo;

            //Leggo Tutti i Documnti da Generare
            StringBuilder stb = new StringBuilder();
            stb.AppendFormat("Select * from {0}", Entity.DocumentiDaGenerare.TableName);
            // Every row of DocumentiDaGenerare is read, including TipoDocumento, which selects the
            // generation routine below.
            var evasioni = dataDB.ExecuteRead<List<RigaSimulazioneRitiriFornitore>>(stb.ToString());


            //Leggo Tutte le Righe dei Documenti Da Gernare
            stb.Clear();
            // Loads the lines of all returns in one query and splits them in memory per return,
            // avoiding a query per document.
            stb.AppendFormat(@"Select * from TRARitiroMerciFornitoriRighe where IdDocReso in (select IdDocReso from {0} )", Entity.DocumentiDaGenerare.TableName);
            var righeEvasioni = dataDB.ExecuteRead<List<RigaDocumentoResoOperativo>>(stb.ToString());

            foreach (RigaSimulazioneRitiriFornitore testaRitiro in evasioni)
            {
                List<RigaDocumentoResoOperativo> righeRitiro = righeEvasioni.Where(a => a.IdDocReso == testaRitiro.IdDocReso).ToList();
                // Only rows with TipoDocumento "DDT" are processed; rows of any other type are
                // passed over without an outcome.
                if (testaRitiro.TipoDocumento == "DDT")
                {
                    this.GeneraDDTRicevuto(result, testaRitiro, righeRitiro, isSimulazione);
                    continue;
                }
              

            }

            // Reloads both outcome tables and puts them into result.Data, positive first and
            // negative second.
            RefreshEsito(result, Entity.EsitoPositivo, Entity.EsitoNegativo);

             // Read again at run time, so the status written below is the one configured now,
             // possibly 0 if the parameter is unset.
             int dr = this.LeggiStatoRitiroChiusura();
            //Aggiorno lo stato dei Ritiri
            if (!isSimulazione)
            {
                var parametriStato = new DataParameters();
                parametriStato.Add(new DataParameter("@idStatoRitiro", EstroAF.DataType.Int, dr));
                // A pickup gets the closing status only if it has at least one positive outcome
                // and no negative outcome, matched on IdRitiro.
                dataDB.ExecuteCommand("UPDATE TRSRitiroMerciFornitoriTesta SET IdStatoRitiro = @idStatoRitiro WHERE IdDocReso IN (SELECT DISTINCT IdRitiro FROM " + Entity.EsitoPositivo.TableName +" WHERE IdRitiro NOT IN (SELECT DISTINCT IdRitiro FROM "+ Entity.EsitoNegativo.Master.TableName + " ))", parametriStato);
            }
           
        }

        private void GeneraDDTRicevuto(ResultEntity result,RigaSimulazioneRitiriFornitore testaRitiro, List<RigaDocumentoResoOperativo> righeRitiro, Boolean isSimulazione)
        {
            StringBuilder messaggioEsito = new StringBuilder();

            //Creo la testa del nuovo DdT
            var data = DataDBFactory.DBCreate();

            // Opens the connection and begins a transaction unless one is already active; on any
            // exception an active transaction is rolled back and the exception rethrown, and the
            // finally block closes the connection whenever it is open.
            try
            {
                data.Open();
                if (!data.IsTranctionActive)
                {
                    data.BeginTransaction();
                }
            }
            catch (Exception exc)
            {
                if (data.IsTranctionActive)
                {
                    data.RollbackTransaction();
                }
                throw;
            }
            finally
            {
                if (data.IsConnectionOpened)
                    data.Close();
            }
        }

        private void CancellaTabelleTemporaneeEsiti()
        {
            // Each table is dropped only if it exists, so the first run, with no earlier outcomes,
            // does nothing here.
            if (Entity.EsitoPositivo != null)
            {
                DropTempTable(Entity.EsitoPositivo);
            }
            if (Entity.EsitoNegativo != null)
            {
                // The negative outcome is a master/detail pair, so both tables must be dropped.
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }
        }

        private TempTable CreaTabellaTemporanea_EsitoPositivo()
        {

            // The positive outcome table has the same columns as the negative outcome master,
            // since both come from GetSqlEsito.
            return CreateTempTable<RigaEsitoGenerazioneDocumentiFornitore>(
                        "EsitoPositivo",
                        GetSqlEsito());
        }
        private TempTable1N CreaTabelleTemporanee_EsitoNegativo()
        {
            StringBuilder stbEsitoNegativoSlave = new StringBuilder();
            // Detail rows carry a message per failed document and refer to their master row
            // through IdProgressivo.
            stbEsitoNegativoSlave.Append("SELECT IdProgressivo = Convert(int,0),IdDoc = Convert(int,0), TipoDocumento = REPLICATE(10, ''),REPLICATE(100, '') AS Messaggio ");
            stbEsitoNegativoSlave.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            stbEsitoNegativoSlave.Append("from StdParametriAzienda where 0 = 1 ");

            // Links master and detail on IdProgressivo, an integer in both tables.
            return CreateTempTable1N<RigaEsitoGenerazioneDocumentiFornitore, RigaEsitoNegativoGenerazioneDocumentiFornitoreSlave>(
                        "EsitoNegativo",
                        this.GetSqlEsito(),
                        stbEsitoNegativoSlave.ToString(),
                        new PropertyRelation("IdProgressivo", "IdProgressivo", EstroAF.DataType.Int));
        }


        private String GetSqlEsito()
        {
            StringBuilder stb = new StringBuilder();
            // Like the other templates, it selects from a real table with "where 0 = 1" purely to
            // get the column structure without copying rows.
            stb.Append("select IdProgressivo = Convert(int,0),IdDoc = Convert(int,0),TipoDocumento = REPLICATE(10, ''), DataRegistrazione = Convert(datetime,'20160101'),RagioneSociale =REPLICATE(60, ''), ");
            stb.Append("NumeroDocumento = REPLICATE(16, ''), IdAnagrafica = Convert(int,0),IdRitiro = Convert(int,0) ");
            stb.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            stb.Append("from StdParametriAzienda where 0 = 1 ");
            return stb.ToString();
        }

        private void AggiornaEsitoPositivo(
            String tabellaEsito,
            DocumentoCommonEntity entity,
            String TipoDocumento,
            String RagioneSociale, int IdRitiro)
        {
            var stb = new StringBuilder();
            // The target table is passed in by name, so the same insert can write to any table
            // built from GetSqlEsito.
            stb.AppendFormat("INSERT INTO {0} ", tabellaEsito);
            stb.Append("(IdDoc, TipoDocumento, IdAnagrafica,DataRegistrazione,  RagioneSociale,  NumeroDocumento,IdRitiro) ");
            stb.Append("VALUES (@idDoc, @tipodocumento,@idanagrafica, @dataRegistrazione, @ragionesociale,  @numeroDocumento,@idritiro ) ");

            // Document id, counterparty, registration date and number come from the saved document
            // entity, while the business name and pickup id come from the caller.
            var dataParameter = new DataParameters();
            dataParameter.Add(new DataParameter("@iddoc", EstroAF.DataType.Int, entity.IdDocumento));
            dataParameter.Add(new DataParameter("@tipodocumento", EstroAF.DataType.String, TipoDocumento));
            dataParameter.Add(new DataParameter("@idanagrafica", EstroAF.DataType.Int, entity.IdAnagrafica));
            dataParameter.Add(new DataParameter("@dataRegistrazione", EstroAF.DataType.Date, entity.DataRegistrazione));
            dataParameter.Add(new DataParameter("@ragionesociale", EstroAF.DataType.String, RagioneSociale));
            dataParameter.Add(new DataParameter("@numeroDocumento", EstroAF.DataType.String, entity.NumeroDocumento));
            dataParameter.Add(new DataParameter("@idritiro", EstroAF.DataType.Int, IdRitiro));
            DataDBFactory.DBCreate().ExecuteCommand(stb.ToString(), dataParameter);
        }

        private void AggiornaEsitoNegativo(
            String tabellaEsito,
            DocumentoCommonEntity entity,
            int IdProgressivo,
            String TipoDocumento,
            String RagioneSociale, int IdRitiro)
        {
            var stb = new StringBuilder();
            stb.AppendFormat("INSERT INTO {0} ", tabellaEsito);
            // Writes a master row under the caller's IdProgressivo, which the detail rows must
            // reuse so that they are linked to it.
            stb.Append("(IdProgressivo, TipoDocumento, IdAnagrafica,DataRegistrazione,  RagioneSociale,  NumeroDocumento,IdRitiro) ");
            stb.Append("VALUES (@IdProgressivo, @tipodocumento,@idanagrafica, @dataRegistrazione, @ragionesociale,  @numeroDocumento,@idritiro  ) ");

            var dataParameter = new DataParameters();
            dataParameter.Add(new DataParameter("@idprogressivo", EstroAF.DataType.Int, IdProgressivo));
            dataParameter.Add(new DataParameter("@tipodocumento", EstroAF.DataType.String, TipoDocumento));
            dataParameter.Add(new DataParameter("@idanagrafica", EstroAF.DataType.Int, entity.IdAnagrafica));
            dataParameter.Add(new DataParameter("@dataRegistrazione", EstroAF.DataType.Date, entity.DataRegistrazione));
            dataParameter.Add(new DataParameter("@ragionesociale", EstroAF.DataType.String, RagioneSociale));
            dataParameter.Add(new DataParameter("@numeroDocumento", EstroAF.DataType.String, entity.NumeroDocumento));
            dataParameter.Add(new DataParameter("@idritiro", EstroAF.DataType.Int, IdRitiro));
            DataDBFactory.DBCreate().ExecuteCommand(stb.ToString(), dataParameter);
        }

        private void AggiornaEsitoNegativoSlave(
            String tabellaEsitoNegativoSlave,
            int IdProgressivo,
            String TipoDocumento,
            String messaggio)
        {
            var stb = new StringBuilder();

            stb.Clear();
            // Adds one message line under a master IdProgressivo; a failure with several messages
            // is written as several detail rows under the same number.
            stb.AppendFormat("INSERT INTO {0} (IdProgressivo,TipoDocumento, Messaggio) ", tabellaEsitoNegativoSlave);
            stb.Append("VALUES (@IdProgressivo,@tipodocumento, @messaggio) ");

            var dataParameter = new DataParameters();
            dataParameter.Add(new DataParameter("@idprogressivo", EstroAF.DataType.Int, IdProgressivo));
            dataParameter.Add(new DataParameter("@tipodocumento", EstroAF.DataType.String, TipoDocumento));
            dataParameter.Add(new DataParameter("@messaggio", EstroAF.DataType.String, messaggio));
            DataDBFactory.DBCreate().ExecuteCommand(stb.ToString(), dataParameter);
        }

        /// <summary>
        /// The order of the two Data.Add calls is the order in which the caller receives the
        /// positive and negative outcomes.
        /// </summary>
        private void RefreshEsito(ResultEntity result, TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            Refresh(esitoPositivo);
            Refresh(esitoNegativo);

            Entity.EsitoPositivo = esitoPositivo;
            Entity.EsitoNegativo = esitoNegativo;

            result.Data.Add(Entity.EsitoPositivo);
            result.Data.Add(Entity.EsitoNegativo);
        }

        /// <summary>
        /// Metodo utilizzato per verificare che almeno un documento sia stato selezionto
        /// </summary>
        /// <returns></returns>
        private bool CheckRitiriSelezionati()
        {
            var data = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            // Counts the selected rows directly in SQL, so a selection saved to the temp table is
            // counted even if no row was loaded into memory.
            query.AppendFormat("SELECT COUNT(*) FROM {0} WHERE isSelected = 1", Entity.SelezioneRitiri.TableName);
            return data.ExecuteScalar<int>(query.ToString(), (DataParameters)null) > 0;
        }

        /// <summary>
        /// Crea una Riga del Movimento associato a un documento di Reso.
        /// </summary>
        /// <param name="riga">Riga dell'entità da convertire.</param>
        /// <param name="IdRiga">Id Riga del Documento.</param>
        /// <param name="IdDettaglio">Id Riga Movimentazione del Documento.</param>
        /// <returns>Id Riga movimentazione convertita.</returns>

        private RigaDettaglioMovimentazioneBase CreaRigaDettaglioMovimentazione(RigaDocumentoResoOperativo riga, int IdRiga, int IdDettaglio)
        {
            ResultEntity result = new ResultEntity();
            MessageList messageList = new MessageList();

            // Builds a single detail line with unit conversion 1, so the base quantity equals the
            // returned quantity; for example, QtaReso 3.5 gives 3.5 in both fields.
            RigaDettaglioMovimentazioneBase retVal = new RigaDettaglioMovimentazioneBase
            {
                Articolo = riga.CodArt,
                IdRiga = (int)IdRiga,
                NrDettaglio = 1,
                NrDettaglioMovimentazione = (int)IdDettaglio,
                QtaDettaglio = (decimal)riga.QtaReso,
                QtaDettaglioBase = (decimal)riga.QtaReso,
                FattoreConversione = 1,
                Precompilato = true
            };
            // Marked as added so that the line is inserted, not updated, when its document is
            // saved.
            retVal.State = EntityState.Added;
            return retVal;
        }

        private RigaDettaglioEvasioneCommon CreaRigaDettaglioEvasione(RigaDocumentoResoOperativo riga, int IdRiga, int IdDettaglio)
        {
            //Recupero i dati per il dettaglio evasione
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dati = new DataTable();
            ResultEntity result = new ResultEntity();
            MessageList messageList = new MessageList();
            RigaDettaglioEvasioneCommon retVal = new RigaDettaglioEvasioneCommon();

            // Finds the detail of the linked source document line, identified by TestaLinkDoc and
            // RigaLinkDoc.
            dataDB.ExecuteRead(dati, "SELECT NrDettaglio,NrDettaglioMov,NrDettaglioEvasione FROM PASDocDettaglioEvasione WHERE IdDoc=" + riga.TestaLinkDoc.ToString() +
                " AND IdRiga= " + riga.RigaLinkDoc.ToString());
            // Each number defaults to 1 when the linked line has no stored detail; when there are
            // several rows, only the first is used.
            int NrDettaglio = 1;
            int NrDettaglioMov = 1;
            int NrDettaglioEvasione = 1;
            if (dati.Rows.Count > 0)
            {
                NrDettaglio = DataTableHelper.GetField<int>(dati.Rows[0], "NrDettaglio");
                NrDettaglioMov = DataTableHelper.GetField<int>(dati.Rows[0], "NrDettaglioMov");
                NrDettaglioEvasione = DataTableHelper.GetField<int>(dati.Rows[0], "NrDettaglioEvasione");
            }

            retVal.IdRiga = IdRiga;
            // This line's own numbers are fixed at 1, while the numbers read above describe only
            // the linked document.
            retVal.NrDettaglio = 1;
            retVal.NrDettaglioEvasione = 1;
            retVal.NrDettaglioMovimentazione = IdDettaglio;
            retVal.TipoDocumentoCollegato = riga.TipoLinkDoc;
            retVal.IdDocumentoCollegato = riga.TestaLinkDoc;
            // The cast requires RigaLinkDoc to be convertible to int; the header id and type are
            // copied as they are.
            retVal.IdRigaDocumentoCollegato = (int)riga.RigaLinkDoc;
            retVal.NrDettaglioDocumentoCollegato = NrDettaglio;
            retVal.NrDettaglioMovimentazioneDocumentoCollegato = NrDettaglioMov;
            retVal.NrDettaglioEvasioneDocumentoCollegato = NrDettaglioEvasione;
            retVal.QtaDettaglio = (decimal)riga.QtaReso;
            retVal.QtaDettaglioBase = (decimal)riga.QtaReso;
            retVal.State = EntityState.Added;
            return retVal;
        }
        #endregion Protected Methods
    }
}
