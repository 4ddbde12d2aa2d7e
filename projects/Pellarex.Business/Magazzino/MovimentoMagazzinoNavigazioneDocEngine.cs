/*
 * Builds the navigation list of documents linked to one warehouse movement, as
 * RecordNavigazioneDocumenti rows that the base engine displays. EseguiLettura drives the whole
 * read. It first walks backwards from the movement to the documents it came from, then adds
 * packing lists. It then adds follow-up documents, accounting entries, due dates, cross-area
 * documents, analytic movements and test reports, each gated by an entry of Entity.Filtri and by a
 * licensed module. LivelloLink gives each record's place in the chain: preceding documents get -1,
 * -2 and so on, the movement's own rows get 0, and follow-up documents grow from 0 by one per
 * step. Every later reader receives the list gathered so far, so changing the order of the calls
 * changes what each one can link to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using System.Data;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Navigation engine for warehouse movements: each reader builds SQL against the movement
    /// tables or the document-family tables and returns records that EseguiLettura merges into one
    /// list.
    /// </summary>
    public class MovimentoMagazzinoNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
    {
        /// <summary>
        /// Protected, so instances come only from derived types; the item name goes to the base
        /// constructor unchanged.
        /// </summary>
        protected MovimentoMagazzinoNavigazioneDocEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// Entità di riferimento
        /// </summary>
        protected MovimentoMagazzinoNavigazioneDocEntity Entity { get => (MovimentoMagazzinoNavigazioneDocEntity)mEntity; }

        /// <summary>
        /// Returns the full list in a fixed order: movement chain, packing lists, then the optional
        /// groups. A later group only sees records added before it. For example, the accounting
        /// readers can find invoices reached by the follow-up walk only because that walk runs
        /// first inside the same filter block.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Documenti invariati, effettua comunque il caricamento per vedere i link tra i documenti commerciali
            List<RecordNavigazioneDocumenti> lResult = LeggiDocumentiPrecedenti();
            // xRecords is the running accumulator passed to every later reader, so each one can
            // look for links starting from any record collected so far.
            List<RecordNavigazioneDocumenti> xRecords = new List<RecordNavigazioneDocumenti>();
            xRecords.AddRange(lResult);
            // Leggi eventuali Packing list e relativi documenti precedenti
            xRecords.AddRange(LeggiPackingListDaDdtEmessoFatturaEFornitori(xRecords, true));
            // Filter 0 gates the forward walk and the accounting and received-DDT groups; when it
            // is unchecked, none of them are read.
            if (Entity.Filtri[0].IsChecked)
            {
                // Qiundi procedo in cascata cercando eventuali documenti derivati
                List<RecordNavigazioneDocumenti> xDocumentiLinkati = new List<RecordNavigazioneDocumenti>();
                // The record at level -1 is the document the movement points to directly, as set
                // by the CTE anchor or by LeggiRapportiDiCollaudoPrecedenti. The forward walk
                // starts from it. With no such record, for an empty movement or one with no linked
                // document, nothing follows.
                var xFirstLink = xRecords.Where(a => a.LivelloLink == -1).FirstOrDefault();
                if (xFirstLink != null)
                {
                    // The walk starts at level 0 and fills xDocumentiLinkati through the ref
                    // parameter; its return value is the same list and is not needed here.
                    LeggiDocumentiSuccessivi(xFirstLink.IdDocLink, (TipologiaDocumento)xFirstLink.TipoDocumentoLink, ref xDocumentiLinkati, 0);
                    xRecords.AddRange(xDocumentiLinkati);
                }
                // Prime notes, split self-invoice entries and due dates are read in this order.
                // Each call receives xRecords as it stands after the previous AddRange.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                {
                    xRecords.AddRange(LeggiPrimeNote(xRecords));
                    xRecords.AddRange(LeggiPrimeNoteAutoFattSplit(xRecords));
                    xRecords.AddRange(LeggiScadenze(xRecords));
                }
                if (LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
                {
                    //Aggiungo eventuali ddt ricevuti dal cliente
                    xRecords.AddRange(LeggiDDTRicevutiClienteCrossArea(xRecords));
                }
            }


            // Filter 2 adds customer orders, only when that module is licensed.
            if (Entity.Filtri[2].IsChecked)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente))
                {
                    //Aggiungo eventuali ordini di vendita
                    xRecords.AddRange(LeggiOrdiniClienteCrossArea(xRecords));
                }
            }

            // Filter 3 adds sales offers, only when the sales module is licensed.
            if (Entity.Filtri[3].IsChecked)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
                {
                    //Aggiungo eventuali offerte di vendita
                    xRecords.AddRange(LeggiOffertaVenditaCrossArea(xRecords));
                }
            }

            // Filter 4 adds subcontractor work orders, only when that module is licensed.
            if (Entity.Filtri[4].IsChecked)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
                {
                    //Aggiungo eventuali ordini di lavorazione a terzisti
                    xRecords.AddRange(LeggiOrdineLavorazioneTerzistaCrossArea(xRecords));
                }
            }

            // Filter 1 adds analytic movements for both job and cost centre, only when the
            // analytic module is licensed.
            if (Entity.Filtri[1].IsChecked)
            {
                //Aggiungo link movimenti analitici commessa
                if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Analitica))
                {
                    xRecords.AddRange(LeggiMovimentiAnaliticiCommessa(xRecords));
                    xRecords.AddRange(LeggiMovimentiAnaliticiCdC(xRecords));
                }
            }

            // Aggiungo link ai rapporti di collaudo
            if (Entity.Filtri.Where(a => a.Text == "Rapporti di Collaudo").FirstOrDefault().IsChecked)
            {
                // Unlike the index-based filters above, this filter is looked up by its Text, so
                // the label must match exactly.
                if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.RapportoDiCollaudo))
                {
                    // Every branch of LeggiDocumentiPrecedenti puts the movement's own level-0
                    // rows into the list before any follow-up document is added, and the CTE
                    // levels are all negative. So the first level-0 record is a movement row, and
                    // its IdDocLink is the IdMovMag that the test-report query filters on.
                    RecordNavigazioneDocumenti xRecord = xRecords.Where(a => a.LivelloLink == 0).FirstOrDefault();
                    if (xRecord != null)
                        xRecords.AddRange(LeggiRapportiDiCollaudoSuccessivi(xRecord.IdDocLink));
                }
            }
            // The list can hold the same document more than once when several readers reach it; no
            // deduplication happens here.
            return xRecords;
        }

        /// <summary>
        /// Effettua la lettura delle prime note contabili collegate ai documenti
        /// </summary>
        /// <param name="documenti"></param>
        /// <returns></returns>
        protected override List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            // Opens one connection and keeps it for the whole method. The temporary table lives
            // only in this session, so creating, inserting, reading and dropping must all use xDb.
            string xCommand = string.Empty;
            DataDB xDb = DataDBFactory.DBCreate();
            xDb.Open();
            // Session temporary table: it is filled and then read by LeggiTestePrimeNote through
            // the same xDb, before Close.
            xCommand = "CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            xDb.ExecuteCommand(xCommand);

            // Only issued and received invoices, credit notes and fiscal receipts take part, each
            // in both final and provisional form. Any other record is ignored. With no matching
            // record, the table stays empty and LeggiTestePrimeNote still runs.
            foreach (var xDoc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessaProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessaProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscaleProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaRicevuta
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaRicevutaProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoRicevuta
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria).ToList())
            {
                // Vado a creare una tabellina temporanea per filtrare poi sui records
                DataParameters xPar = new DataParameters();
                // One parameterised insert per matching record; duplicates in the input become
                // duplicate rows in the table.
                xPar.Add(new DataParameter("@IdDoc", DataType.Int, xDoc.IdDocLink));
                xPar.Add(new DataParameter("@TipoDocumento", DataType.Int, xDoc.TipoDocumentoLink));
                xPar.Add(new DataParameter("@Livello", DataType.Int, xDoc.LivelloLink));
                xCommand = string.Format("INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)");
                xDb.ExecuteCommand(xCommand, xPar);
            }
            // LeggiTestePrimeNote must run before the DROP below, while the table still exists on
            // this session.
            var xRecords = LeggiTestePrimeNote(xDb);
            // Dropped explicitly before Close, so a later call on a pooled session does not find
            // the table already there.
            xDb.ExecuteCommand("DROP TABLE #DocumentiContabili");
            xDb.Close();
            return xRecords;
        }

        /// <summary>
        /// Effettua la lettura delle scadenze collegate ai documenti
        /// </summary>
        /// <param name="documenti"></param>
        /// <returns></returns>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            // Same create, fill, read and drop sequence as LeggiPrimeNote, on its own connection
            // and its own temporary table name.
            string xCommand = string.Empty;
            DataDB xDb = DataDBFactory.DBCreate();
            xDb.Open();
            // Created on xDb and filled below; LeggiDatiScadenze is then called with the same xDb
            // before the table is dropped.
            xCommand = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            xDb.ExecuteCommand(xCommand);

            // Same document types as for prime notes, plus IncassoDiRi and IncassoDiRd, because
            // due dates also hang off those collection documents.
            foreach (var xDoc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessaProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessaProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscaleProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaRicevuta
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaRicevutaProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoRicevuta
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.IncassoDiRi
                                                        || a.TipoDocumentoLink == (int)TipologiaDocumento.IncassoDiRd).ToList())
            {
                // Vado a creare una tabellina temporanea per filtrare poi sui records
                DataParameters xPar = new DataParameters();
                xPar.Add(new DataParameter("@IdDoc", DataType.Int, xDoc.IdDocLink));
                xPar.Add(new DataParameter("@TipoDocumento", DataType.Int, xDoc.TipoDocumentoLink));
                xPar.Add(new DataParameter("@Livello", DataType.Int, xDoc.LivelloLink));
                xCommand = string.Format("INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)");
                xDb.ExecuteCommand(xCommand, xPar);
            }
            // Must run before the DROP on the same session.
            var xRecords = LeggiDatiScadenze(xDb);
            xDb.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
            xDb.Close();
            return xRecords;
        }

        /// <summary>
        /// Depth-first forward walk. It finds documents whose evasion detail points at
        /// idDoc/tipoDocumento and appends them to documentiSuccessivi, then recurses into each one
        /// with livelloLink + 1. It returns the same list it was given through ref.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // A type whose family is Nessuno ends this branch of the walk without a query.
            if (Common.UtilityGestionale.TipoFamiglia(tipoDocumento) != TipoFamigliaDocumento.Nessuno)
            {
                // Template with {T}, {R}, {DE} and {DataDoc} placeholders, filled per family
                // below. It selects the headers whose detail rows link back to the given document,
                // and @Livello is echoed into LivelloLink. ItemName is a fixed CASE on the
                // document type.
                string xComm = @"SELECT DISTINCT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, t.NumeroDocumento, DataDocumento = t.{DataDoc}, td.Colore, td.Descrizione, @Livello As LivelloLink,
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
                                        END
                    FROM {T} t
                    INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                    INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                    INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                    WHERE TipoDocumentoLink > 0 AND ra.TipoDocumentoLink = @TipoDocumento
                            AND ra.IdDocumentoLink = @IdDoc                                                                            
                            AND r.TipoRiga <> 3 ";
                DataDB xDb = DataDBFactory.DBCreate();
                DataParameters xPar = new DataParameters();
                // The parameter values are the caller's idDoc, type and level; the same level is
                // stamped on every record found in this call.
                xPar.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
                xPar.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
                xPar.Add(new DataParameter("Livello", DataType.Int, livelloLink));
                // The header, row and evasion-detail tables differ per document family. Production
                // documents take their date from DataRegistrazione rather than DataDocumento.
                switch (Common.UtilityGestionale.TipoFamiglia(tipoDocumento))
                {

                    case TipoFamigliaDocumento.DocumentoCommerciale:
                        xComm = xComm.Replace("{T}", "ATTDocTeste");
                        xComm = xComm.Replace("{R}", "ATTDocRighe");
                        xComm = xComm.Replace("{DE}", "ATTDocDettaglioEvasione");
                        xComm = xComm.Replace("{DataDoc}", "DataDocumento");
                        break;
                    case TipoFamigliaDocumento.CicloPassivo:
                        xComm = xComm.Replace("{T}", "PASDocTeste");
                        xComm = xComm.Replace("{R}", "PASDocRighe");
                        xComm = xComm.Replace("{DE}", "PASDocDettaglioEvasione");
                        xComm = xComm.Replace("{DataDoc}", "DataDocumento");
                        break;
                    case TipoFamigliaDocumento.Produzione:
                        xComm = xComm.Replace("{T}", "PRDDocTeste");
                        xComm = xComm.Replace("{R}", "PRDDocRighe");
                        xComm = xComm.Replace("{DE}", "PRDDocDettaglioEvasione");
                        xComm = xComm.Replace("{DataDoc}", "DataRegistrazione");
                        break;
                    default:
                        // For test reports, both the row placeholder and the detail placeholder
                        // map to the rows table, and the date comes from DataRapporto.
                        if (tipoDocumento == TipologiaDocumento.RapportoCollaudo)
                        {
                            xComm = xComm.Replace("{T}", "QLTRapportoCollaudoTesta");
                            xComm = xComm.Replace("{R}", "QLTRapportoCollaudoRighe");
                            xComm = xComm.Replace("{DE}", "QLTRapportoCollaudoRighe");
                            xComm = xComm.Replace("{DataDoc}", "DataRapporto");
                        }
                        break;
                }
                // Keeps only the first record per level, type and id. The NUL separator keeps keys
                // distinct: level 1, type 2, id 34 gives 1␀2␀34, while level 1, type 23, id 4
                // gives 1␀23␀4, instead of both collapsing to 1234.
                var xRecords = xDb.ExecuteRead<List<RecordNavigazioneDocumenti>>(xComm, xPar).GroupBy(a => a.LivelloLink.ToString() + (char)0 + a.TipoDocumentoLink.ToString() + (char)0 + a.IdDocLink.ToString()).Select(a => a.First()).ToList();
                // Non vado avanti se non ci sono più documenti
                if (xRecords.Count() > 0)
                {
                    // Records are appended before recursing, so each parent precedes its own
                    // descendants in the list.
                    documentiSuccessivi.AddRange(xRecords);
                    foreach (var xRecord in xRecords)
                    {
                        // Each found document is registered as a link and then used as the start
                        // of the next, deeper query.
                        AggiungiLinkDocumenti((RecordNavigazioneDocumenti)xRecord);
                        // Ricorsione per proseguire l'analisi con i successivi
                        LeggiDocumentiSuccessivi(xRecord.IdDocLink, (TipologiaDocumento)xRecord.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1);
                    }
                }
            }
            // With no results, or for a Nessuno type, the list comes back unchanged.
            return documentiSuccessivi;
        }

        /// <summary>
        /// Effettua la lettura dei dati relativi ai movimenti di magazzino precedenti da collegare ai documenti contabili
        /// </summary>
        /// <returns></returns>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            // Looks up the movement's own header by IdMovMag to learn which document, if any, it
            // was generated from.
            DataParameters xPar = new DataParameters();
            DataDB xDb = DataDBFactory.DBCreate();
            DataTable xTb = new DataTable();
            xPar.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));
            string xComm = "SELECT IdDoc, TipoDocumento FROM MAGMovTeste WHERE IdMovMag = @IdDoc";
            xDb.ExecuteRead(xTb, xComm, xPar);
            // No header row sends the read to the else branch, which only returns the movement's
            // own rows.
            if (xTb.Rows.Count > 0)
            {
                // A real source document that is not a test report gets the backward walk through
                // a recursive CTE.
                if ((TipologiaDocumento)xTb.Rows[0].GetField<TipologiaDocumento>("TipoDocumento") != TipologiaDocumento.Nessuno && (TipologiaDocumento)xTb.Rows[0].GetField<TipologiaDocumento>("TipoDocumento") != TipologiaDocumento.RapportoCollaudo)
                {
                    // The anchor takes the documents linked from the movement's rows at level -1,
                    // skipping rows with IdDoc 0. Each recursive step follows the evasion detail
                    // one document back and lowers the level by one. For example, a movement from
                    // a DDT that was evaded from an order yields the DDT at -1 and the order at
                    // -2. The ORDER BY puts the furthest ancestor first, and MAXRECURSION caps the
                    // depth at 1000.
                    xComm = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT DISTINCT CAST(TipoDocumento AS int) AS TipoDocumentoLink, IdDoc AS IdDocumentoLink, RigaLinkDoc AS IdRigaLink, -1                    
                                        FROM MAGMovTeste t
                                        INNER JOIN MAGMovRighe r ON T.IdMovMag = R.IdMovMag
                                        WHERE t.IdMovMag = @IdDoc                    
                                              AND IdDoc <> 0       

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
                                                td.Descrizione, ta.NumeroDocumento, DataDocumento = ta.{DataDoc}, td.Colore, 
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
                                                                WHEN 93 THEN 'OrdineProduzione'
                                                                WHEN 97 THEN 'Interventi'
                                                                WHEN 32 THEN 'Scontrini'
                                                            END


                                        FROM PrimoDocumento p
                                        INNER JOIN STDTipologieDocumento td on TipoDocumentoLink = td.TipoDocumento
                                        INNER JOIN {T} ta ON p.IdDocumentoLink = ta.IdDoc AND TipoDocumentoLink = ta.TipoDocumento 
                                        WHERE TipoDocumentoLink > 0
                                        ORDER BY LivelloLink ASC
                                        OPTION(MAXRECURSION 1000)";

                    List<RecordNavigazioneDocumenti> xRecords;
                    // One family is chosen from the movement's source type and used for every
                    // level of the CTE. Service documents share the commercial ATT tables, and
                    // receipts use the MAG receipt tables.
                    switch (Common.UtilityGestionale.TipoFamiglia((TipologiaDocumento)(xTb.Rows[0].GetField<TipologiaDocumento>("TipoDocumento"))))
                    {
                       
                        case TipoFamigliaDocumento.DocumentoCommerciale:
                            xComm = xComm.Replace("{T}", "ATTDocTeste");
                            xComm = xComm.Replace("{R}", "ATTDocRighe");
                            xComm = xComm.Replace("{DE}", "ATTDocDettaglioEvasione");
                            xComm = xComm.Replace("{DataDoc}", "DataDocumento");
                            break;
                        case TipoFamigliaDocumento.CicloPassivo:
                            xComm = xComm.Replace("{T}", "PASDocTeste");
                            xComm = xComm.Replace("{R}", "PASDocRighe");
                            xComm = xComm.Replace("{DE}", "PASDocDettaglioEvasione");
                            xComm = xComm.Replace("{DataDoc}", "DataDocumento");
                            break;
                        case TipoFamigliaDocumento.Produzione:
                            xComm = xComm.Replace("{T}", "PRDDocTeste");
                            xComm = xComm.Replace("{R}", "PRDDocRighe");
                            xComm = xComm.Replace("{DE}", "PRDDocDettaglioEvasione");
                            xComm = xComm.Replace("{DataDoc}", "DataRegistrazione");
                            break;
                        case TipoFamigliaDocumento.ScontrinoFiscale:
                            xComm = xComm.Replace("{T}", "MAGScontriniTeste");
                            xComm = xComm.Replace("{R}", "MAGScontriniRighe");
                            xComm = xComm.Replace("{DE}", "MAGScontriniDettaglioEvasione");
                            xComm = xComm.Replace("{DataDoc}", "DataRegistrazione");
                            break;
                        case TipoFamigliaDocumento.Servizio:
                            xComm = xComm.Replace("{T}", "ATTDocTeste");
                            xComm = xComm.Replace("{R}", "ATTDocRighe");
                            xComm = xComm.Replace("{DE}", "ATTDocDettaglioEvasione");
                            xComm = xComm.Replace("{DataDoc}", "DataDocumento");
                            break;
                    }
                    // The CTE result is followed by the movement's own level-0 rows.
                    xRecords = xDb.ExecuteRead<List<RecordNavigazioneDocumenti>>(xComm, xPar);
                    xRecords.AddRange(LeggiLinkDocumentoCorrente(Entity.IdDoc));
                    // Every record, ancestors and movement rows alike, is registered as a link
                    // before the list is returned.
                    foreach (RecordNavigazioneDocumenti xLink in xRecords)
                    {
                        AggiungiLinkDocumenti(xLink);
                    }
                    return xRecords;
                }
                else if ((TipologiaDocumento)xTb.Rows[0].GetField<TipologiaDocumento>("TipoDocumento") == TipologiaDocumento.RapportoCollaudo)
                {
                    // When the source is a test report, the report becomes the level -1 record,
                    // which EseguiLettura then uses as the start of the forward walk.
                    return LeggiRapportiDiCollaudoPrecedenti(Entity.IdDoc);
                }
                // A Nessuno source type has no chain to walk, so only the movement's own rows are
                // returned.
                return LeggiLinkDocumentoCorrente(Entity.IdDoc);
            }
            else // L'id è 0 quindi ho un movimento di magazzino vuoto, ripristino i link
            {
                // With no header row, the result is whatever LeggiLinkDocumentoCorrente finds for
                // this id.
                return LeggiLinkDocumentoCorrente(Entity.IdDoc);
            }
        }
        /// <summary>
        /// Vado a controllare se ci sono packing list legate al ddt emesso
        /// </summary>
        /// <param name="documenti"></param>
        /// <param name="fromMagazzino"></param>
        /// <returns></returns>
        override protected List<RecordNavigazioneDocumenti> LeggiPackingListDaDdtEmessoFatturaEFornitori(List<RecordNavigazioneDocumenti> documenti, bool fromMagazzino)
        {
            // aggiungo il controllo per vedere se attivo i link relativi alle packing list
            if (LicenseHelper.IsEnabled(ModuliGestionali.PackingList))
            {
                // Both the PackingList licence and a checked filter whose Text is exactly Packing
                // List are needed before the base reader runs.
                if (Entity.Filtri.Where(a => a.Text == "Packing List").FirstOrDefault().IsChecked)
                    return base.LeggiPackingListDaDdtEmessoFatturaEFornitori(documenti, fromMagazzino);
            }
            // An empty list rather than null, so the caller's AddRange works unchanged.
            return new List<RecordNavigazioneDocumenti>();
        }

        /// <summary>
        /// Vado a leggere i rapporti di collaudo precedenti (es. Ordine dal quale ho creato il ddt a cui è legato il rapporto di collaudo)
        /// </summary>
        /// <param name="idMovMag"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiRapportiDiCollaudoPrecedenti(int idMovMag)
        {
            // Reads the test report the movement points to through its IdDoc, then appends the
            // movement's own rows.
            DataDB xDb = DataDBFactory.DBCreate();
            DataParameters xPar = new DataParameters();
            xPar.Add(new DataParameter("@IdMovMag", DataType.Int, idMovMag));
            // The join requires the movement's TipoDocumento to equal RapportoCollaudo. IdRigaLink
            // is fixed to 1 and the level to -1, the value EseguiLettura looks for when starting
            // the forward walk.
            string xComm = string.Format(@"SELECT  t.IdRapporto As IdDocLink, 
		                            a.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroRapporto As NumeroDocumento, 
		                            DataDocumento = t.DataRapporto,
		                            td.Colore, td.Descrizione, -1 As LivelloLink,
		                            ItemName = '{0}'                                                   
                            FROM MAGMovTeste a
                            INNER JOIN QLTRapportoCollaudoTesta t ON a.IdDoc = t.IdRapporto
                            INNER JOIN STDTipologieDocumento td ON a.TipoDocumento =  td.TipoDocumento AND a.TipoDocumento = {1}
                            WHERE a.IdMovMag = @IdMovMag", "RapportoCollaudo", (short)TipologiaDocumento.RapportoCollaudo);
            var xRecords = xDb.ExecuteRead<List<RecordNavigazioneDocumenti>>(xComm, xPar);
            // Appending the movement rows keeps the rule that every result of
            // LeggiDocumentiPrecedenti contains the level-0 records.
            xRecords.AddRange(LeggiLinkDocumentoCorrente(idMovMag));
            return xRecords;
        }

        /// <summary>
        /// Vado a leggere Documenti successivi a cui è legato il rapporto 
        /// </summary>
        /// <param name="idMovMag"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiRapportiDiCollaudoSuccessivi(int idMovMag)
        {
            // Finds test reports whose IdDocLink equals the movement id and returns them at level
            // 1.
            DataDB xDb = DataDBFactory.DBCreate();
            DataParameters xPar = new DataParameters();
            xPar.Add(new DataParameter("@IdMovMag", DataType.Int, idMovMag));
            // Besides the navigation fields, it returns each report's own link, as TipoDocumento,
            // IdDoc and IdRiga, taken from the report header.
            string xComm = string.Format(@"SELECT  a.IdRapporto As IdDocLink, 
		                                    {0} As TipoDocumentoLink, 1 As IdRigaLink, a.NumeroRapporto As NumeroDocumento, 
		                                    DataDocumento = a.DataRapporto, a.TipoDocumentoLink As TipoDocumento, a.IdDocLink As IdDoc, a.IdRigaLink As IdRiga,
		                                    td.Colore, td.Descrizione, 1 As LivelloLink,
		                                    ItemName = '{1}'                                                      
                                    FROM QLTRapportoCollaudoTesta a
                                    INNER JOIN STDTipologieDocumento td ON td.TipoDocumento = {2}
                                    WHERE a.IdDocLink = @IdMovMag", (short)TipologiaDocumento.RapportoCollaudo, "RapportoCollaudo", (short)TipologiaDocumento.RapportoCollaudo);
            return xDb.ExecuteRead<List<RecordNavigazioneDocumenti>>(xComm, xPar);
        }

        /// <summary>
        /// Vado a leggere i link del documento corrente
        /// </summary>
        /// <param name="idDoc"></param>
        /// <returns></returns>
        protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
        {
            // Returns one record per row of the movement, all at level 0, because the header is
            // joined to its rows.
            DataParameters xPar = new DataParameters();
            xPar.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            // The date falls back to DataReg when DataDoc is NULL. ItemName is set only for one
            // value of the type and is NULL for any other.
            string xComm = @"SELECT t.IdMovMag As IdDocLink, t.TipoDocumentoMagazzino As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumDoc AS NumeroDocumento, ISNULL(t.DataDoc,t.DataReg) AS DataDocumento, 
                                    td.Colore, td.Descrizione, 0 As LivelloLink, t.TipoDocumento, t.IdDoc,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 31 THEN 'MovimentiMagazzino'
                                                END
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdMovMag = R.IdMovMag
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumentoMagazzino = td.TipoDocumento
                           WHERE t.IdMovMag = @IdDoc ";
            // The table names come from the entity, so the same query serves whichever header and
            // row tables it names.
            xComm = xComm.Replace("{T}", Entity.TabellaTeste);
            xComm = xComm.Replace("{R}", Entity.TabellaRighe);
            // Uses its own fresh DataDB for this single read.
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(xComm, xPar);
        }
    }
}
