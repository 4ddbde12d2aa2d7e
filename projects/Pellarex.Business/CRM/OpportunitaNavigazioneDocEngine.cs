/*
 * Builds the document-navigation list for a CRM opportunity: the opportunity record at level 0,
 * sales offers linked to it at level 1, and then the documents reached by following fulfilment
 * links recursively at deeper levels. Once that chain is assembled, filter flags, each also gated
 * by a licensed module, append warehouse movements, accounting entries, due dates and analytic
 * movements derived from the documents already collected. The warehouse and accounting readers
 * share one pattern: open a connection, fill a session temp table with the qualifying documents,
 * and let an inherited reader query that table over the same open connection. Table names come
 * from the entity and are spliced into the SQL text before it runs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.CRM
{
    public class OpportunitaNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
    {
        /// <summary>
        /// Protected, so instances can only be created through derived types; the item name is
        /// handed unchanged to the base navigation engine.
        /// </summary>
        protected OpportunitaNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Casts the base entity field on every access, so an entity of any other type throws
        /// InvalidCastException here rather than at construction.
        /// </summary>
        protected OpportunitaNavigazioneDocEntity Entity { get { return (OpportunitaNavigazioneDocEntity)mEntity; } }

        /// <summary>
        /// The order of appends is the order of the returned list: the opportunity itself, its
        /// offers and their successors, then each optional group of linked records.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            List<RecordNavigazioneDocumenti> DocumentiPrecedenti = LeggiDocumentiPrecedenti();
            List<RecordNavigazioneDocumenti> Documenti = new List<RecordNavigazioneDocumenti>();
            Documenti.AddRange(DocumentiPrecedenti);

            List<RecordNavigazioneDocumenti> tmpDocumentiSuccessivi = new List<RecordNavigazioneDocumenti>();
            // Level 1 is passed because offers sit directly below the opportunity, which is level
            // 0.
            List<RecordNavigazioneDocumenti> PrimoLivelloDocSuccessivi = LeggiPrimoCollegamento(Entity.IdDoc, 1);
            tmpDocumentiSuccessivi.AddRange(PrimoLivelloDocSuccessivi);
            // Each first-level offer seeds a recursive walk starting at level 2; every call
            // appends into the same tmpDocumentiSuccessivi list through the ref parameter, and the
            // method's return value is not used.
            foreach (RecordNavigazioneDocumenti doc in PrimoLivelloDocSuccessivi)
            {
                LeggiDocumentiSuccessivi(doc.IdDocLink, (Enum.TipologiaDocumento)doc.TipoDocumentoLink, ref tmpDocumentiSuccessivi, 2);
            }
            Documenti.AddRange(tmpDocumentiSuccessivi);

            // Filtri is indexed by position, so it must hold at least four entries: 0 warehouse
            // movements, 1 accounting entries, 2 due dates, 3 analytic movements. A checked filter
            // does nothing when its module is not licensed.
            if (Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(Enum.ModuliGestionali.Magazzino))
            {
                Documenti.AddRange(LeggiMovimentiMagazzino(Documenti));
            }

            // Each reader receives the list built so far, so records added by earlier filters are
            // also offered to later ones; every reader then keeps only the document types it
            // selects.
            if (Entity.Filtri[1].IsChecked && LicenseHelper.IsEnabled(Enum.ModuliGestionali.Contabilita))
            {
                // Prime note.
                Documenti.AddRange(LeggiPrimeNote(Documenti));
                // Prime note AutoFatt split.
                Documenti.AddRange(LeggiPrimeNoteAutoFattSplit(Documenti));
            }

            if (Entity.Filtri[2].IsChecked && LicenseHelper.IsEnabled(Enum.ModuliGestionali.Contabilita))
            {
                Documenti.AddRange(LeggiScadenze(Documenti));
            }

            // Both analytic readers receive the same list; the job-order records appended by the
            // first call are included in what the cost-centre call receives.
            if (Entity.Filtri[3].IsChecked && LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                Documenti.AddRange(LeggiMovimentiAnaliticiCommessa(Documenti));
                Documenti.AddRange(LeggiMovimentiAnaliticiCdC(Documenti));
            }

            return Documenti;
        }

        /// <summary>
        /// Finds offers whose header points to the opportunity; every returned record carries the
        /// opportunity as its parent (IdDoc = idDoc, TipoDocumento = 600, Livello = 0), which
        /// matches the type and level that LeggiLinkDocumentoCorrente gives the opportunity record.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPrimoCollegamento(int idDoc, int livelloLink)
        {
            // IdRigaLink is fixed at 0 because results are whole headers, not rows; type codes
            // missing from the CASE give a null ItemName.
            string sqlString = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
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
                                                END,
                                  @IdDoc AS IdDoc, @TipoDocumento AS TipoDocumento, 0 AS Livello
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE IdOpportunita = @IdDoc AND t.TipoDocumento = 1";

            // The join to the rows table would return one record per row, so grouping collapses
            // them to one record per header; an offer with no rows is dropped by the inner join.
            sqlString += System.Environment.NewLine + "GROUP BY t.IdDoc, t.TipoDocumento, td.TipoDocumento, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione";

            DataDB cdb = DataDBFactory.DBCreate();
            DataParameters dps = new DataParameters();
            dps.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            dps.Add(new DataParameter("TipoDocumento", DataType.Int, 600));
            dps.Add(new DataParameter("Livello", DataType.Int, livelloLink));
            // The placeholders are replaced by plain text substitution, so the entity's table
            // names end up verbatim in the SQL.
            sqlString = sqlString.Replace("{T}", Entity.TabellaTeste);
            sqlString = sqlString.Replace("{R}", Entity.TabellaRighe);
            return cdb.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlString, dps);
        }

        /// <summary>
        /// Only delivery notes, invoices, credit notes and receipts are passed on; provisional
        /// documents are not included here.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiMovimentiMagazzino(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlString = string.Empty;            
            DataDB cdb = DataDBFactory.DBCreate();
            // The connection is opened explicitly because a # temp table lives only for the
            // session that created it; the inserts and LeggiTesteMovimentiMagazzino must all run
            // on this same open connection.
            cdb.Open();
            sqlString = "CREATE TABLE #MovimentiMagazzino (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            cdb.ExecuteCommand(sqlString);

            // ToList takes a snapshot of the filtered documents before the loop runs; one
            // parameterised INSERT is issued per matching document, carrying its id, type and
            // level.
            foreach (RecordNavigazioneDocumenti r in documenti.Where(a => a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.DDTEmesso || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.DDTEmessoAFornitore ||
                                                                                                a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.FatturaEmessa || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.NotaDiCreditoEmessa ||
                                                                                                a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.RicevutaFiscale).ToList())
            {
                DataParameters dps = new DataParameters();
                dps.Add(new DataParameter("@IdDoc", DataType.Int, r.IdDocLink));
                dps.Add(new DataParameter("@TipoDocumento", DataType.Int, r.TipoDocumentoLink));
                dps.Add(new DataParameter("@Livello", DataType.Int, r.LivelloLink));
                sqlString = "INSERT INTO #MovimentiMagazzino(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                cdb.ExecuteCommand(sqlString, dps);
            }

            // The inherited reader receives the open connection so it can query
            // #MovimentiMagazzino; the connection is closed only after it returns.
            List<RecordNavigazioneDocumenti> record = LeggiTesteMovimentiMagazzino(cdb);
            cdb.Close();
            return record;
        }

        /// <summary>
        /// Uses the widest type set of the three temp-table readers: definitive and provisional
        /// invoices, credit notes and receipts, plus Flusso and RienteContabile documents.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlString = string.Empty;
            DataDB cdb = DataDBFactory.DBCreate();
            cdb.Open();
            sqlString = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            cdb.ExecuteCommand(sqlString);

            foreach (RecordNavigazioneDocumenti r in documenti.Where(a => a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.FatturaEmessa || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.FatturaEmessaProvvisoria ||
                                                                            a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.NotaDiCreditoEmessa || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria ||
                                                                            a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.RicevutaFiscale || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria ||
                                                                            a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.Flusso || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.RienteContabile).ToList())
            {
                DataParameters dps = new DataParameters();
                dps.Add(new DataParameter("@IdDoc", DataType.Int, r.IdDocLink));
                dps.Add(new DataParameter("@TipoDocumento", DataType.Int, r.TipoDocumentoLink));
                dps.Add(new DataParameter("@Livello", DataType.Int, r.LivelloLink));
                sqlString = "INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                cdb.ExecuteCommand(sqlString, dps);
            }

            List<RecordNavigazioneDocumenti> record = LeggiDatiScadenze(cdb);
            // The temp table is dropped before the connection closes, so the same name can be
            // created again on a later call that uses the same session.
            cdb.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
            cdb.Close();
            return record;
        }

        /// <summary>
        /// Same type set as LeggiScadenze except Flusso and RienteContabile; the reader that
        /// follows finds accounting entries through #DocumentiContabili.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlString = string.Empty;
            DataDB cdb = DataDBFactory.DBCreate();
            cdb.Open();
            sqlString = "CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            cdb.ExecuteCommand(sqlString);

            foreach (RecordNavigazioneDocumenti r in documenti.Where(a => a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.FatturaEmessa || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.FatturaEmessaProvvisoria ||
                                                                            a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.NotaDiCreditoEmessa || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria ||
                                                                            a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.RicevutaFiscale || a.TipoDocumentoLink == (int)Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria).ToList())
            {
                DataParameters dps = new DataParameters();
                dps.Add(new DataParameter("@IdDoc", DataType.Int, r.IdDocLink));
                dps.Add(new DataParameter("@TipoDocumento", DataType.Int, r.TipoDocumentoLink));
                dps.Add(new DataParameter("@Livello", DataType.Int, r.LivelloLink));
                sqlString = "INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                cdb.ExecuteCommand(sqlString, dps);
            }

            // LeggiTestePrimeNote must run before the DROP, since it reads the temp table this
            // method filled.
            List<RecordNavigazioneDocumenti> record = LeggiTestePrimeNote(cdb);
            cdb.ExecuteCommand("DROP TABLE #DocumentiContabili");
            cdb.Close();
            return record;
        }

        /// <summary>
        /// Depth-first walk: finds the documents whose fulfilment detail rows point back to (idDoc,
        /// tipoDocumento), appends them, then recurses from each with the level raised by one. For
        /// example, offer (level 1) → order (2) → delivery note (3) → invoice (4).
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, Enum.TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // Unlike LeggiPrimoCollegamento there is no GROUP BY, so a document with several
            // fulfilling rows yields one record per row, each carrying its IdRiga; rows with
            // TipoRiga 3 are excluded. The CASE also covers purchase-side and intervention types.
            string sqlString = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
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

            DataDB cdb = DataDBFactory.DBCreate();
            DataParameters dps = new DataParameters();
            dps.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            // The enum value is passed as the parameter value and is compared with the
            // TipoDocumentoLink column of the fulfilment detail table.
            dps.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            dps.Add(new DataParameter("Livello", DataType.Int, livelloLink));
            sqlString = sqlString.Replace("{T}", Entity.TabellaTeste);
            sqlString = sqlString.Replace("{R}", Entity.TabellaRighe);
            // The fulfilment-detail table is the third placeholder, used only by this query.
            sqlString = sqlString.Replace("{DE}", Entity.TabellaDettaglioEvasione);
            List<RecordNavigazioneDocumenti> record = cdb.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlString, dps);

            // An empty result ends this branch of the recursion; recursion depth grows with the
            // length of the chain of linked documents.
            if (record.Count() > 0)
            {
                documentiSuccessivi.AddRange(record);
                foreach (RecordNavigazioneDocumenti r in record)
                {
                    // Each record found here is handed to the inherited AggiungiLinkDocumenti
                    // before its own successors are searched; the level-1 offers read by
                    // LeggiPrimoCollegamento are not passed through this call.
                    AggiungiLinkDocumenti(r);
                    LeggiDocumentiSuccessivi(r.IdDocLink, (Enum.TipologiaDocumento)r.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1);
                }
            }
            // Returns the same list reference that the caller passed by ref, now containing this
            // call's records and those of all nested calls.
            return documentiSuccessivi;
        }

        /// <summary>
        /// For an opportunity, the only earlier document is the opportunity itself, so the result
        /// is just the record read by LeggiLinkDocumentoCorrente.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            DataParameters dps = new DataParameters();
            DataDB cdb = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            dps.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));

            List<RecordNavigazioneDocumenti> result = new List<RecordNavigazioneDocumenti>();
            result.AddRange(LeggiLinkDocumentoCorrente(Entity.IdDoc));
            return result;
        }

        /// <summary>
        /// Reads the opportunity header as a navigation record: type 600, an empty number, the
        /// insertion date as its document date, green colour and level 0. An unknown id yields an
        /// empty list, and the opportunity then does not appear at the head of the navigation list.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
        {
            DataParameters dps = new DataParameters();
            dps.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            // Colour, description and ItemName are literals rather than values joined from
            // STDTipologieDocumento, unlike the document queries above.
            string sqlString = @"SELECT t.IdOpportunita As IdDocLink, 600 As TipoDocumentoLink, 0 As IdRigaLink, '' AS NumeroDocumento, t.DataInserimento AS DataDocumento, Colore = 'Green', Descrizione = 'Opportunita', 0 As LivelloLink,
                                    ItemName =  'Opportunita'
                           FROM CRMOpportunita t
                           WHERE t.IdOpportunita = @IdDoc ";
            DataDB cdb = DataDBFactory.DBCreate();
            return cdb.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlString, dps);
        }
    }
}
