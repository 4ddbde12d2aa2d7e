/*
 * Builds the navigation tree for a contract: the list of documents derived from it, followed by
 * the accounting and warehouse records those documents produced. EseguiLettura first adds the
 * contract itself at level 0. It then adds the documents whose rows point to the contract at level
 * 1, and follows evasion links recursively from there at level 2 and deeper. Each optional section
 * (warehouse, prime note, due dates, analytic movements) runs only when its filter is checked and
 * its module is licensed. Each section receives the list built so far. It copies the matching
 * document types into a session temp table and reads the related records through the same open
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.CRM
{
    /// <summary>
    /// Navigation engine for contracts; the document types, levels and row ids it produces are
    /// carried in RecordNavigazioneDocumenti records.
    /// </summary>
    public class ContrattiNavigazioneDocEngine :  DocumentoCommonNavigazioneDocEngine
    {
        /// <summary>
        /// Whether intervention documents (type 97) are read as direct links of the contract.
        /// EseguiLettura overwrites it from Filtri[4] on every read, and LeggiPrimoCollegamento
        /// reads it, so the assignment must come first.
        /// </summary>
        private bool mLeggiInterventi = true;

        /// <summary>
        /// Protected, so instances come from derived or factory code; itemName is passed straight
        /// to the base engine.
        /// </summary>
        protected ContrattiNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity; because it uses "as", it is null when mEntity holds another
        /// entity type.
        /// </summary>
        protected ContrattiNavigazioneDocEntity Entity { get { return mEntity as ContrattiNavigazioneDocEntity; } }

        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Filters 0 to 3 gate the optional sections below, and filter 4 gates interventions at
            // the first link level.
            mLeggiInterventi = Entity.Filtri[4].IsChecked;

            List<RecordNavigazioneDocumenti> result = new List<RecordNavigazioneDocumenti>();

            /*****************
             * 1) aggiungo la testa del documento    
             * **************/
            //cerco i documenti data-link della testa          
            var records = LeggiDocumentiPrecedenti();
            // The contract head comes first in the result, so later sections see it as well.
            result.AddRange(records);


            //cerco i documenti collegati come data-link            
            var recordsSucc = new List<RecordNavigazioneDocumenti>();
            // Level 1: documents joined to the contract through IdDocContratto, with one record
            // per document.
            var RecordsFigli = LeggiPrimoCollegamento(Entity.IdDoc, Entity.TipoDocumento, 1);
            recordsSucc.AddRange(RecordsFigli);

            // Each level-1 document starts a depth-first descent at level 2. The descent appends
            // into recordsSucc through the ref argument, so its return value is not needed.
            // Example: contract → order (1) → DDT (2) → invoice (3).
            foreach (var record in RecordsFigli)
            { 
                //cerco i documenti figli del record
                var recFigli = LeggiDocumentiSuccessivi(record.IdDocLink,
                                           (Enum.TipologiaDocumento)record.TipoDocumentoLink,
                                           ref recordsSucc,
                                           2);                
            }
            
            // Descendants are added after all level-1 records, so each subtree follows its own
            // parent only inside recordsSucc.
            result.AddRange(recordsSucc);

            /*******************
             * 2) cerco il movimenti di magazzino
             ******************/
            //aggiungo il risultato dei movimenti magazzino          
            if (Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                // Each section gets the list as it stands at that point, including records
                // appended by earlier sections, but it keeps only the document types it handles.
                result.AddRange(LeggiMovimentiMagazzino(result));
            }


            /*****************
             * 3) Prime Note                 
             * **************/
            //cerco le prime note contabili generate da qualche documento
            if (Entity.Filtri[1].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                result.AddRange(LeggiPrimeNote(result));
                result.AddRange(LeggiPrimeNoteAutoFattSplit(result));
            }

            /*******************
             * 4) cerco le scadenze dei documenti
             ******************/
            //cerco le scadenze contabili generate da qualche documento
            if (Entity.Filtri[2].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                // Due dates are computed after the prime notes, so their records are already in
                // the list, but the type filter in LeggiScadenze only keeps invoices, credit
                // notes, receipts and job sheets.
                result.AddRange(LeggiScadenze(result));
            }
            /*******************
             * 5) cerco i mov analitici
             ******************/
            //aggiungo il risultato dei movimenti analitici          
            if (Entity.Filtri[3].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // Commessa and cost-centre movements are read one after the other from the same
                // accumulated list.
                result.AddRange(LeggiMovimentiAnaliticiCommessa(result));
                result.AddRange(LeggiMovimentiAnaliticiCdC(result));
            }
                

            // Order of the returned list: head, level-1 documents, descendants, then the enabled
            // sections in the order 2 to 5.
            return result;
        }

        /// <summary>
        /// Legge i documenti collegati al contratto
        /// </summary>
        /// <param name="idDoc"></param>
        /// <param name="tipoDocumento"></param>
        /// <param name="livelloLink"></param>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPrimoCollegamento(int idDoc, TipologiaDocumento tipoDocumento, int livelloLink)
        {
            //prendo posizioni documentiPrecedenti            
            string query = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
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
                                                    WHEN 97 THEN 'Interventi'
                                                END,
                                  @IdDoc AS IdDoc, @TipoDocumento AS TipoDocumento, 0 AS Livello
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE IdDocContratto = @IdDoc ";
            // The query text ends with a space, so this clause and the GROUP BY below concatenate
            // into valid SQL.
            if (!mLeggiInterventi)
                query += "AND T.TipoDocumento <> 97 ";

            // The join with the row table yields one row per document line; grouping on the head
            // columns collapses them to one record per document, which is why IdRigaLink is a
            // constant 0.
            query += Environment.NewLine + "GROUP BY t.IdDoc, t.TipoDocumento, td.TipoDocumento, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione";            

            // @IdDoc and @TipoDocumento are also echoed back as IdDoc and TipoDocumento columns,
            // tagging every record with the contract it hangs from.
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            parameters.Add(new DataParameter("Livello", DataType.Int, livelloLink));
            // Table names come from the entity and are substituted as text, since SQL parameters
            // cannot stand for identifiers.
            query = query.Replace("{T}", Entity.TabellaTeste);
            query = query.Replace("{R}", Entity.TabellaRighe);
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query,
                                                                    parameters);
        }
        
        /// <summary>
        /// Opens one connection for the whole method, because the # temp table exists only in the
        /// session that created it.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiMovimentiMagazzino(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            // Temp table holding the documents whose warehouse movements are wanted;
            // LeggiTesteMovimentiMagazzino reads it.
            query = "CREATE TABLE #MovimentiMagazzino (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(query);

            //filtro i documenti di magazzino
            List<RecordNavigazioneDocumenti> docMagazzino = documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmesso ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmessoAFornitore ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale).ToList();

            // One INSERT per record, so a document listed once per linked row is inserted once per
            // listing.
            foreach(RecordNavigazioneDocumenti doc in docMagazzino)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                query = "INSERT INTO #MovimentiMagazzino(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(query, parameters);
            }

            // Must run before Close, while the session and its temp table still exist.
            var result = LeggiTesteMovimentiMagazzino(db);
            db.Close();
            return result;
        }

        /// <summary>
        /// Same pattern as LeggiMovimentiMagazzino: temp table, filtered inserts, read on the same
        /// connection, then drop and close.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            // LeggiDatiScadenze reads this table by this name; both sides must use the same name.
            query = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(query);

            //filtro i documenti contabili
            List<RecordNavigazioneDocumenti> docMagazzino = documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessaProvvisoria ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessaProvvisoria ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscaleProvvisoria ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.SchedaCommessaEmessa ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.SchedaCommessaRicevuta).ToList();

            // The filter includes provisional documents and job sheets, which LeggiPrimeNote does
            // not include.
            foreach (RecordNavigazioneDocumenti doc in docMagazzino)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                query = "INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(query, parameters);
            }

            // Reads through the same open connection that owns #DocumentiContabiliScadenze.
            var result = LeggiDatiScadenze(db);
            // Drops the table explicitly before closing, so the name is free if the session is
            // reused.
            db.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
            db.Close();
            return result;
        }

        /// <summary>
        /// Copies invoices, credit notes and receipts (final and provisional) into
        /// #DocumentiContabili and lets LeggiTestePrimeNote read their prime notes on the same
        /// connection.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            // The three columns match the values inserted below: document id, document type and
            // navigation level.
            query = "CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(query);

            //filtro i documenti contabili
            List<RecordNavigazioneDocumenti> docMagazzino = documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessaProvvisoria ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessaProvvisoria ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale ||
                                                                                  a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscaleProvvisoria).ToList();

            // Each record's level is stored with it, so the prime notes can be placed under the
            // right depth.
            foreach (RecordNavigazioneDocumenti doc in docMagazzino)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                query = "INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(query, parameters);
            }

            // Reads before the DROP below, since the base query joins on #DocumentiContabili.
            var result = LeggiTestePrimeNote(db);
            // The table is dropped on success; the connection is closed right after.
            db.ExecuteCommand("DROP TABLE #DocumentiContabili");
            db.Close();
            return result;
        }

        /// <summary>
        /// Depth-first search along evasion links. It finds the rows of other documents whose
        /// evasion detail points to idDoc/tipoDocumento, skipping rows of TipoRiga 3. It returns
        /// one record per matching row (IdRigaLink = r.IdRiga), with no grouping, and recurses into
        /// each one at livelloLink + 1.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc,
                                                                                     TipologiaDocumento tipoDocumento,
                                                                                     ref List<RecordNavigazioneDocumenti> documentiSuccessivi,
                                                                                     int livelloLink)
        {
            //prendo posizioni documentiPrecedenti            
            string query = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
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

            // A new DataDB per call, so each recursion level runs its own query.
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            parameters.Add(new DataParameter("Livello", DataType.Int, livelloLink));
            query = query.Replace("{T}", Entity.TabellaTeste);
            query = query.Replace("{R}", Entity.TabellaRighe);
            // {DE} is the evasion-detail table whose TipoDocumentoLink/IdDocumentoLink point back
            // to the parent document.
            query = query.Replace("{DE}", Entity.TabellaDettaglioEvasione);

            // Result columns map by alias onto RecordNavigazioneDocumenti properties.
            var records = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query,
                                                                           parameters);
            // An empty result ends this branch; it is the only stop condition of the recursion.
            if (records.Count() > 0)
            {
                // The records are appended before descending, so in the list a parent's siblings
                // come before its children.
                documentiSuccessivi.AddRange(records);
                // AggiungiLinkDocumenti is called on each record before its own subtree is read.
                foreach (var rec in records)
                {
                    //cerco le struttura dei documenti
                    AggiungiLinkDocumenti(rec);

                    // Example: an order read at level 2 whose rows were evaded into a DDT yields
                    // the DDT at level 3, and then the DDT's invoice at level 4.
                    LeggiDocumentiSuccessivi(rec.IdDocLink,
                                             (Enum.TipologiaDocumento)rec.TipoDocumentoLink,
                                             ref documentiSuccessivi,
                                             livelloLink + 1);
                }
            }

            // Returns the same list instance that the caller passed by ref, now including this
            // subtree.
            return documentiSuccessivi;
        }
        
        /// <summary>
        /// The contract has no preceding documents here; the method returns only the contract's own
        /// head record.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            DataParameters parameters = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dTable = new DataTable();

            //aggiungo la testata
            parameters.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));

            // Empty when no CRMContratti row has Entity.IdDoc.
            List<RecordNavigazioneDocumenti> result = new List<RecordNavigazioneDocumenti>();

            //cerco tutti i collegamenti che ha come documento iniziale il Doc di riferimento (idDoc)
            result.AddRange(LeggiLinkDocumentoCorrente(Entity.IdDoc));

            return result;
        }

        /// <summary>
        /// Reads the contract head as a navigation record: type fixed to 98, level 0, row 0, with
        /// NumeroContratto and DataRegistrazione as number and date.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));                        

            // The join on td.TipoDocumento = 98 attaches the colour and description of the
            // contract type to the single contract row.
            string query = @"SELECT t.IdDoc As IdDocLink, 98 As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroContratto AS NumeroDocumento, t.DataRegistrazione AS DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 98 THEN 'Contratti'
                                                END
                           FROM CRMContratti t
                           INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 98
                           WHERE t.IdDoc = @IdDoc ";

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parameters);
        }        
    }
}
