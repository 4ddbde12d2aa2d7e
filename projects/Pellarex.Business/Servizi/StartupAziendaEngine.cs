/*
 * Copies chosen data sets from a source company database into the current one, as a wizard. The
 * source is resolved from Entity.DBSource and the tenant, and each data set is a row of
 * STDImportazioneDatiAzienda carrying its own constraint, import and post-import scripts. Reading
 * the wizard refills the list of available sources and loads the company header from the current
 * STDParametriAzienda. Leaving Filtri builds the Selezioni temp table, leaving Selezione runs
 * Esito as a dry run that rolls back, and ListaControllo or the last state run it with a commit.
 * Esito records each outcome in the EsitoPositivo and EsitoNegativo temp tables, and mDivisaBase,
 * mMaskConto and mPdc carry values between its steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    public class StartupAziendaEngine : WizardEngineBase
    {
        /// <summary>
        /// Base currency code read from the current database at the start of Esito and written back
        /// by UpdateParametriAzienda. The parameters row therefore keeps its pre-import currency
        /// even when a PARAMETRI AZIENDA copy replaced that row.
        /// </summary>
        private string mDivisaBase;
        /// <summary>
        /// Account mask read with mDivisaBase at the start of Esito; it is written back at the end
        /// unless mPdc is true.
        /// </summary>
        private string mMaskConto;
        /// <summary>
        /// Set true when a PIANO DEI CONTI selection starts emptying its targets. It is reset when
        /// that selection is rolled back to its savepoint and after UpdateParametriAzienda. While
        /// true, the mask written back is Entity.MaskConto instead of mMaskConto.
        /// </summary>
        private bool mPdc;

        /// <summary>
        /// Protected, so only derived classes call it directly; it only forwards the item name to
        /// the base engine.
        /// </summary>
        protected StartupAziendaEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// A direct cast, so an mEntity of any other type throws InvalidCastException on first use.
        /// </summary>
        protected StartupAziendaEntity Entity => (StartupAziendaEntity)this.mEntity;

        /// <summary>
        /// base.Read runs first. The two helpers then rebuild the source list and overwrite the
        /// header fields on Entity with the current database's values.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            CaricaDBSources();
            ImpostaParametriPrincipali();
            return Entity;
        }

        /// <summary>
        /// As in Read, the header fields loaded from the template are overwritten with the current
        /// database's parameters after the base call.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            CaricaDBSources();
            ImpostaParametriPrincipali();
            return Entity;
        }

        /// <summary>
        /// Reads the mask from the source database before looking at the entity. It fails with a
        /// message when Entity.MaskConto is empty, or when it differs from the source's first row,
        /// e.g. entity mask "A" against source mask "B". A source table with no rows makes Rows[0]
        /// throw.
        /// </summary>
        private bool CheckMaskConto(MessageList messageList)
        {
            DataTable aziendaPartenza = new DataTable();
            GetExternalDataDB().ExecuteRead(aziendaPartenza, "SELECT MaskConto FROM STDParametriAzienda");
            if (string.IsNullOrEmpty(Entity.MaskConto))
            {
                messageList.Add(new MessageItem("Mask Conto mancante", -1));
                return false;
            }
            if (Entity.MaskConto != DataTableHelper.GetField<string>(aziendaPartenza.Rows[0], "MaskConto"))
            {
                messageList.Add(new MessageItem("L'azienda di partenza ha un Mask Conto diverso", -1));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first state needs no work and returns an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// The state being left picks the step. Filtri builds the selection table, Selezione runs
        /// the import as a check that is rolled back, and ListaControllo runs it with a commit. Any
        /// other state returns an empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            var result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    EseguiRefresh(result);
                    break;
                case "Selezione":
                    Esito(result, true);
                    break;
                case "ListaControllo":
                    Esito(result, false);
                    break;
            }
            return result;
        }

        /// <summary>
        /// The base result is not returned. Only "GetMaskConto" adds data, the source database's
        /// mask under the key MaskConto, and any other name yields an empty result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            base.Action(actionName);
            if (actionName == "GetMaskConto")
            {
                DataDB db = GetExternalDataDB();
                DataTable t = new DataTable();
                string sql = "SELECT MaskConto FROM STDParametriAzienda";
                db.ExecuteRead(t, sql);
                result.Data.Add("MaskConto", DataTableHelper.GetField<string>(t.Rows[0], "MaskConto"));
            }
            return result;
        }

        /// <summary>
        /// Runs every selected data set inside one transaction on the current database. When
        /// listaControllo is true, all changes are rolled back after the outcomes are recorded. The
        /// first call creates the outcome temp tables and later calls only empty them.
        /// </summary>
        private void Esito(ResultEntity result, bool listaControllo)
        {
            if (Entity.EsitoNegativo == null)
            {
                Entity.EsitoPositivo = CreaTabelleEsitoPositivo();
                Entity.EsitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito();
            }
            DataDB db = DataDBFactory.DBCreate();
            // Selected rows come from the Selezioni temp table built at Filtri, read before the
            // transaction opens.
            var listaRisultato = db.ExecuteRead<List<RigaSelezioneStartupAzienda>>("SELECT * FROM " + Entity.Selezioni.TableName + " WHERE IsSelected = 1");
            DataDB dbExt = GetExternalDataDB();
            // Starts as an empty row, so the exception handler has a row to record even if the
            // failure comes before the loop, e.g. in LeggiDivisaMaskConto.
            RigaSelezioneStartupAzienda rigaCorrente = new RigaSelezioneStartupAzienda();
            db.Open();
            db.BeginTransaction();
            try
            {
                // Read inside the transaction but before any selection can delete
                // STDParametriAzienda, so the values reflect the database as it was.
                LeggiDivisaMaskConto(db);
                foreach (RigaSelezioneStartupAzienda funzionalita in listaRisultato)
                {
                    bool erroreColonnaMancante = false;
                    rigaCorrente = funzionalita;
                    MessageList messageList = new MessageList();
                    // A failing mask check for the plan of accounts stops the whole run.
                    // Everything is rolled back, later selections are skipped,
                    // UpdateParametriAzienda does not run, and the finally block still adds the
                    // outcome tables.
                    if (funzionalita.Descrizione.ToUpper() == "PIANO DEI CONTI" && !CheckMaskConto(messageList))
                    {
                        RiempiTabelleEsitoNegativoPreImportazione(funzionalita, messageList);
                        db.RollbackTransaction();
                        db.Close();
                        return;
                    }
                    // CheckQueryVincolo fills messageList. When it returns false, nothing is
                    // copied and the messages are recorded as a pre-import failure.
                    if (CheckQueryVincolo(funzionalita.QueryVincolo, messageList))
                    {
                        // Some selections clear their target tables first, so the emptiness check
                        // below passes for them. For the others, a non-empty target blocks the
                        // copy.
                        // A selection that ends blocked is undone back to this point.
                        db.ExecuteCommand("SAVE TRANSACTION StartupSelezione");
                        // Runs after the savepoint, so the deletes it makes are undone if this
                        // selection ends blocked.
                        SvuotaTabelleDestinazione(db, funzionalita);
                        DataTable destinazione = new DataTable();
                        List<string> queryImportazione = GetScriptList(funzionalita.QueryImportazione);
                        List<string> colonneMancanti = new List<string>();
                        foreach (string query in queryImportazione)
                        {
                            // Each script is checked against the current database just before it
                            // is copied. A non-empty target stops the remaining scripts of this
                            // selection.
                            if (CheckTabellaVuota(funzionalita.Descrizione, query, messageList))
                            {
                                DataTable sorgente = new DataTable();
                                // The source rows come from the external database. The same query
                                // on the current database gives a table whose columns decide what
                                // can be filled, and which ExecuteUpdate later writes.
                                dbExt.ExecuteRead(sorgente, query);
                                destinazione = new DataTable();
                                db.ExecuteRead(destinazione, query);
                                foreach (DataRow rigaSorgente in sorgente.Rows)
                                {
                                    DataRow nuovaRiga = destinazione.NewRow();
                                    for (int i = 0; i < sorgente.Columns.Count; i++)
                                    {
                                        string nomeColonna = sorgente.Columns[i].ColumnName;
                                        // Audit columns are never copied from the source. When the
                                        // target has them, they get the current user, the
                                        // application date or 0. When it lacks them, they count as
                                        // missing like any other column.
                                        if (nomeColonna.ToUpper() == "UTENTE" || nomeColonna.ToUpper() == "ULTIMAMODIFICA" || nomeColonna.ToUpper() == "IDMEMONOTE"
                                            || nomeColonna.ToUpper() == "UTENTEINSERIMENTO" || nomeColonna.ToUpper() == "DATAINSERIMENTO")
                                        {
                                            if (destinazione.Columns.Contains(nomeColonna))
                                            {
                                                GestisciCampoEstro(nomeColonna.ToUpper(), nuovaRiga);
                                            }
                                            else
                                            {
                                                // Missing names are collected from the first failing
                                                // row only, since the row loop stops after it.
                                                colonneMancanti.Add(nomeColonna);
                                                erroreColonnaMancante = true;
                                            }
                                        }
                                        else if (destinazione.Columns.Contains(nomeColonna))
                                        {
                                            nuovaRiga[nomeColonna] = rigaSorgente[nomeColonna];
                                        }
                                        else
                                        {
                                            colonneMancanti.Add(nomeColonna);
                                            erroreColonnaMancante = true;
                                        }
                                    }
                                    // A row with any missing column is not added and ends the row
                                    // loop. The failure is recorded once per selection, since the
                                    // script loop also stops.
                                    if (!erroreColonnaMancante)
                                    {
                                        destinazione.Rows.Add(nuovaRiga);
                                    }
                                    else
                                    {
                                        RiempiTabelleEsitoNegativoColonnaMancante(funzionalita, colonneMancanti);
                                        break;
                                    }
                                }
                                // For DIVISE the target may already hold rows, so STDDivise is
                                // emptied and written only when no column was missing. For other
                                // selections the write runs anyway, and the savepoint rollback
                                // below undoes it after a missing column.
                                if (funzionalita.Descrizione.ToUpper() == "DIVISE")
                                {
                                    if (colonneMancanti.Count == 0)
                                    {
                                        SvuotaTabellaDivise(db);
                                        db.ExecuteUpdate(destinazione, query);
                                    }
                                }
                                else
                                {
                                    db.ExecuteUpdate(destinazione, query);
                                }
                            }
                            else
                            {
                                // Records the non-empty target message and skips the rest of this
                                // selection's scripts.
                                RiempiTabelleEsitoNegativoPreImportazione(funzionalita, messageList);
                                break;
                            }
                            if (erroreColonnaMancante)
                            {
                                break;
                            }
                        }
                        // A blocked selection is undone back to its savepoint, including the
                        // target deletes. For the plan of accounts, mPdc returns to false so the
                        // original mask is written back.
                        if (erroreColonnaMancante || messageList.Count > 0)
                        {
                            db.ExecuteCommand("ROLLBACK TRANSACTION StartupSelezione");
                            if (funzionalita.Descrizione.ToUpper() == "PIANO DEI CONTI")
                            {
                                mPdc = false;
                            }
                        }
                        // Post-import scripts run whenever no column was missing, even if messages
                        // were collected. A positive outcome is written only when there are no
                        // messages. NrElementi is the row count of the last script's table, e.g.
                        // scripts returning 10 and then 3 rows report 3.
                        if (!erroreColonnaMancante)
                        {
                            if (!string.IsNullOrWhiteSpace(funzionalita.QueryPostImportazione))
                            {
                                List<string> queryPostImportazione = GetScriptList(funzionalita.QueryPostImportazione);
                                foreach (string queryPost in queryPostImportazione)
                                {
                                    db.ExecuteCommand(queryPost);
                                }
                            }
                            if (messageList.Count == 0)
                            {
                                RiempiTabellaEsitoPositivo(funzionalita, destinazione.Rows.Count);
                            }
                        }
                    }
                    else
                    {
                        RiempiTabelleEsitoNegativoPreImportazione(funzionalita, messageList);
                    }
                }
                // After all selections, the header fields from the entity are written to the
                // parameters table and the cached parameters are dropped. Only then is the
                // transaction either rolled back for a check run or committed.
                UpdateParametriAzienda(db);
                ClearEDICache("ParametriAzienda");
                if (listaControllo)
                {
                    db.RollbackTransaction();
                }
                else
                {
                    db.CommitTransaction();
                }
                db.Close();
            }
            catch (Exception ex)
            {
                // Any exception rolls back every selection of the run and records the error
                // against the selection being processed. The return still passes through finally.
                db.RollbackTransaction();
                db.Close();
                RiempiTabelleEsitoNegativoEccezione(rigaCorrente, ex);
                return;
            }
            finally
            {
                // Runs on normal completion, on the early mask-check return and after an
                // exception, so the result always carries both outcome tables.
                Refresh(Entity.EsitoPositivo);
                Refresh(Entity.EsitoNegativo);
                result.Data.Add(Entity.EsitoPositivo);
                result.Data.Add(Entity.EsitoNegativo);
            }
        }

        /// <summary>
        /// Takes the first parameters row of the current database; an empty table makes Rows[0]
        /// throw.
        /// </summary>
        private void LeggiDivisaMaskConto(DataDB db)
        {
            DataTable dt = new DataTable(); ;
            db.ExecuteRead(dt, "SELECT CodDivisaBase, MaskConto FROM STDParametriAzienda");
            mDivisaBase = DataTableHelper.GetField<string>(dt.Rows[0], "CodDivisaBase");
            mMaskConto = DataTableHelper.GetField<string>(dt.Rows[0], "MaskConto");
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so it sets every row of STDParametriAzienda. With a
        /// start mask M1 and an entity mask M2, M2 is written when the plan of accounts was copied,
        /// and M1 otherwise.
        /// </summary>
        private void UpdateParametriAzienda(DataDB db)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("RagioneSociale", DataType.String, Entity.RagioneSociale));
            parameters.Add(new DataParameter("RagioneSociale2", DataType.String, Entity.RagioneSociale2));
            parameters.Add(new DataParameter("PartitaIva", DataType.String, Entity.PartitaIva));
            parameters.Add(new DataParameter("CodiceFiscale", DataType.String, Entity.CodiceFiscale));
            parameters.Add(new DataParameter("Indirizzo", DataType.String, Entity.Indirizzo));
            parameters.Add(new DataParameter("Citta", DataType.String, Entity.Citta));
            parameters.Add(new DataParameter("Provincia", DataType.String, Entity.Provincia));
            parameters.Add(new DataParameter("MaskConto", DataType.String, mPdc ? Entity.MaskConto : mMaskConto));
            parameters.Add(new DataParameter("CodDivisaBase", DataType.String, mDivisaBase));

            string sql = @"UPDATE STDParametriAzienda
                                    SET RagioneSociale = @RagioneSociale,
                                        RagioneSociale2 = @RagioneSociale2,
	                                    PartitaIva = @PartitaIva,
	                                    CodiceFiscale = @CodiceFiscale,
	                                    Indirizzo = @Indirizzo,
	                                    Citta = @Citta,
	                                    Provincia = @Provincia,
	                                    MaskConto = @MaskConto,
                                        CodDivisaBase = @CodDivisaBase";

            db.ExecuteCommand(sql, parameters);
            // Reset so the next run starts with the starting mask as the default.
            mPdc = false;
        }

        /// <summary>
        /// Matches descriptions in upper case, so letter case in the data set name does not matter.
        /// PIANO DEI CONTI deletes nothing here and only sets mPdc. Any unlisted description
        /// deletes nothing, so its targets must already be empty to pass CheckTabellaVuota.
        /// </summary>
        private void SvuotaTabelleDestinazione(Pellarex.EstroAF.DataDB db, RigaSelezioneStartupAzienda funzionalita)
        {
            if (funzionalita.Descrizione.ToUpper() == "PIANO DEI CONTI")
            {
                mPdc = true;
            }
            if (funzionalita.Descrizione.ToUpper() == "PARAMETRI AZIENDA")
            {
                db.ExecuteCommand("DELETE STDParametriAzienda");
                db.ExecuteCommand("DELETE STDParametriAziendaExt");
            }
            if (funzionalita.Descrizione.ToUpper() == "CATEGORIE CESPITI")
            {
                db.ExecuteCommand("DELETE CSPCategorieCespiti");
            }
            if (funzionalita.Descrizione.ToUpper() == "MODELLI MAIL")
            {
                db.ExecuteCommand("DELETE SysMailTemplate");
            }
            if (funzionalita.Descrizione.ToUpper() == "SCHEMI IMPORTAZIONE")
            {
                db.ExecuteCommand("DELETE STDSchemiImportazioneFileTeste");
                db.ExecuteCommand("DELETE STDSchemiImportazioneFileRighe");
            }
            if (funzionalita.Descrizione.ToUpper() == "LINGUE")
            {
                db.ExecuteCommand("DELETE STDLingue");
            }
            if (funzionalita.Descrizione.ToUpper() == "NAZIONI")
            {
                db.ExecuteCommand("DELETE STDNazioni");
            }
            if (funzionalita.Descrizione.ToUpper() == "NUMERAZIONI")
            {
                db.ExecuteCommand("DELETE MAGNumerazioniMov");
            }
        }

        /// <summary>
        /// Called only for DIVISE, after every row mapped with no missing column.
        /// </summary>
        private void SvuotaTabellaDivise(DataDB db)
        {
            db.ExecuteCommand("DELETE STDDivise");
        }

        /// <summary>
        /// Probes the current database with a one-row version of the import script. DIVISE always
        /// passes.
        /// </summary>
        private bool CheckTabellaVuota(string descrizioneFunzionalita, string script, MessageList messageList)
        {
            DataDB dbDest = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            // "SELECT DISTINCT" first becomes "SELECT  ", then every "SELECT " gains TOP 1,
            // subqueries included. For example "SELECT DISTINCT Cod FROM X" becomes "SELECT TOP 1
            // Cod FROM X". Replace here is case-sensitive, so a lower-case "select" is left as is
            // and the full query runs.
            string query = script.Replace("SELECT DISTINCT", "SELECT ").Replace("SELECT ", "SELECT TOP 1 ");
            dbDest.ExecuteRead(dt, query);
            if (dt.Rows.Count > 0 && descrizioneFunzionalita.ToUpper() != "DIVISE")
            {
                messageList.Add(new MessageItem("Una tabella di destinazione relativa a " + descrizioneFunzionalita + " non è vuota", -1));
                return false;
            }
            return true;
        }

        private List<string> GetScriptList(string queryImportazione)
        {
            // Line breaks and tabs become spaces, then the text is split on " GO " and ";", with
            // empty pieces dropped. For example "SELECT a FROM T1\nGO\nSELECT b FROM T2;" gives
            // "SELECT a FROM T1" and "SELECT b FROM T2". A GO without spaces on both sides is not
            // a separator, and pieces holding only spaces are kept.
            return queryImportazione.Replace("\n", " ").Replace("\t", " ").Replace("\r", " ").Split(new string[] { " GO ", ";" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Empties the source list table, then inserts one row per database source configured for
        /// the tenant. IdTenant must be present in the user context as an int for the cast to
        /// succeed.
        /// </summary>
        private void CaricaDBSources()
        {
            DataDB db = DataDBFactory.DBCreate();
            string deleteSql = @"DELETE STDImportazioneDatiAziendaDBSources";
            string sql = @"INSERT INTO STDImportazioneDatiAziendaDBSources (DBSource, Descrizione) VALUES(@DBSource, @Descrizione)";
            DataParameters pars = new DataParameters();
            var dbSources = AppConfig.GetDBSources((int)UserContext.Current.GetData("IdTenant"));

            db.ExecuteCommand(deleteSql, pars);

            foreach (DatabaseInfo di in dbSources)
            {
                pars = new DataParameters();
                pars.Add(new DataParameter("DBSource", DataType.String, di.DBSource));
                pars.Add(new DataParameter("Descrizione", DataType.String, di.Description));

                db.ExecuteCommand(sql, pars);
            }
        }

        /// <summary>
        /// Loads the header fields from the current database's first parameters row.
        /// AbilitaMaskConto is true only when no plan-of-accounts record exists yet.
        /// </summary>
        private void ImpostaParametriPrincipali()
        {
            DataTable dt = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            string sql = @"SELECT * FROM STDParametriAzienda";
            db.ExecuteRead(dt, sql);
            Entity.RagioneSociale = DataTableHelper.GetField<string>(dt.Rows[0], "RagioneSociale");
            Entity.RagioneSociale2 = DataTableHelper.GetField<string>(dt.Rows[0], "RagioneSociale2");
            Entity.CodiceFiscale = DataTableHelper.GetField<string>(dt.Rows[0], "CodiceFiscale");
            Entity.PartitaIva = DataTableHelper.GetField<string>(dt.Rows[0], "PartitaIva");
            Entity.Indirizzo = DataTableHelper.GetField<string>(dt.Rows[0], "Indirizzo");
            Entity.Citta = DataTableHelper.GetField<string>(dt.Rows[0], "Citta");
            Entity.Provincia = DataTableHelper.GetField<string>(dt.Rows[0], "Provincia");
            ContabilitaDataLayer context = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            Entity.AbilitaMaskConto = context.EsisteRecordPianoDeiConti() == false;
        }

        /// <summary>
        /// Writes one master row and one detail row carrying the exception message. The detail
        /// insert reuses the master parameters with the two extra values added.
        /// </summary>
        private void RiempiTabelleEsitoNegativoEccezione(RigaSelezioneStartupAzienda funzionalita, Exception ex)
        {
            string tipoErrore = "Errore non gestito";
            StringBuilder sql = new StringBuilder();
            DataParameters pars = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            pars.Add(new DataParameter("IdFunzionalita", DataType.Int, funzionalita.IdFunzionalita));
            pars.Add(new DataParameter("Descrizione", DataType.String, funzionalita.Descrizione));
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", Entity.EsitoNegativo.Master.TableName);
            sql.Append("(IdFunzionalita, Descrizione) ");
            sql.Append("VALUES (@IdFunzionalita, @Descrizione)");
            db.ExecuteCommand(sql.ToString(), pars);

            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", Entity.EsitoNegativo.Slave.TableName);
            sql.Append("(IdFunzionalita, TipoErrore, Messaggio) ");
            sql.Append("VALUES (@IdFunzionalita, @TipoErrore, @Messaggio)");
            pars.Add(new DataParameter("TipoErrore", DataType.String, tipoErrore));
            pars.Add(new DataParameter("Messaggio", DataType.String, ex.Message));
            db.ExecuteCommand(sql.ToString(), pars);
        }

        /// <summary>
        /// Writes one master row, then one detail row per missing column. Each detail row names the
        /// current database's DBSource, since the column is missing on the target side.
        /// </summary>
        private void RiempiTabelleEsitoNegativoColonnaMancante(RigaSelezioneStartupAzienda funzionalita, List<string> colonneMancanti)
        {
            string tipoErrore = "Colonna mancante";
            string messaggio = "";
            StringBuilder sql = new StringBuilder();
            DataParameters pars = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            pars.Add(new DataParameter("IdFunzionalita", DataType.Int, funzionalita.IdFunzionalita));
            pars.Add(new DataParameter("Descrizione", DataType.String, funzionalita.Descrizione));
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", Entity.EsitoNegativo.Master.TableName);
            sql.Append("(IdFunzionalita, Descrizione) ");
            sql.Append("VALUES (@IdFunzionalita, @Descrizione)");
            db.ExecuteCommand(sql.ToString(), pars);

            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", Entity.EsitoNegativo.Slave.TableName);
            sql.Append("(IdFunzionalita, TipoErrore, Messaggio) ");
            sql.Append("VALUES (@IdFunzionalita, @TipoErrore, @Messaggio)");
            foreach (string colonnaMancante in colonneMancanti)
            {
                messaggio = "La colonna " + colonnaMancante + " non è presente su " + UserContext.Current.DatabaseInfo.DBSource;
                pars = new DataParameters();
                pars.Add(new DataParameter("IdFunzionalita", DataType.Int, funzionalita.IdFunzionalita));
                pars.Add(new DataParameter("TipoErrore", DataType.String, tipoErrore));
                pars.Add(new DataParameter("Messaggio", DataType.String, messaggio));
                db.ExecuteCommand(sql.ToString(), pars);
            }
        }

        /// <summary>
        /// Writes one master row, then one detail row per message, so an empty list leaves a master
        /// row with no details.
        /// </summary>
        private void RiempiTabelleEsitoNegativoPreImportazione(RigaSelezioneStartupAzienda funzionalita, MessageList messageList)
        {
            string tipoErrore = "Vincolo/Pre-importazione";
            StringBuilder sql = new StringBuilder();
            DataParameters pars = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            pars.Add(new DataParameter("IdFunzionalita", DataType.Int, funzionalita.IdFunzionalita));
            pars.Add(new DataParameter("Descrizione", DataType.String, funzionalita.Descrizione));
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", Entity.EsitoNegativo.Master.TableName);
            sql.Append("(IdFunzionalita, Descrizione) ");
            sql.Append("VALUES (@IdFunzionalita, @Descrizione)");
            db.ExecuteCommand(sql.ToString(), pars);

            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", Entity.EsitoNegativo.Slave.TableName);
            sql.Append("(IdFunzionalita, TipoErrore, Messaggio) ");
            sql.Append("VALUES (@IdFunzionalita, @TipoErrore, @Messaggio)");
            foreach (MessageItem msgItem in messageList)
            {
                pars = new DataParameters();
                pars.Add(new DataParameter("IdFunzionalita", DataType.Int, funzionalita.IdFunzionalita));
                pars.Add(new DataParameter("TipoErrore", DataType.String, tipoErrore));
                pars.Add(new DataParameter("Messaggio", DataType.String, msgItem.Text));
                db.ExecuteCommand(sql.ToString(), pars);
            }
        }

        /// <summary>
        /// count is the row count passed by Esito, not a count taken from the target table.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(RigaSelezioneStartupAzienda funzionalita, int count)
        {
            StringBuilder sql = new StringBuilder();
            DataParameters pars = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            pars.Add(new DataParameter("IdFunzionalita", DataType.Int, funzionalita.IdFunzionalita));
            pars.Add(new DataParameter("Descrizione", DataType.String, funzionalita.Descrizione));
            pars.Add(new DataParameter("NrElementi", DataType.Int, count));
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", Entity.EsitoPositivo.TableName);
            sql.Append("(IdFunzionalita, Descrizione, NrElementi) ");
            sql.Append("VALUES (@IdFunzionalita, @Descrizione, @NrElementi)");
            db.ExecuteCommand(sql.ToString(), pars);
        }

        /// <summary>
        /// Deletes rows but keeps the temp tables. Master and Slave are read without a null check
        /// once EsitoNegativo exists.
        /// </summary>
        private void SvuotaTabelleEsito()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            if (Entity.EsitoPositivo != null && (!string.IsNullOrWhiteSpace(Entity.EsitoPositivo.TableName)))
            {
                sql.Clear();
                sql.AppendFormat("DELETE FROM {0} ", Entity.EsitoPositivo.TableName);
                db.ExecuteCommand(sql.ToString());
            }
            if (Entity.EsitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Master.TableName))
                {
                    sql.Clear();
                    sql.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Master.TableName);
                    db.ExecuteCommand(sql.ToString());
                }
                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Slave.TableName))
                {
                    sql.Clear();
                    sql.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Slave.TableName);
                    db.ExecuteCommand(sql.ToString());
                }
            }
        }

        private TempTable CreaTabelleEsitoPositivo()
        {
            StringBuilder sql = new StringBuilder();
            sql.Clear();
            // SELECT ... INTO with WHERE 0 = 1 creates the table shape with no rows; Descrizione
            // holds up to 50 characters.
            sql.Append("SELECT CAST(0 As Integer) AS IdFunzionalita, CAST('' AS  Varchar(50)) AS Descrizione, CAST(0 AS INT) AS NrElementi ");
            sql.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            return CreateTempTable<RigaEsitoStartupAzienda>("EsitoPositivo", sql.ToString());
        }

        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder sql = new StringBuilder();
            sql.Clear();
            sql.Append("SELECT CAST(0 As Integer) AS IdFunzionalita, CAST('' AS  Varchar(50)) AS Descrizione ");
            // Master and detail tables are linked on IdFunzionalita, and Messaggio holds up to 255
            // characters.
            sql.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            StringBuilder sql1n = new StringBuilder();
            sql1n.AppendFormat("SELECT CAST(0 As Integer) AS IdFunzionalita, CAST('' As Varchar(50)) AS TipoErrore, CAST('' As Varchar(255)) AS Messaggio ", new object[0]);
            sql1n.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            PropertyRelation pr = new PropertyRelation("IdFunzionalita", "IdFunzionalita", DataType.Int);
            return CreateTempTable1N<RigaEsitoStartupAzienda, RigaErroreEsitoNegativoStartupAzienda>("EsitoNegativo", sql.ToString(), null, sql1n.ToString(), null, pr, false);
        }

        /// <summary>
        /// Qui creo una lista di errori utilizzando la query sul vincolo, che restituisce una colonna Errore per ogni problema trovato
        /// </summary>
        private bool CheckQueryVincolo(string queryVincolo, MessageList messageList)
        {
            // An empty or blank constraint query passes. Otherwise it runs on the current
            // database, and each returned row adds its Errore value as a message, e.g. two rows
            // give two messages and false.
            if (string.IsNullOrWhiteSpace(queryVincolo))
            {
                return true;
            }
            DataDB dbSource = (DataDB)DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            dbSource.ExecuteRead(dt, queryVincolo);
            foreach (DataRow riga in dt.Rows)
            {
                messageList.Add(new MessageItem(DataTableHelper.GetField<string>(riga, "Errore"), -1));
            }
            return messageList.Count == 0;
        }

        /// <summary>
        /// campo arrives upper-cased. Users go into UTENTE and UTENTEINSERIMENTO, the application
        /// date into ULTIMAMODIFICA and DATAINSERIMENTO, and 0 into IDMEMONOTE.
        /// </summary>
        private void GestisciCampoEstro(string campo, DataRow drDestinazione)
        {
            switch (campo)
            {
                case "UTENTE":
                case "UTENTEINSERIMENTO":
                    drDestinazione[campo] = UserContext.Current.User;
                    break;
                case "ULTIMAMODIFICA":
                case "DATAINSERIMENTO":
                    drDestinazione[campo] = UserContext.Current.DataApplicazione;
                    break;
                case "IDMEMONOTE":
                    drDestinazione[campo] = 0;
                    break;
            }

        }

        private void EseguiRefresh(ResultEntity result)
        {
            // Copies every data set definition into the Selezioni temp table; Esito later reads
            // from it the rows with IsSelected = 1.
            string sql = "SELECT * INTO " + this.TempTablePlaceHolder + " FROM STDImportazioneDatiAzienda";
            TempTable tempTable = CreateTempTable<RigaSelezioneStartupAzienda>("Selezioni", sql);
            result.Data.Add(tempTable);
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        protected override ResultEntity ToLastState()
        {
            // The last state runs the full import with a commit without going through the check
            // run.
            ResultEntity result = new ResultEntity();
            Esito(result, false);
            return result;
        }

        /// <summary>
        /// No entity validation is done; the import's own checks produce its errors.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
        }

        private DataDB GetExternalDataDB()
        {
            // Each call builds a new handle for the source database chosen in Entity.DBSource
            // within the current tenant.
            return DataDBFactory.DBCreate(AppConfig.GetDBSource(Entity.DBSource, (int)UserContext.Current.GetData("IdTenant")));
        }
    }
}
