/*
 * Picks IVA register documents by date range, register type and party, then either records an IVA
 * maturation date on each one or changes or reopens maturations already recorded. The wizard moves
 * through the states Filtri, Selezione, Simulazione and ListaControllo. Refresh fills the
 * DocumentiDaModificare temp table from the filters, and PreparaDocumenti copies the selected rows
 * into DocumentiDaAggiornare. EseguiAggiornamento then checks each of those rows and either writes
 * to COGPrimeNoteRiferimenti or only records the outcome. Each step reads the table built by the
 * step before it, and stores its own table on the entity after dropping the previous copy.
 */
namespace Pellarex.Contabilita
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Factories;
    using Pellarex.EstroAF.Engines;


    /// <summary>
    /// Engine relativo ai wizard del cruscotto dell'iva per cassa
    /// </summary>
    public class CruscottoIvaPerCassaEngine : WizardEngineBase
    {
        #region Properties

        // Proprietà del tipo entity della struttura
        protected CruscottoIvaPerCassaEntity Entity
        {
            // The base entity is cast on every access, so mEntity must hold a
            // CruscottoIvaPerCassaEntity, or every member that uses Entity throws
            // InvalidCastException.
            get { return (CruscottoIvaPerCassaEntity)this.mEntity; }
        }

        #endregion

        #region Constructor

        protected CruscottoIvaPerCassaEngine(string itemName) : base(itemName) { }

        #endregion

        #region WizardEngineBase implementation

        /// <summary>
        /// Loads the entity, then sets the filter fields to their defaults and copies the company's
        /// split-payment flag and start date from the accounting parameters. The start date later
        /// drives the purchase-register split-payment condition in both document queries.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            // Runs after base.Read, so the defaults replace whatever the base read put into the
            // date, register and operation fields.
            this.SetDefaultValues();
            ParametriAziendaContabili parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            this.Entity.AziendaSoggettaSplitPayment = parametriAziendaContabili.AziendaSplitPayment;
            this.Entity.DataInizioSplitPayment = parametriAziendaContabili.DataInizioSplitPayment;
            return this.Entity;
        }

        //Controlli da effettuare in fondo alla struttura
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // The check depends on the current step and runs only for New or Modify. Other
            // operations and other states add no messages.
            switch (this.mEntity.CurrentState)
            {
                case "Filtri":
                    // On the filter step only the maturation date chosen by the user is checked. A
                    // null date passes, because ControllaDataIva ignores it.
                    if (operation == WizardOperation.Modify || operation == WizardOperation.New)
                        this.ControllaDataIva(messageList, this.Entity.DataMaturazioneIva);
                    break;
                case "Selezione":
                    if (operation == WizardOperation.Modify || operation == WizardOperation.New)
                        this.ControllaSelezionati(messageList);
                    break;
            }
        }

        // Arrivo ed uscita alla prima struttura
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        // Arrivo ed uscita all'ultima struttura
        protected override ResultEntity ToLastState()
        {
            // Jumping straight to the end always performs the real update, with listaControllo
            // false. From Filtri and Selezione it first rebuilds the earlier tables. From the
            // later states it reuses DocumentiDaAggiornare as it stands.
            ResultEntity result = new ResultEntity();
            switch (this.mEntity.CurrentState)
            {
                case "Filtri":
                    this.Refresh(result);
                    // An empty result or any other Refresh error stops here, so no document is
                    // marked or updated.
                    if (result.MessageList.HasErrors)
                        break;
                    // Effettua la selezione dei documenti e li inserisce nella tabella dei documenti da aggiornare a cui fanno riferimento le prossime 2 griglie
                    this.SelezionaDocumenti();
                    // SelezionaDocumenti has just marked every row, so the update table holds all
                    // the filtered documents. The result is then replaced, so the tables added by
                    // Refresh and PreparaDocumenti are not returned; only the outcome tables from
                    // EseguiAggiornamento are.
                    this.PreparaDocumenti(result);
                    // Qui pulisco la tabella dei documenti dl risultato dell'ultimo stato.
                    result = new ResultEntity();
                    // Esegue aggiornamento effettivo
                    this.EseguiAggiornamento(result, false);
                    break;
                case "Selezione":
                    // Rifaccio la preparazione dei documenti perchè l'utente potrebbe essere tornato indietro ed avere modificato la selezione 
                    // dalla prima struttura
                    this.PreparaDocumenti(result);
                    // Esegue aggiornamento effettivo
                    this.EseguiAggiornamento(result, false);
                    break;
                // From the simulation and control-list states the jump also commits the changes.
                // This differs from ToNextState, where leaving Simulazione only runs the checks.
                case "Simulazione":
                    this.EseguiAggiornamento(result, false);
                    break;
                case "ListaControllo":
                    this.EseguiAggiornamento(result, false);
                    break;
            }
            return result;
        }

        // Funzioni di cambiamento di stato
        protected override ResultEntity ToNextState()
        {
            // Each forward move builds what the next page shows. Filters produce the candidate
            // list, selection produces the rows to update, simulation produces a check-only
            // outcome, and the control list performs the update.
            ResultEntity result = new ResultEntity();
            switch (this.Entity.CurrentState)
            {
                case "Filtri":
                    this.Refresh(result);
                    break;

                case "Selezione":
                    this.PreparaDocumenti(result);
                    break;

                // Passing true checks every row and fills the outcome tables without writing to
                // COGPrimeNoteRiferimenti.
                case "Simulazione":
                    this.EseguiAggiornamento(result, true);
                    break;
                // This is the only forward step that writes to the accounting tables.
                case "ListaControllo":
                    this.EseguiAggiornamento(result, false);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Going back leaves every temp table in place. Moving forward again rebuilds them through
        /// Refresh or PreparaDocumenti.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        #endregion

        #region Metodi

        private void SetDefaultValues()
        {
            // The upper bound of the document date defaults to one year before the application
            // date. The lower bound is left unchanged, and when it is null the queries drop that
            // condition.
            this.Entity.AllaDataDocumento = UserContext.Current.DataApplicazione.AddYears(-1);
            this.Entity.TipoRegistroIva = TipoRegistro.Acquisti;
            this.Entity.TipoOperazione = TipologiaOperazione.Maturazione;
        }

        /// <summary>
        /// Needs DocumentiDaModificare to exist, so it only makes sense after Refresh has run. Any
        /// nonzero IsSelected value counts as selected.
        /// </summary>
        private void ControllaSelezionati(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            string sql = string.Format("SELECT COUNT(*) FROM {0} WHERE IsSelected <> {1} ", Entity.DocumentiDaModificare.TableName, (short)0);
            // COUNT(*) comes back as a SQL Server int, which this cast unboxes.
            if ((int)db.ExecuteScalar(sql, (DataParameters)null) == 0)
                messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Error));
        }

        /// <summary>
        /// Builds a new message list for each document. For Maturazione a missing maturation date
        /// is an error, and any date that is set is then checked against the IVA parameters and the
        /// liquidation for its period.
        /// </summary>
        private MessageList ControllaDati(RigaTemporaneoDocumenti riga)
        {
            MessageList result = new MessageList();

            if (this.Entity.TipoOperazione == TipologiaOperazione.Maturazione && DBHelper.IsNullDate(riga.DataMaturazioneIva))
                result.Add(new MessageItem("Occorre impostare la Data di Maturazione Iva", -1, MessageType.Error));

            // Controlla quel documento di riferimento..
            this.ControllaDataIva(result, riga.DataMaturazioneIva);

            return result;
        }

        /// <summary>
        /// Adds at most one error: either there are no IVA parameters for the date's year, or the
        /// liquidation for that year and month is marked definitive. A null date adds nothing.
        /// </summary>
        private void ControllaDataIva(MessageList messageList, DateTime dataIva)
        {
            if (!DBHelper.IsNullDate(dataIva))
            {
                // Se non ci sono i parametri iva annuali avvisa
                ParametriIva parametriIva = AlbeTorCommon.GetParametriIva(this.AlbeTor, dataIva);
                if (!parametriIva.IsValid)
                    messageList.Add(new MessageItem("Non sono stati definiti i Parametri Iva per l'anno {0}", -1, "DataMaturazioneIva", MessageType.Error, new string[] { dataIva.Year.ToString() }));
                else
                {
                    // The month is passed as the period. When the liquidation is quarterly, the
                    // message names the quarter containing that month instead of the month; for
                    // example, month 5 is reported through NomeTrimestre(5).
                    LiquidazioneIva liquidazioneIva = AlbeTorContabilita.GetLiquidazioneIva(this.AlbeTor, (short)dataIva.Year, (short)dataIva.Month, false);
                    if (liquidazioneIva.IsValid && liquidazioneIva.PeriodoDefinitivo)
                    {
                        string tipoPeriodo;
                        if (liquidazioneIva.Trimestrale)
                            tipoPeriodo = DateUtility.NomeTrimestre(dataIva.Month);
                        else
                            tipoPeriodo = DateUtility.NomeMeseLong(dataIva.Month);

                        messageList.Add(new MessageItem("La liquidazione Iva del periodo {0} {1} è definitiva", -1, "DataMaturazioneIva", MessageType.Error, new string[] { tipoPeriodo, dataIva.Year.ToString() }));
                    }
                }
            }
        }

        /// <summary>
        /// Si occupa di fare una query di select dei documenti soggetti a quanto impostato nel filtro.
        /// </summary>
        /// <param name="result">Risultato globale dello stato attualmente correnti, contenente l'esito</param>
        private void Refresh(ResultEntity result)
        {
            // Se ci sono dei documenti già in memoria vado a droppare la tabella temporanea.
            if (this.Entity.DocumentiDaModificare != null)
                this.DropTempTable(this.Entity.DocumentiDaModificare);

            // All five parameters are always sent, even though each query uses only those its
            // conditions need. The split-payment date is used only by the purchase queries, and
            // only when it is set.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@DallaDataDocumento", DataType.Date, this.Entity.DallaDataDocumento));
            parameters.Add(new DataParameter("@AllaDataDocumento", DataType.Date, this.Entity.AllaDataDocumento));
            parameters.Add(new DataParameter("@TipoRegistro", DataType.Int, this.Entity.TipoRegistroIva));
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, this.Entity.IdAnagrafica));
            parameters.Add(new DataParameter("@DataInizioSplitPayment", DataType.Date, this.Entity.DataInizioSplitPayment));

            //Gli passo un DataParameters pieno come terzo parametro per poter gestire le query sia con parametri ionfilaz che non.
            TempTable tempTbl = this.CreateTempTable<RigaTemporaneoDocumenti>("DocumentiDaModificare", this.GetSqlDocumentiDaModificare(), parameters);

            // Se il tipo operazione è chiusura provvedo ad aggiornare gli importi dei singoli documenti
            if (this.Entity.TipoOperazione == TipologiaOperazione.DocumentiApertiDaChiudere)
            {
                // Only for this operation type are the remaining amounts reduced by payments
                // already recorded and extra rows added for each payment reference. Rows that fall
                // in a definitive liquidation period are then removed. This order matters, because
                // the delete must also catch the rows inserted by AggiornaImportiDocumenti.
                AggiornaImportiDocumenti(tempTbl.TableName, parameters);
                EliminaRigheinPeriodoIvaLiquidato(tempTbl.TableName);
            }

            // The temp table is refreshed only after the extra updates and deletes, so the grid
            // and the IsEmpty check see the final rows.
            base.Refresh(tempTbl);

            // Se non ci sono documenti do il messaggio relativo nel risultato
            if (tempTbl.IsEmpty)
                result.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Error));

            // Aggiungo la lista dei documenti da modificare al risultato
            result.Data.Add(tempTbl);
            // Stored on the entity so that later steps (the selection count, SelezionaDocumenti
            // and PreparaDocumenti) can reach the table by name.
            this.Entity.DocumentiDaModificare = tempTbl;
            return;
        }

        /// <summary>
        /// Deletes every temp row whose DataIva year and month match a COGIvaLiquidazioni row with
        /// nonzero ValoriDefinitivi. Rows with a null DataIva never match.
        /// </summary>
        private void EliminaRigheinPeriodoIvaLiquidato(string nomeTabella)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            sql.AppendFormat("DELETE {0} ", nomeTabella);
            sql.Append("WHERE EXISTS (SELECT Anno, Periodo FROM COGIvaLiquidazioni I ");
            sql.AppendFormat("WHERE YEAR({0}.DataIva) = I.Anno ", nomeTabella);
            sql.AppendFormat("AND MONTH({0}.DataIva) = I.Periodo and I.ValoriDefinitivi <> 0) ", nomeTabella);

            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Works in two SQL statements on the temp table. The first lowers each document's taxable
        /// remainder by what other prime notes have already paid against it. The second appends one
        /// row per payment reference tied either to a collected or unpaid instalment closed through
        /// a distinta, or to an instalment linked back to an original one.
        /// </summary>
        private void AggiornaImportiDocumenti(string nomeTabella, DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            StringBuilder negativo = new StringBuilder();
            StringBuilder positivo = new StringBuilder();

            // Faccio un'aggiornamnto per tutti gli importi. Inizialmente erano tutti sulla prima riga, invece ora possono essere 
            // divisi in quante righe possibili.
            sql.Append("UPDATE T ");
            // The subquery's Imponibile is the amount paid minus the tax. Example:
            // ImponibileDaPagare 1000 and ImpostaDaPagare 220, with references paying 610
            // including 110 of tax, give Imponibile 500. ImponibileDaPagare becomes 500 and
            // TotaleDaPagare becomes 1000 - 500 + 220 = 720.
            sql.Append("SET T.ImponibileDaPagare = T.ImponibileDaPagare - Result.Imponibile, ");
            // SQL Server evaluates every SET expression against the row as it was before the
            // update, so this repeats the subtraction rather than reading the new
            // ImponibileDaPagare.
            sql.Append("T.TotaleDaPagare = T.ImponibileDaPagare - Result.Imponibile + T.ImpostaDaPagare ");
            sql.AppendFormat("FROM {0} T ", nomeTabella);

            sql.Append("INNER JOIN (SELECT IdLinkPrimaNota, ");
            sql.Append("(SUM(IsNull(COGPrimeNoteRiferimenti.ImportopagatoVB,0))- SUM(IsNull(COGPrimeNoteRiferimenti.ImpostaVB,0))) as Imponibile, ");
            sql.Append("(SUM(IsNull(COGPrimeNoteRiferimenti.ImpostaVB,0))) as Imposta, ");
            sql.Append("(SUM(IsNull(COGPrimeNoteRiferimenti.ImportopagatoVB,0))) as Totale ");
            sql.Append("FROM COGPrimeNoteRiferimenti ");
            // Rows where a note links to itself are maturation rows, not payments, so they are
            // left out of the sums.
            sql.Append("WHERE (IdPrimaNota <> IdLinkPrimaNota) ");
            sql.Append("GROUP BY IdLinkPrimaNota) Result ");
            sql.Append("ON (T.IdPrimaNota = Result.IdLinkPrimaNota) ");
            // Documents whose payments would bring the remainder to zero or below keep their
            // original amounts.
            sql.Append("WHERE (T.ImponibileDaPagare - Result.Imponibile > 0) ");
            if (this.Entity.IdAnagrafica != 0)
                sql.Append("AND T.IdAnagrafica = @IdAnagrafica ");

            db.ExecuteCommand(sql.ToString(), parameters);

            // A questo punto vado ad inserire tutti i dati dal risultato dell'aggiornamento..
            parameters.Add(new DataParameter("@Incassato", DataType.Int, StatoEffetto.Incassato));
            // These are added to the caller's parameter collection, so after this call the
            // parameters built in Refresh also carry @Incassato and @Insoluto.
            parameters.Add(new DataParameter("@Insoluto", DataType.Int, StatoEffetto.Insoluto));

            // Correlated on R.IdPrimaNota, so it is evaluated for each payment reference row of
            // the outer INSERT.
            positivo.Append("SELECT * FROM (COGScadenze AS C ");
            positivo.Append("INNER JOIN COGScadenze as A ON (C.LinkApertura = A.IdScadenza AND C.RataApertura = A.NrRata)) ");
            positivo.Append("INNER JOIN STDTipologiePagamento as TP ON (A.IdTipologiaPagamento = TP.IdTipologiaPagamento) ");
            positivo.Append("WHERE (ISNULL(A.StatoEffetto,0) IN (@Incassato, @Insoluto) AND ISNULL(C.IdDistinta,0) <> 0 AND C.IdDoc = R.IdPrimaNota) ");

            negativo.Append("SELECT * FROM COGScadenze AS I ");
            negativo.Append("INNER JOIN COGScadenze as A ON (I.LinkScadenzaOriginale = A.IdScadenza AND I.LinkRataOriginale = A.NrRata) ");
            negativo.Append("WHERE (I.IdDoc = R.IdPrimaNota) ");

            sql.Clear();
            // Each inserted row keeps the document's IdPrimaNota, but takes the payment note as
            // IdPrimaNotaChiusura and the payment's DataIva as DataAppoggio. These are the values
            // EseguiModificaOCancellazione uses to find the reference row.
            sql.AppendFormat("INSERT INTO {0} (RagioneSociale, IdAnagrafica, DataDocumento, DataIva, NumeroDocumento, IdPrimaNota, ", nomeTabella);
            sql.Append("ImponibileDaPagare, ImpostaDaPagare, TotaleDaPagare, IdPrimaNotaChiusura, NumeroRiga, DataAppoggio) ");
            sql.Append("SELECT STDAnagrafiche.RagioneSociale, t.IdAnagrafica, T.DataDocumento, R.DataIva, T.NumeroDocumento,T.IdPrimaNota, ");
            sql.Append("(R.ImportoPagatoVB - R.ImpostaVB) as ImportoPagatoVB, R.ImpostaVB , (R.ImportoPagatoVB) as TotDocumentoVB, ");
            sql.Append("R.IdPrimaNota as IdPrimaNotaChiusura, R.NumeroRiga, R.DataIva as DataAppoggio ");
            sql.Append("FROM (COGPrimeNoteRiferimenti R ");
            sql.Append("LEFT OUTER JOIN COGPrimeNoteTeste T ON (R.IdLinkPrimaNota = T.IdPrimaNota)) ");
            sql.Append("LEFT OUTER JOIN STDAnagrafiche ON (STDAnagrafiche.IdAnagrafica = T.IdAnagrafica) ");
            if (this.Entity.TipoRegistroIva == TipoRegistro.Acquisti)
                sql.Append("LEFT OUTER JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
            else
                sql.Append("LEFT OUTER JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");

            // The parentheses group the two EXISTS tests with the other filters. The group closes
            // after the TipoRegIva test.
            sql.AppendFormat("WHERE ((EXISTS ({0}) ", positivo.ToString());
            sql.AppendFormat("OR EXISTS ({0})) ", negativo.ToString());
            sql.Append("AND EntePubblico = 0 ");
            if (this.Entity.TipoRegistroIva == TipoRegistro.Vendite)
                sql.Append("AND SoggettoSplitPayment = 0 ");

            if (!DBHelper.IsNullDate(this.Entity.DallaDataDocumento))
                sql.Append("AND T.DataDocumento >=  @DallaDataDocumento ");

            sql.Append("AND T.DataDocumento <= @AllaDataDocumento ");
            sql.Append("AND TipoRegIva = @TipoRegistro) ");

            if (this.Entity.IdAnagrafica != 0)
                sql.Append("AND T.IdAnagrafica = @IdAnagrafica ");

            // Uses the same parameters, so @IdAnagrafica is bound even when the party condition is
            // not appended.
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Chooses one of two SELECT INTO statements by operation type. Maturazione lists documents
        /// from COGViewDocIVAPerCassa. Any other type lists maturation rows already linked to
        /// themselves in COGPrimeNoteRiferimenti.
        /// </summary>
        private string GetSqlDocumentiDaModificare()
        {
            if (this.Entity.TipoOperazione == TipologiaOperazione.Maturazione)
                // Se il tipo operazione è "Maturazione" siamo nel caso della chiusura
                return this.GetSqlDocumentiApertiDaChiudere();
            else
                // Se il tipo operazione è "Chiusura" stiamo andando a modificare/riaprire la chiusura documenti.
                return this.GetSqlDocumentiChiusiDaRiaprireOModificare();
        }

        /// <summary>
        /// Rows from the view start with IdPrimaNotaChiusura 0 and NumeroRiga 1, and DataAppoggio
        /// is a copy of DataIva.
        /// </summary>
        private string GetSqlDocumentiApertiDaChiudere()
        {
            StringBuilder sql = new StringBuilder();

            // Risuemo il tutto in una sola query. Faccio un primo inner join per recuperare l'anagrafica. L'Ordine per documento precedente
            // dovrebbe aggirare il problema della questione dell'annullamento degli importi in quanto la riga dove è annullato avrà una
            // data documento successiva e ordinata dovrebbe portarsi in fondo.
            sql.Append("SELECT RagioneSociale, COGViewDocIVAPerCassa.IdAnagrafica, DataDocumento, DataIva, NumeroDocumento, ");
            sql.Append("IdPrimaNota, ImponibileDaPagare, ImpostaDaPagare, TotaleDaPagare, CAST(0 as INT) as IdPrimaNotaChiusura, 1 as NumeroRiga, DataIva as DataAppoggio ");
            sql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);

            sql.Append("FROM COGViewDocIVAPerCassa ");

            // La tabella da unire dipende dal tipo di registro sia per le join che per gli alias
            if (this.Entity.TipoRegistroIva == TipoRegistro.Acquisti)
            {
                // The register type chooses supplier or customer data. Public bodies are excluded
                // in both cases.
                sql.Append("LEFT OUTER JOIN STDAnagraficaFornitori ON COGViewDocIVAPerCassa.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
                sql.Append("WHERE STDAnagraficaFornitori.EntePubblico = 0 ");
                // When a split-payment start date is set, purchase documents dated after it are
                // kept only if flagged NoSoggettoSplitPayment. Without a start date, no date test
                // is added.
                if (!DBHelper.IsNullDate(this.Entity.DataInizioSplitPayment))
                    sql.Append("AND (DataDocumento <= @DataInizioSplitPayment OR (DataDocumento > @DataInizioSplitPayment AND NoSoggettoSplitPayment <> 0 )) ");
            }
            else
            {
                // Sales documents subject to split payment are always excluded.
                sql.Append("LEFT OUTER JOIN STDAnagraficaClienti ON COGViewDocIVAPerCassa.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
                sql.Append("WHERE STDAnagraficaClienti.EntePubblico = 0 ");
                sql.Append("AND SoggettoSplitPayment = 0 ");
            }

            if (!DBHelper.IsNullDate(this.Entity.DallaDataDocumento))
                sql.Append("AND DataDocumento >=  @DallaDataDocumento ");

            sql.Append("AND DataDocumento <= @AllaDataDocumento ");
            sql.Append("AND TipoRegIva = @TipoRegistro ");

            // An IdAnagrafica of 0 means every party.
            if (this.Entity.IdAnagrafica != 0)
                sql.Append("AND COGViewDocIVAPerCassa.IdAnagrafica = @IdAnagrafica");

            // The leading space keeps ORDER BY apart from the party condition, which is appended
            // without a trailing space.
            sql.Append(" ORDER BY DataDocumento, NumeroDocumento, RagioneSociale");
            return sql.ToString();
        }

        /// <summary>
        /// Returns documents that already have a maturation row, meaning references where
        /// IdPrimaNota equals IdLinkPrimaNota. IdPrimaNotaChiusura therefore equals IdPrimaNota on
        /// every row listed here, which sends them to the delete-and-reinsert branch of
        /// EseguiModificaOCancellazione.
        /// </summary>
        private string GetSqlDocumentiChiusiDaRiaprireOModificare()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT STDAnagrafiche.RagioneSociale, T.IdAnagrafica, T.DataDocumento, R.DataIva, T.NumeroDocumento, ");
            // TotaleDaPagare is the document's total taxable amount plus the tax on that reference
            // row.
            sql.Append("T.IdPrimaNota, T.TotImponibileVB AS ImponibileDaPagare, R.ImpostaVB AS ImpostaDaPagare, (T.TotImponibileVB + R.ImpostaVB) as TotaleDaPagare, ");
            sql.Append("R.IdPrimaNota as IdPrimaNotaChiusura, R.NumeroRiga, R.DataIva as DataAppoggio ");
            sql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);

            sql.Append("FROM COGPrimeNoteRiferimenti R ");
            sql.Append("LEFT OUTER JOIN COGPrimeNoteTeste T ON R.IdLinkPrimaNota = T.IdPrimaNota ");
            sql.Append("LEFT OUTER JOIN STDAnagrafiche ON STDAnagrafiche.IdAnagrafica = T.IdAnagrafica ");

            // La tabella da unire dipende dal tipo di registro sia per le join che per gli alias
            if (this.Entity.TipoRegistroIva == TipoRegistro.Acquisti)
            {
                sql.Append("LEFT OUTER JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
                sql.Append("WHERE STDAnagraficaFornitori.EntePubblico = 0 ");
                if (!DBHelper.IsNullDate(this.Entity.DataInizioSplitPayment))
                    sql.Append("AND (DataDocumento <= @DataInizioSplitPayment OR (DataDocumento > @DataInizioSplitPayment AND NoSoggettoSplitPayment <> 0 )) ");
            }
            else
            {
                sql.Append("LEFT OUTER JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
                sql.Append("WHERE STDAnagraficaClienti.EntePubblico = 0 ");
                sql.Append("AND SoggettoSplitPayment = 0 ");
            }

            if (!DBHelper.IsNullDate(this.Entity.DallaDataDocumento))
                sql.Append("AND DataDocumento >=  @DallaDataDocumento ");

            sql.Append("AND DataDocumento <= @AllaDataDocumento ");
            sql.Append("AND R.IdPrimaNota = R.IdLinkPrimaNota ");
            sql.Append("AND TipoRegIva = @TipoRegistro ");
            // Documents flagged NoCruscotto are left out.
            sql.Append("AND NoCruscotto = 0 ");

            if (this.Entity.IdAnagrafica != 0)
                sql.Append("AND T.IdAnagrafica = @IdAnagrafica");

            return sql.ToString();
        }

        /// <summary>
        /// Seleziona tutti i documenti presenti nella tabella dei documenti da modificare.
        /// </summary>
        private void SelezionaDocumenti()
        {
            // Marks every row of DocumentiDaModificare as selected, since the UPDATE has no WHERE
            // clause. It is used only when jumping to the last state from the filters.
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sql = new StringBuilder();

            // Effettua la selexione dei documenti.
            sql.AppendFormat("UPDATE {0} ", this.Entity.DocumentiDaModificare.TableName);
            sql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.DocumentiDaModificare.TableName);

            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Rebuilds DocumentiDaAggiornare from the rows currently selected in
        /// DocumentiDaModificare, so changes made on the selection grid since the last call are
        /// picked up.
        /// </summary>
        private void PreparaDocumenti(ResultEntity result)
        {
            // Se ci sono dei documenti già in memoria vado a droppare la tabella temporanea.
            if (this.Entity.DocumentiDaAggiornare != null)
                this.DropTempTable(this.Entity.DocumentiDaAggiornare);

            TempTable tempTbl = this.CreateTempTable<RigaTemporaneoDocumenti>("DocumentiDaAggiornare", this.GetSqlDocumentiDaAggiornare(),
                                                                                new DataParameter("@DataIva", DataType.Date, Entity.DataMaturazioneIva));

            // Aggiungo la lista dei documenti da preparare al risultato
            result.Data.Add(tempTbl);
            this.Entity.DocumentiDaAggiornare = tempTbl;
            return;
        }

        private string GetSqlDocumentiDaAggiornare()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT RagioneSociale, IdAnagrafica, DataDocumento, ");
            // Rows with a null DataIva take the maturation date from the filters.
            sql.Append("DataIva = CASE WHEN ISNULL(DataIva, 0) = 0 THEN @DataIva ELSE DataIva END, ");
            sql.Append("NumeroDocumento, IdPrimaNota, ImponibileDaPagare, ImpostaDaPagare, TotaleDaPagare, ");
            sql.Append("IdPrimaNotaChiusura, NumeroRiga, DataAppoggio ");
            sql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);

            sql.AppendFormat("FROM {0} ", this.Entity.DocumentiDaModificare.TableName);
            sql.AppendFormat("WHERE IsSelected <> {0} ", (short)0);

            return sql.ToString();
        }

        /// <summary>
        /// Effettua l'aggiornamento dei documenti da aggiornare
        /// </summary>
        /// <param name="result">Risultato a cui vengono aggiunte le tabelle degli esiti</param>
        /// <param name="listaControllo">Se true esegue solo i controlli senza aggiornare i documenti</param>
        private void EseguiAggiornamento(ResultEntity result, bool listaControllo)
        {
            // Outcome tables from an earlier run are dropped first, so each call starts from empty
            // grids.
            if (this.Entity.DocumentiAggiornati != null)
                this.DropTempTable(this.Entity.DocumentiAggiornati);

            if (this.Entity.EsitoNegativo != null)
            {
                this.DropTempTable(this.Entity.EsitoNegativo.Master);
                this.DropTempTable(this.Entity.EsitoNegativo.Slave);
            }

            // Links each error row in the slave table to its document in the master table through
            // IdPrimaNota.
            PropertyRelation relations = new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int);

            // The success table and the error master both take the same empty four-column shape
            // from GetSqlDocumenti.
            TempTable tempTbl = this.CreateTempTable<RigaDocumentiAggiornati>("DocumentiAggiornati", this.GetSqlDocumenti());
            TempTable1N risultatoTbl = this.CreateTempTable1N<RigaDocumentiAggiornati, RigaErrori>("EsitoNegativo", this.GetSqlDocumenti(), this.GetSqlErrori(), relations);

            DataDB db = DataDBFactory.DBCreate();
            MessageList errori = new MessageList();

            // Reads every row of DocumentiDaAggiornare before the loop. A document that fails the
            // checks goes to the error tables, with one slave row per message. A document that
            // passes goes to the success table.
            IEnumerable<RigaTemporaneoDocumenti> righe = db.ExecuteRead<List<RigaTemporaneoDocumenti>>("SELECT * FROM " + this.Entity.DocumentiDaAggiornare.TableName);

            if (righe.Count() > 0)
            {
                foreach (RigaTemporaneoDocumenti riga in righe)
                {
                    errori.Clear();
                    errori = this.ControllaDati(riga);
                    // In check-only mode nothing is written to the accounting tables. The split
                    // between success and error outcomes is the same as in the real run.
                    if (listaControllo)
                    {
                        // Se non ci sono errori aggiorno la tabella degli esiti positiviì, altrimenti aggiorno sia la tabella
                        // degli esiti negativi che quella degli esiti positivi. In questo modo da righe positive creo prima righe
                        // negative e con il risultato del lato negativo vado a creare righe con lo stesso id di riferimento.
                        // Il controllo query lato front end mi farà capire se ci sono o meno pari n-n all'interno dle risultato.
                        if (errori == null || errori.Count == 0)
                            AggiornaEsito(tempTbl, riga, db);
                        else
                        {
                            AggiornaEsito(risultatoTbl.Master, riga, db);

                            for (int i = 0; i < errori.Count; i++)
                                AggiornaEsitoNegativo(risultatoTbl.Slave, riga.IdPrimaNota, errori[i].Text, errori[i].Type, db);
                        }
                    }
                    else
                    {
                        if (errori == null || errori.Count == 0)
                        {
                            // Each document gets its own transaction. Documents committed earlier
                            // in the loop stay committed if a later one throws; the exception is
                            // rethrown and the remaining documents are not processed.
                            try
                            {
                                db.Open();
                                // Both the maturation and the modification methods receive this
                                // db, so their commands run inside this transaction.
                                db.BeginTransaction();

                                // Se il tipo di operazione è 'Maturazione' eseguo una chiusura documenti, altrimenti eseguo una modifica
                                if (Entity.TipoOperazione == TipologiaOperazione.Maturazione)
                                    EseguiMaturazioneIva(riga, db);
                                else
                                    this.EseguiModificaOCancellazione(riga, db);

                                db.CommitTransaction();

                                AggiornaEsito(tempTbl, riga, db);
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
                            AggiornaEsito(risultatoTbl.Master, riga, db);

                            for (int i = 0; i < errori.Count; i++)
                                AggiornaEsitoNegativo(risultatoTbl.Slave, riga.IdPrimaNota, errori[i].Text, errori[i].Type, db);
                        }
                    }
                }
            }

            // Loads the filled outcome tables for the grids before they are returned.
            this.Refresh(tempTbl);
            this.Refresh(risultatoTbl);

            result.Data.Add(tempTbl);
            result.Data.Add(risultatoTbl);
            return;
        }

        /// <summary>
        /// Si occupa di Modificare o Riaprire un documento per l'iva in cassa
        /// </summary>
        /// <param name="riga">Dati del documento da modificare/riaprire</param>
        private void EseguiModificaOCancellazione(RigaTemporaneoDocumenti riga, DataDB db)
        {
            // Handles two cases, chosen by IdPrimaNotaChiusura. A maturation row linked to itself
            // is deleted, and written again only if a new date is set. A row from a payment note
            // gets its DataIva replaced or cleared; when the tax is positive, so does one matching
            // counter row with the opposite ImpostaVB.
            StringBuilder sql = new StringBuilder();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, riga.IdPrimaNota));
            parameters.Add(new DataParameter("@DataIva", DataType.Date, riga.DataMaturazioneIva));
            parameters.Add(new DataParameter("@ImportoPagatoVB", DataType.Decimal, Decimal.Zero));
            parameters.Add(new DataParameter("@ImpostaVB", DataType.Decimal, riga.ImpostaDaPagare));
            parameters.Add(new DataParameter("@IdPrimaNotaChiusura", DataType.Int, riga.IdPrimaNotaChiusura));
            parameters.Add(new DataParameter("@NumeroRiga", DataType.Int, riga.NumeroRiga));
            parameters.Add(new DataParameter("@DataAppoggio", DataType.Date, riga.DataAppoggio));

            // Se sono uguali mi trovo di fronte il caso di una chiusura che è stata già chiusa ma cancellando questa l'iva torna in cassa.
            // Devo quindi cancellare.
            if (riga.IdPrimaNota == riga.IdPrimaNotaChiusura)
            {
                // NumeroRiga limits the delete to the listed row when a document has more than one
                // row linked to itself.
                sql.Append("DELETE FROM COGPrimeNoteRiferimenti ");
                sql.Append("WHERE IdPrimaNota = @IdPrimaNota ");
                sql.Append("AND IdLinkPrimaNota = @IdPrimaNota ");
                sql.Append("AND NumeroRiga = @NumeroRiga ");
                db.ExecuteCommand(sql.ToString(), parameters);

                //Se ho riempito le DataMaturazione dei documenti lo devo rifare anche per il nuovo record creato
                if (!DBHelper.IsNullDate(riga.DataMaturazioneIva))
                {
                    // The new row has ImportoPagatoVB 0 and the row's tax, like the row written by
                    // EseguiMaturazioneIva. When no date is set, the document is left without a
                    // maturation row.
                    sql.Clear();
                    sql.Append("INSERT INTO COGPrimeNoteRiferimenti ");
                    sql.Append("(IdPrimaNota,NumeroRiga,DataIva,ImportoPagatoVB,ImpostaVB,IdLinkPrimaNota, RataManuale)  ");
                    sql.Append("VALUES (@IdPrimaNota, @NumeroRiga, @DataIva, @ImportoPagatoVB, @ImpostaVB, @IdPrimaNota, 1) ");
                    db.ExecuteCommand(sql.ToString(), parameters);
                }

                return;
            }
            else
            {
                sql.Clear();
                sql.Append("UPDATE COGPrimeNoteRiferimenti ");
                if (!DBHelper.IsNullDate(riga.DataMaturazioneIva))
                    sql.Append("SET DataIva =  @DataIva ");
                else
                    sql.Append("SET DataIva = Null ");

                // RataManuale is set to 1 on every row this method writes.
                sql.Append(", RataManuale = 1 ");
                sql.Append("WHERE IdPrimaNota = @IdPrimaNotaChiusura AND IdLinkPrimaNota = @IdPrimaNota AND NumeroRiga = @NumeroRiga ");

                db.ExecuteCommand(sql.ToString(), parameters);

                // Example: an ImpostaDaPagare of 220 searches for a reference to the document with
                // ImpostaVB -220. If such a row also has DataIva equal to DataAppoggio, that row
                // is updated. Otherwise the first row with -220 is updated, whatever its date.
                if (riga.ImpostaDaPagare > Decimal.Zero)
                {
                    sql.Clear();
                    sql.Append("SELECT DataIva ");
                    sql.Append("FROM COGPrimeNoteRiferimenti ");
                    sql.Append("WHERE idLinkPrimaNota = @IdPrimaNota AND ImpostaVB = (@ImpostaVB * -1) AND DataIva = @DataAppoggio ");

                    DataTable table = new DataTable();
                    db.ExecuteRead(table, sql.ToString(), parameters);

                    sql.Clear();

                    sql.Append("UPDATE TOP (1) COGPrimeNoteRiferimenti ");
                    if (!DBHelper.IsNullDate(riga.DataMaturazioneIva))
                        sql.Append("SET DataIva =  @DataIva ");
                    else
                        sql.Append("SET DataIva = Null ");

                    sql.Append(", RataManuale = 1 ");
                    sql.Append("WHERE idLinkPrimaNota = @IdPrimaNota AND ImpostaVB = (@ImpostaVB * -1) ");

                    // The table read above only tells whether a row with the old date exists. When
                    // none does, the date condition is dropped.
                    if (table.Rows.Count != 0)
                        sql.Append("AND DataIva = @DataAppoggio ");

                    db.ExecuteRead(table, sql.ToString(), parameters);
                }
            }

        }

        /// <summary>
        /// Inserisce in COGPrimeNoteRiferimenti la riga di maturazione dell'iva del documento
        /// </summary>
        /// <param name="riga">Dati del documento da aggiornare</param>
        private void EseguiMaturazioneIva(RigaTemporaneoDocumenti riga, DataDB db)
        {
            // NumeroRiga is 2 when the document already has a row linked to itself, and 1
            // otherwise, so only these two numbers are ever written.
            bool esisteRiga = EsisteRiga(db, riga.IdPrimaNota);

            StringBuilder sql = new StringBuilder();

            sql.Clear();
            sql.Append("INSERT INTO COGPrimeNoteRiferimenti ");
            sql.Append("(IdPrimaNota,NumeroRiga,DataIva,ImportoPagatoVB,ImpostaVB,IdLinkPrimaNota, RataManuale)  ");
            sql.Append("VALUES (@IdPrimaNota, @NumeroRiga, @DataIva, @ImportoPagatoVB, @ImpostaVB, @IdLinkPrimaNota, 1) ");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, riga.IdPrimaNota));
            if (esisteRiga)
                parameters.Add(new DataParameter("@NumeroRiga", DataType.Int, 2));
            else
                parameters.Add(new DataParameter("@NumeroRiga", DataType.Int, 1));

            parameters.Add(new DataParameter("@DataIva", DataType.Date, riga.DataMaturazioneIva));
            parameters.Add(new DataParameter("@ImportoPagatoVB", DataType.Decimal, 0));
            parameters.Add(new DataParameter("@ImpostaVB", DataType.Decimal, riga.ImpostaDaPagare));
            // IdLinkPrimaNota equals IdPrimaNota, which is what the other queries here use to
            // recognise a maturation row.
            parameters.Add(new DataParameter("@IdLinkPrimaNota", DataType.Int, riga.IdPrimaNota));

            db.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Mi dice se nel documento è presente una riga appena chiusa, quindi se In COGPrimeNoteRiferimenti è presente il record con IdPrimaNota = IdLinkPrimaNota
        /// </summary>
        /// <param name="idPrimaNota">Idprimanota dell documento di riferimento</param>
        /// <param name="db">Database d apoter eseguire la query</param>
        /// <return>True se c'è una riga False se non coesistono righe</return>
        private bool EsisteRiga(DataDB db, int idPrimaNota)
        {
            // Only checks whether a row exists; the NumeroRiga values it reads are not used.
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            sql.Append("SELECT NumeroRiga FROM COGPrimeNoteRiferimenti WHERE IdPrimaNota = @idPrimaNota AND IdLinkPrimaNota = @idPrimaNota");

            DataTable result = new DataTable();

            db.ExecuteRead(result, sql.ToString(), new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota));

            return result.Rows.Count != 0;
        }

        /// <summary>
        /// SELECT INTO with WHERE 0 = 1 creates the error temp table with IdPrimaNota, Messaggio
        /// and TipoErrore columns and no rows.
        /// </summary>
        private string GetSqlErrori()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT IdPrimaNota, REPLICATE(100, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");
            sql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sql.AppendFormat("FROM COGPrimeNoteTeste WHERE 0 = 1 ");

            return sql.ToString();
        }

        /// <summary>
        /// Uses the same technique to create an empty table with four document columns of
        /// DocumentiDaAggiornare, so that table must already exist when this runs.
        /// </summary>
        private string GetSqlDocumenti()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT RagioneSociale, DataDocumento, IdPrimaNota, NumeroDocumento ");
            sql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sql.AppendFormat("FROM {0} ", this.Entity.DocumentiDaAggiornare.TableName);
            sql.Append("WHERE 0 = 1 ");

            return sql.ToString();
        }

        /// <summary>
        /// Called once for each processed row, so a document appears once in whichever outcome
        /// table it is sent to.
        /// </summary>
        private void AggiornaEsito(TempTable tblDaAggiornare, RigaTemporaneoDocumenti riga, DataDB db)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@RagioneSociale", DataType.String, riga.RagioneSociale));
            parameters.Add(new DataParameter("@DataDocumento", DataType.Date, riga.DataDocumento));
            parameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, riga.IdPrimaNota));
            parameters.Add(new DataParameter("@NumeroDocumento", DataType.String, riga.NumeroDocumento));

            StringBuilder query = new StringBuilder();
            query.AppendFormat("INSERT INTO {0}", tblDaAggiornare.TableName);
            query.Append(" (RagioneSociale, DataDocumento, IdPrimaNota, NumeroDocumento) ");
            query.Append("VALUES (@RagioneSociale, @DataDocumento, @IdPrimaNota, @NumeroDocumento)");

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Called once per check message, so a document with two errors gets two slave rows under
        /// the same IdPrimaNota.
        /// </summary>
        private void AggiornaEsitoNegativo(TempTable tblEsitoNegativo, int idPrimaNota, string messaggio, MessageType tipoErrore, DataDB db)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, idPrimaNota));
            parameters.Add(new DataParameter("@Messaggio", DataType.String, messaggio));
            parameters.Add(new DataParameter("@TipoErrore", DataType.Int, tipoErrore));

            StringBuilder query = new StringBuilder();
            query.AppendFormat("INSERT INTO {0}", tblEsitoNegativo.TableName);
            query.Append(" (IdPrimaNota, Messaggio, TipoErrore) ");
            query.Append("VALUES (@IdPrimaNota, @Messaggio, @TipoErrore)");

            db.ExecuteCommand(query.ToString(), parameters);
        }

        #endregion
    }
}
