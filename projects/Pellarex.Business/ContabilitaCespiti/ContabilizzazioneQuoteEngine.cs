/*
 * Turns the depreciation quotas computed for fixed assets into accounting documents, as a wizard.
 * Read fills in default dates, ledgers and analytic causale from the fiscal year at the
 * application date. Leaving "Filtri" loads the quotas into a temp table through a stored
 * procedure. Leaving "Simulazione" or "ListaControllo" runs EseguiContabilizzazione, which checks
 * every quota, writes errors and outcomes into temp result tables, then groups rows into asset
 * movements and prima nota entries, splitting them at a configured row limit. In the annual case
 * asset movements are built and the fiscal year is flagged as depreciated. In the interim case
 * only adjustment prima note are built, and they replace earlier ones with the same competence
 * date and causale. Two lookup caches live for the life of the engine instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Cespiti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Servizi;

namespace Pellarex.ContabilitaCespiti
{
    /// <summary>
    /// Wizard engine whose transitions are dispatched on the current state name. ToNextState knows
    /// "Filtri", "Simulazione" and "ListaControllo"; any other state yields an empty ResultEntity.
    /// The per-run outcome tables are held in fields so the many small helper methods can append to
    /// them without passing them around.
    /// </summary>
    public class ContabilizzazioneQuoteEngine : WizardEngineBase
    {
        #region Variabili Locali
        /// <summary>
        /// Outcome table with one row per document created or validated, holding the registration
        /// date, a text, and an asset movement id and a prima nota id, where 0 means none. It is
        /// dropped and recreated on each EseguiContabilizzazione run and returned in the result
        /// data.
        /// </summary>
        private TempTable mContabilizzate = null;
        /// <summary>
        /// Master/detail outcome table for failures, related on CodCespite. A master row holds a
        /// key and a heading. The key is an asset code, a category code, or a label such as
        /// "PNota", "MovCespite" or "Esercizio". Each detail row holds one message and its
        /// MessageType stored as an int.
        /// </summary>
        private TempTable1N mEsitoNegativo = null;
        /// <summary>
        /// Cache from allocation-model code to model. AddMovimentoAnaliticoCDC fills it on first
        /// use, so each model is fetched at most once per engine instance, however many postings
        /// reference it.
        /// </summary>
        private Dictionary<string, ModelloDiRiparto> mCodRipartoToModelloRiparto = new Dictionary<string, ModelloDiRiparto>();
        /// <summary>
        /// Cache from account code to chart-of-accounts entry. AddMovimentoAnaliticoCDCDettagli,
        /// AddMovimentoAnaliticoCom and GetRigaMovimento share it when deciding whether an account
        /// can stand in as its own analytic account.
        /// </summary>
        private Dictionary<string, PianoDeiConti> mContoToPianoDeiConti = new Dictionary<string, PianoDeiConti>();
        #endregion
        #region Proprieta
        /// <summary>
        /// Typed view over the base mEntity. Every method here reads and writes wizard data through
        /// it, so mEntity must hold a ContabilizzazioneQuoteEntity or the cast fails.
        /// </summary>
        protected ContabilizzazioneQuoteEntity Entity
        {
            get { return (ContabilizzazioneQuoteEntity)mEntity; }
        }
        #endregion
        #region ctor
        protected ContabilizzazioneQuoteEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion
        #region protected
        /// <summary>
        /// Builds the starting entity. Dates are set only when the fiscal year found at the
        /// application date is not temporary, not closed and not already depreciated; otherwise
        /// they keep whatever base.Read produced. The ledgers, interim values, blocking-warnings
        /// flag, asset class and analytic causale are filled in every case.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mEntity = base.Read();
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            if (!(esercizio.EsercizioTemporaneo || esercizio.EsercizioChiuso || esercizio.AmmortamentoEffettuato))
            {
                Entity.Esercizio = esercizio.CodiceEsercizio;
                // If no valid fiscal year is found, the application date stands in as the year-end
                // date.
                Entity.DataFineEsercizio = esercizio.IsValid ? esercizio.DataFine : UserContext.Current.DataApplicazione;
                // In interim mode the competence and registration dates come from the selected
                // period. They are set only when both the year code and the period are nonzero,
                // because zero in either means there is nothing yet to derive the dates from.
                if (Entity.Infrannuali)
                {
                    if (Entity.Esercizio != 0 && Entity.Periodo != 0)
                        Entity.ImpostaDateCompetenzaRegistrazione(esercizio);
                }
                else
                {
                    // In annual mode both dates fall on the year end. For example, a year that
                    // ends on the last day of December gives that day as both competence and
                    // registration date. When the year is not valid, the application date is used
                    // for both.
                    if (esercizio.IsValid)
                    {
                        Entity.DataCompetenza = esercizio.DataFine;
                        Entity.DataRegistrazione = esercizio.DataFine;
                    }
                    else
                    {
                        Entity.DataCompetenza = UserContext.Current.DataApplicazione;
                        Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
                    }
                }
            }
            // The document property code is fixed. It supplies the definitive and provisional
            // ledgers. The working ledger starts as the definitive one, and ImpostaSezionali may
            // later swap in the provisional one for interim runs when the user left it blank.
            Entity.Proprieta = "DFPN";
            ProprietaDocumentoContabile proprieta = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta);
            if (proprieta.IsValid)
            {
                Entity.SezionaleContabile = proprieta.SezionaleContabileDefinitivo;
                Entity.SezionaleContabileDefinitivo = proprieta.SezionaleContabileDefinitivo;
                Entity.SezionaleContabileProvvisorio = proprieta.SezionaleContabileProvvisorio;
            }
            // Runs whether or not the year passed the earlier check, using the year and the ledger
            // chosen above.
            Entity.ImpostaValoriInfrannuali(esercizio, Entity.SezionaleContabile);
            // Warnings block by default. With this flag set, EseguiContabilizzazione stops at any
            // warning from EffettuaControlli, and the built documents have their warnings switched
            // on.
            Entity.WarningBloccanti = true;
            // Only a real year code loads the company's default asset class; with code zero the
            // class is left unset.
            if (Entity.Esercizio != 0) // Esercizio = 0 Quando viene creata l'anagrafica di un cespite, il wizard di calcolo ammortamenti viene aperto e ci viene passato come codEsercizio zero 
            {
                Entity.ClasseCespite = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor).ClasseDefaultCespiti;
                Entity.ClasseCespiteDefault = Entity.ClasseCespite;
            }
            // Runs even when the property lookup was not valid; ImpostaDefaultAnalitica then
            // simply finds no property default.
            ImpostaDefaultAnalitica(proprieta);

            return mEntity;
        }

        /// <summary>
        /// After a template is loaded, the company analytic parameters are read again onto the
        /// entity, as Read does through ImpostaDefaultAnalitica. The base return value is discarded
        /// and Entity is returned, which reads the same mEntity.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.ParametriAziendaAnaliticaEDI = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            return Entity;
        }

        /// <summary>
        /// The only check here runs when moving forward out of "Filtri" in interim mode. It adds an
        /// Info message, which does not block the transition, when an adjustment entry for the
        /// period already exists.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (mEntity.CurrentState == "Filtri" && operation == WizardOperation.NextState && Entity.Infrannuali)
            {
                CheckPrimaNotaRettifica(messageList);
            }
        }

        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Jumping to the end always runs a real save (listaControllo false), skipping the
        /// control-list dry run.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();
            // ImpostaSezionali is called here because a jump straight from "Filtri" skips
            // ToNextState, where the ledger would otherwise be pushed to the result.
            if (mEntity.CurrentState == "Filtri") //Se presente solo in filtri, devo aggiornare il sezionale (l'utente non ha avuto la location di modificarlo)
            {
                ImpostaSezionali(result);
            }
            // A null RigheQuote means the quotas were never loaded. They are loaded on the spot,
            // and if the stored procedure returned nothing, the error message it added is returned
            // without attempting any posting.
            if (Entity.RigheQuote == null) //Non ho fatto la simulazione
            {
                RecuperaQuotePerSimulazione(result);
                if (Entity.RigheQuote == null)
                    return result;
            }
            EseguiContabilizzazione(result, false);
            return result;
        }

        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (mEntity.CurrentState)
            {
                // Leaving the filters pushes the chosen ledger and loads the quotas that the
                // simulation page shows.
                case "Filtri":
                    ImpostaSezionali(result);
                    RecuperaQuotePerSimulazione(result);
                    break;
                // Leaving the simulation runs the whole build in control-list mode: documents are
                // assembled and validated, but nothing is written except the outcome rows.
                case "Simulazione":
                    EseguiContabilizzazione(result, true);
                    break;
                // Leaving the control list performs the real save.
                case "ListaControllo":
                    EseguiContabilizzazione(result, false);
                    break;
            }
            return result;
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }
        #endregion
        #region private
        /// <summary>
        /// Returns the ledger through result.Data under "SezionaleContabile" without changing the
        /// entity. A non-blank user value wins. Otherwise the provisional ledger is used for
        /// interim runs and the definitive one for annual runs.
        /// </summary>
        private void ImpostaSezionali(ResultEntity result)
        {
            if (string.IsNullOrWhiteSpace(Entity.SezionaleContabile))
            {
                if (Entity.Infrannuali)
                    result.Data.Add("SezionaleContabile", Entity.SezionaleContabileProvvisorio); //Archivio protocolli Ammortamenti Contabili Provvisori
                else
                    result.Data.Add("SezionaleContabile", Entity.SezionaleContabileDefinitivo); //Archivio Protocolli Ammortamenti Contabili Definitivi
            }
            else
                result.Data.Add("SezionaleContabile", Entity.SezionaleContabile);
        }

        /// <summary>
        /// Looks for automatic adjustment entries with the same competence date and accounting
        /// causale. EliminaRettifiche deletes exactly these during the interim save, so the message
        /// warns in advance of that replacement.
        /// </summary>
        private void CheckPrimaNotaRettifica(MessageList messageList)
        {
            StringBuilder sql = new StringBuilder();
            DataTable dataTable = new DataTable();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@DataCompetenza", DataType.Date, Entity.DataCompetenza));
            dataParameters.Add(new DataParameter("@CausaleAmmto", DataType.String, Entity.CausaleContabile));
            sql.Append("SELECT IdPrimaNota FROM COGPrimeNoteTeste ");
            sql.Append("WHERE DataCompetenza = @DataCompetenza ");
            sql.Append("AND Automatica = 1 AND Rettifica = 1 AND CodCausale = @CausaleAmmto ");
            DataDBFactory.DBCreate().ExecuteRead(dataTable, sql.ToString(), dataParameters);
            if (dataTable.Rows.Count > 0)
                messageList.Add(new MessageItem("Esite già una prima nota per questo periodo di elaborazione. Continuando verrà eliminata e ricreata.", -1, MessageType.Info));
        }
        /// <summary>
        /// Core of the wizard. With listaControllo true it only builds and validates documents and
        /// records the outcomes; with false it also saves them. The order of steps matters: the
        /// outcome tables are reset, the quotas are checked, quota rows are read, documents are
        /// assembled row by row with splitting at the row limit, the last partial documents are
        /// closed, and then the mode-specific validate/save routine runs. The result always carries
        /// both outcome tables.
        /// </summary>
        private void EseguiContabilizzazione(ResultEntity result, bool listaControllo)
        {
            // Dropping and recreating the tables makes each run start from empty outcomes.
            // Otherwise messages from a previous simulation would pile up with the new ones.
            CancellaTblTemporanee();
            CreaTblTemporanee();

            bool hasWarnings;
            bool hasErrors;
            EffettuaControlli(result, out hasWarnings, out hasErrors);
            // Stops before anything is built when there is any error, or any warning while
            // warnings are blocking. The outcome tables are still refreshed and returned so the
            // messages reach the user.
            if (hasErrors || (hasWarnings && Entity.WarningBloccanti))
            {
                Refresh(mContabilizzate);
                Refresh(mEsitoNegativo);
                result.Data.Add(mContabilizzate);
                result.Data.Add(mEsitoNegativo);
                return;
            }
            // Only a real run rewrites the following year's quota rows. The update runs on its own
            // connection, ahead of and apart from the save transaction that follows.
            if (!listaControllo)
                PulisciQuoteSuccessive();
            DataDB dataDB = DataDBFactory.DBCreate();
            string sqlQuote = GetSqlQuote();
            // The query excludes suspended assets and orders rows by category. The category-change
            // grouping in AggiungiRighePrimaNotacontabile depends on that ordering.
            List<RigaQuoteContabilizzazione> allRows = dataDB.ExecuteRead<List<RigaQuoteContabilizzazione>>(sqlQuote.ToString());

            ParametriAziendaCespiti parametriAziendaCespiti = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor);
            // A limit of zero means no splitting: the split point is set one past the row count,
            // so the counter can never reach it. For example, with limit 0 and 10 rows the split
            // point is 11, and all rows land in a single document.
            int maxPerCampo = parametriAziendaCespiti.NrMaxRigheMovimentoCespiti == 0 ? allRows.Count() + 1 : parametriAziendaCespiti.NrMaxRigheMovimentoCespiti;
            // The counters track two things. The first counts quota rows in the current asset
            // movement, or in the current prima nota for interim runs without grouping. The second
            // counts category groups already posted into the current grouped prima nota.
            int numeroRigheRegistrazione = 0;
            int numeroRigheRegistrazioneAccorpata = 0;
            List<MovimentiCespitiEngine> engineMovimentoCespitiList = new List<MovimentiCespitiEngine>();
            List<MovimentiCespitiEntity> entityMovimentoCespitiList = new List<MovimentiCespitiEntity>();
            MovimentiCespitiEngine movimentoCespiteEngine = CreateEngine<MovimentiCespitiEngine>("MovimentiCespiti");
            MovimentiCespitiEntity movimentoCespiteEntity = movimentoCespiteEngine.ExecuteRead<MovimentiCespitiEntity>();
            // In control-list mode warnings are always reported. In a real run they are switched
            // off only when the user made them non-blocking.
            if (listaControllo)
                movimentoCespiteEntity.WarningOff = false;
            else
                movimentoCespiteEntity.WarningOff = !Entity.WarningBloccanti;

            // Interim runs produce no asset movement, so its header is filled only for annual
            // runs.
            if (!Entity.Infrannuali)
                CreaTestaMovimentoCespite(movimentoCespiteEntity);

            List<PrimaNotaEngine> enginePrimaNotaList = new List<PrimaNotaEngine>();
            List<PrimaNotaContabileEntity> entityPrimaNotaList = new List<PrimaNotaContabileEntity>();
            PrimaNotaEngine primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
            PrimaNotaContabileEntity primaNotaEntity = primaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>();
            if (listaControllo)
                primaNotaEntity.WarningOff = false;
            else
                primaNotaEntity.WarningOff = !Entity.WarningBloccanti;
            // Year-mismatch warnings are suppressed on the first prima nota. ValidaPrimaNota
            // forces the same before each check, including for entries created later by
            // AggiungiTestaPrimaNota.
            primaNotaEntity.IgnoraWarningAnno = true;
            decimal impPrimaNota = 0;
            decimal importoGenerale = 0;
            ParametriGenerazioneRegistrazioneContabile parametriGenerazione = new ParametriGenerazioneRegistrazioneContabile();
            // Seeding the parameters from the first row makes the first category comparison in
            // grouped mode match. Without this, an empty group would be posted before the first
            // real one.
            if (allRows.Count > 0)
            {
                parametriGenerazione = SetParametri(allRows[0]);
            }
            else
            {
                // With no postable rows, a positive outcome is recorded only when every selected
                // quota row is suspended, which is found by comparing the count of suspended rows
                // with the table's record count. The saves further down still run with empty
                // document lists.
                dataDB = DataDBFactory.DBCreate();
                string sql = "SELECT COUNT(*) FROM " + Entity.RigheQuote.TableName + " WHERE AmmortamentoSospeso = 1";
                if (dataDB.ExecuteScalar<int>(sql.ToString()) == Entity.RigheQuote.Records)
                {
                    if (listaControllo)
                        AggiornaEsitoPositivo(UserContext.Current.DataApplicazione, "Sono stati selezionati solo cespiti in sospensione. Non verrà creata la prima nota o il movimento cespite. L'esercizio verrà contrassegnato comunque con Ammortamento Effettuato");
                    else
                        AggiornaEsitoPositivo(UserContext.Current.DataApplicazione, "Sono stati selezionati solo cespiti in sospensione. Non è stata creata la prima nota o il movimento cespite. L'esercizio è stato contrassegnato con Ammortamento Effettuato");
                }
            }
            foreach (RigaQuoteContabilizzazione row in allRows)
            {
                if (!Entity.Infrannuali)
                {
                    AggiungiRigheMovimentoCespite(movimentoCespiteEntity, row);
                    numeroRigheRegistrazione++;

                    if (LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
                    {
                        AggiungiRighePrimaNotacontabile(primaNotaEntity, row, ref parametriGenerazione, ref impPrimaNota, ref importoGenerale, ref numeroRigheRegistrazioneAccorpata);
                    }

                    // When grouping by category, asset movements and prima note split
                    // independently. A movement splits every maxPerCampo asset rows, and a prima
                    // nota splits every maxPerCampo posted categories.
                    if (Entity.AccorpaCategoria)
                    {
                        if (numeroRigheRegistrazione == maxPerCampo)
                        {
                            AggiungiTestaMovimentocespite(engineMovimentoCespitiList, entityMovimentoCespitiList, ref movimentoCespiteEngine, ref movimentoCespiteEntity);
                            numeroRigheRegistrazione = 0;
                        }
                        // The group counter is reset inside AggiungiTestaPrimaNota, and only when
                        // the closed prima nota actually had rows.
                        if (numeroRigheRegistrazioneAccorpata == maxPerCampo)
                        {
                            AggiungiTestaPrimaNota(enginePrimaNotaList, entityPrimaNotaList, ref primaNotaEngine, ref primaNotaEntity, ref importoGenerale, ref numeroRigheRegistrazioneAccorpata);
                        }
                    }
                    else
                    {
                        // Without grouping, each asset row gives one movement row and one pair of
                        // prima nota rows, so both documents split together. For example, with
                        // limit 3 and 7 rows this gives movements and prima note of 3, 3 and 1
                        // assets.
                        if (numeroRigheRegistrazione == maxPerCampo)
                        {
                            AggiungiTestaMovimentocespite(engineMovimentoCespitiList, entityMovimentoCespitiList, ref movimentoCespiteEngine, ref movimentoCespiteEntity);
                            AggiungiTestaPrimaNota(enginePrimaNotaList, entityPrimaNotaList, ref primaNotaEngine, ref primaNotaEntity, ref importoGenerale, ref numeroRigheRegistrazioneAccorpata);
                            numeroRigheRegistrazione = 0;
                        }
                    }
                }
                else
                {
                    if (LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
                    {
                        AggiungiRighePrimaNotacontabile(primaNotaEntity, row, ref parametriGenerazione, ref impPrimaNota, ref importoGenerale, ref numeroRigheRegistrazioneAccorpata);
                    }

                    // Interim runs with grouping split the prima nota only on the number of posted
                    // categories.
                    if (Entity.AccorpaCategoria)
                    {
                        if (numeroRigheRegistrazioneAccorpata == maxPerCampo)
                        {
                            AggiungiTestaPrimaNota(enginePrimaNotaList, entityPrimaNotaList, ref primaNotaEngine, ref primaNotaEntity, ref importoGenerale, ref numeroRigheRegistrazioneAccorpata);
                        }
                    }
                    else
                    {
                        // Interim runs without grouping count asset rows here, because the annual
                        // branch that normally increments the counter is skipped.
                        numeroRigheRegistrazione++;
                        if (numeroRigheRegistrazione == maxPerCampo)
                        {
                            AggiungiTestaPrimaNota(enginePrimaNotaList, entityPrimaNotaList, ref primaNotaEngine, ref primaNotaEntity, ref importoGenerale, ref numeroRigheRegistrazioneAccorpata);
                            numeroRigheRegistrazione = 0;
                        }
                    }
                }
            }
            // Queues the last asset movement only if it holds rows. A zero counter means the
            // current movement was just started empty by AggiungiTestaMovimentocespite, or no rows
            // were read, so it is dropped.
            if (!Entity.Infrannuali && numeroRigheRegistrazione != 0)
            {
                engineMovimentoCespitiList.Add(movimentoCespiteEngine);
                entityMovimentoCespitiList.Add(movimentoCespiteEntity);
            }
            if (LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
            {
                // In grouped mode the last category's running total has not been posted yet,
                // because posting happens only when the next category starts. This closes that
                // final group.
                if (Entity.AccorpaCategoria)
                {
                    CreaRigaMovimentoContabile(primaNotaEntity, parametriGenerazione, impPrimaNota);
                }
                // The current prima nota is queued only if it received rows. Its header is then
                // filled with the running total of quotas added since the last split.
                if (primaNotaEntity.GetRigheContabili().Count() != 0)
                {
                    enginePrimaNotaList.Add(primaNotaEngine);
                    entityPrimaNotaList.Add(primaNotaEntity);
                }
                CreaTestaPrimaNota(primaNotaEntity, importoGenerale);
            }
            // The two save routes differ. The annual route validates movements, then prima note,
            // and also flags the year. The interim route handles prima note only and replaces
            // earlier adjustments.
            if (!Entity.Infrannuali)
                EseguiSalvataggioNoInfrannuali(listaControllo, dataDB, engineMovimentoCespitiList, entityMovimentoCespitiList, enginePrimaNotaList, entityPrimaNotaList);
            else
                EseguiSalvataggioInfrannuali(listaControllo, dataDB, enginePrimaNotaList, entityPrimaNotaList);

            Refresh(mContabilizzate);
            Refresh(mEsitoNegativo);
            result.Data.Add(mContabilizzate);
            result.Data.Add(mEsitoNegativo);
        }

        /// <summary>
        /// Closes the current prima nota and starts a fresh one, and does nothing without the
        /// ContabilitaPlus licence. A non-empty entry is queued, its header receives the running
        /// total, the total is reset, and in grouped mode the category counter is reset. The new
        /// entry replaces the caller's variables through the ref parameters.
        /// </summary>
        private void AggiungiTestaPrimaNota(List<PrimaNotaEngine> enginePrimaNotaList, List<PrimaNotaContabileEntity> entityPrimaNotaList, ref PrimaNotaEngine primaNotaEngine, ref PrimaNotaContabileEntity primaNotaEntity, ref decimal totaleGenerale, ref int nrRigheRegistrazioneAccorpata)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
            {
                if (primaNotaEntity.GetRigheContabili().Count() != 0)
                {
                    enginePrimaNotaList.Add(primaNotaEngine);
                    entityPrimaNotaList.Add(primaNotaEntity);
                    CreaTestaPrimaNota(primaNotaEntity, totaleGenerale);
                    totaleGenerale = 0;
                    if (Entity.AccorpaCategoria)
                        nrRigheRegistrazioneAccorpata = 0;
                }
                primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                primaNotaEntity = primaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>();
                // The fresh entry takes its warning setting from the blocking flag alone, not from
                // the control-list mode used for the first entry.
                primaNotaEntity.WarningOff = !Entity.WarningBloccanti;
            }
        }

        /// <summary>
        /// Queues the current asset movement without checking whether it has rows, then replaces
        /// the caller's engine and entity through ref with a new movement whose header is already
        /// filled.
        /// </summary>
        private void AggiungiTestaMovimentocespite(List<MovimentiCespitiEngine> engineMovimentoCespitiList, List<MovimentiCespitiEntity> entityMovimentoCespitiList, ref MovimentiCespitiEngine movimentoCespiteEngine, ref MovimentiCespitiEntity movimentoCespiteEntity)
        {
            engineMovimentoCespitiList.Add(movimentoCespiteEngine);
            entityMovimentoCespitiList.Add(movimentoCespiteEntity);
            movimentoCespiteEngine = CreateEngine<MovimentiCespitiEngine>("MovimentiCespiti");
            movimentoCespiteEntity = movimentoCespiteEngine.ExecuteRead<MovimentiCespitiEntity>();
            movimentoCespiteEntity.WarningOff = !Entity.WarningBloccanti;
            CreaTestaMovimentoCespite(movimentoCespiteEntity);
        }

        /// <summary>
        /// Interim save: does nothing without the ContabilitaPlus licence. Each queued prima nota
        /// is validated and its outcome recorded. Engines and entities are paired by index across
        /// the two lists. The save runs only in a real run and only when every entry validated.
        /// </summary>
        private void EseguiSalvataggioInfrannuali(bool listaControllo, DataDB db, List<PrimaNotaEngine> primaNotaEngineList, List<PrimaNotaContabileEntity> primaNotaEntityList)
        {
            if (!LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
                return;
            bool okSalvataggio = true;
            for (int i = 0; i <= primaNotaEngineList.Count - 1; i++)
            {
                PrimaNotaEngine primaNotaEngine = primaNotaEngineList.ElementAt(i);
                PrimaNotaContabileEntity primaNotaEntity = primaNotaEntityList.ElementAt(i);
                MessageList messageList = primaNotaEngine.ExecuteCheckEntity();
                // In control-list mode the positive outcome carries no prima nota id. In a real
                // run the entity's id is recorded with it.
                if (primaNotaEntity.IsValidated)
                {
                    if (listaControllo)
                        AggiornaEsitoPositivo(Entity.DataRegistrazione, new TextItem("Prima Nota di Rettifica Infrannuale creata correttamente").ToString());
                    else
                        AggiornaEsitoPositivo(Entity.DataRegistrazione, new TextItem("Prima Nota di Rettifica Infrannuale creata correttamente").ToString(), 0, primaNotaEntity.IdPrimaNota);
                }
                else
                {
                    // A failed check writes one master heading under "PNota" and one detail row
                    // per message. The cast expects each message to be a TextItem.
                    AggiornaEsitoNegativoMasterListaControllo(new TextItem("PNota").ToString(), new TextItem("Errore durante la creazione della prima nota di Rettifica Infrannuale").ToString());
                    for (int j = 0; j < messageList.Count; j++)
                    {
                        AggiornaEsitoNegativoSlaveListaControllo(new TextItem("PNota").ToString(), ((TextItem)messageList[j]).Text, messageList[j].Type);
                    }
                    okSalvataggio = false;
                }
            }

            if (!listaControllo && okSalvataggio)
                EseguiSalvataggioDocumenti(db, primaNotaEngineList);
        }

        /// <summary>
        /// Writes the interim entries in one transaction on the given connection. Earlier
        /// adjustments are deleted first, then each entry is saved. Any exception, including a
        /// deletion that fails validation, rolls everything back and is rethrown. The connection is
        /// closed in all cases.
        /// </summary>
        private void EseguiSalvataggioDocumenti(DataDB db, List<PrimaNotaEngine> primaNotaEngineList)
        {

            try
            {
                db.Open();
                db.BeginTransaction();
                // The deletion sits inside the same transaction, so a failure while saving the new
                // entries also restores the old adjustments.
                EliminaRettifiche(db);
                foreach (PrimaNotaEngine engine in primaNotaEngineList)
                {
                    engine.ExecuteUpdate(db);
                }
                db.CommitTransaction();
            }
            catch
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }

        }

        /// <summary>
        /// Annual save. Asset movements are validated first. The prima note are validated only if
        /// every movement passed, and only under the ContabilitaPlus licence. The validity flag is
        /// threaded through ValidaPrimaNota, so a single failure keeps it false. The actual save
        /// happens only in a real run with everything valid.
        /// </summary>
        private void EseguiSalvataggioNoInfrannuali(bool listaControllo, DataDB db, List<MovimentiCespitiEngine> movimentoCespiteEngineList, List<MovimentiCespitiEntity> movimentoCespiteEntityList, List<PrimaNotaEngine> primaNotaEngineList, List<PrimaNotaContabileEntity> primaNotaEntityList)
        {
            bool okSalvataggio = true;
            for (int i = 0; i <= movimentoCespiteEngineList.Count - 1; i++)
            {
                MovimentiCespitiEngine movimentoCespiteEngine = movimentoCespiteEngineList.ElementAt(i);
                MovimentiCespitiEntity movimentoCespiteEntity = movimentoCespiteEntityList.ElementAt(i);

                MessageList messageList = movimentoCespiteEngine.ExecuteCheckEntity();
                if (movimentoCespiteEntity.IsValidated)
                {
                    if (listaControllo)
                        AggiornaEsitoPositivo(Entity.DataRegistrazione, new TextItem("Movimento Cespite creato correttamente").ToString());
                    else
                    {
                        AggiornaEsitoPositivo(Entity.DataRegistrazione, new TextItem("Movimento Cespite creato correttamente").ToString(), movimentoCespiteEntity.IdMovCespite, 0);
                        AddFeedback(string.Format("Creazione movimento cespite Id: {0} ", movimentoCespiteEntity.IdMovCespite));
                    }
                }
                else
                {
                    AggiornaEsitoNegativoMasterListaControllo(new TextItem("MovCespite").ToString(), new TextItem("Errore durante la creazione del movimento cespite").ToString());
                    for (int j = 0; j < messageList.Count; j++)
                    {
                        AggiornaEsitoNegativoSlaveListaControllo(new TextItem("MovCespite").ToString(), ((TextItem)messageList[j]).Text, messageList[j].Type);
                    }
                    okSalvataggio = false;
                }
            }

            if (okSalvataggio)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
                {
                    for (int i = 0; i <= primaNotaEngineList.Count - 1; i++)
                    {
                        PrimaNotaEngine primaNotaEngine = primaNotaEngineList.ElementAt(i);
                        PrimaNotaContabileEntity primaNotaEntity = primaNotaEntityList.ElementAt(i);
                        okSalvataggio = ValidaPrimaNota(listaControllo, primaNotaEngine, primaNotaEntity, okSalvataggio);
                    }
                }
                else
                    okSalvataggio = true;
            }
            // A failure anywhere leaves both the movements and the prima note unsaved, because
            // they are written together by EseguiSalvataggioMovimenti.
            if (!listaControllo && okSalvataggio)
                EseguiSalvataggioMovimenti(db, movimentoCespiteEngineList, primaNotaEngineList);
        }

        /// <summary>
        /// Marks the fiscal year as depreciated and validates it. Only if that check passes are the
        /// movements, the year and, when licensed, the prima note written in one transaction, which
        /// rolls back and rethrows on any exception. If the year fails its check, its messages are
        /// recorded under "Esercizio" and nothing is written.
        /// </summary>
        private void EseguiSalvataggioMovimenti(DataDB db, List<MovimentiCespitiEngine> movimentoCespiteEngine, List<PrimaNotaEngine> primaNotaEngineList)
        {
            EserciziEngine eserciziEngine = CreateEngine<EserciziEngine>("Esercizi");
            EserciziEntity eserciziEntity = eserciziEngine.ExecuteRead<EserciziEntity>(Entity.Esercizio);
            eserciziEntity.AmmortamentoEffettuato = true;
            MessageList messageList = eserciziEngine.ExecuteCheckEntity();
            if (eserciziEntity.IsValidated)
            {
                try
                {
                    db.Open();
                    db.BeginTransaction();

                    foreach (MovimentiCespitiEngine engine in movimentoCespiteEngine)
                    {
                        engine.ExecuteUpdate(db);
                    }
                    // The year update shares the transaction with the movements, so the
                    // depreciated flag is set only together with the movements it describes.
                    eserciziEngine.ExecuteUpdate(db);
                    AddFeedback(String.Format("Aggiornamento esercizio {0}", eserciziEntity.CodiceEsercizio));

                    if (LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
                    {
                        foreach (PrimaNotaEngine engine in primaNotaEngineList)
                        {
                            engine.ExecuteUpdate(db);
                        }
                    }
                    db.CommitTransaction();
                }
                catch
                {
                    db.RollbackTransaction();
                    throw;
                }
                finally
                {
                    db.Close();
                }
            }
            else
            {
                AggiornaEsitoNegativoMasterListaControllo(new TextItem("Esercizio").ToString(), new TextItem("Errore durante l'aggiornamento dell'esercizio").ToString());
                for (int j = 0; j < messageList.Count; j++)
                {
                    AggiornaEsitoNegativoSlaveListaControllo(new TextItem("Esercizio").ToString(), ((TextItem)messageList[j]).Text, messageList[j].Type);
                }
            }
        }

        /// <summary>
        /// Validates one prima nota and records its outcome. It returns the incoming flag unchanged
        /// on success and false on failure, so passing false in always gives false back.
        /// </summary>
        private bool ValidaPrimaNota(bool listaControllo, PrimaNotaEngine primaNotaEngine, PrimaNotaContabileEntity primaNotaEntity, bool okSalvataggio)
        {
            if (primaNotaEntity.IgnoraWarningAnno == false)
            {
                primaNotaEntity.IgnoraWarningAnno = true;
            }
            MessageList messageList = primaNotaEngine.ExecuteCheckEntity();
            if (primaNotaEntity.IsValidated)
            {
                if (listaControllo)
                    AggiornaEsitoPositivo(Entity.DataRegistrazione, new TextItem("Prima Nota creata correttamente").ToString());
                else
                {
                    AggiornaEsitoPositivo(Entity.DataRegistrazione, new TextItem("Prima Nota creata correttamente").ToString(), 0, primaNotaEntity.IdPrimaNota);
                    AddFeedback(string.Format("Creazione Prima Nota di ammortamento con id: {0} ", primaNotaEntity.IdPrimaNota));
                }
            }
            else
            {
                AggiornaEsitoNegativoMasterListaControllo(new TextItem("PNota").ToString(), new TextItem("Errore durante la creazione della prima nota").ToString());
                for (int j = 0; j < messageList.Count; j++)
                {
                    AggiornaEsitoNegativoSlaveListaControllo(new TextItem("PNota").ToString(), ((TextItem)messageList[j]).Text, messageList[j].Type);
                }
                okSalvataggio = false;
            }
            return okSalvataggio;
        }

        /// <summary>
        /// Adds one row's quota to the prima nota. In grouped mode quotas accumulate in totaleRiga
        /// until the category changes. The finished category is then posted as one debit/credit
        /// pair, the parameters are rebuilt from the new row, and the group counter is incremented.
        /// Example: rows A 100, A 50, B 30. At B, a pair of 150 is posted for A and totaleRiga
        /// restarts at 30; B's pair is posted by EseguiContabilizzazione after the loop. In every
        /// mode totaleGenerale grows by the row's civil quota.
        /// </summary>
        private void AggiungiRighePrimaNotacontabile(PrimaNotaContabileEntity primaNotaEntity, RigaQuoteContabilizzazione row, ref ParametriGenerazioneRegistrazioneContabile parametri, ref decimal totaleRiga, ref decimal totaleGenerale, ref int nrRigheRegistrazioneAccorpata)
        {
            if (Entity.AccorpaCategoria)
            {
                if (parametri.Categoria != row.Categoria)
                {
                    CreaRigaMovimentoContabile(primaNotaEntity, parametri, totaleRiga);
                    parametri = SetParametri(row);
                    totaleRiga = 0;
                    nrRigheRegistrazioneAccorpata++;
                }
                totaleRiga += row.QuotaAmmortamentoCivilistica;
            }
            else
            {
                // The analytic flags are cleared on the row itself, using the causale held in the
                // previous parameters, before SetParametri copies them into fresh parameters for
                // this row.
                if (!Entity.GeneraAnalitica || !parametri.CausaleAnalitica.GeneraMovimentoCommessa)
                {
                    row.GeneraMovimentoCom = false;
                    row.GeneraMovimentoComFdo = false;
                }
                if (!Entity.GeneraAnalitica || !parametri.CausaleAnalitica.GeneraMovimentoCentroDiCosto)
                {
                    row.GeneraMovimentoCdc = false;
                    row.GeneraMovimentoCdcFdo = false;

                }
                parametri = SetParametri(row);
                // Without grouping, each row gets its own pair of rows, and the asset code is used
                // for the row comment.
                CreaRigaMovimentoContabile(primaNotaEntity, parametri, row.QuotaAmmortamentoCivilistica, row.CodCespite);
            }
            totaleGenerale += row.QuotaAmmortamentoCivilistica;
        }

        /// <summary>
        /// Builds posting parameters from one quota row. It copies the quota and fund accounts and
        /// all analytic codes. The commessa and cost-centre flags are copied only when analytics
        /// are requested and the causale allows that kind of movement; otherwise they stay false.
        /// The analytic causale is looked up again on every call.
        /// </summary>
        private ParametriGenerazioneRegistrazioneContabile SetParametri(RigaQuoteContabilizzazione row)
        {
            ParametriGenerazioneRegistrazioneContabile parametri = new ParametriGenerazioneRegistrazioneContabile();
            parametri.Categoria = row.Categoria;
            parametri.ContoQuota = row.ContoQuotaAmmortamento;
            parametri.ContoFondo = row.ContoFondoAmmortamento;
            parametri.GeneraMovimentoCom = false;
            parametri.GeneraMovimentoComFdo = false;
            parametri.GeneraMovimentoCdc = false;
            parametri.GeneraMovimentoCdcFdo = false;
            parametri.CausaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleAnaliticaCosti);
            if (Entity.GeneraAnalitica && parametri.CausaleAnalitica.GeneraMovimentoCommessa)
            {
                parametri.GeneraMovimentoCom = row.GeneraMovimentoCom;
                parametri.GeneraMovimentoComFdo = row.GeneraMovimentoComFdo;
            }
            if (Entity.GeneraAnalitica && parametri.CausaleAnalitica.GeneraMovimentoCentroDiCosto)
            {
                parametri.GeneraMovimentoCdc = row.GeneraMovimentoCdc;
                parametri.GeneraMovimentoCdcFdo = row.GeneraMovimentoCdcFdo;
            }
            parametri.SezioneContabile = row.SezioneContabile;
            parametri.CentroDiCosto = row.CentroDiCosto;
            parametri.Sottocentro = row.Sottocentro;
            parametri.ModelloRiparto = row.ModelloRiparto;
            parametri.ContoAnaliticoCdc = row.ContoAnaliticoCdc;
            parametri.Commessa = row.Commessa;
            parametri.Sottocommessa = row.Sottocommessa;
            parametri.ContoAnaliticoCom = row.ContoAnaliticoCom;
            parametri.SezioneContabileFdo = row.SezioneContabileFdo;
            parametri.ModelloRipartoFdo = row.ModelloRipartoFdo;
            parametri.ContoAnaliticoCdcFdo = row.ContoAnaliticoCdcFdo;
            parametri.ContoAnaliticoComFdo = row.ContoAnaliticoComFdo;
            return parametri;
        }

        /// <summary>
        /// Builds the query for postable quota rows. It joins the quota temp table to the asset and
        /// its category, and twice to the chart of accounts: PDC for the quota account and PDC2 for
        /// the fund account. Each analytic code is resolved through a fallback chain in which blank
        /// and NULL both count as missing. Suspended assets are excluded, and rows are sorted by
        /// category for grouping.
        /// </summary>
        private string GetSqlQuote()
        {
            StringBuilder sqlQuote = new StringBuilder();
            #region SQL query for quote
            sqlQuote.Append("SELECT T.CodCespite, T.Descrizione, T.QuotaAmmortamento, T.AmmortamentoSospeso, ");
            sqlQuote.Append("T.ResiduoAttuale, T.QuotaAmmortamentoBil, T.ResiduoBilAttuale, CSPCespitiInAmmortamento.CodCategoria, ");
            sqlQuote.Append("CSPCategorieCespiti.CodContoQtaAmmto, CSPCategorieCespiti.CodContoFdoAmmto, T.NrGGEsercizio, T.QuotaPersaPost2003, T.TipoAcquisizione, ");
            sqlQuote.Append("PDC.GeneraMovCdc, PDC.GeneraMovCom, PDC.SezioneBilancio AS SezioneContabile, PDC2.GeneraMovCdc AS GeneraMovCdcFdo, PDC2.GeneraMovCom AS GeneraMovComFdo, PDC2.SezioneBilancio AS SezioneContabileFdo, ");
            // With grouping, one posting covers a whole category, so asset-level codes are
            // ignored. Category values win, otherwise account values apply. Centre and commessa
            // fall back to an empty string, and sub-centre and sub-commessa fall back to the first
            // default row of their matrix.
            if (Entity.AccorpaCategoria)
            {
                sqlQuote.Append("CodRiparto = CASE WHEN ISNULL(CSPCategorieCespiti.CodRiparto, '') <> '' THEN CSPCategorieCespiti.CodRiparto ELSE PDC.CodRipartoAna END, ");
                sqlQuote.Append("CodRipartoFdo = CASE WHEN ISNULL(CSPCategorieCespiti.CodRiparto, '') <> '' THEN CSPCategorieCespiti.CodRiparto ELSE PDC2.CodRipartoAna END, ");
                sqlQuote.Append("CodCDC = CASE WHEN ISNULL(CSPCategorieCespiti.CodCDC, '') <> '' THEN CSPCategorieCespiti.CodCDC ELSE '' END, ");
                sqlQuote.Append("CodSottoCDC = CASE WHEN ISNULL(CSPCategorieCespiti.CodSottoCDC, '') <> '' THEN CSPCategorieCespiti.CodSottoCDC ELSE(SELECT TOP 1 CodSottoCdc FROM ANAMatriceCentriCosto WHERE ANAMatriceCentriCosto.CodCdc = ISNULL(CSPCategorieCespiti.CodCDC, '')  AND[Default] = 1) END, ");
                sqlQuote.Append("CodContoANACdc = CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACdc, '') <> '' THEN CSPCategorieCespiti.CodContoANACdc ELSE PDC.CodContoANACdc END, ");
                sqlQuote.Append("CodContoANACdcFdo = CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACdc, '') <> '' THEN CSPCategorieCespiti.CodContoANACdc ELSE PDC2.CodContoANACdc END, ");
                sqlQuote.Append("CodCommessa = CASE WHEN ISNULL(CSPCategorieCespiti.CodCommessa, '') <> '' THEN CSPCategorieCespiti.CodCommessa ELSE '' END, ");
                sqlQuote.Append("CodSottoCommessa = CASE WHEN ISNULL(CSPCategorieCespiti.CodSottoCommessa, '') <> '' THEN CSPCategorieCespiti.CodSottoCommessa ELSE(SELECT TOP 1 CodSottocommessa FROM ANAMatriceCommesse WHERE ANAMatriceCommesse.CodCommessa = ISNULL(CSPCategorieCespiti.CodCommessa, '') AND[Default] = 1) END, ");
                sqlQuote.Append("CodContoANACom = CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACom, '') <> '' THEN CSPCategorieCespiti.CodContoANACom ELSE PDC.CodContoAnaliticoDefault END, ");
                sqlQuote.Append("CodContoANAComFdo = CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACom, '') <> '' THEN CSPCategorieCespiti.CodContoANACom ELSE PDC2.CodContoAnaliticoDefault END ");
            }
            else
            {
                // Without grouping, each code is taken from the asset first, then from its
                // category, then from the chart-of-accounts entry, or from the default matrix row
                // for sub-centre and sub-commessa.
                sqlQuote.Append("CodRiparto = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodRiparto, '') <> '' THEN CSPCespitiInAmmortamento.CodRiparto ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodRiparto, '') <> '' THEN CSPCategorieCespiti.CodRiparto ELSE PDC.CodRipartoAna END END, ");
                sqlQuote.Append("CodRipartoFdo = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodRiparto, '') <> '' THEN CSPCespitiInAmmortamento.CodRiparto ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodRiparto, '') <> '' THEN CSPCategorieCespiti.CodRiparto ELSE PDC2.CodRipartoAna END END, ");
                sqlQuote.Append("CodCDC = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodCDC, '') <> '' THEN CSPCespitiInAmmortamento.CodCDC ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodCDC, '') <> '' THEN CSPCategorieCespiti.CodCDC ELSE '' END END, ");
                sqlQuote.Append("CodSottoCDC = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodSottoCDC, '') <> '' THEN  CSPCespitiInAmmortamento.CodSottoCDC ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodSottoCDC, '') <> '' THEN CSPCategorieCespiti.CodSottoCDC ELSE(SELECT TOP 1 CodSottoCdc FROM ANAMatriceCentriCosto WHERE ANAMatriceCentriCosto.CodCdc = ISNULL(CSPCespitiInAmmortamento.CodCDC,CSPCategorieCespiti.CodCDC) AND[Default] = 1) END END, ");
                sqlQuote.Append("CodContoANACdc = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodContoANACdc, '') <> '' THEN CSPCespitiInAmmortamento.CodContoANACdc ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACdc, '') <> '' THEN CSPCategorieCespiti.CodContoANACdc ELSE PDC.CodContoANACdc END END, ");
                sqlQuote.Append("CodContoANACdcFdo = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodContoANACdc, '') <> '' THEN CSPCespitiInAmmortamento.CodContoANACdc ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACdc, '') <> '' THEN CSPCategorieCespiti.CodContoANACdc ELSE PDC2.CodContoANACdc END END, ");
                sqlQuote.Append("CodCommessa = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodCommessa, '') <> '' THEN CSPCespitiInAmmortamento.CodCommessa ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodCommessa, '') <> '' THEN CSPCategorieCespiti.CodCommessa ELSE '' END END, ");
                sqlQuote.Append("CodSottoCommessa = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodSottoCommessa, '') <> '' THEN CSPCespitiInAmmortamento.CodSottoCommessa ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodSottoCommessa, '') <> '' THEN CSPCategorieCespiti.CodSottoCommessa ELSE(SELECT TOP 1 CodSottocommessa FROM ANAMatriceCommesse WHERE ANAMatriceCommesse.CodCommessa = ISNULL(CSPCespitiInAmmortamento.CodCommessa,CSPCategorieCespiti.CodCommessa) AND[Default] = 1) END END, ");
                sqlQuote.Append("CodContoANACom = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodContoANACom, '') <> '' THEN CSPCespitiInAmmortamento.CodContoANACom ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACom, '') <> '' THEN CSPCategorieCespiti.CodContoANACom ELSE PDC.CodContoAnaliticoDefault END END, ");
                sqlQuote.Append("CodContoANAComFdo = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodContoANACom, '') <> '' THEN CSPCespitiInAmmortamento.CodContoANACom ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACom, '') <> '' THEN CSPCategorieCespiti.CodContoANACom ELSE PDC2.CodContoAnaliticoDefault END END  ");
            }
            sqlQuote.AppendFormat("FROM {0} T ", Entity.RigheQuote.TableName);
            sqlQuote.Append("INNER JOIN CSPCespitiInAmmortamento ON T.CodCespite = CSPCespitiInAmmortamento.CodCespite ");
            sqlQuote.Append("INNER JOIN CSPCategorieCespiti ON CSPCespitiInAmmortamento.CodCategoria = CSPCategorieCespiti.CodCategoria ");
            sqlQuote.Append("LEFT OUTER JOIN STDPianoDeiConti PDC ON CSPCategorieCespiti.CodContoQtaAmmto = PDC.CodConto ");
            sqlQuote.Append("LEFT OUTER JOIN STDPianoDeiConti PDC2 ON CSPCategorieCespiti.CodContoFdoAmmto = PDC2.CodConto ");
            sqlQuote.Append("WHERE AmmortamentoSospeso = 0 ");
            sqlQuote.Append("ORDER BY CSPCespitiInAmmortamento.CodCategoria");
            #endregion
            return sqlQuote.ToString();
        }

        /// <summary>
        /// Deletes the earlier automatic adjustment entries for the same competence date and
        /// causale, inside the caller's transaction on db. Each entry is reloaded through the
        /// "PrimeNoteContabiliRett" engine, marked deleted with warnings off, and checked before
        /// its delete is written.
        /// </summary>
        private void EliminaRettifiche(DataDB db)
        {
            StringBuilder sql = new StringBuilder();
            DataParameters dParams = new DataParameters();
            dParams.Add(new DataParameter("@DataCompetenza", DataType.Date, Entity.DataCompetenza));
            dParams.Add(new DataParameter("@CausaleAmmto", DataType.String, Entity.CausaleContabile));
            sql.Clear();
            sql.Append("SELECT IdPrimaNota, TipoDocumentoPrimaNota ");
            sql.Append("FROM COGPrimeNoteTeste ");
            sql.Append("WHERE Automatica = 1 AND Rettifica = 1 AND DataCompetenza = @DataCompetenza AND COGPrimeNoteTeste.CodCausale = @CausaleAmmto ");
            DataTable dataTable = new DataTable();
            db.ExecuteRead(dataTable, sql.ToString(), dParams);

            foreach (DataRow row in dataTable.Rows)
            {
                PrimaNotaEngine cancelEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabiliRett");
                PrimaNotaEntity cancelEntity = cancelEngine.ExecuteRead<PrimaNotaEntity>(row.GetField<int>("IdPrimaNota"), false);

                cancelEntity.WarningOff = true;

                cancelEntity.EntityState = CardEntityState.Deleted;
                MessageList messageList = cancelEngine.ExecuteCheckEntity();
                // A deletion is applied only if its entry validates. Otherwise the save stops and
                // the whole transaction is rolled back.
                if (cancelEntity.IsValidated)
                    cancelEngine.ExecuteUpdate(db);
                else
                {
                    StringBuilder messaggi = new StringBuilder();
                    for (int j = 0; j < messageList.Count; j++)
                        messaggi.AppendLine(((TextItem)messageList[j]).Text);
                    // All validation messages are joined into the exception text, which
                    // EseguiSalvataggioDocumenti rethrows after rolling back.
                    throw new InvalidOperationException(messaggi.ToString());
                }
            }
        }

        /// <summary>
        /// Recomputes the following year's quota rows for every asset. Each of the three quota
        /// fields becomes the sum of movement value times the causale's operator, over movements
        /// registered within the following year's date range where that operator is nonzero. When
        /// no such movement exists the value is 0.
        /// </summary>
        private void PulisciQuoteSuccessive()
        {
            #region UpdateQuote
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("UPDATE CSPCespitiQuote ");
            sqlString.Append("SET QuotaAmmortamento = IsNull((SELECT SUM(IsNull(Valore,0)*OpeQuotaAmmortamento) ");
            sqlString.Append("FROM (CSPCespitiMovRighe ");
            sqlString.Append("INNER JOIN CSPCespitiCausali ON (CSPCespitiMovRighe.CodCausale = CSPCespitiCausali.CodCausale)) ");
            sqlString.Append("LEFT OUTER JOIN CSPCespitiMovTesta ON (CSPCespitiMovRighe.IdMovCespite = CSPCespitiMovTesta.IdMovCespite) ");
            sqlString.Append("WHERE (OpeQuotaAmmortamento <> 0 AND DataReg BETWEEN @DataInizioEsSuccessivo AND @DataFineEsSuccessivo ");
            sqlString.Append("AND CSPCespitiQuote.CodCespite = CSPCespitiMovRighe.CodCespite) GROUP BY CodCespite),0), ");
            sqlString.Append("QuotaAmmortamentoFin = IsNull((SELECT SUM(IsNull(Valore,0)*OpeQuotaAmmortamentoFinanziario) ");
            sqlString.Append("FROM (CSPCespitiMovRighe ");
            sqlString.Append("INNER JOIN CSPCespitiCausali ON (CSPCespitiMovRighe.CodCausale = CSPCespitiCausali.CodCausale)) ");
            sqlString.Append("LEFT OUTER JOIN CSPCespitiMovTesta ON (CSPCespitiMovRighe.IdMovCespite = CSPCespitiMovTesta.IdMovCespite) ");
            sqlString.Append("WHERE (OpeQuotaAmmortamentoFinanziario <> 0 AND DataReg BETWEEN @DataInizioEsSuccessivo AND @DataFineEsSuccessivo ");
            sqlString.Append("AND CSPCespitiQuote.CodCespite = CSPCespitiMovRighe.CodCespite) GROUP BY CodCespite),0), ");
            sqlString.Append("QuotaPersaPost2003 = IsNull((SELECT IsNull(SUM(IsNull(Valore,0)*OpeQuotaPersaPost2003),0) ");
            sqlString.Append("FROM (CSPCespitiMovRighe ");
            sqlString.Append("INNER JOIN CSPCespitiCausali ON (CSPCespitiMovRighe.CodCausale = CSPCespitiCausali.CodCausale)) ");
            sqlString.Append("LEFT OUTER JOIN CSPCespitiMovTesta ON (CSPCespitiMovRighe.IdMovCespite = CSPCespitiMovTesta.IdMovCespite) ");
            sqlString.Append(" WHERE (OpeQuotaPersaPost2003 <> 0 AND DataReg BETWEEN @DataInizioEsSuccessivo AND @DataFineEsSuccessivo ");
            sqlString.Append("AND CSPCespitiQuote.CodCespite = CSPCespitiMovRighe.CodCespite) ");
            sqlString.Append("GROUP BY CodCespite),0) ");
            sqlString.Append("FROM CSPCespitiQuote WHERE (Esercizio = @EsSuccessivo)");
            #endregion
            DataParameters dParams = new DataParameters();
            Common.Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.Esercizio);
            DateTime dataInizioEsSucc;
            DateTime dataFineEsSucc;
            short esercizioSucc;
            // If the following year is not defined, a calendar year is assumed from the year code.
            // For year code N, the code is N+1 and the range runs from 1 January to 31 December of
            // N+1.
            if (esercizio.EsercizioSuccessivoDefinito)
            {
                Common.Esercizio eserSucc = esercizio.EsercizioSuccessivo;
                dataInizioEsSucc = eserSucc.DataInizio;
                dataFineEsSucc = eserSucc.DataFine;
                esercizioSucc = eserSucc.CodiceEsercizio;
            }
            else
            {
                dataInizioEsSucc = new DateTime(Entity.Esercizio + 1, 1, 1);
                dataFineEsSucc = new DateTime(Entity.Esercizio + 1, 12, 31);
                esercizioSucc = (short)(Entity.Esercizio + 1);
            }

            dParams.Add(new DataParameter("@DataInizioEsSuccessivo", DataType.Date, dataInizioEsSucc));
            dParams.Add(new DataParameter("@DataFineEsSuccessivo", DataType.Date, dataFineEsSucc));
            dParams.Add(new DataParameter("@EsSuccessivo", DataType.Int, esercizioSucc));
            // Runs as a single command on its own connection, not inside the save transaction.
            DataDBFactory.DBCreate().ExecuteCommand(sqlString.ToString(), dParams);
            AddFeedback(string.Format("Pulizia quote esercizio {0} ", esercizioSucc));
        }

        /// <summary>
        /// Every posting is a balanced pair with the same amount: a debit on the quota account and
        /// a credit on the fund account. Each side has its own analytic movements.
        /// </summary>
        private void CreaRigaMovimentoContabile(PrimaNotaContabileEntity primaNotaEntity, ParametriGenerazioneRegistrazioneContabile parametri, decimal quotaAmmortamento, string codCespite)
        {
            CreaRigaQuota(primaNotaEntity, parametri, quotaAmmortamento, codCespite, true);
            CreaRigaQuota(primaNotaEntity, parametri, quotaAmmortamento, codCespite, false);
        }

        /// <summary>
        /// Adds one prima nota row in base currency with fixing 1. The quota side debits ContoQuota
        /// with the quota-side analytic flags and section. The fund side credits ContoFondo with
        /// the fund-side flags and section. The row is added to the collection before it is filled
        /// in, and it is returned after its analytic movements are attached.
        /// </summary>
        private PrimaNotaRigaContabileBase CreaRigaQuota(PrimaNotaContabileEntity primaNotaEntity, ParametriGenerazioneRegistrazioneContabile parametri, decimal quotaAmmortamento, string codCespite, bool quota)
        {
            PrimaNotaRigaContabileBase rigaContabile = (PrimaNotaRigaContabile)primaNotaEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNotaEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaContabile.Fixing = 1;
            string commento;
            if (quota)
            {
                rigaContabile.CodiceConto = parametri.ContoQuota;
                rigaContabile.ImportoDare = quotaAmmortamento;
                rigaContabile.ImportoDareVB = quotaAmmortamento;
                rigaContabile.GeneraMovimentoAnaliticoCDC = parametri.GeneraMovimentoCdc;
                rigaContabile.GeneraMovimentoAnaliticoCom = parametri.GeneraMovimentoCom;
                rigaContabile.SezioneBilancio = parametri.SezioneContabile;
                commento = "Quota ";
            }
            else
            {
                rigaContabile.CodiceConto = parametri.ContoFondo;
                rigaContabile.ImportoAvere = quotaAmmortamento;
                rigaContabile.ImportoAvereVB = quotaAmmortamento;
                rigaContabile.GeneraMovimentoAnaliticoCDC = parametri.GeneraMovimentoCdcFdo;
                rigaContabile.GeneraMovimentoAnaliticoCom = parametri.GeneraMovimentoComFdo;
                rigaContabile.SezioneBilancio = parametri.SezioneContabileFdo;
                commento = "Fondo ";
            }
            // Account-derived data are fetched only after CodiceConto is set, using the prima
            // nota's competence and registration dates.
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, TipoAnagraficaOperativa.Generica, 0, primaNotaEntity.DataCompetenzaContabile, primaNotaEntity.DataRegistrazione));
            // Grouped rows get "Quota " or "Fondo " plus the category. Ungrouped rows use the
            // asset code by length. Up to 44 characters, the code is used alone. From 45 to 50
            // characters, the prefix is added to the first 44 characters, so a 48-character code
            // gives "Quota " plus 44 characters, 50 in all. Above 50 characters, the first 50
            // characters are used without a prefix.
            if (Entity.AccorpaCategoria)
                rigaContabile.Commento = commento + parametri.Categoria;
            else if (codCespite.Length > 50)
                rigaContabile.Commento = codCespite.Substring(0, 50);
            else if (codCespite.Length > 44)
                rigaContabile.Commento = commento + codCespite.Substring(0, 44);
            else
                rigaContabile.Commento = codCespite;
            if (quota)
                CreaAnaliticaRigaQuota(primaNotaEntity, parametri, quotaAmmortamento, rigaContabile);
            else
                CreaAnaliticaRigaFondo(primaNotaEntity, parametri, quotaAmmortamento, rigaContabile);
            return rigaContabile;
        }

        /// <summary>
        /// Quota-side analytics, only under the Analitica licence. Cost-centre rows go through
        /// explicit centres when DettagliCdc is set, otherwise through the allocation model.
        /// Commessa rows always use explicit codes. On this debit-only row, debit minus credit
        /// equals the quota.
        /// </summary>
        private void CreaAnaliticaRigaQuota(PrimaNotaContabileEntity primaNotaEntity, ParametriGenerazioneRegistrazioneContabile parametri, decimal quotaAmmortamento, PrimaNotaRigaContabileBase rigaContabile)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && parametri.GeneraMovimentoCdc)
            {
                if (Entity.DettagliCdc)
                    AddMovimentoAnaliticoCDCDettagli(primaNotaEntity, (rigaContabile.ImportoDareVB - rigaContabile.ImportoAvereVB), parametri.ContoQuota, parametri.CentroDiCosto, parametri.Sottocentro, parametri.ContoAnaliticoCdc, rigaContabile.IdRiga, parametri.SezioneContabile);
                else
                    AddMovimentoAnaliticoCDC(primaNotaEntity, quotaAmmortamento, parametri.ContoQuota, parametri.ModelloRiparto, parametri.ContoAnaliticoCdc, rigaContabile.IdRiga, false);
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && parametri.GeneraMovimentoCom)
            {
                AddMovimentoAnaliticoCom(primaNotaEntity, (rigaContabile.ImportoDareVB - rigaContabile.ImportoAvereVB), parametri.ContoQuota, parametri.Commessa, parametri.Sottocommessa, parametri.ContoAnaliticoCom, rigaContabile.IdRiga, parametri.SezioneContabile);
            }

        }

        /// <summary>
        /// Fund-side analytics. The row holds only a credit, so debit plus credit is the quota. It
        /// is negated when the section is Entrata with a debit, or Uscita with a credit, which on
        /// this row means whenever the section is Uscita. Example: a quota of 100 on an Uscita
        /// account gives -100, and on an Entrata account gives 100. The allocation-model path
        /// always receives the negated quota.
        /// </summary>
        private void CreaAnaliticaRigaFondo(PrimaNotaContabileEntity primaNotaEntity, ParametriGenerazioneRegistrazioneContabile parametri, decimal quotaAmmortamento, PrimaNotaRigaContabileBase rigaContabile)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                decimal impValutaAzienda = (rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB);
                if ((rigaContabile.SezioneBilancio == SezioneBilancio.Entrata && rigaContabile.ImportoDareVB != 0) || (rigaContabile.SezioneBilancio == SezioneBilancio.Uscita && rigaContabile.ImportoAvereVB != 0))
                {
                    impValutaAzienda *= -1;
                }
                if (parametri.GeneraMovimentoCdcFdo)
                {
                    if (Entity.DettagliCdc)
                        AddMovimentoAnaliticoCDCDettagli(primaNotaEntity, impValutaAzienda, parametri.ContoFondo, parametri.CentroDiCosto, parametri.Sottocentro, parametri.ContoAnaliticoCdcFdo, rigaContabile.IdRiga, parametri.SezioneContabileFdo);
                    else
                        AddMovimentoAnaliticoCDC(primaNotaEntity, -quotaAmmortamento, parametri.ContoFondo, parametri.ModelloRipartoFdo, parametri.ContoAnaliticoCdcFdo, rigaContabile.IdRiga, true);
                }
                if (parametri.GeneraMovimentoComFdo)
                {
                    AddMovimentoAnaliticoCom(primaNotaEntity, impValutaAzienda, parametri.ContoFondo, parametri.Commessa, parametri.Sottocommessa, parametri.ContoAnaliticoComFdo, rigaContabile.IdRiga, parametri.SezioneContabileFdo);
                }
            }

        }

        /// <summary>
        /// Used for category postings, where the empty asset code is never read because the comment
        /// takes the category instead.
        /// </summary>
        private void CreaRigaMovimentoContabile(PrimaNotaContabileEntity primaNotaEntity, ParametriGenerazioneRegistrazioneContabile parametri, decimal quotaAmmortamento)
        {
            CreaRigaMovimentoContabile(primaNotaEntity, parametri, quotaAmmortamento, string.Empty);
        }

        /// <summary>
        /// Adds one row to the prima nota's single detailed cost-centre movement, creating that
        /// movement on first use with the entity dates and the analytic causale's split type and
        /// sign. The centre falls back in order: argument, entity default, the quota account's own
        /// centre with the entity sub-centre, and finally the prima nota settings.
        /// </summary>
        private void AddMovimentoAnaliticoCDCDettagli(PrimaNotaContabileEntity primaNotaEntity, decimal quotaAmmortamento, string contoQuota, string centroDiCosto, string sottocentro, string contoAnaliticoCdc, int idRiga, SezioneBilancio sezioneBilancio)
        {
            if (primaNotaEntity.GetMovimentoAnaliticoCdc() == null)
            {
                MovimentoAnaliticoCdc movAnaliticoCdc = new MovimentoAnaliticoCdc();
                movAnaliticoCdc.Testa.DataRegistrazione = Entity.DataRegistrazione;
                movAnaliticoCdc.Testa.DataCompetenza = Entity.DataCompetenza;
                movAnaliticoCdc.Testa.IdDoc = primaNotaEntity.IdPrimaNota;
                movAnaliticoCdc.Testa.TipoDocumento = primaNotaEntity.TipoDocumento;
                movAnaliticoCdc.Testa.CausaleAnalitica = Entity.CodCausaleAnaliticaCosti;
                CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleAnaliticaCosti);
                movAnaliticoCdc.Testa.TipoRipartizione = causale.TipoRipartizione;
                movAnaliticoCdc.Testa.Segno = causale.Segno;
                primaNotaEntity.SetMovimentoAnaliticoCdcDettagli(movAnaliticoCdc);
            }

            RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimento = new RigaMovimentoAnaliticoCdcCollegatoEntity();
            if (string.IsNullOrWhiteSpace(centroDiCosto))
            {
                rigaMovimento.CodiceCDC = Entity.CentrodiCostoCosti;
                rigaMovimento.CodSottoCdc = Entity.SottoCdcCosti;
            }
            else
            {
                rigaMovimento.CodiceCDC = centroDiCosto;
                rigaMovimento.CodSottoCdc = sottocentro;
            }
            if (string.IsNullOrWhiteSpace(rigaMovimento.CodiceCDC))
            {
                PianoDeiConti pdc = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, contoQuota);
                rigaMovimento.CodiceCDC = pdc.CodCdc;
                rigaMovimento.CodSottoCdc = Entity.SottoCdcCosti;
            }
            rigaMovimento.CodiceCDC = string.IsNullOrWhiteSpace(rigaMovimento.CodiceCDC) ? primaNotaEntity.Impostazioni.CentroDiCosto : rigaMovimento.CodiceCDC;
            rigaMovimento.CodSottoCdc = string.IsNullOrWhiteSpace(rigaMovimento.CodSottoCdc) ? primaNotaEntity.Impostazioni.SottocentroDiCosto : rigaMovimento.CodSottoCdc;
            rigaMovimento.ContoAnalitico = contoAnaliticoCdc;
            // The row links to the prima nota row through LinkIdRigaPrimaNota only; LinkIdRiga
            // stays 0.
            rigaMovimento.LinkIdRiga = 0;
            rigaMovimento.LinkIdRigaPrimaNota = idRiga;
            decimal importoMovimento = 0;
            // The amount is sign-adjusted for the balance-sheet section. It goes into cost or
            // revenue according to the causale's split type and is multiplied by the causale's
            // sign as an int.
            importoMovimento = UtilityGestionale.AggiustaSegnoImporto(sezioneBilancio, quotaAmmortamento, quotaAmmortamento, TipoRegistro.Acquisti, Segno.Positivo, primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.TipoRipartizione);
            if (primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
                rigaMovimento.CostoVB = importoMovimento * (int)primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.Segno;
            else
                rigaMovimento.RicavoVB = importoMovimento * (int)primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.Segno;

            // When no analytic account was resolved, the accounting account itself is used. This
            // happens only if the settings select transparent sync, force the account when
            // missing, and the cached account is flagged as a cost-centre analytic account.
            if (string.IsNullOrWhiteSpace(rigaMovimento.ContoAnalitico))
            {
                if (!mContoToPianoDeiConti.ContainsKey(contoQuota))
                {
                    mContoToPianoDeiConti.Add(contoQuota, AlbeTorCommon.GetPianoDeiConti(AlbeTor, contoQuota));
                }
                if (primaNotaEntity.Impostazioni.TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente
                    && primaNotaEntity.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCdc
                    && mContoToPianoDeiConti[contoQuota].IsContoAnaliticoCDC)
                {
                    rigaMovimento.ContoAnalitico = contoQuota;
                }
            }
            rigaMovimento.DataCompetenza = Entity.DataCompetenza;
            primaNotaEntity.GetMovimentoAnaliticoCdc().Righe.Add(rigaMovimento);
        }

        /// <summary>
        /// Commessa counterpart of AddMovimentoAnaliticoCDCDettagli. It creates the prima nota's
        /// commessa movement on first use and appends one row marked Manuale. Only null or empty
        /// codes trigger the entity defaults. The second fallback reads CodCdc from the account and
        /// SottoCdcCosti from the entity. The prima nota settings are the last resort, where
        /// whitespace also counts as missing.
        /// </summary>
        private void AddMovimentoAnaliticoCom(PrimaNotaContabileEntity primaNotaEntity, decimal quotaAmmortamento, string contoQuota, string commessa, string sottocommessa, string contoAnaliticoCom, int idRiga, SezioneBilancio sezioneBilancio)
        {
            if (primaNotaEntity.GetMovimentoAnaliticoCom() == null)
            {
                MovimentoAnaliticoCom movAnaliticoCom = new MovimentoAnaliticoCom();
                movAnaliticoCom.Testa.DataRegistrazione = Entity.DataRegistrazione;
                movAnaliticoCom.Testa.DataCompetenza = Entity.DataCompetenza;
                movAnaliticoCom.Testa.IdDoc = primaNotaEntity.IdPrimaNota;
                movAnaliticoCom.Testa.TipoDocumento = primaNotaEntity.TipoDocumento;
                movAnaliticoCom.Testa.CodCausale = Entity.CodCausaleAnaliticaCosti;
                CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleAnaliticaCosti);
                movAnaliticoCom.Testa.TipoRipartizione = causale.TipoRipartizione;
                movAnaliticoCom.Testa.Segno = causale.Segno;
                primaNotaEntity.SetMovimentoAnaliticoCom(movAnaliticoCom);
            }

            RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento = new RigaMovimentoAnaliticoComCollegatoEntity();
            if (string.IsNullOrEmpty(commessa))
            {
                rigaMovimento.CodCommessa = Entity.Commessa;
                rigaMovimento.CodSottoCommessa = Entity.SottoCommessa;
            }
            else
            {
                rigaMovimento.CodCommessa = commessa;
                rigaMovimento.CodSottoCommessa = sottocommessa;
            }
            if (string.IsNullOrEmpty(rigaMovimento.CodCommessa))
            {
                PianoDeiConti pdc = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, contoQuota);
                rigaMovimento.CodCommessa = pdc.CodCdc;
                rigaMovimento.CodSottoCommessa = Entity.SottoCdcCosti;
            }
            rigaMovimento.CodCommessa = string.IsNullOrWhiteSpace(rigaMovimento.CodCommessa) ? primaNotaEntity.Impostazioni.Commessa : rigaMovimento.CodCommessa;
            rigaMovimento.CodSottoCommessa = string.IsNullOrWhiteSpace(rigaMovimento.CodSottoCommessa) ? primaNotaEntity.Impostazioni.Sottocommessa : rigaMovimento.CodSottoCommessa;
            rigaMovimento.ContoAnalitico = contoAnaliticoCom;
            // Unlike the cost-centre detail rows, both link fields carry the prima nota row id.
            rigaMovimento.LinkIdRiga = idRiga;
            rigaMovimento.LinkIdRigaPrimaNota = idRiga;
            decimal importoMovimento = 0;
            importoMovimento = UtilityGestionale.AggiustaSegnoImporto(sezioneBilancio, quotaAmmortamento, quotaAmmortamento, TipoRegistro.Acquisti, Segno.Positivo, primaNotaEntity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione);
            if (primaNotaEntity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
                rigaMovimento.CostoVB = importoMovimento * (int)primaNotaEntity.GetMovimentoAnaliticoCom().Testa.Segno;
            else
                rigaMovimento.RicavoVB = importoMovimento * (int)primaNotaEntity.GetMovimentoAnaliticoCom().Testa.Segno;

            if (string.IsNullOrWhiteSpace(rigaMovimento.ContoAnalitico))
            {
                if (!mContoToPianoDeiConti.ContainsKey(contoQuota))
                {
                    mContoToPianoDeiConti.Add(contoQuota, AlbeTorCommon.GetPianoDeiConti(AlbeTor, contoQuota));
                }
                if (primaNotaEntity.Impostazioni.TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente
                    && primaNotaEntity.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCom
                    && mContoToPianoDeiConti[contoQuota].IsContoAnaliticoCOM)
                {
                    rigaMovimento.ContoAnalitico = contoQuota;
                }
            }
            rigaMovimento.DataCompetenza = Entity.DataCompetenza;
            rigaMovimento.TipoMovimento = TipoMovimentoAnalitico.Manuale;
            primaNotaEntity.GetMovimentoAnaliticoCom().Righe.Add(rigaMovimento);
        }

        /// <summary>
        /// Crea il cdc collegato alla prima nota di ammortamento
        /// </summary>
        /// <param name="primaNotaEntity">La prima nota di ammortamento per la quale creare il cdc</param>
        /// <param name="quotaAmmortamento">L'importo della quota di ammortamento</param>
        /// <param name="contoQuota">Il conto dell'ammortamento</param>
        /// <param name="modelloRiparto">Il modello di ripartizione del cdc</param>
        /// <param name="contoAnaliticoCdc">Il conto analitico del cdc</param>
        /// <param name="idRiga">L'id della riga di prima nota</param>
        /// <param name="fondo">True se è l'analitica del fondo</param>
        private void AddMovimentoAnaliticoCDC(PrimaNotaEntity primaNotaEntity, decimal quotaAmmortamento, string contoQuota, string modelloRiparto, string contoAnaliticoCdc, int idRiga, bool fondo)
        {
            // Rebuilds the prima nota's whole cost-centre master/detail list on every call.
            // Existing masters and all detail rows are copied, a new master is appended, and the
            // list is replaced. The new master's IdRelation is one above the current maximum, or 1
            // when there is no list yet. For example, existing masters 1 and 2 give 3.
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> masterList = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> slaveList = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            int idRelation = 1;
            if (primaNotaEntity.GetMovimentiAnaliticiCDC() != null)
            {
                masterList = primaNotaEntity.GetMovimentiAnaliticiCDC().Master.ToList();
                slaveList = primaNotaEntity.GetMovimentiAnaliticiCDC().UnfilteredSlave.ToList();
                idRelation = primaNotaEntity.GetMovimentiAnaliticiCDC().Master.Max(t => t.IdRelation) + 1;
            }

            TestaMovimentoAnaliticoCdcCollegatoEntity testa = new TestaMovimentoAnaliticoCdcCollegatoEntity();
            testa.IdDoc = primaNotaEntity.IdPrimaNota;
            testa.IdRelation = idRelation;
            testa.TipoDocumento = primaNotaEntity.TipoDocumento;
            testa.DataRegistrazione = Entity.DataRegistrazione;
            testa.DataCompetenza = Entity.DataCompetenza;
            testa.TotaleImportoVB = quotaAmmortamento;
            testa.CodContoContabile = contoQuota;
            testa.MovimentoVB = quotaAmmortamento;
            testa.IdRigaContabile = idRiga;
            // With DettagliCdc on the prima nota, the model is cleared, so the master is added
            // with no detail rows.
            testa.CodiceModelloRiparto = primaNotaEntity.DettagliCdc ? string.Empty : modelloRiparto;
            if (!string.IsNullOrWhiteSpace(testa.CodiceModelloRiparto))
            {
                if (!mCodRipartoToModelloRiparto.ContainsKey(modelloRiparto))
                {
                    mCodRipartoToModelloRiparto.Add(modelloRiparto, AlbeTorCommon.GetModelloDiRiparto(AlbeTor, modelloRiparto));
                }
                ModelloDiRiparto modello = mCodRipartoToModelloRiparto[modelloRiparto];
                testa.CodiceModelloRiparto = modello.CodRiparto;
                testa.TipoRipartizione = modello.TipoRipartizione;
                // Models that are not of cost type store the header amounts with the opposite
                // sign, so a quota of 100 becomes -100.
                if (testa.TipoRipartizione != TipoRipartoAnalitico.Costo)
                {
                    testa.TotaleImportoVB = -1 * testa.TotaleImportoVB;
                    testa.MovimentoVB = -1 * testa.MovimentoVB;
                }
                // One detail row per model line, each taking its share of the header amount.
                foreach (var item in modello.RigheModelloDiRiparto)
                {
                    slaveList.Add(GetRigaMovimento(testa, item.CodCDC, item.CodSottoCdc, item.CodContoAnalitico, item.PercRiparto, primaNotaEntity.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCdc, primaNotaEntity.Impostazioni.TipoPianoContiAnalitica));
                }
            }
            masterList.Add(testa);

            // The new collection relates masters and details on IdRelation, which is how each row
            // from GetRigaMovimento finds its header.
            primaNotaEntity.SetMovimentiAnaliticiCDC(new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(
                masterList, slaveList, new PropertyRelation("IdRelation", "IdRelation", DataType.Int)));
        }

        /// <summary>
        /// Builds one allocated detail row under a header. A zero percentage counts as 100. The
        /// amount is the header movement times the percentage over 100, placed in cost or revenue
        /// by split type; any other split type leaves both empty. Example: a header of 200 at 25%
        /// gives 50. IdRiga and NumeroRiga are both 1 on every row. Rows are marked as adjustments
        /// in interim runs.
        /// </summary>
        private RigaMovimentoAnaliticoCdcCollegatoEntity GetRigaMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa, string centroDiCosto, string sottocentro, string contoAnaliticoCdc, decimal percentuale, bool forzaContoContabile, TipoContoAnalitico tipoPianoConti)
        {
            RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimento = new RigaMovimentoAnaliticoCdcCollegatoEntity();
            rigaMovimento.IdRelation = testa.IdRelation;
            rigaMovimento.IdRiga = 1;
            rigaMovimento.NumeroRiga = 1;
            rigaMovimento.CodiceCDC = centroDiCosto;
            rigaMovimento.CodSottoCdc = sottocentro;
            rigaMovimento.ContoAnalitico = contoAnaliticoCdc;
            // Same fallback as the detail methods: the header's accounting account stands in when
            // the settings allow it and the cached account is a cost-centre analytic account.
            if (string.IsNullOrWhiteSpace(rigaMovimento.ContoAnalitico))
            {
                if (!mContoToPianoDeiConti.ContainsKey(testa.CodContoContabile))
                {
                    mContoToPianoDeiConti.Add(testa.CodContoContabile, AlbeTorCommon.GetPianoDeiConti(AlbeTor, testa.CodContoContabile));
                }
                if (tipoPianoConti == TipoContoAnalitico.Sincronizza_trasparente
                    && forzaContoContabile
                    && mContoToPianoDeiConti[testa.CodContoContabile].IsContoAnaliticoCDC)
                {
                    rigaMovimento.ContoAnalitico = testa.CodContoContabile;
                }
            }
            rigaMovimento.Percentuale = percentuale == 0 ? 100 : percentuale;
            switch (testa.TipoRipartizione)
            {
                case TipoRipartoAnalitico.Costo:
                    rigaMovimento.CostoVB = (testa.MovimentoVB * rigaMovimento.Percentuale) / 100;
                    break;
                case TipoRipartoAnalitico.Ricavo:
                    rigaMovimento.RicavoVB = (testa.MovimentoVB * rigaMovimento.Percentuale) / 100;
                    break;
            }
            rigaMovimento.DataCompetenza = testa.DataCompetenza;
            if (Entity.Infrannuali)
                rigaMovimento.Rettifica = true;
            return rigaMovimento;
        }

        /// <summary>
        /// Fills the prima nota header from the wizard entity: causale, property, dates, ledger,
        /// base currency with fixing 1, comment, totals and the DettagliCdc flag. The document date
        /// equals the registration date, and SezionaleIva receives the accounting ledger. Numbering
        /// is taken for the registration date and ledger.
        /// </summary>
        private void CreaTestaPrimaNota(PrimaNotaContabileEntity primaNotaEntity, decimal importo)
        {
            primaNotaEntity.CausaleContabile = Entity.CausaleContabile;
            primaNotaEntity.SetCausale(Common.AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile), true);
            primaNotaEntity.Proprieta = Entity.Proprieta;
            primaNotaEntity.DataRegistrazione = Entity.DataRegistrazione;
            primaNotaEntity.DataDocumento = Entity.DataRegistrazione;
            primaNotaEntity.DataCompetenzaContabile = Entity.DataCompetenza;
            primaNotaEntity.SezionaleIva = Entity.SezionaleContabile;
            primaNotaEntity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            primaNotaEntity.Fixing = 1;
            primaNotaEntity.Commento = Entity.CommentoPrimaNota;
            primaNotaEntity.TotaleDocumento = importo;
            primaNotaEntity.TotaleDocumentoVB = importo;
            primaNotaEntity.DettagliCdc = Entity.DettagliCdc;
            NumerazioneDocumento protocollo = null;
            // Interim entries are flagged as automatic provisional adjustments, the same flags
            // EliminaRettifiche and CheckPrimaNotaRettifica search on. They are numbered as
            // definitive prima nota. Annual entries use the depreciation numbering.
            if (Entity.Infrannuali)
            {
                primaNotaEntity.Rettifica = true;
                primaNotaEntity.Automatica = true;
                primaNotaEntity.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Provvisoria;
                protocollo = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.PrimaNotaDefinitiva, Entity.DataRegistrazione, TipoFamigliaDocumento.Nessuno, TipoRegistro.Acquisti, Entity.SezionaleContabile);
            }
            else
            {
                protocollo = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.PrimaNotaAmmortamento, Entity.DataRegistrazione, TipoFamigliaDocumento.Nessuno, TipoRegistro.Acquisti, Entity.SezionaleContabile);
            }

            //Analitica
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                primaNotaEntity.CodCausaleCommessa = Entity.CodCausaleAnaliticaCosti;
                CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleAnaliticaCosti);
                primaNotaEntity.SetCausaleAnalitica(causaleAnalitica);
            }
            //fine Analitica
            primaNotaEntity.Protocollo = protocollo.UltimoNumero;
            primaNotaEntity.Riferimento = protocollo.Riferimento;
            primaNotaEntity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            primaNotaEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta), false);
            // The accounting year follows the competence date and the registration year follows
            // the registration date, so the two can differ.
            primaNotaEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenza));
            primaNotaEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione));
            primaNotaEntity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));
        }

        /// <summary>
        /// Adds one movement row per asset carrying both civil and ordinary quotas, under the
        /// financial causale for financial assets and the ordinary causale otherwise. A lost quota
        /// adds a second row with zero civil value and the lost amount as fiscal value.
        /// </summary>
        private void AggiungiRigheMovimentoCespite(MovimentiCespitiEntity movimentoCespiteEntity, RigaQuoteContabilizzazione row)
        {
            if (row.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
                CreaRigaMovimentoCespite(movimentoCespiteEntity, row.CodCespite, row.QuotaAmmortamentoCivilistica, row.QuotaAmmortamentoOrdinario, new TextItem("Quota Ammortamento").ToString(), Entity.CausaleAmmortamentoFinanziario);
            else
                CreaRigaMovimentoCespite(movimentoCespiteEntity, row.CodCespite, row.QuotaAmmortamentoCivilistica, row.QuotaAmmortamentoOrdinario, new TextItem("Quota Ammortamento").ToString(), Entity.CausaleAmmortamento);
            if (row.QuotaPersa != 0)
                CreaRigaMovimentoCespite(movimentoCespiteEntity, row.CodCespite, 0, row.QuotaPersa, new TextItem("Quota Persa").ToString(), Entity.CausaleQuotaPersa);
        }

        /// <summary>
        /// Adds the row before filling it. Class, subclass, category, asset type and master code
        /// are copied only when the asset in depreciation is found. The causale, asset code,
        /// amounts and comment are set in every case.
        /// </summary>
        private void CreaRigaMovimentoCespite(MovimentiCespitiEntity movimentoCespiteEntity, string codCespite, decimal importoCivilistico, decimal importoFiscale, string commento, string causale)
        {
            RigaMovimento rigaMovimento = movimentoCespiteEntity.RigheMovimento.CreateRow();
            movimentoCespiteEntity.RigheMovimento.Add(rigaMovimento);
            CespitiInAmmortamento cespiteInAmmortamento = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, codCespite);
            if (cespiteInAmmortamento.IsValid)
            {
                rigaMovimento.CategoriaEDI = cespiteInAmmortamento.CategoriaEDI;
                rigaMovimento.TipoCespite = cespiteInAmmortamento.CategoriaEDI.TipoCespite;
                rigaMovimento.Classe = cespiteInAmmortamento.Classe;
                rigaMovimento.SottoClasse = cespiteInAmmortamento.SottoClasse;
                rigaMovimento.CodiceAnagrafica = cespiteInAmmortamento.CodiceAnagrafica;
            }
            rigaMovimento.Causale = causale;
            rigaMovimento.CodCespite = codCespite;
            rigaMovimento.ValoreCivilistico = importoCivilistico;
            rigaMovimento.ValoreFiscale = importoFiscale;
            rigaMovimento.Commento = commento;
        }

        /// <summary>
        /// The movement is registered on the competence date, and its year is the one containing
        /// that date. It is marked as coming from quota determination.
        /// </summary>
        private void CreaTestaMovimentoCespite(MovimentiCespitiEntity movimentoCespiteEntity)
        {
            movimentoCespiteEntity.DataRegistrazione = Entity.DataCompetenza;
            movimentoCespiteEntity.SetEsercizioEDI(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenza));
            movimentoCespiteEntity.Classe = Entity.ClasseCespite;
            movimentoCespiteEntity.Commento = Entity.CommentoMovimento;
            movimentoCespiteEntity.DaDeterminazioneQuote = true;
        }

        /// <summary>
        /// Checks every selected quota row, including suspended ones, sorted by category and then
        /// asset. A category missing its quota or fund account records errors once per run of that
        /// category. Each asset then goes through its checks, and the asset's heading is written
        /// once, before its first message. Errors and warnings are returned separately so the
        /// caller can decide whether to stop.
        /// </summary>
        private void EffettuaControlli(ResultEntity result, out bool hasWarnings, out bool hasErrors)
        {
            hasWarnings = false;
            hasErrors = false;
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlQuote = new StringBuilder();
            sqlQuote.Append("SELECT  T.CodCespite, T.Descrizione, QuotaAmmortamento, AmmortamentoSospeso, ResiduoAttuale, QuotaAmmortamentoBil, ");
            sqlQuote.Append("ResiduoBilAttuale, NrGGEsercizio, CSPCategorieCespiti.CodCategoria, CodContoQtaAmmTo, CodContoFdoAmmTo, CSPCespitiInAmmortamento.AbilitaAmmCivilistico, CSPCespitiInAmmortamento.DataInizioVitaUtile ");
            sqlQuote.AppendFormat("FROM {0} T ", Entity.RigheQuote.TableName);
            sqlQuote.Append("INNER JOIN CSPCespitiInAmmortamento ON T.CodCespite = CSPCespitiInAmmortamento.CodCespite ");
            sqlQuote.Append("INNER JOIN CSPCategorieCespiti ON CSPCespitiInAmmortamento.CodCategoria = CSPCategorieCespiti.CodCategoria ");
            sqlQuote.Append("ORDER BY CSPCategorieCespiti.CodCategoria, T.CodCespite ");

            List<RigaQuoteContabilizzazione> allQuote = db.ExecuteRead<List<RigaQuoteContabilizzazione>>(sqlQuote.ToString());

            // The minimum residual below which an asset should be written off, computed by the
            // data layer.
            decimal limiteResiduo = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer").CalcolaLimiteResiduo();
            short giorniEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.Esercizio).NumeroGiorniEsercizio();
            string codCategoria = string.Empty;
            bool cespiteConErrore;

            foreach (var row in allQuote)
            {
                cespiteConErrore = false;
                // Comparing with the previous category relies on the sort order, so each
                // category's accounts are checked once per run of rows.
                if (codCategoria != row.Categoria)
                {
                    if (string.IsNullOrWhiteSpace(row.ContoQuotaAmmortamento) || string.IsNullOrWhiteSpace(row.ContoFondoAmmortamento))
                    {
                        CategorieCespiti categoria = AlbeTorCommon.GetCategorieCespiti(AlbeTor, row.Categoria);
                        AggiornaEsitoNegativoMasterListaControllo(row.Categoria, new TextItem("Categoria: {0}", -1, categoria.Descrizione).ToString());
                        if (string.IsNullOrWhiteSpace(row.ContoQuotaAmmortamento))
                        {
                            AggiornaEsitoNegativoSlaveListaControllo(row.Categoria, new TextItem("Indicare il conto Quota Ammortamento all'interno della categoria").ToString(), MessageType.Error);
                            hasErrors = true;
                        }
                        if (string.IsNullOrWhiteSpace(row.ContoFondoAmmortamento))
                        {
                            AggiornaEsitoNegativoSlaveListaControllo(row.Categoria, new TextItem("Indicare il conto Fondo Ammortamento all'interno della categoria").ToString(), MessageType.Error);
                            hasErrors = true;
                        }
                    }
                    codCategoria = row.Categoria;
                }
                if (!row.AmmortamentoSospeso)
                {
                    // A zero quota with a nonzero residual, on either the civil or the fiscal
                    // side, means the quotas were not computed. This is an error, and the asset's
                    // remaining checks are skipped. In interim runs, an asset with civil
                    // depreciation enabled whose useful life starts after the last day of the
                    // period's month is skipped silently instead.
                    if ((row.QuotaAmmortamentoCivilistica == 0 && row.ResiduoCivilistico != 0) || (row.QuotaAmmortamentoOrdinario == 0 && row.ResiduoFiscale != 0))
                    {
                        if (Entity.Infrannuali && row.AbilitaAmmCivilistico && DateUtility.UltimoGiornoMese((int)Entity.Periodo, Entity.Esercizio) < row.DataInizioVitaUtile)
                        {
                            continue;
                        }
                        AggiornaTestaErrore(ref cespiteConErrore, row.CodCespite, row.Descrizione);
                        AggiornaEsitoNegativoSlaveListaControllo(row.CodCespite, new TextItem("Quote dell'esercizio non calcolate").ToString(), MessageType.Error);
                        hasErrors = true;
                        continue;
                    }
                }
                if (row.ResiduoFiscale < 0 || row.ResiduoCivilistico < 0)
                {
                    AggiornaTestaErrore(ref cespiteConErrore, row.CodCespite, row.Descrizione);
                    AggiornaEsitoNegativoSlaveListaControllo(row.CodCespite, new TextItem("Residuo negativo. Operazione non consentita").ToString(), MessageType.Error);
                    hasErrors = true;
                }
                // A quota covering more days than the fiscal year is an error.
                if (row.NumeroGiorniEsercizio > giorniEsercizio)
                {
                    AggiornaTestaErrore(ref cespiteConErrore, row.CodCespite, row.Descrizione);
                    AggiornaEsitoNegativoSlaveListaControllo(row.CodCespite, new TextItem("Il numero dei giorni indicati è maggiore della durata dell'esercizio").ToString(), MessageType.Error);
                    hasErrors = true;
                }
                // A fiscal residual that is nonzero but below the minimum gives a warning.
                if (row.ResiduoFiscale != 0 && row.ResiduoFiscale < limiteResiduo)
                {
                    AggiornaTestaErrore(ref cespiteConErrore, row.CodCespite, row.Descrizione);
                    AggiornaEsitoNegativoSlaveListaControllo(row.CodCespite, new TextItem("Residuo fiscale inferiore al minimo. Esaurire il cespite").ToString(), MessageType.Warning);
                    hasWarnings = true;
                }
                // The civil residual warning is suppressed only when the row's day count equals
                // the year's day count and is nonzero. Example: in a 365-day year, a row of 365
                // days gives no warning, while a row of 200 or 0 days does.
                if (row.ResiduoCivilistico != 0 && row.ResiduoCivilistico < limiteResiduo)
                {
                    if (row.NumeroGiorniEsercizio == 0 || (row.NumeroGiorniEsercizio != 0 && row.NumeroGiorniEsercizio != giorniEsercizio))
                    {
                        AggiornaTestaErrore(ref cespiteConErrore, row.CodCespite, row.Descrizione);
                        AggiornaEsitoNegativoSlaveListaControllo(row.CodCespite, new TextItem("Residuo civilistico inferiore al minimo. Esaurire il cespite").ToString(), MessageType.Warning);
                        hasWarnings = true;
                    }
                }
                // With equal civil and fiscal historical cost, an ordinary quota above a nonzero
                // civil quota gives a warning.
                if (row.CostoStoricoCivilistico == row.CostoStoricoFiscale && row.QuotaAmmortamentoOrdinario > row.QuotaAmmortamentoCivilistica && row.QuotaAmmortamentoCivilistica != 0)
                {
                    AggiornaTestaErrore(ref cespiteConErrore, row.CodCespite, row.Descrizione);
                    AggiornaEsitoNegativoSlaveListaControllo(row.CodCespite, new TextItem("L'ammortamento civilistico è inferiore a quello fiscale. La differenza non potrà essere detratta. Operazione non consentita").ToString(), MessageType.Warning);
                    hasWarnings = true;
                }
            }
            Refresh(mContabilizzate);
            Refresh(mEsitoNegativo);
        }

        /// <summary>
        /// Writes the asset's master heading only before its first message. The caller resets the
        /// flag for each row, so the heading appears once per asset.
        /// </summary>
        private void AggiornaTestaErrore(ref bool cespiteConErrore, string codCespite, string descrizione)
        {
            if (!cespiteConErrore)
            {
                AggiornaEsitoNegativoMasterListaControllo(codCespite, descrizione);
                cespiteConErrore = true;
            }

        }

        /// <summary>
        /// Creates the three empty outcome tables with SELECT INTO and a false WHERE clause, which
        /// copies column definitions from the source tables without copying any rows. The negative
        /// master and slave tables are related on CodCespite.
        /// </summary>
        private void CreaTblTemporanee()
        {
            StringBuilder sqlPositivo = new StringBuilder();
            StringBuilder sqlSlaveNegativo = new StringBuilder();
            StringBuilder sqlMasterNegativo = new StringBuilder();
            sqlPositivo.Append("SELECT DataReg, REPLICATE(200, '') AS Descrizione, IdMovCespite, IdDoc ");
            sqlPositivo.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlPositivo.Append("FROM CSPCespitiMovTesta ");
            sqlPositivo.Append("WHERE 0 = 1 ");
            sqlMasterNegativo.Append("SELECT CodCespite,  REPLICATE(200, '') AS Messaggio ");
            sqlMasterNegativo.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlMasterNegativo.Append("FROM CSPCespitiMovRighe ");
            sqlMasterNegativo.Append("WHERE 0 = 1 ");
            sqlSlaveNegativo.Append("SELECT CodCespite,  REPLICATE(200, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");
            sqlSlaveNegativo.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSlaveNegativo.Append("FROM CSPCespitiMovRighe ");
            sqlSlaveNegativo.Append("WHERE 0 = 1 ");
            PropertyRelation relation = new PropertyRelation("CodCespite", "CodCespite", DataType.String);
            this.mContabilizzate = CreateTempTable<ContabilizzazioneCespitiRigaEsitoPositivo>("RigheMovimentiCreati", sqlPositivo.ToString());
            this.mEsitoNegativo = CreateTempTable1N<ContabilizzazioneCespitiRigaEsitoNegativoMaster, ContabilizzazioneCespitiRigaEsitoNegativoSlave>("EsitoNegativo", sqlMasterNegativo.ToString(), sqlSlaveNegativo.ToString(), relation);
        }
        /// <summary>
        /// Appends one detail message to the negative outcome table, with the MessageType stored as
        /// an int. It runs as its own command on a new connection, outside any save transaction.
        /// </summary>
        private void AggiornaEsitoNegativoSlaveListaControllo(string cespite, string erroreSlave, MessageType tipoErrore)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            dataParameters.Add(new DataParameter("@MessaggioSlave", DataType.String, erroreSlave));
            dataParameters.Add(new DataParameter("@TipoErrore", DataType.Int, tipoErrore));

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Clear();
            sqlQuery.AppendFormat("INSERT INTO {0} (CodCespite, Messaggio, TipoErrore) ", mEsitoNegativo.Slave.TableName);
            sqlQuery.Append("VALUES (@CodCespite, @MessaggioSlave, @TipoErrore) ");
            db.ExecuteCommand(sqlQuery.ToString(), dataParameters);
        }
        /// <summary>
        /// Appends one master heading to the negative outcome table. The key may be an asset code,
        /// a category or a label.
        /// </summary>
        private void AggiornaEsitoNegativoMasterListaControllo(string cespite, string erroreMaster)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            dataParameters.Add(new DataParameter("@MessaggioMaster", DataType.String, erroreMaster));

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Clear();
            sqlQuery.AppendFormat("INSERT INTO {0} (CodCespite, Messaggio) ", mEsitoNegativo.Master.TableName);
            sqlQuery.Append("VALUES (@CodCespite, @MessaggioMaster) ");
            db.ExecuteCommand(sqlQuery.ToString(), dataParameters);
        }

        /// <summary>
        /// Zero ids record an outcome that is linked to no saved document.
        /// </summary>
        private void AggiornaEsitoPositivo(DateTime dataRegistrazione, string testo)
        {
            AggiornaEsitoPositivo(dataRegistrazione, testo, 0, 0);
        }

        private void AggiornaEsitoPositivo(DateTime dataRegistrazione, string testo, int idMovCespite, int idPrimaNota)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@DataReg", DataType.Date, dataRegistrazione));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, testo));
            dataParameters.Add(new DataParameter("@IdMovCespite", DataType.Int, idMovCespite));
            dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, idPrimaNota));

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.AppendFormat("INSERT INTO {0} ", mContabilizzate.TableName);
            sqlQuery.Append("(DataReg, Descrizione, IdMovCespite, IdDoc) ");
            sqlQuery.Append("VALUES (@DataReg, @Descrizione, @IdMovCespite, @IdDoc) ");
            db.ExecuteCommand(sqlQuery.ToString(), dataParameters);

        }
        /// <summary>
        /// Drops the outcome tables referenced by the entity's RigheMovimentiCreati and
        /// EsitoNegativo, skipping those that are null.
        /// </summary>
        private void CancellaTblTemporanee()
        {
            if (Entity.RigheMovimentiCreati != null)
                DropTempTable(Entity.RigheMovimentiCreati);
            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }
        }

        /// <summary>
        /// Loads the quotas by calling the "CSPQuoteFiscaliCivilistiche" procedure into a temp
        /// table, passing the year, the interim flag, and the competence date when a period is set
        /// or the null date otherwise. An empty table adds an error and leaves RigheQuote as it
        /// was, which may stay null. The table is added to the result either way.
        /// </summary>
        private void RecuperaQuotePerSimulazione(ResultEntity result)
        {
            DataParameters dParams = new DataParameters();
            dParams.Add(new DataParameter("Esercizio", DataType.Int, Entity.Esercizio));
            dParams.Add(new DataParameter("Infrannuali", DataType.Int, Entity.Infrannuali));
            dParams.Add(new DataParameter("DataElaborazioneInfra", DataType.Date, Entity.Periodo != 0 ? Entity.DataCompetenza : DBHelper.NullDateValue));
            TempTable tempTable = CreateTempTableSP<RigaQuoteContabilizzazione>("RigheQuote", "CSPQuoteFiscaliCivilistiche", dParams);
            if (tempTable.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono quote per l'esercizio corrente", -1, MessageType.Error));
            }
            else
            {
                Entity.RigheQuote = tempTable;
            }
            result.Data.Add(tempTable);
        }

        /// <summary>
        /// Chooses the default analytic causale. The property's commessa default is taken if it is
        /// cost-type. Otherwise, if still empty, the company's commessa default is taken if it is
        /// cost-type. A revenue-type default is never assigned.
        /// </summary>
        private void ImpostaDefaultAnalitica(ProprietaDocumentoContabile proprieta)
        {
            Entity.ParametriAziendaAnaliticaEDI = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            if (!string.IsNullOrWhiteSpace(proprieta.CausaleAnaliticaComDefault))
            {
                CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, proprieta.CausaleAnaliticaComDefault);
                if (causale.TipoRipartizione == TipoRipartoAnalitico.Costo)
                {
                    Entity.CodCausaleAnaliticaCosti = proprieta.CausaleAnaliticaComDefault;
                }
            }
            if (string.IsNullOrEmpty(Entity.CodCausaleAnaliticaCosti) && !string.IsNullOrEmpty(Entity.ParametriAziendaAnaliticaEDI.CodCausaleComDefault))
            {
                CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.ParametriAziendaAnaliticaEDI.CodCausaleComDefault);
                if (causale.TipoRipartizione == TipoRipartoAnalitico.Costo)
                {
                    Entity.CodCausaleAnaliticaCosti = Entity.ParametriAziendaAnaliticaEDI.CodCausaleComDefault;
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Posting parameters for one category or asset: the quota and fund accounts, with the
        /// analytic flags, sections and codes for the quota side and for the fund (Fdo) side.
        /// SetParametri builds them from a quota row.
        /// </summary>
        private class ParametriGenerazioneRegistrazioneContabile
        {
            public bool GeneraMovimentoCom { get; set; }
            public bool GeneraMovimentoComFdo { get; set; }
            public bool GeneraMovimentoCdc { get; set; }
            public bool GeneraMovimentoCdcFdo { get; set; }
            public string Categoria { get; set; }
            public string ContoQuota { get; set; }
            public string ContoFondo { get; set; }
            public SezioneBilancio SezioneContabile { get; set; }
            public string CentroDiCosto { get; set; }
            public string Sottocentro { get; set; }
            public string ModelloRiparto { get; set; }
            public string ContoAnaliticoCdc { get; set; }
            public string Commessa { get; set; }
            public string Sottocommessa { get; set; }
            public string ContoAnaliticoCom { get; set; }
            public SezioneBilancio SezioneContabileFdo { get; set; }
            public string ModelloRipartoFdo { get; set; }
            public string ContoAnaliticoCdcFdo { get; set; }
            public string ContoAnaliticoComFdo { get; set; }
            public CausaleMovimentoAnalitico CausaleAnalitica { get; set; }
        }
    }
}
