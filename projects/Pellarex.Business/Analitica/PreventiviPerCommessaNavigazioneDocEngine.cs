/*
 * Builds the document-navigation list for a job quote ("preventivo per commessa"). It reads the
 * quote's own link record at level 0, then walks the documents that fulfil it, recursively and
 * depth first, giving each step a level one higher than its parent. Depending on the filter
 * checkboxes and the licensed modules, it then adds ledger entries, due dates and analytic
 * movements. Each of these is found by loading the collected documents into a temporary table on
 * one open DataDB connection and querying against it. Every later reader gets the list as grown so
 * far, so the order of the steps in EseguiLettura matters.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Navigation engine for job quotes, layered on the shared document-navigation engine, which
    /// supplies mEntity, the filters and the table-based readers called here.
    /// </summary>
    public class PreventiviPerCommessaNavigazioneDocEngine : Pellarex.Common.DocumentoCommonNavigazioneDocEngine
    {
        /// <summary>
        /// Protected, so only derived classes create instances; itemName is passed unchanged to the
        /// base engine.
        /// </summary>
        protected PreventiviPerCommessaNavigazioneDocEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base mEntity, used for IdDoc and TipoDocumento of the quote; the cast
        /// throws if mEntity holds another entity type. Filters are read through base.Entity
        /// instead.
        /// </summary>
        protected PreventiviPerCommessaNavigazioneDocEntity Entity
        {
            get { return (PreventiviPerCommessaNavigazioneDocEntity)this.mEntity; }
        }

        /// <summary>
        /// Assembles the full list in a fixed order: the quote link, then the successors, then
        /// ledger entries, due dates, extra-accounting job movements, and finally job and
        /// cost-centre movements.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            //Recupero tutti i documenti (anche chiusi) dai quali è stato creato il documento corrente
            List<RecordNavigazioneDocumenti> documentiPrecedenti = LeggiDocumentiPrecedenti();

            //Aggiungo i documenti precednti ai documenti
            List<RecordNavigazioneDocumenti> documenti = new List<RecordNavigazioneDocumenti>();
            // The quote record comes first in the result. From then on, the result list is the
            // input to every later reader.
            documenti.AddRange(documentiPrecedenti);

            //Recupero i documenti successivi (anche chiusi) generati dal documento corrente
            List<RecordNavigazioneDocumenti> documentiSuccessivi = new List<RecordNavigazioneDocumenti>();
            // Starts the recursive walk from the first record of the quote link, at level 1. That
            // record must exist, because indexing an empty list throws. The method's return value
            // is ignored, since the ref list already holds the results.
            LeggiDocumentiSuccessivi(documentiPrecedenti[0].IdDocLink, (Pellarex.Enum.TipologiaDocumento)documentiPrecedenti[0].TipoDocumentoLink, ref documentiSuccessivi, 1);
            documenti.AddRange(documentiSuccessivi);

            //Recupero le prime note
            if (base.Entity.Filtri[2].IsChecked)
            {
                // Ledger entries need the accounting module; with the filter checked but no
                // license, nothing is added.
                if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Contabilita))
                {
                    // Both ledger readers get the list before either adds entries, so the second
                    // does not see the first's results.
                    documenti.AddRange(LeggiPrimeNote(documenti));
                    // Called only if the entries from LeggiPrimeNote have been added, with the
                    // same list of documents.
                    documenti.AddRange(LeggiPrimeNoteAutoFattSplit(documenti));
                }
            }

            //Recupero le scadenze
            if (base.Entity.Filtri[3].IsChecked)
            {
                // Due dates need the same accounting license as ledger entries. Their lookup list
                // already includes any ledger entries added above.
                if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Contabilita))
                {
                    // Only invoice, credit-note and receipt records in the list drive the lookup;
                    // see LeggiScadenze.
                    documenti.AddRange(LeggiScadenze(documenti));
                }
            }

            //Recupero i movimenti analitici                
            if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.AnaliticaCommesse))
            {
                //Movimenti analitici di commessa extra-contabile
                if (base.Entity.Filtri[0].IsChecked)
                {
                    // Uses only MovimentoCommessa records in the list as keys.
                    documenti.AddRange(this.LeggiMovimentiAnaliticiCommessaExtraContabile(documenti));
                }

                // Filter index 1 drives two readers, job movements and cost-centre movements.
                if (base.Entity.Filtri[1].IsChecked)
                {
                    // Its key set is every record that is not a MovimentoCommessa, including
                    // ledger entries and due dates added above, if any.
                    documenti.AddRange(this.LeggiMovimentiAnaliticiCommessa(documenti));
                    // Runs after the job movements have been appended, so those records are part
                    // of its input.
                    documenti.AddRange(this.LeggiMovimentiAnaliticiCdC(documenti));
                }
            }

            // Returns one flat list. The tree shape survives only through each record's
            // LivelloLink.
            return documenti;
        }

        /// <summary>
        /// Fetches ledger entries for the issued sales documents found in the navigation.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            // The connection stays open from CREATE to DROP, because the temporary table exists
            // only for this session and LeggiTestePrimeNote must read it through the same dt.
            DataDB dt = DataDBFactory.DBCreate();
            dt.Open();

            // The Livello column keeps each document's navigation level next to its id and type
            // for the query that reads the table.
            string sql = string.Empty;

            //Creo una tabella temporanea e ci inserisco i documenti                        
            sql = "CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            // The temporary table is created before any inserts.
            dt.ExecuteCommand(sql);

            //Inserisco le Fatture e le NC nella tabella temporanea
            foreach (var r in documenti.Where(a => a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.FatturaEmessa
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.FatturaEmessaProvvisoria
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.RicevutaFiscale
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria))
            {

                // One parameterised INSERT is run per qualifying document. Six types pass the
                // filter: issued invoices, credit notes and receipts, each final or provisional.
                DataParameters par = new DataParameters();
                // The parameter names carry the @ prefix here, matching the placeholders in the
                // INSERT text.
                par.Add(new DataParameter("@IdDoc", DataType.Int, r.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, r.TipoDocumentoLink));
                // LivelloLink is copied as is, so each ledger entry can be placed relative to the
                // document it came from.
                par.Add(new DataParameter("@Livello", DataType.Int, r.LivelloLink));

                // With no matching documents, the table stays empty and the read below runs
                // against an empty table.
                sql = "INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                dt.ExecuteCommand(sql, par);
            }

            // Runs on the same dt, so it can see #DocumentiContabili.
            List<RecordNavigazioneDocumenti> primenote = LeggiTestePrimeNote(dt);

            // The table is dropped before the connection closes, on the success path.
            dt.ExecuteCommand("DROP TABLE #DocumentiContabili");
            // Closed only after the read and the drop have finished.
            dt.Close();

            // Holds only the ledger-entry records; EseguiLettura appends them to the main list.
            return primenote;
        }

        /// <summary>
        /// Same table-load-and-read pattern as LeggiPrimeNote, but the table has its own name and a
        /// wider type filter.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            // Opened before the CREATE so the temporary table belongs to this connection's
            // session.
            DataDB dt = DataDBFactory.DBCreate();
            dt.Open();

            // Reused for both the CREATE and each INSERT statement.
            string sql = string.Empty;

            //Creo una tabella temporanea e ci inserisco i documenti                        
            sql = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            // Creates the temporary table before the loop fills it.
            dt.ExecuteCommand(sql);

            //Inserisco le Fatture e le NC nella tabella temporanea
            foreach (var r in documenti.Where(a => a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.FatturaEmessa
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.FatturaEmessaProvvisoria
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.RicevutaFiscale
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.FatturaRicevuta
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.FatturaRicevutaProvvisoria
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoRicevuta
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleRicevuta
                                                || a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleRicevutaProvvisoria))
            {

                // Twelve types qualify: the six issued types plus the received invoices, credit
                // notes and receipts, final and provisional, because due dates apply to both
                // sides.
                DataParameters par = new DataParameters();
                // Each insert gets a fresh parameter set, built from one matching record.
                par.Add(new DataParameter("@IdDoc", DataType.Int, r.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, r.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, r.LivelloLink));

                // Inserts one key row for each qualifying record.
                sql = "INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                dt.ExecuteCommand(sql, par);
            }

            // Reads the due dates through the same open connection that holds the table.
            List<RecordNavigazioneDocumenti> scadenze = LeggiDatiScadenze(dt);

            // Dropped before Close, as in LeggiPrimeNote.
            dt.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
            // Released only after the table is gone.
            dt.Close();

            // Only the due-date records are returned; the caller merges them.
            return scadenze;
        }

        /// <summary>
        /// Looks up analytic movements keyed by MovimentoCommessa documents only. The set is the
        /// exact complement of the one used by LeggiMovimentiAnaliticiCommessa, and both feed the
        /// same reader.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiMovimentiAnaliticiCommessaExtraContabile(List<RecordNavigazioneDocumenti> documenti)
        {
            // A new connection is opened for this lookup.
            DataDB dt = DataDBFactory.DBCreate();
            dt.Open();

            // Holds the SQL text for both statements below.
            string sql = string.Empty;

            //Creo una tabella temporanea e ci inserisco i documenti                        
            sql = "CREATE TABLE #MovimentiAnaliticiCommessa (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            // The table has the same name and layout as in LeggiMovimentiAnaliticiCommessa,
            // because both methods are read by LeggiTesteMovimentiAnaliticiCommessa.
            dt.ExecuteCommand(sql);

            //Inserisco i documenti del modulo estrazioni
            foreach (var r in documenti.Where(a => a.TipoDocumentoLink == (int)Pellarex.Enum.TipologiaDocumento.MovimentoCommessa))
            {

                // Builds the parameters for one MovimentoCommessa record per loop pass.
                DataParameters par = new DataParameters();
                // Each record is stored with its id, type and level.
                par.Add(new DataParameter("@IdDoc", DataType.Int, r.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, r.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, r.LivelloLink));

                // With no MovimentoCommessa in the list, the reader sees an empty table.
                sql = "INSERT INTO #MovimentiAnaliticiCommessa(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                dt.ExecuteCommand(sql, par);
            }

            // The shared reader resolves movements from whatever keys the table holds.
            List<RecordNavigazioneDocumenti> movimentiAnalitici = LeggiTesteMovimentiAnaliticiCommessa(dt);

            // This method ends by closing the connection; it runs no DROP statement.
            dt.Close();

            // Only the movement records found are returned.
            return movimentiAnalitici;
        }

        /// <summary>
        /// Looks up analytic job movements generated by any non-movement document, for example
        /// quotes, orders, transport documents (DDT), invoices, or records added earlier such as
        /// ledger entries.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiMovimentiAnaliticiCommessa(List<RecordNavigazioneDocumenti> documenti)
        {
            // A separate connection is opened from the one used by the extra-accounting reader.
            DataDB dt = DataDBFactory.DBCreate();
            dt.Open();

            // Reused for the CREATE and each INSERT.
            string sql = string.Empty;
            
            //Creo una tabella temporanea e ci inserisco i documenti                        
            sql = "CREATE TABLE #MovimentiAnaliticiCommessa (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            // Created empty before it is filled from the list.
            dt.ExecuteCommand(sql);
            
            //Inserisco tutti i documenti che potrebbero aver generato movimenti analitici
            foreach (var r in documenti.Where(a => a.TipoDocumentoLink != (int)Pellarex.Enum.TipologiaDocumento.MovimentoCommessa))
            {

                // Every record except MovimentoCommessa is inserted, so the key set can be large.
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, r.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, r.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, r.LivelloLink));

                // Inserts the record's id, type and level.
                sql = "INSERT INTO #MovimentiAnaliticiCommessa(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                dt.ExecuteCommand(sql, par);
            }

            // The same reader as the extra-accounting variant, but fed the opposite key set.
            List<RecordNavigazioneDocumenti> movimentiAnalitici = LeggiTesteMovimentiAnaliticiCommessa(dt);

            // Closed with no DROP statement, like the extra-accounting variant.
            dt.Close();

            // Returned for EseguiLettura to append.
            return movimentiAnalitici;
        }

        /// <summary>
        /// Restituisce tutti i documenti successivi a quello corrente. Alla fine della ricerca la lista documentiSuccessivi conterrà tutti i documenti successivi a quello corrente.
        /// </summary>
        /// <param name="idDoc">Id del documento del documento corrente</param>
        /// <param name="tipoDocumento">Tipo del documento corrente</param>
        /// <param name="documentiSuccessivi">Lista che conterrà i documenti successivi a quello corrente</param>
        /// <param name="livelloLink">Livello del collegamento</param>
        /// <returns>Lista dei documenti successivi e relativo tipo documento</returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, Pellarex.Enum.TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // Returns one row per document row (ATTDocRighe) whose fulfilment detail points at
            // @TipoDocumento/@IdDoc. Rows with TipoRiga 3 are left out. There is no DISTINCT, so a
            // document that fulfils several rows appears once for each of them. @Livello is echoed
            // back as LivelloLink.
            string sql = "SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,\r\n";
            // ItemName maps each numeric type code to a navigation target name; codes outside the
            // listed ones give NULL.
            sql += "                                ItemName =  CASE td.TipoDocumento \r\n";
            sql += "                                                WHEN 1 THEN 'OfferteVendita'\r\n";
            sql += "                                                WHEN 2 THEN 'OrdiniCliente'\r\n";
            sql += "                                                WHEN 3 THEN 'DdtEmessi'\r\n";
            sql += "                                                WHEN 4 THEN 'FattureEmesse'\r\n";
            sql += "                                                WHEN 54 THEN 'FattureEmesseProvvisorie'\r\n";
            sql += "                                                WHEN 5 THEN 'NoteAccreditoEmesse'\r\n";
            sql += "                                                WHEN 55 THEN 'NoteAccreditoEmesseProvvisorie'\r\n";
            sql += "                                                WHEN 6 THEN 'RicevuteFiscali'\r\n";
            sql += "                                                WHEN 56 THEN 'RicevuteFiscaliProvvisorie'\r\n";
            sql += "                                                WHEN 7 THEN 'DdtEmessiAFornitore'                                                \r\n";
            sql += "                                            END\r\n";
            // The joins go from header to rows, to each row's fulfilment detail, to the type table
            // for colour and description.
            sql += "                        FROM ATTDocTeste t\r\n";
            sql += "                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc\r\n";
            sql += "                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga\r\n";
            sql += "                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento\r\n";
            sql += "                        WHERE TipoDocumentoLink > 0 AND ra.TipoDocumentoLink = @TipoDocumento\r\n";
            sql += "                                AND ra.IdDocumentoLink = @IdDoc                                                                            \r\n";
            sql += "                                AND r.TipoRiga <> 3 ";
            
            // This connection is never opened explicitly, unlike the temporary-table methods;
            // ExecuteRead is relied on to manage it.
            DataDB dt = DataDBFactory.DBCreate();

            //Creo i parametri
            DataParameters par = new DataParameters();
            // These names have no @ prefix, unlike the INSERT parameters above.
            par.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            // The enum is passed as the parameter value, to be compared with ra.TipoDocumentoLink.
            par.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            // The caller passes 1 for direct successors, and each recursion adds 1. For example,
            // an order found at level 1 leads to its DDT at 2 and then the invoice at 3.
            par.Add(new DataParameter("Livello", DataType.Int, livelloLink));

            //Leggo i documenti successivi
            List<RecordNavigazioneDocumenti> documenti = dt.ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, par);
            // The recursion stops when a document has no successor rows.
            if (documenti.Count() > 0)
            {
                // All children of this level are appended before any grandchild, so the list holds
                // siblings together, followed by each child's descendants.
                documentiSuccessivi.AddRange(documenti);
                foreach (var d in documenti)
                {
                    //Genero il link al documento corrente e cerco i suoi successivi
                    AggiungiLinkDocumenti(d);
                    // Every returned row is expanded again, so duplicate rows for the same
                    // document are each walked separately.
                    LeggiDocumentiSuccessivi(d.IdDocLink, (Pellarex.Enum.TipologiaDocumento)d.TipoDocumentoLink, ref documentiSuccessivi, (livelloLink + 1));
                }
            }

            // Returns the same list passed by ref, not a copy.
            return documentiSuccessivi;
        }

        /// <summary>
        /// Restituisce il link al documento corrente
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            // The parameter set and connection built here are not passed to the lookup below,
            // which builds its own.
            DataParameters dtpars = new DataParameters();

            DataDB dt = DataDBFactory.DBCreate();

            //Preparo i parametri per l'estrazione delle righe
            dtpars.Add(new DataParameter("IdDoc", DataType.Int, this.Entity.IdDoc));

            // Despite the method name, it holds only the current quote's own link record, not
            // earlier documents.
            List<RecordNavigazioneDocumenti> list = new List<RecordNavigazioneDocumenti>();

            //Estraggo il link al documento corrente
            list.AddRange(LeggiLinkDocumentoCorrente(this.Entity.IdDoc));

            // Normally one record at level 0. It is empty if no quote has that IdPreventivo, and
            // EseguiLettura then fails at index 0.
            return list;
        }

        /// <summary>
        /// Estrae il link al documento corrente
        /// </summary>
        /// <param name="idDoc">ID del documento corrente</param>
        protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
        {
            // The quote id is the only bound parameter; the document type is spliced into the text
            // instead.
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            // {TD} is a placeholder used three times: as TipoDocumentoLink, in the type-table join
            // and in the CASE. Row fields are mapped onto navigation columns: IdPreventivo,
            // NumeroPreventivo and DataRegistrazione, with IdRigaLink and LivelloLink fixed at 0.
            string sql = "SELECT t.IdPreventivo As IdDocLink, {TD} As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroPreventivo AS NumeroDocumento, t.DataRegistrazione AS DataDocumento, \r\n"
                       + "                                    td.Colore, td.Descrizione, 0 As LivelloLink,\r\n"
                       + "                                    ItemName =  CASE td.TipoDocumento \r\n"
                       + "                                                    WHEN {TD} THEN 'PreventiviPerCommessa' \r\n"
                       + "                                                END\r\n"
                       + "                           FROM ANAPreventiviCommessa t\r\n"
                       + "                           INNER JOIN STDTipologieDocumento td on td.TipoDocumento = {TD}\r\n"
                       + "                           WHERE t.IdPreventivo = @IdDoc ";
            // Replaces each {TD} with the entity's type as a decimal integer. With a value N, the
            // type-table join matches N, and the CASE yields 'PreventiviPerCommessa' for that row.
            sql = sql.Replace("{TD}", Convert.ToString((int)this.Entity.TipoDocumento));
            // Runs on a fresh DataDB rather than a stored connection and returns the record list
            // directly.
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, par);
        }
    }
}
