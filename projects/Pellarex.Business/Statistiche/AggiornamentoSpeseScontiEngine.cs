/*
 * Runs a wizard that recomputes per-line values on documents chosen by type family and date
 * filters, for purchases, sales or receipts. When the user leaves the "Filtri" state,
 * EseguiAggiornamento reads the matching documents and loads each document's lines. It spreads
 * header discounts, surcharges and expenses over the lines in proportion to their taxable amount,
 * and it sets the purchase value of each line. Each document is written back in its own
 * transaction. Failures go into a master/detail temp table and a summary count goes into another,
 * and both are returned as the step's result data.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Wizard engine whose item name selects the document family that every query and calculation
    /// below branches on.
    /// </summary>
    public class AggiornamentoSpeseScontiEngine : WizardEngineBase
    {

        /// <summary>
        /// The item name passed here is what Read maps to a document family, so only the three
        /// names handled there give a defined TipoFamiglia.
        /// </summary>
        protected AggiornamentoSpeseScontiEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of the base entity; the cast yields null if mEntity is of another type, so
        /// every member below relies on the base having created an AggiornamentoSpeseScontiEntity.
        /// </summary>
        protected AggiornamentoSpeseScontiEntity Entity { get { return this.mEntity as AggiornamentoSpeseScontiEntity; } }

        /// <summary>
        /// Loads the entity through the base class and then fixes the document family from the
        /// wizard item name; an item name not listed leaves TipoFamiglia as the base read left it.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();

            switch (this.mItemName)
            {
                case "AggiornamentoSpeseScontiAcquisti":
                    this.Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
                    break;

                case "AggiornamentoSpeseScontiVendite":
                    this.Entity.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
                    break;

                case "AggiornamentoSpeseScontiScontrini":
                    this.Entity.TipoFamiglia = TipoFamigliaDocumento.Scontrini;
                    break;
            }

            return this.Entity;
        }

        /// <summary>
        /// Validation runs only when moving forward out of "Filtri", the one state in which the
        /// update is launched.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (this.Entity.CurrentState == "Filtri" && operation == WizardOperation.NextState)
            {
                // Both update kinds are optional, but at least one must be chosen, otherwise the
                // run would read documents and change nothing.
                if (!this.Entity.AggiornaSpeseSconti && !Entity.AggiornaValoreAcquistoVB)
                {
                    messageList.Add(new MessageItem("Non è stato selezionato nessun aggiornamento.", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Going back to the first state has no side effect and yields an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Going back one state has no side effect either; temp tables already filled stay on the
        /// entity.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Moving forward from "Filtri" runs the update; from any other state the step returns an
        /// empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            if (this.Entity.CurrentState == "Filtri")
            {
                this.EseguiAggiornamento(result);
            }

            return result;
        }

        /// <summary>
        /// Same behaviour as ToNextState, so jumping to the last state also runs the update when
        /// leaving "Filtri".
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();
            if (this.Entity.CurrentState == "Filtri")
            {
                this.EseguiAggiornamento(result);
            }

            return result;
        }

        /// <summary>
        /// Creates the summary temp table once per entity; later runs reuse the stored table
        /// because of the null check.
        /// </summary>
        private void CreaTempTableEsitoPositivo()
        {
            if (this.Entity.EsitoPositivo == null)
            {
                StringBuilder EsitoPositivo = new StringBuilder();

                // WHERE 0 = 1 selects no rows, so the SELECT ... INTO only creates the table with
                // a Descrizione column, which AggiungiEsitoPositivo fills later.
                EsitoPositivo.Append("SELECT Descrizione = REPLICATE(100, '') ");
                EsitoPositivo.AppendFormat("INTO {0} WHERE 0 = 1", this.TempTablePlaceHolder);

                // The placeholder in the SQL is passed to CreateTempTable together with the text,
                // and the returned object's TableName is what the insert methods target.
                this.Entity.EsitoPositivo = this.CreateTempTable<AggiornamentoSpeseScontiEsitoPositivo>("EsitoPositivo", EsitoPositivo.ToString());
            }
        }

        /// <summary>
        /// Builds a master/detail pair of temp tables for failed documents: one master row per
        /// document and detail rows holding the error text and type.
        /// </summary>
        private void CreaTempTableEsitoNegativo()
        {
            StringBuilder EsitoNegativo = new StringBuilder();
            StringBuilder RigheEsitoNegativo = new StringBuilder();

            EsitoNegativo.Append("SELECT Descrizione = REPLICATE(100, '') ");
            EsitoNegativo.AppendFormat("INTO {0} WHERE 0 = 1", this.TempTablePlaceHolder);

            // Detail table shape: IdErrore links a row to its master document, TipoErrore stores
            // the message type and Errore the exception text.
            RigheEsitoNegativo.AppendFormat("SELECT CAST(0 As Int) As IdErrore, CAST(0 As Int) As TipoErrore, REPLICATE(100, '') AS Errore INTO {0} WHERE 0 = 1 ", this.TempTablePlaceHolder);

            // Both SQL strings are built every time, but the tables are created only on the first
            // run for this entity.
            if (this.Entity.EsitoNegativo == null)
            {
                this.Entity.EsitoNegativo = this.CreateTempTable1N<AggiornamentoSpeseScontiNegativo, AggiornamentoSpeseScontiRigaEsitoNegativo>(
                    "EsitoNegativo",
                    EsitoNegativo.ToString(),
                    RigheEsitoNegativo.ToString(),
                    new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
            }
        }

        /// <summary>
        /// Core of the wizard. It reads the candidate documents, recomputes line values for each,
        /// writes the changes back, and appends the outcome tables to result, or adds an error
        /// message when no document matches.
        /// </summary>
        private void EseguiAggiornamento(ResultEntity result)
        {
            DataDB PRDB = DataDBFactory.DBCreate();
            StringBuilder SQL = new StringBuilder();
            DataParameters pars = new DataParameters();

            // Both outcome tables must exist before the loop, because AggiungiEsitoNegativo and
            // AggiungiEsitoPositivo insert into them by table name.
            this.CreaTempTableEsitoPositivo();
            this.CreaTempTableEsitoNegativo();

            DataTable dt = new DataTable();

            // Receipts have no footer table, so only the header totals are read, joined to the
            // lines so the HAVING clause can sum line values.
            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.Scontrini)
            {
                SQL.Append("SELECT DISTINCT DataRegistrazione, TotImponibileVB, TotNonImpVB, TotDocumentoVB, T.IdDoc, T.NumeroDocumento ");
                SQL.Append("FROM MAGScontriniTeste T ");
                SQL.Append("INNER JOIN MAGScontriniRighe R ON T.IdDoc = R.IdDoc ");
            }
            else
            {
                // For purchases and sales the footer (alias C) provides the expense, discount and
                // surcharge amounts that TotaleSpese, TotaleImporto and
                // ApplicaScontoMaggiorazioneSuRighe read from each result row.
                SQL.Append("SELECT DISTINCT SpeseSped, SpeseImballo, SpeseVarie, SpeseAcc, AddebitaSpeseIncasso, SpeseIncasso, C.ImportoSconto, ImportoMagg, CalcoliSuImponibile, ");
                SQL.Append("DataDocumento, DataRegistrazione, CodDivisa, TotImponibile, TotNonImp, TotOmaggi, TotDocumento, T.IdDoc, CodProprieta, T.NumeroDocumento ");
                if(this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    // Only sales documents read this column; TotaleImporto subtracts it for the
                    // sales family, so the column must be present for that family.
                    SQL.Append(", TotImportoCONAI ");
                }
                // The same three aliases C, T and R are used for both cycles, so the GROUP BY and
                // HAVING text below works unchanged whichever tables are chosen.
                SQL.AppendFormat("FROM {0} C ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocCoda" : "PASDocCoda");
                SQL.AppendFormat("INNER JOIN {0} T ON C.IdDoc = T.IdDoc ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ?  "ATTDocTeste" : "PASDocTeste");
                SQL.AppendFormat("INNER JOIN {0} R ON T.IdDoc = R.IdDoc ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ?  "ATTDocRighe" : "PASDocRighe");
            }

            // The WHERE clause adds its own date parameters to pars, so the text and the parameter
            // list stay in step.
            SQL.Append(this.ComponiWhere(ref pars));

            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.Scontrini)
            {
                // The GROUP BY list must match every non-aggregated column of the SELECT, because
                // the line join is collapsed back to one row per document.
                SQL.Append("GROUP BY DataRegistrazione, TotImponibileVB, TotNonImpVB, TotDocumentoVB, T.IdDoc, T.NumeroDocumento ");
                // Unless a forced recalculation is requested, only receipts whose lines all still
                // have a zero purchase value in total are picked up.
                if (this.Entity.AggiornaValoreAcquistoVB && !this.Entity.ForzaRicalcoloValoreAcquistoVB)
                {
                    SQL.Append(" HAVING SUM(ValoreAcquistoVB) = 0 ");
                }
            }
            else
            {
                // Keep this list aligned with the SELECT above, including the extra sales column
                // added just below.
                SQL.Append("GROUP BY SpeseSped, SpeseImballo, SpeseVarie, SpeseAcc, AddebitaSpeseIncasso, SpeseIncasso, C.ImportoSconto, ImportoMagg, CalcoliSuImponibile, DataDocumento, ");
                SQL.Append("DataRegistrazione, CodDivisa, TotImponibile, TotNonImp, TotOmaggi, TotDocumento, T.IdDoc, CodProprieta, T.NumeroDocumento ");
                if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    SQL.Append(", TotImportoCONAI ");
                }

                // Without forcing, a document qualifies only if it has a discount or surcharge not
                // yet spread (line sum zero) or expenses not yet spread. For example, a document
                // with ImportoSconto 10 whose lines sum MaggiorazioniScontiRipartitiVB to 0 is
                // selected; once spread, it is skipped.
                if (this.Entity.AggiornaSpeseSconti && !this.Entity.ForzaRicalcoloSpeseSconti)
                {
                    SQL.Append("HAVING ((C.ImportoSconto <> 0 OR ImportoMagg <> 0) AND SUM(MaggiorazioniScontiRipartitiVB) = 0) ");
                    SQL.Append("OR ((SpeseSped <> 0 OR SpeseImballo <> 0 OR SpeseVarie <> 0 OR SpeseAcc <> 0 OR SpeseIncasso <> 0) AND SUM(SpeseRipartiteVB) = 0) ");

                    // For sales, documents still missing purchase values are also selected, joined
                    // to the expense conditions with OR.
                    if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && this.Entity.AggiornaValoreAcquistoVB && !this.Entity.ForzaRicalcoloValoreAcquistoVB)
                    {
                        SQL.Append(" OR SUM(ValoreAcquistoVB) = 0 ");
                    }
                }
                else if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && this.Entity.AggiornaValoreAcquistoVB && !this.Entity.ForzaRicalcoloValoreAcquistoVB)
                {
                    SQL.Append(" HAVING SUM(ValoreAcquistoVB) = 0 ");
                }
            }

            // Reads one row per document, with the header and footer columns the per-document step
            // needs.
            PRDB.ExecuteRead(dt, SQL.ToString(), pars);
            if (dt.Rows.Count > 0)
            {
                // The flag deciding whether free-gift lines take part in discounts comes from the
                // sales or the purchase company parameters, depending on the family.
                bool noScontoSuOmaggio = false;
                if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    noScontoSuOmaggio = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor).NoScontoSuOmaggio;
                }
                else
                {
                    noScontoSuOmaggio = AlbeTorCommon.GetParametriAziendaAcquisti(this.AlbeTor).NoScontoSuOmaggioAcquisti;
                }

                ParametriAziendaContabili AziendaCont = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
                ParametriAziendaMagazzino aziendaMag = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
                // One parameter list is reused for every document; only @IdDoc changes per
                // iteration, set just before each line query.
                DataParameters dataParams = new DataParameters();
                dataParams.Add(new DataParameter("@TipoRigaNota", DataType.Int, TipoRigaDocumento.Nota));
                dataParams.Add(new DataParameter("@TipoRigaNessuno", DataType.Int, TipoRigaDocumento.Nessuno));
                dataParams.Add(new DataParameter("@IdDoc", DataType.Int, 0));

                // Each document is handled on its own: lines read, values recomputed, then written
                // in a separate transaction.
                foreach (DataRow dr in dt.Rows)
                {
                    DataTable dtRighe = new DataTable();
                    StringBuilder SQLRighe = new StringBuilder();

                    if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.Scontrini)
                    {
                        // MagazzinoScarico comes from the line's detail 1 warehouse when detail
                        // 1's reason has FlagQtaDisponibile = -1, otherwise from detail 2. A
                        // missing warehouse becomes an empty string, which
                        // ImpostaValoreAcquistoScontrini replaces with the default.
                        SQLRighe.Append("SELECT DISTINCT MZ.IdDoc, MZ.IdRiga, CodArt, TipoRiga, CodUnMis, FattoreConversione ");
                        SQLRighe.Append(", ValoreAcquistoVB, MagazzinoScarico = CASE WHEN (Causale1.FlagQtaDisponibile = -1) THEN ISNULL(Magazzino1.CodMag, '') ELSE ISNULL(Magazzino2.CodMag, '') END ");
                        SQLRighe.Append("FROM MAGScontriniRighe MZ ");
                        SQLRighe.Append("INNER JOIN MAGScontriniDettaglioRighe Dettaglio1 ");
                        SQLRighe.Append("ON MZ.IdDoc = Dettaglio1.IdDoc ");
                        SQLRighe.Append("AND MZ.IdRiga = Dettaglio1.IdRiga ");
                        SQLRighe.Append("AND Dettaglio1.NrDettaglio = 1 ");
                        SQLRighe.Append("LEFT OUTER JOIN MAGCausaliMagazzino Causale1 ");
                        SQLRighe.Append("ON Dettaglio1.CodCausale = Causale1.CodCausale ");
                        SQLRighe.Append("LEFT OUTER JOIN MAGDepositi  Deposito1 ");
                        SQLRighe.Append("ON Dettaglio1.CodDep = Deposito1.CodDep ");
                        SQLRighe.Append("LEFT OUTER JOIN MAGMagazzini  Magazzino1 ");
                        SQLRighe.Append("ON Deposito1.CodMag = Magazzino1.CodMag ");
                        SQLRighe.Append("LEFT JOIN MAGScontriniDettaglioRighe Dettaglio2 ");
                        SQLRighe.Append("ON MZ.IdDoc = Dettaglio2.IdDoc ");
                        SQLRighe.Append("AND MZ.IdRiga = Dettaglio2.IdRiga ");
                        SQLRighe.Append("AND Dettaglio2.NrDettaglio = 2 ");
                        SQLRighe.Append("LEFT OUTER JOIN MAGCausaliMagazzino Causale2 ");
                        SQLRighe.Append("ON Dettaglio2.CodCausale = Causale2.CodCausale ");
                        SQLRighe.Append("LEFT OUTER JOIN MAGDepositi  Deposito2 ");
                        SQLRighe.Append("ON Dettaglio2.CodDep = Deposito2.CodDep ");
                        SQLRighe.Append("LEFT OUTER JOIN MAGMagazzini  Magazzino2 ");
                        SQLRighe.Append("ON Deposito2.CodMag = Magazzino2.CodMag ");
                        SQLRighe.Append("WHERE MZ.IdDoc = @IdDoc ");
                        // Note and none-type lines are excluded, so they are never recomputed or
                        // written.
                        SQLRighe.Append("AND MZ.TipoRiga <> @TipoRigaNota AND MZ.TipoRiga <> @TipoRigaNessuno ");

                        dataParams.FindByName("IdDoc").Value = DataTableHelper.GetField<int>(dr, "IdDoc");
                        PRDB.ExecuteRead(dtRighe, SQLRighe.ToString(), dataParams);

                        // The purchase value is recomputed only when requested and when the
                        // Magazzino module is licensed; otherwise the lines are written back as
                        // read.
                        if (this.Entity.AggiornaValoreAcquistoVB && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
                        {
                            this.ImpostaValoreAcquistoScontrini(ref dtRighe, dr, aziendaMag);
                        }
                    }
                    else
                    {
                        // The exchange rate date is DataDocumento when the company setting asks
                        // for it and the document date is set, otherwise DataRegistrazione.
                        Cambio cambioDoc = AlbeTorCommon.GetCambio(this.AlbeTor, DataTableHelper.GetField<string>(dr, "CodDivisa"), 
                            AziendaCont.DataCambioDaDataDocumento && !DBHelper.IsNullDate(DataTableHelper.GetField<DateTime>(dr, "DataDocumento")) ? DataTableHelper.GetField<DateTime>(dr, "DataDocumento") : DataTableHelper.GetField<DateTime>(dr, "DataRegistrazione"));
                        Valuta val = cambioDoc.ValutaDocumento;
                        // Expenses are computed first because TotaleImporto subtracts them to get
                        // the base over which amounts are shared.
                        decimal totSpese = this.TotaleSpese(dr);
                        decimal totImporto = this.TotaleImporto(noScontoSuOmaggio, dr, totSpese);

                        SQLRighe.Append("SELECT DISTINCT MZ.IdDoc, MZ.IdRiga, CodArt, TipoRiga, Imponibile, MaggiorazioniScontiRipartitiVB, ImportoNettoRiga, ImportoNettoRigaVB, ");
                        SQLRighe.Append("SpeseRipartiteVB, CodUnMis, FattoreConversione ");
                        // Only sales lines carry purchase value and the warehouse used by
                        // ImpostaValoreAcquisto, so the detail and warehouse joins are added only
                        // for that family.
                        if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                        {
                            SQLRighe.Append(", ValoreAcquistoVB, MagazzinoScarico = CASE WHEN (Causale1.FlagQtaDisponibile = -1) THEN ISNULL(Magazzino1.CodMag, '') ELSE ISNULL(Magazzino2.CodMag, '') END ");
                        }
                        SQLRighe.AppendFormat("FROM {0} MZ ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
                        if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                        {
                            SQLRighe.Append("INNER JOIN ATTDocDettaglioRighe Dettaglio1 ");
                            SQLRighe.Append("ON MZ.IdDoc = Dettaglio1.IdDoc ");
                            SQLRighe.Append("AND MZ.IdRiga = Dettaglio1.IdRiga ");
                            SQLRighe.Append("AND Dettaglio1.NrDettaglio = 1 ");
                            SQLRighe.Append("LEFT OUTER JOIN MAGCausaliMagazzino Causale1 ");
                            SQLRighe.Append("ON Dettaglio1.CodCausale = Causale1.CodCausale ");
                            SQLRighe.Append("LEFT OUTER JOIN MAGDepositi  Deposito1 ");
                            SQLRighe.Append("ON Dettaglio1.CodDep = Deposito1.CodDep ");
                            SQLRighe.Append("LEFT OUTER JOIN MAGMagazzini  Magazzino1 ");
                            SQLRighe.Append("ON Deposito1.CodMag = Magazzino1.CodMag ");
                            SQLRighe.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio2 ");
                            SQLRighe.Append("ON MZ.IdDoc = Dettaglio2.IdDoc ");
                            SQLRighe.Append("AND MZ.IdRiga = Dettaglio2.IdRiga ");
                            SQLRighe.Append("AND Dettaglio2.NrDettaglio = 2 ");
                            SQLRighe.Append("LEFT OUTER JOIN MAGCausaliMagazzino Causale2 ");
                            SQLRighe.Append("ON Dettaglio2.CodCausale = Causale2.CodCausale ");
                            SQLRighe.Append("LEFT OUTER JOIN MAGDepositi  Deposito2 ");
                            SQLRighe.Append("ON Dettaglio2.CodDep = Deposito2.CodDep ");
                            SQLRighe.Append("LEFT OUTER JOIN MAGMagazzini  Magazzino2 ");
                            SQLRighe.Append("ON Deposito2.CodMag = Magazzino2.CodMag ");
                        }
                        SQLRighe.Append("WHERE MZ.IdDoc = @IdDoc ");
                        SQLRighe.Append("AND MZ.TipoRiga <> @TipoRigaNota AND MZ.TipoRiga <> @TipoRigaNessuno ");

                        dataParams.FindByName("IdDoc").Value = DataTableHelper.GetField<int>(dr, "IdDoc");
                        PRDB.ExecuteRead(dtRighe, SQLRighe.ToString(), dataParams);

                        // Spreading runs whenever expenses and discounts are selected. The HAVING
                        // filter only narrows which documents reach this point.
                        if (this.Entity.AggiornaSpeseSconti)
                        {
                            this.ApplicaScontoMaggiorazioneSuRighe(ref dtRighe, dr, totImporto, noScontoSuOmaggio,
                                DataTableHelper.GetField<bool>(dr, "CalcoliSuImponibile"), val, cambioDoc, totSpese);
                        }
                        // Purchase values are set only for sales documents with the Magazzino
                        // module licensed; purchase documents never get this column.
                        if (this.Entity.AggiornaValoreAcquistoVB && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) && this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                        {
                            this.ImpostaValoreAcquisto(ref dtRighe, dr, aziendaMag);
                        }
                    }

                    // The changed line table is saved with the same select text and parameters it
                    // was read with, inside a per-document transaction.
                    try
                    {
                        PRDB.Open();
                        PRDB.BeginTransaction();

                        PRDB.ExecuteUpdate(dtRighe, SQLRighe.ToString(), dataParams);

                        PRDB.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        if(PRDB.IsTranctionActive)
                        {
                            PRDB.RollbackTransaction();
                        }
                        this.AggiungiEsitoNegativo(dr, ex.Message);
                    }
                    finally
                    {
                        // The connection is closed after every document, whether it succeeded or
                        // failed.
                        PRDB.Close();
                    }
                }

                // The summary message counts every document read by the main query.
                this.AggiungiEsitoPositivo(dt.Rows.Count);

                // Each outcome table is refreshed so it reflects the rows just inserted, then
                // handed to the caller as result data.
                if (this.Entity.EsitoPositivo != null)
                {
                    this.Refresh(this.Entity.EsitoPositivo);
                    result.Data.Add(this.Entity.EsitoPositivo);
                }
                if (this.Entity.EsitoNegativo != null)
                {
                    this.Refresh(this.Entity.EsitoNegativo);
                    result.Data.Add(this.Entity.EsitoNegativo);
                }
            }
            else
            {
                // No document matched the filters and conditions, so no table is returned, only
                // this error.
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Records one failed document: a master row describing the document and a detail row with
        /// the error, both keyed by the document IdDoc.
        /// </summary>
        private void AggiungiEsitoNegativo(DataRow dr, string descrizioneErrore)
        {
            DataDB PRDB = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            StringBuilder SQL = new StringBuilder();
            string masterTable = string.Empty;
            string slaveTable = string.Empty;
            
            masterTable = this.Entity.EsitoNegativo.Master.TableName;
            slaveTable = this.Entity.EsitoNegativo.Slave.TableName;

            int idDoc = DataTableHelper.GetField<int>(dr, "IdDoc");
            // Receipts use DataRegistrazione because the receipt query does not select
            // DataDocumento. For example, number 15 dated 3 March of a year yields "Documento 15
            // del 03/03/" followed by the four-digit year.
            string descrizioneDocumento = string.Format("Documento {0} del {1}", DataTableHelper.GetField<string>(dr, "NumeroDocumento"),
                DataTableHelper.GetField<DateTime>(dr, this.Entity.TipoFamiglia == TipoFamigliaDocumento.Scontrini ? "DataRegistrazione" : "DataDocumento").ToString("dd/MM/yyyy"));

            pars.Add(new DataParameter("@IdErrore", DataType.Int, idDoc));
            pars.Add(new DataParameter("@DescrizioneDocumento", DataType.String, descrizioneDocumento));

            SQL.AppendFormat("INSERT INTO {0} (IdErrore, Descrizione) ", masterTable);
            SQL.AppendFormat("VALUES (@IdErrore, @DescrizioneDocumento) ");

            PRDB.ExecuteCommand(SQL.ToString(), pars);

            // A new parameter list is built because the second insert uses different parameters,
            // though @IdErrore keeps the same value so the detail row joins its master.
            pars = new DataParameters();
            pars.Add(new DataParameter("@IdErrore", DataType.Int, idDoc));
            pars.Add(new DataParameter("@errore", DataType.String, descrizioneErrore));
            pars.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(MessageType.Error)));

            SQL.Clear();
            SQL.AppendFormat("INSERT INTO {0} (IdErrore, Errore, TipoErrore) ", slaveTable);
            SQL.Append("VALUES (@IdErrore, @errore, @tipoErrore) ");

            PRDB.ExecuteCommand(SQL.ToString(), pars);
        }

        /// <summary>
        /// Inserts the single summary row, using the localizable text with the document count in
        /// place of {0}.
        /// </summary>
        private void AggiungiEsitoPositivo(int numeroDocumenti)
        {
            DataDB PRDB = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            StringBuilder SQL = new StringBuilder();

            string messaggio = new TextItem("E' stato eseguito l'aggiornamento di {0} documenti.", -1, numeroDocumenti.ToString()).ToString();
            pars.Add(new DataParameter("@Descrizione", DataType.String, messaggio));

            SQL.AppendFormat("INSERT INTO {0} (Descrizione) ", this.Entity.EsitoPositivo.TableName);
            SQL.AppendFormat("VALUES (@Descrizione) ");

            PRDB.ExecuteCommand(SQL.ToString(), pars);
        }

        /// <summary>
        /// Sets the purchase value of each sales goods or service line from the article's units of
        /// measure, the conversion factor, the line's warehouse and the document date.
        /// </summary>
        private void ImpostaValoreAcquisto(ref DataTable dtRighe, DataRow drTestaCoda, ParametriAziendaMagazzino aziendaMag)
        {
            ArticoloMagazzinoDataLayer DL = this.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            // The document property is looked up once per document from CodProprieta and passed to
            // every line's valuation.
            ProprietaDocumentoVendita propr = AlbeTorCommon.GetProprietaDocumentoVendita(this.AlbeTor, DataTableHelper.GetField<string>(drTestaCoda, "CodProprieta"));

            foreach (DataRow dr in dtRighe.Rows)
            {
                // Only goods and service lines are valued; other line types keep the purchase
                // value they were read with.
                if (DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Articolo || DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Servizio)
                {
                    ProdottiArticoli art = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, DataTableHelper.GetField<string>(dr, "CodArt"));

                    // The company default warehouse applies when the line has no warehouse from
                    // its detail rows.
                    string codMag = aziendaMag.MagazzinoDefault;
                    if (!string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dr, "MagazzinoScarico")))
                    {
                        codMag = DataTableHelper.GetField<string>(dr, "MagazzinoScarico");
                    }

                    dr["ValoreAcquistoVB"] = DL.ImpostaValoreAcquisto(propr, DataTableHelper.GetField<DateTime>(drTestaCoda, "DataDocumento"), DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga"), DataTableHelper.GetField<string>(dr, "CodArt"),
                            art.UnitaMisuraBase, DataTableHelper.GetField<string>(dr, "CodUnMis"), art.UnitaMisuraAcquisto, DataTableHelper.GetField<decimal>(dr, "FattoreConversione"), codMag);
                }
            }
        }

        /// <summary>
        /// Receipt counterpart of ImpostaValoreAcquisto: it values goods, free-gift and service
        /// lines using receipt parameters and the registration date.
        /// </summary>
        private void ImpostaValoreAcquistoScontrini(ref DataTable dtRighe, DataRow drTestaCoda, ParametriAziendaMagazzino aziendaMag)
        {
            ArticoloMagazzinoDataLayer DL = this.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            ParametriScontrini param = AlbeTorCommon.GetParametriScontrini(this.AlbeTor);

            foreach (DataRow dr in dtRighe.Rows)
            {
                if (DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Articolo
                    || DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Omaggio
                    || DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Servizio)
                {
                    ProdottiOperativi art;

                    // Goods and free-gift lines are valued with the article master. Service lines
                    // use the service master looked up at the registration date.
                    if (DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Articolo
                        || DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Omaggio)
                    {
                        art = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, DataTableHelper.GetField<string>(dr, "CodArt"));
                    }
                    else if (DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Servizio)
                    {
                        // A service line without a code gets a ProdottiServizi built with true in
                        // place of a master lookup, so its units of measure come from that object.
                        if (String.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dr, "CodArt")))
                        {
                            art = new ProdottiServizi(true);
                        }
                        else
                        {
                            art = AlbeTorCommon.GetProdottiServizi(this.AlbeTor, DataTableHelper.GetField<string>(dr, "CodArt"), DataTableHelper.GetField<DateTime>(drTestaCoda, "DataRegistrazione"));
                        }
                    }
                    else
                    {
                        art = new ProdottiOperativi();
                    }

                    // As in ImpostaValoreAcquisto, an empty warehouse from the detail rows falls
                    // back to the company default.
                    string codMag = aziendaMag.MagazzinoDefault;
                    if (!string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dr, "MagazzinoScarico")))
                    {
                        codMag = DataTableHelper.GetField<string>(dr, "MagazzinoScarico");
                    }

                    dr["ValoreAcquistoVB"] = DL.ImpostaValoreAcquistoScontrino(param, DataTableHelper.GetField<DateTime>(drTestaCoda, "DataRegistrazione"), DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga"),
                        DataTableHelper.GetField<string>(dr, "CodArt"), art.UnitaMisuraBase, DataTableHelper.GetField<string>(dr, "CodUnMis"),
                        art.UnitaMisuraAcquisto, DataTableHelper.GetField<decimal>(dr, "FattoreConversione"), codMag);
                }
            }
        }

        /// <summary>
        /// Sums the expenses to spread. The four fixed expenses always count, and collection
        /// expenses count only when AddebitaSpeseIncasso is set. Example: shipping 10, packing 5,
        /// collection 2 without the charge flag gives 15.
        /// </summary>
        private decimal TotaleSpese(DataRow dtTestaCoda)
        {
            decimal totSpese = 0;

            if (DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseSped") != 0)
            {
                totSpese += DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseSped");
            }
            if (DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseImballo") != 0)
            {
                totSpese += DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseImballo");
            }
            if (DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseVarie") != 0)
            {
                totSpese += DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseVarie");
            }
            if (DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseAcc") != 0)
            {
                totSpese += DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseAcc");
            }
            if (DataTableHelper.GetField<bool>(dtTestaCoda, "AddebitaSpeseIncasso") && DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseIncasso") != 0)
            {
                totSpese += DataTableHelper.GetField<decimal>(dtTestaCoda, "SpeseIncasso");
            }

            return totSpese;
        }

        /// <summary>
        /// Spreads the header discount, surcharge and expenses over the lines in proportion to each
        /// line's Imponibile over totaleImporto. Each share is rounded in the document currency and
        /// stored in base-currency equivalent. Any rounding or tax-removal difference is then put
        /// on the first line.
        /// </summary>
        private void ApplicaScontoMaggiorazioneSuRighe(ref DataTable dtRighe, DataRow dtTestaCoda, decimal totaleImporto, bool noScontoSuOmaggio, bool calcoliSuImponibile, Valuta valutaDocumento, Cambio cambioDocumento, decimal speseDaRipartire)
        {
            decimal importoScontoScorporato = 0;
            decimal importoMaggScorporato = 0;
            decimal scontoRipartito = 0;
            decimal importoScontoRipartito = 0;
            decimal maggioRipartita = 0;
            decimal importoMaggRipartito = 0;
            decimal totImporto = totaleImporto;
            decimal scontoDaRipartire = 0;
            decimal maggiorazioneDaRipartire = 0;
            decimal speseDaRipartireScorporata = 0;
            decimal speseRipartite = 0;
            decimal importoSpeseRipartito = 0;

            // A zero base would make the proportional division fail, so the lines are simply
            // zeroed.
            if (totImporto != 0)
            {
                if (DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoSconto") != 0 || DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoMagg") != 0 || speseDaRipartire != 0)
                {
                    foreach (DataRow dr in dtRighe.Rows)
                    {
                        // Free-gift lines are skipped when the company excludes them from
                        // discounts; they get zero for both values and take no share.
                        if (!(DataTableHelper.GetField<TipoRigaDocumento>(dr, "TipoRiga") == TipoRigaDocumento.Omaggio && noScontoSuOmaggio))
                        {
                            // Example: ImportoSconto 10 and three lines of Imponibile 30 over a
                            // base of 90 give 3.333 each. If the currency rounds to two decimals,
                            // each share is 3.33 and the shares total 9.99.
                            scontoRipartito = valutaDocumento.Arrotonda(DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoSconto") * DataTableHelper.GetField<decimal>(dr, "Imponibile") / totImporto);
                            maggioRipartita = valutaDocumento.Arrotonda(DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoMagg") * (DataTableHelper.GetField<decimal>(dr, "Imponibile") / totImporto));

                            importoScontoRipartito = importoScontoRipartito + scontoRipartito;
                            importoMaggRipartito = maggioRipartita + importoMaggRipartito;

                            // Discount and surcharge share one column: surcharge minus discount,
                            // so a line with discount 3.33 and no surcharge stores the equivalent
                            // of -3.33.
                            dr["MaggiorazioniScontiRipartitiVB"] = cambioDocumento.ControvaloreVB(maggioRipartita - scontoRipartito);

                            speseRipartite = valutaDocumento.Arrotonda(speseDaRipartire * DataTableHelper.GetField<decimal>(dr, "Imponibile") / totImporto);
                            importoSpeseRipartito += speseRipartite;
                            dr["SpeseRipartiteVB"] = cambioDocumento.ControvaloreVB(speseRipartite);
                        }
                        else
                        {
                            dr["MaggiorazioniScontiRipartitiVB"] = 0m;
                            dr["SpeseRipartiteVB"] = 0m;
                        }
                    }

                    // When amounts are stated on the taxable amount they are spread as they are;
                    // otherwise the tax part is removed first.
                    if (calcoliSuImponibile)
                    {
                        importoScontoScorporato = DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoSconto");
                        importoMaggScorporato = DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoMagg");
                        speseDaRipartireScorporata = speseDaRipartire;
                    }
                    else
                    {
                        // The tax rate is rebuilt as (base / TotImponibile - 1) * 100, with
                        // TotImponibile 0 replaced by 1. For example, a base of 122 over
                        // TotImponibile 100 gives 22, and the discount is reduced by what
                        // ScorporaImposta returns for it at that rate.
                        importoScontoScorporato = DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoSconto") - valutaDocumento.ScorporaImposta(DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoSconto"), (totImporto / (DataTableHelper.GetField<decimal>(dtTestaCoda, "TotImponibile") == 0 ? 1 : DataTableHelper.GetField<decimal>(dtTestaCoda, "TotImponibile")) - 1) * 100);
                        importoMaggScorporato = DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoMagg") - valutaDocumento.ScorporaImposta(DataTableHelper.GetField<decimal>(dtTestaCoda, "ImportoMagg"), (totImporto / (DataTableHelper.GetField<decimal>(dtTestaCoda, "TotImponibile") == 0 ? 1 : DataTableHelper.GetField<decimal>(dtTestaCoda, "TotImponibile")) - 1) * 100);
                        speseDaRipartireScorporata = speseDaRipartire - valutaDocumento.ScorporaImposta(speseDaRipartire, (totImporto / (DataTableHelper.GetField<decimal>(dtTestaCoda, "TotImponibile") == 0 ? 1 : DataTableHelper.GetField<decimal>(dtTestaCoda, "TotImponibile")) - 1) * 100);
                    }

                    // The residuals are the net amounts minus what the lines received. In the
                    // example above, 10 - 9.99 leaves 0.01.
                    scontoDaRipartire = importoScontoScorporato - importoScontoRipartito;
                    maggiorazioneDaRipartire = importoMaggScorporato - importoMaggRipartito;
                    decimal importoDaRipartire = speseDaRipartireScorporata - importoSpeseRipartito;

                    if (scontoDaRipartire != 0)
                    {
                        // The discount residual is subtracted from the first line, so the line
                        // shares total the net discount exactly. Surcharge and expense residuals
                        // are added the same way.
                        dtRighe.Rows[0]["MaggiorazioniScontiRipartitiVB"] = DataTableHelper.GetField<decimal>(dtRighe.Rows[0], "MaggiorazioniScontiRipartitiVB") - cambioDocumento.ControvaloreVB(scontoDaRipartire);
                    }
                    if (maggiorazioneDaRipartire != 0)
                    {
                        dtRighe.Rows[0]["MaggiorazioniScontiRipartitiVB"] = DataTableHelper.GetField<decimal>(dtRighe.Rows[0], "MaggiorazioniScontiRipartitiVB") + cambioDocumento.ControvaloreVB(maggiorazioneDaRipartire);
                    }
                    if (importoDaRipartire != 0)
                    {
                        dtRighe.Rows[0]["SpeseRipartiteVB"] = DataTableHelper.GetField<decimal>(dtRighe.Rows[0], "SpeseRipartiteVB") + cambioDocumento.ControvaloreVB(importoDaRipartire);
                    }
                }
                else //non ci sono sconti o maggiorazioni - non bisogna ripartire le spese
                {
                    // With no discount, surcharge or expense on the header, both columns are reset
                    // to zero, which also clears values left by a forced run.
                    foreach (DataRow dr in dtRighe.Rows)
                    {
                        dr["MaggiorazioniScontiRipartitiVB"] = 0m;
                        dr["SpeseRipartiteVB"] = 0m;
                    }
                }
            }
            else //non ci devono essere sconti-maggiorazioni
            {
                foreach (DataRow dr in dtRighe.Rows)
                {
                    dr["MaggiorazioniScontiRipartitiVB"] = 0m;
                    dr["SpeseRipartiteVB"] = 0m;
                }
            }
        }

        /// <summary>
        /// Rebuilds the base over which amounts are spread, meaning the goods total before
        /// expenses, surcharge and discount. Free gifts are removed when excluded from discounts.
        /// </summary>
        private decimal TotaleImporto(bool noScontoSuOmaggio, DataRow drTestaCoda, decimal speseDaRipartire)
        {
            decimal importo = 0;

            // Example with amounts on the taxable amount and gifts included: TotImponibile 1000,
            // expenses 50, surcharge 20, discount 100, TotNonImp 30 gives 1000 - 50 - 20 + 100 +
            // 30 = 1060.
            if (DataTableHelper.GetField<bool>(drTestaCoda, "CalcoliSuImponibile"))
            {
                if (noScontoSuOmaggio)
                {
                    importo = DataTableHelper.GetField<decimal>(drTestaCoda, "TotImponibile")
                        - speseDaRipartire
                        - DataTableHelper.GetField<decimal>(drTestaCoda, "ImportoMagg")
                        + DataTableHelper.GetField<decimal>(drTestaCoda, "ImportoSconto")
                        + DataTableHelper.GetField<decimal>(drTestaCoda, "TotNonImp")
                        - DataTableHelper.GetField<decimal>(drTestaCoda, "TotOmaggi");
                }
                else
                {
                    importo = DataTableHelper.GetField<decimal>(drTestaCoda, "TotImponibile")
                        - speseDaRipartire
                        - DataTableHelper.GetField<decimal>(drTestaCoda, "ImportoMagg")
                        + DataTableHelper.GetField<decimal>(drTestaCoda, "ImportoSconto")
                        + DataTableHelper.GetField<decimal>(drTestaCoda, "TotNonImp");
                }
            }
            else
            {
                // When amounts include tax, the document total is the starting point instead.
                // Non-taxable amounts are already in it, so they are not added.
                if (noScontoSuOmaggio)
                {
                    importo = DataTableHelper.GetField<decimal>(drTestaCoda, "TotDocumento")
                        - speseDaRipartire
                        - DataTableHelper.GetField<decimal>(drTestaCoda, "ImportoMagg")
                        - DataTableHelper.GetField<decimal>(drTestaCoda, "TotOmaggi")
                        + DataTableHelper.GetField<decimal>(drTestaCoda, "ImportoSconto");
                }
                else
                {
                    importo = DataTableHelper.GetField<decimal>(drTestaCoda, "TotDocumento")
                        - speseDaRipartire
                        - DataTableHelper.GetField<decimal>(drTestaCoda, "ImportoMagg")
                        + DataTableHelper.GetField<decimal>(drTestaCoda, "ImportoSconto");
                }
            }

            // For sales the CONAI amount is also removed from the base. This column is selected
            // only for the sales family, which is why the check on family comes first.
            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                return importo - DataTableHelper.GetField<decimal>(drTestaCoda, "TotImportoCONAI");
            }

            return importo;
        }

        /// <summary>
        /// Builds the WHERE clause: a fixed set of document type codes per family, then optional
        /// date bounds. Each bound is added to the SQL and to pars only when its date is set.
        /// </summary>
        private string ComponiWhere(ref DataParameters pars)
        {
            StringBuilder sqlWhere = new StringBuilder();

            sqlWhere.Append("WHERE ");

            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                // These type codes are fixed per family. Receipts are matched on a single code.
                sqlWhere.Append("TipoDocumento IN (4,5,6) ");
            }
            else if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                sqlWhere.Append("TipoDocumento IN (13,14) ");
            }
            else
            {
                sqlWhere.Append("TipoDocumento = 32 ");
            }

            // Each date bound is independent, so any mix of from/to bounds on document and
            // registration date is allowed, and with none set only the type filter remains.
            if (!DBHelper.IsNullDate(this.Entity.DataDocumentoDa))
            {
                sqlWhere.Append("AND DataDocumento >= @DataDocumentoDa ");
                pars.Add(new DataParameter("@DataDocumentoDa", DataType.Date, this.Entity.DataDocumentoDa));
            }
            if (!DBHelper.IsNullDate(this.Entity.DataDocumentoA))
            {
                sqlWhere.Append("AND DataDocumento <= @DataDocumentoA ");
                pars.Add(new DataParameter("@DataDocumentoA", DataType.Date, this.Entity.DataDocumentoA));
            }
            if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneDa))
            {
                sqlWhere.Append("AND DataRegistrazione >= @DataRegistrazioneDa ");
                pars.Add(new DataParameter("@DataRegistrazioneDa", DataType.Date, this.Entity.DataRegistrazioneDa));
            }
            if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneA))
            {
                sqlWhere.Append("AND DataRegistrazione <= @DataRegistrazioneA ");
                pars.Add(new DataParameter("@DataRegistrazioneA", DataType.Date, this.Entity.DataRegistrazioneA));
            }

            return sqlWhere.ToString();
        }
    }
}
