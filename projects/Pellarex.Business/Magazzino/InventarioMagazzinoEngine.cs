/*
 * Runs a multi-step inventory wizard for one warehouse, from choosing an article range to posting
 * a warehouse movement that brings recorded stock in line with the counted quantities. The wizard
 * steps drive everything. Impostazioni fills a master/detail temp table of articles and their
 * detail rows. Selezione checks the entered counts, renumbers new detail rows and builds a preview
 * movement. ListaControllo, or a jump to the last step, builds the movement again and saves it in
 * one transaction, then writes success or error rows to result temp tables. Work in progress can
 * be saved, reopened and deleted as wizard states stored in the inventory tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Wizard engine for warehouse inventory. It keeps a shared movement engine and entity between
    /// building a movement and saving it, so PreparaMovimentiMagazzino must run before
    /// SalvaMovimentiMagazzino in the same step.
    /// </summary>
    public class InventarioMagazzinoEngine : CategorieArticoliWizardEngine
    {
        /// <summary>
        /// Result of the step transition in progress. ToFirstState, ToPreviousState, ToNextState
        /// and ToLastState each replace it with a new instance before filling it.
        /// </summary>
        private ResultEntity mResultEntity;
        /// <summary>
        /// Movement engine created by PreparaMovimentiMagazzino. SalvaMovimentiMagazzino later uses
        /// it to validate and write the movement, so it must not be reset between the two calls.
        /// </summary>
        private MovimentiMagazzinoEngine mMovimentiMagazzinoEngine;
        /// <summary>
        /// Movement being built from the inventory rows. It gets its header, one document row per
        /// load or unload group, and the matching movement details.
        /// </summary>
        private MovimentiMagazzinoEntity mMovimentiMagazzinoEntity;

        protected InventarioMagazzinoEngine(String itemName)
            :
                base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base wizard entity. The getter uses "as", so it yields null if mEntity
        /// holds a different entity type.
        /// </summary>
        protected InventarioMagazzinoEntity Entity
        {
            get { return mEntity as InventarioMagazzinoEntity; }
            set { mEntity = value; }
        }

        /// <summary>
        /// Loads the entity through the base class, then sets defaults from the company warehouse
        /// parameters unless the entity came from a template. In both cases it attaches the fiscal
        /// year that contains DataCalcolo.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();

            ParametriAziendaMagazzino par = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);

            // A template already carries its own inventory type, deposit, causals and flags.
            // Defaults are therefore applied only to a new, non-template entity, so the template's
            // values are not overwritten.
            if (!Entity.FromTemplate)
            {
                Entity.TipoInventario = 1;
                Entity.Deposito = Entity.DepositoDocumento = par.DepositoDefault;
                Entity.CausaleTestaMovimentoInventario = par.CausaleTestaMovimentoInventario;
                Entity.CausaleCaricoRigheMovimentoInventario = par.CausaleCaricoRigheMovimentoInventario;
                Entity.CausaleScaricoRigheMovimentoInventario = par.CausaleScaricoRigheMovimentoInventario;
                Entity.ConsideraDateValidita = par.AbilitaGestioneDateValidita;
                Entity.WarningBloccanti = true;
            }
            // The fiscal year is looked up from the calculation date. It has to be set again after
            // the defaults are applied, because it depends on the entity's DataCalcolo.
            Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataCalcolo);
            Entity.SetEsercizio(esercizio);

            return Entity;
        }

        /// <summary>
        /// Loads a saved template through the base class and attaches the fiscal year that contains
        /// the template's DataCalcolo, just as Read does.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataCalcolo);
            Entity.SetEsercizio(esercizio);

            return Entity;
        }

        /// <summary>
        /// Prepares the data parameters for the named action on the entity. Only "Refresh" gets an
        /// empty ResultEntity back; every other action name returns null.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            mEntity.GetDataParameters(actionName);

            if (actionName == "Refresh")
            {
                return new ResultEntity();
            }

            return null;
        }

        /// <summary>
        /// Runs the article checks only while the wizard is on the Selezione step and the user
        /// refreshes or closes it. Errors go into the caller's messageList, which is how they reach
        /// the user.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (mEntity.CurrentState == "Selezione")
            {
                if (operation == WizardOperation.Refresh || operation == WizardOperation.Close)
                {
                    CheckArticoliDaMovimentare(messageList);
                }
            }
        }

        /// <summary>
        /// Goes back to the first step. Coming from Esito, it clears every selection on the article
        /// tables and sets DaRicalcolare and IdState so that the next Impostazioni step rebuilds
        /// the article list and a later save creates a new state. From any other step it only
        /// refreshes the existing rows.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            mResultEntity = new ResultEntity();

            // Esito is reached after a movement has been posted, so the old rows and state id must
            // not be reused as they are.
            if (mEntity.CurrentState == "Esito")
            {
                this.UnselectAll(Entity.RigheArticoli.Master);
                this.UnselectAll(Entity.RigheArticoli.Slave);
                this.Refresh(Entity.RigheArticoli);
                mResultEntity.Data.Add(Entity.RigheArticoli);

                // DaRicalcolare makes ToNextState call GetRigheArticoli again. IdState 0 makes
                // SaveStateInventario skip deleting an old state.
                Entity.DaRicalcolare = true;
                Entity.IdState = 0;
            }
            else
            {
                if (Entity.RigheArticoli != null)
                {
                    this.Refresh(Entity.RigheArticoli);
                    mResultEntity.Data.Add(Entity.RigheArticoli);
                }
            }

            return mResultEntity;
        }

        /// <summary>
        /// Goes back one step. Only the Selezione step needs its article rows refreshed and sent
        /// back; any other step returns an empty result.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            mResultEntity = new ResultEntity();

            if (mEntity.CurrentState == "Selezione")
            {
                if (Entity.RigheArticoli != null)
                {
                    this.Refresh(Entity.RigheArticoli);
                    mResultEntity.Data.Add(Entity.RigheArticoli);
                }
            }

            return mResultEntity;
        }

        /// <summary>
        /// Moves forward one step, and what happens depends on the step being left. Impostazioni
        /// builds the article list, Selezione builds a preview movement without saving it, and
        /// ListaControllo builds the movement and saves it.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            mResultEntity = new ResultEntity();
            mResultEntity.MessageList.Clear();

            switch (mEntity.CurrentState)
            {
                // The article list is rebuilt only when DaRicalcolare is set. The time taken is
                // logged between StartTime and StopTime under the wizard's item name.
                case "Impostazioni":
                    long idLog = Pellarex.Common.Logger.StartTime("Inventario Magazzino", this.mItemName);

                    // A rebuilt list is new work, so IdState is reset to 0. A later SaveState will
                    // then not delete a previously saved state.
                    if (Entity.DaRicalcolare)
                    {
                        Entity.IdState = 0;
                        mResultEntity.Data.Add(GetRigheArticoli(mEntity.GetDataParameters("Refresh")));
                        // Sending DaRicalcolare = false back with the data clears the flag, so
                        // moving forward again without changes does not query the articles a
                        // second time.
                        mResultEntity.Data.Add("DaRicalcolare", false);
                    }

                    Pellarex.Common.Logger.StopTime(idLog);

                    break;
                // AggiornaTemporaneo first numbers new detail rows and copies quantities from
                // article rows to their single detail. The movement is then built from the updated
                // temp tables.
                case "Selezione":
                    AggiornaTemporaneo();
                    this.Refresh(Entity.RigheArticoli);
                    mResultEntity.Data.Add(Entity.RigheArticoli);

                    PreparaMovimentiMagazzino(mResultEntity);
                    // Passing false validates the movement and fills the result tables without
                    // writing anything to the database.
                    SalvaMovimentiMagazzino(mResultEntity, false);
                    break;
                // Passing true writes the movement and the inventory records in one transaction.
                case "ListaControllo":
                    PreparaMovimentiMagazzino(mResultEntity);
                    SalvaMovimentiMagazzino(mResultEntity, true);
                    break;
                default:
                    break;
            }

            return mResultEntity;
        }

        /// <summary>
        /// Jumps straight to the end. It does the same work as leaving Selezione, but saves the
        /// movement at once (salva = true) instead of only previewing it.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            mResultEntity = new ResultEntity();

            AggiornaTemporaneo();
            this.Refresh(Entity.RigheArticoli);
            mResultEntity.Data.Add(Entity.RigheArticoli);

            PreparaMovimentiMagazzino(mResultEntity);
            SalvaMovimentiMagazzino(mResultEntity, true);

            return mResultEntity;
        }

        // Salvataggio dati di uno stato
        protected override ResultEntity SaveState(WizardState state)
        {
            // Saves a wizard state. The base class saves the generic state first, then
            // AggiornaTemporaneo brings the temp tables up to date so that the stored inventory
            // rows match what is shown.
            ResultEntity resultEntity = base.SaveState(state);

            // The detail numbering and the quantity copy must happen before SaveStateInventario
            // reads the temp tables into the inventory tables.
            AggiornaTemporaneo();
            this.Refresh(Entity.RigheArticoli);
            resultEntity.Data.Add(Entity.RigheArticoli);

            // A failure while saving the inventory rows does not throw. It comes back as an error
            // message appended to the base result.
            MessageItem messageItem = SaveStateInventario(state.Id);
            if (messageItem != null)
            {
                resultEntity.MessageList.Add(messageItem);
            }

            return resultEntity;
        }

        // Apertura di uno stato
        protected override AbstractWizardEntity OpenState(WizardState state)
        {
            // Reopens a saved state by reloading the inventory header and rows stored under the
            // state id into the entity and its temp tables.
            OpenStateInventario(state.Id);

            return Entity;
        }

        // Eliminazione di uno stato
        public override ResultEntity DeleteState(WizardState wizardState)
        {
            // The stored inventory rows are deleted in their own transaction before the base class
            // deletes the wizard state itself. A database error is caught there and comes back as
            // a MessageItem.
            MessageItem messageItem = EseguiDeleteState(wizardState.Id);

            ResultEntity resultEntity = base.DeleteState(wizardState);
            if (messageItem != null && String.IsNullOrWhiteSpace(messageItem.Text))
            {
                resultEntity.MessageList.Add(messageItem);
            }

            return resultEntity;
        }

        /// <summary>
        /// Deletes the inventory records saved for idState inside a transaction. On any exception
        /// it rolls back and returns an error message built from the exception text; on success it
        /// returns null. The connection is closed in every case.
        /// </summary>
        private MessageItem EseguiDeleteState(int idState)
        {
            DataDB dB = DataDBFactory.DBCreate();
            MessageItem messageItem = null;

            try
            {
                dB.Open();
                dB.BeginTransaction();

                CancellaInventarioMagazzino(dB, idState);

                dB.CommitTransaction();
            }
            catch (Exception ex)
            {
                dB.RollbackTransaction();
                messageItem = new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString());
            }
            finally
            {
                dB.Close();
            }

            return messageItem;
        }

        /// <summary>
        /// Builds the article rows for the chosen range. The bounds go into the Refresh parameters,
        /// and the data layer fills and returns the master/detail temp table.
        /// </summary>
        private TempTable1N GetRigheArticoli(DataParameters par)
        {
            // CodBetween turns the two bounds, limited to the length of the ArticoloDa attribute,
            // into a usable range on MAGAnagraficaArticoli.CodArt. Item 0 is used as the lower
            // bound and item 1 as the upper bound.
            List<string> myCodBetween = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            par.Add("@ArticoloDa", DataType.String, myCodBetween[0]);
            par.Add("@ArticoloA", DataType.String, myCodBetween[1]);

            return this.CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer").ValorizzaArticoli(par);
        }

        /// <summary>
        /// Rebuilds the entity from a saved state. It reads the header row by IdState, then copies
        /// the saved article and detail rows of that document into new temp tables. Finally it sets
        /// IdState, so that a later save replaces this state instead of creating a new one.
        /// </summary>
        private void OpenStateInventario(int IdState)
        {
            DataDB dB = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbTempInventarioTeste = new StringBuilder();
            StringBuilder sbTempInventarioDettagli = new StringBuilder();
            DataParameters dataParameters = new DataParameters();

            dataParameters.Add("IdState", DataType.Int, IdState);

            sb.Clear();
            sb.Append("SELECT * ");
            sb.Append("FROM MAGInventarioTeste ");
            sb.Append("WHERE IdState = @IdState ");
            // The whole entity object is replaced with the one read from the header table. Fields
            // that were set in memory before this point are lost.
            Entity = dB.ExecuteRead<InventarioMagazzinoEntity>(sb.ToString(), dataParameters);
            // A reopened inventory posts on its calculation date and into its calculation deposit,
            // so both document fields are copied from the saved values.
            Entity.DataRegistrazione = Entity.DataCalcolo;
            Entity.DepositoDocumento = Entity.Deposito;

            // The row queries filter on the document id, not the state id, so a new parameter set
            // is built from the header just read.
            dataParameters = new DataParameters();
            dataParameters.Add("IdDocumento", DataType.Int, Entity.IdDocumento);

            sbTempInventarioTeste.Clear();
            // The aliases turn the stored column names into the property names of
            // RigaArticoliInventario. For example, CodArt becomes Articolo and QtaDisponibile
            // becomes Giacenza. The original CodArt is also kept.
            sbTempInventarioTeste.Append("SELECT IdDoc, IdRiga, CodArt AS Articolo, CodArt, Descrizione, ");
            sbTempInventarioTeste.Append("CodDep AS Deposito, CodUnMis AS UnitaMisura, FattoreConversione, QtaDisponibile AS Giacenza, ");
            sbTempInventarioTeste.Append("QtaFisica AS GiacenzaFisica, QtaRettifica AS QuantitaRettifica, ValUnit AS ValoreUnitario, ");
            sbTempInventarioTeste.Append("ImportatoDaFile, AggiungiArticolo, AggiornaDescrizione, ");
            sbTempInventarioTeste.Append("Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, ");
            sbTempInventarioTeste.Append("Deposito_UbicazioniFacoltative, GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, ");
            sbTempInventarioTeste.Append("CodClasseNumerazioneLotti, GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, GestisceMatricolaEsterna, ");
            sbTempInventarioTeste.Append("CodClasseNumerazioneMatricole, LottiCaricoAutomatico, MatricoleCaricoAutomatico, LottiScaricoAutomatico, MatricoleScaricoAutomatico, ");
            sbTempInventarioTeste.Append("GestitoVarianti, NrVarianti, Precompilata, ");
            sbTempInventarioTeste.Append("CodCategoriaVariante1, CodCategoriaVariante2, CodCategoriaVariante3, CodCategoriaVariante4, CodCategoriaVariante5 ");
            sbTempInventarioTeste.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbTempInventarioTeste.Append("FROM MAGInventarioRighe ");
            sbTempInventarioTeste.Append("WHERE IdDoc = @IdDocumento ");
            sbTempInventarioTeste.Append("ORDER BY CodArt ");

            sbTempInventarioDettagli.Clear();
            // Detail rows are joined with outer joins to lots, serials, location coordinates and
            // variants to get their codes and descriptions. A detail without one of these ids
            // still appears, with a null description.
            sbTempInventarioDettagli.Append("SELECT ID.IdDoc, ID.IdRiga, ID.CodArt AS Articolo, ID.CodArt, ");
            sbTempInventarioDettagli.Append("ID.IdLotto, AL.CodLotto AS Lotto, ID.IdMatricola, AM.CodMatricola AS Matricola, AM.CodMatricolaEsterna AS MatricolaEsterna, ");
            sbTempInventarioDettagli.Append("ID.IdVariante1, V1.Descrizione AS Variante1, ID.IdVariante2, V2.Descrizione AS Variante2, ID.IdVariante3, V3.Descrizione AS Variante3, ID.IdVariante4, V4.Descrizione AS Variante4, ID.IdVariante5, V5.Descrizione AS Variante5, ");
            sbTempInventarioDettagli.Append("ID.IdCoordinataX, CX.Descrizione AS CoordinataX, ID.IdCoordinataY, CY.Descrizione AS CoordinataY, ");
            sbTempInventarioDettagli.Append("ID.IdCoordinataZ, CZ.Descrizione AS CoordinataZ, ID.IdCoordinataW, CW.Descrizione AS CoordinataW,  ");
            sbTempInventarioDettagli.Append("ID.Attributo, ID.CodCommessa, ID.CodSottoCommessa, ");
            sbTempInventarioDettagli.Append("ID.FattoreConversione, ID.QtaDisponibile AS Giacenza, ID.QtaFisica AS GiacenzaFisica, ID.QtaRettifica AS QuantitaRettifica, ID.ImportatoDaFile, ");
            sbTempInventarioDettagli.Append("ID.NrDettaglioMovimentazione, ID.Deposito_GestisceUbicazioni, ID.Deposito_NumeroCoordinate, ");
            sbTempInventarioDettagli.Append("ID.Deposito_UbicazioniFacoltative, ID.GestitoLotti, ID.LottiAutomatici, ID.GeneraCodiceLottoPreSalvataggio, ");
            sbTempInventarioDettagli.Append("ID.CodClasseNumerazioneLotti, ID.GestitoMatricole, ID.MatricoleAutomatiche, ID.GeneraCodiceMatricolaPreSalvataggio, ID.GestisceMatricolaEsterna, ");
            sbTempInventarioDettagli.Append("ID.CodClasseNumerazioneMatricole, ID.LottiCaricoAutomatico, ID.MatricoleCaricoAutomatico, ID.LottiScaricoAutomatico, ID.MatricoleScaricoAutomatico, ID.GestitoVarianti, ID.NrVarianti, ID.Precompilata ");
            sbTempInventarioDettagli.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbTempInventarioDettagli.Append("FROM MAGInventarioDettagli ID ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON ID.IdLotto = AL.IdLotto ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON ID.IdMatricola = AM.IdMatricola ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGCoordinate CX ON ID.IdCoordinataX = CX.IdCoordinata ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGCoordinate CY ON ID.IdCoordinataY = CY.IdCoordinata ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGCoordinate CZ ON ID.IdCoordinataZ = CZ.IdCoordinata ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGCoordinate CW ON ID.IdCoordinataW = CW.IdCoordinata ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON ID.IdVariante1 = V1.IdVariante ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON ID.IdVariante2 = V2.IdVariante ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON ID.IdVariante3 = V3.IdVariante ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON ID.IdVariante4 = V4.IdVariante ");
            sbTempInventarioDettagli.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON ID.IdVariante5 = V5.IdVariante ");
            sbTempInventarioDettagli.Append("WHERE IdDoc = @IdDocumento ");
            sbTempInventarioDettagli.Append("ORDER BY CodArt, ID.NrDettaglioMovimentazione ");

            // The master and detail temp tables are related on Articolo. The UI shows each
            // article's details under it, and rows are ordered by article and detail number.
            PropertyRelation pr = new PropertyRelation("Articolo", "Articolo", DataType.String);
            Entity.RigheArticoli = this.CreateTempTable1N<RigaArticoliInventario, RigaDettagliInventario>("RigheArticoli", sbTempInventarioTeste.ToString(), dataParameters, sbTempInventarioDettagli.ToString(), dataParameters, pr);

            Entity.IdState = IdState;
        }

        /// <summary>
        /// Validates the inventory before a movement is built. It returns true only if the message
        /// list is empty afterwards, which also counts any messages already in the list before the
        /// call.
        /// </summary>
        private bool CheckArticoliDaMovimentare(MessageList messages)
        {
            DataDB dB = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            List<RigaArticoliInventario> righeArticoliInventario;
            List<RigaDettagliInventario> righeDettagliInventario;

            sb.Clear();
            // Master rows (one per article row) that have at least one detail with a nonzero
            // rectification. These are the only articles that would move stock.
            sb.AppendFormat("SELECT DISTINCT RM.* FROM {0} AS RM INNER JOIN {1} AS RS ON (RM.IdRiga = RS.IdRiga AND RM.Articolo = RS.Articolo) WHERE RS.QuantitaRettifica <> 0 ", Entity.RigheArticoli.Master.TableName, Entity.RigheArticoli.Slave.TableName);
            righeArticoliInventario = dB.ExecuteRead<List<RigaArticoliInventario>>(sb.ToString());
            sb.Clear();
            // Detail rows with a nonzero rectification. If this list is empty, no movement line
            // can be produced.
            sb.AppendFormat("SELECT RS.* FROM {0} AS RS WHERE RS.QuantitaRettifica <> 0 ", Entity.RigheArticoli.Slave.TableName);
            righeDettagliInventario = dB.ExecuteRead<List<RigaDettagliInventario>>(sb.ToString());

            sb.Clear();
            // All detail rows, including those with zero rectification, of the articles that have
            // at least one nonzero detail. The quantity check compares the full counted total, not
            // just the rows that change.
            sb.AppendFormat("SELECT RSS.* FROM (SELECT DISTINCT RM.* FROM {0} AS RM INNER JOIN ", Entity.RigheArticoli.Master.TableName);
            sb.AppendFormat("{0} AS RS ON (RM.IdRiga = RS.IdRiga AND RM.Articolo = RS.Articolo) WHERE RS.QuantitaRettifica <> 0 ) AS A INNER JOIN ", Entity.RigheArticoli.Slave.TableName);
            sb.AppendFormat("{0} AS RSS ON (A.IdRiga = RSS.IdRiga AND A.Articolo = RSS.Articolo) ", Entity.RigheArticoli.Slave.TableName);
            List<RigaDettagliInventario> righeDettagliInventarioDaControllare = dB.ExecuteRead<List<RigaDettagliInventario>>(sb.ToString());

            // Empty means nothing would be posted, so the step is refused with an error.
            if (righeDettagliInventario.Count == 0)
                messages.Add(new MessageItem("Non sono presenti articoli che effettuino movimentazione.", -1, MessageType.Error));

            // Controllo matricole e lotti mancanti
            var righeDettTemp = (from a in righeArticoliInventario
                                 where a.GestitoDettagliOrUbicazioni || a.GestitoVarianti
                                 join b in righeDettagliInventario on a.IdRiga.ToString() + '\0' + a.Articolo equals b.IdRiga.ToString() + '\0' + b.Articolo
                                 select new RigaInventarioDettagliata { IdRiga = a.IdRiga, NrDettaglioMovimentazione = b.NrDettaglioMovimentazione, Articolo = a.Articolo, GestitoLotti = a.GestitoLotti, LottiAutomatici = a.LottiAutomatici, LottiCaricoAutomatico = a.LottiCaricoAutomatico, GestitoMatricole = a.GestitoMatricole, MatricoleAutomatiche = a.MatricoleAutomatiche, MatricoleCaricoAutomatico = a.MatricoleCaricoAutomatico, Deposito = a.Deposito, Deposito_GestisceUbicazioni = a.Deposito_GestisceUbicazioni, Deposito_UbicazioniFacoltative = a.Deposito_UbicazioniFacoltative, Deposito_NumeroCoordinate = a.Deposito_NumeroCoordinate, IdLotto = b.IdLotto, Lotto = b.Lotto, IdMatricola = b.IdMatricola, Matricola = b.Matricola, IdCoordinataX = b.IdCoordinataX, IdCoordinataY = b.IdCoordinataY, IdCoordinataZ = b.IdCoordinataZ, IdCoordinataW = b.IdCoordinataW, GestitoVarianti = a.GestitoVarianti, NumeroVarianti = a.NumeroVarianti, IdVariante1 = b.IdVariante1, IdVariante2 = b.IdVariante2, IdVariante3 = b.IdVariante3, IdVariante4 = b.IdVariante4, IdVariante5 = b.IdVariante5, Attributo = b.Attributo, Commessa = b.Commessa, SottoCommessa = b.SottoCommessa, UnitaMisura = a.UnitaMisura, FattoreConversione = b.FattoreConversione, Giacenza = b.Giacenza, GiacenzaFisica = b.GiacenzaFisica, QuantitaRettifica = b.QuantitaRettifica, ImportatoDaFile = b.ImportatoDaFile }).Where(a => a.ImportatoDaFile && ((a.GestitoLotti && !a.LottiAutomatici && a.IdLotto == 0) || (a.GestitoLotti && a.LottiAutomatici && !a.LottiCaricoAutomatico && a.IdLotto == 0) || (a.GestitoLotti && a.LottiAutomatici && a.LottiCaricoAutomatico && string.IsNullOrWhiteSpace(a.Lotto)) || (a.GestitoMatricole && !a.MatricoleAutomatiche && a.IdMatricola == 0) || (a.GestitoMatricole && a.QuantitaRettifica != 1 && a.QuantitaRettifica != -1) || (a.GestitoMatricole && a.MatricoleAutomatiche && !a.MatricoleCaricoAutomatico && a.IdMatricola == 0) || (a.GestitoMatricole && a.MatricoleAutomatiche && a.MatricoleCaricoAutomatico && string.IsNullOrWhiteSpace(a.Matricola)) || (a.GestitoVarianti && ((a.NumeroVarianti == 1 && a.IdVariante1 == 0) || (a.NumeroVarianti == 2 && (a.IdVariante1 == 0 || a.IdVariante2 == 0)) || (a.NumeroVarianti == 3 && (a.IdVariante1 == 0 || a.IdVariante2 == 0 || a.IdVariante3 == 0)) || (a.NumeroVarianti == 4 && (a.IdVariante1 == 0 || a.IdVariante2 == 0 || a.IdVariante3 == 0 || a.IdVariante4 == 0)) || (a.NumeroVarianti == 5 && (a.IdVariante1 == 0 || a.IdVariante2 == 0 || a.IdVariante3 == 0 || a.IdVariante4 == 0 || a.IdVariante5 == 0)))) || (a.Deposito_GestisceUbicazioni && !a.Deposito_UbicazioniFacoltative && (a.IdCoordinataX == 0 && a.IdCoordinataY == 0 && a.IdCoordinataZ == 0 && a.IdCoordinataW == 0)))).ToList();
            // righeDettTemp joins articles that use lots, serials, locations or variants with
            // their nonzero details on a combined IdRiga plus Articolo key. It keeps only rows
            // marked ImportatoDaFile that break at least one rule. The loop below then adds a
            // separate message for each broken rule, so one row can produce several messages.
            foreach (RigaInventarioDettagliata rigaInventarioDettagliata in righeDettTemp)
            {
                // Lot rules: a manual lot needs an id or a code; an automatic lot not loaded
                // automatically needs an id; an automatic lot that is loaded automatically needs a
                // code.
                if (rigaInventarioDettagliata.GestitoLotti && !rigaInventarioDettagliata.LottiAutomatici && rigaInventarioDettagliata.IdLotto == 0 && string.IsNullOrWhiteSpace(rigaInventarioDettagliata.Lotto)
                    || rigaInventarioDettagliata.GestitoLotti && rigaInventarioDettagliata.LottiAutomatici && !rigaInventarioDettagliata.LottiCaricoAutomatico && rigaInventarioDettagliata.IdLotto == 0
                    || rigaInventarioDettagliata.GestitoLotti && rigaInventarioDettagliata.LottiAutomatici && rigaInventarioDettagliata.LottiCaricoAutomatico && string.IsNullOrWhiteSpace(rigaInventarioDettagliata.Lotto))
                    messages.Add(new MessageItem("Impostare il lotto dell'articolo {0} relative al dettaglio {1}", -1, MessageType.Error, rigaInventarioDettagliata.Articolo, rigaInventarioDettagliata.NrDettaglioMovimentazione.ToString()));

                if (rigaInventarioDettagliata.GestitoMatricole && !rigaInventarioDettagliata.MatricoleAutomatiche && rigaInventarioDettagliata.IdMatricola == 0 && string.IsNullOrWhiteSpace(rigaInventarioDettagliata.Matricola)
                    || rigaInventarioDettagliata.GestitoMatricole && rigaInventarioDettagliata.MatricoleAutomatiche && !rigaInventarioDettagliata.MatricoleCaricoAutomatico && rigaInventarioDettagliata.IdMatricola == 0
                    || rigaInventarioDettagliata.GestitoMatricole && rigaInventarioDettagliata.MatricoleAutomatiche && rigaInventarioDettagliata.MatricoleCaricoAutomatico && string.IsNullOrWhiteSpace(rigaInventarioDettagliata.Matricola))
                    messages.Add(new MessageItem("Impostare la matricola dell'articolo {0} relative al dettaglio {1}", -1, MessageType.Error, rigaInventarioDettagliata.Articolo, rigaInventarioDettagliata.NrDettaglioMovimentazione.ToString()));

                // Serials are counted one unit at a time, so a serial detail must have a
                // rectification of exactly 1 or -1. Rows with IdMatricola equal to -1 are exempt.
                if (rigaInventarioDettagliata.GestitoMatricole && rigaInventarioDettagliata.QuantitaRettifica != 1 && rigaInventarioDettagliata.QuantitaRettifica != -1 && rigaInventarioDettagliata.IdMatricola != -1)
                    messages.Add(new MessageItem("La quantità base della matricola {0} dell'articolo {1} non è unitaria", -1, MessageType.Error, rigaInventarioDettagliata.Matricola, rigaInventarioDettagliata.Articolo));

                // Each of the first NumeroVarianti variant ids must be nonzero. For example, with
                // NumeroVarianti 2, IdVariante1 = 5 and IdVariante2 = 0 gives the message.
                if (rigaInventarioDettagliata.GestitoVarianti)
                {
                    if ((rigaInventarioDettagliata.NumeroVarianti == 1 && rigaInventarioDettagliata.IdVariante1 == 0)
                        || (rigaInventarioDettagliata.NumeroVarianti == 2 && (rigaInventarioDettagliata.IdVariante1 == 0 || rigaInventarioDettagliata.IdVariante2 == 0)
                            || (rigaInventarioDettagliata.NumeroVarianti == 3 && (rigaInventarioDettagliata.IdVariante1 == 0 || rigaInventarioDettagliata.IdVariante2 == 0 || rigaInventarioDettagliata.IdVariante3 == 0)
                                || (rigaInventarioDettagliata.NumeroVarianti == 4 && (rigaInventarioDettagliata.IdVariante1 == 0 || rigaInventarioDettagliata.IdVariante2 == 0 || rigaInventarioDettagliata.IdVariante3 == 0 || rigaInventarioDettagliata.IdVariante4 == 0)
                                    || (rigaInventarioDettagliata.NumeroVarianti == 5 && (rigaInventarioDettagliata.IdVariante1 == 0 || rigaInventarioDettagliata.IdVariante2 == 0 || rigaInventarioDettagliata.IdVariante3 == 0 || rigaInventarioDettagliata.IdVariante4 == 0 || rigaInventarioDettagliata.IdVariante5 == 0)))))
                        )
                        messages.Add(new MessageItem("Impostare le varianti dell'articolo {0} relative al dettaglio {1}", -1, MessageType.Error, rigaInventarioDettagliata.Articolo, rigaInventarioDettagliata.NrDettaglioMovimentazione.ToString()));
                }

                // A deposit with mandatory locations needs at least one coordinate. The message
                // appears only when X, Y, Z and W are all 0.
                if (rigaInventarioDettagliata.Deposito_GestisceUbicazioni && !rigaInventarioDettagliata.Deposito_UbicazioniFacoltative && (rigaInventarioDettagliata.IdCoordinataX == 0 && rigaInventarioDettagliata.IdCoordinataY == 0 && rigaInventarioDettagliata.IdCoordinataZ == 0 && rigaInventarioDettagliata.IdCoordinataW == 0))
                    messages.Add(new MessageItem("Impostare le coordinate dell'articolo {0} relative al dettaglio {1}", -1, MessageType.Error, rigaInventarioDettagliata.Articolo, rigaInventarioDettagliata.NrDettaglioMovimentazione.ToString()));
            }


            // Articles that need their detail totals checked: those with details or locations and
            // no automatic lots or serials, automatic lots or serials that are not loaded
            // automatically, automatic ones in a deposit with mandatory locations, and any article
            // with variants. Because && binds tighter than ||, each of these clauses stands on its
            // own.
            var righeArticoliTemp = (from a in righeArticoliInventario.Where(a => a.GestitoDettagliOrUbicazioni && !a.MatricoleAutomatiche && !a.LottiAutomatici || a.LottiAutomatici && !a.LottiCaricoAutomatico || a.MatricoleAutomatiche && !a.MatricoleCaricoAutomatico || a.GestitoDettagliOrUbicazioni && ((a.LottiAutomatici || a.MatricoleAutomatiche) && a.Deposito_GestisceUbicazioni && !a.Deposito_UbicazioniFacoltative) || a.GestitoVarianti) select a).ToList();
            foreach (var rigaArticoliInv in righeArticoliTemp)
            {
                CheckCongruenzaQuantita(messages, rigaArticoliInv, righeDettagliInventarioDaControllare);
            }

            // Finds duplicate serials by sorting nonzero serial ids on the string Articolo +
            // IdMatricola and comparing each row with the one before it. For example, article "A"
            // with ids 7, 7 and 9 gives one message, for the second 7.
            string matricoleDuplicate = String.Empty;
            int idMatDup = 0;
            foreach (RigaDettagliInventario rigaDetInv in (from a in righeDettagliInventario where a.IdMatricola != 0 orderby a.Articolo + a.IdMatricola.ToString() select a).ToList())
            {
                if (matricoleDuplicate == rigaDetInv.Articolo && idMatDup == rigaDetInv.IdMatricola)
                    messages.Add(new MessageItem("La matricola {0} dell'articolo {1} è duplicata", -1, MessageType.Error, rigaDetInv.Matricola, rigaDetInv.Articolo));
                matricoleDuplicate = rigaDetInv.Articolo;
                idMatDup = rigaDetInv.IdMatricola;
            }

            // Also returns false when the caller passed a list that already had messages.
            return messages.Count == 0;
        }

        /// <summary>
        /// Checks that an article's counted quantity equals the sum of its detail counts. For
        /// example, a row quantity of 10 with details 4 and 5 gives an error showing 10 and 9,
        /// formatted with the user's numeric format plus the unit of measure.
        /// </summary>
        void CheckCongruenzaQuantita(MessageList messageList, RigaArticoliInventario riga, List<RigaDettagliInventario> righeDettagliInventario)
        {
            FormatInfo fi = UserContext.Current.FormatInfoList["Numerico"];
            // Rows with a blank Deposito are skipped entirely, including the missing-details
            // error.
            if (!string.IsNullOrWhiteSpace(riga.Deposito))
            {
                List<RigaDettagliInventario> righeDett = (from a in righeDettagliInventario where a.IdRiga == riga.IdRiga && a.Articolo == riga.Articolo select a).ToList();
                if (righeDett.Count == 0)
                {
                    messageList.Add(new MessageItem("Impostare i dettagli dell'articolo {0}", -1, MessageType.Error, riga.Articolo));
                    return;
                }
                // The sum uses GiacenzaFisica from every detail passed in, so the
                // zero-rectification rows from the caller's third query are counted too.
                var quantitaDettagli = righeDett.Sum(a => a.GiacenzaFisica);
                if (quantitaDettagli != riga.GiacenzaFisica)
                    messageList.Add(new MessageItem("La quantità dell'articolo {0} è diversa dalla quantità dei dettagli: la quantità di riga è {1} {3} mentre quella dei dettagli è {2} {3}", -1, MessageType.Error, riga.Articolo, riga.GiacenzaFisica.ToString(fi), quantitaDettagli.ToString(fi), riga.UnitaMisura));
            }

        }

        /// <summary>
        /// Builds an unsaved movement from the temp tables. The header comes from the inventory
        /// settings. Each article with nonzero rectification gets load and unload rows, using the
        /// load or unload causal depending on the sign. Totals are recalculated at the end. The
        /// engine and entity are kept in fields for SalvaMovimentiMagazzino.
        /// </summary>
        private void PreparaMovimentiMagazzino(ResultEntity ResultEntity)
        {
            DataDB dB = DataDBFactory.DBCreate();

            // A new movement engine and a freshly read entity are created on every call. Running
            // this again therefore starts from an empty movement instead of adding to the previous
            // one.
            mMovimentiMagazzinoEngine = this.CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
            mMovimentiMagazzinoEntity = mMovimentiMagazzinoEngine.ExecuteRead<MovimentiMagazzinoEntity>();
            // Blocking warnings on the inventory map to WarningOff = false on the movement, so its
            // warnings still stop validation.
            mMovimentiMagazzinoEntity.WarningOff = !Entity.WarningBloccanti;           

            if (Entity.RigheArticoli != null)
            {
                // Same selection as in CheckArticoliDaMovimentare: only article rows and detail
                // rows with a nonzero rectification go into the movement.
                List<RigaArticoliInventario> righeArticoliDaInventariare = dB.ExecuteRead<List<RigaArticoliInventario>>("SELECT DISTINCT RM.* FROM " + Entity.RigheArticoli.Master.TableName + " AS RM INNER JOIN " + Entity.RigheArticoli.Slave.TableName + " AS RS ON (RM.IdRiga = RS.IdRiga AND RM.Articolo = RS.Articolo) WHERE RS.QuantitaRettifica <> 0 ");
                List<RigaDettagliInventario> righeDettagliDaInventariare = dB.ExecuteRead<List<RigaDettagliInventario>>("SELECT RS.* FROM " + Entity.RigheArticoli.Slave.TableName + " AS RS WHERE RS.QuantitaRettifica <> 0 ");

                // The header must be filled before the rows, because RiempiRigaMovimento uses the
                // header's causals and deposit through the movement entity.
                RiempiTestaMovimento();

                CausaliMagazzino causaliMagazzinoCarico = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, Entity.CausaleCaricoRigheMovimentoInventario);
                CausaliMagazzino causaliMagazzinoScarico = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, Entity.CausaleScaricoRigheMovimentoInventario);
                Deposito deposito = Pellarex.Common.AlbeTorCommon.GetDeposito(this.AlbeTor, Entity.Deposito);


                RigaDocumento rigaMovimento;
                // Serial-managed articles with detail rows whose rectification is 2 take the first
                // branch. Every other article, serial-managed or not, is grouped by the sign of
                // its rectification in the second branch.
                foreach (RigaArticoliInventario rigaArticoliDaInventariare in righeArticoliDaInventariare)
                {
                    List<RigaDettagliInventario> righeDettagliMatricolaDaInventariareScarico = null;
                    // This filter matches on IdRiga only, while the other filters in this method
                    // also compare Articolo.
                    if (rigaArticoliDaInventariare.GestitoMatricole)
                        righeDettagliMatricolaDaInventariareScarico = (from a in righeDettagliDaInventariare where a.IdRiga == rigaArticoliDaInventariare.IdRiga && a.QuantitaRettifica == 2 select a).ToList();

                    // Inventario di materiale matricolato
                    if (righeDettagliMatricolaDaInventariareScarico != null && (righeDettagliMatricolaDaInventariareScarico).Count() > 0)
                    {
                        // In the serial branch, details with rectification 1 and 2 are counted,
                        // not summed. For example, two details at 1 and one at 2 give a load row
                        // of quantity 3 covering all three details.
                        List<RigaDettagliInventario> righeDettagliMatricolaDaInventariareCarico = (from a in righeDettagliDaInventariare
                                                                                                   where a.IdRiga == rigaArticoliDaInventariare.IdRiga && a.Articolo == rigaArticoliDaInventariare.Articolo && a.QuantitaRettifica == 1
                                                                                                   select a).ToList();
                        // The quantity is the number of detail rows, because each serial stands
                        // for one unit.
                        decimal quantitaMovimentare = righeDettagliMatricolaDaInventariareCarico.Count() + righeDettagliMatricolaDaInventariareScarico.Count();

                        if (quantitaMovimentare != 0)
                        {
                            rigaMovimento = (RigaDocumento)mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                            mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(rigaMovimento);
                            righeDettagliMatricolaDaInventariareCarico.AddRange(righeDettagliMatricolaDaInventariareScarico);
                            RiempiRigaMovimento(rigaMovimento, rigaArticoliDaInventariare, righeDettagliMatricolaDaInventariareCarico, quantitaMovimentare, causaliMagazzinoCarico, causaliMagazzinoScarico, deposito);

                            // A second load row is then added just for the rectification-2
                            // details. In the example above it has quantity 1 and only that one
                            // detail.
                            quantitaMovimentare = righeDettagliMatricolaDaInventariareScarico.Count();
                            if (quantitaMovimentare != 0)
                            {
                                rigaMovimento = (RigaDocumento)mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                                mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(rigaMovimento);
                                RiempiRigaMovimento(rigaMovimento, rigaArticoliDaInventariare, righeDettagliMatricolaDaInventariareScarico, quantitaMovimentare, causaliMagazzinoCarico, causaliMagazzinoScarico, deposito);
                            }
                        }

                        // Details with rectification -1 become a single unload row. Their count is
                        // made negative, so RiempiRigaMovimento picks the unload causal. For
                        // example, two such rows give -2.
                        righeDettagliMatricolaDaInventariareCarico = (from a in righeDettagliDaInventariare
                                                                      where a.IdRiga == rigaArticoliDaInventariare.IdRiga && a.Articolo == rigaArticoliDaInventariare.Articolo && a.QuantitaRettifica == -1
                                                                      select a).ToList();
                        // The sign carries the direction; RiempiRigaMovimento stores the absolute
                        // value as the quantity.
                        quantitaMovimentare = righeDettagliMatricolaDaInventariareCarico.Count() * -1;
                        if (quantitaMovimentare != 0)
                        {
                            rigaMovimento = (RigaDocumento)mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                            mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(rigaMovimento);
                            RiempiRigaMovimento(rigaMovimento, rigaArticoliDaInventariare, righeDettagliMatricolaDaInventariareCarico, quantitaMovimentare, causaliMagazzinoCarico, causaliMagazzinoScarico, deposito);
                        }
                    }
                    else
                    {
                        // Inventario di materiale non matricolato
                        List<RigaDettagliInventario> righeDettagliMovimento = (from a in righeDettagliDaInventariare where a.IdRiga == rigaArticoliDaInventariare.IdRiga && a.Articolo == rigaArticoliDaInventariare.Articolo && a.QuantitaRettifica > 0 select a).ToList();
                        // Without serials, the positive rectifications are summed into one load
                        // row. For example, details at +5 and +2 give a load of 7 with both
                        // details attached.
                        decimal quantitaMovimentare = righeDettagliMovimento.Sum(a => a.QuantitaRettifica);

                        if (quantitaMovimentare > 0)
                        {
                            rigaMovimento = (RigaDocumento)mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                            mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(rigaMovimento);


                            RiempiRigaMovimento(rigaMovimento, rigaArticoliDaInventariare, righeDettagliMovimento, quantitaMovimentare, causaliMagazzinoCarico, causaliMagazzinoScarico, deposito);
                        }

                        // Negative rectifications are summed the same way into one unload row. For
                        // example, -3 and -1 give -4, posted as a quantity of 4 with the unload
                        // causal.
                        righeDettagliMovimento = (from a in righeDettagliDaInventariare where a.IdRiga == rigaArticoliDaInventariare.IdRiga && a.Articolo == rigaArticoliDaInventariare.Articolo && a.QuantitaRettifica < 0 select a).ToList();
                        quantitaMovimentare = righeDettagliMovimento.Sum(a => a.QuantitaRettifica);

                        if (Math.Abs(quantitaMovimentare) > 0)
                        {
                            rigaMovimento = (RigaDocumento)mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                            mMovimentiMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(rigaMovimento);
                            RiempiRigaMovimento(rigaMovimento, rigaArticoliDaInventariare, righeDettagliMovimento, quantitaMovimentare, causaliMagazzinoCarico, causaliMagazzinoScarico, deposito);
                        }
                    }
                }
                // Header totals are recalculated only after every row has its own totals from
                // RiempiRigaMovimento.
                mMovimentiMagazzinoEntity.CalcolaTotali();
            }
        }

        /// <summary>
        /// Validates the prepared movement and fills the result tables. When salva is true and
        /// validation passes, it writes the movement and inventory records in one transaction and
        /// deletes the wizard state. When validation passes but salva is false, it only resets the
        /// result tables. A failed check or a failed save fills the error tables.
        /// </summary>
        private void SalvaMovimentiMagazzino(ResultEntity ResultEntity, bool salva)
        {
            TempTable esitoPositivo = Entity.EsitoPositivo;
            TempTable1N esitoNegativo = Entity.EsitoNegativo;
            // The result tables are created the first time and emptied on later calls, so each run
            // shows only its own result. This relies on EsitoPositivo and EsitoNegativo being set
            // or unset together.
            if (esitoNegativo == null)
            {
                esitoPositivo = CreaTabelleEsitoPositivo();
                esitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito(esitoPositivo, esitoNegativo);
            }

            // The movement engine's checks run on the entity built by PreparaMovimentiMagazzino.
            // The messages it returns are reused as the error list if validation fails.
            MessageList messageList = mMovimentiMagazzinoEngine.ExecuteCheckEntity();
            if (mMovimentiMagazzinoEntity.IsValidated)
            {
                // With salva false, a valid movement leaves both result tables empty and nothing
                // is written.
                if (salva)
                {
                    DataDB dB = DataDBFactory.DBCreate();

                    try
                    {
                        dB.Open();
                        dB.BeginTransaction();

                        mMovimentiMagazzinoEngine.ExecuteUpdate(dB);

                        SalvaMAGArticoliInventari(dB);

                        dB.CommitTransaction();

                        // The wizard state is deleted only after the commit, so a failed save
                        // still leaves the saved inventory state available.
                        this.ExecuteDeleteState(new WizardState()
                        {
                            ItemName = mItemName,
                            Id = Entity.IdState,
                            State = EntityState.Deleted
                        });

                        // Riempio tabella esito positivo
                        RiempiTabellaEsitoPositivo(ResultEntity, esitoPositivo, mMovimentiMagazzinoEntity);
                    }
                    catch (Exception ex)
                    {
                        // The transaction may not have started if Open failed, so rollback is
                        // attempted only while one is active. The exception text is then added to
                        // the validation messages shown in the error tables.
                        if (dB.IsTranctionActive) { dB.RollbackTransaction(); }

                        MessageItem messageItem = new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString());
                        messageList.Add(messageItem);

                        // Riempio tabelle esito negativo
                        RiempiTabelleEsitoNegativo(ResultEntity, esitoNegativo, mMovimentiMagazzinoEntity, messageList);
                    }
                    finally
                    {
                        dB.Close();
                    }
                }
            }
            else
            {
                // Riempio tabelle esito negativo
                RiempiTabelleEsitoNegativo(ResultEntity, esitoNegativo, mMovimentiMagazzinoEntity, messageList);
            }

            // Both result tables are refreshed and returned in every case, even when they are
            // empty.
            this.Refresh(esitoPositivo);
            this.Refresh(esitoNegativo);
            ResultEntity.Data.Add(esitoPositivo);
            ResultEntity.Data.Add(esitoNegativo);
        }

        /// <summary>
        /// Fills the movement header from the inventory: a new record dated on the registration
        /// date, the header causal with its settings, the document deposit, and a link back to the
        /// inventory document id.
        /// </summary>
        private void RiempiTestaMovimento()
        {
            FormatInfo dataFormatInfo = CurrentUserContext.Data(UserContext.Current);

            // Marking the entity as Added makes ExecuteUpdate insert a new movement instead of
            // updating one.
            mMovimentiMagazzinoEntity.EntityState = CardEntityState.Added;
            mMovimentiMagazzinoEntity.DataRegistrazione = Entity.DataRegistrazione;

            mMovimentiMagazzinoEntity.CausaleMagazzino = Entity.CausaleTestaMovimentoInventario;
            mMovimentiMagazzinoEntity.SetCausaleMagazzinoTesta(Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, mMovimentiMagazzinoEntity.CausaleMagazzino), true);
            mMovimentiMagazzinoEntity.Deposito = Entity.DepositoDocumento;

            mMovimentiMagazzinoEntity.TipoDocumentoCollegato = Enum.TipologiaDocumento.InventarioDiMagazzino;
            mMovimentiMagazzinoEntity.IdDocumentoCollegato = Entity.IdDocumento;

            // The comment contains the registration date, formatted for the current user's date
            // settings.
            mMovimentiMagazzinoEntity.Commento = "Inventario Magazzino del " + Entity.DataRegistrazione.ToString(dataFormatInfo);
        }

        /// <summary>
        /// Fills one movement row from an article row, then appends one movement detail for each
        /// inventory detail passed in. The sign of sommaQuantitaRettificaDettagli picks the causal:
        /// positive means load, zero or negative means unload.
        /// </summary>
        private void RiempiRigaMovimento(RigaDocumento rigaMovimento, RigaArticoliInventario rigaArticoliDaInventariare, List<RigaDettagliInventario> righeDettagliDaInventariare, decimal sommaQuantitaRettificaDettagli, CausaliMagazzino causaliMagazzinoCarico, CausaliMagazzino causaliMagazzinoScarico, Deposito deposito)
        {
            rigaMovimento.Articolo = rigaArticoliDaInventariare.Articolo;
            rigaMovimento.Descrizione = rigaArticoliDaInventariare.Descrizione;
            // A quantity of exactly zero would take the unload branch, but the callers only pass
            // nonzero amounts.
            if (sommaQuantitaRettificaDettagli > 0)
            {
                rigaMovimento.Causale1 = Entity.CausaleCaricoRigheMovimentoInventario;
                mMovimentiMagazzinoEntity.SetCausale1Magazzino(rigaMovimento, causaliMagazzinoCarico);
            }
            else
            {
                rigaMovimento.Causale1 = Entity.CausaleScaricoRigheMovimentoInventario;
                mMovimentiMagazzinoEntity.SetCausale1Magazzino(rigaMovimento, causaliMagazzinoScarico);
            }
            rigaMovimento.Deposito1 = Entity.DepositoDocumento;
            mMovimentiMagazzinoEntity.SetDeposito1(rigaMovimento, deposito);
            rigaMovimento.UnitaMisura = rigaArticoliDaInventariare.UnitaMisura;
            rigaMovimento.UnitaMisuraBase = rigaArticoliDaInventariare.UnitaMisura;
            rigaMovimento.FattoreConversioneVariabile = false;
            // The quantity is always stored as a positive number, because the causal already gives
            // the direction.
            rigaMovimento.Quantita = Math.Abs(sommaQuantitaRettificaDettagli);
            // The base quantity is the quantity times the article's conversion factor. For
            // example, 3 units with a factor of 12 give 36.
            rigaMovimento.QuantitaBase = rigaMovimento.Quantita * rigaArticoliDaInventariare.FattoreConversione;
            rigaMovimento.FattoreConversione = rigaArticoliDaInventariare.FattoreConversione;
            rigaMovimento.ValoreUnitario = rigaArticoliDaInventariare.ValoreUnitario;
            rigaMovimento.GestitoLotti = rigaArticoliDaInventariare.GestitoLotti;
            rigaMovimento.LottiAutomatici = rigaArticoliDaInventariare.LottiAutomatici;
            rigaMovimento.GeneraCodiceLottoPreSalvataggio = rigaArticoliDaInventariare.GeneraCodiceLottoPreSalvataggio;
            rigaMovimento.LottiCaricoAutomatico = rigaArticoliDaInventariare.LottiCaricoAutomatico;
            rigaMovimento.LottiScaricoAutomatico = rigaArticoliDaInventariare.LottiScaricoAutomatico;
            rigaMovimento.ClasseNumerazioneLotti = rigaArticoliDaInventariare.ClasseNumerazioneLotti;
            rigaMovimento.GestitoMatricole = rigaArticoliDaInventariare.GestitoMatricole;
            rigaMovimento.MatricoleAutomatiche = rigaArticoliDaInventariare.MatricoleAutomatiche;
            rigaMovimento.GeneraCodiceMatricolaPreSalvataggio = rigaArticoliDaInventariare.GeneraCodiceMatricolaPreSalvataggio;
            rigaMovimento.MatricoleCaricoAutomatico = rigaArticoliDaInventariare.MatricoleCaricoAutomatico;
            rigaMovimento.MatricoleScaricoAutomatico = rigaArticoliDaInventariare.MatricoleScaricoAutomatico;
            rigaMovimento.ClasseNumerazioneMatricole = rigaArticoliDaInventariare.ClasseNumerazioneMatricole;
            rigaMovimento.GestitoVarianti = rigaArticoliDaInventariare.GestitoVarianti;
            rigaMovimento.NumeroVarianti = rigaArticoliDaInventariare.NumeroVarianti;


            // Row totals are calculated before the details are added. CalcolaTotali then uses them
            // for the header.
            mMovimentiMagazzinoEntity.CalcolaTotaliRiga(rigaMovimento);

            RigaDettaglioMovimentazioneBase rigaDettaglio = null;
            // Detail numbers start at 1 again for every movement row, following the order of the
            // list passed in.
            int nrDettaglioMovimentazione = 1;
            foreach (RigaDettagliInventario rigaDettaglioDaInventariare in righeDettagliDaInventariare)
            {
                rigaDettaglio = new RigaDettaglioMovimentazioneBase();
                rigaDettaglio.IdDocumento = rigaMovimento.IdDocumento;
                rigaDettaglio.IdRiga = rigaMovimento.IdRiga;
                rigaDettaglio.NrDettaglio = 1;
                rigaDettaglio.NrDettaglioMovimentazione = nrDettaglioMovimentazione;

                // A serial detail always moves exactly one unit. Details with IdMatricola equal to
                // -1, and articles without serials, use the absolute rectification and its
                // converted base quantity instead.
                if (rigaMovimento.GestitoMatricole && rigaDettaglioDaInventariare.IdMatricola != -1)
                {
                    rigaDettaglio.QtaDettaglio = 1;
                    rigaDettaglio.QtaDettaglioBase = 1;
                }
                else
                {
                    rigaDettaglio.QtaDettaglio = Math.Abs(rigaDettaglioDaInventariare.QuantitaRettifica);
                    rigaDettaglio.QtaDettaglioBase = Math.Abs(rigaDettaglioDaInventariare.QuantitaRettifica) * rigaDettaglioDaInventariare.FattoreConversione;
                }
                rigaDettaglio.QtaGiacenza = rigaDettaglioDaInventariare.Giacenza;
                rigaDettaglio.QtaGiacenzaBase = rigaDettaglioDaInventariare.Giacenza * rigaDettaglioDaInventariare.FattoreConversione;
                rigaDettaglio.FattoreConversione = rigaDettaglioDaInventariare.FattoreConversione;

                rigaDettaglio.IdLotto = rigaDettaglioDaInventariare.IdLotto;
                rigaDettaglio.Lotto = rigaDettaglioDaInventariare.Lotto;
                rigaDettaglio.IdMatricola = rigaDettaglioDaInventariare.IdMatricola;
                rigaDettaglio.Matricola = rigaDettaglioDaInventariare.Matricola;
                rigaDettaglio.MatricolaEsterna = rigaDettaglioDaInventariare.MatricolaEsterna;
                rigaDettaglio.IdVariante1 = rigaDettaglioDaInventariare.IdVariante1;
                rigaDettaglio.IdVariante2 = rigaDettaglioDaInventariare.IdVariante2;
                rigaDettaglio.IdVariante3 = rigaDettaglioDaInventariare.IdVariante3;
                rigaDettaglio.IdVariante4 = rigaDettaglioDaInventariare.IdVariante4;
                rigaDettaglio.IdVariante5 = rigaDettaglioDaInventariare.IdVariante5;
                rigaDettaglio.Variante1 = rigaDettaglioDaInventariare.Variante1;
                rigaDettaglio.Variante2 = rigaDettaglioDaInventariare.Variante2;
                rigaDettaglio.Variante3 = rigaDettaglioDaInventariare.Variante3;
                rigaDettaglio.Variante4 = rigaDettaglioDaInventariare.Variante4;
                rigaDettaglio.Variante5 = rigaDettaglioDaInventariare.Variante5;
                rigaDettaglio.IdCoordinataX = rigaDettaglioDaInventariare.IdCoordinataX;
                rigaDettaglio.IdCoordinataY = rigaDettaglioDaInventariare.IdCoordinataY;
                rigaDettaglio.IdCoordinataZ = rigaDettaglioDaInventariare.IdCoordinataZ;
                rigaDettaglio.IdCoordinataW = rigaDettaglioDaInventariare.IdCoordinataW;
                rigaDettaglio.CoordinataX = rigaDettaglioDaInventariare.CoordinataX;
                rigaDettaglio.CoordinataY = rigaDettaglioDaInventariare.CoordinataY;
                rigaDettaglio.CoordinataZ = rigaDettaglioDaInventariare.CoordinataZ;
                rigaDettaglio.CoordinataW = rigaDettaglioDaInventariare.CoordinataW;
                rigaDettaglio.Attributo = rigaDettaglioDaInventariare.Attributo;
                rigaDettaglio.Commessa = rigaDettaglioDaInventariare.Commessa;
                rigaDettaglio.SottoCommessa = rigaDettaglioDaInventariare.SottoCommessa;
                // The available-quantity flag is taken from the causal set on the row above, so it
                // follows the load or unload choice.
                rigaDettaglio.FlagQtaDisponibile = rigaMovimento.Causale1_FlagQtaDisponibile;

                mMovimentiMagazzinoEntity.DettagliMovimentazione.Add(rigaDettaglio);
                nrDettaglioMovimentazione++;
            }
            // This marks every detail in the movement as Modified, including those added by
            // earlier calls for other rows, not just the ones added here.
            mMovimentiMagazzinoEntity.DettagliMovimentazione.ForEach(a => a.State = EntityState.Modified);
        }

        /// <summary>
        /// Records a successful save as one row with the new movement's document id, deposit and
        /// registration date, so the Esito step can show which movement was created.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(ResultEntity ResultEntity, TempTable esitoPositivo, MovimentiMagazzinoEntity movimentiMagazzinoEntity)
        {
            // Create commands
            StringBuilder sb = new StringBuilder();
            DataParameters pars = new DataParameters();
            DataDB dB = DataDBFactory.DBCreate();

            pars.Add("IdDocumento", DataType.Int, movimentiMagazzinoEntity.IdDocumento);
            pars.Add("Deposito", DataType.String, movimentiMagazzinoEntity.Deposito);
            pars.Add("DataRegistrazione", DataType.Date, movimentiMagazzinoEntity.DataRegistrazione);

            sb.Clear();
            sb.AppendFormat("INSERT INTO {0} ", esitoPositivo.TableName);
            sb.Append("(IdMovMag, Deposito, DataRegistrazione) ");
            // SQL Server CONVERT style 103 reads the date parameter as day/month/year.
            sb.Append("VALUES (@IdDocumento, @Deposito, CONVERT(DATETIME , @DataRegistrazione, 103)) ");
            dB.ExecuteCommand(sb.ToString(), pars);
        }

        /// <summary>
        /// Deletes all rows from the result tables but keeps the tables. Each table is cleared only
        /// if it exists and has a name; for the error table, master and slave are handled
        /// separately.
        /// </summary>
        private void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            DataDB dB = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            // Svuoto esitoPositivo
            if (esitoPositivo != null && !String.IsNullOrWhiteSpace(esitoPositivo.TableName))
            {
                sb.Clear();
                sb.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);
                dB.ExecuteCommand(sb.ToString());
            }

            // Svuoto esitonegativo
            if (esitoNegativo != null)
            {
                if (!String.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    sb.Clear();
                    sb.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);
                    dB.ExecuteCommand(sb.ToString());
                }
                if (!String.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    sb.Clear();
                    sb.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);
                    dB.ExecuteCommand(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Creates an empty temp table for the success result. SELECT ... INTO with WHERE 0 = 1
        /// copies the column layout without copying any rows.
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            // Create commands
            StringBuilder sbTemporaneoEsitoPositivo = new StringBuilder();

            sbTemporaneoEsitoPositivo.Clear();
            // The columns IdMovMag, Deposito and DataRegistrazione must match the INSERT in
            // RiempiTabellaEsitoPositivo.
            sbTemporaneoEsitoPositivo.Append("SELECT CAST(0 As Integer) AS IdMovMag, REPLICATE(10, '') AS Deposito, CAST('' As DateTime) As DataRegistrazione ");
            sbTemporaneoEsitoPositivo.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            return this.CreateTempTable<RigaEsitoPositivo>("EsitoPositivo", sbTemporaneoEsitoPositivo.ToString(), null, true);
        }
        /// <summary>
        /// Creates an empty master/detail temp table for errors. The master holds a description per
        /// movement and the slave holds the messages, linked on IdMovMag. The same WHERE 0 = 1
        /// technique creates the columns without rows.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            // Create commands
            StringBuilder sbTemporaneoTestaEsitoNegativo = new StringBuilder();
            StringBuilder sbTemporaneoRigaEsitoNegativo = new StringBuilder();

            sbTemporaneoTestaEsitoNegativo.Clear();
            sbTemporaneoTestaEsitoNegativo.Append("SELECT CAST(0 AS Integer) AS IdMovMag, REPLICATE(30, '') AS Descrizione ");
            sbTemporaneoTestaEsitoNegativo.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            sbTemporaneoRigaEsitoNegativo.AppendFormat("SELECT CAST(0 As Integer) AS IdMovMag, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Messaggio, CAST(0 As Integer) AS TipoErrore ");
            sbTemporaneoRigaEsitoNegativo.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            // The relation on IdMovMag is what lets the error messages show under their header
            // row.
            PropertyRelation propertyRelation = new PropertyRelation("IdMovMag", "IdMovMag", DataType.Int);
            return this.CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", sbTemporaneoTestaEsitoNegativo.ToString(), null, sbTemporaneoRigaEsitoNegativo.ToString(), null, propertyRelation, false);
        }



        /// <summary>
        /// Writes one error header for the movement with a fixed description, then one detail row
        /// per message. Detail ids start at 1 and the message type is stored as its numeric value.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(ResultEntity ResultEntity, TempTable1N esitoNegativo, MovimentiMagazzinoEntity movimentiMagazzinoEntity, MessageList messageList)
        {
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            StringBuilder sbTestaEsitoNegativo = new StringBuilder();
            StringBuilder sbRigaEsitoNegativo = new StringBuilder();
            DataDB dB = DataDBFactory.DBCreate();

            sbFields.Append("IdMovMag, Descrizione ");
            sbValues.Append("@IdMovMag, @Descrizione ");
            // The column and value lists are built separately and inserted into the statement
            // text. The values themselves are passed as parameters.
            sbTestaEsitoNegativo.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, sbFields, sbValues);

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add("@IdMovMag", DataType.Int, movimentiMagazzinoEntity.IdDocumento);
            dataParameters.Add("@Descrizione", DataType.String, "Errore nella generazione.");

            dB.ExecuteCommand(sbTestaEsitoNegativo.ToString(), dataParameters);

            sbRigaEsitoNegativo.AppendFormat("INSERT INTO {0} (IdMovMag, IdErrore, Messaggio, TipoErrore) VALUES (@IdMovMag, @IdErrore, @Messaggio, @TipoErrore)", esitoNegativo.Slave.TableName);

            // progrid is pre-incremented, so the first message gets IdErrore 1, the second 2, and
            // so on.
            int progrid = 0;
            foreach (MessageItem messageItem in messageList)
            {
                dataParameters = new DataParameters();
                dataParameters.Add("@IdMovMag", DataType.Int, movimentiMagazzinoEntity.IdDocumento);
                dataParameters.Add("@IdErrore", DataType.Int, ++progrid);
                dataParameters.Add("@Messaggio", DataType.String, messageItem.Text);
                dataParameters.Add("@TipoErrore", DataType.Int, Convert.ToInt16(messageItem.Type));
                dB.ExecuteCommand(sbRigaEsitoNegativo.ToString(), dataParameters);
            }
        }

        /// <summary>
        /// Saves the current inventory under idState in one transaction. It deletes any earlier
        /// rows for that state, makes sure the document has an id, and inserts the header and rows.
        /// Any exception rolls back everything and is returned as an error message; success returns
        /// null.
        /// </summary>
        private MessageItem SaveStateInventario(int idState)
        {
            DataDB dB = DataDBFactory.DBCreate();
            MessageItem messageItem = null;

            try
            {
                dB.Open();
                dB.BeginTransaction();

                // A state id of 0 means nothing has been saved yet, so there is nothing to delete.
                if (idState != 0)
                {
                    CancellaInventarioMagazzino(dB, idState);
                }

                // The document id must exist before the insert, because the header and rows are
                // stored under it and OpenStateInventario reads them back by it.
                DefaultInventarioMagazzino();
                InserisciInventarioMagazzino(dB, idState);

                Entity.IdState = idState;

                dB.CommitTransaction();
            }
            catch (Exception ex)
            {
                dB.RollbackTransaction();
                messageItem = new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString());
            }
            finally
            {
                dB.Close();
            }

            return messageItem;
        }

        /// <summary>
        /// Assigns the next document id from the data layer only when the entity has none (0). A
        /// state saved again keeps the same id.
        /// </summary>
        private void DefaultInventarioMagazzino()
        {
            InventarioMagazzinoDataLayer dataLayer = this.CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer");

            if (Entity.IdDocumento == 0)
            {
                Entity.IdDocumento = dataLayer.CalcolaProssimoIdentificativo();
            }
        }

        /// <summary>
        /// Deletes the saved inventory records for the state through the data layer, using the
        /// caller's connection so the delete joins the open transaction.
        /// </summary>
        private void CancellaInventarioMagazzino(DataDB db, int idState)
        {
            InventarioMagazzinoDataLayer dataLayer = this.CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer");

            dataLayer.CancellaInventarioMagazzino(db, idState);
        }

        /// <summary>
        /// Inserts the inventory header and rows for the entity under idState through the data
        /// layer, inside the caller's transaction.
        /// </summary>
        private void InserisciInventarioMagazzino(DataDB db, int idState)
        {
            InventarioMagazzinoDataLayer dataLayer = this.CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer");

            dataLayer.InserisciInventarioMagazzino(db, Entity, idState);
        }

        /// <summary>
        /// Writes the article inventory records for the entity through the data layer. It runs on
        /// the same transaction as the movement update, so both are committed or rolled back
        /// together.
        /// </summary>
        private void SalvaMAGArticoliInventari(DataDB db)
        {
            InventarioMagazzinoDataLayer dataLayer = this.CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer");

            dataLayer.SalvaMAGArticoliInventari(Entity, db);
        }

        /// <summary>
        /// Prepares the detail temp table before checking or saving. Detail rows still numbered 0
        /// get the next numbers after the row's highest. Then articles without locations, lots,
        /// serials or variants get their counted and rectified quantities copied from the article
        /// row to their details.
        /// </summary>
        private void AggiornaTemporaneo()
        {
            DataDB dB = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable righeInventario = new DataTable();
            DataTable nrDettaglioMovimentazioneTableTemp = new DataTable();
            DataParameters pars = new DataParameters();

            // Only article rows that have at least one detail numbered 0 need renumbering.
            sb.Clear();
            sb.Append("SELECT DISTINCT IdRiga ");
            sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Slave.TableName);
            sb.Append("WHERE NrDettaglioMovimentazione = 0 ");
            dB.ExecuteRead(righeInventario, sb.ToString());
            foreach (DataRow rigaInventario in righeInventario.Rows)
            {
                pars = new DataParameters();
                pars.Add("@IdRiga", DataType.Int, rigaInventario.GetField<int>("IdRiga"));
                nrDettaglioMovimentazioneTableTemp = new DataTable();
                sb.Clear();
                // ISNULL turns an empty result into 0, so numbering for a row with no numbered
                // details starts at 1.
                sb.Append("Select ISNULL(MAX(NrDettaglioMovimentazione),0) AS MAXNrDettaglioMovimentazione ");
                sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Slave.TableName);
                sb.Append("WHERE IdRiga = @IdRiga ");
                dB.ExecuteRead(nrDettaglioMovimentazioneTableTemp, sb.ToString(), pars);
                var maxNrDettaglioRigaInventario = nrDettaglioMovimentazioneTableTemp.Rows[0].GetField<int>("MAXNrDettaglioMovimentazione");

                nrDettaglioMovimentazioneTableTemp = new DataTable();
                sb.Clear();
                sb.Append("Select * ");
                sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Slave.TableName);
                sb.Append("WHERE IdRiga = @IdRiga AND NrDettaglioMovimentazione = 0 ");
                dB.ExecuteRead(nrDettaglioMovimentazioneTableTemp, sb.ToString(), pars);
                // New details are numbered after the current maximum. For example, with a maximum
                // of 3 and two new details, they become 4 and 5.
                int sequenziale = 1;
                foreach (DataRow rigaDettaglioInventario in nrDettaglioMovimentazioneTableTemp.Rows)
                {
                    pars = new DataParameters();
                    pars.Add("@IdRiga", DataType.Int, rigaDettaglioInventario.GetField<int>("IdRiga"));
                    pars.Add("@IdLotto", DataType.Int, rigaDettaglioInventario.GetField<int>("IdLotto"));
                    pars.Add("@IdMatricola", DataType.Int, rigaDettaglioInventario.GetField<int>("IdMatricola"));
                    pars.Add("@IdVariante1", DataType.Int, rigaDettaglioInventario.GetField<int>("IdVariante1"));
                    pars.Add("@IdVariante2", DataType.Int, rigaDettaglioInventario.GetField<int>("IdVariante2"));
                    pars.Add("@IdVariante3", DataType.Int, rigaDettaglioInventario.GetField<int>("IdVariante3"));
                    pars.Add("@IdVariante4", DataType.Int, rigaDettaglioInventario.GetField<int>("IdVariante4"));
                    pars.Add("@IdVariante5", DataType.Int, rigaDettaglioInventario.GetField<int>("IdVariante5"));
                    pars.Add("@IdCoordinataX", DataType.Int, rigaDettaglioInventario.GetField<int>("IdCoordinataX"));
                    pars.Add("@IdCoordinataY", DataType.Int, rigaDettaglioInventario.GetField<int>("IdCoordinataY"));
                    pars.Add("@IdCoordinataZ", DataType.Int, rigaDettaglioInventario.GetField<int>("IdCoordinataZ"));
                    pars.Add("@IdCoordinataW", DataType.Int, rigaDettaglioInventario.GetField<int>("IdCoordinataW"));
                    pars.Add("@Attributo", DataType.String, rigaDettaglioInventario.GetField<string>("Attributo"));
                    pars.Add("@CodCommessa", DataType.String, rigaDettaglioInventario.GetField<string>("CodCommessa"));
                    pars.Add("@CodSottoCommessa", DataType.String, rigaDettaglioInventario.GetField<string>("CodSottoCommessa"));
                    pars.Add("@IdColumn", DataType.Int, rigaDettaglioInventario.GetField<int>("IdColumn"));
                    pars.Add("@MAXNrDettaglioMovimentazione", DataType.Int, maxNrDettaglioRigaInventario);
                    pars.Add("@Sequenziale", DataType.Int, sequenziale);
                    sb.Clear();
                    // The row to update is found by matching all of its key columns plus IdColumn.
                    // Attributo, commessa and sottocommessa are compared with NULL replaced by an
                    // empty string, so a NULL in the table matches the value read for that row.
                    sb.Append("UPDATE D ");
                    sb.Append("SET D.NrDettaglioMovimentazione = @MAXNrDettaglioMovimentazione + @Sequenziale ");
                    sb.AppendFormat("FROM {0} D ", Entity.RigheArticoli.Slave.TableName);
                    sb.Append("WHERE IdRiga = @IdRiga AND IdLotto = @IdLotto AND IdMatricola = @IdMatricola AND ");
                    sb.Append("IdVariante1 = @IdVariante1 AND IdVariante2 = @IdVariante2 AND IdVariante3 = @IdVariante3 AND IdVariante4 = @IdVariante4 AND IdVariante5 = @IdVariante5 AND ");
                    sb.Append("IdCoordinataX = @IdCoordinataX AND IdCoordinataY = @IdCoordinataY AND IdCoordinataZ = @IdCoordinataZ AND IdCoordinataW = @IdCoordinataW AND ");
                    sb.Append("ISNULL(Attributo, '') = @Attributo AND ISNULL(CodCommessa, '') = @CodCommessa AND ISNULL(CodSottoCommessa, '') = @CodSottoCommessa AND IdColumn = @IdColumn");
                    dB.ExecuteCommand(sb.ToString(), pars);
                    sequenziale = sequenziale + 1;
                }
            }


            // Articles with no details to manage keep their counts on the article row. This copies
            // GiacenzaFisica and QuantitaRettifica to the detail rows wherever the rectification
            // is nonzero and the values differ, because the movement is built from the details.
            sb.Clear();
            sb.Append("UPDATE D ");
            sb.Append("SET D.GiacenzaFisica = T.GiacenzaFisica, D.QuantitaRettifica = T.QuantitaRettifica ");
            sb.AppendFormat("FROM {0} T ", Entity.RigheArticoli.Master.TableName);
            sb.AppendFormat("INNER JOIN {0} D ON T.IdRiga = D.IdRiga ", Entity.RigheArticoli.Slave.TableName);
            sb.Append("WHERE T.Deposito_GestisceUbicazioni = 0 AND T.GestitoLotti = 0 AND T.GestitoMatricole = 0 AND T.GestitoVarianti = 0 AND ");
            sb.Append("T.QuantitaRettifica <> 0 AND (T.GiacenzaFisica <> D.GiacenzaFisica OR T.QuantitaRettifica <> D.QuantitaRettifica) ");
            dB.ExecuteCommand(sb.ToString(), pars);
        }
    }
}
