/*
 * Turns selected recurring contract fees into customer orders through a multi-step wizard. In the
 * Impostazioni step the engine checks the source and destination properties. It then runs a stored
 * procedure that fills temp tables of customers, contracts and fee rows. In the Selezione step it
 * pushes the contract-level selection down to the fee rows. It then builds a master/detail
 * simulation with one order head per selected contract and one row per billing period. The
 * Simulazione step runs a check-only pass that records failures. The ListaControllo step checks
 * and saves each order in its own transaction, logging created and failed documents. Temp table
 * names, flags and edited header data are shared through Entity and carried from step to step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Anagrafiche;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Vendite;
using System.Data;
using Pellarex.Common;
using Pellarex.Analitica;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Wizard steps are keyed by the string Entity.CurrentState. Every temp table it builds is
    /// linked master-to-detail on IdDocRelationInfo, the 1-based sequence number that
    /// EseguiSimulazione gives each order head.
    /// </summary>
    public class GenerazioneOrdiniFatturazioneEngine : WizardEngineBase
    {

        #region Attributes
        /// <summary>
        /// Created only on the first save that must be printed, and only appended to afterwards. It
        /// can therefore still be null when EseguiEsito serializes it. The list lives on this
        /// engine instance, not on the wizard entity.
        /// </summary>
        private List<ElencoDocumentiDaStampare> elencoIdDocGenerati;
        #endregion

        #region Subscriptors



        #endregion

        #region Constructor


        /// <summary>
        /// Protected, so instances come from a factory or a subclass. The item name is passed
        /// straight to the base wizard engine.
        /// </summary>
        protected GenerazioneOrdiniFatturazioneEngine(string itemName) : base(itemName)
        {
            // Do nothing.
        }
        #endregion



        #region Properties

        /// <summary>
        /// Uses an "as" cast, so this returns null if the base entity is of another type. Every
        /// member below dereferences it without a check.
        /// </summary>
        protected GenerazioneOrdiniFatturazioneEntity Entity
        {
            get
            {
                return this.mEntity as GenerazioneOrdiniFatturazioneEntity;
            }
        }
        #endregion


        #region Events



        #endregion

        #region PublicMethods
        #endregion

        #region WizardMethods


        /// <summary>
        /// Validation runs only when saving or moving forward. Going back or to the first or last
        /// state skips it. At most one message is added per call.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            switch (Entity.CurrentState)
            {
                case "Impostazioni":
                    if (operation == WizardOperation.SaveState || operation == WizardOperation.NextState)
                    {
                        MessageItem message = null;
                        // Compares the unit-value type of the contract property with the order
                        // property. A mismatch is returned as a warning, not an error.
                        message = this.CheckCongruenzaProprietà(this.Entity.ProprietaOrigine, this.Entity.ProprietaDestinazione);
                        if (message != null)
                        {
                            messageList.Add(message);
                            return;
                        }
                    }
                    break;
                case "Selezione":
                    if (operation == WizardOperation.SaveState || operation == WizardOperation.NextState)
                    {
                        MessageItem message = null;
                        // This check has a side effect: CheckRigheSelezionate first rewrites
                        // IsSelected in TabellaSelezioni from the contract grid. That is why the
                        // selection is propagated even when the user only saves the state.
                        message = this.CheckRigheSelezionate(Entity);
                        if (message != null)
                        {
                            messageList.Add(message);
                            return;
                        }
                    }
                    break;
                default: break;

            }
        }

        /// <summary>
        /// Builds a fresh entity with generation and blocking warnings on. Document operations
        /// start with numbering, registration and printing all off. The discount count comes from
        /// the company sales parameters, and DataDecorrenzaA is set to the application date.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            this.mEntity = base.Read();
            this.Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAziendaAnagrafiche(base.AlbeTor).AbilitaGestioneDateValidita;
            this.Entity.GeneraDocumento = true;
            this.Entity.WarningBloccanti = true;
            OperazioniDocumentiParamEntity operazioniDocParam = new OperazioniDocumentiParamEntity();
            operazioniDocParam.NumeraDocumento = false;
            operazioniDocParam.RegistraDocumento = false;
            operazioniDocParam.StampaDocumento = false;
            operazioniDocParam.TipoDocumento = TipologiaDocumento.DocumentoVendita;
            OperazioniDocumenti operazioni = new OperazioniDocumenti();
            operazioni.SetDefaultOperazioni(operazioniDocParam);
            this.Entity.OperazioniDocumenti = operazioni;
            // The number of discount columns shown follows the company setting
            // NumeroScontiVendita.
            ParametriAziendaVendite parVen = AlbeTorCommon.GetParametriAziendaVendite(base.AlbeTor);
            this.Entity.NumeroSconti = parVen.NumeroScontiVendita;
            this.Entity.DataDecorrenzaA = UserContext.Current.DataApplicazione;
            return this.Entity;
        }
        /// <summary>
        /// Unlike Read, the document operations here come from the template's own Numera, Registra
        /// and Stampa flags instead of being forced off. Nothing else that Read sets is applied
        /// here.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            OperazioniDocumentiParamEntity operazioniDocParam = new OperazioniDocumentiParamEntity();
            operazioniDocParam.NumeraDocumento = Entity.NumeraDocumento;
            operazioniDocParam.RegistraDocumento = Entity.RegistraDocumento;
            operazioniDocParam.StampaDocumento = Entity.StampaDocumento;
            operazioniDocParam.TipoDocumento = TipologiaDocumento.DocumentoVendita;
            OperazioniDocumenti operazioni = new OperazioniDocumenti();
            operazioni.SetDefaultOperazioni(operazioniDocParam);
            this.Entity.OperazioniDocumenti = operazioni;

            return this.Entity;
        }


        /// <summary>
        /// Moving to the first, last or previous state needs no server work. An empty result lets
        /// the base wizard change state alone.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        protected override ResultEntity ToLastState()
        {
            return new ResultEntity();
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Each state computes the data for the next page. Impostazioni loads contracts, Selezione
        /// builds the simulation, Simulazione runs the check-only pass, and ListaControllo runs the
        /// real generation. Any other state returns an empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Impostazioni":
                    result = EseguiRefresh(Entity.CurrentState, Entity);
                    break;
                case "Selezione":
                    result = this.EseguiSimulazione();
                    break;
                case "Simulazione":
                    // ListaControllo = true makes EseguiEsito a dry run: orders are checked but
                    // never saved. Nulling the negative table makes CreaTempTableDocNonCreati
                    // build a fresh one, so results from an earlier pass do not pile up.
                    this.Entity.ListaControllo = true;
                    this.Entity.ListaControlloNegativo = null;
                    result = this.EseguiEsito();
                    break;
                case "ListaControllo":
                    // This is the real run. Both outcome tables are reset so that only documents
                    // from this pass are reported. EsitoNegativo is rebuilt on the first processed
                    // order, and EsitoPositivo on the first successful save.
                    this.Entity.ListaControllo = false;
                    this.Entity.EsitoPositivo = null;
                    this.Entity.EsitoNegativo = null;
                    result = this.EseguiEsito();
                    break;
            }
            return result;
        }

        #endregion

        #region VFCustomized

        /// <summary>
        /// Returns only the tables that were actually created. In a dry run only the failure list
        /// exists. In a real run the success table appears only if at least one order was saved.
        /// Each table is refreshed before being added so the result carries its current rows.
        /// </summary>
        private void GeneraEsito(ResultEntity resultEntity)
        {
            if (Entity.ListaControllo == true)
            {
                if (Entity.ListaControlloNegativo != null)
                {
                    this.Refresh(Entity.ListaControlloNegativo);
                    resultEntity.Data.Add(Entity.ListaControlloNegativo);
                }
            }
            else
            {
                if (Entity.EsitoPositivo != null)
                {
                    this.Refresh(Entity.EsitoPositivo);
                    resultEntity.Data.Add(Entity.EsitoPositivo);
                }
                if (Entity.EsitoNegativo != null)
                {
                    this.Refresh(Entity.EsitoNegativo);
                    resultEntity.Data.Add(Entity.EsitoNegativo);
                }
            }
        }


        /// <summary>
        /// SELECT … INTO with WHERE 0 = 1 copies only the column shape, so both tables start empty.
        /// Master rows hold one failed order each, and detail rows hold its messages, linked by
        /// IdDocRelationInfo. The table is created once per pass: when it already exists it is
        /// reused, so every order's failures land in the same table.
        /// </summary>
        private void CreaTempTableDocNonCreati()
        {
            string sql = string.Empty;
            sql += "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(80, '') AS RagioneSociale, CAST(0 As Smallint) As TipoDocumento ";
            sql += " INTO " + base.TempTablePlaceHolder + " WHERE 0 = 1";
            string sqlRighe = string.Empty;
            sqlRighe += "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(200, '') AS Errore, CAST(0 As Int) As TipoErrore ";
            sqlRighe += " INTO " + base.TempTablePlaceHolder + " WHERE 0 = 1";
            // The dry run and the real run write to separate tables. This lets the control list
            // and the final outcome be shown side by side.
            if (Entity.ListaControllo)
            {
                if (Entity.ListaControlloNegativo == null)
                {
                    Entity.ListaControlloNegativo = base.CreateTempTable1N<TestaEsitoNegativoGenerazioneOrdiniFatturazione, RigaEsitoNegativoGenerazioneOrdiniFatturazione>("ListaControlloNegativo", sql, sqlRighe, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
                }
            }
            else
            {
                if (Entity.EsitoNegativo == null)
                {
                    Entity.EsitoNegativo = base.CreateTempTable1N<TestaEsitoNegativoGenerazioneOrdiniFatturazione, RigaEsitoNegativoGenerazioneOrdiniFatturazione>("EsitoNegativo", sql, sqlRighe, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
                }
            }
        }
        /// <summary>
        /// Appends one row to EsitoPositivo for an order that has just been committed. Number,
        /// date, total and IdDocumento are read from the entity after ExecuteUpdate. The table must
        /// already exist, which SalvaDocumento ensures by calling CreaTempTableDocCreati first.
        /// </summary>
        private void AddDocumentoCreato(int idDocRelationInfo, string ragioneSociale, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            DataParameters parameters = new DataParameters();


            parameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
            parameters.Add(new DataParameter("@idDocumento", DataType.Int, entityOrdineFatturazione.IdDocumento));
            parameters.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
            parameters.Add(new DataParameter("@numeroDocumento", DataType.String, entityOrdineFatturazione.NumeroDocumento));
            parameters.Add(new DataParameter("@dataDocumento", DataType.Date, entityOrdineFatturazione.DataDocumento));
            parameters.Add(new DataParameter("@totaleDocumento", DataType.Decimal, entityOrdineFatturazione.TotaleDocumento));
            // Every row is tagged as OrdineDaCliente, because this wizard only produces customer
            // orders.
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, TipologiaDocumento.OrdineDaCliente));


            DataDB db = DataDBFactory.DBCreate();

            string sqlCampi = "@idDocRelationInfo, @idDocumento, @ragioneSociale, @numeroDocumento, @dataDocumento, @totaleDocumento, @tipoDocumento";

            string sql = "INSERT INTO " + Entity.EsitoPositivo.TableName + " (IdDocRelationInfo, IdDocumento, RagioneSociale, NumeroDocumento, DataDocumento, TotaleDocumento, TipoDocumento) VALUES (" + sqlCampi + ")";
            db.ExecuteCommand(sql, parameters);
        }

        /// <summary>
        /// Writes one master row for the failed order and one detail row per message. Warnings and
        /// information items are stored along with errors, since the whole list is copied. The
        /// target table depends on ListaControllo and must already exist; ElaboraDocumento creates
        /// it just before calling here.
        /// </summary>
        private void AddDocumentoNonCreato(int idDocRelationInfo, string ragioneSociale, MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
            par.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
            par.Add(new DataParameter("@tipoDocumento", DataType.Int, TipologiaDocumento.OrdineDaCliente));
            string sqlCampi = "@idDocRelationInfo, @ragioneSociale, @tipoDocumento";
            string sql = string.Empty;
            string sqlRighe = string.Empty;
            string masterTable = string.Empty;
            string slaveTable = string.Empty;
            if (Entity.ListaControllo)
            {
                masterTable = Entity.ListaControlloNegativo.Master.TableName;
                slaveTable = Entity.ListaControlloNegativo.Slave.TableName;
            }
            else
            {
                masterTable = Entity.EsitoNegativo.Master.TableName;
                slaveTable = Entity.EsitoNegativo.Slave.TableName;
            }

            sql = "INSERT INTO " + masterTable + " (IdDocRelationInfo, RagioneSociale, TipoDocumento) VALUES (" + sqlCampi + ")";
            db.ExecuteCommand(sql, par);
            // The parameter set is rebuilt for each message because the same names are reused. An
            // empty message list leaves a master row with no detail rows. That can happen when the
            // entity itself is not validated but no message was raised.
            foreach (MessageItem message in messageList)
            {
                par = new DataParameters();
                par.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
                par.Add(new DataParameter("@errore", DataType.String, message.Text));
                // The message type is stored as its Int16 value in the TipoErrore column.
                par.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(message.Type)));
                sqlCampi = "@idDocRelationInfo, @errore, @tipoErrore";
                sqlRighe = "INSERT INTO " + slaveTable + " (IdDocRelationInfo, Errore, TipoErrore) VALUES (" + sqlCampi + ")";
                db.ExecuteCommand(sqlRighe, par);
            }

        }
        /// <summary>
        /// Created lazily on the first successful save and kept for the rest of the pass. A run in
        /// which no order is saved never creates it, and GeneraEsito then skips it.
        /// </summary>
        private void CreaTempTableDocCreati()
        {
            if (Entity.EsitoPositivo == null)
            {
                // The CAST('' …) columns exist only to fix the DateTime and money types of the
                // empty table.
                string sql = "SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDocumento, REPLICATE(40, '') AS RagioneSociale, REPLICATE(16, '') AS NumeroDocumento, ";
                sql += "CAST('' As DateTime) As DataDocumento, CAST('' As money) As TotaleDocumento, CAST(0 As Smallint) As TipoDocumento ";
                sql += " INTO " + base.TempTablePlaceHolder + " WHERE 0 = 1 ";
                Entity.EsitoPositivo = base.CreateTempTable<TestaEsitoPositivoGenerazioneOrdiniFatturazione>("EsitoPositivo", sql);
            }

        }

        /// <summary>
        /// Walks every simulated head in turn. It either loads the existing order (IdDocOrdine
        /// non-zero) or starts a new one. It then rebuilds the rows from the simulation and hands
        /// the order to ElaboraDocumento, which checks it and, outside the dry run, saves it. A
        /// single DocumentoVenditaEngine is reused for all heads.
        /// </summary>
        private ResultEntity EseguiEsito()
        {
            ResultEntity result = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            DocumentoVenditaEngine documentoVenditaEngine = null;
            OrdineDaClienteEntity entityOrdineFatturazione = null;

            sql.AppendFormat("SELECT * FROM {0} ", Entity.Simulazione.Master.TableName);
            List<TestaSimulazioneOrdineFatturazione> listaOrdini = db.ExecuteRead<List<TestaSimulazioneOrdineFatturazione>>(sql.ToString());
            // ExecuteCheckEntity and ExecuteUpdate are later called on this engine without an
            // entity argument. So each head has to be loaded into it immediately before
            // ElaboraDocumento runs for that head.
            documentoVenditaEngine = CreateEngine<DocumentoVenditaEngine>("OrdiniCliente");


            foreach (TestaSimulazioneOrdineFatturazione ordine in listaOrdini)
            {
                // Rows are read per head by IdDocRelationInfo. A head with no rows still goes
                // through the checks with only its header filled in.
                List<RigaSimulazioneOrdineFatturazione> righeOrdine = this.LeggiRigheOrdiniDaSimulazione(ordine.IdDocRelationInfo);
                if (ordine.IdDocOrdine != 0)
                {
                    //Ordine esistente
                    entityOrdineFatturazione = documentoVenditaEngine.ExecuteRead<OrdineDaClienteEntity>(ordine.IdDocOrdine, false);
                    // Marking the order as Modified makes the save update the existing document
                    // instead of inserting a new one.
                    entityOrdineFatturazione.EntityState = CardEntityState.Modified;
                    entityOrdineFatturazione.FromGenerazioneOrdiniFatturazione = true;
                    this.ImpostaCampiTestaModificati(ordine, entityOrdineFatturazione);
                    // An open order has all of its rows replaced by the simulation. For a
                    // partially billed order, only rows that the simulation carried over by
                    // IdDocumento and IdRiga are kept, and the newly generated fee rows are
                    // appended.
                    if (ordine.OrdineAperto == true)
                    {
                        this.EliminaRigheOrdineEsistenti(entityOrdineFatturazione);
                        this.CompliaNuoveRigheOrdine(righeOrdine, entityOrdineFatturazione);
                    }
                    else
                    {
                        this.EliminaRigheOrdineEsistentiParziali(entityOrdineFatturazione, righeOrdine);
                        this.CompliaNuoveRigheOrdine(righeOrdine, entityOrdineFatturazione);
                    }
                }
                else
                {
                    //Ordine nuovo
                    entityOrdineFatturazione = documentoVenditaEngine.ExecuteRead<OrdineDaClienteEntity>();
                    // A new order gets its full header (customer, currency, payment, analytics,
                    // numbering) before any row is added. Row pricing reads values from the
                    // header.
                    this.CompilaTestaOrdine(ordine, entityOrdineFatturazione);
                    this.CompliaNuoveRigheOrdine(righeOrdine, entityOrdineFatturazione);
                }
                this.ElaboraDocumento(documentoVenditaEngine, entityOrdineFatturazione, ordine.IdDocRelationInfo, ordine.RagioneSociale, result);
            }


            GeneraEsito(result);
            // The printable IDs travel serialized in the result. The value is a null list when
            // nothing was saved with StampaDocumento set.
            result.Data.Add("ElencoIdDocGenerati", SerializeHelper.DataContractSerialize(this.elencoIdDocGenerati, false));
            return result;
        }

        /// <summary>
        /// ToList snapshots the rows first, so removing from the live collection does not disturb
        /// the enumeration. Totals are recomputed afterwards because every row is gone.
        /// </summary>
        private void EliminaRigheOrdineEsistenti(OrdineDaClienteEntity entityOrdineFatturazione)
        {
            foreach (RigaDocumentoOrdineDaCliente rigaDocumento in entityOrdineFatturazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Cast<RigaDocumentoOrdineDaCliente>().Select(rigaDocumento => rigaDocumento).ToList())
            {
                entityOrdineFatturazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Remove(rigaDocumento);
            }
            entityOrdineFatturazione.CalcolaTotali(false);
        }

        /// <summary>
        /// A row of the existing order survives only if some simulation row has the same
        /// IdDocumento and IdRiga. Such rows come from
        /// InserisciRigaOrdineFatturazioneDaRigheChiuse. For example, order row (500, 3) is kept
        /// when the simulation holds (500, 3). Newly generated fee rows carry IdDocumento 0, so
        /// they can never match an existing row.
        /// </summary>
        private void EliminaRigheOrdineEsistentiParziali(OrdineDaClienteEntity entityOrdineFatturazione, List<RigaSimulazioneOrdineFatturazione> righeOrdineSimulazione)
        {
            foreach (RigaDocumentoOrdineDaCliente riga in entityOrdineFatturazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Cast<RigaDocumentoOrdineDaCliente>().Select(rigaDocumento => rigaDocumento).ToList())
            {
                if (righeOrdineSimulazione.Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga).Count() == 0)
                    entityOrdineFatturazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Remove(riga);
            }
            entityOrdineFatturazione.CalcolaTotali(false);
        }

        /// <summary>
        /// The dry run always shows warnings. The real run hides them when WarningBloccanti is off,
        /// so with that setting warnings alone do not stop a save. An order is saved only if it is
        /// validated, has no errors, and this is not a dry run. Otherwise it is logged as not
        /// created.
        /// </summary>
        private void ElaboraDocumento(DocumentoVenditaEngine documentoVenditaEngine, OrdineDaClienteEntity entityOrdineFatturazione, int idDocRelationInfo, string ragioneSociale, ResultEntity resultEntity)
        {
            if (this.Entity.ListaControllo)
            {
                entityOrdineFatturazione.CalcolaTotali(false);
            }
            if (this.Entity.ListaControllo)
            {
                entityOrdineFatturazione.WarningOff = false;
            }
            else
            {
                entityOrdineFatturazione.WarningOff = !this.Entity.WarningBloccanti;
            }
            // The check acts on the order currently loaded in the engine, which is the one
            // EseguiEsito has just prepared.
            MessageList messageList = documentoVenditaEngine.ExecuteCheckEntity();
            // This runs for every order, not only failed ones. The negative table therefore exists
            // after the first order even when nothing fails.
            CreaTempTableDocNonCreati();
            // In the dry run a valid order falls into neither branch: it is neither saved nor
            // logged.
            if (entityOrdineFatturazione.IsValidated && !messageList.HasErrors)
            {
                if (!this.Entity.ListaControllo)
                {
                    this.SalvaDocumento(documentoVenditaEngine, entityOrdineFatturazione, idDocRelationInfo, ragioneSociale);
                }
            }
            else
            {
                this.AddDocumentoNonCreato(idDocRelationInfo, ragioneSociale, messageList);
            }

        }

        /// <summary>
        /// Each order commits in its own transaction on a new connection. A failure rolls back only
        /// that order and then propagates the exception out of EseguiEsito. Orders already
        /// committed stay saved, and the remaining heads are not processed.
        /// </summary>
        private void SalvaDocumento(DocumentoVenditaEngine documentoVenditaEngine, OrdineDaClienteEntity entityOrdineFatturazione, int idDocRelationInfo, string ragioneSociale)
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                db.BeginTransaction();
                documentoVenditaEngine.ExecuteUpdate(db);
                db.CommitTransaction();
            }
            catch (Exception ex)
            {
                db.RollbackTransaction();
                throw ex;
            }
            finally
            {
                db.Close();
            }
            // Recorded only after the commit, so EsitoPositivo lists only documents that reached
            // the database.
            CreaTempTableDocCreati();
            AddDocumentoCreato(idDocRelationInfo, ragioneSociale, entityOrdineFatturazione);
            // IDs are collected only when printing was requested, and are returned by EseguiEsito
            // for printing.
            if (Entity.StampaDocumento)
            {
                if (this.elencoIdDocGenerati == null)
                {
                    this.elencoIdDocGenerati = new List<ElencoDocumentiDaStampare>();
                }
                this.elencoIdDocGenerati.Add(new ElencoDocumentiDaStampare(entityOrdineFatturazione.IdDocumento, TipologiaDocumento.OrdineDaCliente));
            }
        }

        /// <summary>
        /// Only simulation rows with IdDocumento 0 are added. These are the newly generated fee
        /// rows and their note rows. Rows carried over from an existing order are skipped because
        /// the order entity still holds them. Note rows get only a description and a date; priced
        /// rows get the full field set.
        /// </summary>
        private void CompliaNuoveRigheOrdine(List<RigaSimulazioneOrdineFatturazione> righeOrdine, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            foreach (RigaSimulazioneOrdineFatturazione rigaOrdine in righeOrdine.Where(a => a.IdDocumento == 0))
            {
                // The row is added to the collection before its fields are filled. The calls
                // below, such as GetRigaDocumentoVenditaResult and CalcolaTotaliRiga, receive both
                // the row and its document.
                RigaDocumentoOrdineDaCliente rigaDocumento = (RigaDocumentoOrdineDaCliente)entityOrdineFatturazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow();
                entityOrdineFatturazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(rigaDocumento);
                rigaDocumento.TipoRiga = rigaOrdine.TipoRiga;
                if (rigaOrdine.TipoRiga != TipoRigaDocumento.Nota)
                {
                    rigaDocumento.Articolo = rigaOrdine.Articolo;
                    rigaDocumento.Descrizione = rigaOrdine.Descrizione;
                    rigaDocumento.UnitaMisura = rigaOrdine.UnitaMisura;
                    rigaDocumento.Quantita = rigaOrdine.Quantita;
                    rigaDocumento.QuantitaBase = rigaOrdine.QuantitaBase;
                    rigaDocumento.FattoreConversione = rigaOrdine.FattoreConversione;
                    rigaDocumento.ValoreUnitario = rigaOrdine.ValoreUnitario;
                    rigaDocumento.Sconto1 = rigaOrdine.Sconto1;
                    rigaDocumento.Sconto2 = rigaOrdine.Sconto2;
                    rigaDocumento.Sconto3 = rigaOrdine.Sconto3;
                    rigaDocumento.Sconto4 = rigaOrdine.Sconto4;
                    rigaDocumento.ScontoAValore = rigaOrdine.ScontoAValore;
                    rigaDocumento.ImportoSconto = rigaOrdine.ImportoSconto;
                    rigaDocumento.IdListino = rigaOrdine.IdListino;
                    rigaDocumento.IdListinoAcquisto = rigaOrdine.IdListinoAcquisto;
                    rigaDocumento.IdAnagraficaFornitore = rigaOrdine.IdAnagraficaFornitore;
                    rigaDocumento.IdPromozione = rigaOrdine.IdPromozione;
                    rigaDocumento.Iva = rigaOrdine.Iva;
                    rigaDocumento.ContoContabile = rigaOrdine.ContoContabile;
                    rigaDocumento.RigaCanoneContrattoCollegato = rigaOrdine.RigaCanoneContrattoCollegato;

                    // The standard price lookup is run, then its price, discounts, price lists and
                    // supplier are overwritten with the simulated values. As a result
                    // SetRigaDocumento applies the contract's own pricing rather than the
                    // looked-up one.
                    RigaDocumentoVenditaResult rigaDocumentoVenditaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(this.AlbeTor, (RigaDocumentoOperativo)rigaDocumento, (DocumentoVenditaEntity)entityOrdineFatturazione, true);
                    rigaDocumentoVenditaResult.PrezziProdotto.ValoreUnitario = rigaOrdine.ValoreUnitario;
                    rigaDocumentoVenditaResult.PrezziProdotto.Sconto1 = rigaOrdine.Sconto1;
                    rigaDocumentoVenditaResult.PrezziProdotto.Sconto2 = rigaOrdine.Sconto2;
                    rigaDocumentoVenditaResult.PrezziProdotto.Sconto3 = rigaOrdine.Sconto3;
                    rigaDocumentoVenditaResult.PrezziProdotto.Sconto4 = rigaOrdine.Sconto4;
                    rigaDocumentoVenditaResult.PrezziProdotto.ScontoAValore = rigaOrdine.ScontoAValore;
                    rigaDocumentoVenditaResult.PrezziProdotto.ImportoSconto = rigaOrdine.ImportoSconto;
                    rigaDocumentoVenditaResult.PrezziProdotto.IdListino = rigaOrdine.IdListino;
                    rigaDocumentoVenditaResult.PrezziProdotto.IdListinoAcquisto = rigaOrdine.IdListinoAcquisto;
                    rigaDocumentoVenditaResult.PrezziProdotto.IdFornitoreAcquisto = rigaOrdine.IdAnagraficaFornitore;
                    // SetRigaDocumento takes the row number by reference, so it is copied into a
                    // local first.
                    int numeroRiga = rigaDocumento.NumeroRiga;
                    entityOrdineFatturazione.SetRigaDocumento(rigaDocumento, rigaDocumentoVenditaResult, ref numeroRiga);


                    // These are assigned after SetRigaDocumento, so the simulated delivery date
                    // and accrual period are what stay on the row whatever that call set.
                    rigaDocumento.DataPresConsegnaRichiesta = rigaOrdine.DataPresuntaConsegna;
                    rigaDocumento.DataInizioRateiRisconti = rigaOrdine.DataInizioRateiRisconti;
                    rigaDocumento.DataFineRateiRisconti = rigaOrdine.DataFineRateiRisconti;
                    rigaDocumento.NrGiorniRateiRisconti = rigaOrdine.NrGiorniRateiRisconti;
                    // Row totals are recomputed with the document's currency, VAT rate, agents and
                    // discount settings, so the imported values are reconciled with the document's
                    // rules.
                    entityOrdineFatturazione.CalcolaTotaliRiga(rigaDocumento, entityOrdineFatturazione.CambioDocumentoEDI, entityOrdineFatturazione.Impostazioni.NoScontoSuOmaggio, entityOrdineFatturazione.TipoDocumento, entityOrdineFatturazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDocumento.Iva), entityOrdineFatturazione.ValoreUnitarioIvato, entityOrdineFatturazione.QuadraImpostaInValuta, entityOrdineFatturazione.DettaglioAgentiEDI, entityOrdineFatturazione.Impostazioni.TipoScontoListino, entityOrdineFatturazione.Impostazioni.ScontoAValoreUnitario);
                }
                else
                {
                    rigaDocumento.Descrizione = rigaOrdine.Descrizione;
                    rigaDocumento.DataPresConsegnaRichiesta = rigaOrdine.DataPresuntaConsegna;

                }

            }
        }

        /// <summary>
        /// Fills the header of a new order from the simulated head. IdDocRelationInfo starts at 1
        /// while DatiModificabili is indexed from 0, hence the minus one: head 3 reads entry 2.
        /// This assumes DatiModificabili holds one entry per head in IdDocRelationInfo order.
        /// </summary>
        private void CompilaTestaOrdine(TestaSimulazioneOrdineFatturazione ordine, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            int idDocRelationInfo = ordine.IdDocRelationInfo - 1;
            entityOrdineFatturazione.DataDocumento = Entity.DatiModificabili[idDocRelationInfo].DataDocumento;
            entityOrdineFatturazione.IdAnagrafica = ordine.IdAnagrafica;
            // The counterpart is resolved as a customer. The fido-blocked option and the inverse
            // of WarningBloccanti shape whether blocked customers raise messages.
            entityOrdineFatturazione.SetControparte(AlbeTorOperativo.GetControparteResult(this.AlbeTor, Entity.IncludiClienteFidoBloccato, entityOrdineFatturazione, TipoAnagrafica.Cliente, !Entity.WarningBloccanti, true), true);
            entityOrdineFatturazione.Divisa = ordine.Divisa;

            // The exchange rate date is the document date when the order's settings ask for it and
            // that date is set. Otherwise the registration date is used.
            Cambio cambio = AlbeTorCommon.GetCambio(base.AlbeTor, entityOrdineFatturazione.Divisa, entityOrdineFatturazione.Impostazioni.DataCambioDaDataDocumento && !DBHelper.IsNullDate(entityOrdineFatturazione.DataDocumento) ? entityOrdineFatturazione.DataDocumento : entityOrdineFatturazione.DataRegistrazione);
            entityOrdineFatturazione.SetCambio(cambio, false);

            entityOrdineFatturazione.CondizionePagamento = ordine.CondizionePagamento;
            CondizionePagamento condizionePagamento = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, entityOrdineFatturazione.CondizionePagamento);
            entityOrdineFatturazione.SetDefaultPagamento(condizionePagamento);

            entityOrdineFatturazione.Agente = ordine.Agente;
            entityOrdineFatturazione.Impostazioni.IncludiClientiFidoBloccante = this.Entity.IncludiClienteFidoBloccato;
            entityOrdineFatturazione.OpzioniDocumento.NumeraDocumento = this.Entity.NumeraDocumento;
            entityOrdineFatturazione.OpzioniDocumento.RegistraDocumento = this.Entity.RegistraDocumento;
            // Links the order back to the originating contract, whose IdDoc was stored in the head
            // by InserisciTestaOrdineFatturazione.
            entityOrdineFatturazione.IdDocContrattoCollegato = ordine.IdDocumento;

            // Analytic cause, job and cost centre fields are copied only when the Analitica module
            // is licensed. Otherwise they stay at their defaults.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                entityOrdineFatturazione.CodCausaleCommessa = ordine.CodCausaleCommessa;

                CausaleMovimentoAnalitico causaleCommessa = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, entityOrdineFatturazione.CodCausaleCommessa);
                entityOrdineFatturazione.SetCausaleAnalitica(causaleCommessa, true);

                entityOrdineFatturazione.Commessa = ordine.Commessa;
                entityOrdineFatturazione.Sottocommessa = ordine.Sottocommessa;
                entityOrdineFatturazione.CentroDiCosto = ordine.CentroDiCosto;
                entityOrdineFatturazione.SottocentroDiCosto = ordine.SottocentroDiCosto;
                entityOrdineFatturazione.DettagliCdc = ordine.DettagliCdc;
            }
            // Runs last, so the user's edited date, property, class and numbering win over any
            // value set above.
            ImpostaCampiTestaModificati(ordine, entityOrdineFatturazione);
        }

        /// <summary>
        /// Applies the editable header values to both new and existing orders. All four dates
        /// (document, registration, VAT, competence) take the single edited document date. The
        /// property is then re-applied, which may set property-driven defaults on the order.
        /// </summary>
        private void ImpostaCampiTestaModificati(TestaSimulazioneOrdineFatturazione ordine, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            int idDocRelationInfo = ordine.IdDocRelationInfo - 1;
            entityOrdineFatturazione.DataDocumento = Entity.DatiModificabili[idDocRelationInfo].DataDocumento;
            entityOrdineFatturazione.DataRegistrazione = Entity.DatiModificabili[idDocRelationInfo].DataDocumento;
            entityOrdineFatturazione.DataIva = Entity.DatiModificabili[idDocRelationInfo].DataDocumento;
            entityOrdineFatturazione.DataCompetenza = Entity.DatiModificabili[idDocRelationInfo].DataDocumento;
            entityOrdineFatturazione.CodiceProprieta = Entity.DatiModificabili[idDocRelationInfo].Proprieta;
            entityOrdineFatturazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, entityOrdineFatturazione.CodiceProprieta), false);
            entityOrdineFatturazione.ClasseOrdine = Entity.DatiModificabili[idDocRelationInfo].ClasseNumerazione;
            if (ordine.IdDocOrdine != 0)
            {
                //Nel caso di documento esistente, si disabilita la numerazione per non avere che di volta in volta venga rigenerato il numero documento
                if (!entityOrdineFatturazione.NumerazioneGiaAssegnata)
                {
                    entityOrdineFatturazione.OpzioniDocumento.NumeraDocumento = false;
                }
                // Registration is switched on only for orders not yet registered. An order that is
                // already registered keeps its current option.
                if (!entityOrdineFatturazione.Registrato && Entity.RegistraDocumento)
                {
                    entityOrdineFatturazione.OpzioniDocumento.RegistraDocumento = Entity.RegistraDocumento;
                }
                // For an existing order the numbering comes from the data layer for that order.
                // Both flags are true only while no number has been assigned yet, so an already
                // numbered order keeps its number.
                NumerazioneDocumento numerazione = base.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").GetNumerazioneDocumento(entityOrdineFatturazione);
                entityOrdineFatturazione.SetNumerazioneDocumento(numerazione, !entityOrdineFatturazione.NumerazioneGiaAssegnata, !entityOrdineFatturazione.NumerazioneGiaAssegnata);
            }
            else
            {

                // A new order takes the numbering configured for its type, registration date,
                // family, register and code.
                NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityOrdineFatturazione.TipoDocumento, entityOrdineFatturazione.DataRegistrazione, entityOrdineFatturazione.TipoFamiglia, entityOrdineFatturazione.TipoRegistro, entityOrdineFatturazione.CodiceNumerazione);
                entityOrdineFatturazione.SetNumerazioneDocumento(numerazione, true, false);
            }
        }

        /// <summary>
        /// Returns the simulation rows of one head. The result can be empty, for example when every
        /// period fell outside the contract's validity.
        /// </summary>
        private List<RigaSimulazioneOrdineFatturazione> LeggiRigheOrdiniDaSimulazione(int idDocRelationInfo)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sql = new StringBuilder();
            DataParameter par = new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo);

            sql.AppendFormat("SELECT * FROM {0} S ", Entity.Simulazione.Slave.TableName);
            sql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
            List<RigaSimulazioneOrdineFatturazione> righeOrdine = db.ExecuteRead<List<RigaSimulazioneOrdineFatturazione>>(sql.ToString(), par);

            return righeOrdine;
        }

        /// <summary>
        /// Returns the editable header values, ordered by IdDocRelationInfo. A blank property, a blank
        /// class or a null date falls back to the wizard's destination defaults.
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, ResultEntity resultEntity)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            // Aliasing DataDocumentoInput as DataDocumento lets the rows map straight onto
            // GenerazioneOrdiniFatturazioneDatiModificabili.
            sql.Append("SELECT IdDocRelationInfo, IdAnagrafica, Proprieta, ClasseNumerazione, DataDocumentoInput AS DataDocumento ");
            sql.AppendFormat("FROM {0} TS ", tempTable);
            // The ordering matters. CompilaTestaOrdine and ImpostaCampiTestaModificati index
            // Entity.DatiModificabili by IdDocRelationInfo - 1, which matches position only when
            // the IDs run 1, 2, 3 with no gaps.
            sql.Append("ORDER BY IdDocRelationInfo");
            List<GenerazioneOrdiniFatturazioneDatiModificabili> dati = db.ExecuteRead<List<GenerazioneOrdiniFatturazioneDatiModificabili>>(sql.ToString());
            foreach (GenerazioneOrdiniFatturazioneDatiModificabili item in dati)
            {
                if (String.IsNullOrWhiteSpace(item.Proprieta))
                {
                    item.Proprieta = Entity.ProprietaDestinazione;
                }
                if (DBHelper.IsNullDate(item.DataDocumento))
                {
                    item.DataDocumento = Entity.DataDocumento;
                }
                if (String.IsNullOrWhiteSpace(item.ClasseNumerazione))
                {
                    item.ClasseNumerazione = Entity.ClasseNumerazioneDestinazione;
                }
            }
            // The key names the serialized editable-data list for the wizard page.
            resultEntity.Data.Add("DatiCreazioneDocumentoGenerazioneOrdiniFatturazione", SerializeHelper.DataContractSerialize(dati, false));

        }


        /// <summary>
        /// Builds the empty master/detail simulation tables. WHERE 0 = 1 means no rows are copied,
        /// so the join and the ROW_NUMBER expression serve only to fix column names and types. Rows
        /// come later from InserisciTestaOrdineFatturazione and the two row inserters.
        /// </summary>
        private TempTable1N CreaStrutturaSimulazione()
        {
            StringBuilder sqlSimulazione = new StringBuilder();
            StringBuilder sqlSimulazioneRighe = new StringBuilder();

            sqlSimulazione.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSociale) As Int), RagioneSociale, TM.IdAnagrafica, ");
            // The 1900 date and empty strings are placeholders that give the columns their types.
            // DataDocumentoInput holds the user-editable date read back by ImpostaDatiTrasporto.
            sqlSimulazione.Append("CAST('' As varchar(4)) As CodDivisa, CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, CAST('' As varchar(10)) As Proprieta, ");
            sqlSimulazione.Append("IdDocOrdine = CAST(0 As int), IdDoc = CAST(0 As int), CAST(0 As Int) As IdAgente, CAST(0 As Bit) As EsisteOrdineAperto, CodCausaleAnaCom = CAST('' As varchar(20)), ");
            sqlSimulazione.Append("CodCommessa = CAST('' As varchar(20)), CodSottoCommessa = CAST('' As varchar(20)), CodPagamento = CAST('' As varchar(10)), CodCdc = CAST('' As varchar(20)), CodSottoCdc = CAST('' As varchar(20)), DettagliCdc = CAST(0 As Bit) ");
            sqlSimulazione.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
            sqlSimulazione.Append("FROM " + Entity.TabellaContratti.Master.TableName + " TM ");
            sqlSimulazione.Append("INNER JOIN " + Entity.TabellaContratti.Slave.TableName + " TS ON TM.IdAnagrafica = TS.IdAnagrafica ");
            sqlSimulazione.Append("WHERE 0 = 1");

            // The row columns are shaped on ATTDocRighe. The extra IdRigaElaborazione and
            // LinkIdRigaCanoneContratto columns number each generated row and tie it to its fee
            // row.
            sqlSimulazioneRighe.Append("SELECT CAST(0 As Int) As IdRigaElaborazione, R.IdDoc, R.IdRiga, NrRiga, CAST(0 As Int) As IdDocRelationInfo, TipoRiga, R.CodArt, R.Descrizione, ");
            sqlSimulazioneRighe.Append("CodUnMis, Qta, QtaBase, FattoreConversione, ValoreUnitario, ");
            sqlSimulazioneRighe.Append("R.PercSconto1, R.PercSconto2, R.PercSconto3, R.PercSconto4, R.ScontoAValore, Imponibile, Imposta, Totale, DataPresConsegnaRichiesta As DataPresuntaConsegna, ");
            sqlSimulazioneRighe.Append("CAST(0 as Decimal) as ImportoSconto, IdListino, IdListinoAcquisto, IdAnagraficaFornitore, IdPromozione, CodIva, CodConto, ");
            sqlSimulazioneRighe.Append("NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti, CAST(0 As Int) As LinkIdRigaCanoneContratto  ");
            sqlSimulazioneRighe.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
            sqlSimulazioneRighe.Append("FROM ATTDocRighe R ");
            sqlSimulazioneRighe.Append("WHERE 0 = 1 ");

            DataParameters par = new DataParameters();

            // Both queries share one empty parameter set. The tables are related on
            // IdDocRelationInfo.
            return base.CreateTempTable1N<TestaSimulazioneOrdineFatturazione, RigaSimulazioneOrdineFatturazione>("Simulazione", sqlSimulazione.ToString(), par, sqlSimulazioneRighe.ToString(), par, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int), true);


        }

        /// <summary>
        /// Copies one selected fee row from TabellaSelezioni into the simulation. The prices come
        /// from the source, while the dates are the ones computed for this period. IdDoc is written
        /// as 0, which marks the row as new for CompliaNuoveRigheOrdine. IdRiga and NrRiga both
        /// take the elaboration number. If no source row matches IdDoc and IdRiga, nothing is
        /// inserted.
        /// </summary>
        private void InserisciRigaOrdineFatturazione(RigaContrattiCanoniOrigine rigaCanone, int idDocRelationInfo, int idRiga, string tableName, DateTime dataPresuntaConsegna, DateTime dataInizioRateiRisconti, DateTime dataFineRateiRisconti, Int16 nrGiorniRateiRisconti, int linkIdRigaCanoneContratto)
        {
            StringBuilder sqlSimulazioneRighe = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            par.Add(new DataParameter("@IdDoc", DataType.Int, rigaCanone.IdDoc));
            par.Add(new DataParameter("@IdRiga", DataType.Int, rigaCanone.IdRiga));
            par.Add(new DataParameter("@IdRigaEleaborazione", DataType.Int, idRiga));
            par.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
            par.Add(new DataParameter("@DataInizioRateiRisconti", DataType.Date, dataInizioRateiRisconti));
            par.Add(new DataParameter("@DataFineRateiRisconti", DataType.Date, dataFineRateiRisconti));
            par.Add(new DataParameter("@NrGiorniRateiRisconti", DataType.Int, nrGiorniRateiRisconti));
            par.Add(new DataParameter("@LinkIdRigaCanoneContratto", DataType.Int, linkIdRigaCanoneContratto));

            sqlSimulazioneRighe.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, IdRigaElaborazione, IdDoc, IdRiga, NrRiga, TipoRiga, CodArt, Descrizione, CodUnMis, Qta, QtaBase, FattoreConversione, ValoreUnitario, ", tableName);
            sqlSimulazioneRighe.Append("PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, ImportoSconto, IdListino, IdListinoAcquisto, IdAnagraficaFornitore, IdPromozione, ");
            sqlSimulazioneRighe.Append("CodIva, CodConto, DataPresuntaConsegna, NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti, LinkIdRigaCanoneContratto) ");
            sqlSimulazioneRighe.Append("SELECT @IdDocRelationInfo, @IdRigaEleaborazione, 0, @IdRigaEleaborazione, @IdRigaEleaborazione, TipoRiga, CodArt, Descrizione, CodUnMis, Qta, QtaBase, FattoreConversione, ValoreUnitario, ");
            sqlSimulazioneRighe.Append("PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, ImportoSconto, IdListino, IdListinoAcquisto, IdAnagraficaFornitore, IdPromozione, ");
            sqlSimulazioneRighe.Append("CodIva, CodConto, @DataPresuntaConsegna, @NrGiorniRateiRisconti, @DataInizioRateiRisconti, @DataFineRateiRisconti, @LinkIdRigaCanoneContratto ");
            // TabellaSelezioni is the stored-procedure output table whose name EseguiRefresh
            // returned.
            sqlSimulazioneRighe.AppendFormat("FROM {0} TS ", Entity.TabellaSelezioni);
            sqlSimulazioneRighe.Append("WHERE TS.IdDoc = @IdDoc AND TS.IdRiga = @IdRiga ");


            db.ExecuteCommand(sqlSimulazioneRighe.ToString(), par);
        }

        /// <summary>
        /// Inserts one simulated order head for a contract. TabellaSelezioni holds one row per fee
        /// row, so several rows share the contract's IdDoc, and TOP 1 keeps a single head. Class,
        /// property, date and IdDocOrdine come from the caller. Customer, currency, agent, payment
        /// and analytic codes are read from the selection row.
        /// </summary>
        private void InserisciTestaOrdineFatturazione(TesteDocumentoGenerazioneOrdineFatturazione contratto, int idDocRelationInfo, string classeNumerazione, string proprieta, DateTime dataDocumento, int idDocOrdine, string tableName)
        {
            StringBuilder sqlTestaFatture = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            par.Add(new DataParameter("@IdDoc", DataType.Int, contratto.IdDocumento));
            par.Add(new DataParameter("@ClasseNumerazione", DataType.String, classeNumerazione));
            par.Add(new DataParameter("@DataDocumentoInput", DataType.Date, dataDocumento));
            par.Add(new DataParameter("@Proprieta", DataType.String, proprieta));
            par.Add(new DataParameter("@IdDocOrdine", DataType.Int, idDocOrdine));
            sqlTestaFatture.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, RagioneSociale, IdAnagrafica, CodDivisa, ClasseNumerazione, DataDocumentoInput, Proprieta, IdDocOrdine, IdDoc, IdAgente, EsisteOrdineAperto, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, CodPagamento, CodCdc, CodSottoCdc, DettagliCdc )", tableName);
            sqlTestaFatture.Append("SELECT TOP 1 @IdDocRelationInfo, RagioneSociale, TS.IdAnagrafica, TS.CodDivisa, @ClasseNumerazione, @DataDocumentoInput, @Proprieta, @IdDocOrdine, @IdDoc, TS.IdAgente, EsisteOrdineAperto, TS.CodCausaleAnaCom, TS.CodCommessa, TS.CodSottoCommessa, TS.CodPagamento, TS.CodCDC, TS.CodSottoCDC, TS.DettagliCdc ");
            sqlTestaFatture.AppendFormat("FROM {0} TS ", Entity.TabellaSelezioni);
            // The inner join means no head is inserted for a contract whose customer is missing
            // from STDAnagrafiche.
            sqlTestaFatture.Append("INNER JOIN STDAnagrafiche A ON TS.IdAnagrafica = A.IdAnagrafica ");
            sqlTestaFatture.Append("WHERE TS.IdDoc = @IdDoc ");

            db.ExecuteCommand(sqlTestaFatture.ToString(), par);
        }
        /// <summary>
        /// Builds the simulation. Each selected contract gets the next IdDocRelationInfo (1, 2, 3…)
        /// and a format entry for its currency. It then takes one of three paths: rebuild an
        /// existing open order, extend a partially billed order, or create a new order with the
        /// wizard's destination defaults.
        /// </summary>
        private ResultEntity EseguiSimulazione()
        {
            ResultEntity result = new ResultEntity();
            StringBuilder sqlTestaContratti = new StringBuilder();
            

            DataDB db = DataDBFactory.DBCreate();

            int idDocRelationInfo = 0;

            this.Entity.ListaFormatInfo = new List<FormatInfoDocumenti>();

            Cambio cambioDocumento = null;

            TempTable1N simulazione = this.CreaStrutturaSimulazione();

            sqlTestaContratti.AppendFormat("SELECT * FROM {0} ", this.Entity.TabellaContratti.Slave.TableName);
            sqlTestaContratti.Append("WHERE IsSelected <> 0 ");

            // Only contracts ticked in the contract grid are read. Their fee rows were already
            // marked selected by PropagaSelezioneDocumenti during the Selezione check.
            List<TesteDocumentoGenerazioneOrdineFatturazione> testeContratti = db.ExecuteRead<List<TesteDocumentoGenerazioneOrdineFatturazione>>(sqlTestaContratti.ToString());


            //Si leggono le righe contratti selezionate

            sqlTestaContratti.Clear();
            sqlTestaContratti.AppendFormat("SELECT * FROM {0} ", this.Entity.TabellaSelezioni);
            sqlTestaContratti.Append("WHERE IsSelected <> 0 ");
            List<RigaContrattiCanoniOrigine> righeCanoni = db.ExecuteRead<List<RigaContrattiCanoniOrigine>>(sqlTestaContratti.ToString());

            ParametriAziendaConti parConti = AlbeTorCommon.GetParametriAziendaConti(base.AlbeTor);

            foreach (TesteDocumentoGenerazioneOrdineFatturazione contratto in testeContratti)
            {

                idDocRelationInfo++;

                // The currency is taken from the contract's first fee row. This assumes every
                // selected contract has at least one row in righeCanoni.
                this.CreaEdi(out cambioDocumento, righeCanoni.Where(a => a.IdDoc == contratto.IdDocumento).ToList()[0].Divisa);

                this.Entity.ListaFormatInfo.Add(new FormatInfoDocumenti(idDocRelationInfo, cambioDocumento.ValutaDocumento.FormatInfoValuta, cambioDocumento.ValutaDocumento.FormatInfoValoreUnitario));

                // With an open order, the head reuses that order's class, property, date and
                // IdDoc, and all periods are regenerated. EseguiEsito later replaces every row of
                // the order.
                if (contratto.OrdineAperto)
                {
                    List<RigaContrattiCanoniOrigine> righeCanoniCorrenti = righeCanoni.Where(a => a.IdDoc == contratto.IdDocumento).ToList();

                    // The call reads Rows[0], so the referenced order must exist in ATTDocTeste.
                    DataTable ordine = this.LeggiTestaOrdine(righeCanoniCorrenti[0].IdDocOrdineAperto);
                    this.InserisciTestaOrdineFatturazione(contratto, idDocRelationInfo, DataTableHelper.GetField<string>(ordine.Rows[0], "CodClasse"), DataTableHelper.GetField<string>(ordine.Rows[0], "CodProprieta"), DataTableHelper.GetField<DateTime>(ordine.Rows[0], "DataDocumento"), DataTableHelper.GetField<int>(ordine.Rows[0], "IdDoc"), simulazione.Master.TableName);

                    this.ElaboraRigheOrdineFatturazione(idDocRelationInfo, simulazione, righeCanoni, contratto, true, parConti);
                }
                else if (contratto.OrdineParziale)
                {
                    // A partially billed order keeps its header data from the existing order. Its
                    // closed rows are read so that fees already billed are carried over instead of
                    // being regenerated.
                    List<RigaContrattiCanoniOrigine> righeCanoniCorrenti = righeCanoni.Where(a => a.IdDoc == contratto.IdDocumento).ToList();

                    DataTable ordine = this.LeggiTestaOrdine(righeCanoniCorrenti[0].IdDocOrdineParziale);
                    this.InserisciTestaOrdineFatturazione(contratto, idDocRelationInfo, DataTableHelper.GetField<string>(ordine.Rows[0], "CodClasse"), DataTableHelper.GetField<string>(ordine.Rows[0], "CodProprieta"), DataTableHelper.GetField<DateTime>(ordine.Rows[0], "DataDocumento"), DataTableHelper.GetField<int>(ordine.Rows[0], "IdDoc"), simulazione.Master.TableName);

                    List<RigaOrdineFatturazioneChiusa> righeChiuse = this.LeggiRigheOrdineChiuse(righeCanoniCorrenti[0].IdDocOrdineParziale);

                    this.ElaboraRigheOrdineFatturazioneParzialmenteFatturato(idDocRelationInfo, simulazione, righeCanoni, contratto, righeChiuse, parConti);
                }
                else
                {
                    // A new order uses the wizard's destination class, property and document date.
                    // IdDocOrdine 0 tells EseguiEsito to create a new document.
                    this.InserisciTestaOrdineFatturazione(contratto, idDocRelationInfo, Entity.ClasseNumerazioneDestinazione, Entity.ProprietaDestinazione, Entity.DataDocumento, 0, simulazione.Master.TableName);

                    this.ElaboraRigheOrdineFatturazione(idDocRelationInfo, simulazione, righeCanoni, contratto, true, parConti);
                }

            }
            // After the loop, the simulation is refreshed and returned with the per-head format
            // list. The editable header data is added so the next page can show and change it.
            Refresh(simulazione);
            result.Data.Add(simulazione);
            result.Data.Add("ListaFormatInfo", this.Entity.ListaFormatInfo);
            this.ImpostaDatiTrasporto(simulazione.Master.TableName, result);
            return result;
        }

        /// <summary>
        /// Works fee row by fee row. A fee that already has closed rows on the existing order
        /// (matched by RigaCanoneContrattoCollegato) has those rows copied. Any other fee gets its
        /// periods generated as for a new order, but only periods delivering on or after the fee's
        /// DataDecorrenza are kept. idRiga runs across the whole contract, so the rows of different
        /// fees never share a number.
        /// </summary>
        private void ElaboraRigheOrdineFatturazioneParzialmenteFatturato(int idDocRelationInfo, TempTable1N simulazioneOrdini, List<RigaContrattiCanoniOrigine> righeCanoni, TesteDocumentoGenerazioneOrdineFatturazione contratto, List<RigaOrdineFatturazioneChiusa> righeChiuse, ParametriAziendaConti parametriAziendaConti)
        {
            List<RigaContrattiCanoniOrigine> righeCanoniCorrenti = righeCanoni.Where(a => a.IdDoc == contratto.IdDocumento).ToList();

            int idRiga = 0;

            string descrizioneContratto = this.ComponiDescrizioneContratto(contratto.NumeroContratto, contratto.DataRegistrazione, righeCanoniCorrenti[0].ClasseNumerazione, false, parametriAziendaConti);

            foreach (RigaContrattiCanoniOrigine rigaCanone in righeCanoniCorrenti)
            {
                List<RigaOrdineFatturazioneChiusa> righeChiuseCorrenti = righeChiuse.Where(a => a.RigaCanoneContrattoCollegato == rigaCanone.IdRiga).ToList();
                if (righeChiuseCorrenti == null || righeChiuseCorrenti.Count() == 0)
                {
                    TipologiaContratto tipologiaContratto = AlbeTorCRM.GetTipologiaContratto(AlbeTor, contratto.TipologiaContratto);
                    // The period count uses integer division of the renewal months by the fee's
                    // months. For example, 12 / 3 gives four quarterly rows, and 12 / 5 gives two
                    // with the remainder dropped. A Periodicita of 0 throws DivideByZeroException.
                    int i = tipologiaContratto.PeriodicitaRinnovo / rigaCanone.Periodicita;


                    // The contract end is fixed on the first period (k == 0). An explicit
                    // DataFineValidita wins. Otherwise a Scadenza3112 type ends on 31 December of
                    // the first period's start year. Otherwise there is no end date.
                    DateTime dataScadenzaContratto = DBHelper.NullDateValue;

                    for (int k = 0; k < i; k++)
                    {
                        idRiga++;

                        DateTime dataPresuntaConsegna = DBHelper.NullDateValue;
                        DateTime dataInizioRateiRisconti = DBHelper.NullDateValue;
                        DateTime dataFineRateiRisconti = DBHelper.NullDateValue;
                        Int16 nrGiorniRateiRisconti = 0;

                        CalcolaDateCanone(rigaCanone, k + 1, tipologiaContratto, ref dataPresuntaConsegna, ref dataInizioRateiRisconti, ref dataFineRateiRisconti, ref nrGiorniRateiRisconti);
                        if (k == 0)
                        {
                            if (!DBHelper.IsNullDate(rigaCanone.DataFineValidita))
                            {
                                dataScadenzaContratto = rigaCanone.DataFineValidita;
                            }
                            else if (tipologiaContratto.Scadenza3112)
                            {
                                dataScadenzaContratto = new DateTime(dataInizioRateiRisconti.Year, 12, 31);
                            }
                        }

                        // This is the only extra filter compared with
                        // ElaboraRigheOrdineFatturazione: periods due before the fee's decorrenza
                        // date are skipped.
                        if (dataPresuntaConsegna >= rigaCanone.DataDecorrenza)
                        {
                            // A period is kept when there is no end date, when it delivers on or
                            // before the end, or when the row is manual and starts before the end.
                            // For example, with an end of 31/12 a manual period starting 01/12 and
                            // delivering 28/02 is kept and then clipped below.
                            if (DBHelper.IsNullDate(dataScadenzaContratto) || dataPresuntaConsegna <= dataScadenzaContratto || (rigaCanone.RigaManuale && dataInizioRateiRisconti < dataScadenzaContratto))
                            {
                                // Clips a manual period that runs past the contract end: delivery
                                // and accrual end move to the end date, and the day count is
                                // redone. For example, start 01/12 and end 31/12 gives 31 days.
                                if (rigaCanone.RigaManuale && dataPresuntaConsegna > dataScadenzaContratto && !DBHelper.IsNullDate(dataScadenzaContratto))
                                {
                                    dataPresuntaConsegna = dataScadenzaContratto;
                                    dataFineRateiRisconti = dataScadenzaContratto;
                                    nrGiorniRateiRisconti = (Int16)(dataFineRateiRisconti.Subtract(dataInizioRateiRisconti).Days + 1);
                                }


                                this.InserisciRigaOrdineFatturazione(rigaCanone, idDocRelationInfo, idRiga, simulazioneOrdini.Slave.TableName, dataPresuntaConsegna, dataInizioRateiRisconti, dataFineRateiRisconti, nrGiorniRateiRisconti, rigaCanone.IdRiga);
                                if (this.Entity.InserimentoRigaNotaValidita)
                                {
                                    // The prefix ++ gives the note the next number. A fee row is
                                    // 1, its note 2, and the next fee row 3. Notes carry IdDoc 0
                                    // too, so they are added as new rows.
                                    this.InserisciRigaNotaCanone(0, (short)++idRiga, idDocRelationInfo, simulazioneOrdini.Slave.TableName, rigaCanone.Canone, dataInizioRateiRisconti, dataFineRateiRisconti, dataPresuntaConsegna, descrizioneContratto);
                                }


                            }

                        }
                    }
                }
                else
                {
                    // Closed rows are copied unchanged, one elaboration number each, and no new
                    // periods are generated for that fee.
                    foreach (RigaOrdineFatturazioneChiusa rigaOrdineChiusa in righeChiuseCorrenti)
                    {
                        idRiga++;
                        InserisciRigaOrdineFatturazioneDaRigheChiuse(idDocRelationInfo, idRiga, rigaOrdineChiusa, simulazioneOrdini.Slave.TableName);
                    }
                }
            }
        }

        /// <summary>
        /// Copies an existing order row into the simulation with its order IdDoc and IdRiga. NrRiga
        /// takes the elaboration number.
        /// </summary>
        private void InserisciRigaOrdineFatturazioneDaRigheChiuse(int idDocRelationInfo, int idRiga, RigaOrdineFatturazioneChiusa rigaOrdineChiusa, string tableName)
        {
            StringBuilder sqlSimulazioneRighe = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            // The order's IdDoc and IdRiga are kept here, not set to 0. As a result
            // CompliaNuoveRigheOrdine skips this row, and EliminaRigheOrdineEsistentiParziali
            // keeps the matching order row.
            par.Add(new DataParameter("@IdDoc", DataType.Int, rigaOrdineChiusa.IdDocumento));
            par.Add(new DataParameter("@IdRiga", DataType.Int, rigaOrdineChiusa.IdRiga));
            par.Add(new DataParameter("@IdRigaEleaborazione", DataType.Int, idRiga));
            par.Add(new DataParameter("@TipoRiga", DataType.Int, rigaOrdineChiusa.TipoRiga));
            par.Add(new DataParameter("@CodArt", DataType.String, rigaOrdineChiusa.Articolo));
            par.Add(new DataParameter("@Descrizione", DataType.String, rigaOrdineChiusa.Descrizione));
            par.Add(new DataParameter("@CodUnMis", DataType.String, rigaOrdineChiusa.UnitaMisura));
            par.Add(new DataParameter("@Qta", DataType.Decimal, rigaOrdineChiusa.Quantita));
            par.Add(new DataParameter("@QtaBase", DataType.Decimal, rigaOrdineChiusa.QuantitaBase));
            par.Add(new DataParameter("@FattoreConversione", DataType.Decimal, rigaOrdineChiusa.FattoreConversione));
            par.Add(new DataParameter("@ValoreUnitario", DataType.Decimal, rigaOrdineChiusa.ValoreUnitario));
            par.Add(new DataParameter("@PercSconto1", DataType.Decimal, rigaOrdineChiusa.Sconto1));
            par.Add(new DataParameter("@PercSconto2", DataType.Decimal, rigaOrdineChiusa.Sconto2));
            par.Add(new DataParameter("@PercSconto3", DataType.Decimal, rigaOrdineChiusa.Sconto3));
            par.Add(new DataParameter("@PercSconto4", DataType.Decimal, rigaOrdineChiusa.Sconto4));
            par.Add(new DataParameter("@ScontoAValore", DataType.Decimal, rigaOrdineChiusa.ScontoAValore));
            par.Add(new DataParameter("@ImportoSconto", DataType.Decimal, rigaOrdineChiusa.ImportoSconto));
            par.Add(new DataParameter("@IdListino", DataType.Int, rigaOrdineChiusa.IdListino));
            par.Add(new DataParameter("@IdListinoAcquisto", DataType.Int, rigaOrdineChiusa.IdListinoAcquisto));
            par.Add(new DataParameter("@IdPromozione", DataType.Int, rigaOrdineChiusa.IdPromozione));
            par.Add(new DataParameter("@IdAnagraficaFornitore", DataType.Int, rigaOrdineChiusa.IdAnagraficaFornitore));
            par.Add(new DataParameter("@CodConto", DataType.String, rigaOrdineChiusa.ContoContabile));
            par.Add(new DataParameter("@CodIva", DataType.String, rigaOrdineChiusa.Iva));
            par.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, rigaOrdineChiusa.DataPresuntaConsegna));
            par.Add(new DataParameter("@DataInizioRateiRisconti", DataType.Date, rigaOrdineChiusa.DataInizioRateiRisconti));
            par.Add(new DataParameter("@DataFineRateiRisconti", DataType.Date, rigaOrdineChiusa.DataFineRateiRisconti));
            par.Add(new DataParameter("@NrGiorniRateiRisconti", DataType.Int, rigaOrdineChiusa.NrGiorniRateiRisconti));
            par.Add(new DataParameter("@LinkIdRigaCanoneContratto", DataType.Int, rigaOrdineChiusa.RigaCanoneContrattoCollegato));

            sqlSimulazioneRighe.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, IdRigaElaborazione, IdDoc, IdRiga, NrRiga, TipoRiga, CodArt, Descrizione, CodUnMis, Qta, QtaBase, FattoreConversione, ValoreUnitario, ", tableName);
            sqlSimulazioneRighe.Append("PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, ImportoSconto, IdListino, IdListinoAcquisto, IdAnagraficaFornitore, IdPromozione, ");
            sqlSimulazioneRighe.Append("CodIva, CodConto, DataPresuntaConsegna, NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti, LinkIdRigaCanoneContratto) ");
            sqlSimulazioneRighe.Append("VALUES (@IdDocRelationInfo, @IdRigaEleaborazione, @IdDoc, @IdRiga, @IdRigaEleaborazione, @TipoRiga, @CodArt, @Descrizione, @CodUnMis, @Qta, @QtaBase, @FattoreConversione, @ValoreUnitario, ");
            sqlSimulazioneRighe.Append("@PercSconto1, @PercSconto2, @PercSconto3, @PercSconto4, @ScontoAValore, @ImportoSconto, @IdListino, @IdListinoAcquisto, @IdAnagraficaFornitore, @IdPromozione, ");
            sqlSimulazioneRighe.Append("@CodIva, @CodConto, @DataPresuntaConsegna, @NrGiorniRateiRisconti, @DataInizioRateiRisconti, @DataFineRateiRisconti, @LinkIdRigaCanoneContratto) ");

            db.ExecuteCommand(sqlSimulazioneRighe.ToString(), par);
        }

        /// <summary>
        /// Generates every billing period for each selected fee row of one contract and writes
        /// them, with optional note rows, into the simulation detail table. The window and clipping
        /// rules match the partial variant, except that periods before DataDecorrenza are not
        /// skipped here. The note rows depend on Entity.InserimentoRigaNotaValidita.
        /// </summary>
        private void ElaboraRigheOrdineFatturazione(int idDocRelationInfo, TempTable1N simulazioneOrdini, List<RigaContrattiCanoniOrigine> righeCanoni, TesteDocumentoGenerazioneOrdineFatturazione contratto, bool inserisciRigaNota, ParametriAziendaConti parametriAziendaConti)
        {
            List<RigaContrattiCanoniOrigine> righeCanoniCorrenti = righeCanoni.Where(a => a.IdDoc == contratto.IdDocumento).ToList();

            int idRiga = 0;

            string descrizioneContratto = this.ComponiDescrizioneContratto(contratto.NumeroContratto, contratto.DataRegistrazione, righeCanoniCorrenti[0].ClasseNumerazione, false, parametriAziendaConti);

            foreach (RigaContrattiCanoniOrigine rigaCanone in righeCanoniCorrenti)
            {
                // The contract type is read once per fee row. It supplies the renewal period,
                // tacit renewal and 31-December expiry rules used by CalcolaDateCanone.
                TipologiaContratto tipologiaContratto = AlbeTorCRM.GetTipologiaContratto(AlbeTor, contratto.TipologiaContratto);
                int i = tipologiaContratto.PeriodicitaRinnovo / rigaCanone.Periodicita;


                DateTime dataScadenzaContratto = DBHelper.NullDateValue;

                for (int k = 0; k < i; k++)
                {
                    idRiga++;

                    DateTime dataPresuntaConsegna = DBHelper.NullDateValue;
                    DateTime dataInizioRateiRisconti = DBHelper.NullDateValue;
                    DateTime dataFineRateiRisconti = DBHelper.NullDateValue;
                    Int16 nrGiorniRateiRisconti = 0;

                    CalcolaDateCanone(rigaCanone, k + 1, tipologiaContratto, ref dataPresuntaConsegna, ref dataInizioRateiRisconti, ref dataFineRateiRisconti, ref nrGiorniRateiRisconti);
                    if (k == 0)
                    {
                        if (!DBHelper.IsNullDate(rigaCanone.DataFineValidita))
                        {
                            dataScadenzaContratto = rigaCanone.DataFineValidita;
                        }
                        else if (tipologiaContratto.Scadenza3112)
                        {
                            dataScadenzaContratto = new DateTime(dataInizioRateiRisconti.Year, 12, 31);
                        }
                    }

                    // The inclusion and clipping rules are the same as in the partial variant: no
                    // end, delivery not past the end, or a manual row starting before the end.
                    if (DBHelper.IsNullDate(dataScadenzaContratto) || dataPresuntaConsegna <= dataScadenzaContratto || (rigaCanone.RigaManuale && dataInizioRateiRisconti < dataScadenzaContratto))
                    {
                        if (rigaCanone.RigaManuale && dataPresuntaConsegna > dataScadenzaContratto && !DBHelper.IsNullDate(dataScadenzaContratto))
                        {
                            dataPresuntaConsegna = dataScadenzaContratto;
                            dataFineRateiRisconti = dataScadenzaContratto;
                            nrGiorniRateiRisconti = (Int16)(dataFineRateiRisconti.Subtract(dataInizioRateiRisconti).Days + 1);
                        }


                        this.InserisciRigaOrdineFatturazione(rigaCanone, idDocRelationInfo, idRiga, simulazioneOrdini.Slave.TableName, dataPresuntaConsegna, dataInizioRateiRisconti, dataFineRateiRisconti, nrGiorniRateiRisconti, rigaCanone.IdRiga);
                        if (this.Entity.InserimentoRigaNotaValidita)
                        {
                            this.InserisciRigaNotaCanone(0, (short)++idRiga, idDocRelationInfo, simulazioneOrdini.Slave.TableName, rigaCanone.Canone, dataInizioRateiRisconti, dataFineRateiRisconti, dataPresuntaConsegna, descrizioneContratto);
                        }


                    }

                }
            }
        }

        /// <summary>
        /// Returns the header fields that EseguiSimulazione copies into a simulated head. A missing
        /// order gives an empty table.
        /// </summary>
        private DataTable LeggiTestaOrdine(int idDocOrdine)
        {
            DataTable ordine = new DataTable();
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            //Si legge la testata dell'ordine di riferimento dei contratti selezionati
            DataParameter par = new DataParameter("@IdDoc", DataType.Int, idDocOrdine);
            sql.Append("SELECT IdDoc, CodProprieta, DataDocumento, CodClasse, IdDocContratto ");
            sql.Append("FROM ATTDocTeste ");
            sql.Append("WHERE IdDoc = @IdDoc ");
            db.ExecuteRead(ordine, sql.ToString(), par);
            return ordine;
        }

        /// <summary>
        /// The CTE collects the fee links of rows already closed on this order. The main query then
        /// returns every row of the same order that shares one of those links, open rows included.
        /// For example, if fee link 7 has one closed row and one open row, both come back, so the
        /// whole fee is carried over.
        /// </summary>
        private List<RigaOrdineFatturazioneChiusa> LeggiRigheOrdineChiuse(int idDocOrdine)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataParameter par = new DataParameter("@IdDoc", DataType.Int, idDocOrdine);
            // The leading semicolon ends any statement before WITH, as T-SQL requires when a CTE
            // is not first in a batch.
            sql.Append(@";WITH CanoniChiusi (LinkIdRigaCanoneContratto)
                            AS
                            (
	                            SELECT LinkIdRigaCanoneContratto 
	                            FROM ATTDocRighe 
	                            WHERE IdDoc = @IdDoc AND ATTDocRighe.Chiusa = 1
                            )");
            sql.Append(@" SELECT R.LinkIdRigaCanoneContratto, R.IdDoc, R.IdRiga, R.NrRiga, R.TipoRiga, R.CodArt, R.Descrizione, R.CodUnMis, R.Qta, R.ValoreUnitario, R.PercSconto1, R.PercSconto2, R.PercSconto3, 
		                            R.PercSconto4, R.ScontoAValore, R.ImportoSconto, R.DataPresConsegnaRichiesta, R.NrGiorniRateiRisconti, R.DataInizioRateiRisconti, R.DataFineRateiRisconti
                            FROM CanoniChiusi C
                            INNER JOIN ATTDocRighe R ON C.LinkIdRigaCanoneContratto = R.LinkIdRigaCanoneContratto
                            WHERE IdDoc = @IdDoc ");
            return db.ExecuteRead<List<RigaOrdineFatturazioneChiusa>>(sql.ToString(), par);
        }

        /// <summary>
        /// Gets the exchange rate for a contract's currency. The base currency uses the default
        /// rate. Other currencies use the wizard's document date when the accounting setting asks
        /// for it and the date is set, otherwise the registration date. The wizard's own dates are
        /// used, not those of each order.
        /// </summary>
        private void CreaEdi(out Cambio cambioDocumento, string codDivisa)
        {
            ParametriAziendaContabili parCon = AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor);
            if (codDivisa == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                cambioDocumento = AlbeTorCommon.GetCambio(base.AlbeTor);
            }
            else
            {

                cambioDocumento = AlbeTorCommon.GetCambio(base.AlbeTor, codDivisa, parCon.DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione);
            }


        }
        /// <summary>
        /// Builds a note-row INSERT without a delivery date and delegates the reference text and
        /// the parameters to CreaRigaNota.
        /// </summary>
        private void InserisciRigaNota(int idDocumento, short numeroRiga, int idDocRelationInfo, string numeroDocumento, DateTime dataDocumento, string tempTable, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti)
        {
            StringBuilder sql = new StringBuilder();

            sql.Remove(0, sql.Length);
            sql.AppendFormat("INSERT INTO {0} (IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, Descrizione)", tempTable);
            sql.Append("VALUES (@idDoc, @idRiga, @nrRiga, @IdDocRelationInfo, @tipoRiga, @descrizione)");
            this.CreaRigaNota(idDocumento, numeroRiga, idDocRelationInfo, numeroDocumento, dataDocumento, sql, classeNumerazione, riferimentoNumerazione, parametriAziendaConti);

        }
        /// <summary>
        /// Builds the contract reference text placed under each fee note. When
        /// riferimentoNumerazione is true, the class description for the contract's year is looked
        /// up and used if it is not blank. Both calls in this class pass false, so they always take
        /// the shorter overload.
        /// </summary>
        public virtual string ComponiDescrizioneContratto(string numeroDocumento, DateTime dataDocumento, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti)
        {
            string riferimentoNumerazioneContrattiCanoni = string.Empty;
            string riferimentoDocumento = string.Empty;
            if (riferimentoNumerazione == true)
                riferimentoNumerazioneContrattiCanoni = this.LeggiRiferimentoNumerazione(classeNumerazione, dataDocumento.Year);
            if (!String.IsNullOrWhiteSpace(riferimentoNumerazioneContrattiCanoni))
            {
                riferimentoDocumento = Common.UtilityGestionale.ComponiRiferimentoDocumento(TipologiaDocumento.Contratto, numeroDocumento, dataDocumento, classeNumerazione, riferimentoNumerazioneContrattiCanoni, parametriAziendaConti.CodiceNumerazioneInRiferimento, parametriAziendaConti.DataDocumentoInRiferimento);
            }
            else
            {
                riferimentoDocumento = Common.UtilityGestionale.ComponiRiferimentoDocumento(TipologiaDocumento.Contratto, numeroDocumento, dataDocumento, classeNumerazione, parametriAziendaConti.CodiceNumerazioneInRiferimento, parametriAziendaConti.DataDocumentoInRiferimento);
            }
            return riferimentoDocumento;
        }


        private void CreaRigaNota(int idDocumento, short numeroRiga, int idDocRelationInfo, string numeroDocumento, DateTime dataDocumento, StringBuilder sql, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti)
        {
            string riferimentoNumerazioneContrattiCanoni = string.Empty;
            string riferimentoDocumento = string.Empty;
            if (riferimentoNumerazione == true)
                riferimentoNumerazioneContrattiCanoni = this.LeggiRiferimentoNumerazione(classeNumerazione, dataDocumento.Year);
            if (!String.IsNullOrWhiteSpace(riferimentoNumerazioneContrattiCanoni))
            {
                riferimentoDocumento = Common.UtilityGestionale.ComponiRiferimentoDocumento(TipologiaDocumento.Contratto, numeroDocumento, dataDocumento, classeNumerazione, riferimentoNumerazioneContrattiCanoni, parametriAziendaConti.CodiceNumerazioneInRiferimento, parametriAziendaConti.DataDocumentoInRiferimento);
            }
            else
            {
                riferimentoDocumento = Common.UtilityGestionale.ComponiRiferimentoDocumento(TipologiaDocumento.Contratto, numeroDocumento, dataDocumento, classeNumerazione, parametriAziendaConti.CodiceNumerazioneInRiferimento, parametriAziendaConti.DataDocumentoInRiferimento);
            }

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
            par.Add(new DataParameter("@idRiga", DataType.Int, numeroRiga));
            par.Add(new DataParameter("@nrRiga", DataType.Int, numeroRiga));
            par.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            par.Add(new DataParameter("@tipoRiga", DataType.Int, TipoRigaDocumento.Nota));
            par.Add(new DataParameter("@descrizione", DataType.String, riferimentoDocumento));

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sql.ToString(), par);
        }


        /// <summary>
        /// Writes a note row stating the fee's validity period, followed by the contract reference
        /// on a new line when one is given. Dates use the current user's date format, so the text
        /// follows that user's locale. The note takes the period's delivery date, so it sorts and
        /// delivers with its fee row.
        /// </summary>
        protected virtual void InserisciRigaNotaCanone(int idDocumento, short numeroRiga, int idDocRelationInfo, string tempTable, string canone, DateTime dataInizio, DateTime dataFine, DateTime dataPresuntaConsegna, string descrizioneContratto = "")
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("INSERT INTO {0} (IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, Descrizione, DataPresuntaConsegna)", tempTable);
            sql.Append("VALUES (@idDoc, @idRiga, @nrRiga, @IdDocRelationInfo, @tipoRiga, @descrizione, @DataPresuntaConsegna)");

            string descrizione = "Validità Canone " + canone + " dal " + dataInizio.ToString(CurrentUserContext.Data(UserContext.Current)) + " al " + dataFine.ToString(CurrentUserContext.Data(UserContext.Current));
            if (!string.IsNullOrEmpty(descrizioneContratto))
            {
                descrizione += Environment.NewLine + descrizioneContratto;
            }

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
            par.Add(new DataParameter("@idRiga", DataType.Int, numeroRiga));
            par.Add(new DataParameter("@nrRiga", DataType.Int, numeroRiga));
            par.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            par.Add(new DataParameter("@tipoRiga", DataType.Int, TipoRigaDocumento.Nota));
            par.Add(new DataParameter("@descrizione", DataType.String, descrizione));
            par.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sql.ToString(), par);
        }


        /// <summary>
        /// Returns the Descrizione of the first matching class and year, or an empty string when
        /// none exists. ComponiDescrizioneContratto and CreaRigaNota then fall back to the shorter
        /// reference.
        /// </summary>
        private string LeggiRiferimentoNumerazione(string classeNumerazione, int anno)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            DataParameters par = new DataParameters();

            sql.Append("SELECT Descrizione ");
            sql.Append("FROM ");
            sql.Append("CRMClassiContratti ");
            sql.Append("WHERE CodClasse = @ClasseNumerazione ");
            sql.Append("AND Anno = @Anno ");
            par.Add(new DataParameter("@ClasseNumerazione", DataType.String, classeNumerazione));
            par.Add(new DataParameter("@Anno", DataType.Int, anno));
            par.Add(new DataParameter("@TipoFamiglia", DataType.Int, TipoFamigliaDocumento.CicloAttivo));
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sql.ToString(), par);
            string descrizione = string.Empty;
            if (dt.Rows.Count > 0)
            {
                descrizione = DataTableHelper.GetField<string>(dt.Rows[0], "Descrizione");
            }
            return descrizione;
        }

        /// <summary>
        /// Finds the start of the current renewal cycle for a tacitly renewed fee. The base date is
        /// validity start, else 1 January of the decorrenza year for Scadenza3112, else decorrenza.
        /// Only if the base is before the application date does it move forward by whole renewal
        /// periods. For example, base 15/03/2022, application date 10/05/2024 and a 12-month
        /// renewal give 26 months. The day has not been reached, so the count becomes 25, and 25 /
        /// 12 = 2, giving 15/03/2024.
        /// </summary>
        private DateTime CalcolaDataDecorrenza(TipologiaContratto tipologiaContratto, DateTime dataDecorrenza, DateTime dataInizioValidita)
        {
            DateTime dataBase;
            DateTime dataInizioCalcolo = UserContext.Current.DataApplicazione.Date;
            int calcolo = 0;
            int inc = 0;
            if (!DBHelper.IsNullDate(dataInizioValidita))
            {
                dataBase = dataInizioValidita;
            }
            else if (tipologiaContratto.Scadenza3112)
            {
                dataBase = new DateTime(dataDecorrenza.Year, 1, 1);
            }
            else
            {
                dataBase = dataDecorrenza;
            }
            if (dataBase < dataInizioCalcolo)
            {
                // When the application day-of-month has not reached the base day, the current
                // month is not yet complete and is not counted.
                if (dataInizioCalcolo.Day >= dataBase.Day)
                {
                    calcolo = 0;
                }
                else
                {
                    calcolo = -1;
                }
                // Integer division keeps only complete renewal periods. A base date later than the
                // application date leaves inc at 0 and returns the base date unchanged.
                inc = Convert.ToInt32((((dataInizioCalcolo.Year - dataBase.Year) * 12) + dataInizioCalcolo.Month - dataBase.Month + calcolo) / tipologiaContratto.PeriodicitaRinnovo);
            }
            if (inc == 0)
            {
                return dataBase;
            }
            else
            {
                return dataBase.AddMonths(inc * tipologiaContratto.PeriodicitaRinnovo);
            }
        }

        /// <summary>
        /// Computes the dates of period nrRiga (1-based). The period starts at a base date plus
        /// Periodicita × (nrRiga − 1) months and ends the day before the next period starts. For
        /// example, a start of 01/01/2024 with 3 months ends 31/03/2024 and counts 91 days. The
        /// delivery date is the period end for Vencuto fees or fees not found, and the period start
        /// otherwise. FatturazioneFineMese passes either date through UltimoGiornoMese.
        /// </summary>
        protected virtual void CalcolaDateCanone(RigaContrattiCanoniOrigine rigaCanone, int nrRiga, TipologiaContratto tipologiaContratto, ref DateTime dataPresuntaConsegna, ref DateTime dataInizioRateiRisconti, ref DateTime dataFineRateiRisconti, ref Int16 nrGiorniRateiRisconti)
        {
            DateTime dataInizio = DBHelper.NullDateValue;
            // With tacit renewal the periods start from the current cycle given by
            // CalcolaDataDecorrenza. Otherwise they start from the fee's validity start, its
            // decorrenza, or, for Scadenza3112, a date that PrimoGiornoMese derives from month 1
            // of the decorrenza year.
            if (tipologiaContratto.RinnovoTacito)
            {
                DateTime dataIniziale = this.CalcolaDataDecorrenza(tipologiaContratto, rigaCanone.DataDecorrenza, rigaCanone.DataInizioValidita);
                if (nrRiga == 1)
                {

                    dataInizio = dataIniziale;
                }
                else
                {
                    dataInizio = dataIniziale.AddMonths((int)(rigaCanone.Periodicita * (nrRiga - 1)));
                }
            }
            else
            {

                if (nrRiga == 1)
                {
                    if (!DBHelper.IsNullDate(rigaCanone.DataInizioValidita))
                    {
                        dataInizio = rigaCanone.DataInizioValidita;
                    }
                    else
                    {
                        if (!tipologiaContratto.Scadenza3112)
                        {
                            dataInizio = rigaCanone.DataDecorrenza;
                        }
                        else
                        {
                            dataInizio = Common.DateUtility.PrimoGiornoMese(1, rigaCanone.DataDecorrenza.Year);
                        }
                    }
                }
                else
                {
                    if (!DBHelper.IsNullDate(rigaCanone.DataInizioValidita))
                    {
                        dataInizio = rigaCanone.DataInizioValidita.AddMonths(rigaCanone.Periodicita * (nrRiga - 1));
                    }
                    else
                    {
                        if (!tipologiaContratto.Scadenza3112)
                        {
                            dataInizio = rigaCanone.DataDecorrenza.AddMonths(rigaCanone.Periodicita * (nrRiga - 1));
                        }
                        else
                        {
                            dataInizio = Common.DateUtility.PrimoGiornoMese(1, rigaCanone.DataDecorrenza.Year).AddMonths(rigaCanone.Periodicita * (nrRiga - 1));
                        }

                    }
                }
            }
            dataInizioRateiRisconti = dataInizio;
            dataFineRateiRisconti = dataInizio.AddMonths(rigaCanone.Periodicita).AddDays(-1);
            // The fee definition is read only to decide whether billing falls at the period start
            // or end. An invalid fee is treated like the Vencuto case.
            Canone canone = CRM.AlbeTorCRM.GetCanone(this.AlbeTor, rigaCanone.Canone);
            if (canone.IsValid)
            {
                if (canone.TipoCanone == TipologiaCanone.Vencuto)
                {
                    if (rigaCanone.FatturazioneFineMese)
                    {
                        dataPresuntaConsegna = Common.DateUtility.UltimoGiornoMese(dataInizio.AddMonths(rigaCanone.Periodicita).AddDays(-1));
                    }
                    else
                    {
                        dataPresuntaConsegna = dataInizio.AddMonths(rigaCanone.Periodicita).AddDays(-1);
                    }
                }
                else
                {
                    if (rigaCanone.FatturazioneFineMese)
                    {
                        dataPresuntaConsegna = Common.DateUtility.UltimoGiornoMese(dataInizio);
                    }
                    else
                    {
                        dataPresuntaConsegna = dataInizio;
                    }
                }
            }
            else
            {

                if (rigaCanone.FatturazioneFineMese)
                {
                    dataPresuntaConsegna = Common.DateUtility.UltimoGiornoMese(dataInizio.AddMonths(rigaCanone.Periodicita).AddDays(-1));
                }
                else
                {
                    dataPresuntaConsegna = dataInizio.AddMonths(rigaCanone.Periodicita).AddDays(-1);
                }
            }
            // The inclusive day count is stored as Int16, so one period can hold at most 32,767
            // days.
            nrGiorniRateiRisconti = (Int16)(dataFineRateiRisconti.Subtract(dataInizioRateiRisconti).Days + 1);
        }

        /// <summary>
        /// Loads the contracts that can be billed. The entity's filters, the application date and
        /// the normalized contract-number range go to the ATTGenerazioneOrdiniFatturazione
        /// procedure. Its rows land in TabellaContrattiCanoni. Two DISTINCT queries then build a
        /// customer master and a contract detail, related on IdAnagrafica. The procedure table's
        /// name is returned as TabellaSelezioni for later steps.
        /// </summary>
        private ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            ResultEntity result = new ResultEntity();
            DataParameters parameters = AbstractParamEntityExtension.GetDataParameters(entity, currentState);
            parameters.Add(new DataParameter("@DataCalcolo", DataType.Date, UserContext.Current.DataApplicazione));
            // CodBetween turns the entered contract-number bounds into database keys using the
            // field's declared length. The code expects two entries (from, to) whenever the list
            // is not empty.
            List<string> keys = base.CreateDataLayer<Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NumeroContrattoDa, Entity.NumeroContrattoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroContrattoDa"), true, "CRMContratti", "NumeroContratto");
            if (keys.Count > 0)
            {
                parameters.Add(new DataParameter("@NumeroContrattoDa", DataType.String, keys[0]));
                parameters.Add(new DataParameter("@NumeroContrattoA", DataType.String, keys[1]));
            }
            TempTable tTT = base.CreateTempTableSP<RigaDocumentoOrigine>("TabellaContrattiCanoni", "ATTGenerazioneOrdiniFatturazione", parameters, "");
            // The join with TipoAnagrafica = 1 limits the master to anagrafiche of that type, so
            // rows whose customer is missing from the view or of another type drop out of the
            // grid.
            string sqlh = "SELECT DISTINCT T.IdAnagrafica, STDViewAnagraficheClientiFornitoriLeads.RagioneSociale, Indirizzo, Citta, Telefono, E_mail INTO " + base.TempTablePlaceHolder + @"
                                  FROM " + tTT.TableName + @" T
                                  INNER JOIN STDViewAnagraficheClientiFornitoriLeads ON 
                                         T.IdAnagrafica = STDViewAnagraficheClientiFornitoriLeads.IdAnagrafica AND 
                                         STDViewAnagraficheClientiFornitoriLeads.TipoAnagrafica = 1
                                   ORDER BY T.IdAnagrafica";
            // Contracts are ordered by registration date and number. EseguiSimulazione later reads
            // the selected ones from this table and numbers the order heads in that read order.
            string sqldr = "SELECT DISTINCT IdAnagrafica, IdDoc, NumeroContratto, DataRegistrazione, DataDecorrenza, Descrizione = DescrizioneContratto, CodTipologiaContratto, DescrizioneTipologiaContratto, EsisteOrdineAperto, EsisteOrdineParziale INTO " + base.TempTablePlaceHolder + @"
                                 FROM " + tTT.TableName + @"
                                 ORDER BY DataRegistrazione, NumeroContratto";
            PropertyRelation relation = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);
            TempTable1N tTTTN = base.CreateTempTable1N<ClientiGenerazioneOrdineFatturazione, TesteDocumentoGenerazioneOrdineFatturazione>("TabellaContratti", sqlh, sqldr, relation);
            result.Data.Add(tTTTN);
            result.Data.Add("TabellaSelezioni", tTT.TableName);
            // An empty result sends the wizard back to Impostazioni with a warning instead of
            // showing an empty selection page.
            if (tTTTN.Master.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                result.Data.Add("CurrentState", "Impostazioni");
            }
            return result;
        }

        /// <summary>
        /// The check applies only when both properties resolve to valid records. If either code is
        /// unknown, no message is produced. A different TipoValoreUnitario gives a warning with the
        /// destination property as {0} and the origin property as {1}.
        /// </summary>
        private MessageItem CheckCongruenzaProprietà(string proprietaOrigine, string proprietaDestinazione)
        {
            ProprietaDocumentoOperativo proprietàOrigine = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, Common.UtilityGestionale.TipoFamiglia(TipologiaDocumento.Contratto), proprietaOrigine);
            ProprietaDocumentoOperativo proprietàDestinazione = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, Common.UtilityGestionale.TipoFamiglia(TipologiaDocumento.OrdineDaCliente), proprietaDestinazione);
            if (proprietàOrigine.IsValid && proprietàDestinazione.IsValid)
            {
                if (proprietàOrigine.TipoValoreUnitario != proprietàDestinazione.TipoValoreUnitario)
                {
                    return new MessageItem("La Proprietà di Destinazione {0} non è congruente con la proprietà di origine {1} ", -1, "ProprietaDestinazione", MessageType.Warning, proprietaDestinazione, proprietaOrigine);
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the selected fee rows after propagating the contract-grid selection. Zero
        /// selected rows gives a warning that blocks moving on, because CheckEntity adds it to the
        /// message list. The entity parameter is not read; Entity is used throughout.
        /// </summary>
        private MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
        {
            PropagaSelezioneDocumenti(Entity);
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
            sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);
            db.ExecuteRead(dt, sql.ToString());
            if (dt.Rows.Count > 0)
            {
                // COUNT over IsSelected <> 0 counts only selected rows, so 0 means nothing was
                // ticked.
                if (DataTableHelper.GetField<int>(dt.Rows[0], "TotSelect") <= 0)
                {
                    return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning);
            }
        }
        /// <summary>
        /// Turns the contract-level selection into row-level selection. Every row in
        /// TabellaSelezioni is first cleared, then rows whose IdDoc matches a contract ticked in
        /// the contract grid are set to 1. Every fee row of a selected contract is therefore
        /// selected, and no row of an unselected contract is.
        /// </summary>
        private void PropagaSelezioneDocumenti(GenerazioneOrdiniFatturazioneEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("UPDATE {0} ", Entity.TabellaSelezioni);
            sql.AppendFormat("SET {0}.IsSelected = 0 ", Entity.TabellaSelezioni);
            db.ExecuteCommand(sql.ToString());

            sql.AppendFormat("UPDATE {0} ", Entity.TabellaSelezioni);
            sql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.TabellaSelezioni);
            sql.AppendFormat("FROM {0} ", entity.TabellaSelezioni);
            sql.AppendFormat("INNER JOIN {0} ", Entity.TabellaContratti.Slave.TableName);
            sql.AppendFormat("ON {0}.IdDoc = {1}.IdDoc ", Entity.TabellaSelezioni, Entity.TabellaContratti.Slave.TableName);
            sql.AppendFormat("WHERE {0}.IsSelected = 1 ", Entity.TabellaContratti.Slave.TableName);
            db.ExecuteCommand(sql.ToString());

        }

        #endregion
        #region EventHandler





        #endregion
    }
}
