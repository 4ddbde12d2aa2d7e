/*
 * Runs a multi-step wizard that turns agents' Enasarco contribution data into proforma fee notes
 * (parcelle) and then into accounting first-note documents, one per proforma row. The
 * state-transition overrides dispatch on Entity.CurrentState: moving forward builds the distinte,
 * the proforma tables, the parcels and finally the documents, and moving back drops or rebuilds
 * them. Working data lives in temp tables whose references sit on the entity
 * (ProformaDatiParcella, ContributiEnasarcoSelezionati, RigheParcellaSelezione, TempEnasarco,
 * TempEnasarcoQuote, DatiParcellaTemp, EsitoPositivo, EsitoNegativo), and later steps reach them
 * only by table name. GeneraDistintaTrimestrale picks the distinta source: the ATTEnasarco tables
 * when set, otherwise the _TMPDistintaEnasarco copies built during the wizard. CreaDocumenti
 * either simulates or saves each document in its own transaction, and records every outcome in the
 * positive or negative result tables.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Wizard engine whose whole state is a GeneraProformaAgentiEntity kept in the base class's
    /// mEntity field; every step reads and writes that entity and the temp tables it names.
    /// </summary>
    public class GeneraProformaAgentiEngine : WizardEngineBase
    {
        #region Protected Constructors

        /// <summary>
        /// Being protected, only derived classes can call this constructor; the item name is passed
        /// unchanged to WizardEngineBase.
        /// </summary>
        protected GeneraProformaAgentiEngine(string itemName) : base(itemName)
        {
        }

        #endregion Protected Constructors

        #region Protected Properties

        /// <summary>
        /// Typed view over mEntity. The getter uses an "as" cast, so it yields null when mEntity
        /// holds another entity type, and the methods below dereference it without a check.
        /// </summary>
        protected GeneraProformaAgentiEntity Entity
        {
            get
            {
                return mEntity as GeneraProformaAgentiEntity;
            }
            set
            {
                mEntity = value;
            }
        }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// Builds the defaults for a new wizard run from the application date: its year and month
        /// become Anno and Periodo, periodicity is monthly and the first note is standard. Anno,
        /// Periodicita and Periodo are set before SetDataCompetenza runs, so that call sees them.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mEntity = base.Read();
            Entity.Anno = UserContext.Current.DataApplicazione.Year;
            Entity.Periodicita = TipoPeriodicitaBlackList.Mensile;
            // The month number is cast straight to the period enum, so March yields the enum value
            // 3.
            Entity.Periodo = (TipoDecodificaPeriodo)UserContext.Current.DataApplicazione.Month;
            Entity.TipologiaPrimaNota = TipoPrimaNota.PrimaNotaStandard;
            Entity.SetDataCompetenza();
            // The exercise is resolved from the application date, not from the competence dates
            // set just above.
            Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione));
            Entity.ProprietaPrimaNota = "DFPI";

            // The document property is looked up only to take a default sezionale from it.
            var prop = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.ProprietaPrimaNota);

            // When the property lookup is not valid, SezionaleContabile keeps whatever base.Read
            // produced; if that is empty, CheckEntity blocks the Impostazioni step until the user
            // sets it.
            if (prop.IsValid)
            {
                Entity.SezionaleContabile = prop.SezionaleIvaAcquistiDefinitivo;
            }

            // The Enasarco parameters come from the current agent parameters.
            Entity.SetParametriEnasarco(AlbeTorCommon.GetParametriAgenti(AlbeTor));
            // Agent exclusion is switched on by default for every new run.
            Entity.EscludiAgenti = true;
            return Entity;
        }

        /// <summary>
        /// Restores a saved template, then reloads the Enasarco parameters from the current agent
        /// parameters, overwriting whatever the template supplied.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            mEntity = base.ReadFromTemplate(templateName);

            Entity.SetParametriEnasarco(AlbeTorCommon.GetParametriAgenti(AlbeTor));
            return Entity;
        }

        /// <summary>
        /// Validates only forward moves (NextState and LastState); moving back or to the first
        /// state is never checked. The checks depend on the state being left.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Any other operation falls through with no messages, so the move proceeds.
            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
            {
                switch (Entity.CurrentState)
                {
                    case "Selezione":
                        // Leaving Selezione needs at least one selected proforma row; a missing
                        // ProformaDatiParcella table also counts as none selected.
                        if (!CheckDistinteSelezionate())
                        {
                            messageList.Add(new MessageItem("Nessun Agente selezionato", -1));
                        }

                        // The result is the company name of the first selected agent that already
                        // has a distinta for Anno and Periodo; null means none was found.
                        var result = this.CheckDistinteGiaCreate();
                        if (!string.IsNullOrEmpty(result))
                        {
                            // This one is added as a Warning and names the agent through the
                            // format argument.
                            messageList.Add(new MessageItem("Esiste già una distinta enasarco creata per questo periodo e per questo agente {0}", -1, MessageType.Warning, result));
                        }

                        break;

                    // Leaving Impostazioni needs causale, property and sezionale, plus
                    // previdential and assistance rate rows whose validity covers both competence
                    // dates and whose percentages are all non-zero.
                    case "Impostazioni":
                        if (string.IsNullOrEmpty(Entity.CausaleContabile))
                        {
                            messageList.Add(new MessageItem("Impostare la Causale Contabile", -1));
                        }
                        if (string.IsNullOrEmpty(Entity.ProprietaPrimaNota))
                        {
                            messageList.Add(new MessageItem("Impostare la Proprietà Prima Nota", -1));
                        }
                        if (string.IsNullOrEmpty(Entity.SezionaleContabile))
                        {
                            messageList.Add(new MessageItem("Impostare il Sezionale Contabile", -1));
                        }
                        if (!AliquotePrevidenziali())
                        {
                            messageList.Add(new MessageItem("Per la data indicata impostare un range di date valide per le aliquote previdenziali su Parametri Agenti", -1));
                        }
                        if (PercAliquotePrevidenzialiaZero())
                        {
                            messageList.Add(new MessageItem("Impostare le percentuali delle aliquote previdenziali su Parametri Agenti", -1));
                        }
                        if (!AliquoteAssistenziali())
                        {
                            messageList.Add(new MessageItem("Per la data indicata impostare un range di date valide per le aliquote assistenziali su Parametri Agenti", -1));
                        }
                        if (PercAliquoteAssistenzialiaZero())
                        {
                            messageList.Add(new MessageItem("Impostare le percentuali delle aliquote assistenziali su Parametri Agenti", -1));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Going back to the first state from Selezione, Simulazione or Esito drops every working
        /// temp table and clears its reference; from any other state nothing is dropped. The result
        /// is always empty.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            var result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Selezione":
                case "Simulazione":
                case "Esito":
                    DeleteOldTables();
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Jumps to the end and saves for real (isSimulazione false). The order matters: parcels
        /// must exist (DaSelezioneASimulazione) and be updated (AggiornaParcelle) before
        /// CreaDocumenti reads them.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            var result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                // From Selezione the simulation step runs first, because the parcels CreaDocumenti
                // needs are only built there.
                case "Selezione":
                    DaSelezioneASimulazione(result);
                    this.AggiornaParcelle();
                    this.CreaDocumenti(result, false);
                    break;

                // From Simulazione or ListaControllo the parcels already exist, so only the update
                // and the save run.
                case "Simulazione":
                case "ListaControllo":
                    this.AggiornaParcelle();
                    this.CreaDocumenti(result, false);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Forward move, one action per state left. Simulazione saves nothing (CreaDocumenti with
        /// true), while ListaControllo saves for real without re-running AggiornaParcelle.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            var result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                // Leaving Filtri clears the temporary distinte that never produced a document,
                // using the Filtri year and quarter.
                case "Filtri":
                    CancellaDistinteNonGenerate();
                    break;

                case "Impostazioni":
                    DaImpostazioniASelezione(result);
                    break;

                case "Selezione":
                    DaSelezioneASimulazione(result);
                    break;

                // The simulated run fills the result tables so the user can inspect them before
                // saving.
                case "Simulazione":
                    this.AggiornaParcelle();
                    this.CreaDocumenti(result, true);
                    break;

                case "ListaControllo":
                    this.CreaDocumenti(result, false);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Going back is handled only from Simulazione. It clears ungenerated distinte and rebuilds
        /// the selection, and since DaImpostazioniASelezione drops the working tables first,
        /// selection changes made in Selezione are not carried over.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            var result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Simulazione":
                    CancellaDistinteNonGenerate();
                    this.DaImpostazioniASelezione(result);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Handles two wizard-specific actions and passes every other action name to the base
        /// class.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();
            switch (actionName)
            {
                // Deselects every proforma row whose SonoInTarget is 0 with a single UPDATE, then
                // refreshes the table and returns it so the grid shows the new flags.
                case "DeselezionaNonTarget":
                    var dataBase = DataDBFactory.DBCreate();
                    var builder = new StringBuilder();
                    builder.AppendFormat("Update {0} set IsSelected = 0 where SonoInTarget = 0 ", Entity.ProformaDatiParcella.TableName);
                    dataBase.ExecuteCommand(builder.ToString());
                    this.Refresh(Entity.ProformaDatiParcella);
                    result.Data.Add(Entity.ProformaDatiParcella);
                    return result;
                // Recomputes the parcel of the current row only; both tables are returned because
                // RefreshDatiParcella refreshes both.
                case "RefreshDatiParcella":
                    RefreshDatiParcella(new List<RigaSelezioneProformaAgentiDatiParcella>() { Entity.CurrentRigaDatiParcella });
                    result.Data.Add(Entity.ProformaDatiParcella);
                    result.Data.Add(Entity.RigheParcellaSelezione);
                    return result;
                default:
                    return base.Action(actionName);
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// True when ATTAgentiAliquotePrevidenziali has a row whose validity covers both
        /// DataCompetenzaDal and DataCompetenzaAl. A null Al counts as open up to a fixed
        /// far-future date. Both dates must fall in the same row: a period split across two
        /// adjacent validity rows, each covering one end, returns false.
        /// </summary>
        private bool AliquotePrevidenziali()
        {
            var dataLayer = DataDBFactory.DBCreate();
            var builder = new StringBuilder();
            var table = new DataTable();
            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Data1", DataType.Date, Entity.DataCompetenzaDal));
            dataParameters.Add(new DataParameter("@Data2", DataType.Date, Entity.DataCompetenzaAl));

            // Clearing the fresh builder has no effect; the query is built from scratch.
            builder.Clear();
            builder.Append("Select * from ATTAgentiAliquotePrevidenziali ");
            builder.Append("WHERE @Data1 BETWEEN Dal AND ISNULL(Al, CONVERT(DATETIME,'20991231',112)) ");
            builder.Append("AND @Data2 BETWEEN Dal AND ISNULL(Al, CONVERT(DATETIME,'20991231',112)) ");

            dataLayer.ExecuteRead(table, builder.ToString(), dataParameters);

            return (table.Rows.Count > 0);
        }

        /// <summary>
        /// Uses the same covering-row filter as AliquotePrevidenziali and returns true when any
        /// covering row has a zero in one of the six mono- or pluri-mandate percentages;
        /// CheckEntity then asks for the rates to be completed.
        /// </summary>
        private bool PercAliquotePrevidenzialiaZero()
        {
            var dataLayer = DataDBFactory.DBCreate();
            var builder = new StringBuilder();
            var table = new DataTable();
            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Data1", DataType.Date, Entity.DataCompetenzaDal));
            dataParameters.Add(new DataParameter("@Data2", DataType.Date, Entity.DataCompetenzaAl));

            builder.Clear();
            builder.Append("Select * from ATTAgentiAliquotePrevidenziali ");
            builder.Append("WHERE @Data1 BETWEEN Dal AND ISNULL(Al, CONVERT(DATETIME,'20991231',112)) ");
            builder.Append("AND @Data2 BETWEEN Dal AND ISNULL(Al, CONVERT(DATETIME,'20991231',112)) ");
            builder.Append("AND (PercMandanteMonoMandatari = 0 OR PercAgenteMonoMandatari = 0 OR PercTotaleMonoMandatari = 0 ");
            builder.Append("OR PercMandantePluriMandatari = 0 OR PercAgentePluriMandatari = 0 OR PercTotalePluriMandatari = 0) ");

            dataLayer.ExecuteRead(table, builder.ToString(), dataParameters);

            return (table.Rows.Count > 0);
        }

        /// <summary>
        /// Same covering test as AliquotePrevidenziali, run against the assistance rate table.
        /// </summary>
        private bool AliquoteAssistenziali()
        {
            var dataLayer = DataDBFactory.DBCreate();
            var builder = new StringBuilder();
            var table = new DataTable();
            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Data1", DataType.Date, Entity.DataCompetenzaDal));
            dataParameters.Add(new DataParameter("@Data2", DataType.Date, Entity.DataCompetenzaAl));

            builder.Clear();
            builder.Append("Select * from ATTAgentiAliquoteAssistenziali ");
            builder.Append("WHERE @Data1 BETWEEN Dal AND ISNULL(Al, CONVERT(DATETIME,'20991231',112)) ");
            builder.Append("AND @Data2 BETWEEN Dal AND ISNULL(Al, CONVERT(DATETIME,'20991231',112)) ");

            dataLayer.ExecuteRead(table, builder.ToString(), dataParameters);

            return (table.Rows.Count > 0);
        }

        /// <summary>
        /// Joins each assistance bracket (scaglione) to its parent rate on IdParametri and
        /// IdValidita. One bracket of a covering rate with a zero mandante, agent or total
        /// percentage is enough to return true.
        /// </summary>
        private bool PercAliquoteAssistenzialiaZero()
        {
            var dataLayer = DataDBFactory.DBCreate();
            var builder = new StringBuilder();
            var table = new DataTable();
            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Data1", DataType.Date, Entity.DataCompetenzaDal));
            dataParameters.Add(new DataParameter("@Data2", DataType.Date, Entity.DataCompetenzaAl));

            builder.Clear();
            builder.Append("Select * from ATTAgentiAliquoteAssistenzialiScaglioni S ");
            builder.Append("INNER JOIN ATTAgentiAliquoteAssistenziali A ON A.IdParametri = S.IdParametri AND A.IdValidita = S.IdValidita ");
            builder.Append("WHERE @Data1 BETWEEN Dal AND ISNULL(Al, CONVERT(DATETIME,'20991231',112)) ");
            builder.Append("AND @Data2 BETWEEN Dal AND ISNULL(Al, CONVERT(DATETIME,'20991231',112)) ");
            builder.Append("AND (PercMandante = 0 OR PercAgente = 0 OR PercTotale = 0) ");

            dataLayer.ExecuteRead(table, builder.ToString(), dataParameters);

            return (table.Rows.Count > 0);
        }

        /// <summary>
        /// Builds the selection after Impostazioni. It drops the old working tables, fills in
        /// missing parameters, in monthly mode generates the distinte and copies them to the _TMP
        /// tables, then runs CalcolaProforma. Parameters are added only when absent, so values
        /// already in the Filtri set win.
        /// </summary>
        private void DaImpostazioniASelezione(ResultEntity result)
        {
            this.DeleteOldTables();
            DataParameters parameters = Entity.GetDataParameters("Filtri");

            if (!parameters.Contains("TabellaSelezione"))
            {
                // DeleteOldTables has just cleared ProformaDatiParcella, so the null-conditional
                // yields a null table name here.
                parameters.Add(new DataParameter("TabellaSelezione", DataType.String, Entity.ProformaDatiParcella?.TableName));
            }
            if (!parameters.Contains("Periodicita"))
            {
                parameters.Add(new DataParameter("Periodicita", DataType.Int, Entity.Periodicita));
            }

            // Monthly mode only: the distinte are generated from the filters; in quarterly mode
            // the persisted ATTEnasarco tables are read instead.
            if (!Entity.GeneraDistintaTrimestrale)
            {
                if (!parameters.Contains("DataDistinta"))
                {
                    parameters.Add(new DataParameter("DataDistinta", DataType.Date, Entity.DataDistinta));
                }
                if (!parameters.Contains("FromGeneraProforma"))
                {
                    parameters.Add(new DataParameter("FromGeneraProforma", DataType.Boolean, true));
                }
                // GetDistinteDaGenerare returns the distinta temp tables; PreparaTabelleDistinte
                // copies the first three into the physical _TMP tables that later joins use.
                var tables = this.CreateDataLayer<DistinteEnasarcoDataLayer>("DistinteEnasarcoDataLayer").GetDistinteDaGenerare(parameters);
                PreparaTabelleDistinte(result, tables);
            }
            // Runs in both modes and replaces the proforma tables on the entity when rows come
            // back.
            this.CalcolaProforma(result);
            if (!Entity.GeneraDistintaTrimestrale)
            {
                CancellaDistinteNonGenerate();
            }
        }

        /// <summary>
        /// Turns the selection into parcels. Quote rows and Enasarco rows of unselected agents are
        /// deleted first; in monthly mode the selected values are folded into AltreCompetenze and
        /// the distinte are recomputed; parcels are then generated in both modes.
        /// </summary>
        private void DaSelezioneASimulazione(ResultEntity result)
        {
            var dataLayer = DataDBFactory.DBCreate();
            var builder = new StringBuilder();

            // Quote rows go first because this delete finds them by joining through TempEnasarco;
            // deleting TempEnasarco first would leave them unmatched.
            builder.AppendFormat(@"delete tq from {0} tq
                                inner join {1} te on te.IdRiga = tq.IdRiga and te.IdValidita = tq.IdValidita
                                inner join {2} pdp on te.IdAnagrafica = pdp.IdAgenteCollegato
                                where pdp.IsSelected = 0", Entity.TempEnasarcoQuote.TableName, Entity.TempEnasarco.TableName, Entity.ProformaDatiParcella.TableName);
            dataLayer.ExecuteCommand(builder.ToString());
            builder.Clear();
            builder.AppendFormat(@"delete te from {0} te
                                inner join {1} pdp on te.IdAnagrafica = pdp.IdAgenteCollegato
                                where pdp.IsSelected = 0", Entity.TempEnasarco.TableName, Entity.ProformaDatiParcella.TableName);
            dataLayer.ExecuteCommand(builder.ToString());
            builder.Clear();
            // Monthly mode: each selected agent's extra values are added to AltreCompetenze before
            // the distinte are recomputed.
            if (!Entity.GeneraDistintaTrimestrale)
            {
                // Each of the six value slots is added when its TipoRiga is 1 or 3, or 2 when the
                // supplier's causale has SpeseSoggEnasarco = 1. For example, TipoRiga1 = 1 with
                // Valore1 = 100 and TipoRiga2 = 2 with Valore2 = 50 on a causale where
                // SpeseSoggEnasarco is 0 adds 100. Because of the left join, a supplier with no
                // matching causale gets none of its type-2 values added.
                builder.AppendFormat(@"Update te Set AltreCompetenze = AltreCompetenze 
                                                                           + 
                                                                           Case when (pdp.TipoRiga1 = 1 or pdp.TipoRiga1 = 3 or (pdp.TipoRiga1 = 2 and p.SpeseSoggEnasarco = 1)) 
                                                                            and Valore1 <> 0 then Valore1 else 0 end
                                                                           +
                                                                           Case when (pdp.TipoRiga2 = 1 or pdp.TipoRiga2 = 3  or (pdp.TipoRiga2 = 2 and p.SpeseSoggEnasarco = 1)) 
                                                                            and Valore2 <> 0 then Valore2 else 0 end
                                                                           +
                                                                           Case when (pdp.TipoRiga3 = 1 or pdp.TipoRiga3 = 3  or (pdp.TipoRiga3 = 2 and p.SpeseSoggEnasarco = 1)) 
                                                                            and Valore3 <> 0 then Valore3 else 0 end
                                                                           +
                                                                           Case when (pdp.TipoRiga4 = 1 or pdp.TipoRiga4 = 3  or (pdp.TipoRiga4 = 2 and p.SpeseSoggEnasarco = 1)) 
                                                                            and Valore4 <> 0 then Valore4 else 0 end
                                                                           +
                                                                           Case when (pdp.TipoRiga5 = 1 or pdp.TipoRiga5 = 3  or (pdp.TipoRiga5 = 2 and p.SpeseSoggEnasarco = 1)) 
                                                                            and Valore5 <> 0 then Valore5 else 0 end
                                                                           +
                                                                           Case when (pdp.TipoRiga6 = 1 or pdp.TipoRiga6 = 3 or (pdp.TipoRiga6 = 2 and p.SpeseSoggEnasarco = 1)) 
                                                                            and Valore6 <> 0 then Valore6 else 0 end
                                                                

                                from {0} te
                                inner join {1} pdp on te.IdAnagrafica = pdp.IdAgenteCollegato
								inner join {2} f on pdp.IdAnagrafica = f.idanagrafica
								left join {3} p on f.prcCausale = p.CodCausale
                                where pdp.IsSelected = 1", Entity.TempEnasarco.TableName, Entity.ProformaDatiParcella.TableName, "STDAnagraficaFornitori", "PRCCausaliPerc");
                dataLayer.ExecuteCommand(builder.ToString());

                // Parameters for ATTAggiornaEnasarco; DistintaTrimestrale is always false on this
                // path.
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("DataInizio", DataType.Date, Entity.DataCompetenzaDal));
                parameters.Add(new DataParameter("DataFine", DataType.Date, Entity.DataCompetenzaAl));
                parameters.Add(new DataParameter("TempEnasarco", DataType.String, Entity.TempEnasarco?.TableName));
                parameters.Add(new DataParameter("TempEnasarcoQuote", DataType.String, Entity.TempEnasarcoQuote?.TableName));
                parameters.Add(new DataParameter("DistintaTrimestrale", DataType.Boolean, false));
                parameters.Add(new DataParameter("FromGeneraProforma", DataType.Boolean, true));

                var tempTableNames = new string[] { "SelezioneDistinteEnasarcoDocumenti", "SelezioneDistinteEnasarcoMaster", "SelezioneDistinteEnasarcoSlave" };
                // The stored procedure fills three new temp tables (documents, master, slave),
                // which replace the earlier distinta copies in the _TMP tables.
                var tables = this.CreateTempTableSP<RigaSelezioneDistintaEnasarco, RigaSelezioneDistintaEnasarcoRighe, RigaSelezioneDistintaEnasarcoRigheQuote>(tempTableNames, "ATTAggiornaEnasarco", parameters);
                PreparaTabelleDistinte(result, tables);
                // The proforma is recomputed from the updated distinte, so the tables passed to
                // GeneraParcelle below are the new ones whenever it returned rows.
                this.CalcolaProforma(result);
            }
            this.GeneraParcelle(result, new TempTable[] { Entity.ProformaDatiParcella, Entity.ContributiEnasarcoSelezionati, Entity.RigheParcellaSelezione });
        }

        /// <summary>
        /// Re-saves the parcel of every proforma row, selected or not. For each row it reads the
        /// parcel definition through the DefinizioneDatiParcella modal engine with the row's
        /// parameters and stores it via UpdateParcellaProforma on the shared data layer. One engine
        /// instance serves all rows.
        /// </summary>
        private void AggiornaParcelle()
        {
            var builder = new StringBuilder();
            var dataLayer = DataDBFactory.DBCreate();

            builder.AppendFormat("Select * from {0} ", Entity.ProformaDatiParcella.TableName);
            var listDatiParcella = dataLayer.ExecuteRead<List<RigaSelezioneProformaAgentiDatiParcella>>(builder.ToString());

            ModalEngineBase engine = this.CreateEngine<ModalEngineBase>("DefinizioneDatiParcella");

            foreach (RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella in listDatiParcella)
            {
                ParametriDatiParcelle parameters = Entity.GetParametriParcella(rigaSelezioneProformaAgentiDatiParcella);
                DefinizioneDatiParcellaEntity definizioneDatiParcellaEntity = engine.ExecuteRead<DefinizioneDatiParcellaEntity>(parameters);
                this.CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer").UpdateParcellaProforma(dataLayer, parameters, definizioneDatiParcellaEntity);
            }
        }

        /// <summary>
        /// Builds the first-note document of each proforma row and records the outcome. Rows with
        /// no errors go to EsitoPositivo; when isSimulazione is false they are also saved together
        /// with the distinta flags in a per-row transaction. Rows with errors, or whose save fails,
        /// go to EsitoNegativo with their messages.
        /// </summary>
        private void CreaDocumenti(ResultEntity result, bool isSimulazione)
        {
            var dataLayer = DataDBFactory.DBCreate();
            var builder = new StringBuilder();
            // The "where 0 = 1" clause copies no rows, so SELECT ... INTO only creates an empty
            // table; the literal expressions just fix each column's type.
            builder.Append(@"select IdPrimaNota = Convert(int,0), TipoDocumento = Convert(int,0), DataRegistrazione = Convert(datetime,'20160101'), RagioneSociale = REPLICATE(40, ''), RagioneSocialeAgente = REPLICATE(40, ''),  Causale = REPLICATE(50, ''), Numero = REPLICATE(16, ''), Totale = Convert(money,0),TipoRegistro = Convert(int,0) ");
            builder.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            builder.Append("from StdParametriAzienda where 0 = 1 ");

            var builderSlave = new StringBuilder();
            builderSlave.Append(@"select IdParcella = Convert(int,0), NumeroDocumento = REPLICATE(16, ''), DataDocumento = Convert(datetime,'20160101'), RagioneSociale = REPLICATE(40, ''), RagioneSocialeAgente = REPLICATE(40, '') ");
            builderSlave.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            builderSlave.Append("from StdParametriAzienda where 0 = 1 ");

            var builderMsg = new StringBuilder();
            builderMsg.Append(@"SELECT IdParcella = Convert(int,0), REPLICATE(100, '') AS Messaggio ");
            builderMsg.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            builderMsg.Append("from StdParametriAzienda where 0 = 1 ");

            // The master and slave tables of the negative result are linked on IdParcella, so each
            // message sits under its row.
            var relation = new PropertyRelation("IdParcella", "IdParcella", DataType.Int);
            var esitoPositivo = this.CreateTempTable<RigaEsitoPositivoProformaAgenti>("EsitoPositivo", builder.ToString());
            var esitoNegativo = this.CreateTempTable1N<RigaSelezioneProformaAgentiDatiParcella, RigaEsitoNegativoProformaAgentiSlave>("EsitoNegativo", builderSlave.ToString(), builderMsg.ToString(), relation);

            // The previous result tables are dropped only after the new ones exist, and the entity
            // then points at the new ones.
            if (Entity.EsitoPositivo != null)
            {
                DropTempTable(Entity.EsitoPositivo);
            }
            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            Entity.EsitoPositivo = esitoPositivo;
            Entity.EsitoNegativo = esitoNegativo;

            builder.Clear();
            builder.AppendFormat("Select * from {0} ", Entity.ProformaDatiParcella.TableName);
            // Every proforma row is read, not only the selected ones.
            var listDatiParcella = dataLayer.ExecuteRead<List<RigaSelezioneProformaAgentiDatiParcella>>(builder.ToString());

            // Monthly mode only: the parcel of each row is refreshed through the "OkProforma"
            // action before documents are built from it.
            if (!Entity.GeneraDistintaTrimestrale)
            {
                RefreshDatiParcella(listDatiParcella);
            }

            builder.Clear();
            // Loads every parcel line attached to a proforma row in one query; the loop then picks
            // each row's lines by IdRigaPadre.
            builder.AppendFormat(@"Select righe.* from {0} righe 
                            inner join {1} teste on righe.IdRigaPadre = teste.IdRiga
                            ", Entity.RigheParcellaSelezione.TableName, Entity.ProformaDatiParcella.TableName);

            var carichiParcella = dataLayer.ExecuteRead<List<RigaParcellaSelezione>>(builder.ToString());

            // The standard or the provisional document engine is chosen from TipologiaPrimaNota;
            // one instance serves all rows, and each iteration reads its document entity from it.
            var primeNoteDocumentiEngine = Entity.TipologiaPrimaNota == TipoPrimaNota.PrimaNotaStandard ? this.CreateEngine<PrimeNoteDocumentiEngine>("PrimeNoteDocumenti") : this.CreateEngine<PrimeNoteDocumentiEngine>("PrimeNoteDocumentiProvv");
            var causale = AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile);

            foreach (RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella in listDatiParcella)
            {
                var righeParcellaAgente = carichiParcella.Where(p => p.IdRigaPadre == rigaSelezioneProformaAgentiDatiParcella.IdRiga).ToList();
                var messageList = new MessageList();
                var primaNotaDocumentoEntity = primeNoteDocumentiEngine.ExecuteRead<PrimaNotaDocumentoEntity>();
                // With WarningBloccanti set, this branch only flags rows whose BaseDiCalcolo and
                // Imponibile are both zero, adding a warning.
                if (Entity.WarningBloccanti)
                {
                    if ((rigaSelezioneProformaAgentiDatiParcella.BaseDiCalcolo == 0) && (rigaSelezioneProformaAgentiDatiParcella.Imponibile == 0))
                    {
                        messageList.Add(new MessageItem("Totale Prima nota documento a zero ", -1, MessageType.Warning));
                    }
                }
                else
                {
                    // The header goes first because GetDatiParcelle needs the IdAnagrafica it
                    // sets. The parcel's VAT castelletto then becomes VAT rows before the first
                    // totals are computed.
                    PreparaTestaPrimaNota(rigaSelezioneProformaAgentiDatiParcella, primaNotaDocumentoEntity, causale);
                    DefinizioneDatiParcellaEntity ddp;
                    DatiParcelle datiParcella = GetDatiParcelle(listDatiParcella, rigaSelezioneProformaAgentiDatiParcella, righeParcellaAgente, primaNotaDocumentoEntity.IdAnagrafica, out ddp);
                    primaNotaDocumentoEntity.SetDatiParcelle(datiParcella);

                    primaNotaDocumentoEntity.AggiungiRigheIvaPercipiente(ddp.CastellettoIvaEDI);
                    primaNotaDocumentoEntity.CalcolaTotali();
                    // MonteAcquisti is true as soon as one castelletto line takes part in the
                    // purchase total.
                    primaNotaDocumentoEntity.MonteAcquisti = ddp.CastellettoIvaEDI.Castelletto.Where(a => a.PartecipaAlMonteAcquisti).Count() >= 1;
                    primaNotaDocumentoEntity.GestisciRigheSezioneContabile(false, false);

                    // Each accounting row gets account and anagraphic data valued at the
                    // accounting competence date, or at the document date when that date is still
                    // the null sentinel.
                    foreach (PrimaNotaRigaDocumento riga in primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>())
                    {
                        LeggiInfoAnagrafiche(riga, primaNotaDocumentoEntity.DataCompetenzaContabile == DBHelper.NullDateValue ? primaNotaDocumentoEntity.DataDocumento : primaNotaDocumentoEntity.DataCompetenzaContabile);
                    }

                    // These two flags are passed in the order totale then percipiente, which is
                    // not the order they are read here.
                    var generaScadenzeConfiguredPercipienti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, ddp.Impostazioni.ContoEnasarcoPercipiente).GeneraScadenze;
                    var generaScadenzeConfiguredTotale = AlbeTorCommon.GetPianoDeiConti(AlbeTor, ddp.Impostazioni.ContoEnasarcoTotale).GeneraScadenze;

                    primaNotaDocumentoEntity.AggiungiRigheContabiliPercipienti(ddp.Impostazioni, rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica, generaScadenzeConfiguredTotale, generaScadenzeConfiguredPercipienti);

                    var isscadenzario = false;
                    // With the Scadenze module licensed, every header row on a supplier-type
                    // account is tied to the document's supplier and generates due items.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
                    {
                        foreach (PrimaNotaRigaContabileBase riga in primaNotaDocumentoEntity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Testa).ToList())
                        {
                            var piano = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, riga.CodiceConto);
                            if (piano.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                            {
                                riga.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                                riga.IdAnagrafica = primaNotaDocumentoEntity.IdAnagrafica;
                                riga.GeneraScadenze = true;
                            }
                        }
                    }
                    else
                    {
                        // Without that module, the six agent-parameter accounts are checked in
                        // order, and the first one that generates due items stops the scan and
                        // sets isscadenzario.
                        var parametriAgenti = AlbeTorCommon.GetParametriAgenti(AlbeTor);
                        if (parametriAgenti.IsValid)
                        {
                            if (!string.IsNullOrEmpty(parametriAgenti.CodConto1))
                            {
                                isscadenzario = CtrlConto(parametriAgenti.CodConto1);
                            }
                            if (!isscadenzario && !string.IsNullOrEmpty(parametriAgenti.CodConto2))
                            {
                                isscadenzario = CtrlConto(parametriAgenti.CodConto2);
                            }
                            if (!isscadenzario && !string.IsNullOrEmpty(parametriAgenti.CodConto3))
                            {
                                isscadenzario = CtrlConto(parametriAgenti.CodConto3);
                            }
                            if (!isscadenzario && !string.IsNullOrEmpty(parametriAgenti.CodConto4))
                            {
                                isscadenzario = CtrlConto(parametriAgenti.CodConto4);
                            }
                            if (!isscadenzario && !string.IsNullOrEmpty(parametriAgenti.CodConto5))
                            {
                                isscadenzario = CtrlConto(parametriAgenti.CodConto5);
                            }
                            if (!isscadenzario && !string.IsNullOrEmpty(parametriAgenti.CodConto6))
                            {
                                isscadenzario = CtrlConto(parametriAgenti.CodConto6);
                            }
                        }
                    }

                    //Controllo presenza righe infragruppo
                    primaNotaDocumentoEntity.VerificaPresenzaRigheInfragruppo();
                    // Totals are computed again because rows were added after the first
                    // CalcolaTotali.
                    primaNotaDocumentoEntity.CalcolaTotali();

                    primaNotaDocumentoEntity.CollegaScadenzeARighe();
                    // Balancing runs after due items are linked, so the row it adjusts is chosen
                    // among header rows that generate no due items.
                    SistemaScostamento(primaNotaDocumentoEntity);

                    // The engine's own check replaces the list; the license warning is appended
                    // after it so that it is kept.
                    messageList = primeNoteDocumentiEngine.ExecuteCheckEntity();
                    if (isscadenzario)
                    {
                        messageList.Add(new MessageItem("Impossibile creare la prima nota. La licenza in uso non prevede la Gestione dei Conti a Scadenziario e sono stati inseriti dei conti nei parametri agenti che generano scadenze", -1, MessageType.Warning));
                    }
                }

                // In simulation nothing is written except the positive result row; in a real run
                // the document and the distinta flags are saved in one transaction.
                if (!messageList.HasErrors)
                {
                    if (!isSimulazione)
                    {
                        // A new data layer per document lets each document commit or roll back
                        // alone, so a failure does not undo documents already saved.
                        dataLayer = DataDBFactory.DBCreate();
                        dataLayer.Open();
                        try
                        {
                            dataLayer.BeginTransaction();
                            primeNoteDocumentiEngine.ExecuteUpdate(dataLayer);
                            builder.Clear();

                            var parameters = new DataParameters();
                            parameters.Add(new DataParameter("TipoDocGenerato", DataType.Int, primaNotaDocumentoEntity.TipoDocumento));
                            parameters.Add(new DataParameter("IdPrimaNota", DataType.Int, primaNotaDocumentoEntity.IdDocumento));
                            parameters.Add(new DataParameter("IdColumn", DataType.Int, rigaSelezioneProformaAgentiDatiParcella.IdColumn));
                            // Marks as generated every distinta row that fed this proforma row,
                            // storing the type and id of the new document. The join runs distinta
                            // rows, then selected contributions, then proforma rows, filtered by
                            // IdColumn; the distinta table comes from GetTabellaDistintaRighe.
                            builder.Append("Update CER set CER.DocumentoGenerato = 1, CER.TipoDocumentoGenerato = @TipoDocGenerato, CER.IdDocumentoGenerato = @IdPrimaNota ");
                            builder.AppendFormat("From {0} AS CER ", this.GetTabellaDistintaRighe());
                            builder.AppendFormat("Inner join {0} as CES on CER.IdDoc = CES.IdDocEnasarco and CER.IdRiga = CES.IdRigaEnasarco ", Entity.ContributiEnasarcoSelezionati.TableName);
                            builder.AppendFormat("Inner join {0} as PAR on CES.IdRiga = PAR.IdRiga ", Entity.ProformaDatiParcella.TableName);
                            builder.Append("Where PAR.IdColumn = @IdColumn");
                            dataLayer.ExecuteCommand(builder.ToString(), parameters);
                            dataLayer.CommitTransaction();

                            // Written only after the commit, on its own connection, so it is not
                            // part of the document transaction.
                            AddPositivo(new RigaEsitoPositivoProformaAgenti()
                            {
                                IdPrimaNota = primaNotaDocumentoEntity.IdDocumento,
                                TipoDocumento = primaNotaDocumentoEntity.TipoDocumento,
                                TipoRegistro = primaNotaDocumentoEntity.TipoRegistro,
                                DataRegistrazione = primaNotaDocumentoEntity.DataRegistrazione,
                                Causale = primaNotaDocumentoEntity.CausaleContabile,
                                RagioneSociale = rigaSelezioneProformaAgentiDatiParcella.RagioneSociale,
                                RagioneSocialeAgente = rigaSelezioneProformaAgentiDatiParcella.RagioneSocialeAgente,
                                Numero = rigaSelezioneProformaAgentiDatiParcella.NumeroDocumento,
                                Totale = primaNotaDocumentoEntity.TotaleDocumento
                            });
                        }
                        catch (Exception ex)
                        {
                            // Rollback only if the transaction is still open. The exception text
                            // is added to the row's messages and the row is logged as negative.
                            if (dataLayer.IsTranctionActive)
                            {
                                dataLayer.RollbackTransaction();
                            }
                            messageList.Add(new MessageItem(ex.Message, -1));
                            AddNegativo(messageList, rigaSelezioneProformaAgentiDatiParcella);
                        }
                        finally
                        {
                            if (dataLayer.IsConnectionOpened)
                            {
                                dataLayer.Close();
                            }
                        }
                    }
                    else
                    {
                        // The simulated result carries whatever id and totals the unsaved document
                        // entity holds.
                        AddPositivo(new RigaEsitoPositivoProformaAgenti()
                        {
                            IdPrimaNota = primaNotaDocumentoEntity.IdDocumento,
                            TipoDocumento = primaNotaDocumentoEntity.TipoDocumento,
                            DataRegistrazione = primaNotaDocumentoEntity.DataRegistrazione,
                            Causale = primaNotaDocumentoEntity.CausaleContabile,
                            RagioneSociale = rigaSelezioneProformaAgentiDatiParcella.RagioneSociale,
                            RagioneSocialeAgente = rigaSelezioneProformaAgentiDatiParcella.RagioneSocialeAgente,
                            Numero = rigaSelezioneProformaAgentiDatiParcella.NumeroDocumento,
                            Totale = primaNotaDocumentoEntity.TotaleDocumento
                        });
                    }
                }
                else
                {
                    // Rows with errors are logged as negative together with every warning and
                    // error in their list.
                    AddNegativo(messageList, rigaSelezioneProformaAgentiDatiParcella);
                }
            }

            // Refreshed so the wizard sees the rows inserted by AddPositivo and AddNegativo.
            this.Refresh(Entity.EsitoPositivo);
            this.Refresh(Entity.EsitoNegativo);

            // After a real run, temporary distinte still without a generated document are removed.
            if (!isSimulazione)
            {
                CancellaDistinteNonGenerate();
            }

            result.Data.Add(Entity.EsitoPositivo);
            result.Data.Add(Entity.EsitoNegativo);
        }

        /// <summary>
        /// Returns the GeneraScadenze flag of the given chart-of-accounts entry.
        /// </summary>
        private bool CtrlConto(string codConto)
        {
            var scadenziario = AlbeTorCommon.GetPianoDeiConti(AlbeTor, codConto).GeneraScadenze;
            if (scadenziario)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Balances the document: it sums Dare minus Avere in base currency over all accounting
        /// rows and, when the result is non-zero, adjusts the last header row that generates no due
        /// items. For example, Dare 100.01 against Avere 100.00 gives 0.01: the row's Dare is
        /// reduced by 0.01 if it has one, otherwise its Avere is raised by 0.01. A negative gap
        /// works the other way round. With no such row, nothing changes.
        /// </summary>
        private static void SistemaScostamento(PrimaNotaDocumentoEntity primaNotaDocumentoEntity)
        {
            if (primaNotaDocumentoEntity.GetRigheContabili().Sum(a => a.ImportoDareVB - a.ImportoAvereVB) != 0)
            {
                var scostamento = primaNotaDocumentoEntity.GetRigheContabili().Sum(a => a.ImportoDareVB - a.ImportoAvereVB);
                var ultimaRiga = primaNotaDocumentoEntity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Testa && !a.GeneraScadenze).LastOrDefault();
                if (ultimaRiga != null)
                {
                    if (scostamento > 0)
                    {
                        if (ultimaRiga.ImportoDareVB != 0)
                        {
                            ultimaRiga.ImportoDareVB = ultimaRiga.ImportoDareVB - scostamento;
                        }
                        else
                        {
                            ultimaRiga.ImportoAvere = ultimaRiga.ImportoAvere + scostamento;
                        }
                    }
                    else
                    {
                        if (ultimaRiga.ImportoDareVB != 0)
                        {
                            ultimaRiga.ImportoDareVB = ultimaRiga.ImportoDareVB + Math.Abs(scostamento);
                        }
                        else
                        {
                            ultimaRiga.ImportoAvere = ultimaRiga.ImportoAvere - Math.Abs(scostamento);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills a row with account and anagraphic data. Rows without an account code are left as
        /// they are. Filler rows read the anagraphic data from the account; other rows read it from
        /// their TipoAnagrafica and IdAnagrafica. Descrizione is overwritten with the account
        /// description.
        /// </summary>
        private void LeggiInfoAnagrafiche(PrimaNotaRigaContabileBase riga, DateTime dataValutazione)
        {
            if (riga.CodiceConto != null)
            {
                if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Filler)
                {
                    riga.InformazioniAnagrafica = AlbeTorCommon.GetInfoAnagrafica(AlbeTor, riga.CodiceConto, dataValutazione);
                }
                else
                {
                    riga.InformazioniAnagrafica = AlbeTorCommon.GetInfoAnagrafica(AlbeTor, riga.TipoAnagrafica, riga.IdAnagrafica, dataValutazione, riga.CodiceConto);
                }

                var piano = AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.CodiceConto);
                riga.DescrizioneContoContabile = piano.Descrizione;
                riga.Descrizione = piano.Descrizione;
                riga.CaratteristicheConto = piano.CaratteristicheConto;
                riga.SetInfoAnalitica(piano);
                riga.SezioneBilancio = piano.SezioneBilancio;
                riga.GeneraRateiRisconti = piano.GeneraRateiRisconti;
                riga.GeneraScadenze = piano.GeneraScadenze;
                riga.DataBlocco = piano.DataBlocco;
                // The intercompany flag comes from the account for filler rows and from the
                // anagraphic data for all others.
                if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Filler)
                {
                    riga.ContoInfragruppo = piano.Infragruppo;
                }
                else
                {
                    riga.ContoInfragruppo = riga.InformazioniAnagrafica.SoggettoInfragruppo;
                }
            }
        }

        /// <summary>
        /// Builds the parcel saved with a document. It takes the modal parameters for the supplier
        /// from ParametriModale (the first match, filled by GeneraParcelle), reads the definition,
        /// and loads the parcel head that GeneraParcelle stored in DatiParcellaTemp under the
        /// proforma row's IdRiga. It then gives the head a new counter id and adds one row per
        /// selected line, recalculating after each.
        /// </summary>
        private DatiParcelle GetDatiParcelle(List<RigaSelezioneProformaAgentiDatiParcella> listDatiParcella, RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella, List<RigaParcellaSelezione> righeParcellaAgente, int idAnagrafica, out DefinizioneDatiParcellaEntity definizioneDatiParcellaEntity)
        {
            var dataBase = DataDBFactory.DBCreate();
            var parameters = Entity.ParametriModale.FirstOrDefault(p => p.IdAnagrafica == idAnagrafica);
            var builder = new StringBuilder();
            builder.Clear();
            ModalEngineBase definizioneDatiParcella = this.CreateEngine<ModalEngineBase>("DefinizioneDatiParcella");
            definizioneDatiParcellaEntity = definizioneDatiParcella.ExecuteRead<DefinizioneDatiParcellaEntity>(parameters);
            DataParameter dataParameter = new DataParameter("IdRigaPadre", DataType.Int, rigaSelezioneProformaAgentiDatiParcella.IdRiga);
            builder.AppendFormat("Select * from {0} where IdParcella = @IdRigaPadre", Entity.DatiParcellaTemp.TableName);
            DatiParcelle datiParcella = dataBase.ExecuteRead<DatiParcelle>(builder.ToString(), dataParameter);

            // A blank cash account on the stored head is filled from the definition.
            if (string.IsNullOrWhiteSpace(datiParcella.ContoCassaAlbo))
            {
                datiParcella.ContoCassaAlbo = definizioneDatiParcellaEntity.DatiParcella.ContoCassaAlbo;
            }

            // A new key from the PRCDatiParcelle counter replaces the temporary IdParcella (which
            // held the proforma IdRiga); the lines below are linked to it.
            datiParcella.IdParcella = this.GetNextCounter("PRCDatiParcelle");
            definizioneDatiParcellaEntity.SetDatiParcella(datiParcella);

            foreach (RigaParcellaSelezione r in righeParcellaAgente)
            {
                RigaParcellaEntity rigaParcella = datiParcella.Righe.CreateRow();

                datiParcella.Righe.Add(rigaParcella);
                EntityMapper.Copy(r, rigaParcella);
                rigaParcella.IdParcella = datiParcella.IdParcella;
                // The base-currency unit value is converted with the definition's exchange rate.
                rigaParcella.ValoreUnitarioVB = definizioneDatiParcellaEntity.Parametri.CambioEDI.ControvaloreVB(rigaParcella.ValoreUnitario);
                definizioneDatiParcellaEntity.Parametri.EseguiCalcoli(definizioneDatiParcellaEntity.DatiParcella, definizioneDatiParcellaEntity.CastellettoIvaEDI, definizioneDatiParcellaEntity.Impostazioni);
                rigaParcella.State = EntityState.Added;
            }

            datiParcella.State = EntityState.Added;
            return datiParcella;
        }

        /// <summary>
        /// Fills a document header from a proforma row and the wizard settings. Each step needs the
        /// ones before it: causale before property, registration date before the exercises,
        /// counterparty before payment and VAT, sezionale before numbering. Company parameters
        /// choose whether the accounting, VAT and exchange dates come from the document date or the
        /// registration date.
        /// </summary>
        private void PreparaTestaPrimaNota(RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella, PrimaNotaDocumentoEntity primaNotaDocumentoEntity, CausaliContabili causale)
        {
            primaNotaDocumentoEntity.FromGeneraProforma = true;
            // WarningOff is the inverse of WarningBloccanti.
            primaNotaDocumentoEntity.WarningOff = !Entity.WarningBloccanti;
            primaNotaDocumentoEntity.CausaleContabile = Entity.CausaleContabile;
            primaNotaDocumentoEntity.SetCausale(causale, true);

            primaNotaDocumentoEntity.Proprieta = Entity.ProprietaPrimaNota;
            primaNotaDocumentoEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.ProprietaPrimaNota), true);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                primaNotaDocumentoEntity.CodCausaleCommessa = primaNotaDocumentoEntity.Impostazioni.CodCausaleCommessa;
                primaNotaDocumentoEntity.SetDatiDefaultAnalitica();
            }

            primaNotaDocumentoEntity.TipoPrimaNotaProvvDefinitiva = Entity.TipologiaPrimaNota;
            primaNotaDocumentoEntity.DataDocumento = rigaSelezioneProformaAgentiDatiParcella.DataDocumento;
            primaNotaDocumentoEntity.DataRegistrazione = Entity.DataRegistrazione;
            primaNotaDocumentoEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaDocumentoEntity.DataRegistrazione));

            var parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            if (parametriAziendaContabili.DataCompetenzaDaDataDocumento)
            {
                primaNotaDocumentoEntity.DataCompetenzaContabile = primaNotaDocumentoEntity.DataDocumento;
            }
            else
            {
                primaNotaDocumentoEntity.DataCompetenzaContabile = primaNotaDocumentoEntity.DataRegistrazione;
            }
            primaNotaDocumentoEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaDocumentoEntity.DataCompetenzaContabile));
            if (parametriAziendaContabili.CompetenzaIvaDaDataDocumento)
            {
                primaNotaDocumentoEntity.DataCompetenzaIva = primaNotaDocumentoEntity.DataDocumento;
            }
            else
            {
                primaNotaDocumentoEntity.DataCompetenzaIva = primaNotaDocumentoEntity.DataRegistrazione;
            }

            primaNotaDocumentoEntity.TipoControparte = TipoAnagraficaOperativa.Fornitore;
            primaNotaDocumentoEntity.IdAnagrafica = rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica;
            var anag = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, primaNotaDocumentoEntity.IdAnagrafica);
            var controparteresult = AlbeTorContabilita.GetContropartePrimaNotaResult(AlbeTor, TipoAnagraficaOperativa.Fornitore, primaNotaDocumentoEntity.IdAnagrafica, primaNotaDocumentoEntity.CausaleContabile, primaNotaDocumentoEntity.DataDocumento, anag.Conto);
            primaNotaDocumentoEntity.SetControparte(controparteresult, true);
            primaNotaDocumentoEntity.IsEntePubblico = controparteresult.EntePubblico;

            primaNotaDocumentoEntity.CondizionePagamento = rigaSelezioneProformaAgentiDatiParcella.CodPagamento;
            // For suspended VAT the VAT competence date is set to the null sentinel, and the
            // plafond date follows the same document-or-registration rule; otherwise it equals the
            // VAT competence date.
            if (primaNotaDocumentoEntity.InSospensione)
            {
                primaNotaDocumentoEntity.DataCompetenzaIva = DBHelper.NullDateValue;
                if (parametriAziendaContabili.CompetenzaIvaDaDataDocumento)
                {
                    primaNotaDocumentoEntity.DataPlafond = primaNotaDocumentoEntity.DataDocumento;
                }
                else
                {
                    primaNotaDocumentoEntity.DataPlafond = primaNotaDocumentoEntity.DataRegistrazione;
                }
            }
            else
            {
                primaNotaDocumentoEntity.DataPlafond = primaNotaDocumentoEntity.DataCompetenzaIva;
            }
            var datacambio = parametriAziendaContabili.DataCambioDaDataDocumento ? primaNotaDocumentoEntity.DataDocumento : primaNotaDocumentoEntity.DataRegistrazione;
            var cambio = AlbeTorCommon.GetCambio(AlbeTor,primaNotaDocumentoEntity.Divisa,datacambio);
            primaNotaDocumentoEntity.SetCambio(cambio);
            primaNotaDocumentoEntity.Fixing = cambio.Fixing;
            primaNotaDocumentoEntity.SezionaleIva = Entity.SezionaleContabile;
            // The VAT sezionale is resolved for the causale's register type and the registration
            // year.
            var sezIva = AlbeTorCommon.GetSezionaleIva(AlbeTor, causale.TipoRegistro, (short)primaNotaDocumentoEntity.DataRegistrazione.Year, primaNotaDocumentoEntity.SezionaleIva);
            primaNotaDocumentoEntity.GestisciSezionaleIva(sezIva);

            primaNotaDocumentoEntity.NumeroDocumento = rigaSelezioneProformaAgentiDatiParcella.NumeroDocumento;
            // The numbering is always read; its last number becomes the protocol, and it becomes
            // the document number only when the row has none.
            var numDoc = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.PrimaNotaDefinitiva, primaNotaDocumentoEntity.DataRegistrazione, TipoFamigliaDocumento.Contabile, causale.TipoRegistro, primaNotaDocumentoEntity.SezionaleIva);
            if (string.IsNullOrEmpty(rigaSelezioneProformaAgentiDatiParcella.NumeroDocumento))
            {
                primaNotaDocumentoEntity.NumeroDocumento = numDoc.UltimoNumero.ToString();
                rigaSelezioneProformaAgentiDatiParcella.NumeroDocumento = numDoc.UltimoNumero.ToString();
                // A generated number is also written back into the proforma table.
                AggiornaNumeroDocumento(numDoc.UltimoNumero.ToString());
            }
            primaNotaDocumentoEntity.Protocollo = numDoc.UltimoNumero;
            primaNotaDocumentoEntity.Riferimento = numDoc.Riferimento;
            primaNotaDocumentoEntity.Partita = numDoc.Partita;
            primaNotaDocumentoEntity.SetNumerazioneDocumento(numDoc);

            primaNotaDocumentoEntity.Commento = Entity.Commento;
            // VAT rates are loaded only when the document does not already have some.
            if (primaNotaDocumentoEntity.AliquoteIvaEDI == null || primaNotaDocumentoEntity.AliquoteIvaEDI.Count() == 0)
            {
                primaNotaDocumentoEntity.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(AlbeTor));
            }
        }

        /// <summary>
        /// Inserts one positive result row through parameters, on a connection of its own.
        /// </summary>
        private void AddPositivo(RigaEsitoPositivoProformaAgenti rigaEsitoPositivoProformaAgenti)
        {
            var dataBase = DataDBFactory.DBCreate();
            var builder = new StringBuilder();

            DataParameters dataPrm = new DataParameters();
            dataPrm.Add(new DataParameter("IdPrimaNota", DataType.Int, rigaEsitoPositivoProformaAgenti.IdPrimaNota));
            dataPrm.Add(new DataParameter("DataRegistrazione", DataType.Date, rigaEsitoPositivoProformaAgenti.DataRegistrazione));
            dataPrm.Add(new DataParameter("RagioneSociale", DataType.String, rigaEsitoPositivoProformaAgenti.RagioneSociale));
            dataPrm.Add(new DataParameter("RagioneSocialeAgente", DataType.String, rigaEsitoPositivoProformaAgenti.RagioneSocialeAgente));
            dataPrm.Add(new DataParameter("Causale", DataType.String, rigaEsitoPositivoProformaAgenti.Causale));
            dataPrm.Add(new DataParameter("TipoDocumento", DataType.Int, rigaEsitoPositivoProformaAgenti.TipoDocumento));
            dataPrm.Add(new DataParameter("TipoRegistro", DataType.Int, rigaEsitoPositivoProformaAgenti.TipoRegistro));
            dataPrm.Add(new DataParameter("Numero", DataType.String, rigaEsitoPositivoProformaAgenti.Numero));
            dataPrm.Add(new DataParameter("Totale", DataType.Decimal, rigaEsitoPositivoProformaAgenti.Totale));
            builder.AppendFormat("insert into {0} ", Entity.EsitoPositivo.TableName);
            builder.Append("(IdPrimaNota,DataRegistrazione,RagioneSociale,RagioneSocialeAgente,Numero,Totale, TipoDocumento,TipoRegistro, Causale) ");
            builder.Append("Values ");
            builder.Append("(@IdPrimaNota,@DataRegistrazione,@RagioneSociale,@RagioneSocialeAgente,@Numero,@Totale,@TipoDocumento,@TipoRegistro,@Causale)");
            dataBase.ExecuteCommand(builder.ToString(), dataPrm);
        }

        /// <summary>
        /// Logs a failed row. The master row is inserted only if none with the same IdParcella
        /// exists, so repeated failures of a row share one master; each Warning or Error message
        /// becomes a slave row. For example, two calls for IdColumn 7 with one and two such
        /// messages give one master and three slave rows.
        /// </summary>
        private void AddNegativo(MessageList messageList, RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella)
        {
            var dataBase = DataDBFactory.DBCreate();
            var builder = new StringBuilder();

            DataParameters dataPrm = new DataParameters();
            // The master key is the proforma row's IdColumn, not a parcel id.
            dataPrm.Add(new DataParameter("IdParcella", DataType.Int, rigaSelezioneProformaAgentiDatiParcella.IdColumn));
            dataPrm.Add(new DataParameter("DataDocumento", DataType.Date, rigaSelezioneProformaAgentiDatiParcella.DataDocumento));
            dataPrm.Add(new DataParameter("NumeroDocumento", DataType.String, rigaSelezioneProformaAgentiDatiParcella.NumeroDocumento));
            dataPrm.Add(new DataParameter("RagioneSociale", DataType.String, rigaSelezioneProformaAgentiDatiParcella.RagioneSociale));
            builder.AppendFormat(@"IF NOT EXISTS (Select * from {0} where IdParcella = @IdParcella) ", Entity.EsitoNegativo.Master.TableName);
            builder.Append("BEGIN ");
            builder.AppendFormat("insert into {0} ", Entity.EsitoNegativo.Master.TableName);
            builder.Append("(IdParcella,DataDocumento, NumeroDocumento, RagioneSociale) ");
            builder.Append("Values ");
            builder.Append("(@IdParcella, @DataDocumento, @NumeroDocumento, @RagioneSociale) ");
            builder.Append("END");
            dataBase.ExecuteCommand(builder.ToString(), dataPrm);

            foreach (MessageItem messageItem in messageList)
            {
                if (messageItem.Type == MessageType.Warning || messageItem.Type == MessageType.Error)
                {
                    var parameters = new DataParameters();
                    parameters.Add(new DataParameter("IdParcella", DataType.Int, rigaSelezioneProformaAgentiDatiParcella.IdColumn));
                    parameters.Add(new DataParameter("Messaggio", DataType.String, messageItem.Text));
                    builder.Clear();
                    builder.AppendFormat("insert into {0} (IdParcella, Messaggio) Values (@IdParcella,@Messaggio)", Entity.EsitoNegativo.Slave.TableName);
                    dataBase.ExecuteCommand(builder.ToString(), parameters);
                }
            }
        }

        /// <summary>
        /// False when no proforma table exists; otherwise true when at least one row has IsSelected
        /// = 1.
        /// </summary>
        private bool CheckDistinteSelezionate()
        {
            if (this.Entity.ProformaDatiParcella != null)
            {
                var dataBase = DataDBFactory.DBCreate();
                var builder = new StringBuilder();
                builder.AppendFormat("Select Count(*) from {0} where IsSelected = 1", Entity.ProformaDatiParcella.TableName);
                return DataDBFactory.DBCreate().ExecuteScalar<int>(builder.ToString(), (DataParameters)null) > 0;
            }
            return false;
        }

        /// <summary>
        /// Virtual, so derived engines can replace the check. For each selected row it looks for
        /// ATTEnasarco heads and rows with the same Anno, Trimestre equal to Entity.Periodo and the
        /// row's agent, where a null agent counts as 0. It returns the first matching company name,
        /// or null.
        /// </summary>
        protected virtual string CheckDistinteGiaCreate()
        {
            DataDB dataLayer = DataDBFactory.DBCreate();
            StringBuilder builder = new StringBuilder();
            DataTable primaTable = new DataTable();
            builder.Clear();
            builder.AppendFormat("SELECT * FROM {0} WHERE IsSelected = 1 ", this.Entity.ProformaDatiParcella.TableName);
            dataLayer.ExecuteRead(primaTable, builder.ToString());
            foreach (var item in primaTable.Rows)
            {
                builder.Clear();
                DataParameters parameters = new DataParameters();
                DataTable secondaTable = new DataTable();

                parameters.Add(new DataParameter("Anno", DataType.Int, this.Entity.Anno));
                parameters.Add(new DataParameter("Trimestre", DataType.Int, this.Entity.Periodo));
                parameters.Add(new DataParameter("Agente", DataType.Int, ((DataRow)item).GetField<int>("IdAnagrafica")));

                builder.Append(@"SELECT T.Iddoc FROM ATTEnasarcoTeste T ");
                builder.Append(@"INNER JOIN ATTEnasarcoRighe R ON T.IdDoc = R.IdDoc ");
                builder.Append(@"WHERE Anno = @Anno AND Trimestre = @Trimestre ");
                builder.Append(@"AND ISNULL(IdAnagrafica,0) = @Agente");

                dataLayer.ExecuteRead(secondaTable, builder.ToString(), parameters);
                if (secondaTable.Rows.Count > 0)
                {
                    return ((DataRow)item).GetField<string>("RagioneSociale");

                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the three proforma tables through the stored procedure ATTGeneraProforma, using
        /// the Filtri parameters and the previous selection table name when one exists. When rows
        /// come back they replace the tables on the entity and are returned; otherwise a warning is
        /// returned with CurrentState set to Impostazioni, and the entity keeps its old tables.
        /// </summary>
        private void CalcolaProforma(ResultEntity result)
        {
            var dataParameters = new DataParameters();
            var builder = new StringBuilder();
            var dataBase = DataDBFactory.DBCreate();
            dataParameters = Entity.GetDataParameters("Filtri");
            var tempTableNames = new string[] { "ProformaDatiParcella", "ContributiEnasarcoSelezionati", "RigheParcellaSelezione" };

            if (!dataParameters.Contains("TabellaSelezione"))
            {
                dataParameters.Add(new DataParameter("TabellaSelezione", DataType.String, this.Entity.ProformaDatiParcella?.TableName));
            }

            var tables = this.CreateTempTableSP<RigaSelezioneProformaAgentiDatiParcella, RigaSelezioneProformaAgentiContributiEnasarco, RigaParcellaSelezione>(tempTableNames, "ATTGeneraProforma", dataParameters);

            //Ricalcolo contributi in caso di deselezione di parcelle
            if (Entity.ProformaDatiParcella != null && Entity.CurrentState == "Selezione")
            {
                builder.AppendFormat(@"UPDATE t set t.IsSelected = r.IsSelected,
                                t.Valore1 = r.Valore1,
                                t.Valore2 = r.Valore2,
                                t.Valore3 = r.Valore3,
                                t.Valore4 = r.Valore4,
                                t.Valore5 = r.Valore5,
                                t.Valore6 = r.Valore6
                                from {0} t                                
                                inner join {1} r on r.IdAnagrafica = t.IdAnagrafica and r.idAgenteCollegato = t.idAgenteCollegato ", tables[0].TableName, this.Entity.ProformaDatiParcella.TableName);
                dataBase.ExecuteCommand(builder.ToString());
            }

            if (tables[0] != null)
            {
                builder.Clear();
                // Every row gets the wizard's causale, and the registration date as its document
                // date.
                builder.AppendFormat("UPDATE {0} set CodCausale = @CodCausale, DataDocumento = @DataDocumento", tables[0].TableName);
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("CodCausale", DataType.String, Entity.CausaleContabile));
                parameters.Add(new DataParameter("DataDocumento", DataType.Date, Entity.DataRegistrazione));
                dataBase.ExecuteCommand(builder.ToString(), parameters);
            }

            this.Refresh(tables[0]);
            this.Refresh(tables[1]);
            this.Refresh(tables[2]);

            // Records is read after the refresh, so it reflects the rows the stored procedure
            // produced.
            if (tables[0].Records > 0)
            {
                this.Refresh(tables[0]);
                this.Refresh(tables[1]);

                Entity.ProformaDatiParcella = tables[0];
                Entity.ContributiEnasarcoSelezionati = tables[1];
                Entity.RigheParcellaSelezione = tables[2];
                result.Data.Add(tables[0]);
                result.Data.Add(tables[1]);
                result.Data.Add(tables[2]);
            }
            else
            {
                result.MessageList.Add(new MessageItem("Non ci sono documenti di Proforma da Elaborare", -1, MessageType.Warning));
                result.Data.Add("CurrentState", "Impostazioni");
            }
        }

        /// <summary>
        /// Creates one parcel per proforma-contribution record. For each, it opens a first note to
        /// resolve the supplier counterparty, appends that note's parcel parameters to
        /// ParametriModale, reads the definition, builds its lines and sets its Enasarco amounts,
        /// then saves head and lines. Heads go into the freshly created DatiParcellaTemp and lines
        /// into tabelle[2].
        /// </summary>
        private void GeneraParcelle(ResultEntity result, TempTable[] tabelle)
        {
            var builder = new StringBuilder();

            // Joins proforma rows to their selected contributions and to the distinta rows chosen
            // by GetTabellaDistintaRighe, ordered by IdParcella.
            builder.Append("Select P.IdParcella, ContributoEnasarcoPerc, EnasarcoAz, EnasarcoPerc, P.IdColumn, ER.MassimaleRaggiunto ");
            builder.AppendFormat("from {0} AS P ", tabelle[0].TableName);
            builder.AppendFormat("Inner join {0} CS on CS.IdRiga = P.IdRiga ", tabelle[1].TableName);
            builder.AppendFormat("Inner join {0} ER on CS.IdDocEnasarco = ER.IdDoc and CS.IdRigaEnasarco = ER.IdRiga ", this.GetTabellaDistintaRighe());
            builder.Append(@"Order by P.IdParcella");
            var contributoParcellaEntities = DataDBFactory.DBCreate().ExecuteRead<List<RigaIdParcellaContributiEnasarco>>(builder.ToString());

            /*Carica i dati delle Prima Nota*/
            var primeNoteDocumentiEngine = Entity.TipologiaPrimaNota == TipoPrimaNota.PrimaNotaStandard ? this.CreateEngine<PrimeNoteDocumentiEngine>("PrimeNoteDocumenti") : this.CreateEngine<PrimeNoteDocumentiEngine>("PrimeNoteDocumentiProvv");

            builder.Clear();
            // Copies the PRCDatiParcelle columns into an empty temp table, since the "0=1" filter
            // returns no rows.
            builder.AppendFormat("Select * into {0} from PRCDatiParcelle where 0=1", this.TempTablePlaceHolder);
            Entity.DatiParcellaTemp = this.CreateTempTable<DatiParcelleTemp>("DatiParcellaTemp", builder.ToString());

            var causale = AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile);

            foreach (var contributoParcellaEntity in contributoParcellaEntities)
            {
                builder.Clear();
                DataParameter prm = new DataParameter("IdColumn", DataType.Int, contributoParcellaEntity.IdColumn);
                builder.AppendFormat("Select Tmp.* from {0} as Tmp ", tabelle[0].TableName);
                builder.Append("Where IdColumn = @IdColumn");
                var rigaSelezioneProformaAgentiDatiParcella = DataDBFactory.DBCreate().ExecuteRead<RigaSelezioneProformaAgentiDatiParcella>(builder.ToString(), prm);

                //Simulo Apertura Prima Nota
                var primaNotaDocumentoEntity = primeNoteDocumentiEngine.ExecuteRead<PrimaNotaDocumentoEntity>();
                primaNotaDocumentoEntity.CausaleContabile = Entity.CausaleContabile;
                primaNotaDocumentoEntity.SetCausale(causale, true);
                primaNotaDocumentoEntity.TipoControparte = TipoAnagraficaOperativa.Fornitore;
                primaNotaDocumentoEntity.IdAnagrafica = rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica;
                var anag = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, primaNotaDocumentoEntity.IdAnagrafica);
                var controparteresult = AlbeTorContabilita.GetContropartePrimaNotaResult(AlbeTor, TipoAnagraficaOperativa.Fornitore, primaNotaDocumentoEntity.IdAnagrafica, primaNotaDocumentoEntity.CausaleContabile, primaNotaDocumentoEntity.DataDocumento, anag.Conto);
                primaNotaDocumentoEntity.SetControparte(controparteresult, true);

                //Apre i dati parcella
                this.Entity.ParametriModale.Add(primaNotaDocumentoEntity.GetDatiParcelle(primaNotaDocumentoEntity.IdAnagrafica, 1));
                ModalEngineBase definizioneDatiParcella = this.CreateEngine<ModalEngineBase>("DefinizioneDatiParcella");
                // The definition is read with the parameters just appended, which are always the
                // last element of the list.
                DefinizioneDatiParcellaEntity definizioneDatiParcellaEntity = definizioneDatiParcella.ExecuteRead<DefinizioneDatiParcellaEntity>(this.Entity.ParametriModale[this.Entity.ParametriModale.Count - 1]);

                List<RigaParcellaSelezione> listaRigaParcellaSelezione = new List<RigaParcellaSelezione>();
                // Quarterly mode builds two lines copied from the first definition line, with unit
                // values +1 and −1, so they cancel out; this needs the definition to have at least
                // one line.
                if (Entity.GeneraDistintaTrimestrale)
                {
                    RigaParcellaSelezione parcellaSelezioneAccredito = new RigaParcellaSelezione();
                    listaRigaParcellaSelezione.Add(parcellaSelezioneAccredito);
                    EntityMapper.Copy(definizioneDatiParcellaEntity.DatiParcella.Righe[0], parcellaSelezioneAccredito);
                    parcellaSelezioneAccredito.ValoreUnitario = 1;
                    parcellaSelezioneAccredito.ValoreUnitarioVB = 1;
                    parcellaSelezioneAccredito.IdRigaPadre = definizioneDatiParcellaEntity.DatiParcella.IdParcella;
                    parcellaSelezioneAccredito.State = EntityState.Added;

                    parcellaSelezioneAccredito = new RigaParcellaSelezione();
                    listaRigaParcellaSelezione.Add(parcellaSelezioneAccredito);
                    EntityMapper.Copy(definizioneDatiParcellaEntity.DatiParcella.Righe[0], parcellaSelezioneAccredito);
                    parcellaSelezioneAccredito.ValoreUnitario = -1;
                    parcellaSelezioneAccredito.ValoreUnitarioVB = -1;
                    parcellaSelezioneAccredito.IdRigaPadre = definizioneDatiParcellaEntity.DatiParcella.IdParcella;
                    parcellaSelezioneAccredito.State = EntityState.Added;
                }
                else
                {
                    // Monthly mode builds one line per definition line, each with ValoreUnitario
                    // equal to the head's CompensoSoggettoEnasarco.
                    definizioneDatiParcellaEntity.DatiParcella.Righe.ToList().ForEach(p =>
                    {
                        RigaParcellaSelezione r = new RigaParcellaSelezione();
                        listaRigaParcellaSelezione.Add(r);
                        EntityMapper.Copy(p, r);
                        r.ValoreUnitario = definizioneDatiParcellaEntity.DatiParcella.CompensoSoggettoEnasarco;
                        r.ValoreUnitarioVB = definizioneDatiParcellaEntity.DatiParcella.CompensoSoggettoEnasarco;
                        r.IdRigaPadre = definizioneDatiParcellaEntity.DatiParcella.IdParcella;
                        r.State = EntityState.Added;
                    });
                }

                definizioneDatiParcellaEntity.DatiParcella.AggiornaImportiTestaParcella();
                definizioneDatiParcellaEntity.Parametri.EseguiCalcoli(definizioneDatiParcellaEntity.DatiParcella, definizioneDatiParcellaEntity.CastellettoIvaEDI, definizioneDatiParcellaEntity.Impostazioni);
                definizioneDatiParcellaEntity.DatiParcella.CalcolaTotaliDocumento(this.Entity.ParametriModale[this.Entity.ParametriModale.Count - 1].CambioEDI);
                definizioneDatiParcellaEntity.DatiParcella.CalcoliManuali = false;

                // Quarterly mode keeps only what is left to charge: each amount is the proforma
                // amount minus the same amount already generated for the agent within the
                // competence dates, floored at zero. For example, ContributoEnasarcoPerc 300
                // against 200 already generated gives 100, and against 350 it gives 0.
                if (Entity.GeneraDistintaTrimestrale)
                {
                    DataTable listTotals = new DataTable();
                    builder.Clear();

                    builder.Append(@"select 
                                m.IdAnagrafica,
                                Imponibile= Sum(Provvigione  + AltreCompetenze),
                                Contributo = Sum(Contributo),
                                ContributoAgente = Sum(ContributoAgente),
                                ContributoEnasarcoPerc = Sum(ContributoAgente),
                                ContributoMandante = Sum(ContributoMandante)
                                from 
                                _TMPDistintaEnasarco d
                                inner join _TMPDistintaEnasarcoMaster m on d.IdDoc = m.IdDoc
                                 where d.DataCompetenzaDal >=@DataInizio AND d.DataCompetenzaAl <= @DataFine and m.IdAnagrafica = @IdAnagrafica and DocumentoGenerato = 1
                                 group by m.IdAnagrafica");
                    DataParameters datiParametri = new DataParameters();
                    datiParametri.Add(new DataParameter("DataInizio", DataType.Date, this.Entity.DataCompetenzaDal));
                    datiParametri.Add(new DataParameter("DataFine", DataType.Date, this.Entity.DataCompetenzaAl));
                    datiParametri.Add(new DataParameter("IdAnagrafica", DataType.Int, rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica));

                    DataDBFactory.DBCreate().ExecuteRead(listTotals, builder.ToString(), datiParametri);
                    if (listTotals.Rows.Count > 0)
                    {
                        definizioneDatiParcellaEntity.DatiParcella.CompensoSoggettoEnasarco = 0;
                        definizioneDatiParcellaEntity.Impostazioni.CompensoLordoEnasarco = 0;
                        definizioneDatiParcellaEntity.DatiParcella.ContributoEnasarcoTotale = rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPerc - listTotals.Rows[0].Field<decimal>("Contributo") > 0 ? rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPerc - listTotals.Rows[0].Field<decimal>("Contributo") : 0;
                        definizioneDatiParcellaEntity.DatiParcella.ContributoEnasarcoTotaleVB = definizioneDatiParcellaEntity.DatiParcella.ContributoEnasarcoTotale;
                        definizioneDatiParcellaEntity.DatiParcella.EnasarcoAzienda = rigaSelezioneProformaAgentiDatiParcella.EnasarcoAz - listTotals.Rows[0].Field<decimal>("ContributoMandante") > 0 ? rigaSelezioneProformaAgentiDatiParcella.EnasarcoAz - listTotals.Rows[0].Field<decimal>("ContributoMandante") : 0;
                        definizioneDatiParcellaEntity.DatiParcella.EnasarcoAziendaVB = definizioneDatiParcellaEntity.DatiParcella.EnasarcoAzienda;
                        definizioneDatiParcellaEntity.DatiParcella.EnasarcoPercipienti = rigaSelezioneProformaAgentiDatiParcella.EnasarcoPerc - listTotals.Rows[0].Field<decimal>("ContributoAgente") > 0 ? rigaSelezioneProformaAgentiDatiParcella.EnasarcoPerc - listTotals.Rows[0].Field<decimal>("ContributoAgente") : 0;
                        definizioneDatiParcellaEntity.DatiParcella.EnasarcoPercipientiVB = definizioneDatiParcellaEntity.DatiParcella.EnasarcoPercipienti;
                        definizioneDatiParcellaEntity.DatiParcella.CompensoLordo = 0;
                        definizioneDatiParcellaEntity.DatiParcella.CompensoLordoVB = 0;
                        // A zero remaining contribution removes the agent's proforma rows.
                        if (definizioneDatiParcellaEntity.DatiParcella.ContributoEnasarcoTotale == 0)
                        {
                            builder.Clear();
                            builder.AppendFormat("Delete {0} where idAnagrafica = @IdAnagrafica", tabelle[0].TableName);
                            DataParameter dataPrm = new DataParameter("IdAnagrafica", DataType.Int, rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica);

                            DataDBFactory.DBCreate().ExecuteCommand(builder.ToString(), dataPrm);
                        }
                    }
                    else
                    {
                        // An agent with no generated distinta in the period also has its proforma
                        // rows removed.
                        builder.Clear();
                        builder.AppendFormat("Delete {0} where idAnagrafica = @IdAnagrafica", tabelle[0].TableName);
                        DataParameter dataPrm = new DataParameter("IdAnagrafica", DataType.Int, rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica);

                        DataDBFactory.DBCreate().ExecuteCommand(builder.ToString(), dataPrm);
                    }
                }
                else
                {
                    // Monthly mode copies the proforma row's amounts onto the parcel head as they
                    // are.
                    definizioneDatiParcellaEntity.DatiParcella.CompensoSoggettoEnasarco = rigaSelezioneProformaAgentiDatiParcella.BaseDiCalcolo;
                    definizioneDatiParcellaEntity.Impostazioni.CompensoLordoEnasarco = rigaSelezioneProformaAgentiDatiParcella.CompensoLordoEnasarco;
                    definizioneDatiParcellaEntity.DatiParcella.ContributoEnasarcoTotale = rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPerc;
                    definizioneDatiParcellaEntity.DatiParcella.EnasarcoAzienda = rigaSelezioneProformaAgentiDatiParcella.EnasarcoAz;
                    definizioneDatiParcellaEntity.DatiParcella.EnasarcoPercipienti = rigaSelezioneProformaAgentiDatiParcella.EnasarcoPerc;
                    definizioneDatiParcellaEntity.DatiParcella.CompensoLordo = rigaSelezioneProformaAgentiDatiParcella.Imponibile;
                    definizioneDatiParcellaEntity.DatiParcella.CompensoLordoVB = rigaSelezioneProformaAgentiDatiParcella.Imponibile;
                }

                // IdParcella is set to the proforma IdRiga, which is the key GetDatiParcelle later
                // uses to find this head.
                definizioneDatiParcellaEntity.DatiParcella.IdParcella = rigaSelezioneProformaAgentiDatiParcella.IdRiga;
                definizioneDatiParcellaEntity.DatiParcella.State = EntityState.Added;
                Entity.ImpostazioniPercipienti.Add(definizioneDatiParcellaEntity.Impostazioni);
                DataDBFactory.DBCreate().ExecuteUpdate(definizioneDatiParcellaEntity.DatiParcella, "Select * from " + Entity.DatiParcellaTemp.TableName);
                DataDBFactory.DBCreate().ExecuteUpdate(listaRigaParcellaSelezione, "Select * from " + tabelle[2].TableName);
            }
            this.Refresh(tabelle[0]);
            // Entries are added only when missing, because the same result may already hold them
            // from CalcolaProforma.
            if (!result.Data.Contains(tabelle[0].Name))
            {
                result.Data.Add(tabelle[0]);
            }
            if (!result.Data.Contains(Entity.DatiParcellaTemp.Name))
            {
                result.Data.Add(Entity.DatiParcellaTemp);
            }
            if (!result.Data.Contains("ParametriModale"))
            {
                result.Data.Add("ParametriModale", this.Entity.ParametriModale);
            }
            if (!result.Data.Contains("ImpostazioniPercipienti"))
            {
                result.Data.Add("ImpostazioniPercipienti", this.Entity.ImpostazioniPercipienti);
            }
        }

        /// <summary>
        /// Maps the row's five Enasarco amounts into a new ParametriParcelleEnasarco.
        /// </summary>
        private ParametriParcelleEnasarco GetParametriParcelleEnasarco(RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella)
        {
            return new ParametriParcelleEnasarco() { ImponibileEnasarco = rigaSelezioneProformaAgentiDatiParcella.CompensoSoggEnasarco, CompensoLordoEnasarco = rigaSelezioneProformaAgentiDatiParcella.CompensoLordoEnasarco, ContributoEnasarcoPerc = rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPerc, EnasarcoAz = rigaSelezioneProformaAgentiDatiParcella.EnasarcoAz, EnasarcoPerc = rigaSelezioneProformaAgentiDatiParcella.EnasarcoPerc };
        }

        /// <summary>
        /// Copies the parcel head's amounts field by field onto the given selection row, where some
        /// names differ (for example ContributoInps goes to Contributo and Scaglione to
        /// CodScaglione). It returns the same instance, changed in place.
        /// </summary>
        private RigaSelezioneProformaAgentiDatiParcella GetRigaSelezioneProformaAgentiDatiParcella(RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella, DatiParcelle datiParcelle)
        {
            rigaSelezioneProformaAgentiDatiParcella.Bolli = datiParcelle.Bolli;
            rigaSelezioneProformaAgentiDatiParcella.BolliSoggInps = datiParcelle.BolliSoggettiInps;
            rigaSelezioneProformaAgentiDatiParcella.BolliSoggRa = datiParcelle.BolliSoggettiRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.BolliSoggEnasarco = datiParcelle.BolliSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.BolliVB = datiParcelle.BolliVB;
            rigaSelezioneProformaAgentiDatiParcella.CalcoliManuali = datiParcelle.CalcoliManuali;
            rigaSelezioneProformaAgentiDatiParcella.Cassa = datiParcelle.Cassa;
            rigaSelezioneProformaAgentiDatiParcella.CassaVB = datiParcelle.CassaVB;
            rigaSelezioneProformaAgentiDatiParcella.CodCausale = datiParcelle.Causale;
            rigaSelezioneProformaAgentiDatiParcella.CodCompensi = datiParcelle.CodiceCompensi;
            rigaSelezioneProformaAgentiDatiParcella.CodIvaCassa = datiParcelle.CodiceIvaCassa;
            rigaSelezioneProformaAgentiDatiParcella.CodIvaRivalsa = datiParcelle.CodiceIvaRivalsa;
            rigaSelezioneProformaAgentiDatiParcella.CodScaglioneInail = datiParcelle.CodiceScaglioneInail;
            rigaSelezioneProformaAgentiDatiParcella.CompensoLordo = datiParcelle.CompensoLordo;
            rigaSelezioneProformaAgentiDatiParcella.CompensoLordoVB = datiParcelle.CompensoLordoVB;
            rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggEnasarco = datiParcelle.CompensoNonSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggRa = datiParcelle.CompensoNonSoggettoRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggRaVB = datiParcelle.CompensoNonSoggettoRitenutaAccontoVB;
            rigaSelezioneProformaAgentiDatiParcella.CompensoSoggEnasarco = datiParcelle.CompensoSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.CompensoSoggRa = datiParcelle.CompensoSoggettoRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.CompensoSoggRaVB = datiParcelle.CompensoSoggettoRitenutaAccontoVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoAz = datiParcelle.ContributoAzienda;
            rigaSelezioneProformaAgentiDatiParcella.ContributoAzVB = datiParcelle.ContributoAziendaVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPerc = datiParcelle.ContributoEnasarcoTotale;
            rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPercVB = datiParcelle.ContributoEnasarcoTotaleVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInail = datiParcelle.ContributoInail;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailAz = datiParcelle.ContributoInailAzienda;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailAzVB = datiParcelle.ContributoInailAziendaVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailPerc = datiParcelle.ContributoInailPercipiente;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailPercVB = datiParcelle.ContributoInailPercipienteVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailVB = datiParcelle.ContributoInailVB;
            rigaSelezioneProformaAgentiDatiParcella.Contributo = datiParcelle.ContributoInps;
            rigaSelezioneProformaAgentiDatiParcella.ContributoPerc = datiParcelle.ContributoInpsPercipiente;
            rigaSelezioneProformaAgentiDatiParcella.ContributoPercVB = datiParcelle.ContributoInpsPercipienteVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoVB = datiParcelle.ContributoInpsVB;
            rigaSelezioneProformaAgentiDatiParcella.EnasarcoAz = datiParcelle.EnasarcoAzienda;
            rigaSelezioneProformaAgentiDatiParcella.EnasarcoAzVB = datiParcelle.EnasarcoAziendaVB;
            rigaSelezioneProformaAgentiDatiParcella.EnasarcoPerc = datiParcelle.EnasarcoPercipienti;
            rigaSelezioneProformaAgentiDatiParcella.EnasarcoPercVB = datiParcelle.EnasarcoPercipientiVB;
            rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica = datiParcelle.IdAnagrafica;
            rigaSelezioneProformaAgentiDatiParcella.Imponibile = datiParcelle.Imponibile;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileContrib = datiParcelle.ImponibileContributo;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileContribInail = datiParcelle.ImponibileContributoInail;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileContribInailVB = datiParcelle.ImponibileContributoInailVB;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileContribVB = datiParcelle.ImponibileContributoVB;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggEnasarco = datiParcelle.ImponibileSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggInps = datiParcelle.ImponibileSoggettoInps;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggRa = datiParcelle.ImponibileSoggettoRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileVB = datiParcelle.ImponibileVB;
            rigaSelezioneProformaAgentiDatiParcella.ImportoDaPagare = datiParcelle.ImportoDaPagare;
            rigaSelezioneProformaAgentiDatiParcella.ImportoDaPagareVB = datiParcelle.ImportoDaPagareVB;
            rigaSelezioneProformaAgentiDatiParcella.ImportoNetto = datiParcelle.ImportoNetto;
            rigaSelezioneProformaAgentiDatiParcella.ImportoNettoVB = datiParcelle.ImportoNettoVB;
            rigaSelezioneProformaAgentiDatiParcella.Imposta = datiParcelle.Imposta;
            rigaSelezioneProformaAgentiDatiParcella.ImpostaVB = datiParcelle.ImpostaVB;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibile = datiParcelle.NonImponibile;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggEnasarco = datiParcelle.NonImponibileSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggInps = datiParcelle.NonImponibileSoggettoInps;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggRa = datiParcelle.NonImponibileSoggettoRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibileVB = datiParcelle.NonImponibileVB;
            rigaSelezioneProformaAgentiDatiParcella.PercEnasarco = datiParcelle.PercentualeEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.Ritenuta = datiParcelle.Ritenuta;
            rigaSelezioneProformaAgentiDatiParcella.RitenutaVB = datiParcelle.RitenutaVB;
            rigaSelezioneProformaAgentiDatiParcella.Rivalsa = datiParcelle.Rivalsa;
            rigaSelezioneProformaAgentiDatiParcella.RivalsaSoggEnasarco = datiParcelle.RivalsaSoggettaEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.RivalsaSoggRa = datiParcelle.RivalsaSoggettaRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.RivalsaVB = datiParcelle.RivalsaVB;
            rigaSelezioneProformaAgentiDatiParcella.CodScaglione = datiParcelle.Scaglione;
            rigaSelezioneProformaAgentiDatiParcella.SpAnticipate = datiParcelle.SpeseAnticipate;
            rigaSelezioneProformaAgentiDatiParcella.SpAnticipateVB = datiParcelle.SpeseAnticipateVB;
            rigaSelezioneProformaAgentiDatiParcella.TipoDocumento = (int)datiParcelle.TipoDocumento;
            rigaSelezioneProformaAgentiDatiParcella.TotaleDocumento = datiParcelle.TotaleDocumento;
            rigaSelezioneProformaAgentiDatiParcella.TotaleDocumentoVB = datiParcelle.TotaleDocumentoVB;
            return rigaSelezioneProformaAgentiDatiParcella;
        }

        /// <summary>
        /// Quarterly mode reads the persisted distinta head table; monthly mode reads its _TMP
        /// copy.
        /// </summary>
        private string GetTabellaDistinta()
        {
            if (Entity.GeneraDistintaTrimestrale)
            {
                return "ATTEnasarcoTeste";
            }
            else
            {
                return "_TMPDistintaEnasarco";
            }
        }

        /// <summary>
        /// Same choice as GetTabellaDistinta, for the distinta row tables.
        /// </summary>
        private string GetTabellaDistintaRighe()
        {
            if (Entity.GeneraDistintaTrimestrale)
            {
                return "ATTEnasarcoRighe";
            }
            else
            {
                return "_TMPDistintaEnasarcoMaster";
            }
        }

        /// <summary>
        /// For each row it reads the parcel definition with the row's parameters, copies the
        /// parameters' IdRigaContabile onto the parcel, and runs the "OkProforma" action on the
        /// engine that just read it. Both tables are then refreshed so the wizard sees the stored
        /// data.
        /// </summary>
        private void RefreshDatiParcella(List<RigaSelezioneProformaAgentiDatiParcella> listDatiParcella)
        {
            DefinizioneDatiParcellaEngine definizioneDatiParcella = this.CreateEngine<DefinizioneDatiParcellaEngine>("DefinizioneDatiParcella");
            DefinizioneDatiParcellaEntity definizioneDatiParcellaEntity = null;
            foreach (RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella in listDatiParcella)
            {
                var parameters = Entity.GetParametriParcella(rigaSelezioneProformaAgentiDatiParcella);
                definizioneDatiParcellaEntity = definizioneDatiParcella.ExecuteRead<DefinizioneDatiParcellaEntity>(parameters);
                definizioneDatiParcellaEntity.DatiParcella.IdRigaContabile = definizioneDatiParcellaEntity.Parametri.IdRigaContabile;

                definizioneDatiParcella.ExecuteAction("OkProforma");
            }
            this.Refresh(Entity.ProformaDatiParcella);
            this.Refresh(Entity.RigheParcellaSelezione);
        }

        private void CancellaDistinteNonGenerate()
        {
            // The Filtri parameters must supply @Anno and @Trimestre.
            var parametri = Entity.GetDataParameters("Filtri");
            var dataBase = DataDBFactory.DBCreate();
            var builder = new StringBuilder();
            // Removes the master rows of that year's and quarter's temporary distinte with no
            // generated document, then the heads left without any master row; this order is needed
            // because heads are found by the absence of their master rows.
            builder.Append(@"Delete _TMPDistintaEnasarcoMaster from _TMPDistintaEnasarcoMaster
                            inner join _TMPDistintaEnasarco on _TMPDistintaEnasarco.IdDoc = _TMPDistintaEnasarcoMaster.idDoc
                            where Anno = @Anno and Trimestre=@Trimestre and IdDocumentoGenerato = 0;");
            dataBase.ExecuteCommand(builder.ToString(), parametri);
            builder.Append(@"Delete _TMPDistintaEnasarco from _TMPDistintaEnasarco d                         
                            where not exists (select * from _TMPDistintaEnasarcoMaster m where d.IdDoc = m.IdDoc)");
            dataBase.ExecuteCommand(builder.ToString(), parametri);
        }

        /// <summary>
        /// Copies the first three distinta tables into the physical tables _TMPDistintaEnasarco,
        /// its Master and its MasterSlave, keyed on IdDoc, and keeps the returned id as
        /// IdDistintaTemporanea. ElementAt requires at least three tables.
        /// </summary>
        private void PreparaTabelleDistinte(ResultEntity result, TempTable[] tabelleDistinte)
        {
            TempTable[] tables = new TempTable[] { tabelleDistinte.ElementAt(0), tabelleDistinte.ElementAt(1), tabelleDistinte.ElementAt(2) };
            string[] tempTableNames = { "_TMPDistintaEnasarco", "_TMPDistintaEnasarcoMaster", "_TMPDistintaEnasarcoMasterSlave" };
            var daoServer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            this.Entity.IdDistintaTemporanea = daoServer.CopyTempTableInTableFisica(tables, tempTableNames, 0, "IdDoc");

            // When the set contains TempEnasarco, it and TempEnasarcoQuote are returned to the
            // wizard.
            if (tabelleDistinte.ToList().Exists(p => p.Name == "TempEnasarco"))
            {
                result.Data.Add(tabelleDistinte.ToList().Find(p => p.Name == "TempEnasarco"));
                result.Data.Add(tabelleDistinte.ToList().Find(p => p.Name == "TempEnasarcoQuote"));
            }
        }

        /// <summary>
        /// Writes numerodoc into the NumeroDocumento column of the ProformaDatiParcella temp table
        /// through a parameter.
        /// </summary>
        private void AggiornaNumeroDocumento(string numerodoc)
        {
            var dataBase = DataDBFactory.DBCreate();
            var builder = new StringBuilder();
            builder.Clear();
            builder.AppendFormat("UPDATE {0} ", this.Entity.ProformaDatiParcella.TableName);
            builder.Append("SET NumeroDocumento = @NumeroDocumento ");
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("NumeroDocumento", DataType.String, numerodoc));
            dataBase.ExecuteCommand(builder.ToString(), parameters);

        }

        /// <summary>
        /// Drops each working temp table that exists and clears its reference, so later null checks
        /// and null-conditional table names treat it as gone. The result tables and
        /// DatiParcellaTemp are not dropped here.
        /// </summary>
        private void DeleteOldTables()
        {
            if (Entity.ProformaDatiParcella != null)
            {
                DropTempTable(Entity.ProformaDatiParcella);
                Entity.ProformaDatiParcella = null;
            }

            if (Entity.ContributiEnasarcoSelezionati != null)
            {
                DropTempTable(Entity.ContributiEnasarcoSelezionati);
                Entity.ContributiEnasarcoSelezionati = null;
            }

            if (Entity.RigheParcellaSelezione != null)
            {
                DropTempTable(Entity.RigheParcellaSelezione);
                Entity.RigheParcellaSelezione = null;
            }

            if (Entity.TempEnasarco != null)
            {
                DropTempTable(Entity.TempEnasarco);
                Entity.TempEnasarco = null;
            }

            if (Entity.TempEnasarcoQuote != null)
            {
                DropTempTable(Entity.TempEnasarcoQuote);
                Entity.TempEnasarcoQuote = null;
            }
        }

        #endregion Private Methods
    }
}
