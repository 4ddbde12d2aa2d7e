/*
 * Turns the billing-plan rows that a user selects from quotes into customer orders, as a
 * multi-step wizard. Leaving "Impostazioni" loads the matching quotes and their plan rows into the
 * TabellaPreventivi temp tables. Leaving "Selezione" validates the selection and builds the
 * Simulazione temp tables, which hold one head per quote and payment code plus its rows and note
 * rows. Leaving "Simulazione" runs every simulated order through the sales document engine as a
 * control list without saving, and leaving "ListaControllo" runs them again, saving the valid
 * ones. Steps share state only through the wizard entity (temp tables, flags, editable head data)
 * and the list of saved ids to print.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Generazione ordini fatturazione preventivi engine.
    /// </summary>
    public class GenerazioneOrdiniFatturazionePreventiviEngine : WizardEngineBase
    {
        /// <summary>
        /// Ids of the orders saved in this engine instance that must be printed. SalvaDocumento
        /// creates the list on first use, and only when Entity.StampaDocumento is true. EseguiEsito
        /// serializes it into the result, so it is serialized as null when nothing was queued.
        /// </summary>
        private List<ElencoDocumentiDaStampare> elencoIdDocGenerati;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenerazioneOrdiniFatturazionePreventiviEngine"/> class.
        /// </summary>
        /// <param name="itemName">Item name.</param>
        protected GenerazioneOrdiniFatturazionePreventiviEngine(string itemName) : base(itemName)
        {
        }

        #region Property

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <value>The entity.</value>
        protected GenerazioneOrdiniFatturazionePreventiviEntity Entity
        {
            // Casts the base mEntity with "as", so it yields null until Read or ReadFromTemplate
            // has set an entity of this type. Every method below dereferences it without a check.
            get { return mEntity as GenerazioneOrdiniFatturazionePreventiviEntity; }
        }

        #endregion

        #region Check

        /// <summary>
        /// Check the validity of the specified entity.
        /// </summary>
        /// <param name="messageList">Messages.</param>
        /// <param name="operation">Operation.</param>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Only the selection step has checks; leaving any other state adds no messages.
            switch (Entity.CurrentState)
            {
                case "Selezione":
                    // The checks run only when moving forward, so going back from the selection
                    // never blocks on an empty or zero-value selection.
                    if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                    {
                        MessageItem mess = null;

                        // Both checks run independently, so one step can report both errors at
                        // once.
                        mess = CheckRigheSelezionate(Entity);
                        if (mess != null)
                        {
                            messageList.Add(mess);
                        }

                        mess = CheckQtaEvadibile(Entity);
                        if (mess != null)
                        {
                            messageList.Add(mess);
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Read

        /// <summary>
        /// Read this instance.
        /// </summary>
        /// <returns>The entity.</returns>
        protected override AbstractWizardEntity Read()
        {
            // Must come first: base.Read fills mEntity, and the Entity property reads it.
            mEntity = base.Read();

            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAziendaAnagrafiche(AlbeTor).AbilitaGestioneDateValidita;

            // Defaults for a new wizard: documents are generated and warnings block. With
            // WarningBloccanti true, ElaboraDocumento leaves WarningOff false when saving and
            // CompilaTestaOrdine passes false as its flag to GetControparteResult.
            Entity.GeneraDocumento = true;
            Entity.WarningBloccanti = true;

            // Default operations carry no numbering, registration or printing and no document
            // type. Numbering and registration of each generated order are set per order from
            // Entity in CompilaTestaOrdine.
            OperazioniDocumentiParamEntity opzioniParam = new OperazioniDocumentiParamEntity();

            opzioniParam.NumeraDocumento = false;
            opzioniParam.RegistraDocumento = false;
            opzioniParam.StampaDocumento = false;
            opzioniParam.TipoDocumento = TipologiaDocumento.Nessuno;

            OperazioniDocumenti operazioniDocumenti = new OperazioniDocumenti();
            operazioniDocumenti.SetDefaultOperazioni(opzioniParam);
            Entity.OperazioniDocumenti = operazioniDocumenti;

            ParametriAziendaVendite parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

            Entity.NumeroSconti = parametriVendite.NumeroScontiVendita;

            ParametriAziendaAnalitica parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            // The default property for orders from quotes without VAT comes from the analytics
            // parameters. Its order class replaces ClasseNumerazioneNonIvato only when the
            // property is valid and has a non-blank ClasseOrdine; otherwise the value left by
            // base.Read stays.
            Entity.ProprietaOrdineFatturazioneNonIvato = parametriAnalitica.ProprietaOrdineFatturazioneNonIvato;
            ProprietaDocumentoVendita proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.ProprietaOrdineFatturazioneNonIvato);
            if (proprieta.IsValid && string.IsNullOrWhiteSpace(proprieta.ClasseOrdine) == false)
            {
                Entity.ClasseNumerazioneNonIvato = proprieta.ClasseOrdine;
            }

            // Same rule for quotes with VAT. The proprieta variable is reused, so the validity
            // test here applies to the second lookup only.
            Entity.ProprietaOrdineFatturazioneIvato = parametriAnalitica.ProprietaOrdineFatturazioneIvato;
            proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.ProprietaOrdineFatturazioneIvato);
            if (proprieta.IsValid && string.IsNullOrWhiteSpace(proprieta.ClasseOrdine) == false)
            {
                Entity.ClasseNumerazioneIvato = proprieta.ClasseOrdine;
            }

            return Entity;
        }

        /// <summary>
        /// Read the specified base entity.
        /// </summary>
        /// <param name="templateName">Template Name.</param>
        /// <returns>The entity.</returns>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            // Lets the base load the template, then returns whatever mEntity holds. None of the
            // company defaults set in Read are applied on this path.
            base.ReadFromTemplate(templateName);
            return Entity;
        }

        #endregion

        #region Go to state

        /// <summary>
        /// To first state.
        /// </summary>
        /// <returns>The result.</returns>
        protected override ResultEntity ToFirstState()
        {
            // Moving to the first state needs no work, so an empty result is returned.
            return new ResultEntity();
        }

        /// <summary>
        /// To last state.
        /// </summary>
        /// <returns>The result.</returns>
        protected override ResultEntity ToLastState()
        {
            // Jumping to the last state performs no generation here; the result stays empty.
            var resultEntity = new ResultEntity();

            return resultEntity;
        }

        /// <summary>
        /// To previous state.
        /// </summary>
        /// <returns>The result.</returns>
        protected override ResultEntity ToPreviousState()
        {
            // Going back keeps the temp tables already built and returns an empty result.
            return new ResultEntity();
        }

        /// <summary>
        /// To next state.
        /// </summary>
        /// <returns>The result.</returns>
        protected override ResultEntity ToNextState()
        {
            ResultEntity resultEntity = new ResultEntity();

            // The switch is on the state being left, so each case prepares the data shown by the
            // next step.
            switch (Entity.CurrentState)
            {
                // Loads the quotes that match the filters of the settings page.
                case "Impostazioni":
                    resultEntity = EseguiRefresh(Entity.CurrentState, Entity);
                    break;
                // The selection has passed CheckEntity, so the simulated orders can be built from
                // the selected rows.
                case "Selezione":
                    resultEntity = EseguiSimulazione();
                    break;
                case "Simulazione":
                    // Control-list pass. Nulling the negative list forces
                    // CreaTempTableDocNonCreati to make a new temp table, so errors from an
                    // earlier pass are not mixed in.
                    Entity.ListaControllo = true;
                    Entity.ListaControlloNegativo = null;
                    resultEntity = EseguiEsito();
                    break;
                case "ListaControllo":
                    // Real generation. Both outcome tables are nulled so that this pass starts
                    // with new, empty temp tables.
                    Entity.ListaControllo = false;
                    Entity.EsitoPositivo = null;
                    Entity.EsitoNegativo = null;
                    resultEntity = EseguiEsito();
                    break;
                // Any other state yields an empty result.
                default:
                    break;
            }

            return resultEntity;
        }
        #endregion

        #region Esito
        /// <summary>
        /// Adds the outcome tables to the result after refreshing them. In control-list mode only
        /// the negative list is returned. Otherwise the positive and negative tables are returned,
        /// each only when it was created during this pass.
        /// </summary>
        private void GeneraEsito(ResultEntity resultEntity)
        {
            if (Entity.ListaControllo)
            {
                if (Entity.ListaControlloNegativo != null)
                {
                    Refresh(Entity.ListaControlloNegativo);

                    resultEntity.Data.Add(Entity.ListaControlloNegativo);
                }
            }
            else
            {
                if (Entity.EsitoPositivo != null)
                {
                    Refresh(Entity.EsitoPositivo);

                    resultEntity.Data.Add(Entity.EsitoPositivo);
                }

                if (Entity.EsitoNegativo != null)
                {
                    Refresh(Entity.EsitoNegativo);

                    resultEntity.Data.Add(Entity.EsitoNegativo);
                }
            }
        }

        /// <summary>
        /// Creates the master/detail temp pair for documents that were not created, linked on
        /// IdDocRelationInfo. It runs for every processed order but creates the pair only while the
        /// current target is null, so all orders of one pass share one pair.
        /// </summary>
        private void CreaTempTableDocNonCreati()
        {
            // SELECT ... INTO with WHERE 0 = 1 creates the temp table with these column types and
            // no rows.
            string sqlMaster = "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(80, '') AS RagioneSociale, CAST(0 As Smallint) As TipoDocumento INTO " + TempTablePlaceHolder + " WHERE 0 = 1";
            string sqlSlave = "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(200, '') AS Errore, CAST(0 As Int) As TipoErrore INTO " + TempTablePlaceHolder + " WHERE 0 = 1";

            if (Entity.ListaControllo)
            {
                if (Entity.ListaControlloNegativo == null)
                {
                    // The control-list pass writes into its own pair, which GeneraEsito returns
                    // only in that mode.
                    Entity.ListaControlloNegativo = CreateTempTable1N<TestaEsitoNegativoGenerazioneOrdiniFatturazionePreventivi, RigaEsitoNegativoGenerazioneOrdiniFatturazionePreventivi>("ListaControlloNegativo", sqlMaster, sqlSlave, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
                }
            }
            else
            {
                if (Entity.EsitoNegativo == null)
                {
                    Entity.EsitoNegativo = CreateTempTable1N<TestaEsitoNegativoGenerazioneOrdiniFatturazionePreventivi, RigaEsitoNegativoGenerazioneOrdiniFatturazionePreventivi>("EsitoNegativo", sqlMaster, sqlSlave, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
                }
            }
        }

        /// <summary>
        /// Records one saved order in the positive outcome table, using the number, date and total
        /// read from the entity after ExecuteUpdate. CreaTempTableDocCreati must run first, because
        /// this method uses Entity.EsitoPositivo.TableName without a null check.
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
            // Every outcome row is tagged as a customer order, the only document type this wizard
            // generates.
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, TipologiaDocumento.OrdineDaCliente));

            DataDB db = DataDBFactory.DBCreate();

            string paramNames = "@idDocRelationInfo, @idDocumento, @ragioneSociale, @numeroDocumento, @dataDocumento, @totaleDocumento, @tipoDocumento";

            string sql = "INSERT INTO " + Entity.EsitoPositivo.TableName + " (IdDocRelationInfo, IdDocumento, RagioneSociale, NumeroDocumento, DataDocumento, TotaleDocumento, TipoDocumento) VALUES (" + paramNames + ")";

            db.ExecuteCommand(sql, parameters);
        }

        /// <summary>
        /// Records one order that was not created: one master row with its relation id and
        /// customer, then one detail row for each check message. The current mode decides whether
        /// the rows go to the control list or to the final outcome.
        /// </summary>
        private void AddDocumentoNonCreato(int idDocRelationInfo, string ragioneSociale, MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
            parameters.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, TipologiaDocumento.OrdineDaCliente));

            string table = string.Empty;
            string tableMsgs = string.Empty;

            if (Entity.ListaControllo)
            {
                table = Entity.ListaControlloNegativo.Master.TableName;
                tableMsgs = Entity.ListaControlloNegativo.Slave.TableName;
            }
            else
            {
                table = Entity.EsitoNegativo.Master.TableName;
                tableMsgs = Entity.EsitoNegativo.Slave.TableName;
            }

            string paramNames = "@idDocRelationInfo, @ragioneSociale, @tipoDocumento";

            string sql = "INSERT INTO " + table + " (IdDocRelationInfo, RagioneSociale, TipoDocumento) VALUES (" + paramNames + ")";

            // The master row is written before any message row. With an empty message list it
            // stays without detail rows, for example when only IsValidated was false.
            db.ExecuteCommand(sql, parameters);

            foreach (MessageItem mess in messageList)
            {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
                parameters.Add(new DataParameter("@errore", DataType.String, mess.Text));
                // The message type is stored as its Int16 value in the TipoErrore column.
                parameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(mess.Type)));

                paramNames = "@idDocRelationInfo, @errore, @tipoErrore";

                sql = "INSERT INTO " + tableMsgs + " (IdDocRelationInfo, Errore, TipoErrore) VALUES (" + paramNames + ")";

                db.ExecuteCommand(sql, parameters);
            }
        }

        /// <summary>
        /// Creates the positive outcome temp table only once per pass. ToNextState nulls
        /// EsitoPositivo before each generation pass, so later saves in the same pass append to it.
        /// </summary>
        private void CreaTempTableDocCreati()
        {
            if (Entity.EsitoPositivo == null)
            {
                string sql = "SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDocumento, REPLICATE(40, '') AS RagioneSociale," +
                    " REPLICATE(16, '') AS NumeroDocumento, CAST('' As DateTime) As DataDocumento, CAST('' As money) As TotaleDocumento, CAST(0 As Smallint) As TipoDocumento INTO " + TempTablePlaceHolder + " WHERE 0 = 1 ";

                Entity.EsitoPositivo = CreateTempTable<TestaEsitoPositivoGenerazioneOrdiniFatturazionePreventivi>("EsitoPositivo", sql);
            }
        }

        /// <summary>
        /// Builds and processes a real order for each simulated head. For each head it reads that
        /// head's rows, asks the sales document engine for a new order entity, fills the head
        /// before the rows, because row pricing and VAT totals use the head's customer, currency
        /// and settings, and then validates and possibly saves it.
        /// </summary>
        private ResultEntity EseguiEsito()
        {
            ResultEntity resultEntity = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();

            DocumentoVenditaEngine documentoVenditaEngine = null;
            OrdineDaClienteEntity entityOrdineFatturazione = null;

            sbSql.AppendFormat("SELECT * FROM {0} ", Entity.Simulazione.Master.TableName);
            // All simulated heads are read in one query with no ORDER BY, so the processing order
            // is the one the database returns.
            List<TestaSimulazioneOrdineFatturazionePreventivi> ordini = db.ExecuteRead<List<TestaSimulazioneOrdineFatturazionePreventivi>>(sbSql.ToString());

            // One engine serves every order. ExecuteCheckEntity and ExecuteUpdate are later called
            // on it without passing the entity, so they work on whatever the engine holds after
            // its latest ExecuteRead.
            documentoVenditaEngine = CreateEngine<DocumentoVenditaEngine>("OrdiniCliente");

            foreach (TestaSimulazioneOrdineFatturazionePreventivi ordine in ordini)
            {
                // Only the detail rows whose IdDocRelationInfo matches this head are read,
                // including the note rows built during simulation.
                List<RigaSimulazioneOrdineFatturazionePreventivi> righeOrdini = LeggiRigheOrdiniDaSimulazione(ordine.IdDocRelationInfo);

                entityOrdineFatturazione = documentoVenditaEngine.ExecuteRead<OrdineDaClienteEntity>();

                CompilaTestaOrdine(ordine, entityOrdineFatturazione);
                CompliaRigheOrdine(righeOrdini, ordine.IdDocRelationInfo, entityOrdineFatturazione);

                ElaboraDocumento(documentoVenditaEngine, entityOrdineFatturazione, ordine.IdDocRelationInfo, ordine.RagioneSociale, resultEntity);
            }

            GeneraEsito(resultEntity);

            // The saved ids to print go into the result under a fixed key, serialized with
            // DataContract.
            resultEntity.Data.Add("ElencoIdDocGenerati", SerializeHelper.DataContractSerialize(elencoIdDocGenerati, false));

            return resultEntity;
        }

        /// <summary>
        /// Validates one filled order and either saves it or records why not. In control-list mode
        /// valid orders leave no trace and are never saved. In save mode valid orders are saved
        /// through SalvaDocumento.
        /// </summary>
        private void ElaboraDocumento(DocumentoVenditaEngine documentoVenditaEngine, OrdineDaClienteEntity entityOrdineFatturazione, int idDocRelationInfo, string ragioneSociale, ResultEntity resultEntity)
        {
            if (Entity.ListaControllo)
            {
                // Totals are recalculated only for the control-list pass, before the check runs.
                entityOrdineFatturazione.CalcolaTotali(false);
            }

            if (Entity.ListaControllo)
            {
                // In the control list, warnings are never switched off, so they reach the message
                // list and can stop a document.
                entityOrdineFatturazione.WarningOff = false;
            }
            else
            {
                // se le abilito ignora i warning della lista di controllo ma tanto sono off
                entityOrdineFatturazione.WarningOff = !Entity.WarningBloccanti;
            }

            // The check also runs in save mode, so an order that passed the control list can still
            // fail here.
            MessageList messageListCheck = documentoVenditaEngine.ExecuteCheckEntity();

            // The negative table must exist before AddDocumentoNonCreato writes into it.
            CreaTempTableDocNonCreati();

            // Both conditions must hold: the entity marked as validated and no error in the check
            // messages. When either fails, all messages, warnings included, go to the negative
            // table.
            if (entityOrdineFatturazione.IsValidated == true && messageListCheck.HasErrors == false)
            {
                if (Entity.ListaControllo == false)
                {
                    this.SalvaDocumento(documentoVenditaEngine, entityOrdineFatturazione, idDocRelationInfo, ragioneSociale);
                }
            }
            else
            {
                AddDocumentoNonCreato(idDocRelationInfo, ragioneSociale, messageListCheck);
            }
        }

        /// <summary>
        /// Saves one order in its own connection and transaction. A failure rolls back only this
        /// order and is rethrown, which ends the EseguiEsito loop. Orders committed earlier in the
        /// loop stay saved. The positive record and the print entry are written only after the
        /// commit.
        /// </summary>
        private void SalvaDocumento(DocumentoVenditaEngine documentoVenditaEngine, OrdineDaClienteEntity entityOrdineFatturazione, int idDocRelationInfo, string ragioneSociale)
        {
            DataDB db = DataDBFactory.DBCreate();

            try
            {
                db.Open();

                db.BeginTransaction();

                // The engine writes its current entity through the open transaction passed in, so
                // the commit or rollback below covers that write.
                documentoVenditaEngine.ExecuteUpdate(db);

                db.CommitTransaction();
            }
            catch (Exception exc)
            {
                db.RollbackTransaction();
                throw exc;
            }
            finally
            {
                // The connection is closed in the finally block, whether the commit succeeded or
                // the exception was rethrown.
                db.Close();
            }

            CreaTempTableDocCreati();

            AddDocumentoCreato(idDocRelationInfo, ragioneSociale, entityOrdineFatturazione);

            // Only saved orders are queued for printing, and only when the user asked for
            // printing.
            if (Entity.StampaDocumento == true)
            {
                if (elencoIdDocGenerati == null)
                {
                    elencoIdDocGenerati = new List<ElencoDocumentiDaStampare>();
                }

                elencoIdDocGenerati.Add(new ElencoDocumentiDaStampare(entityOrdineFatturazione.IdDocumento, TipologiaDocumento.OrdineDaCliente));
            }
        }

        /// <summary>
        /// Turns the simulated rows of one head into order rows. Each row is created and added to
        /// the entity before its fields are set. Rows that are not notes get prices, VAT, totals
        /// and a movement detail tied back to the quote row. Note rows get only a description.
        /// </summary>
        private void CompliaRigheOrdine(List<RigaSimulazioneOrdineFatturazionePreventivi> righeOrdine, int idDocRelationInfo, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            // The rows are already read by relation id, and this filter applies the same condition
            // again.
            foreach (RigaSimulazioneOrdineFatturazionePreventivi rigaOrdine in righeOrdine.Where(a => a.IdDocRelationInfo == idDocRelationInfo))
            {
                RigaDocumentoOrdineDaCliente rigaDocumento = (RigaDocumentoOrdineDaCliente)entityOrdineFatturazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow();
                entityOrdineFatturazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(rigaDocumento);

                rigaDocumento.TipoRiga = rigaOrdine.TipoRiga;

                if (rigaOrdine.TipoRiga != TipoRigaDocumento.Nota)
                {
                    // The values come from the quote plan row. Qta is always 1 and ValoreUnitario
                    // is the orderable amount set in LeggiRigheSALPreventivi.
                    rigaDocumento.Articolo = rigaOrdine.Articolo;
                    rigaDocumento.Descrizione = rigaOrdine.Descrizione;
                    rigaDocumento.UnitaMisura = rigaOrdine.UnitaMisura;
                    rigaDocumento.Quantita = rigaOrdine.Quantita;
                    rigaDocumento.ValoreUnitario = rigaOrdine.ValoreUnitario;
                    rigaDocumento.Iva = rigaOrdine.AliquotaIva;

                    // Gets the article and price information for the row from the current order
                    // head.
                    RigaDocumentoVenditaResult infoResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, rigaDocumento, entityOrdineFatturazione, true);

                    // The object cast compares the reference with null directly, avoiding any
                    // overloaded equality operator on the price type.
                    if ((object)infoResult.PrezziProdotto != null)
                    {
                        // All discounts from the price lookup are zeroed before SetRigaDocumento,
                        // so none of them is applied on top of the amount taken from the quote.
                        infoResult.PrezziProdotto.Sconto1 = decimal.Zero;
                        infoResult.PrezziProdotto.Sconto2 = decimal.Zero;
                        infoResult.PrezziProdotto.Sconto3 = decimal.Zero;
                        infoResult.PrezziProdotto.Sconto4 = decimal.Zero;

                        infoResult.PrezziProdotto.ImportoSconto = decimal.Zero;
                        infoResult.PrezziProdotto.ScontoAValore = decimal.Zero;
                    }

                    entityOrdineFatturazione.SetRigaDocumento(rigaDocumento, infoResult);

                    // Assigned after SetRigaDocumento, so the delivery date, job and sub-job of
                    // the simulated row are the last values written.
                    rigaDocumento.DataPresConsegnaRichiesta = rigaOrdine.DataPresuntaConsegna;
                    rigaDocumento.Commessa = rigaOrdine.Commessa;
                    rigaDocumento.Sottocommessa = rigaOrdine.SottoCommessa;

                    // When neither the quote row nor the price lookup supplied a VAT code, the
                    // wizard's default rate is used, so the totals below always have a rate to
                    // look up.
                    if (String.IsNullOrWhiteSpace(rigaDocumento.Iva))
                    {
                        rigaDocumento.Iva = Entity.AliquotaIvaDefault;
                    }

                    // The row totals use the VAT rate from the document's VAT summary for the code
                    // just settled, plus the head's exchange, VAT-inclusive price and rounding
                    // settings.
                    entityOrdineFatturazione.CalcolaTotaliRiga(rigaDocumento,
                        entityOrdineFatturazione.CambioDocumentoEDI,
                        entityOrdineFatturazione.Impostazioni.NoScontoSuOmaggio,
                        entityOrdineFatturazione.TipoDocumento,
                        entityOrdineFatturazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDocumento.Iva),
                        entityOrdineFatturazione.ValoreUnitarioIvato,
                        entityOrdineFatturazione.QuadraImpostaInValuta,
                        entityOrdineFatturazione.DettaglioAgentiEDI,
                        entityOrdineFatturazione.Impostazioni.TipoScontoListino,
                        entityOrdineFatturazione.Impostazioni.ScontoAValoreUnitario);
                }
                else
                {
                    rigaDocumento.Descrizione = rigaOrdine.Descrizione;
                }

                // Note rows move no quantity, so they get no movement or fulfilment detail.
                if (rigaDocumento.TipoRiga != TipoRigaDocumento.Nota)
                {
                    this.CompilaDettaglioMovimentazione(rigaDocumento, rigaOrdine, entityOrdineFatturazione);
                }
            }
        }

        /// <summary>
        /// Links the movement detail back to its source. The linked document is the quote
        /// (PreventivoConsuntivo), with its id and row, and the billing-plan row id goes in
        /// NrDettaglioDocumentoCollegato. Each movement detail has exactly one fulfilment detail,
        /// number 1, with the same quantities, so the whole quantity of the row counts against that
        /// plan row.
        /// </summary>
        private void CompilaDettaglioEvasione(RigaDettaglioMovimentazioneBase rigaDettaglio, RigaSimulazioneOrdineFatturazionePreventivi rigaOrdine, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            RigaDettaglioEvasioneCommon dettaglioEvasione = new RigaDettaglioEvasioneCommon();
            dettaglioEvasione.IdRiga = rigaDettaglio.IdRiga;
            dettaglioEvasione.NrDettaglio = rigaDettaglio.NrDettaglio;
            dettaglioEvasione.NrDettaglioMovimentazione = rigaDettaglio.NrDettaglioMovimentazione;
            dettaglioEvasione.NrDettaglioEvasione = 1;
            dettaglioEvasione.QtaDettaglio = rigaDettaglio.QtaDettaglio;
            dettaglioEvasione.QtaDettaglioBase = rigaDettaglio.QtaDettaglioBase;
            dettaglioEvasione.TipoDocumentoCollegato = TipologiaDocumento.PreventivoConsuntivo;
            dettaglioEvasione.IdDocumentoCollegato = rigaOrdine.IdDocumento;
            dettaglioEvasione.IdRigaDocumentoCollegato = rigaOrdine.IdRiga;
            dettaglioEvasione.NrDettaglioDocumentoCollegato = rigaOrdine.IdRigaPianoFatturazione;

            entityOrdineFatturazione.DettaglioEvasione.Add(dettaglioEvasione);
        }

        /// <summary>
        /// Adds one movement detail, numbered 1/1, for an order row. It takes the quantity, base
        /// quantity and conversion factor from the row after pricing, so values filled in by
        /// SetRigaDocumento and CalcolaTotaliRiga are included. It then adds the fulfilment detail
        /// that points to the quote.
        /// </summary>
        private void CompilaDettaglioMovimentazione(RigaDocumentoOrdineDaCliente rigaDestinazione, RigaSimulazioneOrdineFatturazionePreventivi rigaOrdine, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            RigaDettaglioMovimentazioneBase dettagloMovimentazione = new RigaDettaglioMovimentazioneBase();
            dettagloMovimentazione.IdRiga = rigaDestinazione.IdRiga;
            dettagloMovimentazione.NrDettaglio = 1;
            dettagloMovimentazione.NrDettaglioMovimentazione = 1;
            dettagloMovimentazione.QtaDettaglio = rigaDestinazione.Quantita;
            dettagloMovimentazione.FattoreConversione = rigaDestinazione.FattoreConversione;
            dettagloMovimentazione.QtaDettaglioBase = rigaDestinazione.QuantitaBase;
            entityOrdineFatturazione.DettagliMovimentazione.Add(dettagloMovimentazione);

            this.CompilaDettaglioEvasione(dettagloMovimentazione, rigaOrdine, entityOrdineFatturazione);
        }

        /// <summary>
        /// Fills the order head from a simulated head. The index assumes that relation ids are
        /// consecutive and start at 1, as ROW_NUMBER makes them. For example, relation id 3 reads
        /// DatiModificabili[2]. The editable data must therefore hold one entry per head in
        /// relation-id order.
        /// </summary>
        private void CompilaTestaOrdine(TestaSimulazioneOrdineFatturazionePreventivi ordine, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            int index = ordine.IdDocRelationInfo - 1;
            // The date is set before the customer, payment and exchange lookups, which can depend
            // on it. ImpostaCampiTestaModificati sets it again at the end.
            entityOrdineFatturazione.DataDocumento = Entity.DatiModificabili[index].DataDocumento;

            entityOrdineFatturazione.IdAnagrafica = ordine.IdAnagrafica;
            // The customer lookup uses the wizard's setting on customers with a blocking credit
            // limit, and suppresses warnings only when they are not blocking.
            entityOrdineFatturazione.SetControparte(AlbeTorOperativo.GetControparteResult(AlbeTor,
    Entity.IncludiClienteFidoBloccato, entityOrdineFatturazione, TipoAnagrafica.Cliente,
    !Entity.WarningBloccanti, true), true);
            entityOrdineFatturazione.Divisa = ordine.Divisa;
            entityOrdineFatturazione.CondizionePagamento = ordine.CondizionePagamento;

            // The payment terms come from the simulated head's payment code, which
            // InserisciTestaOrdineFatturazione took from the selected plan rows.
            CondizionePagamento cond = AlbeTorCommon.GetCondizionePagamento(AlbeTor, ordine.CondizionePagamento);
            entityOrdineFatturazione.Impostazioni.SetDefaultPagamento(entityOrdineFatturazione, cond);

            // The exchange-rate date is the document date when the settings ask for it and that
            // date is not null. Otherwise it is DataRegistrazione, which
            // ImpostaCampiTestaModificati overwrites only later.
            Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, entityOrdineFatturazione.Divisa, entityOrdineFatturazione.Impostazioni.DataCambioDaDataDocumento && DBHelper.IsNullDate(entityOrdineFatturazione.DataDocumento) == false ? entityOrdineFatturazione.DataDocumento : entityOrdineFatturazione.DataRegistrazione);
            entityOrdineFatturazione.SetCambio(cambio, false);

            entityOrdineFatturazione.Impostazioni.IncludiClientiFidoBloccante = Entity.IncludiClienteFidoBloccato;

            entityOrdineFatturazione.OpzioniDocumento.NumeraDocumento = Entity.NumeraDocumento;
            entityOrdineFatturazione.OpzioniDocumento.RegistraDocumento = Entity.RegistraDocumento;

            // Analytics fields are filled only when that module is licensed. Without it, the order
            // gets no revenue reason or job from the quote.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                entityOrdineFatturazione.CodCausaleCommessa = ordine.CodCausaleCommessa;
                CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, entityOrdineFatturazione.CodCausaleCommessa);
                entityOrdineFatturazione.SetCausaleAnalitica(causale, true);

                entityOrdineFatturazione.Commessa = ordine.Commessa;
                Commessa commessa = AlbeTorAnalitica.GetCommessa(AlbeTor, ordine.Commessa);
                // The sub-job default is taken only from a valid job.
                if (commessa.IsValid == true)
                {
                    entityOrdineFatturazione.Sottocommessa = commessa.SottoCommessaDefault;
                }
            }

            // The values the user edited in the simulation step are applied last, so they win over
            // anything set above.
            ImpostaCampiTestaModificati(ordine, entityOrdineFatturazione);

            entityOrdineFatturazione.CodaDocumento.NoteTesta = ordine.Note;
        }

        private void ImpostaCampiTestaModificati(TestaSimulazioneOrdineFatturazionePreventivi ordine, OrdineDaClienteEntity entityOrdineFatturazione)
        {
            // Same one-based mapping as in CompilaTestaOrdine. The user's date becomes both the
            // document date and the registration date.
            int index = ordine.IdDocRelationInfo - 1;
            entityOrdineFatturazione.DataDocumento = Entity.DatiModificabili[index].DataDocumento;
            entityOrdineFatturazione.DataRegistrazione = Entity.DatiModificabili[index].DataDocumento;
            entityOrdineFatturazione.CodiceProprieta = Entity.DatiModificabili[index].Proprieta;
            // The property is set before the order class, and both come before the numbering
            // lookup, which reads the document type, registration date, family, register and
            // numbering code from the entity as they stand at this point.
            entityOrdineFatturazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(this.AlbeTor, entityOrdineFatturazione.CodiceProprieta), false);
            entityOrdineFatturazione.ClasseOrdine = Entity.DatiModificabili[index].ClasseNumerazione;
            NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, entityOrdineFatturazione.TipoDocumento, entityOrdineFatturazione.DataRegistrazione, entityOrdineFatturazione.TipoFamiglia, entityOrdineFatturazione.TipoRegistro, entityOrdineFatturazione.CodiceNumerazione);
            entityOrdineFatturazione.SetNumerazioneDocumento(numerazioneDocumento, true, false);
        }

        /// <summary>
        /// Reads one head's simulated rows by parameter. The Simulazione temp table must already
        /// exist, so this works only after EseguiSimulazione.
        /// </summary>
        private List<RigaSimulazioneOrdineFatturazionePreventivi> LeggiRigheOrdiniDaSimulazione(int idDocRelationInfo)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();

            DataParameter idDocRelationInfoParameter = new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo);

            sbSql.AppendFormat("SELECT * FROM {0} S ", Entity.Simulazione.Slave.TableName);
            sbSql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");

            return (db.ExecuteRead<List<RigaSimulazioneOrdineFatturazionePreventivi>>(sbSql.ToString(), idDocRelationInfoParameter));
        }

        /// <summary>
        /// Reads, in relation-id order, the editable head values (customer, property, order class
        /// and document date) and returns them serialized under a fixed key. CompilaTestaOrdine
        /// later reads Entity.DatiModificabili by position. Blanks are filled here: a blank
        /// property takes the with-VAT default, a null date takes the wizard date, and a blank
        /// class takes the without-VAT class.
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, ResultEntity resultEntity)
        {
            StringBuilder sbSql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // DataDocumentoInput is renamed DataDocumento so that the column fits the
            // editable-data type.
            sbSql.Append("SELECT IdDocRelationInfo, IdAnagrafica, Proprieta, ClasseNumerazione, DataDocumentoInput AS DataDocumento ");
            sbSql.AppendFormat("FROM {0} TS ", tempTable);
            sbSql.Append("ORDER BY IdDocRelationInfo");
            List<GenerazioneOrdiniFatturazionePreventiviDatiModificabili> retValue = db.ExecuteRead<List<GenerazioneOrdiniFatturazionePreventiviDatiModificabili>>(sbSql.ToString());

            foreach (GenerazioneOrdiniFatturazionePreventiviDatiModificabili rigaModificabile in retValue)
            {
                if (string.IsNullOrWhiteSpace(rigaModificabile.Proprieta) == true)
                {
                    rigaModificabile.Proprieta = Entity.ProprietaOrdineFatturazioneIvato;
                }
                if (DBHelper.IsNullDate(rigaModificabile.DataDocumento))
                {
                    rigaModificabile.DataDocumento = Entity.DataDocumento;
                }
                if (string.IsNullOrWhiteSpace(rigaModificabile.ClasseNumerazione))
                {
                    rigaModificabile.ClasseNumerazione = Entity.ClasseNumerazioneNonIvato;
                }
            }

            resultEntity.Data.Add("DatiCreazioneDocumentoGenerazioneOrdiniFatturazionePreventivi", SerializeHelper.DataContractSerialize(retValue, false));
        }

        /// <summary>
        /// Creates the empty simulation pair. The head table copies its customer columns from the
        /// quote master temp table. The row table copies its column types from ATTDocRighe, and
        /// both tables gain extra cast columns. WHERE 0 = 1 keeps both empty. They are linked on
        /// IdDocRelationInfo, and the same empty parameter set is passed for both queries.
        /// </summary>
        private TempTable1N CreaStrutturaSimulazione()
        {
            StringBuilder sbqlMaster = new StringBuilder();
            StringBuilder sbqlSlave = new StringBuilder();

            sbqlMaster.AppendFormat("SELECT IdDocRelationInfo = CAST(0 As Int), RagioneSociale, TM.IdAnagrafica, ");
            sbqlMaster.Append("CAST('' As varchar(4)) As CodDivisa, CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, CAST('' As varchar(10)) As Proprieta, ");
            sbqlMaster.Append("IdDoc = CAST(0 As int), CodCausaleAnaCom = CAST('' As varchar(20)), ");
            sbqlMaster.Append("CodCommessa = CAST('' As varchar(20)), CodPagamento = CAST('' As varchar(10)), Isnull(PreventivoIvato, 0) AS PreventivoIvato, ");
            sbqlMaster.Append("Note = CAST('' As varchar(max)) ");
            sbqlMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbqlMaster.Append("FROM " + Entity.TabellaPreventivi.Master.TableName + " TM ");
            sbqlMaster.Append("WHERE 0 = 1");

            sbqlSlave.Append("SELECT CAST(0 As Int) As IdRigaElaborazione, R.IdDoc, R.IdRiga, CAST(0 As Int) As IdRigaPianoFatt, NrRiga, CAST(0 As Int) As IdDocRelationInfo, TipoRiga, R.CodArt, R.Descrizione, ");
            sbqlSlave.Append("CodUnMis, Qta, QtaBase, FattoreConversione, ValoreUnitario, Imponibile, ");
            sbqlSlave.Append("DataPresConsegnaRichiesta As DataPresuntaConsegna, CodCommessa, CodSottocommessa, ");
            sbqlSlave.Append("CodIva, CodConto ");
            sbqlSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbqlSlave.Append("FROM ATTDocRighe R ");
            sbqlSlave.Append("WHERE 0 = 1 ");

            DataParameters parameters = new DataParameters();
            return CreateTempTable1N<TestaSimulazioneOrdineFatturazionePreventivi, RigaSimulazioneOrdineFatturazionePreventivi>
                ("Simulazione", sbqlMaster.ToString(), parameters, sbqlSlave.ToString(), parameters,
                new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int), true);
        }

        /// <summary>
        /// Writes one selected billing-plan row as a simulated order row. IdPreventivo becomes
        /// IdDoc and CodServizio becomes the article. The row number is used both as
        /// IdRigaElaborazione and as NrRiga. Since the quantity is always 1, Imponibile gets the
        /// same value as ValoreUnitario. The unit of measure is left empty. The method is virtual,
        /// so derived engines can change the mapping.
        /// </summary>
        protected virtual void InserisciRigaOrdineFatturazione(DataRow dr, int idDocRelationInfo, int idRiga, string tableName)
        {
            StringBuilder sbSql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(dr, "IdPreventivo")));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, DataTableHelper.GetField<int>(dr, "IdRiga")));
            parameters.Add(new DataParameter("@IdRigaPianoFatt", DataType.Int, DataTableHelper.GetField<int>(dr, "IdRigaPianoFatt")));
            parameters.Add(new DataParameter("@IdRigaEleaborazione", DataType.Int, idRiga));
            // The expected billing date of the plan row becomes the presumed delivery date of the
            // order row.
            parameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, DataTableHelper.GetField<DateTime>(dr, "DataPrevistaFatturazione")));
            parameters.Add(new DataParameter("@TipoRiga", DataType.Int, DataTableHelper.GetField<int>(dr, "TipoRiga")));
            parameters.Add(new DataParameter("@CodArt", DataType.String, DataTableHelper.GetField<string>(dr, "CodServizio")));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, DataTableHelper.GetField<string>(dr, "Descrizione")));
            parameters.Add(new DataParameter("@Qta", DataType.Decimal, DataTableHelper.GetField<decimal>(dr, "QtaEvadibile")));
            parameters.Add(new DataParameter("@ValoreUnitario", DataType.Decimal, DataTableHelper.GetField<decimal>(dr, "ValoreUnitario")));
            parameters.Add(new DataParameter("@CodUnMis", DataType.String, string.Empty));
            parameters.Add(new DataParameter("@CodIva", DataType.String, DataTableHelper.GetField<string>(dr, "CodIva")));
            parameters.Add(new DataParameter("@Imponibile", DataType.Decimal, DataTableHelper.GetField<decimal>(dr, "ValoreUnitario")));
            parameters.Add(new DataParameter("@CodCommessa", DataType.String, DataTableHelper.GetField<string>(dr, "CodCommessa")));
            parameters.Add(new DataParameter("@CodSottoCommessa", DataType.String, DataTableHelper.GetField<string>(dr, "CodSottoCommessa")));

            sbSql.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, IdRigaElaborazione, IdDoc, IdRiga, IdRigaPianoFatt, NrRiga, TipoRiga, CodArt, CodIva, Descrizione, CodUnMis, Qta, ValoreUnitario, Imponibile, DataPresuntaConsegna, CodCommessa, CodSottoCommessa) ", tableName);
            sbSql.Append("VALUES (@IdDocRelationInfo, @IdRigaEleaborazione, @IdDoc, @IdRiga, @IdRigaPianoFatt, @IdRigaEleaborazione, @TipoRiga, @CodArt, @CodIva, @Descrizione, @CodUnMis, @Qta, @ValoreUnitario, @Imponibile, @DataPresuntaConsegna, @CodCommessa, @CodSottoCommessa) ");

            db.ExecuteCommand(sbSql.ToString(), parameters);
        }

        /// <summary>
        /// Inserts the simulated heads, one per quote and payment code among the selected plan
        /// rows, and numbers them with ROW_NUMBER. For example, two quotes for one customer, one of
        /// them with rows under two payment codes, give heads 1, 2 and 3.
        /// ElaboraRigheOrdineFatturazione gives rows the same numbers by counting break groups, so
        /// both orderings must keep customer name, then quote, then payment code.
        /// </summary>
        private void InserisciTestaOrdineFatturazione(string classeNumerazione, string proprieta, DateTime dataDocumento, string tableName)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@ClasseNumerazione", DataType.String, Entity.ClasseNumerazioneNonIvato));
            // Every head starts with the wizard's document date and the base currency of the
            // current user context.
            parameters.Add(new DataParameter("@DataDocumentoInput", DataType.Date, Entity.DataDocumento));
            parameters.Add(new DataParameter("@CodDivisa", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));

            string sbSql = string.Format(@"INSERT INTO {0} (IdDocRelationInfo, RagioneSociale, IdAnagrafica, CodDivisa, DataDocumentoInput, Proprieta, 
                                                          CodCausaleAnaCom, CodCommessa, CodPagamento, PreventivoIvato, ClasseNumerazione, Note)
                                        SELECT CAST(ROW_NUMBER() OVER(ORDER BY TM.RagioneSociale, TM.IdPreventivo, TS.CodPagamento) AS INT), TM.RagioneSociale, TM.IdAnagrafica, @CodDivisa, 
                                               @DataDocumentoInput, TM.CodProprieta, TM.CodCausaleRicavo, TM.CodCommessa, TS.CodPagamento, TM.PreventivoIvato, 
                                               TM.CodClasseOrdineFatturazione, TM.Note
                                        FROM {1} TM 
                                        INNER JOIN {2} TS ON TM.IdPreventivo = TS.IdPreventivo
                                        WHERE TS.IsSelected <> 0
                                        GROUP BY TM.IdPreventivo, TM.IdAnagrafica, TM.RagioneSociale, TS.CodPagamento, TM.CodCausaleRicavo, TM.CodCommessa, 
                                                TM.PreventivoIvato, TM.CodProprieta,TM.CodClasseOrdineFatturazione, TM.Note 
                                        ORDER BY TM.RagioneSociale", tableName, Entity.TabellaPreventivi.Master.TableName, Entity.TabellaPreventivi.Slave.TableName);
            db.ExecuteCommand(sbSql, parameters);

            // The parameter collection is extended and reused by the four updates below. Null
            // defaults are sent as empty strings.
            parameters.Add(new DataParameter("@ProprietaNonIvato", DataType.String, Entity.ProprietaOrdineFatturazioneNonIvato ?? string.Empty));
            parameters.Add(new DataParameter("@ProprietaIvato", DataType.String, Entity.ProprietaOrdineFatturazioneIvato ?? string.Empty));
            parameters.Add(new DataParameter("@ClasseNumerazioneNonIvato", DataType.String, Entity.ClasseNumerazioneNonIvato ?? string.Empty));
            parameters.Add(new DataParameter("@ClasseNumerazioneIvato", DataType.String, Entity.ClasseNumerazioneIvato ?? string.Empty));

            // Heads whose quote has no property of its own get the without-VAT or with-VAT
            // default, chosen by PreventivoIvato 0 or 1. A value copied from the quote is never
            // overwritten.
            sbSql = string.Format("UPDATE {0} SET Proprieta = @ProprietaNonIvato WHERE PreventivoIvato = 0 AND ISNULL(Proprieta, '') = ''", tableName);
            db.ExecuteCommand(sbSql, parameters);
            
            sbSql = string.Format("UPDATE {0} SET Proprieta = @ProprietaIvato WHERE PreventivoIvato = 1 AND ISNULL(Proprieta, '') = ''", tableName);
            db.ExecuteCommand(sbSql, parameters);

            // The same rule applies to the order class. A head whose PreventivoIvato is neither 0
            // nor 1 keeps blank values here.
            sbSql = string.Format("UPDATE {0} SET ClasseNumerazione = @ClasseNumerazioneNonIvato WHERE PreventivoIvato = 0 AND ISNULL(ClasseNumerazione, '') = ''", tableName);
            db.ExecuteCommand(sbSql, parameters);
            
            sbSql = string.Format("UPDATE {0} SET ClasseNumerazione = @ClasseNumerazioneIvato WHERE PreventivoIvato = 1 AND ISNULL(ClasseNumerazione, '') = ''", tableName);
            db.ExecuteCommand(sbSql, parameters);

        }

        /// <summary>
        /// Builds the simulation. First the empty pair is created, then the heads, then the rows
        /// and note rows numbered to match them. The filled tables go to the result together with
        /// the currency format list and the editable head data.
        /// </summary>
        private ResultEntity EseguiSimulazione()
        {
            ResultEntity resultEntity = new ResultEntity();
            TempTable1N result = CreaStrutturaSimulazione();

            InserisciTestaOrdineFatturazione(Entity.ClasseNumerazioneNonIvato, Entity.ProprietaOrdineFatturazioneIvato, Entity.DataDocumento, result.Master.TableName);

            ElaboraRigheOrdineFatturazione(result.Slave.TableName);

            Refresh(result);
            resultEntity.Data.Add(result);

            // ListaFormatInfo is the list filled by ElaboraRigheOrdineFatturazione just above, so
            // this must follow it.
            resultEntity.Data.Add("ListaFormatInfo", Entity.ListaFormatInfo);

            ImpostaDatiTrasporto(result.Master.TableName, resultEntity);

            return resultEntity;
        }

        /// <summary>
        /// Reads every selected plan row together with its quote head, sorted so that each break
        /// group is contiguous. Rottura is a DENSE_RANK, so the groups are numbered 1, 2, 3 with no
        /// gaps, in the same customer, quote and payment order as the head numbering. Each row gets
        /// quantity 1, the orderable amount as its unit value and the literal row type 2.
        /// </summary>
        private DataTable LeggiRigheSALPreventivi()
        {
            DataTable retValue = new DataTable();
            DataDB db = DataDBFactory.DBCreate();

            // In the CTE, the third column, named IdRigaPianoFatt, holds the count of selected
            // plan rows per quote row. The outer query exposes this count under that same name,
            // alongside TS.IdRigaPianoFatt.
            string sql = string.Format(@"
                                        WITH CTE (IdPreventivo, IdRiga, IdRigaPianoFatt)
                                        AS
                                        (
	                                        SELECT TS.IdPreventivo, TS.IdRiga, COUNT(TS.IdRigaPianoFatt) AS NrRighePianoFatt
	                                        FROM {1} TS
	                                        WHERE TS.IsSelected <> 0 
	                                        GROUP BY TS.IdPreventivo, TS.IdRiga
                                        )

                                        SELECT 
	                                        Rottura = CAST(DENSE_RANK() OVER(ORDER BY TM.RagioneSociale, TM.IdPreventivo, TM.IdAnagrafica, TM.RagioneSociale, TS.CodPagamento, TM.CodCausaleCosto, TM.CodCommessa) AS INT), 
	                                        IdRigaPianoFatt = CTE.IdRigaPianoFatt,
	                                        TipoRiga = 2, TS.CodServizio, TS.Descrizione, TS.DescrizioneSAL, QtaEvadibile = CAST (1 as decimal (19,8)), TS.CodPagamento, ValoreUnitario = TS.ImportoOrdinabile, TS.IdPreventivo, 
	                                        TS.IdRiga, TS.IdRigaPianoFatt, TS.DataPrevistaFatturazione, TM.NumeroPreventivo, TM.DataRegistrazione, TM.CodClasse, TM.CodCommessa, TS.CodSottoCommessa, TS.CodIva 

                                        FROM {0} TM 
                                        INNER JOIN {1} TS ON TM.IdPreventivo = TS.IdPreventivo 
                                        LEFT JOIN CTE ON CTE.IdPreventivo = TS.IdPreventivo AND CTE.IdRiga = TS.IdRiga
                                        WHERE TS.IsSelected <> 0
                                        ORDER BY Rottura, TS.IdRiga, TS.IdRigaPianoFatt", Entity.TabellaPreventivi.Master.TableName, Entity.TabellaPreventivi.Slave.TableName);

            db.ExecuteRead(retValue, sql);

            return retValue;
        }

        /// <summary>
        /// Walks the sorted rows with a control break. When Rottura changes, it closes the previous
        /// group with a reference note, starts the row numbers again at 1 and moves to the next
        /// relation id. For example, with Rottura 1, 1, 2 (no notes before plan rows), rows go to
        /// relation 1 at numbers 1 and 2, and the note goes to number 4. The third row goes to
        /// relation 2 at number 1, and its closing note goes to number 3. With no selected rows,
        /// nothing is written and ListaFormatInfo is left as it was.
        /// </summary>
        private void ElaboraRigheOrdineFatturazione(string tableName)
        {
            DataTable dt = LeggiRigheSALPreventivi();

            if (dt.Rows.Count > 0)
            {
                int rottura = DataTableHelper.GetField<int>(dt.Rows[0], "Rottura");
                int idDocRelationInfo = 1;
                int rigaDestinazione = 1;

                DataRow currentRow = dt.Rows[0];
                bool firstRow = true;

                // The format info uses the exchange for the base currency, since every simulated
                // head carries that currency.
                Cambio edi = CreaEdi(CurrentUserContext.DivisaBase(UserContext.Current));

                ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);

                int idRiga = 0;

                Entity.ListaFormatInfo = new List<FormatInfoDocumenti>();

                foreach (DataRow dr in dt.Rows)
                {
                    // The first row never triggers a break. The note is built from currentRow, the
                    // last row of the group being closed.
                    if (rottura != DataTableHelper.GetField<int>(dr, "Rottura") && firstRow == false)
                    {
                        this.InserisciRigaNota(0, (short)(++rigaDestinazione), idDocRelationInfo, currentRow, tableName, parametriAziendaConti);
                        rigaDestinazione = 1;
                        idDocRelationInfo++;

                        // Format info is added when a new relation id starts, carrying the value
                        // and unit-price formats of the base currency.
                        Entity.ListaFormatInfo.Add(new FormatInfoDocumenti(idDocRelationInfo, edi.ValutaDocumento.FormatInfoValuta, edi.ValutaDocumento.FormatInfoValoreUnitario));
                    }

                    // A descriptive note goes before the first row of a new quote row when the
                    // IdRigaPianoFatt value read from this row is greater than 1. idRiga changes
                    // only inside this branch.
                    if (idRiga != DataTableHelper.GetField<int>(dr, "IdRiga") && DataTableHelper.GetField<int>(dr, "IdRigaPianoFatt") > 1)
                    {
                        InserisciRigaNotaSAL(dr, idDocRelationInfo, rigaDestinazione, tableName);
                        rigaDestinazione++;

                        idRiga = DataTableHelper.GetField<int>(dr, "IdRiga");
                    }

                    this.InserisciRigaOrdineFatturazione(dr, idDocRelationInfo, rigaDestinazione, tableName);

                    rottura = DataTableHelper.GetField<int>(dr, "Rottura");
                    rigaDestinazione++;
                    currentRow = dr;
                    firstRow = false;
                }

                // Closes the last group with its reference note, since no break follows it.
                if (rigaDestinazione > 1)
                {
                    this.InserisciRigaNota(0, (short)(++rigaDestinazione), idDocRelationInfo, currentRow, tableName, parametriAziendaConti);
                }
            }
        }

        /// <summary>
        /// Inserts a note row with IdDoc 0, the row number used as both id and number, and the plan
        /// row's DescrizioneSAL as its text. It is virtual so derived engines can change the text.
        /// </summary>
        protected virtual void InserisciRigaNotaSAL(DataRow dr, int idDocRelationInfo, int idRiga, string tableName)
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendFormat("INSERT INTO {0} (IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, Descrizione)", tableName);
            sbSql.Append("VALUES (@idDoc, @idRiga, @nrRiga, @IdDocRelationInfo, @tipoRiga, @descrizione)");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDoc", DataType.Int, 0));
            parameters.Add(new DataParameter("@idRiga", DataType.Int, idRiga));
            parameters.Add(new DataParameter("@nrRiga", DataType.Int, idRiga));
            parameters.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            parameters.Add(new DataParameter("@tipoRiga", DataType.Int, TipoRigaDocumento.Nota));
            parameters.Add(new DataParameter("@descrizione", DataType.String, DataTableHelper.GetField<string>(dr, "DescrizioneSAL")));

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sbSql.ToString(), parameters);
        }

        /// <summary>
        /// Gets the exchange for a currency. The base currency uses the default exchange. Any other
        /// currency uses the rate at the document date when the settings allow it and that date is
        /// not null, otherwise at the registration date.
        /// </summary>
        private Cambio CreaEdi(string codDivisa)
        {
            ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);

            if (codDivisa == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                return AlbeTorCommon.GetCambio(this.AlbeTor);
            }
            else
            {
                return AlbeTorCommon.GetCambio(
                            AlbeTor,
                            codDivisa,
                            parametriAzienda.DataCambioDaDataDocumento && DBHelper.IsNullDate(Entity.DataDocumento) == false ? Entity.DataDocumento : Entity.DataRegistrazione);
            }
        }

        /// <summary>
        /// Builds the insert for a reference note and lets CreaRigaNota fill the parameters. The
        /// reference takes the quote's number, registration date and class. riferimentoNumerazione
        /// is passed as false, so no yearly class description is looked up.
        /// </summary>
        protected virtual void InserisciRigaNota(int idDocumento, short numeroRiga, int idDocRelationInfo, DataRow dr, string tempTable, ParametriAziendaConti parametriAziendaConti)
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendFormat("INSERT INTO {0} (IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, Descrizione)", tempTable);
            sbSql.Append("VALUES (@idDoc, @idRiga, @nrRiga, @IdDocRelationInfo, @tipoRiga, @descrizione)");

            CreaRigaNota(idDocumento, numeroRiga, idDocRelationInfo, DataTableHelper.GetField<string>(dr, "NumeroPreventivo"), DataTableHelper.GetField<DateTime>(dr, "DataRegistrazione"), sbSql, DataTableHelper.GetField<string>(dr, "CodClasse"), false, parametriAziendaConti);
        }

        private void CreaRigaNota(int idDocumento, short numeroRiga, int idDocRelationInfo, string numeroDocumento, DateTime dataDocumento, StringBuilder sql, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti)
        {
            string riferimentoAnno = string.Empty;

            string riferimento = string.Empty;

            if (riferimentoNumerazione)
            {
                riferimentoAnno = LeggiRiferimentoNumerazione(classeNumerazione, dataDocumento.Year);
            }

            if (string.IsNullOrWhiteSpace(riferimentoAnno) == false)
            {
                riferimento = UtilityGestionale.ComponiRiferimentoDocumento(
                                TipologiaDocumento.AttivitaServizi,
                                numeroDocumento,
                                dataDocumento,
                                classeNumerazione,
                                riferimentoAnno,
                                parametriAziendaConti.CodiceNumerazioneInRiferimento,
                                parametriAziendaConti.DataDocumentoInRiferimento);
            }
            else
            {
                riferimento = UtilityGestionale.ComponiRiferimentoDocumento(
                                TipologiaDocumento.AttivitaServizi,
                                numeroDocumento,
                                dataDocumento,
                                classeNumerazione,
                                parametriAziendaConti.CodiceNumerazioneInRiferimento,
                                parametriAziendaConti.DataDocumentoInRiferimento);
            }

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@idRiga", DataType.Int, numeroRiga));
            parameters.Add(new DataParameter("@nrRiga", DataType.Int, numeroRiga));
            parameters.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            parameters.Add(new DataParameter("@tipoRiga", DataType.Int, TipoRigaDocumento.Nota));
            parameters.Add(new DataParameter("@descrizione", DataType.String, riferimento));

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Returns the Descrizione of the first row for the class and year, or an empty string when
        /// there is none, which makes CreaRigaNota use the reference without it.
        /// </summary>
        private string LeggiRiferimentoNumerazione(string classeNumerazione, int anno)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sbSql = new StringBuilder();
            DataParameters parameters = new DataParameters();

            sbSql.Append("SELECT Descrizione ");
            sbSql.Append("FROM ");
            sbSql.Append("ANAClassiPreventiviPerCommessa ");
            sbSql.Append("WHERE CodClasse = @ClasseNumerazione ");
            sbSql.Append("AND Anno = @Anno ");

            parameters.Add(new DataParameter("@ClasseNumerazione", DataType.String, classeNumerazione));
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));

            DataTable tableDescrizioneAnno = new DataTable();
            db.ExecuteRead(tableDescrizioneAnno, sbSql.ToString(), parameters);

            var retValue = string.Empty;

            if (tableDescrizioneAnno.Rows.Count > 0)
            {
                retValue = DataTableHelper.GetField<string>(tableDescrizioneAnno.Rows[0], "Descrizione");
            }

            return retValue;
        }

        /// <summary>
        /// Moves a start date forward by whole renewal periods up to the application date. The base
        /// date is the validity start when set, otherwise January 1 of the start year when the
        /// contract expires at year end, otherwise the start date itself. With a base day of 15, an
        /// application day of 10, months 14 apart and a period of 6, unoMenu is -1, so (14 - 1) / 6
        /// = 2 by integer division and the result is the base plus 12 months.
        /// </summary>
        private DateTime CalcolaDataDecorrenza(TipologiaContratto tipologiaContratto, DateTime dataDecorrenza, DateTime dataInizioValidita)
        {
            DateTime dataAppo;
            DateTime appoApplicazione = UserContext.Current.DataApplicazione.Date;
            int unoMenu = 0;
            int diMesi = 0;

            if (!DBHelper.IsNullDate(dataInizioValidita))
            {
                dataAppo = dataInizioValidita;
            }
            else if (tipologiaContratto.Scadenza3112)
            {
                dataAppo = new DateTime(dataDecorrenza.Year, 1, 1);
            }
            else
            {
                dataAppo = dataDecorrenza;
            }

            // A base date on or after the application date keeps diMesi at 0 and is returned
            // unchanged. So is one with less than a full period elapsed. A PeriodicitaRinnovo of
            // zero throws DivideByZeroException here when the base date lies before the
            // application date.
            if (dataAppo < appoApplicazione)
            {
                if (appoApplicazione.Day >= dataAppo.Day)
                {
                    unoMenu = 0;
                }
                else
                {
                    unoMenu = -1;
                }

                diMesi = Convert.ToInt32(((appoApplicazione.Year - dataAppo.Year) * 12 + appoApplicazione.Month - dataAppo.Month + unoMenu) / tipologiaContratto.PeriodicitaRinnovo);
            }

            if (diMesi == 0)
            {
                return dataAppo;
            }

            return dataAppo.AddMonths(diMesi * tipologiaContratto.PeriodicitaRinnovo);
        }

        #endregion

        #region Refresh Tabella Preventivi
        /// <summary>
        /// Loads the quotes and their billing-plan rows into the TabellaPreventivi master/detail
        /// pair. It runs ANAGenerazioneOrdiniFatturazionePreventivi with the settings-page
        /// parameters, linking master and detail on IdPreventivo. Masters are sorted by
        /// registration date and number, and details by row and plan row. An empty master adds an
        /// error and sends the wizard back to "Impostazioni".
        /// </summary>
        private ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            ResultEntity resultEntity = new ResultEntity();

            DataParameters parameters = entity.GetDataParameters(currentState);

            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // CodBetween turns the from/to article codes into range bounds. Its first two items
            // are passed only when it returns any.
            var listaArticoli = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            if (listaArticoli.Count > 0)
            {
                parameters.Add(new DataParameter("@ArticoloDa", DataType.String, listaArticoli[0]));
                parameters.Add(new DataParameter("@ArticoloA", DataType.String, listaArticoli[1]));
            }

            // Same conversion for the quote number range, checked against NumeroPreventivo in
            // ANAPreventiviCommessa.
            var listaPreventivi = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NumeroPreventivoDa, Entity.NumeroPreventivoA, Entity.GetStringLenFromAttribute("NumeroPreventivoDa"), true, "ANAPreventiviCommessa", "NumeroPreventivo");

            if (listaPreventivi.Count > 0)
            {
                parameters.Add(new DataParameter("@NumeroPreventivoDa", DataType.String, listaPreventivi[0]));
                parameters.Add(new DataParameter("@NumeroPreventivoA", DataType.String, listaPreventivi[1]));
            }

            PropertyRelation relation = new PropertyRelation("IdPreventivo", "IdPreventivo", DataType.Int);

            var tabellaPreventivi = CreateTempTable1NSP<TestaPreventivoGenerazioneOrdiniFatturazionePreventivi, RigaPianoFatturazionePreventivoGenerazioneOrdiniFatturazionePreventivi>("TabellaPreventivi", "ANAGenerazioneOrdiniFatturazionePreventivi", parameters, relation, "DataRegistrazione, NumeroPreventivo", "IdRiga, NRRigaPianoFatt");

            resultEntity.Data.Add(tabellaPreventivi);

            if (tabellaPreventivi.Master.IsEmpty)
            {
                // The result carries an error message together with the CurrentState key set to
                // "Impostazioni", so the settings page is shown again.
                resultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
                resultEntity.Data.Add("CurrentState", "Impostazioni");
            }

            return resultEntity;
        }

        #endregion

        #region Check Errori


        /// <summary>
        /// Counts the selected plan rows in the quote detail temp table. Zero selected rows, or no
        /// row returned by the query, gives the blocking error.
        /// </summary>
        private MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();

            StringBuilder table = new StringBuilder();
            table.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
            table.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaPreventivi.Slave.TableName);

            // Potrei usare un var scalare ma la tabella rende più gentile il codice
            db.ExecuteRead(dt, table.ToString());
            if (dt.Rows.Count > 0)
            {
                if (DataTableHelper.GetField<int>(dt.Rows[0], "TotSelect") <= 0)
                {
                    return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);
            }
        }

        /// <summary>
        /// Counts the selected plan rows whose orderable amount is zero. Any such row gives an
        /// error, because that amount becomes the unit value of the generated order row. No row
        /// returned by the query is treated as an error too.
        /// </summary>
        private MessageItem CheckQtaEvadibile(AbstractWizardEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();

            StringBuilder table = new StringBuilder();
            table.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
            table.AppendFormat("FROM {0} WHERE IsSelected <> 0 AND ImportoOrdinabile = 0", Entity.TabellaPreventivi.Slave.TableName);

            // Potrei usare un var scalare ma la tabella rende più gentile il codice
            db.ExecuteRead(dt, table.ToString());
            if (dt.Rows.Count > 0)
            {
                if (DataTableHelper.GetField<int>(dt.Rows[0], "TotSelect") > 0)
                {
                    return new MessageItem("Sono presenti righe selezionate in cui l'Importo Ordinabile è uguale a 0", -1, MessageType.Error);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return new MessageItem("Sono presenti righe selezionate in cui l'Importo Ordinabile è uguale a 0", -1, MessageType.Error);
            }
        }
        #endregion
    }
}
