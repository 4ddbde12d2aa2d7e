/*
 * Runs a multi-step wizard over existing active-cycle or passive-cycle documents: it picks
 * documents by filters, previews the flags to apply, then loads, checks and optionally saves each
 * document with the chosen numbering, registration, warehouse or closing options. Data moves
 * through pairs of temp tables held on the entity. SelezioneDocumenti holds counterparties and
 * their documents, Simulazione holds the chosen subset, and EsitoPositivo and EsitoNegativo hold
 * the outcome, with error rows linked by IdDoc. The table-name fields and TabellaAnagrafiche must
 * be set before the shared SQL builder runs, because it pastes them into the query text. Saving a
 * wizard state copies every non-null temp table into persistent SSTOperazioniDifferite* tables,
 * keyed by state id and document family, and opening a state rebuilds the tables from those rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Servizi;
using Pellarex.Tabelle;
using Pellarex.Vendite;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Acquisti;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Engine della procedura Operazioni Differite
    /// </summary>
    public class OperazioniDifferiteEngine : WizardEngineBase
    {

        #region Variables

        #region Constructor

        /// <summary>
        /// Costruttore del <see cref="OperazioniDifferiteEngine"/>.
        /// </summary>
        protected OperazioniDifferiteEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        /// <summary>
        /// Header table that SqlComune pastes into its FROM clause under the alias TESTE. Nothing
        /// in this class assigns it, so it must be set before SqlTabellaMaster or SqlTabellaSlave
        /// is called.
        /// </summary>
        public string TabellaDocumenti;

        /// <summary>
        /// Table joined as PROP on CodProprieta in SqlComune. It is inner-joined, so headers whose
        /// CodProprieta has no match in this table never reach the selection.
        /// </summary>
        public string TabellaProprieta;

        /// <summary>
        /// Registry table joined as ANAG in SqlComune and used by its NumeroBlocco filter.
        /// ImpostaTabellaAnagrafiche fills it from the document type just before the selection
        /// query is built.
        /// </summary>
        public string TabellaAnagrafiche;

        #endregion

        #region Wizard Behaviours

        /// <summary>
        /// Azioni per lo stato "First".
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            // No work is done on this transition; the returned result carries no messages and no
            // data.
            ResultEntity result = new ResultEntity();

            return result;
        }

        /// <summary>
        /// Azioni per lo stato "Last".
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            // Same as the other transitions: nothing is read or written here, and the result stays
            // empty.
            ResultEntity result = new ResultEntity();


            return result;
        }

        /// <summary>
        /// Azioni per lo stato "Next".
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            // The real step work lives in the protected Da... methods, which take the ResultEntity
            // to fill, so this override only returns an empty result.
            ResultEntity result = new ResultEntity();

            return result;
        }

        /// <summary>
        /// Azioni per lo stato "Previous".
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            // Moving back performs no cleanup; the temp tables from later steps are dropped only
            // when DaImpostazioniASelezione or DaSelezioneASimulazione rebuild them.
            ResultEntity result = new ResultEntity();


            return result;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Typed view of the wizard entity. The as-cast yields null when mEntity is of another
        /// type, and almost every method here dereferences Entity straight away, so they all
        /// require mEntity to be an OperazioniDifferiteOperativiEntity.
        /// </summary>
        protected OperazioniDifferiteOperativiEntity Entity
        {
            get { return mEntity as OperazioniDifferiteOperativiEntity; }
        }

        #endregion

        #region Methods

        #region Entity

        /// <summary>
        /// Lettura dell'entità.
        /// </summary>
        /// <remarks>
        /// Compilazione delle proprietà di entità con informazioni addizionali (combobox, default value, etc.).
        /// </remarks>
        protected override AbstractWizardEntity Read()
        {
            // The base read runs first so that mEntity exists before the date defaults below
            // overwrite its values.
            base.Read();

            // Both the document-date range and the registration-date range default to the whole
            // month of the application date: a mid-month date gives the first and the last day of
            // that month.
            Entity.DaDataDocumento = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.ADataDocumento = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.DaDataRegistrazione = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.ADataRegistrazione = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

            return Entity;            
        }

        /// <summary>
        /// Validazione dell'intera entità.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {

            // Only the NextState transition out of the "Selezione" step is checked. Every other
            // operation and step passes with no messages.
            if (operation == WizardOperation.NextState && Entity.CurrentState == "Selezione")
            {
                if (!DocumentiSelezionati())
                {
                    // The message is added with code -1. Because it goes into the list, the wizard
                    // should refuse to advance while nothing is selected.
                    messageList.Add(new MessageItem("Selezionare almeno un documento per proseguire", -1)); 
                }
            }



        }

        /// <summary>
        /// Probes the selection master temp table with SELECT TOP 1 for any row whose IsSelected is
        /// 1 or 2, and returns true as soon as one exists. Entity.SelezioneDocumenti and its Master
        /// must be non-null, which holds after a successful DaImpostazioniASelezione.
        /// </summary>
        private bool DocumentiSelezionati()
        {
            DataTable documenti = new DataTable();
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT TOP 1 * ");
            sql.AppendFormat("FROM {0} ", Entity.SelezioneDocumenti.Master.TableName);
            sql.Append("WHERE IsSelected = 1 OR IsSelected = 2 ");

            DataDBFactory.DBCreate().ExecuteRead(documenti, sql.ToString());

            if (documenti.Rows.Count > 0)
            {
                return true; 
            }

            return false; 
        }


        /// <summary>
        /// Chooses the registry table from TipoDocumento. Offers from a Lead go to the CRM client
        /// table, other client-side types go to STDAnagraficaClienti, and supplier-side types go to
        /// STDAnagraficaFornitori. A type not listed leaves the field at its previous value.
        /// </summary>
        private void ImpostaTabellaAnagrafiche()
        {
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                    if (Entity.TipoAnagrafica == TipoAnagrafica.Lead)
                    {
                        TabellaAnagrafiche = "CRMAnagraficaClienti";
                    }
                    else
                    {
                        TabellaAnagrafiche = "STDAnagraficaClienti";
                    }
                        // This break ends the whole offer case, after either branch of the Lead
                        // test.
                        break; 
                case TipologiaDocumento.OrdineClienteImpegnativo:
                case TipologiaDocumento.BollaImmediata:
                case TipologiaDocumento.FatturaImmediata:
                case TipologiaDocumento.FatturaDifferita:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.BollaLavorazione:
                case TipologiaDocumento.FatturaDiAcconto:
                case TipologiaDocumento.NotaDiDebito:
                case TipologiaDocumento.Autofattura:
                    TabellaAnagrafiche = "STDAnagraficaClienti";
                    break;
                case TipologiaDocumento.BollaDifferita:
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.BolloAcquisto:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.OrdiniPOSTicket:
                case TipologiaDocumento.ImpegnoFornitore:
                case TipologiaDocumento.OffertaFornitore:
                case TipologiaDocumento.FatturaAccontoAcquisto:
                case TipologiaDocumento.NotaDebitoAcquisto:
                    TabellaAnagrafiche = "STDAnagraficaFornitori";
                    break;
            }
        }


        /// <summary>
        /// Builds the selection step. It drops any earlier selection tables, sets the registry
        /// table, normalises the number range, and then creates a counterparty/document temp-table
        /// pair from the shared SQL. On an empty result it sends the wizard back to "Filtri".
        /// </summary>
        protected void DaImpostazioniASelezione(ResultEntity result)
        {
            PropertyRelation relationMasterSlave;

            // Dropping the old tables first keeps repeated runs of this step from leaving orphaned
            // temp tables. Each half is checked separately because either one may be null.
            if (Entity.SelezioneDocumenti != null)
            {
                if (Entity.SelezioneDocumenti.Master != null)
                {
                    DropTempTable(Entity.SelezioneDocumenti.Master);
                }
                if (Entity.SelezioneDocumenti.Slave != null)
                {
                    DropTempTable(Entity.SelezioneDocumenti.Slave);
                }
            }

            // This must run before SqlTabellaMaster and SqlTabellaSlave. SqlComune embeds
            // TabellaAnagrafiche in its ANAG join, and a stale or empty value would target the
            // wrong table.
            ImpostaTabellaAnagrafiche(); 

            // Documents (slave) hang under counterparties (master) by IdAnagrafica, compared as
            // strings.
            relationMasterSlave = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.String);

            // Both queries take their parameters from the entity's "Filtri" group, so the two
            // queries see the same filter values.
            DataParameters selezioniDataMaster = Entity.GetDataParameters("Filtri");
            DataParameters selezioniDataSlave = Entity.GetDataParameters("Filtri");

            // This variable holds the header table that CodBetween reads numbers from: ATTDocTeste
            // for the active cycle and PASDocTeste for every other family.
            string numeroMin = string.Empty;
            
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                numeroMin = "ATTDocTeste";
            }
            else
            {
                numeroMin = "PASDocTeste"; 
            }

            // CodBetween turns the typed from/to numbers into the two bounds actually used. It is
            // given the declared string length of ANumeroDocumento, the header table and the
            // NumeroDocumento column. The list is read at index 0 as the lower bound and index 1
            // as the upper bound, so it must contain at least two items.
            List<string> listaDocumenti = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DaNumeroDocumento, Entity.ANumeroDocumento, Entity.GetStringLenFromAttribute("ANumeroDocumento"), true, numeroMin, "NumeroDocumento");


            // These values feed the NumeroDocumento >= and <= clauses of SqlComune. If a bound is
            // null or empty, LEN(ISNULL(...,'')) = 0 holds and that clause is switched off.
            selezioniDataMaster.Add(new DataParameter("DaNumeroDocumento", DataType.String, listaDocumenti[0]));
            selezioniDataMaster.Add(new DataParameter("ANumeroDocumento", DataType.String, listaDocumenti[1]));

            // The slave query needs the same number bounds as the master. Otherwise a counterparty
            // could show up with documents from outside the range.
            selezioniDataSlave.Add(new DataParameter("DaNumeroDocumento", DataType.String, listaDocumenti[0]));
            selezioniDataSlave.Add(new DataParameter("ANumeroDocumento", DataType.String, listaDocumenti[1]));

            // The pair is named "SelezioneDocumenti". Master rows map to
            // OperazioniDifferiteTestaControparte and slave rows to OperazioniDifferiteRiga, and
            // both queries are produced by SqlComune, so they apply identical filters.
            TempTable1N simulazione = CreateTempTable1N<OperazioniDifferiteTestaControparte, OperazioniDifferiteRiga>("SelezioneDocumenti", SqlTabellaMaster(), selezioniDataMaster, SqlTabellaSlave(Entity.TipoFamiglia), selezioniDataSlave, relationMasterSlave);



            // Se non ci sono documenti da visualizzare mi limito a restituire un messaggio all'utente
            if (simulazione.Master.IsEmpty)
            {
                // The warning goes back with a "CurrentState" of "Filtri", so the wizard returns
                // to the filter step. Clearing SelezioneDocumenti makes SaveState skip the
                // selection tables.
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                result.Data.Add("CurrentState", "Filtri");
                Entity.SelezioneDocumenti = null;
            }
            else
            {
                // The table pair is kept on the entity because DocumentiSelezionati,
                // DaSelezioneASimulazione and SalvaSelezioni all read its table names later.
                Entity.SelezioneDocumenti = simulazione;

                result.Data.Add(simulazione);
            }
        }

        /// <summary>
        /// Copies the chosen selection into a "Simulazione" table pair and writes into each copied
        /// document row the flags that the final step would apply. Nothing in the documents
        /// themselves is changed. TEngine is used only to read documents so that their full numbers
        /// can be shown.
        /// </summary>
        protected void DaSelezioneASimulazione<TEngine, TEntity>(ResultEntity result, string itemName) where TEngine : DocumentoOperativoEngine where TEntity : DocumentoOperativoEntity
        {

            // Drops the previous preview so that re-entering this step rebuilds it from the
            // current selection.
            if (Entity.Simulazione != null)
            {
                if (Entity.Simulazione.Master != null)
                {
                    DropTempTable(Entity.Simulazione.Master);
                }
                if (Entity.Simulazione.Slave != null)
                {
                    DropTempTable(Entity.Simulazione.Slave);
                }
            }

            PropertyRelation relationMasterSlave;

            relationMasterSlave = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.String);

            StringBuilder sqlMaster = new StringBuilder();

            // The master copy keeps counterparty rows whose IsSelected is 1 or 2. The slave copy
            // below keeps only document rows with IsSelected = 1, so only ticked documents go
            // forward.
            sqlMaster.Append("SELECT * ");
            sqlMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlMaster.AppendFormat("FROM {0} ", Entity.SelezioneDocumenti.Master.TableName);
            sqlMaster.Append("WHERE IsSelected = 1 OR IsSelected = 2 ");

            StringBuilder sqlSlave = new StringBuilder();
            sqlSlave.Append("SELECT * ");
            sqlSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSlave.AppendFormat("FROM {0} ", Entity.SelezioneDocumenti.Slave.TableName);
            sqlSlave.Append("WHERE IsSelected = 1 ");

            // The pair is created without parameters, since both queries are plain copies of
            // existing temp tables. It is added to result.Data, and the write-back and the Refresh
            // below look it up again under the name "Simulazione".
            TempTable1N simulazione = CreateTempTable1N<OperazioniDifferiteTestaControparte, OperazioniDifferiteRiga>("Simulazione", sqlMaster.ToString(), new DataParameters(), sqlSlave.ToString(), new DataParameters(), relationMasterSlave);
            result.Data.Add(simulazione);

            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} ", simulazione.Slave.TableName);

            DataDB db = DataDBFactory.DBCreate();

            // Loads every copied document row as an object so the preview flags can be set in
            // memory and then written back in one update.
            List<OperazioniDifferiteRiga> listRighe = db.ExecuteRead<List<OperazioniDifferiteRiga>>(sql.ToString());

            // A single document engine serves every row; it is used only when a row needs its
            // number looked up.
            TEngine docEngine = CreateEngine<TEngine>(itemName);

            foreach (OperazioniDifferiteRiga riga in listRighe)
            {
                // Outside closing mode, each row receives the registration, warehouse and
                // numbering choices. Emesso mirrors NumerazioneDocumento, so it previews whether
                // the document would end up numbered.
                if (!Entity.ChiusuraDocumento)
                {
                    riga.Registrato = Entity.RegistrazioneDocumento;
                    riga.Magazzino = Entity.RegistrazioneMagazzino;
                    riga.Emesso = Entity.NumerazioneDocumento;
                    
                    // When numbering is requested, a row that already has a number shows the
                    // document's full number read through the engine. A row without a number gets
                    // the literal text "Da Assegnare".
                    if (Entity.NumerazioneDocumento)
                    {
                        if (!string.IsNullOrWhiteSpace(riga.NumeroDocumento))
                        {
                            TEntity documento = docEngine.ExecuteRead<TEntity>(riga.IdDoc, false);
                            riga.NumeroDocumento = documento.NumerazioneDocumentoEDI.NumeroCompleto;
                        }
                        else
                        {
                            riga.NumeroDocumento = "Da Assegnare";
                        }
                    }
                }
                else
                {
                    // In closing mode only StatoChiusura changes to Chiuso. The flag columns keep
                    // the values they were read with.
                    riga.StatoChiusura = StatoChiusuraDocumento.Chiuso; 
                }
                // Marking every row Modified is what makes the ExecuteUpdate below write each one
                // back to the slave temp table.
                riga.State = EntityState.Modified;
            }

            // The update is bound to a SELECT * over the simulation slave table, so the changed
            // row objects are written into that temp table.
            db.ExecuteUpdate(listRighe, "SELECT * FROM " + result.Data.Get<TempTable1N>("Simulazione").Slave.TableName);

            // Refresh is called on the table object after the direct write-back.
            Refresh(result.Data.Get<TempTable1N>("Simulazione"));

            // The new pair is stored on the entity only at the end. DaSimulazioneAListaControllo
            // and SalvaSimulazione read it from there.
            Entity.Simulazione = simulazione;
        }

        /// <summary>
        /// Final step. For each ticked row of the simulation, it loads the document, applies the
        /// option flags, and runs the document engine's check. The row is then filed as a positive
        /// or a negative outcome, with one error row per message. When salvataggio is true, each
        /// document that passes is also saved, and the numbers assigned by the save are read back.
        /// </summary>
        protected void DaSimulazioneAListaControllo<TEngine, TEntity>(ResultEntity result, bool salvataggio, string itemName) where TEngine : DocumentoOperativoEngine where TEntity : DocumentoOperativoEntity
        {

            DataDB db = DataDBFactory.DBCreate();
            PropertyRelation relationMasterSlave;

            StringBuilder sqlPositivoSlave = new StringBuilder();


            // Default Sql per gli esiti positivi
            sqlPositivoSlave.Append("SELECT * ");
            // WHERE 0 = 1 copies the structure of the simulation slave table but no rows, which
            // gives an empty positive table with the same columns.
            sqlPositivoSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlPositivoSlave.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
            sqlPositivoSlave.AppendFormat("WHERE 0 = 1 ", new object[0]);
            TempTable simulazioneEsitoPositivoSlave = CreateTempTable<OperazioniDifferiteRiga>("EsitoPositivo", sqlPositivoSlave.ToString());


            StringBuilder sqlNegativoMaster = new StringBuilder();
            StringBuilder sqlNegativoErrori = new StringBuilder();
            // Negative documents (master) and their error messages (slave) are linked by IdDoc as
            // an integer, unlike the IdAnagrafica link used by the earlier steps.
            relationMasterSlave = new PropertyRelation("IdDoc", "IdDoc", DataType.Int);
            // Default Sql per gli esiti negativi
            sqlNegativoMaster.Append("SELECT * ");
            sqlNegativoMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlNegativoMaster.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
            sqlNegativoMaster.Append("WHERE 0 = 1 ");
            // The error table is defined from literals: IdDoc and TipoErrore as INT and
            // Descrizione as Text, which match the fields of OperazioniDifferiteErrori.
            sqlNegativoErrori.Append("SELECT CAST(0 As INT) As IdDoc, CAST(0 As INT) As TipoErrore, CAST('' As Text) As Descrizione ");

            sqlNegativoErrori.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            // This overload takes no parameters, because neither query refers to one.
            TempTable1N simulazioneEsitoNegativo = CreateTempTable1N<OperazioniDifferiteRiga, OperazioniDifferiteErrori>("EsitoNegativo", sqlNegativoMaster.ToString(), sqlNegativoErrori.ToString(), relationMasterSlave);

            // Qui proseguo con la ricerca dei documenti da processare
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
            // Only rows still ticked (IsSelected = 1) in the simulation are processed, so
            // unticking a row in the preview removes it from the run.
            sql.Append("WHERE IsSelected = 1 ");

            List<OperazioniDifferiteRiga> listRighe = db.ExecuteRead<List<OperazioniDifferiteRiga>>(sql.ToString());

            // The check and update calls below take no document argument and follow the read on
            // the same engine. For each row the order must stay: read, set options, check, save.
            TEngine docEngine = CreateEngine<TEngine>(itemName);

            #region ForEach comandi

            List<OperazioniDifferiteRiga> righeEsitoPositivo = new List<OperazioniDifferiteRiga>();
            List<OperazioniDifferiteRiga> righeEsitoNegativo = new List<OperazioniDifferiteRiga>();
            List<OperazioniDifferiteErrori> erroriEsitoNegativo = new List<OperazioniDifferiteErrori>();
            // The connection is opened once for the EscludiControllo updates in the loop and
            // closed in finally, also when an exception occurs.
            db.Open();
            try
            {
                foreach (OperazioniDifferiteRiga riga in listRighe)
                {
                    #region Recupero del documento

                    TEntity documento = docEngine.ExecuteRead<TEntity>(riga.IdDoc, false);
                    // The loaded document's EntityState is set to StepByStep before its options
                    // are set and the check runs.
                    documento.EntityState = CardEntityState.StepByStep;

                    #endregion

                    #region Opzioni documento
                    if (!Entity.ChiusuraDocumento)
                    {
                        documento.OpzioniDocumento.NumeraDocumento = Entity.NumerazioneDocumento;
                        documento.OpzioniDocumento.RegistraDocumento = Entity.RegistrazioneDocumento;

                        // A document that is already registered, processed while warehouse
                        // registration is requested, keeps RegistraDocumento true even when
                        // RegistrazioneDocumento is false.
                        if (documento.Registrato && Entity.RegistrazioneMagazzino)
                        {
                            documento.OpzioniDocumento.RegistraDocumento = true; 
                        }


                        // The analytic movements are touched only when the Analitica module is
                        // licensed; otherwise they stay as loaded.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                        {
                            AggiornaMovimentiAnalitici(documento);
                        }

                        // The warehouse option is overwritten only for documents whose
                        // Accompagnatoria flag is set. Other documents keep the value they were
                        // loaded with.
                        if (documento.Accompagnatoria)
                        {
                            documento.OpzioniDocumento.RegistraMagazzino = Entity.RegistrazioneMagazzino;
                        }

                        // This direct cast throws if an active-cycle document's Impostazioni is
                        // not an ImpostazioniVendite. The blocking-credit choice is passed only to
                        // active-cycle documents.
                        if (documento.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                        {
                            ((ImpostazioniVendite)documento.Impostazioni).IncludiClientiFidoBloccante = Entity.IncludiClientiFidoBloccante;
                        }
                        if (documento.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                        {
                            // For passive-cycle documents the wizard entity must be an
                            // OperazioniDifferiteAcquistiEntity. Otherwise the cast throws and the
                            // catch below adds its warning and rethrows.
                            documento.OpzioniDocumento.AggiornaValoriMagazzino = ((OperazioniDifferiteAcquistiEntity)Entity).AggiornaValoriMagazzino;
                        }
                    }
                    else
                    {
                        // Se stiamo operando nell'ambito dela chiusura documento i loro flag devono rprododurre con precisisone lo stato di quelli originAli
                        documento.OpzioniDocumento.RegistraDocumento = documento.Registrato;
                        // In closing mode the options are copied from the document's own
                        // Registrato, Magazzino and Emesso flags, so the save repeats the
                        // document's current state.
                        documento.OpzioniDocumento.RegistraMagazzino = documento.Magazzino;
                        documento.OpzioniDocumento.NumeraDocumento = documento.Emesso;

                        // Every row not yet closed is marked as closed manually. Rows that are
                        // already closed are left as they are.
                        foreach (RigaDocumentoOperativo rigaOp in documento.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => !a.RigaChiusa))
                        {
                            rigaOp.RigaChiusaManuale = true; 
                        }

                    }


                    #endregion

                    // WarningOff is the inverse of WarningBloccanti, so warnings are switched off
                    // exactly when they do not block.
                    documento.WarningOff = !Entity.WarningBloccanti;


                    // When a saved state exists, this document's row in
                    // SSTOperazioniDifferiteDocumenti is flagged EscludiControllo = 1 for the
                    // check and the save, and then reset to 0 after them. Both updates are
                    // filtered by IdDoc and TipoFamiglia.
                    if (Entity.IdStatoSalvato > 0)
                    {
                        DataParameters param = new DataParameters();

                        param.Add(new DataParameter("@TipoFamiglia", DataType.Int, Entity.TipoFamiglia));
                        param.Add(new DataParameter("@IdDoc", DataType.Int, documento.IdDocumento));

                        StringBuilder exclude = new StringBuilder();
                        exclude.Append("UPDATE SSTOperazioniDifferiteDocumenti SET EscludiControllo = 1 ");
                        exclude.Append("WHERE IdDoc = @IdDoc AND TipoFamiglia = @TipoFamiglia");
                        db.ExecuteCommand(exclude.ToString(), param);
                    }

                    // A new list for each document keeps one document's messages from being
                    // recorded against another.
                    MessageList messageList = new MessageList();
                    docEngine.ExecuteCheckEntity(messageList);


                    // With WarningBloccanti set, any error or warning sends the row to the
                    // negative list. For example, a document with one warning and no errors lands
                    // in EsitoNegativo with one error row of that warning's type.
                    if (Entity.WarningBloccanti)
                    {
                        if (messageList.HasErrors || messageList.HasWarnings)
                        {
                            righeEsitoNegativo.Add(riga);

                            // Rows and error rows are marked Added so the ExecuteUpdate calls
                            // after the loop insert them into the outcome temp tables.
                            riga.State = EntityState.Added;
                            foreach (MessageItem m in messageList)
                            {
                                OperazioniDifferiteErrori err = new OperazioniDifferiteErrori();
                                err.State = EntityState.Added;
                                err.IdDoc = riga.IdDoc; 
                                err.TipoErrore = m.Type;
                                err.Descrizione = m.Text;
                                erroriEsitoNegativo.Add(err);
                            }
                        }
                        else
                        {
                            riga.State = EntityState.Added;
                            righeEsitoPositivo.Add(riga);

                            // The document is saved only when salvataggio is true. With false, the
                            // step just sorts documents by their check result.
                            if (salvataggio)
                            {
                                docEngine.ExecuteUpdate();
                            }
                        }

                    }
                    else
                    {
                        // Without WarningBloccanti only errors block. A document with warnings but
                        // no errors is counted as positive and is saved, and its warnings are not
                        // recorded anywhere.
                        if (messageList.HasErrors)
                        {
                            righeEsitoNegativo.Add(riga);

                            riga.State = EntityState.Added;
                            foreach(MessageItem m in messageList)
                            {
                                OperazioniDifferiteErrori err = new OperazioniDifferiteErrori();
                                err.State = EntityState.Added;
                                err.IdDoc = riga.IdDoc;
                                err.TipoErrore = m.Type;
                                err.Descrizione = m.Text;
                                erroriEsitoNegativo.Add(err);
                            }
                        }
                        else
                        {
                            // Anche se ci sono warning qui devo garantire il salvataggio	
                            riga.State = EntityState.Added;
                            righeEsitoPositivo.Add(riga);

                            if (salvataggio)
                            {
                                docEngine.ExecuteUpdate();
                            }
                        }
                    }

                    // Resets EscludiControllo to 0 for this document, the counterpart of the
                    // update made before the check.
                    if (Entity.IdStatoSalvato > 0)
                    {
                        DataParameters param = new DataParameters();

                        param.Add(new DataParameter("@TipoFamiglia", DataType.Int, Entity.TipoFamiglia));
                        param.Add(new DataParameter("@IdDoc", DataType.Int, documento.IdDocumento));
                        
                        StringBuilder exclude = new StringBuilder();
                        exclude.Append("UPDATE SSTOperazioniDifferiteDocumenti SET EscludiControllo = 0 ");
                        exclude.Append("WHERE IdDoc = @IdDoc AND TipoFamiglia = @TipoFamiglia");
                        db.ExecuteCommand(exclude.ToString(), param);
                    }

                }
            }
            catch
            {
                // The warning is added to the caller's result and the exception is then rethrown.
                // The finally block still closes the connection, and the outcome lists are never
                // written.
                result.MessageList.Add(new MessageItem("Si è verificato un errore in fase di salvataggio dei documenti", -1, MessageType.Warning));
                throw; 
                           
            }
            finally
            {
                db.Close();
            }

            #endregion;

            // The outcome rows are written only after the loop has finished, each list bound to
            // the SELECT * of its own temp table.
            db.ExecuteUpdate(righeEsitoPositivo, "SELECT * FROM " + simulazioneEsitoPositivoSlave.TableName);

            db.ExecuteUpdate(righeEsitoNegativo, "SELECT * FROM " + simulazioneEsitoNegativo.Master.TableName);
            db.ExecuteUpdate(erroriEsitoNegativo, "SELECT * FROM " + simulazioneEsitoNegativo.Slave.TableName);


            // After a real save, the positive table is read back. When numbering was requested,
            // each document is read again to take the full number and Partita that the save
            // produced, and the rows are written back to the temp table.
            if (salvataggio)
            {
                StringBuilder sqlNum = new StringBuilder();
                sqlNum.Append("SELECT * ");
                sqlNum.AppendFormat("FROM {0} ", simulazioneEsitoPositivoSlave.TableName);
                List<OperazioniDifferiteRiga> righeNumerazione = db.ExecuteRead<List<OperazioniDifferiteRiga>>(sqlNum.ToString());

                foreach (OperazioniDifferiteRiga riga in righeNumerazione)
                {
                    if (Entity.NumerazioneDocumento)
                    {
                        TEntity documento = docEngine.ExecuteRead<TEntity>(riga.IdDoc, false);
                        riga.NumeroDocumento = documento.NumerazioneDocumentoEDI.NumeroCompleto;
                        riga.Partita = documento.Partita;
                    }
                }

                db.ExecuteUpdate(righeNumerazione, "SELECT * FROM " + simulazioneEsitoPositivoSlave.TableName);
            }

            // Both outcome tables are refreshed and returned in result.Data. The caller is
            // expected to put them on Entity.EsitoPositivo and Entity.EsitoNegativo, which are the
            // properties SaveState persists.
            Refresh(simulazioneEsitoPositivoSlave);
            Refresh(simulazioneEsitoNegativo);

            result.Data.Add(simulazioneEsitoPositivoSlave);
            result.Data.Add(simulazioneEsitoNegativo);
        }

        /// <summary>
        /// Empties the lines of both linked analytic movements, by commessa and by cost centre,
        /// replacing them with a new empty list. A movement is skipped when it is null or when its
        /// header is marked MovimentoManuale.
        /// </summary>
        private void AggiornaMovimentiAnalitici<TEntity>(TEntity documentoEntity) where TEntity: DocumentoOperativoEntity
        {

            MovimentoAnaliticoCom movimentoAnaliticoCom = documentoEntity.GetMovimentoAnaliticoCom();

            if (movimentoAnaliticoCom != null && !movimentoAnaliticoCom.Testa.MovimentoManuale)
            {
                movimentoAnaliticoCom.Righe = new ObservableList<RigaMovimentoAnaliticoComCollegatoEntity>();
            }
            MovimentoAnaliticoCdc movimentoAnaliticoCdc = documentoEntity.GetMovimentoAnaliticoCdc();

            if (movimentoAnaliticoCdc != null && !movimentoAnaliticoCdc.Testa.MovimentoManuale)
            {
                movimentoAnaliticoCdc.Righe = new ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            }
        }

        #region SQL 

        /// <summary>
        /// Counterparty query. It reuses the shared SELECT and groups on every selected column, so
        /// each counterparty appears once, sorted by RagioneSociale and then IdAnagrafica.
        /// </summary>
        protected string SqlTabellaMaster()
        {
            StringBuilder sql = SqlComune(true);

            sql.Append("GROUP BY  ANA.IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Telefono, E_mail ");
            sql.Append("ORDER BY  RagioneSociale, IdAnagrafica ");

            return sql.ToString();
        }

        /// <summary>
        /// Document query. Active-cycle rows are sorted by date and then document number, and every
        /// other family by date and then IdDoc.
        /// </summary>
        protected string SqlTabellaSlave(TipoFamigliaDocumento tipoFamiglia)
        {
            StringBuilder sql = SqlComune(false);

            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                sql.Append("ORDER BY DataDocumento, NumeroDocumento ");
            }
            else
            {
                sql.Append("ORDER BY DataDocumento, IdDoc ");
            }


            return sql.ToString();
        }

        /// <summary>
        /// Builds the SELECT ... INTO used by both the selection master and slave. The master flag
        /// picks either counterparty columns or document-header columns; the joins and the whole
        /// WHERE clause are identical. The caller appends GROUP BY and ORDER BY.
        /// </summary>
        protected StringBuilder SqlComune(bool master)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT DISTINCT ");

            if (!master)
            {
                sql.Append("IdDoc, TESTE.IdAnagrafica, TESTE.DataRegistrazione, DataDocumento, NumeroDocumento, TESTE.SezionaleIva, ");
                sql.Append("TESTE.CodBollettario, TESTE.Partita, TESTE.CodDivisa, TESTE.TotImponibileVB, TESTE.TotImpostaVB, ");
                sql.Append("TESTE.TotDocumentoVB, TESTE.CodPagamento, STDCondizioniPagamentoTeste.Descrizione AS DescrizioneCondizionePagamento, TESTE.Emesso, TESTE.Registrato, TESTE.Magazzino, ");
                sql.Append("TESTE.StatoChiusura, TESTE.Commento ");
            }
            else
            {
                sql.Append("ANA.IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Telefono, E_mail ");
            }

            // As in every temp-table query here, the target is written as TempTablePlaceHolder
            // rather than a real table name.
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);



            // Header and property tables come from the public fields, so a wrong field value
            // changes which documents are read.
            sql.AppendFormat("FROM {0} TESTE ", TabellaDocumenti);

            sql.AppendFormat("INNER JOIN {0} PROP ", TabellaProprieta);
            sql.Append("ON TESTE.CodProprieta = PROP.CodProprieta ");

            // La select cambia in base alla tipo di ricerca
            if (Entity.TipoDocumento != TipologiaDocumento.OrdiniPOSTicket)
            {

                // For every type except POS tickets, the joins are INNER, so a document without a
                // matching registry row is dropped. A Lead search reads CRMAnagrafiche instead of
                // STDAnagrafiche.
                sql.AppendFormat("INNER JOIN {0} ANA ", (Entity.TipoAnagrafica == TipoAnagrafica.Lead) ? "CRMAnagrafiche" : "STDAnagrafiche");
                sql.Append("ON TESTE.IdAnagrafica = ANA.IdAnagrafica ");

                sql.AppendFormat("INNER JOIN {0} ANAG ", TabellaAnagrafiche);
                sql.Append("ON TESTE.IdAnagrafica = ANAG.IdAnagrafica ");

            }
            else
            {
                // POS tickets use LEFT JOINs, so tickets without a counterparty are still listed;
                // their counterparty columns come back NULL.
                sql.AppendFormat("LEFT JOIN {0} ANA ", (Entity.TipoAnagrafica == TipoAnagrafica.Lead) ? "CRMAnagrafiche" : "STDAnagrafiche");
                sql.Append("ON TESTE.IdAnagrafica = ANA.IdAnagrafica ");

                sql.AppendFormat("LEFT JOIN {0} ANAG ", TabellaAnagrafiche);
                sql.Append("ON TESTE.IdAnagrafica = ANAG.IdAnagrafica ");
            }

            // The commessa rows are LEFT-joined, and they are needed only by the optional causale,
            // commessa and sottocommessa filters appended further on.
            sql.Append("LEFT JOIN ANAMovCommessaRighe COM ON TESTE.LinkMovimentoANACommesse = COM.IdMovCommessa ");

            sql.Append("LEFT JOIN STDCondizioniPagamentoTeste ");
            sql.AppendFormat("ON TESTE.CodPagamento = STDCondizioniPagamentoTeste.CodPagamento ");

            // Each optional bound follows the pattern "parameter IS NULL OR column compares to
            // parameter". If only ADataDocumento is set, for example, the lower date clause is
            // true for every row and only the upper bound filters.
            sql.Append("WHERE	(	@Controparte = 0 ");
            sql.Append("OR		@Controparte = @Controparte) ");
            sql.Append("AND	(	@DaDataDocumento IS NULL ");
            sql.Append("OR		TESTE.DataDocumento >= @DaDataDocumento) ");
            sql.Append("AND	(	@ADataDocumento IS NULL ");
            sql.Append("OR		TESTE.DataDocumento <= @ADataDocumento) ");
            sql.Append("AND	(	@DaDataRegistrazione IS NULL ");
            sql.Append("OR		TESTE.DataRegistrazione >= @DaDataRegistrazione) ");
            sql.Append("AND	(	@ADataRegistrazione IS NULL ");
            sql.Append("OR		TESTE.DataRegistrazione <= @ADataRegistrazione) ");
            // String bounds test LEN(ISNULL(p,'')) = 0, so both NULL and an empty string switch
            // the clause off.
            sql.Append("AND	(	LEN(ISNULL(@DaNumeroDocumento,'')) = 0 ");
            sql.Append("OR		NumeroDocumento		>= @DaNumeroDocumento) ");
            sql.Append("AND	(	LEN(ISNULL(@ANumeroDocumento, '')) = 0 ");
            sql.Append("OR		NumeroDocumento		<= @ANumeroDocumento) ");
            // A @Controparte of 0 means any counterparty; any other value keeps only rows with
            // that ANA.IdAnagrafica.
            sql.Append("AND	(	@Controparte = 0 ");
            sql.Append("OR		ANA.IdAnagrafica = @Controparte) ");
            sql.Append("AND	(	LEN(ISNULL(@ProprietaDocumento,'')) = 0 ");
            sql.AppendFormat("OR		TESTE.CodProprieta = @ProprietaDocumento) ");

            // Qui occorre una select in base alla famiglia del documento 
            sql.Append("AND ");
            sql.Append("( ");
            // Adds the family-specific numbering filter from FiltriPerTipoDocumento inside its own
            // parentheses, so its ORs cannot escape the surrounding ANDs.
            sql.Append(FiltriPerTipoDocumento());
            sql.Append(") ");

            // The header's TipoDocumento must equal the parameter exactly. The same parameter also
            // selects the branch inside the numbering filter above.
            sql.Append("AND	( TESTE.TipoDocumento = @TipoDocumento) ");

            // Il filtro di esclusione deve agire anche in base alla tipologia dello stato			
            if (Entity.EscludiGiaNumerati)
            {
                // With EscludiGiaNumerati, only headers whose Emesso is 0 are kept.
                sql.Append("AND TESTE.Emesso = 0 ");
            }

            if (Entity.EscludiGiaRegistrati)
            {
                // For the four bolla types, "already registered" means registered to the
                // warehouse, so Magazzino is tested. For every other type, Registrato is tested.
                if (Entity.TipoDocumento == TipologiaDocumento.BollaImmediata ||
                    Entity.TipoDocumento == TipologiaDocumento.BollaDifferita ||
                    Entity.TipoDocumento == TipologiaDocumento.BolloAcquisto ||
                    Entity.TipoDocumento == TipologiaDocumento.BollaLavorazione)
                {
                    sql.Append("AND TESTE.Magazzino = 0 ");
                }
                else
                {
                    sql.Append("AND TESTE.Registrato = 0 ");
                }
            }

            // Counterparties with a non-zero NumeroBlocco are excluded unless
            // IncludiControparteBloccata is set. This filter is never applied to Leads.
            if (!Entity.IncludiControparteBloccata && Entity.TipoAnagrafica != TipoAnagrafica.Lead)
            {
                sql.Append("AND ANAG.NumeroBlocco = 0 ");
            }

            // Hides documents that belong to another saved operation of the same family. Rows
            // saved under the current @IdOperazioniDifferite stay visible.
            sql.Append(" AND IdDoc NOT IN ( ");
            sql.Append(" SELECT IdDoc FROM SSTOperazioniDifferiteDocumenti ");
            sql.Append(" WHERE TipoFamiglia = @TipoFamiglia ");
            sql.Append(" AND  IdOperazioniDifferite <> @IdOperazioniDifferite ");
            sql.Append(" ) ");

            // Each analytic filter is appended only when its entity value is not blank.
            if (!string.IsNullOrWhiteSpace(Entity.CausaleAnalitica))
            {
                sql.Append("AND COM.CodCausaleAnalitica = @CausaleAnalitica ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                sql.Append("AND COM.CodCommessa = @Commessa ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.Sottocommessa))
            {
                sql.Append("AND COM.CodSottocommessa = @Sottocommessa ");
            }

            // In closing mode, headers whose StatoChiusura is 2 are left out.
            if (Entity.ChiusuraDocumento)
            {
                sql.Append("AND TESTE.StatoChiusura <> 2 ");
            }


            return sql;
        }

        private string FiltriPerTipoDocumento()
        {
            StringBuilder sql = new StringBuilder();
            // Filtri per gli attivi; 
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                // Questi tipi usano il codice classe come codice di numerazione
                sql.Append("(@TipoDocumento = 2 AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sql.Append("OR TESTE.CodClasse = @Numerazione)) ");

                sql.Append("OR (@TipoDocumento = 1 AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sql.Append("OR TESTE.CodClasseOfferta = @Numerazione)) ");

                sql.Append("OR (@TipoDocumento IN (3,7) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sql.Append("OR TESTE.CodBollettario = @Numerazione)) ");

                sql.Append("OR (@TipoDocumento IN (4,5,6,54,55,56) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sql.Append("OR TESTE.SezionaleIva = @Numerazione)	) ");
            }

            // The passive-cycle groups test the same four columns as the active ones, but for a
            // different set of TipoDocumento codes.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                // Questi tipi usano il codice classe come codice di numerazione
                sql.Append("(@TipoDocumento IN (11,16,17) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sql.Append("OR TESTE.CodClasse = @Numerazione)) ");

                sql.Append("OR (@TipoDocumento = 18 AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sql.Append("OR TESTE.CodClasseOfferta = @Numerazione)) ");

                sql.Append("OR (@TipoDocumento IN (12,15) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sql.Append("OR TESTE.CodBollettario = @Numerazione)) ");

                sql.Append("OR (@TipoDocumento IN (13,14,63,64) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sql.Append("OR TESTE.SezionaleIva = @Numerazione)	) ");

            }
            return sql.ToString();
        }


        #endregion

        /// <summary>
        /// Copies every row of the positive temp table into
        /// SSTOperazioniDifferiteListaControlloEsitoPositivo, stamped with the state id and the
        /// family. It runs inside the caller's transaction on the given connection.
        /// </summary>
        protected void SalvaEsitoPositivo(DataDB db, int IdStatoSalvato)
        {

            DataParameters param = new DataParameters(new DataParameter("IdOperazioniDifferite", DataType.Int, IdStatoSalvato));
            param.Add(new DataParameter("@TipoFamiglia", DataType.String, Entity.TipoFamiglia));

            StringBuilder sql = new StringBuilder();
            sql.Clear();
            sql.Append("INSERT INTO SSTOperazioniDifferiteListaControlloEsitoPositivo ");
            sql.Append("SELECT IdOperazioniDifferite = @IdOperazioniDifferite, IdDoc, IdAnagrafica, DataRegistrazione, DataDocumento, NumeroDocumento, SezionaleIva, ");
            sql.Append("CodBollettario, Partita, CodDivisa, TotImponibileVB, TotImpostaVB, ");
            sql.Append("TotDocumentoVB, CodPagamento, Emesso, Registrato, Magazzino, ");
            sql.Append("StatoChiusura, Commento, TipoFamiglia = @TipoFamiglia ");
            sql.AppendFormat("FROM {0} ", Entity.EsitoPositivo.TableName);

            db.ExecuteCommand(sql.ToString(), param);
        }

        /// <summary>
        /// Saves the simulation pair. Counterparties go to AnagraficheSimulazione and documents to
        /// DocumentiSimulazione, and each row's IsSelected is stored as Selezione, which
        /// PropagaSelezioni copies back when the state is opened.
        /// </summary>
        protected void SalvaSimulazione(DataDB db, int IdStatoSalvato)
        {
            DataParameters param = new DataParameters(new DataParameter("IdOperazioniDifferite", DataType.Int, IdStatoSalvato));
            param.Add(new DataParameter("@TipoFamiglia", DataType.String, Entity.TipoFamiglia));

            StringBuilder sql = new StringBuilder();

            sql.Append("INSERT INTO SSTOperazioniDifferiteAnagraficheSimulazione ");
            sql.Append("SELECT IdOperazioniDifferite = @IdOperazioniDifferite, IdAnagrafica, RagioneSociale, ");
            sql.Append("RagioneSociale2, Indirizzo, Citta, Telefono, E_mail, Selezione = IsSelected, TipoFamiglia = @TipoFamiglia ");
            sql.AppendFormat("FROM {0} ", Entity.Simulazione.Master.TableName);
            db.ExecuteCommand(sql.ToString(), param);

            sql.Clear();
            sql.Append("INSERT INTO SSTOperazioniDifferiteDocumentiSimulazione ");
            sql.Append("SELECT IdOperazioniDifferite = @IdOperazioniDifferite, IdDoc, IdAnagrafica, DataRegistrazione, DataDocumento, NumeroDocumento, SezionaleIva, ");
            sql.Append("CodBollettario, Partita, CodDivisa, TotImponibileVB, TotImpostaVB, ");
            sql.Append("TotDocumentoVB, CodPagamento, Emesso, Registrato, Magazzino, ");
            sql.Append("StatoChiusura, Commento, Selezione = IsSelected, TipoFamiglia = @TipoFamiglia ");
            sql.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
            db.ExecuteCommand(sql.ToString(), param);
        }

        /// <summary>
        /// Saves the selection pair in the same way. Every document row starts with
        /// EscludiControllo = 0, the value that DaSimulazioneAListaControllo flips around each
        /// document's check.
        /// </summary>
        protected void SalvaSelezioni(DataDB db, int IdStatoSalvato)
        {
            DataParameters param = new DataParameters(new DataParameter("IdOperazioniDifferite", DataType.Int, IdStatoSalvato));
            param.Add(new DataParameter("@TipoFamiglia", DataType.String, Entity.TipoFamiglia));

            StringBuilder sql = new StringBuilder();

            sql.Append("INSERT INTO SSTOperazioniDifferiteAnagrafiche ");
            sql.Append("SELECT IdOperazioniDifferite = @IdOperazioniDifferite, IdAnagrafica, RagioneSociale, ");
            sql.Append("RagioneSociale2, Indirizzo, Citta, Telefono, E_mail, Selezione = IsSelected, TipoFamiglia = @TipoFamiglia ");
            sql.AppendFormat("FROM {0} ", Entity.SelezioneDocumenti.Master.TableName);
            db.ExecuteCommand(sql.ToString(), param);

            sql.Clear();
            sql.Append("INSERT INTO SSTOperazioniDifferiteDocumenti ");
            sql.Append("SELECT IdOperazioniDifferite = @IdOperazioniDifferite, IdDoc, IdAnagrafica, DataRegistrazione, DataDocumento, NumeroDocumento, SezionaleIva, ");
            sql.Append("CodBollettario, Partita, CodDivisa, TotImponibileVB, TotImpostaVB, ");
            sql.Append("TotDocumentoVB, CodPagamento, Emesso, Registrato, Magazzino, ");
            sql.Append("StatoChiusura, Commento, Selezione = IsSelected, TipoFamiglia = @TipoFamiglia, EscludiControllo = 0 ");
            sql.AppendFormat("FROM {0} ", Entity.SelezioneDocumenti.Slave.TableName);
            db.ExecuteCommand(sql.ToString(), param);
        }

        /// <summary>
        /// Saves the negative outcome. Document headers and their error rows go to separate tables,
        /// both stamped with the state id and family, so the IdDoc link can be rebuilt when
        /// reading.
        /// </summary>
        protected void SalvaListaControlloNegativo(DataDB db, int idTrasformazione)
        {
            StringBuilder sql = new StringBuilder();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdOperazioniDifferite", DataType.Int, idTrasformazione));
            param.Add(new DataParameter("@TipoFamiglia", DataType.Int, Entity.TipoFamiglia));

            sql.Append("INSERT INTO SSTOperazioniDifferiteListaControlloNegativoTeste (IdOperazioniDifferite, IdDoc, IdAnagrafica, DataRegistrazione, ");
            sql.Append("DataDocumento, NumeroDocumento, SezionaleIva, ");
            sql.Append("CodBollettario, Partita, CodDivisa, TotImponibileVB, TotImpostaVB, ");
            sql.Append("TotDocumentoVB, CodPagamento, Emesso, Registrato, Magazzino, ");
            sql.Append("StatoChiusura, Commento, TipoFamiglia) ");
            sql.Append("SELECT IdOperazioniDifferite = @IdOperazioniDifferite, IdDoc, IdAnagrafica, DataRegistrazione, DataDocumento, NumeroDocumento, SezionaleIva, ");
            sql.Append("CodBollettario, Partita, CodDivisa, TotImponibileVB, TotImpostaVB, ");
            sql.Append("TotDocumentoVB, CodPagamento, Emesso, Registrato, Magazzino, ");
            sql.Append("StatoChiusura, Commento, TipoFamiglia = @TipoFamiglia ");
            sql.AppendFormat(" FROM {0} ", Entity.EsitoNegativo.Master.TableName);
            db.ExecuteCommand(sql.ToString(), param);

            sql.Clear();
            sql.Append("INSERT INTO SSTOperazioniDifferiteListaControlloNegativoRighe (IdOperazioniDifferite, IdDoc, TipoErrore, Descrizione, TipoFamiglia) ");
            sql.Append(" SELECT IdOperazioniDifferite = @IdOperazioniDifferite, IdDoc, TipoErrore, Descrizione, TipoFamiglia = @TipoFamiglia ");
            sql.AppendFormat(" FROM {0} ",Entity.EsitoNegativo.Slave.TableName);
            db.ExecuteCommand(sql.ToString(), param);
        }

        protected void CancellaStato(DataDB db, int idStato)
        {
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdOperazioniDifferite", DataType.Int, idStato));

            if (this.mItemName == "OperazioniDifferite")
            {
                param.Add(new DataParameter("@TipoFamiglia", DataType.String, TipoFamigliaDocumento.CicloAttivo));
            }

            if (this.mItemName == "OperazioniDifferitePAS")
            {
                param.Add(new DataParameter("@TipoFamiglia", DataType.String, TipoFamigliaDocumento.CicloPassivo));
            }

            db.ExecuteStoredProc("SSTCancellaStatoOperazioniDifferite", param);
        }

        /// <summary>
        /// Inserts the state header. The whole entity is stored in Entita as a
        /// DataContract-serialised string, which LeggiTestaStato turns back into the entity. The
        /// application date is stored in Data.
        /// </summary>
        protected void SalvaTestaStato(DataDB db, int IdStatoSalvato)
        {
            StringBuilder sql = new StringBuilder();

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdOperazioniDifferite", DataType.Int, IdStatoSalvato));
            param.Add(new DataParameter("@Descrizione", DataType.String, Entity.DescrizioneStato));
            param.Add(new DataParameter("@Entita", DataType.String, SerializeHelper.DataContractSerialize(Entity, false)));
            param.Add(new DataParameter("@TipoFamiglia", DataType.String, Entity.TipoFamiglia));
            param.Add(new DataParameter("@Data", DataType.Date, UserContext.Current.DataApplicazione));

            sql.Append("INSERT INTO SSTOperazioniDifferite ");
            sql.Append("(IdOperazioniDifferite, Descrizione, Entita, TipoFamiglia, Data) ");
            sql.Append("VALUES (@IdOperazioniDifferite, @Descrizione, @Entita, @TipoFamiglia, @Data)");

            db.ExecuteCommand(sql.ToString(), param);
        }

        /// <summary>
        /// Esegue l'OpenState
        /// </summary>
        /// <param name="idOperazioniDifferite"></param>
        protected TEntity EseguiOpenState<TEntity>(int idOperazioniDifferite) where TEntity : OperazioniDifferiteOperativiEntity
        {
            // Questa sequenza di operazioni è eseguita sia dal caricamento standard 
            // che dal caricamento dal WorkFlow
            // Quest'ultimo caso è implmentato dalla relativo Engine

            mEntity = LeggiTestaStato<TEntity>(idOperazioniDifferite);

            // The header is read first and assigned to mEntity, because LeggiSelezioni and the
            // other readers take TipoFamiglia from Entity. If no header row exists, mEntity
            // becomes null and the next read throws.
            TempTable1N selezioni;
            LeggiSelezioni(out selezioni, idOperazioniDifferite);
            ((OperazioniDifferiteOperativiEntity)(TEntity)mEntity).SelezioneDocumenti = selezioni;

            TempTable1N simulazione;
            LeggiSimulazione(out simulazione, idOperazioniDifferite);
            ((OperazioniDifferiteOperativiEntity)(TEntity)mEntity).Simulazione = simulazione;

            // The negative list comes back as a document/error pair and the positive list as a
            // single table. Both are stored on the entity so that a reopened state shows the last
            // outcome.
            TempTable1N listaNegativa;
            TempTable listaPositiva;
            LeggiListaControllo(out listaNegativa, out listaPositiva, idOperazioniDifferite);
            ((OperazioniDifferiteOperativiEntity)(TEntity)mEntity).EsitoNegativo = listaNegativa;
            ((OperazioniDifferiteOperativiEntity)(TEntity)mEntity).EsitoPositivo = listaPositiva;

            return (TEntity)mEntity;
        }


        /// <summary>
        /// Reads the serialised entity for one id and family and deserialises it. It returns null
        /// when no row matches.
        /// </summary>
        protected TEntity LeggiTestaStato<TEntity>(int IdOperazioniDifferite) where TEntity : OperazioniDifferiteOperativiEntity
        {
            TEntity entity;
            entity = null;

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@IdOperazioniDifferite", DataType.Int, IdOperazioniDifferite));
            // As in CancellaStato, the family parameter is chosen from the item name, and the
            // query filters on both id and family.
            if (this.mItemName == "OperazioniDifferite")
            {
                param.Add(new DataParameter("@TipoFamiglia", DataType.String, TipoFamigliaDocumento.CicloAttivo));
            }

            if (this.mItemName == "OperazioniDifferitePAS")
            {
                param.Add(new DataParameter("@TipoFamiglia", DataType.String, TipoFamigliaDocumento.CicloPassivo));
            }
            sql.Append("SELECT Entita FROM SSTOperazioniDifferite WHERE IdOperazioniDifferite = @IdOperazioniDifferite AND TipoFamiglia = @TipoFamiglia ");

            DataTable table = new DataTable();
            db.ExecuteRead(table, sql.ToString(), param);

            if (table.Rows.Count > 0)
            {
                entity = (TEntity)SerializeHelper.DataContractDeserialize((string)table.Rows[0]["Entita"]);
            }

            return entity;
        }


        /// <summary>
        /// Rebuilds the two outcome tables from the persistent tables. Each query joins
        /// SSTOperazioniDifferite on id and family, so rows whose header has been deleted are not
        /// loaded.
        /// </summary>
        protected void LeggiListaControllo(out TempTable1N ListaControlloNegativo, out TempTable ListaControlloPositivo, int idOperazione)
        {

            StringBuilder sqlMaster = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();
            DataParameters param = new DataParameters(new DataParameter("@IdOperazioniDifferite", DataType.Int, idOperazione));
            param.Add(new DataParameter("@TipoFamiglia", DataType.String, Entity.TipoFamiglia));

            // Sql Negativo
            sqlMaster.AppendFormat("SELECT SSTOperazioniDifferiteListaControlloNegativoTeste.* INTO {0} ", TempTablePlaceHolder);
            sqlMaster.Append(" FROM SSTOperazioniDifferiteListaControlloNegativoTeste ");
            sqlMaster.Append(" INNER JOIN SSTOperazioniDifferite ");
            sqlMaster.Append(" ON SSTOperazioniDifferite.IdOperazioniDifferite = SSTOperazioniDifferiteListaControlloNegativoTeste.IdOperazioniDifferite ");
            sqlMaster.Append(" AND SSTOperazioniDifferite.TipoFamiglia = @TipoFamiglia ");
            sqlMaster.Append(" WHERE SSTOperazioniDifferiteListaControlloNegativoTeste.IdOperazioniDifferite = @IdOperazioniDifferite ");
            sqlMaster.Append(" AND SSTOperazioniDifferiteListaControlloNegativoTeste.TipoFamiglia = @TipoFamiglia");

            sqlSlave.AppendFormat("SELECT SSTOperazioniDifferiteListaControlloNegativoRighe.* INTO {0} ", TempTablePlaceHolder);
            sqlSlave.Append(" FROM SSTOperazioniDifferiteListaControlloNegativoRighe ");
            sqlSlave.Append(" INNER JOIN SSTOperazioniDifferite ");
            sqlSlave.Append(" ON SSTOperazioniDifferite.IdOperazioniDifferite = SSTOperazioniDifferiteListaControlloNegativoRighe.IdOperazioniDifferite ");
            sqlSlave.Append(" AND SSTOperazioniDifferite.TipoFamiglia = @TipoFamiglia ");
            sqlSlave.Append(" WHERE SSTOperazioniDifferiteListaControlloNegativoRighe.IdOperazioniDifferite = @IdOperazioniDifferite ");
            sqlSlave.Append(" AND SSTOperazioniDifferiteListaControlloNegativoRighe.TipoFamiglia = @TipoFamiglia");

            // The negative documents and their errors are linked again by IdDoc; both queries
            // share the same parameter collection.
            PropertyRelation relationMasterSlaveNegativo = new PropertyRelation("IdDoc", "IdDoc", DataType.String);
            TempTable1N listaControllo = CreateTempTable1N<OperazioniDifferiteRiga, OperazioniDifferiteErrori>(
                "EsitoNegativo", sqlMaster.ToString(), param, sqlSlave.ToString(), param, relationMasterSlaveNegativo);

            Refresh(listaControllo);

            ListaControlloNegativo = listaControllo;

            // Sql Positivo
            sqlMaster.Clear();
            sqlMaster.AppendFormat("SELECT SSTOperazioniDifferiteListaControlloEsitoPositivo.* INTO {0} ", TempTablePlaceHolder);
            sqlMaster.Append(" FROM SSTOperazioniDifferiteListaControlloEsitoPositivo ");
            sqlMaster.Append(" INNER JOIN SSTOperazioniDifferite ");
            sqlMaster.Append(" ON SSTOperazioniDifferite.IdOperazioniDifferite = SSTOperazioniDifferiteListaControlloEsitoPositivo.IdOperazioniDifferite ");
            sqlMaster.Append(" AND SSTOperazioniDifferite.TipoFamiglia = @TipoFamiglia ");
            sqlMaster.Append(" WHERE SSTOperazioniDifferiteListaControlloEsitoPositivo.IdOperazioniDifferite = @IdOperazioniDifferite ");
            sqlMaster.Append(" AND SSTOperazioniDifferiteListaControlloEsitoPositivo.TipoFamiglia = @TipoFamiglia");
            // The positive list is a single temp table with no child rows, named "EsitoPositivo"
            // like the one built in the final step.
            TempTable listaControlloPositivo = CreateTempTable<OperazioniDifferiteRiga>("EsitoPositivo", sqlMaster.ToString(), param);

            Refresh(listaControlloPositivo);

            ListaControlloPositivo = listaControlloPositivo;
        }

        /// <summary>
        /// Rebuilds the "Simulazione" pair from the simulation tables, linked by IdAnagrafica, and
        /// then restores the saved ticks.
        /// </summary>
        protected void LeggiSimulazione(out TempTable1N simulazione, int idOperazione)
        {
            StringBuilder sqlMaster = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();

            DataParameters param = new DataParameters(new DataParameter("@IdOperazioniDifferite", DataType.Int, idOperazione));
            param.Add(new DataParameter("@TipoFamiglia", DataType.String, Entity.TipoFamiglia));

            sqlMaster.AppendFormat("SELECT SSTOperazioniDifferiteAnagraficheSimulazione.* INTO {0} ", TempTablePlaceHolder);
            sqlMaster.Append(" FROM SSTOperazioniDifferiteAnagraficheSimulazione ");
            sqlMaster.Append(" INNER JOIN SSTOperazioniDifferite ");
            sqlMaster.Append(" ON SSTOperazioniDifferite.IdOperazioniDifferite = SSTOperazioniDifferiteAnagraficheSimulazione.IdOperazioniDifferite ");
            sqlMaster.Append(" AND SSTOperazioniDifferite.TipoFamiglia = @TipoFamiglia ");
            sqlMaster.Append(" WHERE SSTOperazioniDifferiteAnagraficheSimulazione.IdOperazioniDifferite = @IdOperazioniDifferite ");
            sqlMaster.Append(" AND SSTOperazioniDifferiteAnagraficheSimulazione.TipoFamiglia = @TipoFamiglia");

            sqlSlave.AppendFormat("SELECT SSTOperazioniDifferiteDocumentiSimulazione.* INTO {0} ", TempTablePlaceHolder);
            sqlSlave.Append(" FROM SSTOperazioniDifferiteDocumentiSimulazione ");
            sqlSlave.Append(" INNER JOIN SSTOperazioniDifferite ");
            sqlSlave.Append(" ON SSTOperazioniDifferite.IdOperazioniDifferite = SSTOperazioniDifferiteDocumentiSimulazione.IdOperazioniDifferite ");
            sqlSlave.Append(" AND SSTOperazioniDifferite.TipoFamiglia = @TipoFamiglia ");
            sqlSlave.Append(" WHERE SSTOperazioniDifferiteDocumentiSimulazione.IdOperazioniDifferite = @IdOperazioniDifferite ");
            sqlSlave.Append(" AND SSTOperazioniDifferiteDocumentiSimulazione.TipoFamiglia = @TipoFamiglia");

            PropertyRelation relationMasterSlave = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.String);
            TempTable1N selezioni = CreateTempTable1N<OperazioniDifferiteTestaControparte, OperazioniDifferiteRiga>("Simulazione", 
                sqlMaster.ToString(), param, sqlSlave.ToString(), param, relationMasterSlave);

            // The saved tables keep the ticks in the Selezione column, while the rest of the
            // engine tests IsSelected. Both tables must be propagated before Refresh.
            PropagaSelezioni(selezioni.Master.TableName);
            PropagaSelezioni(selezioni.Slave.TableName);

            Refresh(selezioni);

            simulazione = selezioni;
        }

        /// <summary>
        /// Rebuilds the "SelezioneDocumenti" pair from the selection tables in the same way as
        /// LeggiSimulazione.
        /// </summary>
        protected void LeggiSelezioni(out TempTable1N selezioni, int idOperazione)
        {
            StringBuilder sqlMaster = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();

            DataParameters param = new DataParameters(new DataParameter("@IdOperazioniDifferite", DataType.Int, idOperazione));
            param.Add(new DataParameter("@TipoFamiglia", DataType.String, Entity.TipoFamiglia));

            sqlMaster.AppendFormat("SELECT SSTOperazioniDifferiteAnagrafiche.* INTO {0} ", TempTablePlaceHolder);
            sqlMaster.Append(" FROM SSTOperazioniDifferiteAnagrafiche ");
            sqlMaster.Append(" INNER JOIN SSTOperazioniDifferite ");
            sqlMaster.Append(" ON SSTOperazioniDifferite.IdOperazioniDifferite = SSTOperazioniDifferiteAnagrafiche.IdOperazioniDifferite ");
            sqlMaster.Append(" AND SSTOperazioniDifferite.TipoFamiglia = @TipoFamiglia ");
            sqlMaster.Append(" WHERE SSTOperazioniDifferiteAnagrafiche.IdOperazioniDifferite = @IdOperazioniDifferite ");
            sqlMaster.Append(" AND SSTOperazioniDifferiteAnagrafiche.TipoFamiglia = @TipoFamiglia");

            sqlSlave.AppendFormat("SELECT SSTOperazioniDifferiteDocumenti.* INTO {0} ", TempTablePlaceHolder);
            sqlSlave.Append(" FROM SSTOperazioniDifferiteDocumenti ");
            sqlSlave.Append(" INNER JOIN SSTOperazioniDifferite ");
            sqlSlave.Append(" ON SSTOperazioniDifferite.IdOperazioniDifferite = SSTOperazioniDifferiteDocumenti.IdOperazioniDifferite ");
            sqlSlave.Append(" AND SSTOperazioniDifferite.TipoFamiglia = @TipoFamiglia ");
            sqlSlave.Append(" WHERE SSTOperazioniDifferiteDocumenti.IdOperazioniDifferite = @IdOperazioniDifferite ");
            sqlSlave.Append(" AND SSTOperazioniDifferiteDocumenti.TipoFamiglia = @TipoFamiglia");

            PropertyRelation relationMasterSlave = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.String);
            TempTable1N selezioniD = CreateTempTable1N<OperazioniDifferiteTestaControparte, OperazioniDifferiteRiga>(
                "SelezioneDocumenti", sqlMaster.ToString(), param, sqlSlave.ToString(), param, relationMasterSlave);



            PropagaSelezioni(selezioniD.Master.TableName);
            PropagaSelezioni(selezioniD.Slave.TableName);

            Refresh(selezioniD);

            selezioni = selezioniD;
        }

        /// <summary>
        /// Copies Selezione into IsSelected for every row of the given temp table. The table must
        /// contain both columns, which holds for the tables built from the SST* copies.
        /// </summary>
        protected void PropagaSelezioni(string tableName)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            sql.AppendFormat("UPDATE {0} SET IsSelected = Selezione ", tableName);
            db.ExecuteCommand(sql.ToString());
        }

        #endregion

        #region Database


        /// <summary>
        /// The base state is opened first, then EseguiOpenState replaces mEntity with the
        /// deserialised entity and its rebuilt temp tables. The returned Entity is that
        /// replacement.
        /// </summary>
        protected override AbstractWizardEntity OpenState(WizardState state)
        {
            mEntity = base.OpenState(state);

            // La sequenza delle istruzioni è comune a diverse opzioni
            // Per organizzarne meglio il codice la moiglio in un metodo di supporto

            mEntity = EseguiOpenState<OperazioniDifferiteOperativiEntity>(state.Id);

            return Entity;
        }

        /// <summary>
        /// The description and id are put on the entity before saving, so the serialised header
        /// contains them. Because IdStatoSalvato now equals state.Id, EseguiSaveState deletes the
        /// earlier rows of a non-zero id before inserting. For example, state id 5 deletes state 5
        /// and then writes it again under 5.
        /// </summary>
        protected override ResultEntity SaveState(WizardState state)
        {
            ResultEntity result = base.SaveState(state);

            Entity.DescrizioneStato = state.Description;
            Entity.IdStatoSalvato = state.Id;

            // Nella fase di save state teoricamente non dovrebbe lanciare eccezioni ma solo messaggi
            MessageItem message = EseguiSaveState(Entity, state.Id);
            if (message != null)
            {
                result.MessageList.Add(message);
            }

            return result;
        }

        /// <summary>
        /// The state is opened again before the delete so that mEntity is loaded. A successful
        /// delete returns "IdStatoSalvato" set to 0 in the result data; a failure returns only the
        /// message.
        /// </summary>
        public override ResultEntity DeleteState(WizardState wizardState)
        {
            ResultEntity result = base.DeleteState(wizardState);
            MessageItem message = null; 

            // Occorre ricaricare lo stato perchè il nome di default del item ha un nome troppo lungo 
            // sopratutto per il suo utilizzp all'interno del sistema di workflow 
            mEntity = base.OpenState(wizardState);
            message = EseguiDeleteState(wizardState.Id);

            if (message != null)
            {
                result.MessageList.Add(message);
            }
            else
            {
                result.Data.Add("IdStatoSalvato", 0);
            }

            return result; 
        }

        /// <summary>
        /// Esegue il metodo di salvataggio dello stato
        /// </summary>
        /// <param name="entity">Entità da salvare</param>
        /// <param name="idState"> Riferimetno al id state</param>
        /// <returns>Un eventuale messaggio di errore</returns>
        protected MessageItem EseguiSaveState(AbstractWizardEntity entity, int idState)
        {
            DataDB db = DataDBFactory.DBCreate();
            MessageItem messageResult = null;
            int idOperazioniDifferite = 0;
            try
            {
                db.Open();
                db.BeginTransaction();

                // The delete runs inside the same transaction as the inserts, so a failed save
                // restores the previous rows of the state.
                if(Entity.IdStatoSalvato != 0)
                {
                    CancellaStato(db, Entity.IdStatoSalvato);
                    idOperazioniDifferite = Entity.IdStatoSalvato;
                }
                else
                {
                    idOperazioniDifferite = idState;
                }

                SalvaTestaStato(db, idOperazioniDifferite);

                if (Entity.SelezioneDocumenti != null)
                {
                    SalvaSelezioni(db, idOperazioniDifferite);
                }

                if (Entity.Simulazione != null)
                {
                    SalvaSimulazione(db, idOperazioniDifferite);
                }

                if (Entity.EsitoPositivo != null)
                {
                    SalvaEsitoPositivo(db, idOperazioniDifferite);
                }

                if (Entity.EsitoNegativo != null)
                {
                    SalvaListaControlloNegativo(db, idOperazioniDifferite);
                }

                db.CommitTransaction();
            }
            catch (Exception ex)
            {
                db.RollbackTransaction();
                messageResult = new MessageItem("{0}", -1, MessageType.Warning, new string[] { ex.Message.ToString() });
                throw;
            }
            finally
            {
                db.Close();
            }

            return messageResult;
        }

        /// <summary>
        /// Esegue il metodo di delete dello stato
        /// </summary>
        /// <param name="idState">Riferimetno al id state</param>
        /// <returns>Un eventuale messaggio di errore</returns>
        private MessageItem EseguiDeleteState(int idState)
        {
            // Unlike the save, the delete does not throw. An exception is rolled back and its text
            // is returned as a warning, and the finally block closes the connection.
            DataDB db = DataDBFactory.DBCreate();
            MessageItem messageResult = null;
            try
            {
                db.Open();
                db.BeginTransaction();

                CancellaStato(db, idState);

                db.CommitTransaction();
            }
            catch (Exception ex)
            {
                db.RollbackTransaction();
                messageResult = new MessageItem("{0}", -1, MessageType.Warning, new string[] { ex.Message.ToString() });
            }
            finally
            {
                db.Close();
            }

            return messageResult;
        }

        #endregion



        #endregion
    }
}
