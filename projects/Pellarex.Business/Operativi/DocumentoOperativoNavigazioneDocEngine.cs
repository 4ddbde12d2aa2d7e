/*
 * Builds the navigation list for an operational document: records of linked documents, each tagged
 * with a signed level relative to the current one. EseguiLettura first reads predecessors with a
 * recursive SQL query (negative levels), then the current document (level 0), then successors
 * through recursive C# calls (positive levels). It then appends packing lists, receipts,
 * warehouse, accounting, production and test-report records, depending on document type, filter
 * checkboxes and licensed modules. Header, row and fulfilment-detail table names come from Entity
 * and replace {T}, {R} and {DE} before a query runs. Several readers take the list built so far
 * and follow links from records already in it, so the order of the steps in EseguiLettura matters.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Operativi;

/// <summary>
/// Abstract engine whose document tables are chosen by its entity; the entity must be a
/// DocumentoOperativoNavigazioneDocEntity, otherwise the Entity property cannot be used.
/// </summary>
public abstract class DocumentoOperativoNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
{
    #region Constructor

    /// <summary>
    /// Passes the item name straight to the base engine; no state of its own is set.
    /// </summary>
    protected DocumentoOperativoNavigazioneDocEngine(string itemName) : base(itemName) { }

    #endregion

    #region Eproperties

    /// <summary>
    /// Typed view of the base entity field, cast again on every access; it throws
    /// InvalidCastException if the engine holds any other entity type. IdDoc, TipoDocumento, Filtri
    /// and the three table names are all read through it.
    /// </summary>
    protected DocumentoOperativoNavigazioneDocEntity Entity => (DocumentoOperativoNavigazioneDocEntity)mEntity;

    #endregion

    #region Lettura


        /// <summary>
        /// Legge i documenti collegati al documento corrente
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Predecessors come back sorted by level, farthest first, followed by the current
            // document's rows at level 0.
            var docPrecedenti = LeggiDocumentiPrecedenti();
            var docSuccessivi = new List<RecordNavigazioneDocumenti>();
            // Successors are collected into docSuccessivi through the ref parameter, starting at
            // level 1 and adding 1 per step: from this order, a DDT made from it lands at level 1
            // and an invoice made from that DDT at level 2.
            LeggiDocumentiSuccessivi(Entity.IdDoc, Entity.TipoDocumento, ref docSuccessivi, 1);

            // Predecessors go first and successors after them; every later step appends to this
            // same list.
            var result = new List<RecordNavigazioneDocumenti>();
            result.AddRange(docPrecedenti);
            result.AddRange(docSuccessivi);

            // Receipts are looked for only when the current document has one of these four types.
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumento == TipologiaDocumento.DDTEmesso || Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
            {
                // Requires Filtri to hold an entry whose Text is exactly "Scontrini"; otherwise
                // FirstOrDefault returns null and reading IsChecked throws NullReferenceException.
                // Every filter lookup below has the same requirement for its own text.
                if (Entity.Filtri.Where(a => a.Text == "Scontrini").FirstOrDefault().IsChecked)
                {
                    // The receipt reader starts only from customer orders already in result, so it
                    // has to run after predecessors and successors are merged.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
                        result.AddRange(LeggiScontrini(result));
                }
            }

            // Packing lists linked to the documents found so far are read through the base engine,
            // before the order-based lookups below.
            result.AddRange(LeggiPackingListDaDdtEmessoFatturaEFornitori(result, false));

            // The order-based packing-list lookups are a fallback: they run only when no record
            // collected so far has the packing-list type.
            if (result.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.PackingList).Count() == 0)
            {
                // Both readers append their findings directly to result and return that same list;
                // the work-order reader runs second and so also sees the records the order reader
                // added.
                result.AddRange(LeggiPackingListDaOrdine(result));
                result.AddRange(LeggiPackingListDaOrdineLavorazione(result));
            }

            // Recupero tutti i dati legati all'Area Magazzino
            if (Entity.Filtri.Where(a => a.Text == "Movimenti Magazzino").FirstOrDefault().IsChecked)
            {
                // Warehouse movements need both the filter and the Magazzino module license, and
                // are read relative to the records collected so far.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
                    result.AddRange(LeggiMovimentiMagazzino(result));
            }

            // Recupero tutti i dati legati all'Area Contabilità
            if (Entity.Filtri.Where(a => a.Text == "Prime Note").FirstOrDefault().IsChecked)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                {
                    // LeggiPrimeNote may return null or an empty list; either case skips the
                    // closing-entry and split-entry reads.
                    List<RecordNavigazioneDocumenti> pn = LeggiPrimeNote(result);

                    if (pn != null && pn.Count() > 0)
                    {
                        result.AddRange(pn);
                        // Closing entries are read only from the first journal entry returned, one
                        // level deeper than it: an entry at level 2 puts its closing entries at
                        // level 3.
                        result.AddRange(LeggiPNChiusura(pn.FirstOrDefault().TipoDocumentoLink, pn.FirstOrDefault().IdDocLink, pn.FirstOrDefault().LivelloLink + 1));

                        // Runs after pn has been appended, so the journal entries are already in
                        // result when this reader looks.
                        result.AddRange(LeggiPrimeNoteAutoFattSplit(result));
                    }
                }
            }

            // Recupero tutti i dati legati all'Area Contabilità Scadenze
            if (Entity.Filtri.Where(a => a.Text == "Scadenze").FirstOrDefault().IsChecked)
            {
                // Due dates share the Contabilita license with journal entries but have their own
                // filter; they are read after the journal entries have been appended.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                    result.AddRange(LeggiScadenze(result));
            }

            // Ordini di Produzione
            if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                // Production orders are added only when the current document is a customer order,
                // and only for the current document itself.
                if (Entity.Filtri.Where(a => a.Text == "Ordini Produzione").FirstOrDefault().IsChecked)
                    result.AddRange(LeggiOrdiniProduzione());
            }



            // Report di Collaudo
            if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente || Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
            {
                // Test reports apply only to the received-goods and received-invoice types listed
                // above, and need both this filter and the Qualita license.
                if (Entity.Filtri.Where(a => a.Text == "Rapporti di Collaudo").FirstOrDefault().IsChecked)
                {
                    // Reports are looked up for each level-1 record of the MovimentoScarico type.
                    // The selection is copied with ToList because result grows inside the loop,
                    // and adding to a List while enumerating it throws InvalidOperationException.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                    {
                        // Leggo i dati successivi ai rapporti di collaudo
                        foreach (var rapporto in result.Where(a => a.LivelloLink == 1 && a.TipoDocumentoLink==(int)TipologiaDocumento.MovimentoScarico).ToList())
                        {
                            // Each movement's reports come back at fixed level 2, one step beyond
                            // the level-1 movement.
                            result.AddRange(LeggiRapportiDiCollaudoSuccessivi(rapporto.IdDocLink));
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Legge i documenti precedenti. Passa attraverso i dettagli x risalire ai precedenti in qualsiasi modo siano stati generati
        /// </summary>
        /// <returns></returns>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            // Only the current document's type and id are parameters; table names are substituted
            // into the text below because SQL parameters cannot stand in for table names.
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("TipoDocumento", DataType.Int, Entity.TipoDocumento));
            parms.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));

            // Recursive CTE that walks links backwards. The anchor takes each fulfilment-detail
            // link of the current document's rows, skipping rows with TipoRiga 3 and links with id
            // 0, at level -1. Each recursive step takes the links of the exact row the previous
            // level pointed to, one level lower: for invoice ← DDT ← order, the DDT is at -1 and
            // the order at -2. The outer select adds number, date, colour and item name, keeps
            // types above 0, sorts farthest first and caps recursion at 1000 levels.
            var query = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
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
                                        FROM {T} t
                                        INNER JOIN {R} r ON T.IdDoc = R.IdDoc                    
                                        INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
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
                                        INNER JOIN {T} ta ON p.IdDocumentoLink = ta.IdDoc AND TipoDocumentoLink = ta.TipoDocumento 
                                        WHERE TipoDocumentoLink > 0
                                        ORDER BY LivelloLink ASC
                                        OPTION(MAXRECURSION 1000)";
                             
            // The same header table is used for the current document, every recursive step and the
            // final number and date lookup, so a predecessor is returned only when its header row
            // exists in Entity.TabellaTeste.
            query = query.Replace("{T}", Entity.TabellaTeste);
            query = query.Replace("{R}", Entity.TabellaRighe);
            query = query.Replace("{DE}", Entity.TabellaDettaglioEvasione);

            // Rows for the current document are appended after the query result, so level 0
            // follows the negative levels even though the SQL sort covered only predecessors.
            var result = DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parms);
            result.AddRange(AggiungiDocumentoCorrente(Entity.IdDoc));

            // AggiungiLinkDocumenti is applied to the predecessors and to the current document's
            // records alike.
            foreach (var item in result)
                AggiungiLinkDocumenti(item);

            return result;
        }

        /// <summary>
        /// Funzione ricorsiva che recupera tutti i documenti successivi di quelli a cui siamo arrivati
        /// </summary>
        /// <param name="idDoc"></param>
        /// <param name="tipoDocumento"></param>
        /// <param name="documentiSuccessivi"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // Finds documents in the same tables whose fulfilment-detail rows point at idDoc and
            // tipoDocumento, one row per linking row. The level is passed in as @Livello rather
            // than computed in SQL, and rows with TipoRiga 3 are skipped as in the predecessor
            // query. A CASE without ELSE leaves ItemName NULL for types it does not list.
            var query = @"SELECT DISTINCT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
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
                                 AND r.TipoRiga <> 3 ";

            // Each recursive call creates its own database object for its single query.
            var db = DataDBFactory.DBCreate();
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parms.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            parms.Add(new DataParameter("Livello", DataType.Int, livelloLink));

            query = query.Replace("{T}", Entity.TabellaTeste);
            query = query.Replace("{R}", Entity.TabellaRighe);
            query = query.Replace("{DE}", Entity.TabellaDettaglioEvasione);

            // Several linking rows of the same successor collapse to the first one. The key joins
            // level, type and id with a '\0' separator, so level 1 with type 23 and level 12 with
            // type 3 stay distinct instead of both becoming "123".
            var link = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parms)
                            .GroupBy(a => (a.LivelloLink.ToString() + '\0' + a.TipoDocumentoLink + '\0' + a.IdDocLink)).Select(a => a.First()).ToList();
            // An empty result ends this branch of the recursion.
            if (link.Count() > 0)
            {
                // All successors found at this level are appended first; each is then descended
                // into in turn, so the descendants of the first sibling precede those of the
                // second.
                documentiSuccessivi.AddRange(link);

                foreach (var item in link)
                {
                    AggiungiLinkDocumenti(item);
                    // Every call shares the same ref list; the return value is that same list, and
                    // both callers ignore it.
                    LeggiDocumentiSuccessivi(item.IdDocLink, (TipologiaDocumento)item.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1);
                }
            }
            return documentiSuccessivi;
        }

        /// <summary>
        /// Legge i rapporti di collaudo legati al movimento di magazzino
        /// </summary>
        /// <param name="idMovMag"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiRapportiDiCollaudoSuccessivi(int idMovMag)
        {
            var db = DataDBFactory.DBCreate();
            DataParameters parms = new DataParameters();

            // The movement id is the only parameter; the report type code and item name are
            // formatted into the SQL text from the enum value and a constant string.
            parms.Add(new DataParameter("@IdMovMag", DataType.Int, idMovMag));

            // Each report row carries its source link, returned as IdDoc, TipoDocumento and
            // IdRiga; the report itself becomes IdDocLink with the report type, IdRigaLink fixed
            // at 1 and LivelloLink fixed at 2. Colour and description come from the type-table row
            // for the report type, joined on a constant. Only a.IdDocLink is matched against the
            // movement id.
            var query = string.Format(@"SELECT  a.IdRapporto As IdDocLink, 
		                                    {0} As TipoDocumentoLink, 1 As IdRigaLink, a.NumeroRapporto As NumeroDocumento, 
		                                    DataDocumento = a.DataRapporto, a.TipoDocumentoLink As TipoDocumento, a.IdDocLink As IdDoc, a.IdRigaLink As IdRiga,
		                                    td.Colore, td.Descrizione, 2 As LivelloLink,
		                                    ItemName = '{1}'                                                      
                                    FROM QLTRapportoCollaudoTesta a
                                    INNER JOIN STDTipologieDocumento td ON td.TipoDocumento = {2}
                                    WHERE a.IdDocLink = @IdMovMag", (short)TipologiaDocumento.RapportoCollaudo, "RapportoCollaudo", (short)TipologiaDocumento.RapportoCollaudo);

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parms);
        }

        /// <summary>
        /// Legge le Packing List generate dagli Ordini
        /// </summary>
        /// <param name="documenti"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPackingListDaOrdine(List<RecordNavigazioneDocumenti> documenti)
        {
            var query = string.Empty;
            var db = DataDBFactory.DBCreate();

            // The connection is opened explicitly because #PackingListOrdini is a session-local
            // temp table: the create, the inserts and the final select all have to run before
            // Close.
            db.Open();

            // The inserts below fill only IdDoc, TipoDocumento and Livello, so IdDocLink and
            // IdRigaLink keep their default of 0.
            query = "CREATE TABLE #PackingListOrdini (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(query);

            // One temp-table row per customer-order record in documenti, carrying that record's
            // level. An order present in several records at the same level is inserted more than
            // once, and the DISTINCT in the select merges the matching packing-list rows.
            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineDaCliente).ToList())
            {
                DataParameters parms = new DataParameters();
                parms.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parms.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parms.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));

                query = "INSERT INTO #PackingListOrdini(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(query, parms);
            }

            // Packing lists whose fulfilment detail links to a listed order, placed one level
            // below it: an order at level 1 gives packing lists at level 2. The order's id, type
            // and level come back too. DataRegistrazione serves as the document date, and the CASE
            // names only type 74, so any other type gets a NULL ItemName.
            query = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello + 1 AS LivelloLink,
                                        IdDoc = o.IdDoc, TipoDocumento = o.TipoDocumento, Livello = o.Livello, t.NumeroDocumento, t.DataRegistrazione AS DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 74 THEN 'PackingList'                                                 
                                            END
                                        FROM ATTPackingTeste t
                                        INNER JOIN ATTPackingRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTPackingDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #PackingListOrdini o ON ra.IdDocumentoLink = o.IdDoc AND ra.TipoDocumentoLink = o.TipoDocumento ";

            var packingListDaOrdini = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query);
            // Closing the connection ends the session that holds the temp table.
            db.Close();

            // The packing lists go straight into the caller's list before their successors are
            // read.
            documenti.AddRange(packingListDaOrdini);

            var packingListDocsuccessivi = new List<RecordNavigazioneDocumenti>();

            // Grouping by id, type, level and row gives one lookup per distinct packing-list row.
            // Its successors are read one level deeper and only through that row, so an order at
            // level 1 gives packing lists at level 2 and their successors at level 3.
            foreach (var item in packingListDaOrdini.GroupBy(a => new { a.IdDocLink, a.TipoDocumentoLink, a.LivelloLink, a.IdRigaLink }).Select(a => new RecordNavigazioneDocumenti { IdDocLink = a.First().IdDocLink, TipoDocumentoLink = a.First().TipoDocumentoLink, LivelloLink = a.First().LivelloLink, IdRigaLink = a.First().IdRigaLink }).ToList())
            {
                LeggiDocumentiSuccessiviPackingList(item.IdDocLink, (TipologiaDocumento)item.TipoDocumentoLink, ref packingListDocsuccessivi, item.LivelloLink + 1, item.IdRigaLink);
            }

            documenti.AddRange(packingListDocsuccessivi);

            // Returns documenti itself, now holding the original records, the packing lists and
            // their successors.
            return documenti;
        }

        /// <summary>
        /// Legge le Packing List generate dagli Ordini Lavorazione
        /// </summary>
        /// <param name="documenti"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPackingListDaOrdineLavorazione(List<RecordNavigazioneDocumenti> documenti)
        {
            // Same flow as LeggiPackingListDaOrdine, but seeded with the work-order
            // (OrdineLavorazione) records in documenti. It creates a temp table of the same name
            // through a new database object from DBCreate.
            var query = string.Empty;
            var db = DataDBFactory.DBCreate();

            // Opened explicitly so the temp table created below stays visible to the inserts and
            // the select until Close.
            db.Open();

            query = "CREATE TABLE #PackingListOrdini (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(query);

            // Only work-order records seed the temp table, each with its own level.
            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineLavorazione).ToList())
            {
                DataParameters parms = new DataParameters();
                parms.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parms.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parms.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));

                query = "INSERT INTO #PackingListOrdini(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(query, parms);
            }

            // Same packing-list query as the order reader: level is the work order's level plus 1,
            // and only type 74 gets a name from the CASE.
            query = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello + 1 AS LivelloLink,
                                        IdDoc = o.IdDoc, TipoDocumento = o.TipoDocumento, Livello = o.Livello, t.NumeroDocumento, t.DataRegistrazione AS DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 74 THEN 'PackingList'                                                 
                                            END
                                        FROM ATTPackingTeste t
                                        INNER JOIN ATTPackingRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTPackingDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #PackingListOrdini o ON ra.IdDocumentoLink = o.IdDoc AND ra.TipoDocumentoLink = o.TipoDocumento ";

            var packingListDaOrdini = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query);
            db.Close();

            documenti.AddRange(packingListDaOrdini);

            var packingListDocsuccessivi = new List<RecordNavigazioneDocumenti>();

            // One successor lookup per distinct packing-list row, starting one level below that
            // packing list.
            foreach (var item in packingListDaOrdini.GroupBy(a => new { a.IdDocLink, a.TipoDocumentoLink, a.LivelloLink, a.IdRigaLink }).Select(a => new RecordNavigazioneDocumenti { IdDocLink = a.First().IdDocLink, TipoDocumentoLink = a.First().TipoDocumentoLink, LivelloLink = a.First().LivelloLink, IdRigaLink = a.First().IdRigaLink }).ToList())
            {
                LeggiDocumentiSuccessiviPackingList(item.IdDocLink, (TipologiaDocumento)item.TipoDocumentoLink, ref packingListDocsuccessivi, item.LivelloLink + 1, item.IdRigaLink);
            }

            documenti.AddRange(packingListDocsuccessivi);

            // Returns documenti itself, extended with these packing lists and their successors.
            return documenti;
        }


        /// <summary>
        /// Funzione ricorsiva che recupera tutti i documenti della Packing List successivi di quelli a cui siamo arrivati
        /// </summary>
        /// <param name="idDoc"></param>
        /// <param name="tipoDocumento"></param>
        /// <param name="documentiSuccessivi"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessiviPackingList(int idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink, int idRiga)
        {
            // Like LeggiDocumentiSuccessivi, but each link must also match the row @IdRiga, so the
            // walk follows only documents fulfilling that packing-list row and then that
            // successor's own row. There is no grouping step, so repeated links are kept.
            var query = @"SELECT DISTINCT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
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
                                 AND ra.IdRigaLink = @IdRiga
                                 AND r.TipoRiga <> 3 ";

            var db = DataDBFactory.DBCreate();
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parms.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            parms.Add(new DataParameter("Livello", DataType.Int, livelloLink));
            parms.Add(new DataParameter("IdRiga", DataType.Int, idRiga));

            // Successors of packing lists are always looked up in the ATTDoc tables, whatever
            // tables the entity names.
            query = query.Replace("{T}", "ATTDocTeste");
            query = query.Replace("{R}", "ATTDocRighe");
            query = query.Replace("{DE}", "ATTDocDettaglioEvasione");

            var packingListSucc = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parms);
            // An empty result ends this branch; otherwise all results are appended before any of
            // them is descended into.
            if (packingListSucc.Count() > 0)
            {
                documentiSuccessivi.AddRange(packingListSucc);

                foreach (var item in packingListSucc)
                {
                    AggiungiLinkDocumenti(item);
                    // Each child recurses with its own row id as the next @IdRiga and one more
                    // level, tracing the chain row by row.
                    LeggiDocumentiSuccessiviPackingList(item.IdDocLink, (TipologiaDocumento)item.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1, item.IdRigaLink);
                }
            }
            return documentiSuccessivi;
        }

        /// <summary>
        /// Generazione delle prime righe.
        /// Aggiunge come prima riga il documento corrente
        /// </summary>
        /// <param name="idDoc"></param>
        protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            // The document is matched by id only; its type is not part of the filter.
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            // One record per row of the current document, with TipoRiga 3 rows excluded, all at
            // level 0 and each carrying that row's id as IdRigaLink. A document with no qualifying
            // rows yields no level-0 record at all.
            var query = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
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
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdDoc = @IdDoc AND r.TipoRiga <> 3 ";
            query = query.Replace("{T}", Entity.TabellaTeste);
            query = query.Replace("{R}", Entity.TabellaRighe);
            query = query.Replace("{DE}", Entity.TabellaDettaglioEvasione);

            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parms);
        }

        /// <summary>
        /// Legge i dati degli Scontrini 
        /// </summary>
        /// <param name="documenti"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiScontrini(List<RecordNavigazioneDocumenti> documenti)
        {
            var query = string.Empty;
            var db = DataDBFactory.DBCreate();

            // Opened explicitly so the #Scontrini temp table survives from its creation through
            // the inserts and the final select.
            db.Open();

            query = "CREATE TABLE #Scontrini (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(query);

            // Only customer-order records seed the temp table, each with its level; the selection
            // is copied with ToList before the loop.
            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineDaCliente).ToList())
            {
                DataParameters parms = new DataParameters();
                parms.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parms.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parms.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));

                query = "INSERT INTO #Scontrini(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(query, parms);
            }
            // Receipts whose fulfilment detail links to a listed order, one level below it; the
            // source order's id, type and level come back too. DataRegistrazione serves as the
            // date, and only type 32 gets a name from the CASE.
            query = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello + 1 AS LivelloLink,
                                        IdDoc = o.IdDoc, TipoDocumento = o.TipoDocumento, Livello = o.Livello, t.NumeroDocumento, t.DataRegistrazione AS DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 32 THEN 'Scontrini'                                                 
                                            END
                                        FROM MAGScontriniTeste t
                                        INNER JOIN MAGScontriniRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN MAGScontriniDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #Scontrini o ON ra.IdDocumentoLink = o.IdDoc AND ra.TipoDocumentoLink = o.TipoDocumento ";

            var scontrini = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query);
            db.Close();
            // Unlike the packing-list readers, this returns only the receipts and leaves documenti
            // unchanged; EseguiLettura appends them itself.
            return scontrini;
        }       

        /// <summary>
        /// Legge gli Ordini di Produzione legati al documento corrente
        /// </summary>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOrdiniProduzione()
        {
            var db = DataDBFactory.DBCreate();
            DataParameters parms = new DataParameters();

            // Only the current document's id is passed, so linked documents never contribute
            // production orders.
            parms.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDoc));

            // Rows come from PRDDocLink entries that point at the current document with TipoLink
            // 2. Joining ATTDocRighe on the current document and CodArt keeps only production
            // orders whose article appears in one of its rows, with one output row per matching
            // row. IdDoc, TipoDocumento 2 and Livello 0 describe the source; the order itself gets
            // level 1, IdRigaLink 1 and DataRegistrazione as its date.
            var query = @"SELECT   @IdDoc As IdDoc, 2 As TipoDocumento, 0 As Livello, TDE.IdDoc As IdDocLink, 
                                 t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroDocumento, 
                                 DataDocumento = t.DataRegistrazione,
                                 td.Colore, td.Descrizione, 1 As LivelloLink,
                                 ItemName = 'OrdineProduzione'                                                 
                            FROM PRDDocLink TDE
                             INNER JOIN PRDDocTeste T ON TDE.IdDoc = T.IdDoc
                             INNER JOIN STDTipologieDocumento TD ON T.TipoDocumento =  TD.TipoDocumento
                             INNER JOIN ATTDocRighe ATTR ON TDE.IdDocLink =  ATTR.IdDoc AND T.CodArt = ATTR.CodArt
                             WHERE TDE.IdDocLink = @IdDoc AND TDE.TipoLink = 2";

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parms);
        }

        #endregion
    }
