/*
 * Drives a multi-step wizard that loads production-order phases matching the user's filters and
 * advances the selected ones in bulk. Filtering runs the stored procedure PRDAvanzamentoFasi with
 * range parameters built from the entity's from/to fields, and puts the candidate phases into the
 * temp table FasiDaAvanzare. Esito then passes each selected row through a fresh
 * AvanzamentoFasiEngine. Unless the wizard is in control-list mode, it saves each row in its own
 * transaction. Outcomes go into a positive temp table and a master/detail negative temp table,
 * which are returned in a ResultEntity. State is shared through mEntity and mResultEntity, and
 * each To*State method replaces mResultEntity first, so helpers that write to mResultEntity must
 * run after that reset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Moves through the wizard states "Filtri", "Impostazioni", "Selezione", "ListaControllo" and
    /// "Esito". Each transition override decides its work by CurrentState and returns the
    /// ResultEntity shown for the next step.
    /// </summary>
    public class AvanzamentoMultiploFasiEngine : WizardEngineBase
    {
        /// <summary>
        /// Result of the current transition. EseguiRefresh, CheckPresenzaRighe and
        /// EseguiToLastStateSimulazione add messages and data to whichever instance is current, so
        /// they depend on the caller having created it.
        /// </summary>
        protected ResultEntity mResultEntity;

        /// <summary>
        /// Stored-procedure parameters for the current refresh. EseguiRefresh takes them from the
        /// entity for the current state, then SetParametriRefresh appends the range bounds, so it
        /// must be set before SetParametriRefresh runs.
        /// </summary>
        protected DataParameters mParameters;

        /// <summary>
        /// Typed view of the base entity. The 'as' cast yields null for any other entity type, so
        /// every member below assumes the wizard holds an AvanzamentoMultiploFasiEntity.
        /// </summary>
        protected AvanzamentoMultiploFasiEntity Entity
        {
            get { return this.mEntity as AvanzamentoMultiploFasiEntity; }
        }

        /// <summary>
        /// Protected, so instances are built through a derived type. itemName goes to the base and
        /// later labels the timing entries written by EseguiToLastStateSimulazione.
        /// </summary>
        protected AvanzamentoMultiploFasiEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// After the base read, sets defaults: no analytic split, production-order filter on, and a
        /// registration range covering the whole month of the application date. For example, an
        /// application date of 14 March gives 1 March to 31 March. Company parameters are then
        /// copied onto the entity.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();

            this.Entity.TipoRipartoCausaleAnalitica = Enum.TipoRipartoAnalitico.Nessuno;
            this.Entity.OrdiniProduzioneFiltro = true;

            this.Entity.DataRegistrazioneDa = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
            this.Entity.DataRegistrazioneA = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);

            this.LeggiParametri();

            return this.Entity;
        }

        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // The selection is checked only when leaving "Selezione" forward or jumping to the
            // end. Other states and backward moves add no messages here.
            if (this.mEntity.CurrentState == "Selezione")
            {
                if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                {
                    this.CheckSelezione(messageList);
                }
            }
        }

        /// <summary>
        /// Returns to the start. From "Esito" it returns the current phase table flagged
        /// DaRicalcolare = true, so the next forward step from "Filtri" reruns the procedure. From
        /// other states it refreshes and returns the table as it is. With no table loaded, the
        /// result is empty.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            this.mResultEntity = new ResultEntity();

            if (this.mEntity.CurrentState == "Esito")
            {
                DataDBFactory.DBCreate();

                if (this.Entity.FasiDaAvanzare != null)
                {
                    this.mResultEntity.Data.Add(this.Entity.FasiDaAvanzare);

                    this.mResultEntity.Data.Add("DaRicalcolare", true);
                }
            }
            else
            {
                if (this.Entity.FasiDaAvanzare != null)
                {
                    Refresh(this.Entity.FasiDaAvanzare);
                    this.mResultEntity.Data.Add(this.Entity.FasiDaAvanzare);
                }
            }

            return this.mResultEntity;
        }

        /// <summary>
        /// Jumps to the end. From "Filtri" or "Impostazioni" it reloads the phases, selects all of
        /// them and runs Esito straight away, skipping "Selezione". From "Selezione" or
        /// "ListaControllo" it runs a real advancement with ListaControllo cleared.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            this.mResultEntity = new ResultEntity();

            switch (this.Entity.CurrentState)
            {
                case "Filtri":
                case "Impostazioni":
                    // EseguiRefresh fills mResultEntity and returns that same instance, so the
                    // DaRicalcolare flag below lands in the same result.
                    this.mResultEntity = this.EseguiRefresh(this.Entity.CurrentState, this.Entity);

                    this.mResultEntity.Data.Add("DaRicalcolare", false);

                    // An empty procedure result has already added an error and a return to
                    // "Filtri". Stopping here avoids selecting and advancing nothing.
                    if (this.mResultEntity.MessageList.HasErrors)
                    {
                        return this.mResultEntity;
                    }

                    // Order matters: rows must be marked IsSelected before Esito reads them with
                    // WHERE IsSelected <> 0.
                    this.SelezionaFasiDaAvanzare();
                    this.EseguiToLastStateSimulazione();
                    break;
                case "Selezione":
                    // With ListaControllo false, Esito saves every validated phase to the
                    // database.
                    this.Entity.ListaControllo = false;
                    this.mResultEntity = this.Esito();
                    break;
                case "ListaControllo":
                    this.Entity.ListaControllo = false;
                    this.mResultEntity = this.Esito();
                    break;
            }

            return this.mResultEntity;
        }

        /// <summary>
        /// Moves forward. From "Filtri", phases are reloaded only when DaRicalcolare is set;
        /// otherwise the loaded table is only checked for at least one row. From "Selezione", a dry
        /// run validates the selected phases without saving. From "ListaControllo", the phases are
        /// actually advanced.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            this.mResultEntity = new ResultEntity();

            switch (this.Entity.CurrentState)
            {
                case "Filtri":
                    if (this.Entity.DaRicalcolare)
                    {
                        this.mResultEntity = this.EseguiRefresh(this.Entity.CurrentState, this.Entity);
                        this.mResultEntity.Data.Add("DaRicalcolare", false);
                    }
                    else
                    {
                        // Reads FasiDaAvanzare.TableName, so this branch expects the phase table
                        // to have been loaded by an earlier refresh.
                        this.CheckPresenzaRighe(this.mResultEntity, this.Entity.FasiDaAvanzare.TableName);
                        break;
                    }
                    break;
                case "Selezione":
                    // Control-list mode: Esito sorts each selected row into the positive or
                    // negative outcome, but never calls ExecuteUpdate.
                    this.Entity.ListaControllo = true;
                    this.mResultEntity = this.Esito();
                    break;
                case "ListaControllo":
                    this.Entity.ListaControllo = false;
                    this.mResultEntity = this.Esito();
                    break;
            }

            return this.mResultEntity;
        }

        /// <summary>
        /// Going back does no recalculation and returns an empty result.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Rebuilds the candidate phase table. The state's parameters plus the ranges from
        /// SetParametriRefresh feed PRDAvanzamentoFasi into a new temp table keyed by NrRiga. Any
        /// earlier table is dropped first, so repeated refreshes do not pile up tables. Output goes
        /// into mResultEntity, which the caller must already have reset.
        /// </summary>
        protected ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            this.mParameters = entity.GetDataParameters(currentState);

            this.SetParametriRefresh();

            if (this.Entity.FasiDaAvanzare != null)
            {
                this.DropTempTable(this.Entity.FasiDaAvanzare);
            }

            this.Entity.FasiDaAvanzare = this.CreateTempTableSP<RigaSelezioneFasi>("FasiDaAvanzare", "PRDAvanzamentoFasi", this.mParameters, "NrRiga");

            // An empty result becomes an error plus a request to go back to "Filtri". The empty
            // table is still refreshed and added to the result below.
            if (this.Entity.FasiDaAvanzare.IsEmpty)
            {
                this.mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
                this.mResultEntity.Data.Add("CurrentState", "Filtri");
            }

            this.Refresh(this.Entity.FasiDaAvanzare);

            this.mResultEntity.Data.Add(this.Entity.FasiDaAvanzare);

            return this.mResultEntity;
        }

        /// <summary>
        /// Selects every loaded phase in one set-based update. QtaDaAvanzare becomes QtaDaLavorare
        /// when the row's advancement reason has UtilizzaQtaLavorata = 1, and 0 otherwise. For
        /// example, a row with 40 still to process gets 40 or 0. With the LEFT JOIN, a row whose
        /// reason has no match in PRDCausaliFeedBack gets a null flag, so the CASE gives 0.
        /// </summary>
        protected virtual void SelezionaFasiDaAvanzare()
        {
            DataDB dbLettura = DataDBFactory.DBCreate();
            var sbCmd = new StringBuilder();

            sbCmd.Append("UPDATE T ");
            sbCmd.Append("SET IsSelected = 1, QtaDaAvanzare = CASE WHEN C.UtilizzaQtaLavorata = 1 THEN QtaDaLavorare ELSE 0 END ");
            sbCmd.AppendFormat("FROM {0} T ", this.Entity.FasiDaAvanzare.TableName);
            sbCmd.Append("LEFT JOIN PRDCausaliFeedBack C ON T.CodCausaleAvanzamento = C.CodCausale ");
            dbLettura.ExecuteCommand(sbCmd.ToString());
        }

        /// <summary>
        /// Runs Esito only if no errors have been collected yet, and times it under "Esito".
        /// Esito's result replaces mResultEntity, so the caller returns the outcome tables rather
        /// than the phase table and DaRicalcolare flag added earlier.
        /// </summary>
        protected virtual void EseguiToLastStateSimulazione()
        {
            long nId = Logger.StartTime("Simulazione", this.mItemName);
            Logger.StopTime(nId);

            if (!this.mResultEntity.MessageList.HasErrors)
            {
                long nIdEsito = Logger.StartTime("Esito", this.mItemName);
                this.mResultEntity = this.Esito();
                Logger.StopTime(nIdEsito);
            }
        }

        /// <summary>
        /// Processes every selected phase and records each outcome. For each row, a new
        /// single-phase engine is read, its entity is filled from the row through
        /// AvanzamentoFasiPrepare, and it is checked. A validated row is saved, unless in
        /// control-list mode, and written to the positive table. A failed check or a failed save
        /// writes the row and its messages to the negative tables. A failing row does not stop the
        /// loop.
        /// </summary>
        protected ResultEntity Esito()
        {
            var dbScrittura = DataDBFactory.DBCreate();
            var resultEntity = new ResultEntity();
            var commandTextAs = new StringBuilder();

            TempTable esitoPositivo = this.Entity.EsitoPositivo;
            TempTable1N esitoNegativo = this.Entity.EsitoNegativo;

            // A null negative table is taken to mean neither table exists yet, so both are
            // created. Otherwise both are emptied, so only this run's outcomes remain.
            if (esitoNegativo == null)
            {
                esitoPositivo = this.CreaTabelleEsitoPositivo();
                esitoNegativo = this.CreaTabelleEsitoNegativo();
            }
            else
            {
                this.SvuotaTabelleEsito(esitoPositivo, esitoNegativo);
            }

            commandTextAs.Clear();
            commandTextAs.Append("SELECT * ");
            commandTextAs.AppendFormat("FROM {0} ", this.Entity.FasiDaAvanzare.TableName);
            commandTextAs.Append("WHERE IsSelected <> 0");

            // Selected rows are read once before the loop. Changes made to the phase table while
            // the loop runs are not seen.
            var listaFasi = dbScrittura.ExecuteRead<List<RigaSelezioneFasi>>(commandTextAs.ToString());

            foreach (var rigaFase in listaFasi)
            {
                // A new engine and entity per row keep the data of one phase out of the next.
                var avanzamentoFasiEngine = this.CreateEngine<AvanzamentoFasiEngine>("AvanzamentoFasi");

                avanzamentoFasiEngine.LinkedEngineName = "Fase avanzata da Avanzamento Multiplo Fasi";

                AvanzamentoFasiEntity avanzamentoFaseTestataEntity = avanzamentoFasiEngine.ExecuteRead<AvanzamentoFasiEntity>();

                AvanzamentoFasiPrepare dataLayer = this.CreateDataLayer<AvanzamentoFasiPrepare>("AvanzamentoFasiPrepare");

                // Maps the selection row onto the single-phase parameters. IdDocumentoLink and
                // IdRigaLink identify the production order and its processing line, and
                // QtaDaAvanzare becomes the processed quantity.
                AvanzamentoFasiParamEntity paramEntity = new AvanzamentoFasiParamEntity();
                paramEntity.CodCausaleAvanzamento = rigaFase.CodCausaleAvanzamento;
                paramEntity.IdDocOrdineProduzione = rigaFase.IdDocumentoLink;
                paramEntity.IdRigaLavorazioneOrdineProduzione = rigaFase.IdRigaLink;
                paramEntity.CodCentroLavoro = rigaFase.CentroDiLavoro;
                paramEntity.CodLavorazione = rigaFase.Fase;
                paramEntity.CodMacchina = rigaFase.Macchina;
                paramEntity.CodOperaio = rigaFase.Operaio;
                paramEntity.DataRegistrazione = rigaFase.DataRegistrazione;
                paramEntity.QuantitaLavorata = rigaFase.QtaDaAvanzare;
                paramEntity.TempoLavorazione = rigaFase.TempoLavorazione;
                paramEntity.TipoLavorazione = rigaFase.TipoRiga;

                dataLayer.FillOrdineProduzioneEntity(avanzamentoFaseTestataEntity, paramEntity);

                // In control-list mode warnings are always kept on, so they appear in the report.
                // On a real run they are switched off unless WarningBloccanti is set.
                if (this.Entity.ListaControllo)
                {
                    avanzamentoFaseTestataEntity.WarningOff = false;
                }
                else
                {
                    avanzamentoFaseTestataEntity.WarningOff = !this.Entity.WarningBloccanti;
                }



                // The check messages are kept even for a validated row, so a failed save can
                // report them together with the exception text.
                MessageList messageList = avanzamentoFasiEngine.ExecuteCheckEntity();
            
                if (avanzamentoFaseTestataEntity.IsValidated)
                {
                    if (!this.Entity.ListaControllo)
                    {
                        // Each row gets its own open, transaction and close on the same
                        // dbScrittura. A failure rolls back only that row; rows already committed
                        // stay saved.
                        try
                        {
                            dbScrittura.Open();
                            dbScrittura.BeginTransaction();

                            avanzamentoFasiEngine.ExecuteUpdate(dbScrittura);

                            dbScrittura.CommitTransaction();

                            // The positive row is written only after the commit, carrying the
                            // IdFeedback produced by the update.
                            this.RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, rigaFase, avanzamentoFaseTestataEntity.IdFeedback);
                        }
                        catch (Exception ex)
                        {
                            // Rollback happens only if a transaction is active, because the
                            // exception may come from Open or BeginTransaction before one exists.
                            if (dbScrittura.IsTranctionActive)
                            {
                                dbScrittura.RollbackTransaction();
                            }

                            // The exception text is added after the check messages, as the
                            // argument of a bare "{0}" template.
                            MessageItem messageItem = new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message });
                            messageList.Add(messageItem);
                            this.RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, rigaFase, messageList);
                        }
                        finally
                        {
                            dbScrittura.Close();
                        }
                    }
                    else
                    {
                        // A dry-run success is recorded with IdFeedback 0, because nothing was
                        // saved.
                        this.RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, rigaFase, 0);
                    }
                }
                else
                {
                    this.RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, rigaFase, messageList);
                }
            }

            // Both outcome tables are refreshed and returned, even when one of them stayed empty.
            this.Refresh(esitoPositivo);
            this.Refresh(esitoNegativo);

            resultEntity.Data.Add(esitoPositivo);
            resultEntity.Data.Add(esitoNegativo);

            return resultEntity;
        }

        /// <summary>
        /// Validates the selected rows before leaving "Selezione", adding one error per failed rule
        /// per row, so one row can produce several messages. The rules are: a reason code is
        /// required; the quantity must be positive when the reason uses processed quantity; a
        /// machine is required when machine times or costs are tracked; personnel is required when
        /// labour times or costs are tracked. For example, row 3 with no reason and TempiLav set
        /// but no machine gives two messages citing 3.
        /// </summary>
        protected void CheckSelezione(MessageList messages)
        {
            DataDB dbMaster = DataDBFactory.DBCreate();
            var commandTextAs = new StringBuilder();

            commandTextAs.Clear();
            commandTextAs.Append("SELECT * ");
            commandTextAs.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", this.Entity.FasiDaAvanzare.TableName);

            List<RigaSelezioneFasi> lista = dbMaster.ExecuteRead<List<RigaSelezioneFasi>>(commandTextAs.ToString());

            if (lista.Count > 0)
            {
                foreach (var riga in lista)
                {

                    if (string.IsNullOrWhiteSpace(riga.CodCausaleAvanzamento))
                    {
                        messages.Add(new MessageItem("Non è possibile procedere, Causale di Avanzamento mancante alla riga {0}", -1, MessageType.Error, new string[] { riga.NrRiga.ToString() }));
                    }
                    // Only reasons that use processed quantity need a quantity. Zero or a negative
                    // value blocks, so QtaDaAvanzare = 0 with UtilizzaQtaLavorata set is refused.
                    if (riga.UtilizzaQtaLavorata && riga.QtaDaAvanzare <= 0)
                    {
                        messages.Add(new MessageItem("Non è possibile procedere, Quantità Da Avanzare uguale a zero alla riga {0}", -1, MessageType.Error, new string[] { riga.NrRiga.ToString() }));
                    }
                    if (riga.TempiLav || riga.CostiLav)
                    {
                        if (string.IsNullOrWhiteSpace(riga.Macchina))
                        {
                            messages.Add(new MessageItem("Non è possibile procedere, Macchina mancante alla riga {0}", -1, MessageType.Error, new string[] { riga.NrRiga.ToString() }));
                        }
                    }
                    if (riga.TempiMan || riga.CostiMan)
                    {
                        if (string.IsNullOrWhiteSpace(riga.Operaio))
                        {
                            messages.Add(new MessageItem("Non è possibile procedere, Personale mancante alla riga {0}", -1, MessageType.Error, new string[] { riga.NrRiga.ToString() }));
                        }
                    }

                }
            }
            else
            {
                // With no selected row, the rules above are skipped and this single error is
                // returned.
                messages.Add(new MessageItem("Per proseguire occorre selezionare almeno una fase da avanzare", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Reads at most one row to learn whether the table has any. If it is empty, it adds an
        /// error and a return to "Filtri". It writes to mResultEntity rather than to the result
        /// argument, so it must run after mResultEntity is set; in ToNextState they are the same
        /// instance.
        /// </summary>
        protected void CheckPresenzaRighe(ResultEntity result, string tableName)
        {
            StringBuilder commandTextMaster = new StringBuilder();

            commandTextMaster.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);

            DataDB dbMaster = DataDBFactory.DBCreate();
            System.Data.DataTable curTbl = new System.Data.DataTable();

            dbMaster.ExecuteRead(curTbl, commandTextMaster.ToString());

            if (curTbl.Rows.Count == 0)
            {
                this.mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
                this.mResultEntity.Data.Add("CurrentState", "Filtri");
            }
        }

        /// <summary>
        /// Turns each from/to pair on the entity into procedure parameters. CodBetween receives
        /// both bounds, the field length read from the "Da" property's attribute, a flag, and the
        /// table and column holding the codes. When it returns a non-empty list, element 0 is used
        /// as the lower bound and element 1 as the upper, so both must be present. An empty list
        /// means that pair is not passed at all.
        /// </summary>
        private void SetParametriRefresh()
        {
            // Gestione codici compresi tra due valori

            var utilityGestionaleDataLayer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // --------------------- Parametri in input ----------------------

            // Articolo da/a
            List<string> listaArticolo = utilityGestionaleDataLayer.CodBetween(  this.Entity.ArticoloDa
                                                                                , this.Entity.ArticoloA
                                                                                , this.Entity.GetStringLenFromAttribute("ArticoloDa")
                                                                                , true
                                                                                , "MAGAnagraficaArticoli", "CodArt");

            if (listaArticolo.Count > 0)
            {
                // The _OP suffix separates these bounds from the _IC and _MPS article ranges
                // below, which use the same article registry.
                this.mParameters.Add(new DataParameter("@ArticoloDa_OP", DataType.String, listaArticolo[0]));
                this.mParameters.Add(new DataParameter("@ArticoloA_OP", DataType.String, listaArticolo[1]));
            }

            // Rank Mat/a 
            List<string> listaNumeroDocumento = utilityGestionaleDataLayer.CodBetween(  this.Entity.NumeroDocumentoDa
                                                                                      , this.Entity.NumeroDocumentoA
                                                                                      , this.Entity.GetStringLenFromAttribute("NumeroDocumentoDa")
                                                                                      , true
                                                                                      , "PRDDocTeste", "NumeroDocumento");

            if (listaNumeroDocumento.Count > 0)
            {
                // Document-number bounds are checked against PRDDocTeste.NumeroDocumento.
                this.mParameters.Add(new DataParameter("@NumeroDocumentoDa_OP", DataType.String, listaNumeroDocumento[0].ToString()));
                this.mParameters.Add(new DataParameter("@NumeroDocumentoA_OP", DataType.String, listaNumeroDocumento[1].ToString()));
            }


            // Articolo da/a INPUT CLIENTE
            var ArticoloDa_IC = utilityGestionaleDataLayer.CodBetween(  this.Entity.ArticoloDa_IC
                                                                      , this.Entity.ArticoloA_IC
                                                                      , this.Entity.GetStringLenFromAttribute("ArticoloDa_IC")
                                                                      , true
                                                                      , "MAGAnagraficaArticoli", "CodArt");

            if (ArticoloDa_IC.Count > 0)
            {
                this.mParameters.Add(new DataParameter("@ArticoloDa_IC", DataType.String, ArticoloDa_IC[0]));
                this.mParameters.Add(new DataParameter("@ArticoloA_IC", DataType.String, ArticoloDa_IC[1]));
            }

            // Rank Ordine Cliente/a INPUT CLIENTE
            var NumeroDocumentoDa_IC = utilityGestionaleDataLayer.CodBetween(  this.Entity.NumeroDocumentoDa_IC
                                                                             , this.Entity.NumeroDocumentoA_IC
                                                                             , this.Entity.GetStringLenFromAttribute("NumeroDocumentoDa_IC")
                                                                             , true
                                                                             , "ATTDocTeste", "NumeroDocumento");

            // This range looks up NumeroDocumento in ATTDocTeste instead of PRDDocTeste.
            if (NumeroDocumentoDa_IC.Count > 0)
            {
                this.mParameters.Add(new DataParameter("@NumeroDocumentoDa_IC", DataType.String, NumeroDocumentoDa_IC[0]));
                this.mParameters.Add(new DataParameter("@NumeroDocumentoA_IC", DataType.String, NumeroDocumentoDa_IC[1]));
            }

            // Articolo da/a MPS
            var ArticoloDa_MPS = utilityGestionaleDataLayer.CodBetween(  this.Entity.ArticoloDa_MPS
                                                                       , this.Entity.ArticoloA_MPS
                                                                       , this.Entity.GetStringLenFromAttribute("ArticoloDa_MPS")
                                                                       , true
                                                                       , "MAGAnagraficaArticoli", "CodArt");

            if (ArticoloDa_MPS.Count > 0)
            {
                this.mParameters.Add(new DataParameter("@ArticoloDa_MPS", DataType.String, ArticoloDa_MPS[0]));
                this.mParameters.Add(new DataParameter("@ArticoloA_MPS", DataType.String, ArticoloDa_MPS[1]));
            }

            // Rank MPS/a
            var NumeroDocumentoDa_MPS = utilityGestionaleDataLayer.CodBetween(  this.Entity.NumeroDocumentoDa_MPS
                                                                              , this.Entity.NumeroDocumentoA_MPS
                                                                              , this.Entity.GetStringLenFromAttribute("NumeroDocumentoDa_MPS")
                                                                              , true
                                                                              , "PRDMPSTeste", "NumeroMPS");

            // The MPS range is checked against the NumeroMPS column of PRDMPSTeste.
            if (NumeroDocumentoDa_MPS.Count > 0)
            {
                this.mParameters.Add(new DataParameter("@NumeroDocumentoDa_MPS", DataType.String, NumeroDocumentoDa_MPS[0]));
                this.mParameters.Add(new DataParameter("@NumeroDocumentoA_MPS", DataType.String, NumeroDocumentoDa_MPS[1]));
            }

            // Fase da/a
            var listaFase = utilityGestionaleDataLayer.CodBetween(  this.Entity.FaseDa
                                                                  , this.Entity.FaseA
                                                                  , this.Entity.GetStringLenFromAttribute("FaseDa")
                                                                  , true
                                                                  , "PRDFasi", "CodFase");

            if (listaFase.Count > 0)
            {
                // Phase bounds use plain @FaseDa and @FaseA names, with no suffix.
                this.mParameters.Add(new DataParameter("@FaseDa", DataType.String, listaFase[0]));
                this.mParameters.Add(new DataParameter("@FaseA", DataType.String, listaFase[1]));
            }

            // ------------ Fine Gestione codici compresi tra due valori-------------------
        }

        /// <summary>
        /// Copies company parameters for production, warehouse and bill of materials onto the
        /// entity. AbilitaGestioneDateValidita is assigned twice, so the warehouse value is the one
        /// that remains. DeltaQtaLavorata is taken from the first production read, the other
        /// production fields from the second.
        /// </summary>
        private void LeggiParametri()
        {
            ParametriAziendaProduzione parametriAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(base.AlbeTor);
            this.Entity.AbilitaGestioneDateValidita = parametriAziendaProduzione.AbilitaGestioneDateValidita;

            ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
            this.Entity.AbilitaGestioneDateValidita = parametriAziendaMagazzino.AbilitaGestioneDateValidita;

            ParametriAziendaDistintaBase parametriAziendaDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(base.AlbeTor);
            this.Entity.GestioneRevisioni = parametriAziendaDistintaBase.GestioneRevisioni;

            ParametriAziendaProduzione parametriAziendaProduzione2 = AlbeTorCommon.GetParametriAziendaProduzione(base.AlbeTor);
            this.Entity.CausaleDefaultFasiEsterne = parametriAziendaProduzione2.CausaleDefaultFasiEsterne;
            this.Entity.CausaleDefaultFasiInterne = parametriAziendaProduzione2.CausaleDefaultFasiInterne;
            this.Entity.CausaleDefaultFasiAttrezzaggio = parametriAziendaProduzione2.CausaleDefaultFasiAttrezzaggio;
            this.Entity.CentroDiLavoroDefault = parametriAziendaProduzione2.CentroDiLavoroDefault;
            this.Entity.MacchinaDefault = parametriAziendaProduzione2.MacchinaDefault;
            this.Entity.OperaioDefault = parametriAziendaProduzione2.OperaioDefault;
            this.Entity.DeltaQtaLavorata = parametriAziendaProduzione.DeltaQtaLavorata;
        }

        /// <summary>
        /// Creates the empty positive outcome table. WHERE 0 = 1 makes SELECT ... INTO build the
        /// columns without copying any row, and the rows are added later by
        /// RiempiTabellaEsitoPositivo.
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            StringBuilder commandText = new StringBuilder();

            commandText.Append("SELECT CAST(0 AS Integer) AS IdFeedback, CAST(0 AS Integer) AS IdDocLink, REPLICATE(15, '') AS NumeroDocumento, CAST('' As DateTime) As DataRegistrazione, REPLICATE(50, '') AS Prodotto, REPLICATE(50, '') AS Fase,  CAST('' As Varchar(1024)) As Descrizione ");
            commandText.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            return this.CreateTempTable<RigaEsitoPositivoAvanzamentoFasi>("EsitoPositivo", commandText.ToString(), null, true);
        }

        /// <summary>
        /// Builds the negative outcome as an empty master/detail pair linked by IdDocLink. The
        /// master holds one row per failed phase and the detail one row per message.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder commandTextMaster = new StringBuilder();
            commandTextMaster.Append("SELECT CAST(0 AS Integer) AS IdDocLink, REPLICATE(30, '') AS Descrizione ");
            commandTextMaster.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            StringBuilder commandTextSlave = new StringBuilder();
            commandTextSlave.AppendFormat("SELECT CAST(0 As Integer) AS IdDocLink, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            commandTextSlave.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            PropertyRelation propertyRelation = new PropertyRelation("IdDocLink", "IdDocLink", DataType.Int);

            // The relation maps IdDocLink on the master to IdDocLink on the detail, so each error
            // row groups under its phase.
            return this.CreateTempTable1N<TestaEsitoNegativoAvanzamentoFasi, RigaEsitoNegativoAvanzamentoFasi>("EsitoNegativo", commandTextMaster.ToString(), null, commandTextSlave.ToString(), null, propertyRelation, false);
        }

        /// <summary>
        /// Inserts one positive row using the phase's data and the given feedback id. The date is
        /// passed through CONVERT with style 103, the day/month/year format.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(ResultEntity ResultEntity, TempTable esitoPositivo, RigaSelezioneFasi rigaFase, int idFeedback)
        {
            StringBuilder sbFields = new StringBuilder();
            DataParameters dataParameters = new DataParameters();
            DataDB dbScrittura = DataDBFactory.DBCreate();

            dataParameters.Add(new DataParameter("IdFeedback", DataType.Int, idFeedback));
            dataParameters.Add(new DataParameter("IdDocLink", DataType.Int, rigaFase.IdDocumentoLink));
            dataParameters.Add(new DataParameter("NumeroDocumento", DataType.String, rigaFase.NumeroDocumento));
            dataParameters.Add(new DataParameter("DataRegistrazione", DataType.Date, rigaFase.DataRegistrazione));
            dataParameters.Add(new DataParameter("Prodotto", DataType.String, rigaFase.ProdottoFinito));
            dataParameters.Add(new DataParameter("Fase", DataType.String, rigaFase.Fase));
            dataParameters.Add(new DataParameter("Descrizione", DataType.String, rigaFase.Descrizione));

            sbFields.Clear();
            sbFields.AppendFormat("INSERT INTO {0} ", esitoPositivo.TableName);
            sbFields.Append("(IdFeedback, IdDocLink, NumeroDocumento, DataRegistrazione, Prodotto, Fase, Descrizione) ");
            sbFields.Append("VALUES (@IdFeedback, @IdDocLink, @NumeroDocumento, CONVERT(DATETIME , @DataRegistrazione, 103), @Prodotto, @Fase, @Descrizione)");
            dbScrittura.ExecuteCommand(sbFields.ToString(), dataParameters);
        }

        /// <summary>
        /// Writes one master row with a fixed description, then one detail row per message.
        /// IdErrore restarts at 1 on each call: three messages give 1, 2 and 3, all under the same
        /// IdDocLink. The message type is stored as its integer value. IdDocLink is the
        /// production-order id, so two failed phases of the same order share one link value.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(ResultEntity ResultEntity, TempTable1N esitoNegativo, RigaSelezioneFasi rigaFase, MessageList messageList)
        {
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            StringBuilder commandTextMaster = new StringBuilder();
            StringBuilder commandTextSlave = new StringBuilder();
            DataDB dbScrittura = DataDBFactory.DBCreate();

            sbFields.Append("IdDocLink, Descrizione ");

            sbValues.Append("@IdDocLink, @Descrizione ");

            commandTextMaster.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, sbFields, sbValues);

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdDocLink", DataType.Int, rigaFase.IdDocumentoLink));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, "Errore nell'avanzamento."));

            dbScrittura.ExecuteCommand(commandTextMaster.ToString(), dataParameters);

            commandTextSlave.AppendFormat("INSERT INTO {0} (IdDocLink, IdErrore, Errore, TipoErrore) VALUES (@IdDocLink, @IdErrore, @Errore, @TipoErrore)", esitoNegativo.Slave.TableName);

            int nIdErrore = 0;
            foreach (MessageItem item in messageList)
            {
                dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@IdDocLink", DataType.Int, rigaFase.IdDocumentoLink));
                dataParameters.Add(new DataParameter("@IdErrore", DataType.Int, ++nIdErrore));
                dataParameters.Add(new DataParameter("@Errore", DataType.String, item.Text));
                dataParameters.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(item.Type)));

                dbScrittura.ExecuteCommand(commandTextSlave.ToString(), dataParameters);
            }
        }
        /// <summary>
        /// Empties the existing outcome tables so a rerun of Esito starts clean. Tables with blank
        /// names are skipped. Master and Slave are read without a null check, so both must exist
        /// whenever esitoNegativo does.
        /// </summary>
        private void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            DataDB dbScrittura = DataDBFactory.DBCreate();

            StringBuilder commandText = new StringBuilder();

            if (esitoPositivo != null && !string.IsNullOrWhiteSpace(esitoPositivo.TableName))
            {
                commandText.Clear();
                commandText.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);
                dbScrittura.ExecuteCommand(commandText.ToString());
            }

            if (esitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    commandText.Clear();
                    commandText.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);
                    dbScrittura.ExecuteCommand(commandText.ToString());

                }

                if (!string.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    commandText.Clear();
                    commandText.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);
                    dbScrittura.ExecuteCommand(commandText.ToString());
                }
            }
        }
    }
}
