/*
 * Builds the document-navigation list for a packing list. It walks back through the documents its
 * rows were evaded from, adds the packing list itself at level 0, and walks forward recursively
 * through documents that reference it. It then optionally appends warehouse movements, prime note
 * and scadenze rows. EseguiLettura drives this order, and the prime note and scadenze readers
 * stage the collected document keys in SQL Server temporary tables that they read through the same
 * connection. Levels are negative for predecessors, 0 for the current document and positive for
 * successors.
 */
namespace Pellarex.Vendite
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// Derives from DocumentoCommonNavigazioneDocEngine, not the sales engine, and overrides the
    /// readers for predecessors, the current document, prime note and scadenze.
    /// LeggiDocumentiSuccessivi is declared here as a new virtual method.
    /// </summary>
    public class PackingListNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
    {
        protected PackingListNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Casts the inherited mEntity to the packing-list entity type. A non-null entity of
        /// another type throws InvalidCastException on every access, while null passes through as
        /// null.
        /// </summary>
        protected PackingListNavigazioneDocEntity Entity => (PackingListNavigazioneDocEntity)this.mEntity;

        /// <summary>
        /// Assembles the result in a fixed order: predecessors (which already include the current
        /// document), successors, then the optional blocks. Each optional block reads the list
        /// built so far, so moving a block changes which documents it sees.
        /// </summary>
        protected override System.Collections.Generic.List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Returns ancestors at negative levels plus the packing list itself at level 0, each
            // already passed through AggiungiLinkDocumenti.
            var documentiPrecedenti  = this.LeggiDocumentiPrecedenti();
            var documentiSuccessivi  = new List<RecordNavigazioneDocumenti>();
            // Starts the forward walk at level 1 with row id 0, which the query treats as any row
            // of the packing list. The method fills documentiSuccessivi in place.
            this.LeggiDocumentiSuccessivi(this.Entity.IdDoc, this.Entity.TipoDocumento, ref documentiSuccessivi, 1, 0);

            var documenti            = new List<RecordNavigazioneDocumenti>();
            documenti.AddRange(documentiPrecedenti);
            documenti.AddRange(documentiSuccessivi);

            // Each filter is found by its exact Text and the FirstOrDefault result is dereferenced
            // directly, so Filtri must contain an entry with that text. The license check runs
            // only when the box is checked, because && short-circuits.
            if (this.Entity.Filtri.Where(a => a.Text == "Movimenti Magazzino").FirstOrDefault().IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                // Movements are looked up for every document collected so far: predecessors, the
                // current document and successors alike.
                documenti.AddRange(this.LeggiMovimentiMagazzino(documenti));
            }

            if (this.Entity.Filtri.Where(a => a.Text == "Prime Note").FirstOrDefault().IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                var primeNote = this.LeggiPrimeNote(documenti);
                // A null or empty result skips the closing and split lookups, which take their
                // keys from the first prime note row.
                if (primeNote != null && primeNote.Count() > 0)
                {
                    documenti.AddRange(primeNote);
                    // Closing entries are looked up only from the first prime note row, one level
                    // below it. For example, a first row at LivelloLink 2 requests closing rows at
                    // level 3.
                    documenti.AddRange(this.LeggiPNChiusura(primeNote.FirstOrDefault().TipoDocumentoLink, primeNote.FirstOrDefault().IdDocLink, primeNote.FirstOrDefault().LivelloLink + 1));
                    // Receives the list after the prime note and closing rows were added, so it
                    // sees them alongside the documents.
                    documenti.AddRange(this.LeggiPrimeNoteAutoFattSplit(documenti));
                }
            }

            // Runs after the prime note block, so documenti may already hold prime note and
            // closing rows when the scadenze are staged. Only rows whose link type passes the
            // filter in LeggiScadenze are used.
            if (this.Entity.Filtri.Where(a => a.Text == "Scadenze").FirstOrDefault().IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                documenti.AddRange(this.LeggiScadenze(documenti));
            }

            return documenti;
        }

        /// <summary>
        /// Puts the keys of the qualifying documents into a local temporary table, which
        /// LeggiDatiScadenze reads through this same open connection. SQL Server drops a # table
        /// once the creating session ends or is reset.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            var query = string.Empty;
            // One connection serves the creation, filling, reading and dropping of the temporary
            // table, because a # table is visible only to the session that created it.
            var edp = DataDBFactory.DBCreate();
            edp.Open();

            // All three columns reject NULL and default to 0; they match the three parameters
            // inserted below.
            query = @"CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            edp.ExecuteCommand(query);
            // Uses the same types as LeggiPrimeNote plus link type codes 21 and 22. ToList takes a
            // snapshot before the inserts. Each matching row is inserted separately with no
            // duplicate check, so a repeated link appears repeatedly in the staged table.
            foreach (var doc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessaProvvisoria ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessaProvvisoria ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscaleProvvisoria ||
                                                     a.TipoDocumentoLink == 21 ||
                                                     a.TipoDocumentoLink == 22).ToList())
            {
                // A fresh parameter set is built per row, so values from a previous insert never
                // carry over.
                var parametersDocs = new DataParameters();
                parametersDocs.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parametersDocs.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parametersDocs.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                query = @"INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                edp.ExecuteCommand(query, parametersDocs);
            }

            // Must run before the DROP below, because LeggiDatiScadenze reads the staged table
            // through edp.
            var dataScadenze = this.LeggiDatiScadenze(edp);
            // Drops the table before closing, which frees the name; a second CREATE TABLE for an
            // existing # table in the same session fails.
            edp.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
            edp.Close();

            return dataScadenze;
        }

        /// <summary>
        /// Same staging pattern as LeggiScadenze, using #DocumentiContabili. Only invoices, credit
        /// notes and receipts, final or provisional, are staged.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            var query = string.Empty;

            // The same connection stays open from CREATE to DROP, because #DocumentiContabili
            // exists only in this session.
            var edp = DataDBFactory.DBCreate();
            edp.Open();

            query = @"CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            edp.ExecuteCommand(query);
            // Unlike LeggiScadenze, link type codes 21 and 22 are not staged here. Repeated links
            // are inserted once per occurrence.
            foreach (var doc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessaProvvisoria ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessaProvvisoria ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale ||
                                                     a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscaleProvvisoria).ToList())
            {
                var parametersDocs = new DataParameters();
                parametersDocs.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parametersDocs.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parametersDocs.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                query = @"INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                edp.ExecuteCommand(query, parametersDocs);
            }

            // LeggiTestePrimeNote receives the open connection and reads the staged keys; after
            // the DROP the table would no longer exist.
            var testePN = this.LeggiTestePrimeNote(edp);
            edp.ExecuteCommand("DROP TABLE #DocumentiContabili");
            edp.Close();
            // EseguiLettura checks this list for null or empty before it runs the closing and
            // split lookups.
            return testePN;
        }

        /// <summary>
        /// Depth-first forward walk. It finds documents whose evasion detail rows point at the
        /// given document (and at the given row, when idRiga is non-zero), appends them to
        /// documentiSuccessivi, then recurses into each one with the level raised by one. The same
        /// list is both passed by ref and returned.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink, int idRiga)
        {
            // Referencing rows of type 3 are skipped. DISTINCT leaves one result per referencing
            // document row, because r.IdRiga is among the selected columns. Type codes missing
            // from the CASE give a NULL ItemName.
            var queryDocumenti = @"SELECT DISTINCT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 1 THEN 'OfferteVendita'
                                                    WHEN 2 THEN 'OrdiniCliente'
                                                    WHEN 3 THEN 'DdtEmessi'
                                                    WHEN 4 THEN 'FattureEmesse'
                                                    WHEN 54 THEN 'FattureEmesseProvvisorie'
                                                    WHEN 5 THEN 'NoteAccreditoEmesse'
                                                    WHEN 55 THEN 'NoteAccreditoEmesseProvvisorie'
                                                    WHEN 6 THEN 'RicevuteFiscali'
                                                    WHEN 56 THEN 'RicevuteFiscaliProvvisorie'
                                                    WHEN 7 THEN 'DdtEmessiAFornitore'
                                                    WHEN 11 THEN 'OrdiniFornitore'
                                                    WHEN 12 THEN 'DdtRicevuti'
                                                    WHEN 13 THEN 'FattureRicevute'
                                                    WHEN 63 THEN 'FattureRicevuteProvvisorie'
                                                    WHEN 14 THEN 'NoteAccreditoRicevute'
                                                    WHEN 64 THEN 'NoteAccreditoRicevuteProvvisorie'
                                                    WHEN 15 THEN 'DdtRicevutiDaCliente'
                                                    WHEN 16 THEN 'RichiesteAcquisto'
                                                    WHEN 17 THEN 'OrdineLavorazione'
                                                    WHEN 18 THEN 'RichiesteOffertaFornitore'
                                                    WHEN 97 THEN 'Interventi'
                                                END
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                           INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE TipoDocumentoLink > 0 AND ra.TipoDocumentoLink = @TipoDocumento
                                 AND ra.IdDocumentoLink = @IdDoc 
                                 AND (ra.IdRigaLink = @IdRiga OR @IdRiga = 0)
                                 AND r.TipoRiga <> 3 ";

            var edp = DataDBFactory.DBCreate();
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            // Livello is echoed back as LivelloLink, so every row returned by one call carries the
            // same level.
            parameters.Add(new DataParameter("Livello", DataType.Int, livelloLink));
            parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));

            // Successors are always searched in the ATTDoc tables, not in the entity's own tables
            // that anchor the predecessor walk.
            queryDocumenti = queryDocumenti.Replace("{T}", "ATTDocTeste");
            queryDocumenti = queryDocumenti.Replace("{R}", "ATTDocRighe");
            queryDocumenti = queryDocumenti.Replace("{DE}", "ATTDocDettaglioEvasione");
            var documenti = edp.ExecuteRead<List<RecordNavigazioneDocumenti>>(queryDocumenti, parameters);

            // An empty result ends this branch of the recursion.
            if (documenti.Count() > 0)
            {
                documentiSuccessivi.AddRange(documenti);
                foreach (var doc in documenti)
                {
                    // Links are attached to each new row before descending, so a parent is
                    // processed ahead of its children.
                    this.AggiungiLinkDocumenti(doc);
                    // Passes the referencing row's id, so the next level follows only documents
                    // linked to that row. Example: the packing list finds document A row 5 at
                    // level 1; the next call asks for documents whose detail rows link to A row 5,
                    // at level 2.
                    this.LeggiDocumentiSuccessivi(doc.IdDocLink, (TipologiaDocumento)doc.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1, doc.IdRigaLink);
                }
            }

            return documentiSuccessivi;
        }

        /// <summary>
        /// Walks backward from the packing list through the evasion detail links with two recursive
        /// queries, one over the ATT tables and one over the PAS tables. It then appends the
        /// packing list itself and attaches links to every row.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            // The anchor reads the links of the packing list's own rows (type 3 excluded) at level
            // -1. Each recursion step follows the detail row named by IdRigaLink in the linked
            // document and lowers the level by one. Example: a packing list row links to document
            // X row 2 (level -1), and X row 2 links to document Y (level -2). Ascending order puts
            // the most distant ancestor first, and MAXRECURSION 1000 makes SQL Server stop with an
            // error beyond 1000 steps.
            var queryPrimoDocumento = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink, IdRigaLink, -1                    
                                        FROM {T} t
                                        INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                                        INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND IdDocumentoLink <> 0                    
                                              AND r.TipoRiga <> 3
                    
                                        UNION ALL
                                        SELECT ra.TipoDocumentoLink, ra.IdDocumentoLink, ra.IdRigaLink, P.LivelloLink - 1
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc                    
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        INNER JOIN PrimoDocumento P ON t.TipoDocumento = P.TipoDocumentoLink                    
                                            AND t.IdDoc = P.IdDocumentoLink                                                                              
                                            AND ra.IdDocumentoLink <> 0    
                                            AND ra.IdRiga = P.IdRigaLink
                                            AND r.TipoRiga <> 3
                                        )

                                        SELECT TipoDocumentoLink, IdDocumentoLink As IdDocLink, IdRigaLink, LivelloLink,
                                               td.Descrizione, ta.NumeroDocumento, ta.DataDocumento, td.Colore, 
                                               ItemName =  CASE td.TipoDocumento 
                                                                WHEN 1 THEN 'OfferteVendita'
                                                                WHEN 2 THEN 'OrdiniCliente'
                                                                WHEN 3 THEN 'DdtEmessi'
                                                                WHEN 4 THEN 'FattureEmesse'
                                                                WHEN 54 THEN 'FattureEmesseProvvisorie'
                                                                WHEN 5 THEN 'NoteAccreditoEmesse'
                                                                WHEN 55 THEN 'NoteAccreditoEmesseProvvisorie'
                                                                WHEN 6 THEN 'RicevuteFiscali'
                                                                WHEN 56 THEN 'RicevuteFiscaliProvvisorie'
                                                                WHEN 7 THEN 'DdtEmessiAFornitore'
                                                                WHEN 11 THEN 'OrdiniFornitore'
                                                                WHEN 12 THEN 'DdtRicevuti'
                                                                WHEN 13 THEN 'FattureRicevute'
                                                                WHEN 63 THEN 'FattureRicevuteProvvisorie'
                                                                WHEN 14 THEN 'NoteAccreditoRicevute'
                                                                WHEN 64 THEN 'NoteAccreditoRicevuteProvvisorie'
                                                                WHEN 15 THEN 'DdtRicevutiDaCliente'
                                                                WHEN 16 THEN 'RichiesteAcquisto'
                                                                WHEN 17 THEN 'OrdineLavorazione'
                                                                WHEN 18 THEN 'RichiesteOffertaFornitore'
                                                                WHEN 97 THEN 'Interventi'
                                                            END


                                        FROM PrimoDocumento p
                                        INNER JOIN STDTipologieDocumento td on TipoDocumentoLink = td.TipoDocumento
                                        INNER JOIN ATTDocTeste ta ON p.IdDocumentoLink = ta.IdDoc AND TipoDocumentoLink = ta.TipoDocumento 
                                        WHERE TipoDocumentoLink > 0
                                        ORDER BY LivelloLink ASC
                                        OPTION(MAXRECURSION 1000)";

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, this.Entity.TipoDocumento));
            // The same parameter set is reused for both recursive queries.
            parameters.Add(new DataParameter("IdDoc", DataType.Int, this.Entity.IdDoc));

            // Only the anchor uses the entity's tables; the recursive step and the final header
            // join use the ATTDoc tables.
            queryPrimoDocumento = queryPrimoDocumento.Replace("{T}", this.Entity.TabellaTeste);
            queryPrimoDocumento = queryPrimoDocumento.Replace("{R}", this.Entity.TabellaRighe);
            queryPrimoDocumento = queryPrimoDocumento.Replace("{DE}", this.Entity.TabellaDettaglioEvasione);

            var edp = DataDBFactory.DBCreate();
            var documenti = edp.ExecuteRead<List<RecordNavigazioneDocumenti>>(queryPrimoDocumento, parameters);

            // Performs the same walk with an identical anchor, but the recursive step and the
            // header join use the PAS tables, so ancestors recorded there are returned.
            queryPrimoDocumento = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink, IdRigaLink, -1                    
                                        FROM {T} t
                                        INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                                        INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND IdDocumentoLink <> 0                    
                                              AND r.TipoRiga <> 3
                    
                                        UNION ALL
                                        SELECT ra.TipoDocumentoLink, ra.IdDocumentoLink, ra.IdRigaLink, P.LivelloLink - 1
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc                    
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        INNER JOIN PrimoDocumento P ON t.TipoDocumento = P.TipoDocumentoLink                    
                                            AND t.IdDoc = P.IdDocumentoLink                                                                              
                                            AND ra.IdDocumentoLink <> 0    
                                            AND ra.IdRiga = P.IdRigaLink
                                            AND r.TipoRiga <> 3
                                        )

                                        SELECT TipoDocumentoLink, IdDocumentoLink As IdDocLink, IdRigaLink, LivelloLink,
                                               td.Descrizione, ta.NumeroDocumento, ta.DataDocumento, td.Colore, 
                                               ItemName =  CASE td.TipoDocumento 
                                                                WHEN 1 THEN 'OfferteVendita'
                                                                WHEN 2 THEN 'OrdiniCliente'
                                                                WHEN 3 THEN 'DdtEmessi'
                                                                WHEN 4 THEN 'FattureEmesse'
                                                                WHEN 54 THEN 'FattureEmesseProvvisorie'
                                                                WHEN 5 THEN 'NoteAccreditoEmesse'
                                                                WHEN 55 THEN 'NoteAccreditoEmesseProvvisorie'
                                                                WHEN 6 THEN 'RicevuteFiscali'
                                                                WHEN 56 THEN 'RicevuteFiscaliProvvisorie'
                                                                WHEN 7 THEN 'DdtEmessiAFornitore'
                                                                WHEN 11 THEN 'OrdiniFornitore'
                                                                WHEN 12 THEN 'DdtRicevuti'
                                                                WHEN 13 THEN 'FattureRicevute'
                                                                WHEN 63 THEN 'FattureRicevuteProvvisorie'
                                                                WHEN 14 THEN 'NoteAccreditoRicevute'
                                                                WHEN 64 THEN 'NoteAccreditoRicevuteProvvisorie'
                                                                WHEN 15 THEN 'DdtRicevutiDaCliente'
                                                                WHEN 16 THEN 'RichiesteAcquisto'
                                                                WHEN 17 THEN 'OrdineLavorazione'
                                                                WHEN 18 THEN 'RichiesteOffertaFornitore'
                                                                WHEN 97 THEN 'Interventi'
                                                            END


                                        FROM PrimoDocumento p
                                        INNER JOIN STDTipologieDocumento td on TipoDocumentoLink = td.TipoDocumento
                                        INNER JOIN PASDocTeste ta ON p.IdDocumentoLink = ta.IdDoc AND TipoDocumentoLink = ta.TipoDocumento 
                                        WHERE TipoDocumentoLink > 0
                                        ORDER BY LivelloLink ASC
                                        OPTION(MAXRECURSION 1000)";

            queryPrimoDocumento = queryPrimoDocumento.Replace("{T}", this.Entity.TabellaTeste);
            queryPrimoDocumento = queryPrimoDocumento.Replace("{R}", this.Entity.TabellaRighe);
            queryPrimoDocumento = queryPrimoDocumento.Replace("{DE}", this.Entity.TabellaDettaglioEvasione);

            // Results of the second query are appended after the first, so the combined list is
            // ordered by level only within each part.
            documenti.AddRange(edp.ExecuteRead<List<RecordNavigazioneDocumenti>>(queryPrimoDocumento, parameters));

            // The current document comes last at level 0, with one record per non-type-3 row of
            // the packing list.
            documenti.AddRange(this.AggiungiDocumentoCorrente(this.Entity.IdDoc));

            // AggiungiLinkDocumenti runs on ancestors and on the current document alike.
            foreach (var doc in documenti)
            {
                this.AggiungiLinkDocumenti(doc);
            }

            return documenti;
        }

        /// <summary>
        /// Reads the packing list's rows from the entity's tables at level 0 without DISTINCT, so a
        /// document with several rows yields several records that share the same IdDocLink.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            // ItemName is set only when the type code is 74; any other code yields NULL.
            var query = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 74 THEN 'PackingList'
                                                END
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdDoc = @IdDoc AND r.TipoRiga <> 3 ";
            query = query.Replace("{T}", this.Entity.TabellaTeste);
            query = query.Replace("{R}", this.Entity.TabellaRighe);
            query = query.Replace("{DE}", this.Entity.TabellaDettaglioEvasione);

            var edp = DataDBFactory.DBCreate();
            return edp.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parameters);
        }
    }
}
