/*
 * Drives a wizard that produces the Intrastat text file for Acquisti and Cessioni across the
 * states Filtri, Selezioni, Simulazione and ListaControllo. Read loads the year's Intrastat
 * parameters. CheckEntity validates the current state before a move. ToNextState advances one
 * step; ToLastState runs every remaining step in one go. The steps run in a fixed order:
 * EseguiRefresh fills a temporary table of Intrastat records, EseguiSimulazione builds a temporary
 * table of sections with their counts and rounded totals, and GeneraFileIntrastat writes
 * fixed-width records into a StringBuilder returned under "FileIntrastat". The entity carries all
 * shared state: the temporary tables, the per-section counts and amounts, and the esito tables
 * that report success or failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// Wizard engine for Intrastat file generation. Each state's work happens in CheckEntity
    /// (validation) and in ToNextState or ToLastState (the step itself). The temporary tables it
    /// creates are stored on the entity so later states and backward moves can reuse or drop them.
    /// </summary>
    public class GenerazioneFileIntrastatEngine : WizardEngineBase
    {
        /// <summary>
        /// Result of the current ToNextState or ToLastState call. Both methods replace it at the
        /// start of each call, and the private helpers add data and messages to it.
        /// </summary>
        private ResultEntity mResult;

        protected GenerazioneFileIntrastatEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of mEntity. If mEntity holds another type, the as-cast yields null, so every
        /// member access below assumes the base class created a GenerazioneFileIntrastatEntity.
        /// </summary>
        protected GenerazioneFileIntrastatEntity Entity
        {
            get
            {
                return mEntity as GenerazioneFileIntrastatEntity;
            }
        }

        /// <summary>
        /// Builds the entity through the base class, then fixes the year and loads that year's
        /// Intrastat parameters. If the parameters are missing, an error is attached and the year
        /// is zeroed.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mEntity = base.Read();

            // The working year always comes from the application date, not from user input, so
            // every later parameter lookup and record uses this year.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            ParametriIntrastat parametriIntrastat = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, Entity.Anno);
            // Only valid parameters are copied into the entity; otherwise the entity keeps
            // whatever defaults the base Read gave it.
            if (parametriIntrastat.IsValid)
            {
                Entity.ImpostaParametriIntrastat(parametriIntrastat);
            }
            else
            {
                Entity.MessageList = new MessageList();
                // The error is put on the entity's own MessageList, which is newly created here,
                // so the wizard shows it as soon as it opens.
                Entity.MessageList.Add(new MessageItem("Non stati definiti i parametri Intrastat per l'anno {0}", -1, "Anno", MessageType.Error, Entity.Anno.ToString()));
                // A zero year marks the entity as having no usable parameters; later calls to
                // GetParametriIntrastat then use year 0.
                Entity.Anno = 0;
            }

            return Entity;
        }
        /// <summary>
        /// Jumps to the end of the wizard from the current state, running every step still missing.
        /// From Filtri it refreshes the data, selects every row, simulates and generates. From
        /// Selezioni it simulates and generates. From Simulazione or ListaControllo it only
        /// generates. In every path the file is generated as a real output (listaControllo false),
        /// never as a control list.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            mResult = new ResultEntity();
           
            // Parameters are taken for the state the wizard is leaving. EseguiSimulazione edits
            // this same collection.
            DataParameters dataParameters = mEntity.GetDataParameters(mEntity.CurrentState);

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    // These values go back in result.Data under their own names, the same as in
                    // ToNextState's Filtri branch.
                    mResult.Data.Add("PeriodicitaAcquisti", (int)Entity.PeriodicitaAcquisti);
                    mResult.Data.Add("PeriodicitaCessioni", (int)Entity.PeriodicitaCessioni);
                    mResult.Data.Add("PeriodoAcquisti", Entity.PeriodoAcquisti);
                    mResult.Data.Add("PeriodoCessioni", Entity.PeriodoCessioni);
                    mResult.Data.Add("PeriodoAcquistiBollati", Entity.PeriodoAcquistiBollati);
                    mResult.Data.Add("PeriodoCessioniBollati", Entity.PeriodoCessioniBollati);
                    // Reloads the Intrastat records. If none are found, it adds an error and sets
                    // CurrentState back to Filtri in the result.
                    EseguiRefresh(mResult, dataParameters);
                    // With no records there is nothing to select or simulate. The error added by
                    // EseguiRefresh then stops the generation below.
                    if (!Entity.TabellaIntrastat.IsEmpty)
                    {
                        // Skipping the Selezioni state means no rows were picked by hand, so every
                        // row is marked selected before the sections are computed.
                        SelezionaDocumenti();
                        // Passing true makes the simulation write section counts and totals
                        // straight onto the entity. GeneraFileIntrastat reads them from there
                        // within this same call.
                        EseguiSimulazione(mResult, dataParameters, true);
                    }
                    // Generation runs only when no step added an error. PulisciEsito first empties
                    // the esito tables so the outcome rows describe only this run.
                    if (!mResult.MessageList.HasErrors)
                    {
                        PulisciEsito();
                        GeneraFileIntrastat(mResult, false);
                    }
                    break;
                case "Selezioni":
                    // Recomputes the sections from the rows already selected in the Selezioni
                    // state, storing totals on the entity (true) before generating.
                    EseguiSimulazione(mResult, dataParameters, true);
                    if (!mResult.MessageList.HasErrors)
                    {
                        PulisciEsito();
                        GeneraFileIntrastat(mResult, false);
                    }
                    break;
                // The sections table already exists from the earlier simulation, so these states
                // only clear the previous outcome and generate.
                case "Simulazione":
                case "ListaControllo":
                    PulisciEsito();
                    GeneraFileIntrastat(mResult, false);
                    break;
            }

            return mResult;
        }
        /// <summary>
        /// Returns to Filtri by sending empty bollati period lists to the caller. It reloads the
        /// year's parameters into the entity when they are valid. Invalid parameters add no message
        /// here.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            ResultEntity result = new ResultEntity();

            // Empty lists in result.Data reset the periods chosen for the bollati check.
            result.Data.Add("PeriodoAcquistiBollati", new List<short>());
            result.Data.Add("PeriodoCessioniBollati", new List<short>());

            ParametriIntrastat parametriIntrastat = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, Entity.Anno);
            if (parametriIntrastat.IsValid)
            {
                Entity.ImpostaParametriIntrastat(parametriIntrastat);
            }

            return result;
        }

        /// <summary>
        /// Going back from Simulazione drops the sections table, so a later forward move must
        /// rebuild it through EseguiSimulazione.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            ResultEntity result = new ResultEntity();
            if (Entity.CurrentState == "Simulazione")
            {
                CancellaTemporaneaSezione();
            }
            return result;
        }
        /// <summary>
        /// Advances one state. Filtri loads the records. Selezioni computes the sections and
        /// returns their counts in result.Data. Simulazione generates a control list only.
        /// ListaControllo clears the old outcome and generates the real file, with database updates
        /// when PresentazioneDefinitiva is set.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            mResult = new ResultEntity();
            
            DataParameters dataParameters = mEntity.GetDataParameters(mEntity.CurrentState);

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    mResult.Data.Add("PeriodicitaAcquisti", (int)Entity.PeriodicitaAcquisti);
                    mResult.Data.Add("PeriodicitaCessioni", (int)Entity.PeriodicitaCessioni);
                    mResult.Data.Add("PeriodoAcquisti", Entity.PeriodoAcquisti);
                    mResult.Data.Add("PeriodoCessioni", Entity.PeriodoCessioni);
                    mResult.Data.Add("PeriodoAcquistiBollati", Entity.PeriodoAcquistiBollati);
                    mResult.Data.Add("PeriodoCessioniBollati", Entity.PeriodoCessioniBollati);
                    EseguiRefresh(mResult, dataParameters);
                    break;
                case "Selezioni":
                    // With false, the list numbers, counts and totals go into result.Data under
                    // keys named like the entity properties. They are not written onto the entity
                    // here.
                    EseguiSimulazione(mResult, dataParameters, false);
                    break;
                case "Simulazione":
                    // listaControllo true forces GeneraFileIntrastat into its negative-outcome
                    // branch, so no database update and no positive esito happen at this step.
                    GeneraFileIntrastat(mResult, true);
                    break;
                case "ListaControllo":
                    // Old esito rows are removed first, because the esito tables are created once
                    // and then reused.
                    PulisciEsito();
                    GeneraFileIntrastat(mResult, false);
                    break;
            }


            return mResult;
        }
        /// <summary>
        /// Validation before a move. Filtri always works out the periods and checks the bollati
        /// registers. Selezioni checks for at least one selected row, but only when moving forward
        /// or repeating (Again), so going back is never blocked by an empty selection.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    // Must run before VerificaStato, because it sets the Intrastat period that the
                    // bollati check depends on.
                    ImpostaPeriodoIntrastat();
                    VerificaStato(messageList);
                    break;
                case "Selezioni":
                    if (operation == WizardOperation.NextState || operation == WizardOperation.Again)
                    {
                        EseguiControlloSelezioni(messageList);
                    }
                    break;
            }  
        }
        /// <summary>
        /// Empties the esito tables with a DELETE on each table name. A table that was never
        /// created (null) is skipped. For EsitoNegativo both the master and the slave table are
        /// emptied.
        /// </summary>
        private void PulisciEsito()
        {
            DataDB db = DataDBFactory.DBCreate();
            if (Entity.EsitoPositivo != null)
            {
                string sql = string.Format("DELETE {0}", Entity.EsitoPositivo.TableName);
                db.ExecuteCommand(sql);
            }
            if (Entity.EsitoNegativo != null)
            {
                string sql = string.Format("DELETE {0}", Entity.EsitoNegativo.Master.TableName);
                db.ExecuteCommand(sql);
                sql = string.Format("DELETE {0}", Entity.EsitoNegativo.Slave.TableName);
                db.ExecuteCommand(sql);
            }
        }
        /// <summary>
        /// Reads the Intrastat records into a new temporary table through LeggiDatiIntrastat. A
        /// non-empty table is added to result.Data. An empty one produces an error and sends the
        /// wizard back to Filtri through the "CurrentState" data key.
        /// </summary>
        private ResultEntity EseguiRefresh(ResultEntity result, DataParameters parameters)
        {
            TempTable tabellaIntrastat = LeggiDatiIntrastat(parameters);
            if (!tabellaIntrastat.IsEmpty)
            {
                result.Data.Add(tabellaIntrastat);
            }
            else
            {
                result.MessageList.Add(new MessageItem("Non è stata trovata nessuna registrazione Intrastat nel periodo selezionato", -1, MessageType.Error));
                result.Data.Add("CurrentState", "Filtri");
            }

            // Stored on the entity even when empty, so that ToLastState's IsEmpty test and later
            // drops see the current table.
            Entity.TabellaIntrastat = tabellaIntrastat;

            return result;
        }
        /// <summary>
        /// Validation hook for Selezioni; it currently only requires at least one selected row.
        /// </summary>
        private void EseguiControlloSelezioni(MessageList messageList)
        {
            CheckRigheSelezionate(messageList);
        }
        /// <summary>
        /// Derives the Intrastat period for each list that will be generated from the selected
        /// entries in PeriodiAcquisti or PeriodiCessioni. A selected quarterly entry takes
        /// precedence over a monthly one. In both cases only the first matching entry counts. If
        /// nothing is selected, the entity's period is left unchanged.
        /// </summary>
        private void ImpostaPeriodoIntrastat()
        {
            List<PeriodiIntrastat> periodo = new List<PeriodiIntrastat>();

            if (Entity.GeneraFileAcquisti)
            {
                // When the period list has not been built yet, VerificaPeriodoIntrastat is called
                // with a new MessageList that is then discarded, so its messages never reach the
                // user.
                if (Entity.PeriodiAcquisti == null)
                {
                    Entity.VerificaPeriodoIntrastat(new MessageList());
                }
                // Quarterly entries store a month. That month goes through
                // DateUtility.PeriodoTrimestre before being passed on, while a monthly entry
                // passes its Mese unchanged.
                periodo = Entity.PeriodiAcquisti.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Trimestrale).ToList();
                if (periodo.Count() > 0)
                {
                    Entity.ImpostaPeriodoIntrastat(TipoElencoIntrastat.Acquisti, (short)DateUtility.PeriodoTrimestre((int)periodo[0].Mese), periodo[0].Periodicita);
                }
                else
                {
                    periodo = Entity.PeriodiAcquisti.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Mensile).ToList();
                    if (periodo.Count() > 0)
                    {
                        Entity.ImpostaPeriodoIntrastat(TipoElencoIntrastat.Acquisti, periodo[0].Mese, periodo[0].Periodicita);
                    }
                }
            }

            // Same derivation for the Cessioni list. The periodo variable is reused, which is
            // harmless because each branch reassigns it before reading.
            if (Entity.GeneraFileCessioni)
            {
                if (Entity.PeriodiCessioni == null)
                {
                    Entity.VerificaPeriodoIntrastat(new MessageList());
                }
                periodo = Entity.PeriodiCessioni.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Trimestrale).ToList();
                if (periodo.Count() > 0)
                {
                    Entity.ImpostaPeriodoIntrastat(TipoElencoIntrastat.Cessioni, (short)DateUtility.PeriodoTrimestre((int)periodo[0].Mese), periodo[0].Periodicita);
                }
                else
                {
                    periodo = Entity.PeriodiCessioni.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Mensile).ToList();
                    if (periodo.Count() > 0)
                    {
                        Entity.ImpostaPeriodoIntrastat(TipoElencoIntrastat.Cessioni, periodo[0].Mese, periodo[0].Periodicita);
                    }
                }
            }            
        }
        /// <summary>
        /// Checks the bollati register of every chosen period for the lists being generated.
        /// Acquisti uses the Acquisti register and Cessioni uses the Vendite register. Once
        /// messageList holds any error, including one present before this call, the remaining
        /// periods are not checked, so at most one new error is added per list.
        /// </summary>
        private void VerificaStato(MessageList messageList)
        {
            if (Entity.GeneraFileAcquisti)
            {
                foreach (short periodo in Entity.PeriodoAcquistiBollati)
                {
                    if (!messageList.HasErrors)
                    {
                        LeggiRegistroBollati(messageList, Entity.Anno, periodo, TipoRegistro.Acquisti);
                    }
                }
            }
            if (Entity.GeneraFileCessioni)
            {
                foreach (short periodo in Entity.PeriodoCessioniBollati)
                {
                    if (!messageList.HasErrors)
                    {                    
                        LeggiRegistroBollati(messageList, Entity.Anno, periodo, TipoRegistro.Vendite);
                    } 
                }
            }
        }

        /// <summary>
        /// Loads the bollati register for the given year, period and register type. An error is
        /// added only when a register exists and its Intrastat flag for the matching type is
        /// already set. A missing register (null) passes.
        /// </summary>
        private void LeggiRegistroBollati(MessageList messageList, short anno, short periodo, TipoRegistro tipoRegistro)
        {
            RegistriBollati regBollati = AlbeTorContabilita.GetRegistriBollati(AlbeTor, anno, periodo, tipoRegistro, string.Empty, false);
            if (regBollati != null)
            {
                if ((regBollati.IntrastatAcquistiStampato && tipoRegistro == TipoRegistro.Acquisti) || (regBollati.IntrastatCessioniStampato && tipoRegistro == TipoRegistro.Vendite))
                {
                    messageList.Add(new MessageItem("L'elenco Intrastat del periodo selezionato è già stato stampato in definitivo." + 
                                                    "\nOccorre sbloccare il periodo dallo Stato Stampe Intrastat " + 
                                                    (tipoRegistro == TipoRegistro.Acquisti ? "Acquisti" : "Vendite") + 
                                                    "Acquisti ed eventualmente, modificare il numero dell'ultimo disco emesso nei Parametri Iva.", -1, MessageType.Error));
                }
            }
        }
        /// <summary>
        /// Drops both temporary tables held on the entity: the records table, when present, and the
        /// sections table.
        /// </summary>
        private void CancellaTemporanee()
        {
            if (Entity.TabellaIntrastat != null)
            {
                DropTempTable(Entity.TabellaIntrastat);
            }
            CancellaTemporaneaSezione();
        }
        /// <summary>
        /// Drops only the sections table; a null table is skipped.
        /// </summary>
        private void CancellaTemporaneaSezione()
        {
            if (Entity.TabellaSezioniIntrastat != null)
            {
                DropTempTable(Entity.TabellaSezioniIntrastat);
            }
        }

        /// <summary>
        /// Any previous records table is dropped before the new one is created, so the entity never
        /// refers to two copies.
        /// </summary>
        private TempTable LeggiDatiIntrastat(DataParameters parameters)
        {
            if (Entity.TabellaIntrastat != null)
            {
                DropTempTable(Entity.TabellaIntrastat);
            }

            // The stored procedure COGLeggiIntrastat fills the table from the current-state
            // parameters. "IdIntra" is passed as the key column.
            TempTable tabellaIntrastat = CreateTempTableSP<TestaDatiIntrastat>("TabellaIntrastat", "COGLeggiIntrastat", parameters, "IdIntra");

            this.Refresh(tabellaIntrastat);

            return tabellaIntrastat;
        }
        /// <summary>
        /// Counts the rows whose IsSelected is not 0 in the records table and adds an error when
        /// there are none. It returns the same messageList it was given.
        /// </summary>
        private MessageList CheckRigheSelezionate(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tabellaIntrastat = new DataTable();
            // Only the count of the returned rows matters here; their values are never read.
            string sql = string.Format("SELECT IsSelected FROM {0} WHERE IsSelected <> {1}", Entity.TabellaIntrastat.TableName, (short)0);
            db.ExecuteRead(tabellaIntrastat, sql);
            if (tabellaIntrastat.Rows.Count == 0)
            {
                messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Error));
            }          
            return messageList;
        }
        /// <summary>
        /// Builds the sections table from the selected records and checks it. When no message at
        /// all has been added, it works out the list numbers and per-section counts and totals.
        /// With toLastState true these values go onto the entity; with false they go into
        /// result.Data.
        /// </summary>
        private void EseguiSimulazione(ResultEntity result, DataParameters parameters, bool toLastState)
        {
            DataDB db = DataDBFactory.DBCreate();
            // The procedure that builds the sections gets the records table name instead of the
            // year and period filters, so those filters are removed from the shared collection
            // first.
            parameters.Remove("Anno");
            parameters.Remove("PeriodoAcquisti");
            parameters.Remove("PeriodoCessioni");
            parameters.Remove("TTTabellaIntrastat");
            parameters.Remove("PeriodoCessioni");
            parameters.Add(new DataParameter("TabellaSelezioniIntrastat", DataType.String, Entity.TabellaIntrastat.TableName));

            // The previous sections table is dropped before a new one is created.
            if (Entity.TabellaSezioniIntrastat != null)
            {
                DropTempTable(Entity.TabellaSezioniIntrastat);
            }
            TempTable tabellaSezioniIntrastat = null;

            // If creating the table fails after a name was assigned, that table is dropped with a
            // raw DROP TABLE before the exception is rethrown. In that case the entity keeps its
            // earlier, already dropped reference.
            try
            {
                tabellaSezioniIntrastat = CreateTempTableSP<SezioniIntrastat>("TabellaSezioniIntrastat", "COGLeggiSezioniIntrastat", parameters, "TipoRegIntra, Sezione");
            }
            catch (Exception e)
            {
                if (tabellaSezioniIntrastat != null && !string.IsNullOrWhiteSpace(tabellaSezioniIntrastat.TableName))
                {
                    db.ExecuteCommand(string.Concat(" DROP TABLE ", tabellaSezioniIntrastat.TableName));
                }
                throw e;
            }

            result.Data.Add(tabellaSezioniIntrastat);
            Entity.TabellaSezioniIntrastat = tabellaSezioniIntrastat;
            // The whole sections table is read back into memory, and all checks and totals below
            // work on this list.
            List<SezioniIntrastat> sezioniIntrastat = db.ExecuteRead<List<SezioniIntrastat>>(string.Concat("SELECT * FROM ", tabellaSezioniIntrastat.TableName), new DataParameters());
            
            if (sezioniIntrastat.Count > 0)
            {
                // The goods check for zero mass and zero units runs only when warnings are set to
                // block (WarningBloccanti). The negative-services check always runs.
                if (Entity.WarningBloccanti)
                {
                    ControllaBeni(sezioniIntrastat, Entity.GeneraFileCessioni, Entity.GeneraFileAcquisti, Entity.PeriodicitaCessioni, Entity.PeriodicitaAcquisti, result);
                }
                ControllaServizi(sezioniIntrastat, Entity.GeneraFileCessioni, Entity.GeneraFileAcquisti, result);

                // This tests Count() == 0, not HasErrors, so a message of any type from the checks
                // stops the totals from being computed.
                if (result.MessageList.Count() == 0)
                {
                    // Numbering continues from the year's last list number. With invalid
                    // parameters it starts from 0, so the first list becomes 1.
                    int numeroUltimoElenco = 0;
                    ParametriIntrastat parametriIntrastat = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, Entity.Anno);
                    if (parametriIntrastat.IsValid)
                    {
                        numeroUltimoElenco = parametriIntrastat.NumeroUltimoElenco;
                    }

                    // Cessioni takes the next number first and Acquisti the one after. For
                    // example, a stored last number of 12 gives Cessioni 13 and Acquisti 14. If
                    // only Acquisti is generated, it gets 13.
                    if (Entity.GeneraFileCessioni)
                    {
                        if (toLastState)
                        {
                            Entity.NumeroElencoCessioni = ++numeroUltimoElenco;
                            Entity.Sezione1NumeroRigheCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 1).Count();
                            // Each row's total is rounded to a whole amount, half away from zero,
                            // before summing. Rows of 10.5 and 2.4 add up as 11 + 2 = 13, not as
                            // round(12.9).
                            Entity.Sezione1AmmontareCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 1).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero));
                            Entity.Sezione2NumeroRigheCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 2).Count();
                            Entity.Sezione2AmmontareCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 2).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero));
                            Entity.Sezione3NumeroRigheCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 3).Count();
                            Entity.Sezione3AmmontareCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 3).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero));
                            Entity.Sezione4NumeroRigheCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 4).Count();
                            Entity.Sezione4AmmontareCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 4).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero));
                            // Section 5 holds rows of type CallOffStock. Only its row count is
                            // kept; it has no amount.
                            Entity.Sezione5NumeroRigheCessioni = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.CallOffStock && a.Sezione == 5).Count();
                        }
                        else
                        {
                            // The same values as in the branch above, placed in result.Data
                            // instead of on the entity.
                            result.Data.Add("NumeroElencoCessioni", ++numeroUltimoElenco);
                            result.Data.Add("Sezione1NumeroRigheCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 1).Count());
                            result.Data.Add("Sezione1AmmontareCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 1).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero)));
                            result.Data.Add("Sezione2NumeroRigheCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 2).Count());
                            result.Data.Add("Sezione2AmmontareCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 2).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero)));
                            result.Data.Add("Sezione3NumeroRigheCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 3).Count());
                            result.Data.Add("Sezione3AmmontareCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 3).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero)));
                            result.Data.Add("Sezione4NumeroRigheCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 4).Count());
                            result.Data.Add("Sezione4AmmontareCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 4).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero)));
                            result.Data.Add("Sezione5NumeroRigheCessioni", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.CallOffStock && a.Sezione == 5).Count());
                        }
                    }
                    // The Acquisti list uses sections 1 to 4 only, with the same rounding rule as
                    // Cessioni.
                    if (Entity.GeneraFileAcquisti)
                    {
                        if (toLastState)
                        {
                            Entity.NumeroElencoAcquisti = ++numeroUltimoElenco;
                            Entity.Sezione1NumeroRigheAcquisti = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 1).Count();
                            Entity.Sezione1AmmontareAcquisti = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 1).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero));
                            Entity.Sezione2NumeroRigheAcquisti = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 2).Count();
                            Entity.Sezione2AmmontareAcquisti = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 2).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero));
                            Entity.Sezione3NumeroRigheAcquisti = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 3).Count();
                            Entity.Sezione3AmmontareAcquisti = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 3).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero));
                            Entity.Sezione4NumeroRigheAcquisti = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 4).Count();
                            Entity.Sezione4AmmontareAcquisti = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 4).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            result.Data.Add("NumeroElencoAcquisti", ++numeroUltimoElenco);
                            result.Data.Add("Sezione1NumeroRigheAcquisti", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 1).Count());
                            result.Data.Add("Sezione1AmmontareAcquisti", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 1).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero)));
                            result.Data.Add("Sezione2NumeroRigheAcquisti", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 2).Count());
                            result.Data.Add("Sezione2AmmontareAcquisti", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 2).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero)));
                            result.Data.Add("Sezione3NumeroRigheAcquisti", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 3).Count());
                            result.Data.Add("Sezione3AmmontareAcquisti", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 3).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero)));
                            result.Data.Add("Sezione4NumeroRigheAcquisti", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 4).Count());
                            result.Data.Add("Sezione4AmmontareAcquisti", sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 4).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero)));
                        }
                    }
                }
            }
            else
            {
                // An empty sections table stops the wizard with an error and sends it back to
                // Filtri.
                result.MessageList.Add(new MessageItem("Non è stata trovata nessuna registrazione Intrastat nel pediodo selezionato", -1, MessageType.Error));
                result.Data.Add("CurrentState", "Filtri");
            }
        }
        /// <summary>
        /// Sets IsSelected = 1 on every row of the records table, with no WHERE clause. ToLastState
        /// uses it so that skipping the manual selection includes all records.
        /// </summary>
        private void SelezionaDocumenti()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("UPDATE {0} ", Entity.TabellaIntrastat.TableName);
            sql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.TabellaIntrastat.TableName);
            
            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Adds one message per section 1 row that meets all of these conditions: Stato is not
        /// "SM", net mass and supplementary unit are both 0, and exactly one operation is
        /// aggregated. The check applies only to lists that are generated with Mensile periodicity.
        /// </summary>
        private void ControllaBeni(List<SezioniIntrastat> sezioniIntrastat, bool generaFileCessioni, bool generaFileAcquisti, TipoPeriodicitaIntrastat periodicitaCessioni, TipoPeriodicitaIntrastat periodicitaAcquisti, ResultEntity result)
        {
            if (generaFileAcquisti && periodicitaAcquisti == TipoPeriodicitaIntrastat.Mensile)
            {
                // A row that aggregates more than one operation, or that has either quantity
                // non-zero, is not reported.
                List<SezioniIntrastat> beni = sezioniIntrastat.Where(a => a.Sezione == 1 && a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Stato != "SM" && a.TotaleMassaNetta == 0 && a.TotaleUnitaSupplementare == 0 && a.NumeroOperazioniAggregate == 1).ToList();
                if (beni.Count() > 0)
                {
                    foreach (SezioniIntrastat bene in beni)
                    {
                        result.MessageList.Add(new MessageItem("Attenzione ! Nella Sezione degli Acquisti per la Partita Iva {0} {1} con Nomenclatura {2} sia la massa netta che l'unità supplementare sono a zero", -1, MessageType.Error, bene.Stato, bene.CodiceIva, bene.Nomenclatura));
                    }
                }
            }
            if (generaFileCessioni && periodicitaCessioni == TipoPeriodicitaIntrastat.Mensile)
            {
                List<SezioniIntrastat> beni = sezioniIntrastat.Where(a => a.Sezione == 1 && a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Stato != "SM" && a.TotaleMassaNetta == 0 && a.TotaleUnitaSupplementare == 0 && a.NumeroOperazioniAggregate == 1).ToList();
                if (beni.Count() > 0)
                {
                    foreach (SezioniIntrastat bene in beni)
                    {
                        result.MessageList.Add(new MessageItem("Attenzione ! Nella Sezione delle Cessioni per la Partita Iva {0} {1} con Nomenclatura {2} sia la massa netta che l'unità supplementare sono a zero", -1, MessageType.Error, bene.Stato, bene.CodiceIva, bene.Nomenclatura));
                    }
                }
            }
        }
        /// <summary>
        /// Adds at most one message per list and section when section 3 or 4 contains a negative
        /// amount. Acquisti tests both the euro total and the currency total.
        /// </summary>
        private void ControllaServizi(List<SezioniIntrastat> sezioniIntrastat, bool generaFileCessioni, bool generaFileAcquisti, ResultEntity result)
        {
            if (generaFileAcquisti)
            {
                List<SezioniIntrastat> servizi = sezioniIntrastat.Where(a => a.Sezione == 3 && a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && (a.TotaleOperazioni < 0 || a.TotaleOperazioniValuta < 0)).ToList();
                if (servizi.Count() > 0)
                {
                    result.MessageList.Add(new MessageItem("Intra: L'importo in EURO dei servizi non può essere negativo", -1, MessageType.Error));
                }
                servizi = sezioniIntrastat.Where(a => a.Sezione == 4 && a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && (a.TotaleOperazioni < 0 || a.TotaleOperazioniValuta < 0)).ToList();
                if (servizi.Count() > 0)
                {
                    result.MessageList.Add(new MessageItem("Intra: L'importo in EURO dei servizi non può essere negativo", -1, MessageType.Error));
                }
            }
            if (generaFileCessioni)
            {
                // For Cessioni in section 3 only the euro total TotaleOperazioni is tested;
                // section 4 below tests both totals.
                List<SezioniIntrastat> servizi = sezioniIntrastat.Where(a => a.Sezione == 3 && a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.TotaleOperazioni < 0).ToList();
                if (servizi.Count() > 0)
                {
                    result.MessageList.Add(new MessageItem("Intra: L'importo in EURO dei servizi non può essere negativo", -1, MessageType.Error));
                }
                servizi = sezioniIntrastat.Where(a => a.Sezione == 4 && a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && (a.TotaleOperazioni < 0 || a.TotaleOperazioniValuta < 0)).ToList();
                if (servizi.Count() > 0)
                {
                    result.MessageList.Add(new MessageItem("Intra: L'importo in EURO dei servizi non può essere negativo", -1, MessageType.Error));
                }
            }
        }
        /// <summary>
        /// Builds the file text from the sections table and records the outcome. With
        /// listaControllo false and no messages in result, it may update the database, and it fills
        /// the positive esito table. Otherwise it fills the negative esito table with the messages.
        /// The sections table must already exist, because it is read here without a null check. An
        /// empty sections table produces no file and no outcome.
        /// </summary>
        private void GeneraFileIntrastat(ResultEntity result, bool listaControllo)
        {
            DataDB db = DataDBFactory.DBCreate();
            // This reads the stored sections again, so section counts and amounts come from the
            // entity while row contents come from the table.
            List<SezioniIntrastat> sezioniIntrastat = db.ExecuteRead<List<SezioniIntrastat>>(string.Concat("SELECT * FROM ", Entity.TabellaSezioniIntrastat.TableName), new DataParameters());
            if (sezioniIntrastat.Count > 0)
            {
                // List numbers are worked out again from the stored last number, in the same order
                // as EseguiSimulazione: Cessioni first, then Acquisti.
                int numeroUltimoElencoCessioni = 0;
                int numeroUltimoElencoAcquisti = 0;

                int numeroUltimoElenco = 0;
                ParametriIntrastat parametriIntrastat = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, Entity.Anno);
                if (parametriIntrastat.IsValid)
                {
                    numeroUltimoElenco = parametriIntrastat.NumeroUltimoElenco;
                }

                string partitaIva = string.Empty;
                string partitaIvaAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor).PartitaIva;
                StringBuilder fileIntrastat = new StringBuilder();

                // Each list's block is a header (frontespizio) followed by its detail sections.
                // Cessioni blocks come before Acquisti blocks in the same text.
                if (Entity.GeneraFileCessioni)
                {                    
                    numeroUltimoElencoCessioni = ++numeroUltimoElenco;
                    partitaIva = LeggiPartitaIva(partitaIvaAzienda);
                    ScriviFrontespizio(fileIntrastat, TipoElencoIntrastat.Cessioni, numeroUltimoElencoCessioni, partitaIva, partitaIvaAzienda, Entity.PeriodicitaCessioni, Entity.PeriodoCessioni, Entity.ContenutoElencoCessioni);
                    // A section is written only when the entity count is positive. If the count is
                    // stale, the stored rows for that section are skipped.
                    if (Entity.Sezione1NumeroRigheCessioni > 0)
                    {
                        List<SezioniIntrastat> sezione1 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 1).ToList();
                        ScriviSezione1(fileIntrastat, sezione1, TipoElencoIntrastat.Cessioni, numeroUltimoElencoCessioni, partitaIva, Entity.PeriodicitaCessioni);
                    }
                    if (Entity.Sezione2NumeroRigheCessioni > 0)
                    {
                        List<SezioniIntrastat> sezione2 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 2).ToList();
                        ScriviSezione2(fileIntrastat, sezione2, TipoElencoIntrastat.Cessioni, numeroUltimoElencoCessioni, partitaIva, Entity.PeriodicitaCessioni);
                    }
                    if (Entity.Sezione3NumeroRigheCessioni > 0)
                    {
                        List<SezioniIntrastat> sezione3 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 3).ToList();
                        ScriviSezione3(fileIntrastat, sezione3, TipoElencoIntrastat.Cessioni, numeroUltimoElencoCessioni, partitaIva, Entity.PeriodicitaCessioni);
                    }
                    if (Entity.Sezione4NumeroRigheCessioni > 0)
                    {
                        List<SezioniIntrastat> sezione4 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == 4).ToList();
                        ScriviSezione4(fileIntrastat, sezione4, TipoElencoIntrastat.Cessioni, numeroUltimoElencoCessioni, partitaIva, Entity.PeriodicitaCessioni);
                    }
                    // Section 5 rows carry the CallOffStock type and are written with
                    // ScriviSezione5; the Cessioni list number is still used.
                    if (Entity.Sezione5NumeroRigheCessioni > 0)
                    {
                        List<SezioniIntrastat> sezione5 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.CallOffStock && a.Sezione == 5).ToList();
                        ScriviSezione5(fileIntrastat, sezione5, TipoElencoIntrastat.CallOffStock, numeroUltimoElencoCessioni, partitaIva, Entity.PeriodicitaCessioni);
                    }
                }
                if (Entity.GeneraFileAcquisti)
                {                    
                    numeroUltimoElencoAcquisti = ++numeroUltimoElenco;
                    // The VAT number placed in every record prefix is the delegate's when
                    // DatiDelegato is set, and the company's otherwise.
                    partitaIva = LeggiPartitaIva(partitaIvaAzienda);
                    ScriviFrontespizio(fileIntrastat, TipoElencoIntrastat.Acquisti, numeroUltimoElencoAcquisti, partitaIva, partitaIvaAzienda, Entity.PeriodicitaAcquisti, Entity.PeriodoAcquisti, Entity.ContenutoElencoAcquisti);
                    if (Entity.Sezione1NumeroRigheAcquisti > 0)
                    {
                        List<SezioniIntrastat> sezione1 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 1).ToList();
                        ScriviSezione1(fileIntrastat, sezione1, TipoElencoIntrastat.Acquisti, numeroUltimoElencoAcquisti, partitaIva, Entity.PeriodicitaAcquisti);
                    }
                    if (Entity.Sezione2NumeroRigheAcquisti > 0)
                    {
                        List<SezioniIntrastat> sezione2 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 2).ToList();
                        ScriviSezione2(fileIntrastat, sezione2, TipoElencoIntrastat.Acquisti, numeroUltimoElencoAcquisti, partitaIva, Entity.PeriodicitaAcquisti);
                    }
                    if (Entity.Sezione3NumeroRigheAcquisti > 0)
                    {
                        List<SezioniIntrastat> sezione3 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 3).ToList();
                        ScriviSezione3(fileIntrastat, sezione3, TipoElencoIntrastat.Acquisti, numeroUltimoElencoAcquisti, partitaIva, Entity.PeriodicitaAcquisti);
                    }
                    if (Entity.Sezione4NumeroRigheAcquisti > 0)
                    {
                        List<SezioniIntrastat> sezione4 = sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == 4).ToList();
                        ScriviSezione4(fileIntrastat, sezione4, TipoElencoIntrastat.Acquisti, numeroUltimoElencoAcquisti, partitaIva, Entity.PeriodicitaAcquisti);
                    }
                }

                // The text is always returned, even when the outcome below is negative.
                result.Data.Add("FileIntrastat", fileIntrastat.ToString());
                // The positive esito table is created on first use even when this run ends in the
                // negative branch.
                CreaTempTableFileCreato();
                if (!result.HasMessages && !listaControllo)
                {
                    // Only a definitive submission writes to the database. Every write below
                    // shares one transaction on db and is committed together.
                    if (Entity.PresentazioneDefinitiva)
                    {
                        try 
                        {
                            db.Open();
                            db.BeginTransaction();

                            if (Entity.GeneraFileCessioni)
                            {
                                // The list number is returned to the caller, and
                                // AggiornaTabelleIntrastat runs once for each bollati period of
                                // this list.
                                result.Data.Add("NumeroElencoCessioni", numeroUltimoElencoCessioni);
                                foreach (short periodo in Entity.PeriodoCessioniBollati)
                                {
                                    AggiornaTabelleIntrastat(db, TipoElencoIntrastat.Cessioni, periodo, numeroUltimoElencoCessioni);
                                }
                            }
                            if (Entity.GeneraFileAcquisti)
                            {
                                result.Data.Add("NumeroElencoAcquisti", numeroUltimoElencoAcquisti);
                                foreach (short periodo in Entity.PeriodoAcquistiBollati)
                                {
                                    AggiornaTabelleIntrastat(db, TipoElencoIntrastat.Acquisti, periodo, numeroUltimoElencoAcquisti);
                                }                            
                            }

                            db.CommitTransaction();
                        }
                        catch (Exception e)
                        {
                            // On failure, the partial updates are rolled back when a transaction
                            // is active, the exception text becomes an error message, and the
                            // wizard state is set in the result. The positive esito rows are still
                            // written afterwards, because the calls below sit outside the try
                            // block.
                            if (db.IsTranctionActive)
                            {
                                db.RollbackTransaction();
                            }
                            result.MessageList.Add(new MessageItem("{0}", -1, MessageType.Error, e.Message.ToString()));
                            result.Data.Add("CurrentState", "Lista Controllo");
                        }
                        finally
                        {
                            db.Close();
                        }
                    }
                    // The positive outcome lists each section with its row count and rounded
                    // amount. The filled table is refreshed and returned in result.Data.
                    AddFileCreato(sezioniIntrastat, numeroUltimoElencoCessioni, numeroUltimoElencoAcquisti);
                    this.Refresh(Entity.EsitoPositivo);
                    result.Data.Add(Entity.EsitoPositivo);
                }
                else
                {
                    // Reached for a control list, or when earlier steps left messages. With a
                    // control list and no messages the negative table stays empty.
                    CreaTempTableFileNonCreato();
                    AddFileNonCreato(result);
                    this.Refresh(Entity.EsitoNegativo);
                    result.Data.Add(Entity.EsitoNegativo);
                }
            }
        }
        /// <summary>
        /// Inserts one summary row per section into the positive esito table: five rows for
        /// Cessioni and four for Acquisti. Each row holds the list type and number, a "Sezione n"
        /// label, the row count and the rounded amount.
        /// </summary>
        private void AddFileCreato(List<SezioniIntrastat> sezioniIntrastat, int numeroUltimoElencoCessioni, int numeroUltimoElencoAcquisti)
        {
            DataDB db = DataDBFactory.DBCreate();
            
            if (Entity.GeneraFileCessioni)
            {
                // The loop variable i is a short captured by the lambdas below. The queries run
                // inside each iteration, so every row uses that iteration's section number.
                for (short i = 1; i <= 5; i++)
                {
                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@TipoElenco", DataType.Int, TipoElencoIntrastat.Cessioni));
                    parameters.Add(new DataParameter("@NumeroElenco", DataType.Int, numeroUltimoElencoCessioni));
                    parameters.Add(new DataParameter("@Sezione", DataType.String, "Sezione " + i.ToString()));
                    // For Cessioni the row count includes CallOffStock rows, which sit in section
                    // 5. The amount adds only Cessioni rows.
                    parameters.Add(new DataParameter("@NumeroRighe", DataType.String, sezioniIntrastat.Where(a => (a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni || a.TipoElencoIntrastat == TipoElencoIntrastat.CallOffStock) && a.Sezione == i).Count()));
                    parameters.Add(new DataParameter("@Ammontare", DataType.Decimal, sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Cessioni && a.Sezione == i).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero))));
                    
                    string campi = "@TipoElenco, @NumeroElenco, @Sezione, @NumeroRighe, @Ammontare";
                    string sql = "INSERT INTO " + Entity.EsitoPositivo.TableName + " (TipoElenco, NumeroElenco, Sezione, NumeroRighe, Ammontare) VALUES (" + campi + ")";
                    
                    db.ExecuteCommand(sql, parameters);
                }   
            }
            if (Entity.GeneraFileAcquisti)
            {
                // The Acquisti list has no section 5, so the loop stops at 4.
                for (short i = 1; i <= 4; i++)
                {
                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@TipoElenco", DataType.Int, TipoElencoIntrastat.Acquisti));
                    parameters.Add(new DataParameter("@NumeroElenco", DataType.Int, numeroUltimoElencoAcquisti));
                    parameters.Add(new DataParameter("@Sezione", DataType.String, "Sezione " + i.ToString()));
                    parameters.Add(new DataParameter("@NumeroRighe", DataType.String, sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == i).Count()));
                    parameters.Add(new DataParameter("@Ammontare", DataType.Decimal, sezioniIntrastat.Where(a => a.TipoElencoIntrastat == TipoElencoIntrastat.Acquisti && a.Sezione == i).Sum(a => Math.Round(a.TotaleOperazioni, MidpointRounding.AwayFromZero))));

                    string campi = "@TipoElenco, @NumeroElenco, @Sezione, @NumeroRighe, @Ammontare";
                    string sql = "INSERT INTO " + Entity.EsitoPositivo.TableName + " (TipoElenco, NumeroElenco, Sezione, NumeroRighe, Ammontare) VALUES (" + campi + ")";
                    
                    db.ExecuteCommand(sql, parameters);
                }                   
            }
        }
        /// <summary>
        /// Writes the negative outcome: one master row with IdErrore 1 and a fixed heading, then
        /// one slave row for each message text. Nothing is inserted when result has no messages.
        /// </summary>
        private void AddFileNonCreato(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();

            int indice = 1;
            if (result.HasMessages)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdErrore", DataType.Int, indice));
                parameters.Add(new DataParameter("@Errore", DataType.String, "Errore nella Generazione del File Intrastat"));
                string campi = "@IdErrore, @Errore";
                string sql = "INSERT INTO " + Entity.EsitoNegativo.Master.TableName + " (IdErrore, Errore) VALUES (" + campi + ")";
                db.ExecuteCommand(sql, parameters);

                foreach (MessageItem informazione in result.MessageList)
                {
                    parameters = new DataParameters();
                    parameters.Add(new DataParameter("@Errore", DataType.String, informazione.Text));
                    campi = "@Errore";
                    sql = "INSERT INTO " + Entity.EsitoNegativo.Slave.TableName + " (Errore) VALUES (" + campi + ")";
                    db.ExecuteCommand(sql, parameters);
                }
            }
        }

        /// <summary>
        /// Creates the positive esito table only once per entity; later runs reuse it after
        /// PulisciEsito empties it.
        /// </summary>
        private void CreaTempTableFileCreato()
        {
            if (Entity.EsitoPositivo == null)
            {
                // SELECT ... INTO with the always-false predicate WHERE 0 = 1 creates a table with
                // these column types and no rows.
                string sql = "SELECT CAST(0 As Int) As TipoElenco, CAST(0 As Int) As NumeroElenco, REPLICATE(7, '') AS Sezione, CAST(0 As Int) As NumeroRighe, CAST('' As money) As Ammontare INTO " + TempTablePlaceHolder + " WHERE 0 = 1 ";
                Entity.EsitoPositivo = CreateTempTable<TestaEsitoPositivo>("EsitoPositivo", sql);
            }
        }
        /// <summary>
        /// Creates the master/slave negative esito tables once. They are linked on IdErrore through
        /// the PropertyRelation passed to CreateTempTable1N.
        /// </summary>
        private void CreaTempTableFileNonCreato()
        {
            if (Entity.EsitoNegativo == null)
            {
                string sql = "SELECT CAST(0 As Int) As IdErrore, REPLICATE(100, '') AS Errore INTO " + TempTablePlaceHolder + " WHERE 0 = 1 ";
                string sqlSlave = "SELECT CAST(0 As Int) As IdErrore, REPLICATE(100, '') AS MessaggioErrore INTO " + TempTablePlaceHolder + " WHERE 0 = 1 ";
                Entity.EsitoNegativo = CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", sql, sqlSlave, new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
            }
        }
        /// <summary>
        /// Saves one list for a period inside the caller's transaction. It upserts the
        /// COGElenchiIntrastat row for year, type and period with the delegate data and the section
        /// totals. For a definitive submission it also marks the COGBollati row of that month as
        /// printed for the list type, and raises the year's last list number.
        /// </summary>
        private void AggiornaTabelleIntrastat(DataDB db, TipoElencoIntrastat tipoElenco, short periodo, int numeroUltimoElenco)
        {
            DataTable tabellaIntrastat = new DataTable();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            parameters.Add(new DataParameter("@TipoElenco", DataType.Int, tipoElenco));
            parameters.Add(new DataParameter("@Periodo", DataType.Int, periodo));

            // The lookup key is year, list type (TipoRegIntra) and period. Only the first matching
            // row is updated.
            db.ExecuteRead(tabellaIntrastat, "SELECT * FROM COGElenchiIntrastat where Anno = @Anno AND TipoRegIntra = @TipoElenco AND Periodo = @Periodo", parameters);
            DataRow row = null;
            // A new row is created detached from the table. It is added only after its fields are
            // set, and the Rows.Count test below tells the two cases apart.
            if (tabellaIntrastat.Rows.Count == 0)
            {
                row = tabellaIntrastat.NewRow();
            }
            else
            {
                row = tabellaIntrastat.Rows[0];
            }

            // The delegate fields are saved as they are, whether or not DatiDelegato is set.
            row["SoggettoDelegato"] = Entity.DatiDelegato;
            row["RagioneSocialeSD"] = Entity.RagioneSocialeDelegato;
            row["IndirizzoSD"] = Entity.IndirizzoDelegato;
            row["CittaSD"] = Entity.CittaDelegato;
            row["CapSD"] = Entity.CapDelegato;
            row["ProvinciaSD"] = Entity.ProvinciaDelegato;
            row["PartitaIvaSD"] = Entity.PartitaIvaDelegato;
            row["TelefonoSD"] = Entity.TelefonoDelegato;

            row["TipoRegIntra"] = tipoElenco;
            row["Anno"] = Entity.Anno;
            row["Periodo"] = periodo;
            row["PrimaPresentazione"] = Entity.PrimaPresentazione;
            row["CessazioneVariazionePIVA"] = Entity.VariazioneCessazione;
            // Section 5 counts are not saved in this table; only sections 1 to 4 and the content
            // type are.
            if (tipoElenco == TipoElencoIntrastat.Cessioni)
            {
                row["TotaleRigheSez1"] = Entity.Sezione1NumeroRigheCessioni;
                row["TotaleRigheSez2"] = Entity.Sezione2NumeroRigheCessioni;
                row["TotaleRigheSez3"] = Entity.Sezione3NumeroRigheCessioni;
                row["TotaleRigheSez4"] = Entity.Sezione4NumeroRigheCessioni;

                row["TotaleImportoSez1"] = Entity.Sezione1AmmontareCessioni;
                row["TotaleImportoSez2"] = Entity.Sezione2AmmontareCessioni;
                row["TotaleImportoSez3"] = Entity.Sezione3AmmontareCessioni;
                row["TotaleImportoSez4"] = Entity.Sezione4AmmontareCessioni;

                row["ContenutoSezioni1_3"] = Entity.ContenutoElencoCessioni;
            }
            else
            {
                row["TotaleRigheSez1"] = Entity.Sezione1NumeroRigheAcquisti;
                row["TotaleRigheSez2"] = Entity.Sezione2NumeroRigheAcquisti;
                row["TotaleRigheSez3"] = Entity.Sezione3NumeroRigheAcquisti;
                row["TotaleRigheSez4"] = Entity.Sezione4NumeroRigheAcquisti;

                row["TotaleImportoSez1"] = Entity.Sezione1AmmontareAcquisti;
                row["TotaleImportoSez2"] = Entity.Sezione2AmmontareAcquisti;
                row["TotaleImportoSez3"] = Entity.Sezione3AmmontareAcquisti;
                row["TotaleImportoSez4"] = Entity.Sezione4AmmontareAcquisti;

                row["ContenutoSezioni1_3"] = Entity.ContenutoElencoAcquisti;
            }

            // The disk reference number is the list number for a definitive submission, and 0
            // otherwise.
            if (Entity.PresentazioneDefinitiva)
            {
                row["NrRifDischetto"] = numeroUltimoElenco;
            }
            else
            {
                row["NrRifDischetto"] = 0;
            }
            
            if (tabellaIntrastat.Rows.Count == 0)
            {
                tabellaIntrastat.Rows.Add(row);
            }
            // ExecuteUpdate gets the table's base SELECT, from which it applies the row changes.
            db.ExecuteUpdate(tabellaIntrastat, "SELECT * FROM COGElenchiIntrastat");
            if (Entity.PresentazioneDefinitiva)
            {
                DataTable tabellaBollati = new DataTable();
                DataParameters param = new DataParameters();
                param.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
                param.Add(new DataParameter("@Mese", DataType.Int, periodo));

                // The bollati row is looked up by year and month, using the period as the month
                // value.
                db.ExecuteRead(tabellaBollati, "SELECT * FROM COGBollati where Anno = @Anno AND Mese = @Mese", param);

                DataRow bollati = null;
                if (tabellaBollati.Rows.Count == 0)
                {
                    bollati = tabellaBollati.NewRow();
                    // A new bollati row gets its IDBollato from GetNextCounter("COGBollati") and
                    // is keyed by year and period.
                    bollati["IDBollato"] = GetNextCounter("COGBollati");
                    bollati["Anno"] = Entity.Anno;
                    bollati["Mese"] = periodo;
                }
                else 
                {
                    bollati = tabellaBollati.Rows[0];
                }
                
                if (tipoElenco == TipoElencoIntrastat.Cessioni)
                {
                    bollati["INTRACessioniStampato"] = true;
                }
                else
                {
                    bollati["INTRAAcquistiStampato"] = true;
                }

                if (tabellaBollati.Rows.Count == 0)
                {
                    tabellaBollati.Rows.Add(bollati);
                }

                db.ExecuteUpdate(tabellaBollati, "SELECT * FROM COGBollati");
                
                DataParameters parameters2 = new DataParameters();
                // The CASE keeps the larger value: a stored 13 with a new number of 12 stays 13,
                // while a new 14 replaces it. Running the update per period or per list therefore
                // never lowers the counter.
                string sql = "UPDATE COGParametriIntrastat SET NumeroUltimoElenco = " + 
                             "CASE WHEN NumeroUltimoElenco < @NumeroUltimoElenco " + 
                             "THEN @NumeroUltimoElenco ELSE NumeroUltimoElenco END " +
                             "WHERE Anno = @Anno";
                parameters2.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
                parameters2.Add(new DataParameter("@NumeroUltimoElenco", DataType.Int, numeroUltimoElenco));
                db.ExecuteCommand(sql, parameters2);

                // Called after the parameter table changes, with the ParametriIntrastat key.
                ClearEDICache("ParametriIntrastat");
            }
        }
        /// <summary>
        /// Writes one section 1 record per row. Each record starts with the shared prefix, using
        /// running line numbers from 1. Only Acquisti records carry the currency amount. Only
        /// Mensile records carry the mass, statistical and transport fields, and these come in a
        /// different order for Cessioni and Acquisti.
        /// </summary>
        private void ScriviSezione1(StringBuilder fileIntrastat, List<SezioniIntrastat> sezione1, TipoElencoIntrastat tipoElenco, int numeroUltimoElenco, string partitaIva, TipoPeriodicitaIntrastat periodicita)
        {
            int numeroRiga = 1;
            foreach (SezioniIntrastat riga in sezione1)
            {
                ScriviRecordComune(fileIntrastat, partitaIva, 1, numeroRiga, numeroUltimoElenco);
                fileIntrastat.Append(riga.Stato.FormatoStringa<string>(2));
                fileIntrastat.Append(riga.CodiceIva.FormatoStringa<string>(12));
                // The euro total is rounded half away from zero before FormatoStringa sets it to
                // width 13. The sign is not written separately here.
                fileIntrastat.Append(Math.Round(riga.TotaleOperazioni, MidpointRounding.AwayFromZero).FormatoStringa<decimal>(13));
                if (tipoElenco == TipoElencoIntrastat.Acquisti)
                {
                    fileIntrastat.Append(Math.Round(riga.TotaleOperazioniValuta, MidpointRounding.AwayFromZero).FormatoStringa<decimal>(13));
                }
                fileIntrastat.Append(riga.Natura.FormatoStringa<string>(1));
                fileIntrastat.Append(riga.Nomenclatura.FormatoStringa<int>(8));

                // Quarterly lists stop after the nomenclature, so their section 1 records are
                // shorter.
                if (periodicita == TipoPeriodicitaIntrastat.Mensile)
                {
                    fileIntrastat.Append(riga.TotaleMassaNetta.FormatoStringa<int>(10));
                    fileIntrastat.Append(riga.TotaleUnitaSupplementare.FormatoStringa<int>(10));
                    fileIntrastat.Append(Math.Round(riga.TotaleImportoStatistico, MidpointRounding.AwayFromZero).FormatoStringa<decimal>(13));
                    fileIntrastat.Append(riga.GruppoConsegna.FormatoStringa<string>(1));
                    fileIntrastat.Append(riga.ModoTrasporto.FormatoStringa<int>(1));
                    // Cessioni write destination country, origin province, NaturaB and origin
                    // country. Acquisti write provenance country, origin country, destination
                    // province and NaturaB.
                    if (tipoElenco == TipoElencoIntrastat.Cessioni)
                    {
                        fileIntrastat.Append(riga.PaeseDestinazione.FormatoStringa<string>(2));
                        fileIntrastat.Append(riga.ProvinciaOrigine.FormatoStringa<string>(2));
                        fileIntrastat.Append(riga.NaturaB.FormatoStringa<string>(1));
                        fileIntrastat.Append(riga.PaeseOrigine.FormatoStringa<string>(2));
                    }
                    else
                    {
                        fileIntrastat.Append(riga.PaeseProvenienza.FormatoStringa<string>(2));
                        fileIntrastat.Append(riga.PaeseOrigine.FormatoStringa<string>(2));
                        fileIntrastat.Append(riga.ProvinciaDestinazione.FormatoStringa<string>(2));
                        fileIntrastat.Append(riga.NaturaB.FormatoStringa<string>(1));
                    }
                }
                
                fileIntrastat.Append(Environment.NewLine);
                numeroRiga++;
            }
        }
        /// <summary>
        /// Writes section 2 records per row. Each has a 3-character reference period, a 2-digit
        /// year, an explicit sign character, and absolute amounts. The statistical value is added
        /// only for Mensile lists.
        /// </summary>
        private void ScriviSezione2(StringBuilder fileIntrastat, List<SezioniIntrastat> sezione2, TipoElencoIntrastat tipoElenco, int numeroUltimoElenco, string partitaIva, TipoPeriodicitaIntrastat periodicita)
        {
            int numeroRiga = 1;
            foreach (SezioniIntrastat riga in sezione2)
            {
                ScriviRecordComune(fileIntrastat, partitaIva, 2, numeroRiga, numeroUltimoElenco);
                // The period field is always 3 characters. Mensile writes the 2-digit month
                // followed by "0". Trimestrale writes "00" followed by the 1-digit quarter. Any
                // other periodicity writes nothing here.
                switch (periodicita)
                { 
                    case TipoPeriodicitaIntrastat.Mensile:
                        fileIntrastat.Append(riga.MeseRiferimento.FormatoStringa<int>(2));
                        fileIntrastat.Append("0");
                        break;
                    case TipoPeriodicitaIntrastat.Trimestrale:
                        fileIntrastat.Append("00");
                        fileIntrastat.Append(riga.TrimestreRiferimento.FormatoStringa<int>(1));
                        break;                
                }
                // Keeps characters 3 and 4 of the year's text, so the year must print with at
                // least four characters or Substring throws.
                fileIntrastat.Append(riga.AnnoRiferimento.ToString().Substring(2, 2).FormatoStringa<int>(2));
                fileIntrastat.Append(riga.Stato.FormatoStringa<string>(2));
                fileIntrastat.Append(riga.CodiceIva.FormatoStringa<string>(12));
                // Zero counts as positive. The amount that follows is the absolute rounded value,
                // so the sign lives only in this character.
                if (riga.TotaleOperazioni >= 0)
                {
                    fileIntrastat.Append("+");
                }
                else
                {
                    fileIntrastat.Append("-");
                }
                fileIntrastat.Append(Math.Abs(Math.Round(riga.TotaleOperazioni, MidpointRounding.AwayFromZero)).FormatoStringa<decimal>(13));
                if (tipoElenco == TipoElencoIntrastat.Acquisti)
                {
                    fileIntrastat.Append(Math.Abs(Math.Round(riga.TotaleOperazioniValuta, MidpointRounding.AwayFromZero)).FormatoStringa<decimal>(13));
                }
                // Natura is appended as it is, without the fixed width used by the other fields.
                fileIntrastat.Append(riga.Natura);
                fileIntrastat.Append(riga.Nomenclatura.FormatoStringa<int>(8));
                if (periodicita == TipoPeriodicitaIntrastat.Mensile)
                {
                    fileIntrastat.Append(Math.Abs(Math.Round(riga.TotaleImportoStatistico, MidpointRounding.AwayFromZero)).FormatoStringa<decimal>(13));
                }
                
                fileIntrastat.Append(Environment.NewLine);
                numeroRiga++;
            }
        }
        /// <summary>
        /// Writes section 3 records per row, with party, rounded amounts, document number and date,
        /// service code, and the erogazione, incasso and payment-country fields. Amounts keep their
        /// sign as FormatoStringa prints it.
        /// </summary>
        private void ScriviSezione3(StringBuilder fileIntrastat, List<SezioniIntrastat> sezione3, TipoElencoIntrastat tipoElenco, int numeroUltimoElenco, string partitaIva, TipoPeriodicitaIntrastat periodicita)
        {
            int numeroRiga = 1;
            foreach (SezioniIntrastat riga in sezione3)
            {
                ScriviRecordComune(fileIntrastat, partitaIva, 3, numeroRiga, numeroUltimoElenco);
                fileIntrastat.Append(riga.Stato.FormatoStringa<string>(2));
                fileIntrastat.Append(riga.CodiceIva.FormatoStringa<string>(12));
                fileIntrastat.Append(Math.Round(riga.TotaleOperazioni, MidpointRounding.AwayFromZero).FormatoStringa<decimal>(13));
                if (tipoElenco == TipoElencoIntrastat.Acquisti)
                {
                    fileIntrastat.Append(Math.Round(riga.TotaleOperazioniValuta, MidpointRounding.AwayFromZero).FormatoStringa<decimal>(13));
                }
                fileIntrastat.Append(riga.NumeroDocumento.FormatoStringa<string>(15));
                // The document date is printed as ddMMyy, always 6 characters.
                fileIntrastat.Append(riga.DataDocumento.ToString("ddMMyy"));
                fileIntrastat.Append(riga.ServizioCPA.FormatoStringa<string>(6));
                fileIntrastat.Append(riga.ModalitaErogazione.FormatoStringa<string>(1));
                fileIntrastat.Append(riga.ModalitaIncasso.FormatoStringa<string>(1));
                fileIntrastat.Append(riga.PaesePagamento.FormatoStringa<string>(2));

                fileIntrastat.Append(Environment.NewLine);
                numeroRiga++;
            }
        }
        /// <summary>
        /// Writes section 4 records per row, led by customs section, year, protocol and
        /// progressive. When TotaleOperazioni is 0, the party and document fields are written as
        /// blanks of the same widths, so the record length does not change.
        /// </summary>
        private void ScriviSezione4(StringBuilder fileIntrastat, List<SezioniIntrastat> sezione4, TipoElencoIntrastat tipoElenco, int numeroUltimoElenco, string partitaIva, TipoPeriodicitaIntrastat periodicita)
        {
            int numeroRiga = 1;
            foreach (SezioniIntrastat riga in sezione4)
            {
                ScriviRecordComune(fileIntrastat, partitaIva, 4, numeroRiga, numeroUltimoElenco);
                fileIntrastat.Append(riga.SezioneDoganale.FormatoStringa<int>(6));
                fileIntrastat.Append(riga.AnnoRiferimento.ToString().Substring(2, 2).FormatoStringa<int>(2));
                string protocollo = riga.ProtocolloDichiarazione.ToString();
                // Only the last two characters of the protocol are kept; for example 123456
                // becomes "56". The result is then set to width 6.
                protocollo = (protocollo.Length <= 2) ? protocollo : protocollo.Substring(protocollo.Length - 2, 2);
                fileIntrastat.Append(protocollo.FormatoStringa<int>(6));
                string progressivo = riga.ProgressivoSezione.ToString();
                // The progressive keeps its last five characters; for example 1234567 becomes
                // "34567".
                progressivo = (progressivo.Length <= 5) ? progressivo : progressivo.Substring(progressivo.Length - 5, 5);
                fileIntrastat.Append(progressivo.FormatoStringa<int>(5));
                if (riga.TotaleOperazioni != 0)
                {
                    fileIntrastat.Append(riga.Stato.FormatoStringa<string>(2));
                    fileIntrastat.Append(riga.CodiceIva.FormatoStringa<string>(12));
                }
                else 
                {
                    fileIntrastat.Append("".FormatoStringa<string>(2));
                    fileIntrastat.Append("".FormatoStringa<string>(12));
                }
                // The euro amount is rounded but keeps its sign. Only the Acquisti currency amount
                // below goes through Math.Abs.
                fileIntrastat.Append(Math.Round(riga.TotaleOperazioni, MidpointRounding.AwayFromZero).FormatoStringa<decimal>(13));
                if (tipoElenco == TipoElencoIntrastat.Acquisti)
                {
                    fileIntrastat.Append(Math.Abs(Math.Round(riga.TotaleOperazioniValuta, MidpointRounding.AwayFromZero)).FormatoStringa<decimal>(13));
                }
                if (riga.TotaleOperazioni != 0)
                {
                    fileIntrastat.Append(riga.NumeroDocumento.FormatoStringa<string>(15));
                    fileIntrastat.Append(riga.DataDocumento.ToString("ddMMyy"));
                }
                else
                {
                    fileIntrastat.Append("".FormatoStringa<string>(15));
                    fileIntrastat.Append("".FormatoStringa<string>(6));
                }
                fileIntrastat.Append(riga.ServizioCPA.FormatoStringa<string>(6));
                fileIntrastat.Append(riga.ModalitaErogazione.FormatoStringa<string>(1));
                fileIntrastat.Append(riga.ModalitaIncasso.FormatoStringa<string>(1));
                fileIntrastat.Append(riga.PaesePagamento.FormatoStringa<string>(2));

                fileIntrastat.Append(Environment.NewLine);
                numeroRiga++;
            }
        }
        /// <summary>
        /// Writes section 5 records per row. Each holds the recipient and new recipient as ISO
        /// country code plus VAT code, and the CallOffStock operation type. The tipoElenco and
        /// periodicita parameters are not read.
        /// </summary>
        private void ScriviSezione5(StringBuilder fileIntrastat, List<SezioniIntrastat> sezione5, TipoElencoIntrastat tipoElenco, int numeroUltimoElenco, string partitaIva, TipoPeriodicitaIntrastat periodicita)
        {
            int numeroRiga = 1;
            foreach (SezioniIntrastat riga in sezione5)
            {
                string isoPaeseDestinatario = string.Empty;
                string isoNuovoPaeseDestinatario = string.Empty;
                ScriviRecordComune(fileIntrastat, partitaIva, 5, numeroRiga, numeroUltimoElenco);

                // Country codes are turned into ISO codes through GetNazione. An empty or null
                // code leaves the field as an empty string before formatting.
                if (!string.IsNullOrEmpty(riga.CodPaeseDestinatario))
                {
                    isoPaeseDestinatario = AlbeTorCommon.GetNazione(AlbeTor, riga.CodPaeseDestinatario).ISO;
                }
                if (!string.IsNullOrEmpty(riga.CodPaeseNuovoDestinatario))
                {
                    isoNuovoPaeseDestinatario = AlbeTorCommon.GetNazione(AlbeTor, riga.CodPaeseNuovoDestinatario).ISO;
                }

                fileIntrastat.Append(isoPaeseDestinatario.FormatoStringa<string>(2));
                fileIntrastat.Append(riga.CodIvaDestinatario.FormatoStringa<string>(12));
                fileIntrastat.Append(riga.TipoOperazioneCallOffStock.FormatoStringa<string>(1));
                fileIntrastat.Append(isoNuovoPaeseDestinatario.FormatoStringa<string>(2));
                fileIntrastat.Append(riga.CodIvaNuovoDestinatario.FormatoStringa<string>(12));

                fileIntrastat.Append(Environment.NewLine);
                numeroRiga++;
            }
        }

        /// <summary>
        /// Returns the delegate VAT number when DatiDelegato is set, otherwise the company's. It
        /// feeds the shared prefix of every record.
        /// </summary>
        private string LeggiPartitaIva(string partitaIvaAzienda)
        {
            if (Entity.DatiDelegato)
            {
                return Entity.PartitaIvaDelegato;
            }

            return partitaIvaAzienda;
        }
        private void ScriviFrontespizio(StringBuilder fileIntrastat, TipoElencoIntrastat tipoElenco, int numeroUltimoElenco, string partitaIva, string partitaIvaAzienda, TipoPeriodicitaIntrastat periodicita, short periodo, ContenutoElencoFileIntrastat contenutoElenco)
        {
            // The prefix VAT may be the delegate's, while the company VAT is written again below,
            // so both appear when a delegate is used.
            ScriviRecordComune(fileIntrastat, partitaIva, 0, 0, numeroUltimoElenco);
            if (tipoElenco == TipoElencoIntrastat.Cessioni)
            {
                fileIntrastat.Append("C");
            }
            else
            {
                fileIntrastat.Append("A");
            }

            // The 2-digit year is characters 3 and 4 of Entity.Anno's text. A zero year from a
            // failed Read would make Substring throw.
            fileIntrastat.Append(Entity.Anno.ToString().Substring(2, 2).FormatoStringa<int>(2));
            switch (periodicita)
            { 
                case TipoPeriodicitaIntrastat.Mensile:
                    fileIntrastat.Append("M");
                    break;
                case TipoPeriodicitaIntrastat.Trimestrale:
                    fileIntrastat.Append("T");
                    break;
            }
            fileIntrastat.Append(periodo.FormatoStringa<int>(2));
            fileIntrastat.Append(partitaIvaAzienda.FormatoStringa<int>(11));
            // Only quarterly lists write the content code: Completo gives "0", SoloBeni "8",
            // SoloServizi "9". Mensile lists always write 0.
            if (periodicita == TipoPeriodicitaIntrastat.Trimestrale)
            {
                string tipoContenuto = string.Empty;
                switch (contenutoElenco)
                {
                    case ContenutoElencoFileIntrastat.Completo:
                        tipoContenuto = "0";
                        break;
                    case ContenutoElencoFileIntrastat.SoloBeni:
                        tipoContenuto = "8";
                        break;
                    case ContenutoElencoFileIntrastat.SoloServizi:
                        tipoContenuto = "9";
                        break;
                }
                fileIntrastat.Append(tipoContenuto);
            }
            else 
            {
                fileIntrastat.Append(0.FormatoStringa<int>(1));            
            }
            
            // The flag is 9 when both PrimaPresentazione and VariazioneCessazione are set, 8 when
            // only VariazioneCessazione is set, and 0 otherwise, including PrimaPresentazione
            // alone.
            if (Entity.PrimaPresentazione && Entity.VariazioneCessazione)
            {
                fileIntrastat.Append(9.FormatoStringa<int>(1));      
            }
            else if (Entity.VariazioneCessazione)
            {
                fileIntrastat.Append(8.FormatoStringa<int>(1));      
            }
            else 
            {
                fileIntrastat.Append(0.FormatoStringa<int>(1));      
            }
            // The delegate VAT is written even when no delegate is used, in whatever form
            // FormatoStringa gives an empty value.
            fileIntrastat.Append(Entity.PartitaIvaDelegato.FormatoStringa<int>(11));
            // Only Cessioni headers get the extra section 5 count; the Acquisti header passes
            // false and 0 and is therefore 5 characters shorter.
            if (tipoElenco == TipoElencoIntrastat.Cessioni)
            {
                ScriviSezioniFrontespizio(fileIntrastat, Entity.Sezione1NumeroRigheCessioni, Entity.Sezione1AmmontareCessioni, Entity.Sezione2NumeroRigheCessioni, Entity.Sezione2AmmontareCessioni, Entity.Sezione3NumeroRigheCessioni, Entity.Sezione3AmmontareCessioni, Entity.Sezione4NumeroRigheCessioni, Entity.Sezione4AmmontareCessioni, true, Entity.Sezione5NumeroRigheCessioni);
            }
            else
            {
                ScriviSezioniFrontespizio(fileIntrastat, Entity.Sezione1NumeroRigheAcquisti, Entity.Sezione1AmmontareAcquisti, Entity.Sezione2NumeroRigheAcquisti, Entity.Sezione2AmmontareAcquisti, Entity.Sezione3NumeroRigheAcquisti, Entity.Sezione3AmmontareAcquisti, Entity.Sezione4NumeroRigheAcquisti, Entity.Sezione4AmmontareAcquisti, false, 0);
            }

            fileIntrastat.Append(Environment.NewLine);
        }
        /// <summary>
        /// Appends, for sections 1 to 4, a 5-wide row count and a 13-wide amount, or "00000" plus
        /// thirteen zeros when the section has no rows. When asked, it appends a fifth 5-wide count
        /// for section 5. Amounts in sections 2 and 4 may be negative and get a special final
        /// character.
        /// </summary>
        private static void ScriviSezioniFrontespizio(StringBuilder fileIntrastat, int sezione1NumeroRighe, decimal sezione1Ammontare, int sezione2NumeroRighe, decimal sezione2Ammontare, int sezione3NumeroRighe, decimal sezione3Ammontare, int sezione4NumeroRighe, decimal sezione4Ammontare,  bool scriviCallOffStock, int sezione5NumeroRighe)
        {
            // The count decides the branch: a section with rows but an amount of 0 still prints
            // its formatted amount.
            if (sezione1NumeroRighe > 0)
            {
                fileIntrastat.Append(sezione1NumeroRighe.FormatoStringa<int>(5));
                fileIntrastat.Append(sezione1Ammontare.FormatoStringa<decimal>(13));
            }
            else
            {
                fileIntrastat.Append("00000");
                fileIntrastat.Append("0000000000000");
            }
            
            if (sezione2NumeroRighe > 0)
            {
                fileIntrastat.Append(sezione2NumeroRighe.FormatoStringa<int>(5));
                // A negative amount is written as its absolute value, with the character code of
                // the last digit raised by 64. For example, a last digit '0' (code 48) becomes 'p'
                // (code 112), so no minus sign appears.
                if (sezione2Ammontare < 0)
                {
                    string importo = Math.Abs(sezione2Ammontare).FormatoStringa<decimal>(13);
                    int carattere = importo.ToCharArray((importo.Length - 1), 1)[0] + 64;
                    fileIntrastat.Append(importo.Substring(0, importo.Length - 1) + ((char)carattere).ToString());
                }
                else 
                {
                    fileIntrastat.Append(sezione2Ammontare.FormatoStringa<decimal>(13));
                }
            }
            else
            {
                fileIntrastat.Append("00000");
                fileIntrastat.Append("0000000000000");
            }
            
            if (sezione3NumeroRighe > 0)
            {
                fileIntrastat.Append(sezione3NumeroRighe.FormatoStringa<int>(5));
                fileIntrastat.Append(sezione3Ammontare.FormatoStringa<decimal>(13));
            }
            else
            {
                fileIntrastat.Append("00000");
                fileIntrastat.Append("0000000000000");
            }
            
            if (sezione4NumeroRighe > 0)
            {
                fileIntrastat.Append(sezione4NumeroRighe.FormatoStringa<int>(5));
                if (sezione4Ammontare < 0)
                {
                    string importo = Math.Abs(sezione4Ammontare).FormatoStringa<decimal>(13);
                    int carattere = importo.ToCharArray((importo.Length - 1), 1)[0] + 64;
                    fileIntrastat.Append(importo.Substring(0, importo.Length - 1) + ((char)carattere).ToString());
                }
                else
                {
                    fileIntrastat.Append(sezione4Ammontare.FormatoStringa<decimal>(13));
                }
            }
            else
            {
                fileIntrastat.Append("00000");
                fileIntrastat.Append("0000000000000");
            }
            
            // Only Cessioni headers carry section 5; it has a count but no amount.
            if (scriviCallOffStock)
            {
                if (sezione5NumeroRighe > 0)
                {
                    fileIntrastat.Append(sezione5NumeroRighe.FormatoStringa<int>(5));
                }
                else
                {
                    fileIntrastat.Append("00000");
                }
            }
        }
        private void ScriviRecordComune(StringBuilder fileIntrastat, string partitaIva, int tipoRecord, int numeroRiga, int numeroElenco)
        {
            fileIntrastat.Append("EUROX".FormatoStringa<string>(5));
            fileIntrastat.Append(partitaIva.FormatoStringa<int>(11));
            fileIntrastat.Append(numeroElenco.FormatoStringa<int>(6));
            // The record type uses ToString with no width, so it stays one character only for
            // single-digit types such as the 0 to 5 used here.
            fileIntrastat.Append(tipoRecord.ToString());
            fileIntrastat.Append(numeroRiga.FormatoStringa<int>(5));
        }

    }
}
