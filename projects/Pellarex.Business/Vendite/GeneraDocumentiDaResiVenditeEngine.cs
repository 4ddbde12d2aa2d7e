/*
 * Runs a step-by-step wizard that turns selected customer return documents into follow-up
 * documents: a DDT received from the customer, a replacement customer order, and an issued credit
 * note, either final or provisional. Leaving "Filtri" loads the matching returns into a
 * master/slave temp table and creates an empty movement-detail table. Leaving "Selezione" expands
 * each selected return into one row per document type to generate. "Simulazione" and
 * "ListaControllo" then build every document through its own engine and either only validate it or
 * save it in a transaction, writing each outcome to a positive or negative result table. All temp
 * tables live on the shared Entity and are dropped and rebuilt when their step runs again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Acquisti;
using Pellarex.Trasporti;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    /// <summary>
    /// The wizard engine switches on the string value of Entity.CurrentState, so the state names
    /// "Filtri", "Selezione", "Simulazione", "ListaControllo" and "Esito" used below must match the
    /// ones the entity defines exactly. A misspelt name silently falls through every switch and the
    /// step does nothing.
    /// </summary>
    public class GeneraDocumentiDaResiVenditeEngine : WizardEngineBase
    {
        #region Constructors

        /// <summary>
        /// The constructor is protected, so instances are built through the framework's creation
        /// path with an item name, which is passed unchanged to WizardEngineBase.
        /// </summary>
        protected GeneraDocumentiDaResiVenditeEngine(string itemName) : base(itemName) { }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view over the base field mEntity that every step reads and writes.
        /// </summary>
        protected GeneraDocumentiDaResiVenditeEntity Entity
        {
            // Because of the "as" cast, this returns null when mEntity holds some other entity
            // type. Every member below would then fail on its first Entity access.
            get { return mEntity as GeneraDocumentiDaResiVenditeEntity; }
            // The setter stores into the shared base field, so the getter returns the same object.
            set { mEntity = value; }
        }

        #endregion

        #region Methods

        // Read
        protected override AbstractWizardEntity Read()
        {
            // base.Read must run first because it creates the entity. The defaults below are then
            // written onto that new instance rather than onto a previous one.
            this.mEntity = base.Read();
            // These four property codes are the fallbacks the generators use when the anomaly
            // property looked up for a return is not valid. The DDT uses the first, the order the
            // second, and the two credit-note kinds the last two.
            Entity.ProprietaDDTRicevutodaCliente = "PDTC";
            Entity.ProprietaOrdineSostituzione = "PORD";
            Entity.ProprietaNC = "PNCE";
            Entity.ProprietaNCProvv = "PNCEPR";
            // The company-level setting is copied onto the entity once per read, so a later change
            // to the company parameters is not seen until the wizard reads again.
            Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(AlbeTor).ModificaQtaRigaQtaDettagli;
            return Entity;
        }

        // Check
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Validation runs only when moving between steps or running a typed query. Other
            // operations add no messages here.
            if (operation == WizardOperation.Move || operation == WizardOperation.TypedQuery)
            {
                // The checks apply only while leaving the selection step, because that is where
                // the user chooses the returns.
                if (Entity.CurrentState == "Selezione")
                {
                    // CheckResiSelezionati is false when no master row is selected. In that case a
                    // blocking message is added instead of proceeding.
                    if (!CheckResiSelezionati())
                        messageList.Add(new MessageItem("Selezionare almeno un Documento di Reso", -1));

                    // CheckNumeroDocumentoDDTRicevutiCliente is false when some selected return
                    // must produce a numbered DDT but has no document number. Both checks are
                    // independent, so both messages can appear together.
                    if (!CheckNumeroDocumentoDDTRicevutiCliente())
                        messageList.Add(new MessageItem("Numero Documento DDT Ricevuto Cliente assente", -1));
                }
            }
        }

        // StatiTasti
        protected override ResultEntity ToFirstState()
        {
            // Going back to the first step does no database work beyond dropping tables. An empty
            // result is returned when the wizard is not in "Esito".
            var result = new ResultEntity();

            // Only the selection and movement-detail temp tables are dropped here.
            // DocumentiDaGenerare and the result tables are left for the later steps to drop when
            // they rebuild them.
            if (Entity.CurrentState == "Esito")
            {
                // The null checks cover a wizard that reaches "Esito" without those tables having
                // been created.
                if (Entity.SelezioneResi != null)
                {
                    DropTempTable(Entity.SelezioneResi);
                    // The dropped table objects are still added to result.Data, so the caller
                    // receives the same references it was showing.
                    result.Data.Add(Entity.SelezioneResi);
                }

                if (Entity.DettagliMovimentazioneRighe != null)
                {
                    DropTempTable(Entity.DettagliMovimentazioneRighe);
                    result.Data.Add(Entity.DettagliMovimentazioneRighe);
                }
            }
            return result;
        }
        /// <summary>
        /// Jumps to the end of the wizard: whatever the current step, the documents are generated
        /// and saved (listaControllo is false). States not listed return an empty result.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                // From the selection step the rows of DocumentiDaGenerare do not exist yet.
                // PreparaDocumenti must fill them before CreaDocumenti reads them back.
                case "Selezione":
                    PreparaDocumenti(result);
                    CreaDocumenti(result, false);
                    break;
                // Both later steps already have DocumentiDaGenerare, so they go straight to a
                // saving run.
                case "ListaControllo":
                case "Simulazione":
                    CreaDocumenti(result, false);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Advances one step. The work done depends on the step being left, not on the step being
        /// entered.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            var result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    // The old reference is cleared before the refresh, which then assigns a
                    // freshly created empty movement-detail table.
                    Entity.DettagliMovimentazioneRighe = null;
                    EseguiRefresh(result);
                    break;
                // Leaving selection only prepares the list of documents to generate and shows it.
                // Nothing is built yet.
                case "Selezione":
                    PreparaDocumenti(result);
                    break;
                // Leaving "Simulazione" passes listaControllo = true. Every document is built and
                // validated and its outcome is recorded, but nothing is saved and no return is
                // updated.
                case "Simulazione":
                    CreaDocumenti(result, true);
                    break;
                // Leaving "ListaControllo" passes false, so validated documents are saved and the
                // return lines and headers are updated.
                case "ListaControllo":
                    CreaDocumenti(result, false);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Going back does no work and drops no temp table. The previous step's data is reused as
        /// it stands.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        #region Parametrizzazione
        /// <summary>
        /// Returns where the counterpart's notes belong. For an invalid or unknown customer it
        /// returns TipoPosizioneNote.Nessuna, so no note row is inserted for that document.
        /// </summary>
        private TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
        {
            var anagrafica = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, idAnagrafica);
            if (anagrafica.IsValid) { return anagrafica.PosizioneNote; }
            return TipoPosizioneNote.Nessuna;
        }

        /// <summary>
        /// Appends a note row that references the source return, as the first or last row depending
        /// on when the caller invokes it. The generic row type R lets the same helper serve DDT,
        /// order and credit-note rows, since each document stores rows in a collection chosen by R.
        /// </summary>
        private void InserisciRigaNota<R>(DocumentoOperativoEntity entity, RigaSelezioneResiMaster reso) where R : RigaDocumentoOperativo
        {
            // The row is created and added to the document before its fields are set. Later
            // assignments still land on the row held by the collection.
            var newRow = (R)entity.GetRigheDocumento<R>().CreateRow();
            entity.GetRigheDocumento< R>().Add(newRow);
            // The row is marked as added so the document's save will insert it.
            newRow.State = EntityState.Added;
            newRow.TipoRiga = TipoRigaDocumento.Nota;
            newRow.RigaCollegata = -1;
            // The text is built from the return number and its collection date formatted as
            // day/month/year.
            var stringDesc = "Rif. Documento di Reso " + reso.NumeroRitiro + " del " + reso.DataRitiro.ToString("dd/MM/yyyy");
            newRow.Descrizione = stringDesc;
        }

        /// <summary>
        /// Rebuilds the selection for the current filters, plus an empty table for movement
        /// details. It returns both tables in result.Data together with an info message when
        /// nothing matched.
        /// </summary>
        private void EseguiRefresh(ResultEntity result)
        {
            // The previous selection is dropped first, so running the filter step again does not
            // leave its temp tables behind.
            if (Entity.SelezioneResi != null)
            {
                DropTempTable(Entity.SelezioneResi);
            }
            // The "Filtri" parameter group supplies the stored procedure's arguments, so the
            // filter fields the user edits must carry the names the procedure expects.
            DataParameters parameters = Entity.GetDataParameters("Filtri");
            // Master and slave rows are linked on IdDocReso. Each return header owns the return
            // lines carrying the same id.
            PropertyRelation relation = new PropertyRelation("IdDocReso", "IdDocReso", DataType.Decimal);
            // The stored procedure fills both master and slave. The two strings are the sort
            // orders: masters by return number, date and customer name, slaves by return and line
            // number.
            Entity.SelezioneResi = CreateTempTable1NSP<RigaSelezioneResiMaster, RigaSelezioneResiSlave>("SelezioneResi", "TRAGetResiVenditeDaElaborare", parameters, relation, "NumeroRitiro, DataRitiro, RagioneSociale", "IdDocReso, NrRiga", false);

            // The SELECT ... INTO with a false WHERE creates a table with the structure of
            // PASDocDettaglioMovimentazione plus extra columns, and no rows.
            StringBuilder sbDettagli = new StringBuilder();
            // These extra columns start at zero, empty or NULL. They exist so
            // CompilaDettaglioMovimentazione can read fields such as DettaglioSostituzione and
            // TipoDocumentoCollegato from this table through its DM alias.
            sbDettagli.Append("SELECT DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sbDettagli.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");
            // The attribute columns are added under the same company flag that makes
            // CompilaDettaglioMovimentazione select DM.AttText1 and the rest. Both places must
            // test the same flag, or that query names columns this table lacks.
            if (AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneAttributiDettagli)
            {
                // The comma is needed because the previous fragment ends without one. The last
                // attribute column below has none, so INTO follows directly.
                sbDettagli.Append(",");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText1, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText2, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText3, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText4, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText5, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText6, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText7, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText8, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText9, ");
                sbDettagli.Append("CAST('' AS varchar(max)) As AttText10, ");
                sbDettagli.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                sbDettagli.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                sbDettagli.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                sbDettagli.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                sbDettagli.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                sbDettagli.Append("CAST(NULL AS datetime) As AttDate1, ");
                sbDettagli.Append("CAST(NULL AS datetime) As AttDate2, ");
                sbDettagli.Append("CAST(NULL AS datetime) As AttDate3, ");
                sbDettagli.Append("CAST(NULL AS datetime) As AttDate4, ");
                sbDettagli.Append("CAST(NULL AS datetime) As AttDate5, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool1, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool2, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool3, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool4, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool5, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool6, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool7, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool8, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool9, ");
                sbDettagli.Append("CAST(0 AS bit) As AttBool10 ");
            }
            // TempTablePlaceHolder stands for the temp table name that CreateTempTable assigns.
            // WHERE 1=0 copies the structure and no rows.
            sbDettagli.AppendFormat("INTO {0} FROM PASDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            //Tabella Temporanea per memorizzazione delle Righe dei Dettagli esistenti nei depositi e sfarfallate 
            Entity.DettagliMovimentazioneRighe = CreateTempTable<RigaDettaglioMovimentazioneReso>("DettagliMovimentazioneRighe", sbDettagli.ToString());
            // The new, empty table is returned so the client can bind to it from this step on.
            result.Data.Add(Entity.DettagliMovimentazioneRighe);

            // An empty selection adds only a message. The step still completes and returns the
            // empty selection.
            if (Entity.SelezioneResi.Master.Records == 0)
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1));

            result.Data.Add(Entity.SelezioneResi);
        }

        /// <summary>
        /// Reads one integer company parameter from the row with IdParametri = 1 and falls back to
        /// 0 when that row is missing.
        /// </summary>
        private int LeggiStatoRitiroChiusura()
        {
            var sql = @"select NCP_StatoRitiroChiusura 
                            from STDParametriAziendaExt
                            where IdParametri = 1";

            DataTable dataTable = new DataTable();
            // A new database object is used for this single read.
            EstroAF.DataDBFactory.DBCreate().ExecuteRead(dataTable, sql);
            if (dataTable.Rows.Count > 0)
            {
                return dataTable.Rows[0].GetField<int>("NCP_StatoRitiroChiusura");
            }
            return 0;
        }

        #endregion

        #region Documenti

        /// <summary>
        /// Builds DocumentiDaGenerare: for every selected return, one row per document type it is
        /// flagged to produce, with the registration and document dates the user entered.
        /// CreaDocumenti later iterates this table.
        /// </summary>
        private void PreparaDocumenti(ResultEntity result)
        {
            // The command below runs on this separate database object, not inside any transaction.
            var db = DataDBFactory.DBCreate();

            // The previous list is dropped so that going back and re-selecting starts clean.
            if (Entity.DocumentiDaGenerare != null)
            {
                DropTempTable(Entity.DocumentiDaGenerare);
            }
            string sql = "";
            // Shape-only SELECT INTO with WHERE 0 = 1: it defines the columns and their types and
            // inserts no rows.
            sql = @"SELECT IdProgressivo = Convert(int,0), IdDocReso = Convert(int,0) ,DataRitiro = Convert(datetime,'20160101'), NumeroRitiro = REPLICATE(20, '') ,
                            DataRegistrazione = Convert(datetime,'20160101'), RagioneSociale = REPLICATE(80, ''),
                            DataDocumento = Convert(datetime,'20160101'), IdAnagrafica = convert(int,0),NumeraDDT= convert(int,0),RegistraDDT= convert(int,0),CodProprietaAnomalia= REPLICATE(25, ''), TipoDocumento = Convert(smallint,0), TipoDocumentoDescrizione = REPLICATE(16, ''), IdAnagraficaRiferimento = Convert(int,0),
                            IdIndirizzo = Convert(int,0), RagSocSped = REPLICATE(80, ''), IndirizzoSped = REPLICATE(60, ''), CapSped = REPLICATE(10, ''), CittaSped = REPLICATE(60, ''), ProvSped = REPLICATE(3, ''), NazioneSped = REPLICATE(10, ''), CodCausale = Replicate(4,''),IdVettore = Convert(int,0), Nota = Replicate(1000,''),
                            IdAnagraficaSpedizione = convert(int,0), CodMotivazione = REPLICATE(25, ''), IdAgente = convert(int,0), NumeroDocumento = REPLICATE(20, '')
                     INTO " + TempTablePlaceHolder + @"
                     WHERE 0 = 1";

            // The table uses the RigaSelezioneResiMaster row type, so CreaDocumenti can read its
            // rows back as that type.
            Entity.DocumentiDaGenerare = CreateTempTable<RigaSelezioneResiMaster>("DocumentiDaGenerare", sql);

            // The "ImpostazioniParametri" group supplies @DataRegistrazione and @DataDocumento,
            // which are stamped on every row.
            DataParameters parameters = Entity.GetDataParameters("ImpostazioniParametri");
            // Each branch selects the selected masters that have one generation flag set and tags
            // them with a TipoDocumento that CreaDocumenti maps onto a TipologiaDocumento member.
            // A return flagged for both a DDT and a final credit note yields two rows, 15 and 5.
            // Only the DDT branch copies NumeroDocumento; the others write an empty string.
            // Because each branch has its own TipoDocumento, UNION can only merge rows that are
            // fully identical, including their document type.
            sql = @"INSERT INTO " + Entity.DocumentiDaGenerare.TableName + @" 
                           (IdProgressivo, IdDocReso, DataRegistrazione, DataRitiro, RagioneSociale, NumeroRitiro, DataDocumento, IdAnagrafica, 
                            TipoDocumento, TipoDocumentoDescrizione, NumeraDDT, RegistraDDT, IdAnagraficaRiferimento, 
                            IdIndirizzo, RagSocSped, IndirizzoSped, CapSped, CittaSped, ProvSped, NazioneSped, IdVettore, 
                            IdAnagraficaSpedizione, Nota, CodProprietaAnomalia, IdAgente, NumeroDocumento)
                     SELECT 0, t.IdDocReso, @DataRegistrazione,  t.DataRitiro, t.RagioneSociale, t.NumeroRitiro, @DataDocumento, t.IdAnagrafica, 
                            TipoDocumento = 15, TipoDocumentoDescrizione = 'DDT Ricevuto da Cliente', t.NumeraDDT, t.RegistraDDT, t.IdAnagraficaRiferimento,
                            t.IdIndirizzo, t.RagSocSped, t.IndirizzoSped, t.CapSped, t.CittaSped, t.ProvSped, t.NazioneSped, t.IdVettore, 
                            t.IdAnagraficaSpedizione, t.Nota, t.CodProprietaAnomalia, t.IdAgente, t.NumeroDocumento
                     FROM " + Entity.SelezioneResi.Master.TableName + @" t
                     WHERE t.IsSelected <> 0 AND t.GeneraDDTRicevutoCliente = 1 
                     UNION
                     SELECT 0, t.IdDocReso, @DataRegistrazione,  t.DataRitiro, t.RagioneSociale, t.NumeroRitiro, @DataDocumento, t.IdAnagrafica, 
                            TipoDocumento = 2, TipoDocumentoDescrizione = 'Ordine Cliente', t.NumeraDDT, t.RegistraDDT, t.IdAnagraficaRiferimento,
                            t.IdIndirizzo, t.RagSocSped, t.IndirizzoSped, t.CapSped, t.CittaSped, t.ProvSped, t.NazioneSped, t.IdVettore, 
                            t.IdAnagraficaSpedizione, t.Nota, t.CodProprietaAnomalia, t.IdAgente, ''
                     FROM " + Entity.SelezioneResi.Master.TableName + @" t
                     WHERE t.IsSelected <> 0 AND t.GeneraOrdineSostituzione = 1
                     UNION
                     SELECT 0, t.IdDocReso, @DataRegistrazione,  t.DataRitiro, t.RagioneSociale, t.NumeroRitiro, @DataDocumento, t.IdAnagrafica, 
                            TipoDocumento = 5, TipoDocumentoDescrizione = 'Nota di Accredito Emessa', t.NumeraDDT, t.RegistraDDT, t.IdAnagraficaRiferimento,
                            t.IdIndirizzo, t.RagSocSped, t.IndirizzoSped, t.CapSped, t.CittaSped, t.ProvSped, t.NazioneSped, t.IdVettore, 
                            t.IdAnagraficaSpedizione,t.Nota, t.CodProprietaAnomalia, t.IdAgente, ''
                     FROM " + Entity.SelezioneResi.Master.TableName + @" t
                     WHERE t.IsSelected <> 0 AND t.GeneraNC = 1
                     UNION
                     SELECT 0, t.IdDocReso, @DataRegistrazione,  t.DataRitiro, t.RagioneSociale, t.NumeroRitiro, @DataDocumento, t.IdAnagrafica, 
                            TipoDocumento = 55, TipoDocumentoDescrizione = 'Nota di Accredito Emessa Provv.', t.NumeraDDT, t.RegistraDDT, t.IdAnagraficaRiferimento,
                            t.IdIndirizzo, t.RagSocSped, t.IndirizzoSped, t.CapSped, t.CittaSped, t.ProvSped, t.NazioneSped, t.IdVettore, 
                            t.IdAnagraficaSpedizione, t.Nota, t.CodProprietaAnomalia, t.IdAgente, ''
                     FROM " + Entity.SelezioneResi.Master.TableName + @" t
                     WHERE t.IsSelected <> 0 AND t.GeneraNCProvvisoria = 1";

            // Every row is inserted with IdProgressivo 0. Rows are told apart by IdDocReso
            // together with TipoDocumento.
            db.ExecuteCommand(sql, parameters);

            Refresh(Entity.DocumentiDaGenerare); // Per mostrare il nome del Cliente altrimenti Esplode
            // The refreshed table goes back to the client as the list of documents about to be
            // created.
            result.Data.Add(Entity.DocumentiDaGenerare);
        }

        /// <summary>
        /// Generates every document listed in DocumentiDaGenerare. With listaControllo true the
        /// documents are only validated; with false they are saved. Outcomes go to fresh result
        /// tables, and on a saving run each selected return header is then reclassified.
        /// </summary>
        private void CreaDocumenti(ResultEntity result, bool listaControllo)
        {
            // The new result tables are created before the old ones are dropped.
            // CancellaTabelleTemporaneeEsiti reads the Entity fields, so it must run before those
            // fields are reassigned, or it would drop the new tables and leave the old ones
            // behind.
            var esitoPositivo = CreaTabellaTemporanea_EsitoPositivo();
            var esitoNegativo = CreaTabelleTemporanee_EsitoNegativo();

            var db = DataDBFactory.DBCreate();

            CancellaTabelleTemporaneeEsiti();

            Entity.EsitoPositivo = esitoPositivo;
            Entity.EsitoNegativo = esitoNegativo;
            // All prepared rows are read into memory at once, and the loop below never touches
            // that table again.
            string sql = "SELECT * FROM " + Entity.DocumentiDaGenerare.TableName;
            var documentiDaGenerare = db.ExecuteRead<List<RigaSelezioneResiMaster>>(sql);
            // All selected return lines of every return are loaded once and then filtered per
            // document by IdDocReso. The slave filter tests IsSelected = 1, while the master
            // filters elsewhere use <> 0.
            sql = "SELECT * FROM " + Entity.SelezioneResi.Slave.TableName + " WHERE IsSelected = 1";
            var righeResiPerGenerazione = db.ExecuteRead<List<RigaSelezioneResiSlave>>(sql);
            // Each document runs independently, with its own engine and, when saving, its own
            // transaction. A DDT can be saved while the credit note for the same return fails.
            foreach (var documentoDaGenerare in documentiDaGenerare)
            {
                // Rows whose TipoDocumento matches none of the four cases are skipped without any
                // result row.
                switch (documentoDaGenerare.TipoDocumento)
                {
                    case TipologiaDocumento.DDTRicevutoDaCliente:
                        GeneraDDTRicevutoDaCliente(documentoDaGenerare, righeResiPerGenerazione.Where(a => a.IdDocReso == documentoDaGenerare.IdDocReso).ToList(), listaControllo);
                        break;
                    case TipologiaDocumento.OrdineDaCliente:
                        GeneraOrdineSostituzione(documentoDaGenerare, righeResiPerGenerazione.Where(a => a.IdDocReso == documentoDaGenerare.IdDocReso).ToList(), listaControllo);
                        break;
                    case TipologiaDocumento.NotaDiCreditoEmessa:
                        GeneraNotaDiCredito(documentoDaGenerare, righeResiPerGenerazione.Where(a => a.IdDocReso == documentoDaGenerare.IdDocReso).ToList(), false, listaControllo);
                        break;
                    case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                        GeneraNotaDiCredito(documentoDaGenerare, righeResiPerGenerazione.Where(a => a.IdDocReso == documentoDaGenerare.IdDocReso).ToList(), true, listaControllo);
                        break;
                }
            }
            // The results are reread and published once, after all documents have been processed.
            RefreshEsito(result, Entity.EsitoPositivo, Entity.EsitoNegativo);
            // A validation-only run leaves every return header untouched.
            if (!listaControllo)
            {
                // Every selected return is reclassified, including those whose documents failed.
                // AggiornaStatoDocumentoReso recomputes the state from the line flags, so a return
                // with nothing generated is written back as Aperto.
                sql = "SELECT IdDocReso FROM " + Entity.SelezioneResi.Master.TableName + " WHERE IsSelected <> 0";
                var documentiReso = db.ExecuteRead<List<RigaSelezioneResiMaster>>(sql);
                AggiornaStatoDocumentoReso(documentiReso);
            }
        }

        /// <summary>
        /// Rereads both result tables after the direct SQL inserts, stores them on the entity, and
        /// adds them to result.Data so the client sees the rows just written.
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

        // DDT Ricevuto Cliente
        protected virtual void GeneraDDTRicevutoDaCliente(RigaSelezioneResiMaster documentoDaGenerare, List<RigaSelezioneResiSlave> righeDocumentoResoPerGenerazione, bool listaControllo)
        {
            // Handle connections by yourself
            var db = DataDBFactory.DBCreate();
            // Create Engine
            DocumentoAcquistoEngine engine = CreateEngine<DocumentoAcquistoEngine>("DdtRicevutiDaCliente");

            // Read Entity
            var doc = engine.ExecuteRead<DDTRicevutoDaClienteEntity>();
            // Builds one DDT received from the customer for a return and either only validates it
            // or saves it together with the return-line flags, then writes the outcome row. The
            // property code comes from the return's anomaly property for document type 15 when
            // that lookup is valid; otherwise it comes from the default set in Read.
            var anomaliaTesta = AlbeTorTrasporti.GetProprietaAnomaliaMerceRighe(AlbeTor, documentoDaGenerare.CodProprietaAnomalia, 15);
            if (anomaliaTesta.IsValid)
            {
                // The document property code from the anomaly takes precedence over the default.
                doc.CodiceProprieta = anomaliaTesta.CodProprietaDoc;
            }
            else
            {
                doc.CodiceProprieta = Entity.ProprietaDDTRicevutodaCliente;
            }
            // Assegna la proprieta
            doc.SetProprieta(AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo, doc.CodiceProprieta), true);

            //// Assgna i dati testata
            var numerazione = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").GetNumerazioneDocumento(doc);
            // Numbering is fetched for the property just applied, so SetProprieta must come first.
            // A different property can select a different numbering.
            doc.SetNumerazioneDocumento(numerazione, true, false);

            // A reference customer id above zero replaces the return's customer as the DDT
            // counterpart. Zero or less falls back to IdAnagrafica.
            if (documentoDaGenerare.IdAnagraficaRiferimento > 0)
            {
                doc.IdAnagrafica = documentoDaGenerare.IdAnagraficaRiferimento;
            }
            else
            {
                doc.IdAnagrafica = documentoDaGenerare.IdAnagrafica;
            }
            // The counterpart result is computed from doc, so IdAnagrafica must already be set
            // when this call runs.
            doc.SetControparte(AlbeTorOperativo.GetControparteResult(AlbeTor, true, doc, TipoAnagrafica.Cliente, true, false), true);

            // RegistraDDT stamps the wizard dates and the return number as the document number,
            // and switches on registration, stock movement and numbering.
            if (documentoDaGenerare.RegistraDDT)
            {
                doc.DataRegistrazione = Entity.DataRegistrazione;
                doc.DataDocumento = Entity.DataDocumento;
                doc.NumeroDocumento = documentoDaGenerare.NumeroRitiro;
                doc.NumeroDocumentoModificato = true;
                // Imposta opzioni documento, di default
                doc.OpzioniDocumento.RegistraDocumento = true;
                doc.OpzioniDocumento.RegistraMagazzino = true;
                doc.OpzioniDocumento.AggiornaValoriMagazzino = false; // Non aggiorna perchè abbiamo assegnato manualmente causale e deposito logico
                doc.OpzioniDocumento.NumeraDocumento = true;
            }

            // NumeraDDT runs after RegistraDDT. When both flags are set, the NumeroRitiro written
            // above is replaced by the master row's NumeroDocumento, which
            // CheckNumeroDocumentoDDTRicevutiCliente requires to be non-empty for numbered DDTs.
            if (documentoDaGenerare.NumeraDDT)
            {
                doc.DataDocumento = Entity.DataDocumento;
                doc.NumeroDocumento = documentoDaGenerare.NumeroDocumento;
                doc.NumeroDocumentoModificato = true;
                doc.OpzioniDocumento.NumeraDocumento = true;
            }

            // Ricava valori spedizione
            doc.CodaDocumento.RagioneSocialeSpedizione = documentoDaGenerare.RagSocSped;
            // The shipping data is copied unchanged from the return header, overriding whatever
            // the counterpart set.
            doc.CodaDocumento.IndirizzoSpedizione = documentoDaGenerare.IndirizzoSped;
            doc.CodaDocumento.CapSpedizione = documentoDaGenerare.CapSped;
            doc.CodaDocumento.ProvinciaSpedizione = documentoDaGenerare.ProvSped;
            doc.CodaDocumento.CittaSpedizione = documentoDaGenerare.CittaSped;
            doc.CodaDocumento.NazioneSpedizione = documentoDaGenerare.NazioneSped;
            // Vettori
            doc.CodaDocumento.Vettore1 = documentoDaGenerare.IdVettore;
            // Only the return's carrier is kept. The second and third carrier slots are cleared.
            doc.CodaDocumento.Vettore2 = 0;
            doc.CodaDocumento.Vettore3 = 0;
            // Note
            doc.CodaDocumento.NoteTesta = documentoDaGenerare.Nota;

            // The note position is read for the counterpart chosen above, so it follows
            // IdAnagraficaRiferimento when that id is set.
            var tipoPosizioneNote = LeggiPosizioneNote(doc.IdAnagrafica);
            // RigheInizio puts the reference note before all goods rows.
            if (tipoPosizioneNote == TipoPosizioneNote.RigheInizio) this.InserisciRigaNota<RigaDocumentoDDTRicevutoDaCliente>(doc, documentoDaGenerare);

            // Only return lines flagged for a DDT become rows. The list already holds just this
            // return's selected lines.
            foreach (var righeResiDaLeggere in righeDocumentoResoPerGenerazione.Where(a => a.GeneraDDTRicevutoCliente == true))
            {
                // The row is created and added before it is filled, so the document holds it when
                // SetRigaDocumento and the totals run.
                RigaDocumentoDDTRicevutoDaCliente riga = (RigaDocumentoDDTRicevutoDaCliente)doc.GetRigheDocumento<RigaDocumentoDDTRicevutoDaCliente>().CreateRow();
                doc.GetRigheDocumento<RigaDocumentoDDTRicevutoDaCliente>().Add(riga);

                riga.TipoRiga = righeResiDaLeggere.TipoRiga;
                riga.Articolo = righeResiDaLeggere.CodArt;

                // The row result is computed after TipoRiga and Articolo are set because it is
                // built from them. The return-line values assigned after SetRigaDocumento are the
                // ones the row keeps.
                RigaDocumentoAcquistoResult rigaResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(AlbeTor, riga, doc, false);
                doc.SetRigaDocumento(riga, rigaResult);
                riga.Descrizione = righeResiDaLeggere.Descrizione;
                riga.FattoreConversione = righeResiDaLeggere.FattoreConversione;
                // The DDT takes QtaReso. The order uses QtaDaRispedire and the credit note QtaNC,
                // so one return line can yield different quantities per document.
                riga.Quantita = righeResiDaLeggere.QtaReso;
                // The base quantity is the quantity times the conversion factor, rounded: 3 units
                // at factor 12 give 36.
                riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);

                // Deposito - Causale 1 da GestisciCausaleDeposito
                if (!string.IsNullOrWhiteSpace(righeResiDaLeggere.CodDep))
                {
                    // A deposit on the return line wins; a blank or whitespace-only value falls
                    // back to the document deposit.
                    riga.Deposito1 = righeResiDaLeggere.CodDep;
                }
                else
                {
                    riga.Deposito1 = doc.Deposito;
                }
                if (!string.IsNullOrWhiteSpace(righeResiDaLeggere.CodCausale))
                {
                    // The same precedence applies to the stock causal: the return line first, then
                    // the document causal.
                    riga.Causale1 = righeResiDaLeggere.CodCausale;
                }
                else
                {
                    riga.Causale1 = doc.CausaleMagazzino;
                }
                // The causal is resolved against the registration date only when one is present,
                // so a row with no causal keeps no causal data.
                if (!string.IsNullOrWhiteSpace(riga.Causale1))
                {
                    var causaleResult1 = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, riga.Causale1, doc.DataRegistrazione, false);
                    doc.SetCausale1DepositoRiga(riga, causaleResult1);
                }
                // Deposito - Causale 2 da GestisciCausaleDeposito
                riga.Deposito2 = doc.Deposito2;
                // The second deposit and causal always come from the document, never from the
                // return line.
                riga.Causale2 = doc.CausaleMagazzino2;
                if (!string.IsNullOrWhiteSpace(riga.Causale2))
                {
                    var causaleResult2 = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, riga.Causale2, doc.DataRegistrazione, false);
                    doc.SetCausale2DepositoRiga(riga, causaleResult2);
                }

                // The DDT is valued at the return line's unit cost. The order and credit note use
                // the sale value and discounts instead.
                riga.ValoreUnitario = righeResiDaLeggere.CostoUnitario;

                // Weights and packages are computed from the article, the final quantity and the
                // unit of measure, so they must follow the quantity assignment.
                var colli = AlbeTorCommon.GetProdottiPesiColliResult(AlbeTor, riga.Articolo, riga.Quantita, riga.UnitaMisura);
                doc.SetPesoColliArticolo(riga, colli, true);
                // Row totals run after every price, quantity and causal field is set. The
                // document-level CalcolaTotali below sums these per-row figures.
                doc.CalcolaTotaliRiga(riga, doc.CambioDocumentoEDI, doc.Impostazioni.NoScontoSuOmaggio, doc.TipoDocumento, doc.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva),
                    doc.ValoreUnitarioIvato, doc.QuadraImpostaInValuta, doc.DettaglioAgentiEDI, doc.Impostazioni.TipoScontoListino, doc.Impostazioni.ScontoAValoreUnitario);

                // Aggiungo le righe di movimentazioni a video
                CompilaDettaglioMovimentazione(righeResiDaLeggere.IdDocReso, righeResiDaLeggere.IdRiga,
                    riga.IdRiga, doc, riga);

                // CompilaDettaglioEvasione copies the movement details carrying this row's IdRiga,
                // so it must run after CompilaDettaglioMovimentazione has added them.
                CompilaDettaglioEvasione(righeResiDaLeggere.IdDocReso, righeResiDaLeggere.IdRiga,
                    riga.IdRiga, doc);
            }

            // Both RigheFine and InFondo append the note after the last goods row.
            if (tipoPosizioneNote == TipoPosizioneNote.RigheFine || tipoPosizioneNote == TipoPosizioneNote.InFondo) this.InserisciRigaNota<RigaDocumentoDDTRicevutoDaCliente>(doc, documentoDaGenerare);

            //// Calcola Totali
            doc.CalcolaTotali(false);
            // No Warning se non richiesto
            doc.WarningOff = !Entity.WarningBloccanti;

            // Va in errore se finisco nello stato di CheckStpCorrispRigheDatiSicurezza per una Causale Trasporto da cancellare
            var messages = engine.ExecuteCheckEntity();


            //**** Inzio salvataggio e aggiornamento
            if (doc.IsValidated)
            {
                // A saving run persists the document. A validation run records a positive outcome
                // for the unsaved document, taking IdDocumento and NumeroDocumento from its
                // unsaved state.
                if (!listaControllo)
                {
                    try
                    {
                        // The connection is opened explicitly so that ExecuteUpdate and the line
                        // flag updates share one transaction.
                        db.Open();

                        db.BeginTransaction();

                        engine.ExecuteUpdate(db);
                        // The return lines are flagged on the same db inside the transaction, so
                        // the DDT and its flags commit or roll back together.
                        AggiornaStatoRigheDocumentoReso(righeDocumentoResoPerGenerazione.Where(a => a.GeneraDDTRicevutoCliente == true).ToList(), TipologiaDocumento.DDTRicevutoDaCliente, db);

                        db.CommitTransaction();
                        // The outcome row is written after the commit through its own connection,
                        // so a failure here falls into the catch after the DDT is already saved.
                        AggiornaEsitoPositivo(Entity.EsitoPositivo.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.IdDocumento, doc.DataRegistrazione, doc.NumeroDocumento);
                    }
                    catch (Exception ex)
                    {
                        // The rollback happens only when a transaction is active, which covers
                        // failures in Open or BeginTransaction before one exists.
                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                        }
                        // A save failure produces one negative master row and one slave row
                        // carrying the exception message, both keyed by return id and document
                        // type.
                        AggiornaEsitoNegativo(Entity.EsitoNegativo.Master.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.DataRegistrazione, doc.NumeroDocumento);
                        AggiornaEsitoNegativoSlave(Entity.EsitoNegativo.Slave.TableName, documentoDaGenerare.IdDocReso, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, ex.Message.ToString());
                    }
                    finally
                    {
                        // The connection is closed whether the save succeeded or failed.
                        db.Close();
                    }
                }
                else
                {
                    AggiornaEsitoPositivo(Entity.EsitoPositivo.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.IdDocumento, doc.DataRegistrazione, doc.NumeroDocumento);
                }
            }
            else
            {
                // A document that failed validation gets one negative master row and one slave row
                // per check message, all keyed by return id and document type.
                AggiornaEsitoNegativo(Entity.EsitoNegativo.Master.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.DataRegistrazione, doc.NumeroDocumento);
                for (int i = 0; i < messages.Count; i++)
                {
                    AggiornaEsitoNegativoSlave(Entity.EsitoNegativo.Slave.TableName, documentoDaGenerare.IdDocReso, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, messages[i].Text);
                }
            }
        }

        // Ordine di sostituzione
        protected virtual void GeneraOrdineSostituzione(RigaSelezioneResiMaster documentoDaGenerare, List<RigaSelezioneResiSlave> righeDocumentoResoPerGenerazione, bool listaControllo)
        {
            // Builds one replacement customer order for a return and validates or saves it as the
            // DDT path does. It differs in who the counterpart is, in using the resend quantity
            // and sale prices, and in carrying a header discount or surcharge prorated from the
            // original lines.
            var db = DataDBFactory.DBCreate();
            // Create Engine
            DocumentoVenditaEngine engine = CreateEngine<DocumentoVenditaEngine>("OrdiniCliente");

            // Read Entity
            var doc = engine.ExecuteRead<OrdineDaClienteEntity>();
            // The anomaly property is looked up for document type 2. If it is not valid, the
            // default order property set in Read is used.
            var anomaliaTesta = AlbeTorTrasporti.GetProprietaAnomaliaMerceRighe(AlbeTor, documentoDaGenerare.CodProprietaAnomalia, 2);
            if (anomaliaTesta.IsValid)
            {
                doc.CodiceProprieta = anomaliaTesta.CodProprietaDoc;
            }
            else
            {
                doc.CodiceProprieta = Entity.ProprietaOrdineSostituzione;
            }
            // Assegna la proprieta
            doc.SetProprieta(AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, doc.CodiceProprieta), true);

            //// Assgna i dati testata
            var numerazione = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").GetNumerazioneDocumento(doc);
            doc.SetNumerazioneDocumento(numerazione, true, false);

            // For the order, a shipping customer id above zero becomes the counterpart and the
            // shipping customer. Otherwise the return's customer fills both. The DDT and credit
            // note give precedence to the reference customer instead.
            if (documentoDaGenerare.IdAnagraficaSpedizione > 0)
            {
                doc.IdAnagrafica = documentoDaGenerare.IdAnagraficaSpedizione;
                doc.CodaDocumento.IdAnagraficaSpedizione = documentoDaGenerare.IdAnagraficaSpedizione;
            }
            else
            {
                doc.IdAnagrafica = documentoDaGenerare.IdAnagrafica;
                doc.CodaDocumento.IdAnagraficaSpedizione = documentoDaGenerare.IdAnagrafica;
            }

            // The reference customer is stored on the order tail, falling back to the return's
            // customer when the id is zero or less.
            if (documentoDaGenerare.IdAnagraficaRiferimento > 0)
            {
                doc.CodaDocumento.IdAnagraficaRiferimento = documentoDaGenerare.IdAnagraficaRiferimento;
            }
            else
            {
                doc.CodaDocumento.IdAnagraficaRiferimento = documentoDaGenerare.IdAnagrafica;
            }

            // The counterpart is resolved only after both ids above are in place.
            doc.SetControparte(AlbeTorOperativo.GetControparteResult(AlbeTor, true, doc, TipoAnagrafica.Cliente, true, false), true);

            doc.Agente = documentoDaGenerare.IdAgente;
            doc.DataDocumento = Entity.DataDocumento;
            doc.DataRegistrazione = Entity.DataRegistrazione;
            // The confirmed delivery date is taken from the return's collection date.
            doc.DataPresConsConfermata = documentoDaGenerare.DataRitiro;

            // The integer address id is narrowed to short, so it must fit in the short range to
            // keep its value.
            doc.CodaDocumento.IndirizzoMerce = (short)documentoDaGenerare.IdIndirizzo;
            // Ricava valori spedizione
            doc.CodaDocumento.RagioneSocialeSpedizione = documentoDaGenerare.RagSocSped;
            doc.CodaDocumento.IndirizzoSpedizione = documentoDaGenerare.IndirizzoSped;
            doc.CodaDocumento.CapSpedizione = documentoDaGenerare.CapSped;
            doc.CodaDocumento.ProvinciaSpedizione = documentoDaGenerare.ProvSped;
            doc.CodaDocumento.CittaSpedizione = documentoDaGenerare.CittaSped;
            doc.CodaDocumento.NazioneSpedizione = documentoDaGenerare.NazioneSped;
            // Note
            doc.CodaDocumento.NoteTesta = documentoDaGenerare.Nota;
            // Orders are always registered and numbered, with no per-return flags.
            doc.OpzioniDocumento.RegistraDocumento = true;
            doc.OpzioniDocumento.NumeraDocumento = true;

            var tipoPosizioneNote = LeggiPosizioneNote(doc.IdAnagrafica);
            if (tipoPosizioneNote == TipoPosizioneNote.RigheInizio) this.InserisciRigaNota<RigaDocumentoOrdineDaCliente>(doc, documentoDaGenerare);

            // Accumulates the header discount or surcharge prorated from each linked original
            // line, in document currency.
            decimal importoTestaScontoVB = 0;
            // Only lines flagged for a replacement order are turned into rows.
            foreach (var righeResiDaLeggere in righeDocumentoResoPerGenerazione.Where(a => a.GeneraOrdineSostituzione == true))
            {
                RigaDocumentoOrdineDaCliente riga = doc.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow() as RigaDocumentoOrdineDaCliente;
                doc.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(riga);

                riga.TipoRiga = righeResiDaLeggere.TipoRiga;
                riga.Articolo = righeResiDaLeggere.CodArt;

                RigaDocumentoVenditaResult rigaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, riga, doc, false);
                doc.SetRigaDocumento(riga, rigaResult);
                riga.Descrizione = righeResiDaLeggere.Descrizione;
                riga.FattoreConversione = righeResiDaLeggere.FattoreConversione;
                // The order quantity is QtaDaRispedire, the amount to send back.
                riga.Quantita = righeResiDaLeggere.QtaDaRispedire;
                riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);
                // Deposit and causal come from the document only, unlike the DDT, which prefers
                // the return line's values.
                riga.Deposito1 = doc.Deposito;
                riga.Causale1 = doc.CausaleMagazzino;
                if (!string.IsNullOrWhiteSpace(riga.Causale1))
                {
                    var causaleResult1 = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, riga.Causale1, doc.DataRegistrazione, false);
                    doc.SetCausale1DepositoRiga(riga, causaleResult1);
                }
                // Deposito - Causale 2 da GestisciCausaleDeposito
                riga.Deposito2 = doc.Deposito2;
                riga.Causale2 = doc.CausaleMagazzino2;
                if (!string.IsNullOrWhiteSpace(riga.Causale2))
                {
                    var causaleResult2 = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, riga.Causale2, doc.DataRegistrazione, false);
                    doc.SetCausale2DepositoRiga(riga, causaleResult2);
                }

                // The price and the four percent discounts plus the value discount are copied from
                // the return line, overriding what SetRigaDocumento filled.
                riga.ValoreUnitario = righeResiDaLeggere.ValoreUnitario;
                riga.Sconto1 = righeResiDaLeggere.PercSconto1;
                riga.Sconto2 = righeResiDaLeggere.PercSconto2;
                riga.Sconto3 = righeResiDaLeggere.PercSconto3;
                riga.Sconto4 = righeResiDaLeggere.PercSconto4;
                riga.ScontoAValore = righeResiDaLeggere.ScontoAValore;
                var colli = AlbeTorCommon.GetProdottiPesiColliResult(AlbeTor, riga.Articolo, riga.Quantita, riga.UnitaMisura);
                doc.SetPesoColliArticolo(riga, colli, true);

                // The linked original line's distributed amount is read and converted through the
                // document's exchange.
                decimal importoScontoVB = doc.CambioDocumentoEDI.Controvalore(GetImportoScontoVB(righeResiDaLeggere.TestaLinkDoc, righeResiDaLeggere.RigaLinkDoc));
                // The amount is prorated by quantity: -30 on an original quantity of 10, with 4
                // reordered, adds -30 × 4 / 10 = -12. An original quantity of zero divides by 1
                // instead.
                importoTestaScontoVB += importoScontoVB * riga.Quantita / (righeResiDaLeggere.Qta != 0 ? righeResiDaLeggere.Qta : 1);

                doc.CalcolaTotaliRiga(riga, doc.CambioDocumentoEDI, doc.Impostazioni.NoScontoSuOmaggio, doc.TipoDocumento, doc.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva),
                    doc.ValoreUnitarioIvato, doc.QuadraImpostaInValuta, doc.DettaglioAgentiEDI, doc.Impostazioni.TipoScontoListino, doc.Impostazioni.ScontoAValoreUnitario);

                // Aggiungo le righe di movimentazioni a video
                CompilaDettaglioMovimentazione(righeResiDaLeggere.IdDocReso, righeResiDaLeggere.IdRiga, doc, riga);
                // The evasion details link the new row back to the return line and are built from
                // the movement details just added.
                CompilaDettaglioEvasione(righeResiDaLeggere.IdDocReso, righeResiDaLeggere.IdRiga, riga.IdRiga, doc);
            }

            // The closing note row is added after all goods rows and before the header totals.
            if (tipoPosizioneNote == TipoPosizioneNote.RigheFine || tipoPosizioneNote == TipoPosizioneNote.InFondo) this.InserisciRigaNota<RigaDocumentoOrdineDaCliente>(doc, documentoDaGenerare);

            // A negative sum becomes a positive ImportoSconto, so -12 gives a discount of 12. Zero
            // or a positive sum is stored as ImportoMaggiorazione.
            if (importoTestaScontoVB < 0)
            {
                doc.CodaDocumento.ImportoSconto = -importoTestaScontoVB;
            }
            else
            {
                doc.CodaDocumento.ImportoMaggiorazione = importoTestaScontoVB;
            }

            //// Calcola Totali
            doc.CalcolaTotali(false);
            // No Warning se non richiesto
            doc.WarningOff = !Entity.WarningBloccanti;

            // Va in errore se finisco nello stato di CheckStpCorrispRigheDatiSicurezza per una Causale Trasporto da cancellare
            var messages = engine.ExecuteCheckEntity();


            //**** Inzio salvataggio e aggiornamento
            if (doc.IsValidated)
            {
                // The save, rollback and outcome logic below is the same as the DDT path, keyed by
                // order document type.
                if (!listaControllo)
                {
                    try
                    {
                        db.Open();

                        db.BeginTransaction();

                        engine.ExecuteUpdate(db);
                        // The order flags on the return lines are set inside the same transaction
                        // as the order save.
                        AggiornaStatoRigheDocumentoReso(righeDocumentoResoPerGenerazione.Where(a => a.GeneraOrdineSostituzione == true).ToList(), TipologiaDocumento.OrdineDaCliente, db);
                        db.CommitTransaction();
                        // The positive outcome is written only after the commit succeeds.
                        AggiornaEsitoPositivo(Entity.EsitoPositivo.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.IdDocumento, doc.DataRegistrazione, doc.NumeroDocumento);
                    }
                    catch (Exception ex)
                    {
                        // The rollback runs only if the transaction was actually begun.
                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                        }
                        AggiornaEsitoNegativo(Entity.EsitoNegativo.Master.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.DataRegistrazione, doc.NumeroDocumento);
                        AggiornaEsitoNegativoSlave(Entity.EsitoNegativo.Slave.TableName, documentoDaGenerare.IdDocReso, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, ex.Message.ToString());
                    }
                    finally
                    {
                        db.Close();
                    }
                }
                else
                {
                    // A validation run records a positive outcome without saving.
                    AggiornaEsitoPositivo(Entity.EsitoPositivo.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.IdDocumento, doc.DataRegistrazione, doc.NumeroDocumento);
                }
            }
            else
            {
                // A rejected order gets one master row and one slave row per message.
                AggiornaEsitoNegativo(Entity.EsitoNegativo.Master.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.DataRegistrazione, doc.NumeroDocumento);
                for (int i = 0; i < messages.Count; i++)
                {
                    AggiornaEsitoNegativoSlave(Entity.EsitoNegativo.Slave.TableName, documentoDaGenerare.IdDocReso, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, messages[i].Text);
                }
            }
        }

        // On NC
        protected virtual void GeneraNotaDiCredito(RigaSelezioneResiMaster documentoDaGenerare, List<RigaSelezioneResiSlave> righeDocumentoResoPerGenerazione, bool provvisoria, bool listaControllo)
        {
            // Builds one issued credit note for a return, final or provisional according to
            // provvisoria, using separate engine names, entity types, row types, flags and default
            // property codes. It then validates or saves it like the other generators, including
            // the prorated header discount.
            var db = DataDBFactory.DBCreate();
            // Create Engine
            DocumentoVenditaEngine engine = CreateEngine<DocumentoVenditaEngine>(provvisoria ? "NoteAccreditoEmesseProvvisorie" : "NoteAccreditoEmesse");

            // Read Entity
            NotaDiCreditoEmessaBaseEntity doc;
            // The entity type must match the engine chosen above. Both share
            // NotaDiCreditoEmessaBaseEntity, so the rest of the method works on that base.
            if (provvisoria) { doc = engine.ExecuteRead<NotaDiCreditoEmessaProvvisoriaEntity>(); }
            else { doc = engine.ExecuteRead<NotaDiCreditoEmessaEntity>(); }

            // The anomaly lookup uses the numeric value of the matching TipologiaDocumento member,
            // so it picks the property configured for that exact credit-note kind.
            var anomaliaTesta = AlbeTorTrasporti.GetProprietaAnomaliaMerceRighe(AlbeTor, documentoDaGenerare.CodProprietaAnomalia, (provvisoria ? (int)TipologiaDocumento.NotaDiCreditoEmessaProvvisoria : (int)TipologiaDocumento.NotaDiCreditoEmessa));
            if (anomaliaTesta.IsValid)
            {
                doc.CodiceProprieta = anomaliaTesta.CodProprietaDoc;
            }
            else
            {
                // Without a valid anomaly property, the default code matching the credit-note kind
                // is used.
                doc.CodiceProprieta = (provvisoria ? Entity.ProprietaNCProvv : Entity.ProprietaNC);
            }
            // Assegna la proprieta
            doc.SetProprieta(AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, doc.CodiceProprieta), true);

            //// Assgna i dati testata
            var numerazione = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").GetNumerazioneDocumento(doc);
            doc.SetNumerazioneDocumento(numerazione, true, false);

            // The reference customer id takes precedence when above zero, as for the DDT.
            if (documentoDaGenerare.IdAnagraficaRiferimento > 0)
            {
                doc.IdAnagrafica = documentoDaGenerare.IdAnagraficaRiferimento;
            }
            else
            {
                doc.IdAnagrafica = documentoDaGenerare.IdAnagrafica;
            }

            doc.SetControparte(AlbeTorOperativo.GetControparteResult(AlbeTor, true, doc, TipoAnagrafica.Cliente, true, false), true);

            doc.Agente = documentoDaGenerare.IdAgente;
            doc.DataDocumento = Entity.DataDocumento;
            doc.DataRegistrazione = Entity.DataRegistrazione;

            // Note
            doc.CodaDocumento.NoteTesta = documentoDaGenerare.Nota;
            // Credit notes are always registered and numbered.
            doc.OpzioniDocumento.RegistraDocumento = true;
            doc.OpzioniDocumento.NumeraDocumento = true;

            var tipoPosizioneNote = LeggiPosizioneNote(doc.IdAnagrafica);
            // The base row type RigaDocumentoVendita is used for the note row of both credit-note
            // kinds.
            if (tipoPosizioneNote == TipoPosizioneNote.RigheInizio) this.InserisciRigaNota<RigaDocumentoVendita>(doc, documentoDaGenerare);

            decimal importoTestaScontoVB = 0;
            // Lines are selected by GeneraNCProvvisoria or GeneraNC, depending on the kind being
            // built.
            foreach (var righeResiDaLeggere in righeDocumentoResoPerGenerazione.Where(a => (provvisoria ? a.GeneraNCProvvisoria : a.GeneraNC) == true))
            {
                RigaDocumentoVendita riga;
                // The concrete row type must match the entity's row collection. The variable is
                // typed as the base so the code below serves both kinds.
                if (provvisoria)
                {
                    riga = doc.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessaProvvisoria>().CreateRow() as RigaDocumentoNotaDiCreditoEmessaProvvisoria;
                    doc.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessaProvvisoria>().Add(riga);
                }
                else
                {
                    riga = doc.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessa>().CreateRow() as RigaDocumentoNotaDiCreditoEmessa;
                    doc.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessa>().Add(riga);
                }

                riga.TipoRiga = righeResiDaLeggere.TipoRiga;
                riga.Articolo = righeResiDaLeggere.CodArt;

                RigaDocumentoVenditaResult rigaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, riga, doc, false);
                doc.SetRigaDocumento(riga, rigaResult);
                riga.Descrizione = righeResiDaLeggere.Descrizione;
                riga.FattoreConversione = righeResiDaLeggere.FattoreConversione;
                // The credit-note quantity is QtaNC from the return line.
                riga.Quantita = righeResiDaLeggere.QtaNC;
                riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);
                // Deposito - Causale 1 da GestisciCausaleDeposito
                riga.Deposito1 = doc.Deposito;
                // Deposits and causals come from the document, as in the order path.
                riga.Causale1 = doc.CausaleMagazzino;
                if (!string.IsNullOrWhiteSpace(riga.Causale1))
                {
                    var causaleResult1 = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, riga.Causale1, doc.DataRegistrazione, false);
                    doc.SetCausale1DepositoRiga(riga, causaleResult1);
                }
                // Deposito - Causale 2 da GestisciCausaleDeposito
                riga.Deposito2 = doc.Deposito2;
                riga.Causale2 = doc.CausaleMagazzino2;
                if (!string.IsNullOrWhiteSpace(riga.Causale2))
                {
                    var causaleResult2 = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, riga.Causale2, doc.DataRegistrazione, false);
                    doc.SetCausale2DepositoRiga(riga, causaleResult2);
                }

                // The sale price and discounts are copied from the return line after
                // SetRigaDocumento, so they are the values kept.
                riga.ValoreUnitario = righeResiDaLeggere.ValoreUnitario;
                riga.Sconto1 = righeResiDaLeggere.PercSconto1;
                riga.Sconto2 = righeResiDaLeggere.PercSconto2;
                riga.Sconto3 = righeResiDaLeggere.PercSconto3;
                riga.Sconto4 = righeResiDaLeggere.PercSconto4;
                riga.ScontoAValore = righeResiDaLeggere.ScontoAValore;

                // The same linked-line distributed amount is read and converted as in the order
                // path.
                decimal importoScontoVB = doc.CambioDocumentoEDI.Controvalore(GetImportoScontoVB(righeResiDaLeggere.TestaLinkDoc, righeResiDaLeggere.RigaLinkDoc));
                // Proration matches the order: the linked amount times the credited quantity
                // divided by the original quantity, or by 1 when the original is zero.
                importoTestaScontoVB += importoScontoVB * riga.Quantita / (righeResiDaLeggere.Qta != 0 ? righeResiDaLeggere.Qta : 1);

                var colli = AlbeTorCommon.GetProdottiPesiColliResult(AlbeTor, riga.Articolo, riga.Quantita, riga.UnitaMisura);
                doc.SetPesoColliArticolo(riga, colli, true);

                doc.CalcolaTotaliRiga(riga, doc.CambioDocumentoEDI, doc.Impostazioni.NoScontoSuOmaggio, doc.TipoDocumento, doc.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva),
                    doc.ValoreUnitarioIvato, doc.QuadraImpostaInValuta, doc.DettaglioAgentiEDI, doc.Impostazioni.TipoScontoListino, doc.Impostazioni.ScontoAValoreUnitario);

                // Aggiungo le righe di movimentazioni a video
                CompilaDettaglioMovimentazione(righeResiDaLeggere.IdDocReso, righeResiDaLeggere.IdRiga, doc, riga);
                // The evasion details are built after the movement details for this row.
                CompilaDettaglioEvasione(righeResiDaLeggere.IdDocReso, righeResiDaLeggere.IdRiga, riga.IdRiga, doc);

            }

            if (tipoPosizioneNote == TipoPosizioneNote.RigheFine || tipoPosizioneNote == TipoPosizioneNote.InFondo) this.InserisciRigaNota<RigaDocumentoVendita>(doc, documentoDaGenerare);

            // A negative sum becomes ImportoSconto; zero or positive becomes ImportoMaggiorazione.
            if (importoTestaScontoVB < 0)
            {
                doc.CodaDocumento.ImportoSconto = -importoTestaScontoVB;
            }
            else
            {
                doc.CodaDocumento.ImportoMaggiorazione = importoTestaScontoVB;
            }

            //// Calcola Totali
            doc.CalcolaTotali(false);
            // No Warning se non richiesto
            doc.WarningOff = !Entity.WarningBloccanti;
            // Va in errore se finisco nello stato di CheckStpCorrispRigheDatiSicurezza per una Causale Trasporto da cancellare
            var messages = engine.ExecuteCheckEntity();


            //**** Inzio salvataggio e aggiornamento
            if (doc.IsValidated)
            {
                // Only a saving run opens the connection and transaction.
                if (!listaControllo)
                {
                    try
                    {
                        db.Open();

                        db.BeginTransaction();

                        engine.ExecuteUpdate(db);
                        // The flag column updated follows the credit-note kind, inside the same
                        // transaction as the note.
                        AggiornaStatoRigheDocumentoReso(righeDocumentoResoPerGenerazione.Where(a => (provvisoria ? a.GeneraNCProvvisoria : a.GeneraNC) == true).ToList(), (provvisoria ? TipologiaDocumento.NotaDiCreditoEmessaProvvisoria : TipologiaDocumento.NotaDiCreditoEmessa), db);
                        db.CommitTransaction();
                        // The positive outcome is written after the commit.
                        AggiornaEsitoPositivo(Entity.EsitoPositivo.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.IdDocumento, doc.DataRegistrazione, doc.NumeroDocumento);
                    }
                    catch (Exception ex)
                    {
                        // The rollback runs only if the transaction was begun.
                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                        }
                        AggiornaEsitoNegativo(Entity.EsitoNegativo.Master.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.DataRegistrazione, doc.NumeroDocumento);
                        AggiornaEsitoNegativoSlave(Entity.EsitoNegativo.Slave.TableName, documentoDaGenerare.IdDocReso, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, ex.Message.ToString());
                    }
                    finally
                    {
                        db.Close();
                    }
                }
                else
                {
                    // A validation run records a positive outcome without saving.
                    AggiornaEsitoPositivo(Entity.EsitoPositivo.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.IdDocumento, doc.DataRegistrazione, doc.NumeroDocumento);
                }
            }
            else
            {
                // A rejected note gets one master row and one slave row per check message.
                AggiornaEsitoNegativo(Entity.EsitoNegativo.Master.TableName, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, doc.IdAnagrafica, documentoDaGenerare.RagioneSociale, documentoDaGenerare.IdDocReso, doc.DataRegistrazione, doc.NumeroDocumento);
                for (int i = 0; i < messages.Count; i++)
                {
                    AggiornaEsitoNegativoSlave(Entity.EsitoNegativo.Slave.TableName, documentoDaGenerare.IdDocReso, documentoDaGenerare.TipoDocumentoDescrizione, documentoDaGenerare.TipoDocumento, messages[i].Text);
                }
            }
        }

        /// <summary>
        /// ImportoScontoVB
        /// </summary>
        private decimal GetImportoScontoVB(int testaLinkDoc, int rigaLinkDoc)
        {
            // Returns the MaggiorazioniScontiRipartitiVB value of the original document line
            // identified by testaLinkDoc and rigaLinkDoc. It returns 0 when no such line exists,
            // so unlinked return lines add nothing to the header.
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Decimal, testaLinkDoc));
            parameters.Add(new DataParameter("IdRiga", DataType.Decimal, rigaLinkDoc));

            db.ExecuteRead(dt, "SELECT MaggiorazioniScontiRipartitiVB FROM ATTDocRighe WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga", parameters);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0].GetField<decimal>("MaggiorazioniScontiRipartitiVB");
            }
            return 0;
        }

        /// <summary>
        /// Marks each given return line as having produced the given document type by setting the
        /// matching flag column to 1. It runs on the caller's open db, so it takes part in the
        /// caller's transaction.
        /// </summary>
        private void AggiornaStatoRigheDocumentoReso(List<RigaSelezioneResiSlave> righeDocumentoResoPerGenerazione, TipologiaDocumento tipoDocumento, DataDB db)
        {
            // The column name is spliced into the SQL text. The callers pass only the four types
            // handled by this switch.
            String campo = "";
            switch (tipoDocumento)
            {
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    campo = "DDTRicevutoClienteGenerato";
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    campo = "OrdineSostituzioneGenerato";
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    campo = "NCGenerata";
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    campo = "NCProvvisoriaGenerata";
                    break;
            }

            // One UPDATE runs per line, keyed by IdDocReso and IdRiga, with a new parameter set
            // each time.
            var sqlUpdate = @"UPDATE TRADocumentiResoRighe SET " + campo + @" = 1 WHERE IdDocReso = @IdDocReso AND IdRiga = @IdRiga";
            foreach (var riga in righeDocumentoResoPerGenerazione)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IdDocReso", DataType.Decimal, riga.IdDocReso));
                parameters.Add(new DataParameter("IdRiga", DataType.Decimal, riga.IdRiga));
                db.ExecuteCommand(sqlUpdate, parameters);
            }
        }

        /// <summary>
        /// Recomputes and writes the closing state of each given return header from its lines'
        /// flags. It uses its own db outside any transaction, after the documents have been saved.
        /// </summary>
        private void AggiornaStatoDocumentoReso(List<RigaSelezioneResiMaster> documentiReso)
        {
            var db = DataDBFactory.DBCreate();

            foreach (var doc in documentiReso)
            {
                // The state starts as Aperto and stays so when no requested document on any
                // considered line has been generated.
                StatoChiusuraDocumento stato = StatoChiusuraDocumento.Aperto;
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IdDocReso", DataType.Decimal, doc.IdDocReso));
                // Only lines with TipoRiga 1 or 4 take part in the closing decision.
                var righe = db.ExecuteRead<List<global::RigaDocumentoReso>>("SELECT * FROM TRADocumentiResoRighe WHERE IdDocReso = @IdDocReso AND TipoRiga IN (1, 4)", parameters);

                // Chiuso when every considered line has produced each document it requested. A
                // line requesting nothing counts as done, and either credit-note kind satisfies a
                // request for either. A return with no considered lines is also Chiuso, since All
                // is true on an empty list.
                if (righe.All(a =>
                    ((a.GeneraDDTRicevutoCliente && a.DDTRicevutoClienteGenerato) || !a.GeneraDDTRicevutoCliente) &&
                    ((a.GeneraOrdineSostituzione && a.OrdineSostituzioneGenerato) || !a.GeneraOrdineSostituzione) &&
                    (((a.GeneraNC || a.GeneraNCProvvisoria) && (a.NCGenerata || a.NCProvvisoriaGenerata)) || (!a.GeneraNC && !a.GeneraNCProvvisoria))))
                {
                    stato = StatoChiusuraDocumento.Chiuso;
                }
                else if (righe.Any(a =>
                    (a.GeneraDDTRicevutoCliente && a.DDTRicevutoClienteGenerato) ||
                    (a.GeneraOrdineSostituzione && a.OrdineSostituzioneGenerato) ||
                    ((a.GeneraNC && a.NCGenerata) || (a.GeneraNCProvvisoria && a.NCProvvisoriaGenerata))))
                {
                    stato = StatoChiusuraDocumento.ParzialmenteEvaso;
                }
                // The state is added to the same parameter set that already carries IdDocReso, so
                // the UPDATE reuses both.
                parameters.Add(new DataParameter("StatoChiusura", DataType.Decimal, (short)stato));
                db.ExecuteCommand("UPDATE TRADocumentiResoTesta SET StatoChiusura = @StatoChiusura WHERE IdDocReso = @IdDocReso", parameters);
            }
        }

        /// <summary>
        /// Looks up the price and discounts for the article at the wizard's document date, for
        /// quantity 1, in the base currency, for the given customer, using the fixed property code
        /// "PORD".
        /// </summary>
        private PrezziScontiProdottoRigaDocumento RicavaPrezzoArticolo(ProdottiArticoli articolo, int IdAnagrafica, global::RigaDocumentoReso riga)
        {
            var cambio = AlbeTorCommon.GetCambio(AlbeTor);
            return AlbeTorCommon.GetPrezziScontiProdotto(AlbeTor, Entity.DataDocumento, "PORD", riga.CodArt, 1, articolo.UnitaMisuraVendita, cambio.ValutaBase.Divisa, TipoAnagrafica.Cliente, IdAnagrafica, TipoFamigliaDocumento.CicloAttivo, 1, false);
        }

        private void AzzeraTemporanei(ResultEntity result)
        {
        }

        /// <summary>
        /// Drops the current result tables. The null checks cover the first run, when none exist
        /// yet.
        /// </summary>
        private void CancellaTabelleTemporaneeEsiti()
        {
            if (Entity.EsitoPositivo != null)
            {
                DropTempTable(Entity.EsitoPositivo);
            }
            if (Entity.EsitoNegativo != null)
            {
                // The negative result is a master/slave pair, and both tables must be dropped.
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }
        }

        /// <summary>
        /// The positive result table has the shape defined by GetSqlEsito.
        /// </summary>
        TempTable CreaTabellaTemporanea_EsitoPositivo()
        {
            return CreateTempTable<RigaEsitoGenerazioneDocumentiCliente>("EsitoPositivo", GetSqlEsito());
        }

        /// <summary>
        /// Creates the negative result as a master with GetSqlEsito's shape plus a message slave,
        /// linked on the string IdProgressivo built by AggiornaEsitoNegativo and
        /// AggiornaEsitoNegativoSlave.
        /// </summary>
        TempTable1N CreaTabelleTemporanee_EsitoNegativo()
        {
            StringBuilder sb = new StringBuilder();
            // The slave has the same key columns as the master plus Messaggio. StdParametriAzienda
            // serves only as the FROM source of an empty SELECT INTO.
            sb.Append("SELECT IdProgressivo = REPLICATE(50, '') ,IdDoc = Convert(int,0), TipoDocumento = REPLICATE(10, ''), TipoDocumentoEnum = Convert(smallint,0), REPLICATE(100, '') AS Messaggio ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("from StdParametriAzienda where 0 = 1 ");

            // The relation is typed as string because the key has the form "return id_document
            // type".
            return CreateTempTable1N<RigaEsitoGenerazioneDocumentiCliente, RigaEsitoNegativoGenerazioneDocumentiClienteSlave>("EsitoNegativo", GetSqlEsito(), sb.ToString(), new PropertyRelation("IdProgressivo", "IdProgressivo", DataType.String));
        }

        /// <summary>
        /// Shared shape for both result masters. IdRitiro receives the return id.
        /// </summary>
        string GetSqlEsito()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select IdProgressivo = REPLICATE(50, '') ,IdDoc = Convert(int,0),TipoDocumento = REPLICATE(10, ''), TipoDocumentoEnum = Convert(smallint,0), DataRegistrazione = Convert(datetime,'20160101'),RagioneSociale =REPLICATE(60, ''), ");
            sb.Append("NumeroDocumento = REPLICATE(16, ''), IdAnagrafica = Convert(int,0),IdRitiro = Convert(int,0) ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("from StdParametriAzienda where 0 = 1 ");
            return sb.ToString();
        }

        /// <summary>
        /// Inserts one positive outcome row. IdProgressivo is not among the inserted columns, so
        /// positive rows are not keyed the way negative rows are.
        /// </summary>
        private void AggiornaEsitoPositivo(string tabellaEsito, string TipoDocumento, TipologiaDocumento TipoDocumentoEnum, int IdAnagrafica, string RagioneSociale, int IdRitiro, int IdDocumento, DateTime DataRegistrazione, string NumeroDocumento)
        {
            StringBuilder sbParameters = new StringBuilder();
            sbParameters.AppendFormat("INSERT INTO {0} ", tabellaEsito);
            sbParameters.Append("(IdDoc, TipoDocumento, TipoDocumentoEnum, IdAnagrafica,DataRegistrazione,  RagioneSociale,  NumeroDocumento,IdRitiro) ");
            sbParameters.Append("VALUES (@idDoc, @tipodocumento, @tipodocumentoenum, @idanagrafica, @dataRegistrazione, @ragionesociale,  @numeroDocumento,@idritiro ) ");
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@iddoc", DataType.Decimal, IdDocumento));
            parameters.Add(new DataParameter("@tipodocumento", DataType.String, TipoDocumento));
            parameters.Add(new DataParameter("@tipodocumentoenum", DataType.Decimal, (short)TipoDocumentoEnum));
            parameters.Add(new DataParameter("@idanagrafica", DataType.Decimal, IdAnagrafica));
            parameters.Add(new DataParameter("@dataRegistrazione", DataType.Date, DataRegistrazione));
            parameters.Add(new DataParameter("@ragionesociale", DataType.String, RagioneSociale));
            parameters.Add(new DataParameter("@numeroDocumento", DataType.String, NumeroDocumento));
            parameters.Add(new DataParameter("@idritiro", DataType.Decimal, IdRitiro));

            var db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sbParameters.ToString(), parameters);
        }

        /// <summary>
        /// Inserts the negative master row. The key must be built exactly as in
        /// AggiornaEsitoNegativoSlave so the message rows attach to it.
        /// </summary>
        private void AggiornaEsitoNegativo(string tabellaEsito, string TipoDocumento, TipologiaDocumento TipoDocumentoEnum, int IdAnagrafica, string RagioneSociale, int IdRitiro, DateTime DataRegistrazione, string NumeroDocumento)
        {
            StringBuilder sbParameters = new StringBuilder();
            sbParameters.AppendFormat("INSERT INTO {0} ", tabellaEsito);
            sbParameters.Append("(IdProgressivo, TipoDocumento, TipoDocumentoEnum, IdAnagrafica,DataRegistrazione,  RagioneSociale,  NumeroDocumento,IdRitiro) ");
            sbParameters.Append("VALUES (@IdProgressivo, @tipodocumento,@tipodocumentoenum, @idanagrafica, @dataRegistrazione, @ragionesociale,  @numeroDocumento,@idritiro  ) ");
            DataParameters parameters = new DataParameters();
            // The key is the return id and the numeric document type joined by an underscore:
            // return 42 with type 5 gives "42_5". One return can therefore have a separate failure
            // row per document type.
            parameters.Add(new DataParameter("@idprogressivo", DataType.String, IdRitiro.ToString() + "_" + ((short)TipoDocumentoEnum).ToString()));
            parameters.Add(new DataParameter("@tipodocumento", DataType.String, TipoDocumento));
            parameters.Add(new DataParameter("@tipodocumentoenum", DataType.Decimal, (short)TipoDocumentoEnum));
            parameters.Add(new DataParameter("@idanagrafica", DataType.Decimal, IdAnagrafica));
            parameters.Add(new DataParameter("@dataRegistrazione", DataType.Date, DataRegistrazione));
            parameters.Add(new DataParameter("@ragionesociale", DataType.String, RagioneSociale));
            parameters.Add(new DataParameter("@numeroDocumento", DataType.String, NumeroDocumento));
            parameters.Add(new DataParameter("@idritiro", DataType.Decimal, IdRitiro));

            var db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sbParameters.ToString(), parameters);
        }

        /// <summary>
        /// Inserts one message row for a failed document, keyed like its master so the slave lines
        /// up under it.
        /// </summary>
        private void AggiornaEsitoNegativoSlave(string tabellaEsitoNegativoSlave, int IdRitiro, string TipoDocumento, TipologiaDocumento TipoDocumentoEnum, string messaggio)
        {
            //Aggiornamento esito negativo slave.
            var sbParameters = new StringBuilder();

            sbParameters.Clear();
            sbParameters.AppendFormat("INSERT INTO {0} (IdProgressivo,TipoDocumento, Messaggio) ", tabellaEsitoNegativoSlave);
            sbParameters.Append("VALUES (@IdProgressivo,@tipodocumento, @messaggio) ");
            DataParameters parameters = new DataParameters();
            // The key matches the master's: the return id, an underscore, then the numeric
            // document type.
            parameters.Add(new DataParameter("@idprogressivo", DataType.String, IdRitiro.ToString() + "_" + ((short)TipoDocumentoEnum).ToString()));
            parameters.Add(new DataParameter("@tipodocumento", DataType.String, TipoDocumento));
            parameters.Add(new DataParameter("@messaggio", DataType.String, messaggio));
            var db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sbParameters.ToString(), parameters);
        }

        /// <summary>
        /// Counts the selected master rows and is true when at least one exists.
        /// </summary>
        private bool CheckResiSelezionati()
        {
            var db = DataDBFactory.DBCreate();
            StringBuilder sbCheck = new StringBuilder();
            sbCheck.AppendFormat("Select Count(*) from {0} where isSelected <> 0", Entity.SelezioneResi.Master.TableName);
            return db.ExecuteScalar<int>(sbCheck.ToString()) > 0 ? true : false;
        }

        /// <summary>
        /// Counts selected returns that have a DDT-flagged line, whose anomaly property has
        /// NumeraDDT = 1, and whose NumeroDocumento is NULL or empty. The check passes only when
        /// that count is zero. Slave selection is not part of the filter, and the join can count a
        /// return more than once, which matters only for zero versus non-zero.
        /// </summary>
        private bool CheckNumeroDocumentoDDTRicevutiCliente()
        {
            var db = DataDBFactory.DBCreate();
            var sbCheck = new StringBuilder();
            sbCheck.AppendFormat(@"SELECT COUNT(*)
                              FROM {0} M
                              INNER JOIN {1} S
	                              ON M.IdDocReso = S.IdDocReso
                              INNER JOIN TRAProprietaDocumentiResiTesta P
	                              ON P.CodProprieta = M.CodProprietaAnomalia
                              WHERE S.GeneraDDTRicevutoCliente = 1
	                              AND ISNULL(M.NumeroDocumento, '') = ''
	                              AND M.isSelected <> 0
	                              AND P.NumeraDDT = 1", Entity.SelezioneResi.Master.TableName, Entity.SelezioneResi.Slave.TableName);
            return db.ExecuteScalar<int>(sbCheck.ToString()) == 0 ? true : false;
        }

        /// <summary>
        /// Builds a single first-level movement detail for an article with a lot. The detail
        /// quantity and base quantity are equal because the factor is fixed at 1. The row is marked
        /// Added for insertion.
        /// </summary>
        private RigaDettaglioMovimentazioneBase CreaRigaDettaglioMovimentazione(global::RigaDocumentoReso riga, int IdRiga, int IdDettaglio, int IdLotto, decimal QtaDettaglio)
        {
            ResultEntity result = new ResultEntity();
            MessageList messageList = new MessageList();
            var dettaglioMovimentazione = new RigaDettaglioMovimentazioneBase()
            {
                Articolo = riga.CodArt,
                IdRiga = IdRiga,
                NrDettaglio = 1,
                NrDettaglioMovimentazione = IdDettaglio,
                IdLotto = IdLotto,
                QtaDettaglio = QtaDettaglio,
                QtaDettaglioBase = QtaDettaglio,
                FattoreConversione = 1,
                Precompilato = true,
                State = EntityState.Added
            };
            return dettaglioMovimentazione;
        }

        /// <summary>
        /// Builds an evasion detail with every linked-document field set to 0, so the row refers to
        /// no source document.
        /// </summary>
        private RigaDettaglioEvasioneCommon CreaRigaDettaglioEvasione(global::RigaDocumentoReso riga, int IdRiga, int IdDettaglio, decimal QtaDettaglio)
        {
            var dettaglioEvasione = new RigaDettaglioEvasioneCommon()
            {
                IdRiga = IdRiga,
                NrDettaglio = 1,
                NrDettaglioEvasione = 1,
                NrDettaglioMovimentazione = IdDettaglio,
                TipoDocumentoCollegato = 0,
                IdDocumentoCollegato = 0,
                IdRigaDocumentoCollegato = 0,
                NrDettaglioDocumentoCollegato = 0,
                NrDettaglioMovimentazioneDocumentoCollegato = 0,
                NrDettaglioEvasioneDocumentoCollegato = 0,
                QtaDettaglio = QtaDettaglio,
                QtaDettaglioBase = QtaDettaglio,
                State = EntityState.Added
            };

            return dettaglioEvasione;
        }

        private void CompilaDettaglioMovimentazione(int idDocReso, int idRigaReso, int idRigaDocumento, DDTRicevutoDaClienteEntity ddtRicevutoDaClienteEntity, RigaDocumentoDDTRicevutoDaCliente rigaDdtRicevutoDaCliente)
        {
            var db = DataDBFactory.DBCreate();
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            var sqlDettagli = new StringBuilder();
            // Each ISNULL falls back to the return line. With no stored detail, QtaDaRitirare 5
            // and factor 2 give QtaDettaglio 5 and QtaDettaglioBase 10, with NrDettaglio and
            // NrDettaglioMov both 1.
            sqlDettagli.Append(@"SELECT DISTINCT CAST(0 AS INT) AS IdDoc, @IdRigaDocumento AS IdRiga, ISNULL(DM.NrDettaglio, 1) AS NrDettaglio, ISNULL(DM.NrDettaglioMov, 1) AS NrDettaglioMov, 
ISNULL(DM.QtaDettaglio, Simulazione.QtaDaRitirare) AS QtaDettaglio, ISNULL(DM.QtaDettaglioBase, Simulazione.QtaDaRitirare * Simulazione.FattoreConversione) AS QtaDettaglioBase, ISNULL(DM.FattoreConversione, Simulazione.FattoreConversione) AS FattoreConversione, 
ISNULL(DM.IdMatricola, 0) AS IdMatricola, ISNULL(DM.IdLotto, 0) AS IdLotto, ISNULL(DM.IdCoordinataX, 0) AS IdCoordinataX, ISNULL(DM.IdCoordinataY, 0) AS IdCoordinataY, ISNULL(DM.IdCoordinataZ, 0) AS IdCoordinataZ,  ISNULL(DM.IdCoordinataW, 0) AS IdCoordinataW, 
ISNULL(DM.IdVariante1, 0) AS IdVariante1, ISNULL(DM.IdVariante2, 0) AS IdVariante2, ISNULL(DM.IdVariante3, 0) AS IdVariante3, ISNULL(DM.IdVariante4, 0) AS IdVariante4, ISNULL(DM.IdVariante5, 0) AS IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, 
ISNULL(DM.NrDettaglioMovLink, 0) AS NrDettaglioMovLink, ISNULL(DM.NrRigaDettaglioFiltrato, 0) AS NrRigaDettaglioFiltrato, 
Simulazione.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, 
CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, 
V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, 
DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, 
CASE WHEN ISNULL(DM.IdLotto, 0) > 0 THEN AL.StatoQualita WHEN ISNULL(DM.IdMatricola, 0) > 0 THEN AM.StatoQualita ELSE 0 END As StatoQualita, 
Simulazione.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), 
CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null) ,
ISNULL(DM.DettaglioSostituzione, 0) AS DettaglioSostituzione, ISNULL(DM.DettaglioFittizioDaImportazione, 0)  AS DettaglioFittizioDaImportazione, ISNULL(RigaSostituita, 0) AS RigaSostituita, 
ISNULL(TipoDocumentoCollegato, 0) AS TipoDocumentoCollegato, ISNULL(IdDocumentoCollegato, 0) AS IdDocumentoCollegato, ISNULL(IdRigaDocumentoCollegata, 0) AS IdRigaDocumentoCollegata ");
            // These DM attribute columns exist only when EseguiRefresh created them under the same
            // flag.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sqlDettagli.Append(", ");
                sqlDettagli.Append("DM.AttText1, ");
                sqlDettagli.Append("DM.AttText2, ");
                sqlDettagli.Append("DM.AttText3, ");
                sqlDettagli.Append("DM.AttText4, ");
                sqlDettagli.Append("DM.AttText5, ");
                sqlDettagli.Append("DM.AttText6, ");
                sqlDettagli.Append("DM.AttText7, ");
                sqlDettagli.Append("DM.AttText8, ");
                sqlDettagli.Append("DM.AttText9, ");
                sqlDettagli.Append("DM.AttText10, ");
                sqlDettagli.Append("DM.AttNum1, ");
                sqlDettagli.Append("DM.AttNum2, ");
                sqlDettagli.Append("DM.AttNum3, ");
                sqlDettagli.Append("DM.AttNum4, ");
                sqlDettagli.Append("DM.AttNum5, ");
                sqlDettagli.Append("DM.AttDate1, ");
                sqlDettagli.Append("DM.AttDate2, ");
                sqlDettagli.Append("DM.AttDate3, ");
                sqlDettagli.Append("DM.AttDate4, ");
                sqlDettagli.Append("DM.AttDate5, ");
                sqlDettagli.Append("DM.AttBool1, ");
                sqlDettagli.Append("DM.AttBool2, ");
                sqlDettagli.Append("DM.AttBool3, ");
                sqlDettagli.Append("DM.AttBool4, ");
                sqlDettagli.Append("DM.AttBool5, ");
                sqlDettagli.Append("DM.AttBool6, ");
                sqlDettagli.Append("DM.AttBool7, ");
                sqlDettagli.Append("DM.AttBool8, ");
                sqlDettagli.Append("DM.AttBool9, ");
                sqlDettagli.Append("DM.AttBool10 ");
            }
            // The selection slave is the driving table, so one row appears even without stored
            // details.
            sqlDettagli.AppendFormat(@"FROM {0} Simulazione ", Entity.SelezioneResi.Slave.TableName);
            // Stored details are matched by return id and return line number. The DDT row number
            // replaces them only in the output.
            sqlDettagli.AppendFormat(@"LEFT JOIN {0} AS DM ON DM.IdDoc = Simulazione.IdDocReso AND DM.IdRiga = Simulazione.IdRiga ", Entity.DettagliMovimentazioneRighe.TableName);
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sqlDettagli.Append(@"LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sqlDettagli.Append(@"LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                sqlDettagli.Append(@"LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }
            // Restricts the result to this selected return line, excludes rows whose
            // TempTableColumnState is 3, and keeps only first-level details. A missing detail
            // counts as level 1.
            sqlDettagli.Append(@"WHERE Simulazione.IsSelected <> 0 AND Simulazione.TempTableColumnState <> 3 AND Simulazione.IdDocReso = @IdDoc AND Simulazione.IdRiga = @IdRigaReso AND ISNULL(DM.NrDettaglio, 1) = 1 ");
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Decimal, idDocReso));
            parameters.Add(new DataParameter("IdRigaReso", DataType.Decimal, idRigaReso));
            parameters.Add(new DataParameter("IdRigaDocumento", DataType.Decimal, idRigaDocumento));
            // The result is typed as movement-detail rows that go straight into the DDT entity.
            var dettagli = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sqlDettagli.ToString(), parameters);
            // Condizione sul primo che è >1
            if (rigaDdtRicevutoDaCliente.GestitoMatricole)
            {
                // First() needs at least one row, which the LEFT JOIN supplies as long as the
                // return line is selected and not in state 3.
                var dm = dettagli.First();
                // For a serial-tracked article, a single detail carrying several units is cut down
                // to one unit and its movement number is reset to 0: a lone detail of 3 becomes 1.
                if (dettagli.Count == 1 && dm.QtaDettaglio > 1)
                {
                    dm.QtaDettaglio = 1;
                    dm.QtaDettaglioBase = 1;
                    dm.NrDettaglioMovimentazione = 0;
                }
            }
            // The details are appended to the DDT, where CompilaDettaglioEvasione then finds them
            // by row number.
            ddtRicevutoDaClienteEntity.DettagliMovimentazione.AddRange(dettagli);
        }

        /// <summary>
        /// Builds the movement details for an order or credit-note row from the row itself, not
        /// from stored details. A serial-tracked article gets one unit detail per unit; any other
        /// article gets one detail with the full quantity.
        /// </summary>
        private void CompilaDettaglioMovimentazione(int idDocReso, int idRigaReso, DocumentoVenditaEntity documentoVendita, RigaDocumentoVendita rigaDocumentoVendita)
        {
            if (rigaDocumentoVendita.GestitoMatricole)
            {
                // The loop runs while i is at most Quantita: 3 gives three details, and a
                // fractional 2.5 gives two.
                for (var i = 1; i <= rigaDocumentoVendita.Quantita; i++)
                {
                    RigaDettaglioMovimentazioneBase rigaDett = null;
                    rigaDett = new RigaDettaglioMovimentazioneBase();
                    rigaDett.State = EntityState.Added;
                    rigaDett.IdDocumento = documentoVendita.IdDocumento;
                    rigaDett.IdRiga = rigaDocumentoVendita.IdRiga;
                    rigaDett.NrDettaglio = 1;
                    rigaDett.NrDettaglioMovimentazione = 1;
                    // A deposit-to-deposit causal with a positive available-quantity sign marks
                    // the detail as filtered row 1.
                    if (rigaDocumentoVendita.Causale1_MovimentoDaDepositoADeposito && rigaDocumentoVendita.Causale1_FlagQtaDisponibile == Segno.Positivo)
                    {
                        rigaDett.NrRigaDettaglioFiltrato = 1;
                    }
                    rigaDett.FattoreConversione = rigaDocumentoVendita.FattoreConversione;
                    rigaDett.QtaDettaglio = 1;
                    rigaDett.QtaDettaglioBase = 1;
                    documentoVendita.DettagliMovimentazione.Add(rigaDett);
                }
            }
            else
            {
                // For an article without serials, a single detail carries the row's quantity and
                // its base quantity.
                RigaDettaglioMovimentazioneBase rigaDett = null;
                rigaDett = new RigaDettaglioMovimentazioneBase();
                rigaDett.State = EntityState.Added;
                rigaDett.IdDocumento = documentoVendita.IdDocumento;
                rigaDett.IdRiga = rigaDocumentoVendita.IdRiga;
                rigaDett.NrDettaglio = 1;
                rigaDett.NrDettaglioMovimentazione = 1;
                if (rigaDocumentoVendita.Causale1_MovimentoDaDepositoADeposito && rigaDocumentoVendita.Causale1_FlagQtaDisponibile == Segno.Positivo)
                {
                    rigaDett.NrRigaDettaglioFiltrato = 1;
                }
                rigaDett.FattoreConversione = rigaDocumentoVendita.FattoreConversione;
                rigaDett.QtaDettaglio = rigaDocumentoVendita.Quantita;
                rigaDett.QtaDettaglioBase = rigaDocumentoVendita.QuantitaBase;
                documentoVendita.DettagliMovimentazione.Add(rigaDett);
            }
        }

        /// <summary>
        /// Links every movement detail of the given row back to the return line it came from, as
        /// evasion details of type DocumentoReso. A row with no movement details gets no evasion
        /// details, so this must run after the movement details are added.
        /// </summary>
        private void CompilaDettaglioEvasione(int idDocReso, int idRigaReso, int idRigaDocumento, DocumentoOperativoEntity documento)
        {
            //Filtro per IDRiga
            var dettagliMovimentazioneDaUsare = documento.DettagliMovimentazione.Where(a => a.IdRiga == idRigaDocumento);
            foreach (var dettaglioMovimentazioneDaUsare in dettagliMovimentazioneDaUsare)
            {
                var rigaDettaglio = new RigaDettaglioEvasioneCommon();
                // The detail is added before its fields are set. The collection holds the same
                // object, so the assignments below still reach it.
                documento.DettaglioEvasione.Add(rigaDettaglio);
                rigaDettaglio.State = EntityState.Added;
                rigaDettaglio.IdRiga = idRigaDocumento;
                // The detail and movement numbers are copied from the movement detail, so each
                // evasion detail pairs with one movement detail.
                rigaDettaglio.NrDettaglio = dettaglioMovimentazioneDaUsare.NrDettaglio;
                rigaDettaglio.NrDettaglioMovimentazione = dettaglioMovimentazioneDaUsare.NrDettaglioMovimentazione;
                rigaDettaglio.NrDettaglioEvasione = 1;
                // The link points at the return document and the return line number, with detail,
                // movement and evasion levels on the return side all set to 1.
                rigaDettaglio.TipoDocumentoCollegato = TipologiaDocumento.DocumentoReso;
                rigaDettaglio.IdDocumentoCollegato = idDocReso;
                rigaDettaglio.IdRigaDocumentoCollegato = idRigaReso;
                rigaDettaglio.NrDettaglioDocumentoCollegato = 1;
                rigaDettaglio.NrDettaglioMovimentazioneDocumentoCollegato = 1;
                rigaDettaglio.NrDettaglioEvasioneDocumentoCollegato = 1;
                // The quantities are taken from the movement detail, so the evasion detail matches
                // what was moved.
                rigaDettaglio.QtaDettaglio = dettaglioMovimentazioneDaUsare.QtaDettaglio;
                rigaDettaglio.QtaDettaglioBase = dettaglioMovimentazioneDaUsare.QtaDettaglioBase;
            }
        }
        #endregion
        #endregion
    }
}
