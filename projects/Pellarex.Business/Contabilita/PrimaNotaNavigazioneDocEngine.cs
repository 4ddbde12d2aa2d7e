/*
 * Builds the navigation list of documents linked to a journal entry. LeggiDocumentiPrecedenti
 * reads the entry head and finds the document the entry came from. For an entry with no source
 * document, it uses the entry linked to it instead. It then walks back through the {DE} link rows
 * of that document's family with a recursive query, adds linked entries from LeggiPNCollegata and
 * the current document's own links, and passes each record to AggiungiLinkDocumenti. LeggiScadenze
 * writes the journal entries of a list into a session temporary table so that LeggiDatiScadenze
 * can read them on the same connection.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public abstract class PrimaNotaNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
    {
        protected PrimaNotaNavigazioneDocEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Returns the documents that precede idDoc, plus linked entries and the document's own
        /// links; livello becomes the level of the source document in the recursive walk.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti(int idDoc, int livello)
        {
            DataParameters parameters = new DataParameters();
            bool docCollegato = false;
            TipologiaDocumento tipoDocCollegato = default(TipologiaDocumento);

            // One connection object serves the head lookups and the recursive query.
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();

            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parameters.Add(new DataParameter("Livello", DataType.Int, livello));


            // Reads the entry's source document id and type; with no row, only the current
            // document's own links are returned.
            string str = "SELECT IdDoc, TipoDocumento FROM COGPrimeNoteTeste WHERE IdPrimaNota = @IdDoc";
            db.ExecuteRead(table, str, parameters);
            
            if (table.Rows.Count > 0)
            {
                // An IdDoc of zero means the entry has no source document; if its type is a
                // definitive or provisional entry, the lookup moves to the entry whose IdLink
                // points to this one.
                if (DataTableHelper.GetField<int>(table.Rows[0], "IdDoc") == 0)
                {
                    if (DataTableHelper.GetField<TipologiaDocumento>(table.Rows[0], "TipoDocumento") == TipologiaDocumento.PrimaNotaDefinitiva || DataTableHelper.GetField<TipologiaDocumento>(table.Rows[0], "TipoDocumento") == TipologiaDocumento.PrimaNotaProvvisoria)
                    {
                        // Replaces the table and the parameters: if a linked entry exists, its id
                        // and type drive the walk below, starting at level -2; if none exists, the
                        // table has no rows and the check further down returns only the current
                        // links.
                        str = "SELECT IdPrimaNota AS IdDoc, TipoDocumento FROM COGPrimeNoteTeste WHERE IdLink = @IdDoc";
                        table = new DataTable();
                        db.ExecuteRead(table, str, parameters);

                        parameters = new DataParameters();
                        if (table.Rows.Count > 0)
                        {
                            docCollegato = true;
                            parameters.Add(new DataParameter("IdDoc", DataType.Int, DataTableHelper.GetField<int>(table.Rows[0], "IdDoc")));
                            tipoDocCollegato = DataTableHelper.GetField<TipologiaDocumento>(table.Rows[0], "TipoDocumento");
                        }
                        else
                            parameters.Add(new DataParameter("IdDoc", DataType.Int, 0));     

                        parameters.Add(new DataParameter("Livello", DataType.Int, -2));

                    }
                    else
                        tipoDocCollegato = DataTableHelper.GetField<TipologiaDocumento>(table.Rows[0], "TipoDocumento");                    
                }
                else
                    tipoDocCollegato = DataTableHelper.GetField<TipologiaDocumento>(table.Rows[0], "TipoDocumento");                

                // Checks the table now in use, which is the linked-entry lookup when that path was
                // taken.
                if (table.Rows.Count > 0)
                {
                    // Starts empty, so for a Contabile family no recursive query runs and only the
                    // linked entries and the current links are returned.
                    List<RecordNavigazioneDocumenti> result = new List<RecordNavigazioneDocumenti>();

                    if (UtilityGestionale.TipoFamiglia(tipoDocCollegato) != TipoFamigliaDocumento.Contabile)
                    {
                        // The anchor takes the entry's source document at level @Livello; each
                        // recursive step follows that document's {DE} rows to the documents they
                        // point to, one level lower. A nonzero IdRigaLink limits the next step to
                        // that line. With @Livello at -1, the source document gets -1 and its
                        // predecessor -2, and ORDER BY puts the farthest links first. SQL Server
                        // stops the statement with an error past 1000 recursion levels.
                        string query = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                    AS(
                        SELECT DISTINCT CAST(TipoDocumento AS int) AS TipoDocumentoLink, IdDoc AS IdDocumentoLink, 0 AS IdRigaLink, @Livello                   
                        FROM COGPrimeNoteTeste t
                        INNER JOIN COGPrimeNoteRCont r ON T.IdPrimaNota = R.IdPrimaNota
                        WHERE t.IdPrimaNota = @IdDoc                    
                                AND IdDoc <> 0       

                        UNION ALL
                        SELECT ra.TipoDocumentoLink, ra.IdDocumentoLink, ra.IdRigaLink, P.LivelloLink - 1
                        FROM {T} t
                        INNER JOIN {R} r ON T.IdDoc = R.IdDoc                    
                        INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                        INNER JOIN PrimoDocumento P ON t.TipoDocumento = P.TipoDocumentoLink                    
                            AND t.IdDoc = P.IdDocumentoLink                                                                              
                            AND ra.IdDocumentoLink <> 0    
                            AND (ra.IdRiga = P.IdRigaLink OR P.IdRigaLink = 0)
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

                        // Swaps the placeholders for the head, row and link tables of the
                        // document's family: active, passive or production.
                        switch (UtilityGestionale.TipoFamiglia(tipoDocCollegato))
                        {
                            case TipoFamigliaDocumento.CicloAttivo:
                                query = query.Replace("{T}", "ATTDocTeste");
                                query = query.Replace("{R}", "ATTDocRighe");
                                query = query.Replace("{DE}", "ATTDocDettaglioEvasione");
                                break;

                            case TipoFamigliaDocumento.CicloPassivo:
                                query = query.Replace("{T}", "PASDocTeste");
                                query = query.Replace("{R}", "PASDocRighe");
                                query = query.Replace("{DE}", "PASDocDettaglioEvasione");
                                break;

                            case TipoFamigliaDocumento.ProduzioneFornitore:
                                query = query.Replace("{T}", "PRDDocTeste");
                                query = query.Replace("{R}", "PRDDocRighe");
                                query = query.Replace("{DE}", "PRDDocDettaglioEvasione");
                                break;
                        }

                        result = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parameters);
                    }

                    // Adds the entries linked to the original idDoc, not to the source document.
                    if (docCollegato)
                        result.AddRange(LeggiPNCollegata(idDoc));                        

                    result.AddRange(LeggiLinkDocumentoCorrente(idDoc));

                    foreach (RecordNavigazioneDocumenti doc in result)
                    {
                        // Every record, including the current document's own links, goes through
                        // AggiungiLinkDocumenti.
                        AggiungiLinkDocumenti(doc);
                    }

                    return result;
                }
                else
                    return LeggiLinkDocumentoCorrente(idDoc);
            }
            else
                return LeggiLinkDocumentoCorrente(idDoc);
        }

        /// <summary>
        /// Returns, at level -1, every entry whose IdLink is idDoc, read from the head and row
        /// tables named by Entity. The join with rows plus DISTINCT yields one record per entry and
        /// leaves out heads with no rows. The date falls back to the registration date when the
        /// document date is null, and ItemName depends on the type and, for some types, on
        /// TipoRegIva.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPNCollegata(int idDoc)
        {
            DataParameters parameters = new DataParameters();
            string query = string.Empty;
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            query = @"SELECT DISTINCT t.IdPrimaNota As IdDocLink, t.TipoDocumentoPrimaNota As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, ISNULL(t.DataDocumento, t.dataregistrazione) AS DataDocumento, td.Colore, td.Descrizione, -1 As LivelloLink,
                                IdDoc = @IdDoc, TipoDocumento = t.TipoDocumentoPrimaNota, 0 As Livello,
                                ItemName =  CASE td.TipoDocumento 
                                        WHEN 21 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabili' ELSE 'PrimeNoteDocumenti' END 
                                        WHEN 22 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabiliProvv' ELSE 'PrimeNoteDocumentiProvv' END
                                        WHEN 26 THEN 'PrimeNoteContabiliRett'
                                    END
                FROM {T} t
                INNER JOIN {R} r ON T.IdPrimaNota = R.IdPrimaNota
                INNER JOIN STDTipologieDocumento td on t.TipoDocumentoPrimaNota = td.TipoDocumento
                WHERE t.IdLink = @IdDoc ";
            query = query.Replace("{T}", Entity.TabellaTeste);
            query = query.Replace("{R}", Entity.TabellaRighe);
            DataDB db = DataDBFactory.DBCreate();

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parameters);
        }

        /// <summary>
        /// Writes the journal entries found in documenti, definitive and provisional, into a local
        /// temporary table for LeggiDatiScadenze to read. Other records are skipped; when there are
        /// none, the table stays empty.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            // Opened explicitly so that the CREATE, the INSERTs and LeggiDatiScadenze share one
            // session. The # table lasts as long as that session and is visible to no other
            // connection.
            db.Open();
            try
            {
            query = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(query);

            // Only definitive and provisional entries are written, each with its id, type and
            // level; ToList materializes the filter before the inserts run.
            foreach (RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.PrimaNotaDefinitiva || a.TipoDocumentoLink == (int)TipologiaDocumento.PrimaNotaProvvisoria).ToList())
            {
                DataParameters parameters = new DataParameters();

                // A fresh parameter set for each row, so no values carry over from the previous
                // insert.
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));
                query = "INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(query, parameters);
            }

            // Receives the open db, so it runs in the same session that owns the temporary table.
            List<RecordNavigazioneDocumenti> result = LeggiDatiScadenze(db);

            // Dropped here when every step succeeds; if an earlier step throws, the finally block
            // is what cleans up.
            db.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
            return result;
            }
            finally
            {
                // Closing ends the session, or resets it when the pooled connection is taken again;
                // SQL Server then drops the # table.
                db.Close();
            }
        }
    }
}
