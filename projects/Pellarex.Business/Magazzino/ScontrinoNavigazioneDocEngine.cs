/*
 * Builds the document-navigation list for a receipt. It combines the documents that precede it,
 * the receipt's own rows and, depending on which filters are checked and which licence modules are
 * enabled, the DDTs or invoices linked to it, their accounting entries, due dates and warehouse
 * movements. EseguiLettura drives the flow: it starts from LeggiDocumentiPrecedenti and then
 * appends each group in turn. The accounting readers receive the list built so far, keep only
 * certain document types, and stage them in a session temporary table that the base-class query
 * reads on the same connection. SQL is assembled as text with table-name placeholders, while
 * values always travel as parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Linq;
using Pellarex.Anagrafiche;
using Pellarex.Agenti;
using System.Data;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Navigation engine for receipts: it overrides the reading steps of the common navigation
    /// engine, and its queries use the receipt tables together with the ATT document tables.
    /// </summary>
    public class ScontrinoNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
    {
        /// <summary>
        /// The constructor is protected, so instances come only from derived types or the class
        /// itself; itemName is passed to the base unchanged.
        /// </summary>
        protected ScontrinoNavigazioneDocEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base mEntity; the cast throws InvalidCastException if the engine was
        /// given an entity of another type.
        /// </summary>
        protected ScontrinoNavigazioneDocEntity Entity
        {
            get { return (ScontrinoNavigazioneDocEntity)mEntity; }
        }

        /// <summary>
        /// Results are appended in a fixed order: preceding documents, then DDTs, then invoices,
        /// then warehouse movements. Each accounting or warehouse call receives returnedList as it
        /// stands at that moment, so it sees every record added by the earlier steps.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            var documenti = LeggiDocumentiPrecedenti();

            var returnedList = new List<RecordNavigazioneDocumenti>();
            returnedList.AddRange(documenti);

            // A filter with exactly this Text must exist in Entity.Filtri, because FirstOrDefault
            // returns null when none matches and reading IsChecked would then throw.
            if (Entity.Filtri.Where(a => a.Text == "DDT Emessi").FirstOrDefault().IsChecked)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
                {
                    // Level 1 with isFattura false restricts the lookup to TipoDocumento 3, the
                    // DDTs whose rows reference this receipt.
                    var documentiSuccessivi = LeggiPrimoCollegamento(Entity.IdDoc, 1, false);

                    returnedList.AddRange(documentiSuccessivi);

                    if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                    {
                        // Accounting lookups run only with the Contabilita module enabled, and
                        // they are fed the whole list, including the DDTs just added.
                        returnedList.AddRange(LeggiPrimeNote(returnedList));
                        returnedList.AddRange(LeggiPrimeNoteAutoFattSplit(returnedList));
                        returnedList.AddRange(LeggiScadenze(returnedList));
                    }
                }
            }
            if (Entity.Filtri.Where(a => a.Text == "Fatture e Prime Note").FirstOrDefault().IsChecked)
            {
                // Unlike the DDT branch, invoices are read when either the receipt module or the
                // accounting module is licensed.
                if (LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale) || LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                {
                    // isFattura true switches the lookup to TipoDocumento 4, the issued invoices
                    // linked to the receipt.
                    var documentiSuccessivi = LeggiPrimoCollegamento(Entity.IdDoc, 1, true);
                    returnedList.AddRange(documentiSuccessivi);

                    if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                    {
                        returnedList.AddRange(LeggiPrimeNote(returnedList));
                        returnedList.AddRange(LeggiPrimeNoteAutoFattSplit(returnedList));
                        returnedList.AddRange(LeggiScadenze(returnedList));
                    }
                }
            }
            if (Entity.Filtri.Where(a => a.Text == "Movimenti Magazzino").FirstOrDefault().IsChecked)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
                {
                    // Warehouse movements are derived from every record gathered so far, so this
                    // step must stay last.
                    returnedList.AddRange(LeggiMovimentiMagazzino(returnedList));
                }
            }

            return returnedList;
        }

        /// <summary>
        /// Returns the documents of one type whose rows carry IdDocScontrino equal to idDoc, one
        /// record per document. IdRigaLink is fixed at 0, LivelloLink comes from livelloLink, and
        /// IdDoc and TipoDocumento echo the receipt itself as the source of the link.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPrimoCollegamento(int idDoc, int livelloLink, bool isFattura)
        {
            string sql = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 3 THEN 'DdtEmessi'                                                    
                                                    WHEN 4 THEN 'FattureEmesse'                                                   
                                                END,
                                  @IdDoc AS IdDoc, @TipoDocumento AS TipoDocumento, 0 AS Livello
                           FROM ATTDocTeste t
                           INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE IdDocScontrino = @IdDoc ";

            // The appended condition picks 4 or 3, the only two values the CASE turns into an
            // ItemName ('FattureEmesse' or 'DdtEmessi').
            if (isFattura)
            {
                sql += "AND t.TipoDocumento = 4";
            }
            else
            {
                sql += "AND t.TipoDocumento = 3";
            }

            // The row join produces one result row per document line, and GROUP BY collapses them.
            // For example, an invoice with three lines referencing the receipt yields three joined
            // rows but a single record.
            sql = sql + Environment.NewLine +
                  "GROUP BY t.IdDoc, t.TipoDocumento, td.TipoDocumento, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione";

            DataDB dataBase = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            // The receipt's own document type is bound as the source type, so each record points
            // back to a receipt.
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, TipologiaDocumento.Scontrini));
            parameters.Add(new DataParameter("Livello", DataType.Int, livelloLink));


            return dataBase.ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, parameters);
        }

        /// <summary>
        /// The connection is opened explicitly and kept open because #DocumentiContabili is a
        /// session temporary table: LeggiTestePrimeNote receives the same DataDB so its query can
        /// see the staged rows. It is dropped before Close.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;

            DataDB dataBase = DataDBFactory.DBCreate();
            dataBase.Open();

            query = "CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";

            dataBase.ExecuteCommand(query);

            // Only the types this filter lists are staged: issued invoices, issued credit notes,
            // fiscal receipts (each with its provisional type), received invoices and received
            // credit notes. Each is inserted with a separate INSERT, so a document that appears
            // twice in the list is staged twice.
            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 54 || a.TipoDocumentoLink == 5 || a.TipoDocumentoLink == 55 || a.TipoDocumentoLink == 6 || a.TipoDocumentoLink == 56 || a.TipoDocumentoLink == 13 || a.TipoDocumentoLink == 63 || a.TipoDocumentoLink == 14 || a.TipoDocumentoLink == 64).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));


                query = "INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";

                dataBase.ExecuteCommand(query, parameters);
            }

            // The type-specific query runs here, between filling and dropping the temporary table;
            // moving it after the DROP would leave it without data.
            var teste = LeggiTestePrimeNote(dataBase);

            dataBase.ExecuteCommand("DROP TABLE #DocumentiContabili");

            dataBase.Close();

            return teste;
        }

        /// <summary>
        /// Same staging pattern as LeggiPrimeNote, with its own table #DocumentiContabiliScadenze
        /// read by LeggiDatiScadenze on the same open connection. Its type filter adds 21 and 22 to
        /// the accounting types.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;

            DataDB dataBase = DataDBFactory.DBCreate();
            dataBase.Open();

            query = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";

            dataBase.ExecuteCommand(query);

            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 54 || a.TipoDocumentoLink == 5 || a.TipoDocumentoLink == 55 || a.TipoDocumentoLink == 6 || a.TipoDocumentoLink == 56 || a.TipoDocumentoLink == 13 || a.TipoDocumentoLink == 63 || a.TipoDocumentoLink == 14 || a.TipoDocumentoLink == 64 || a.TipoDocumentoLink == 21 || a.TipoDocumentoLink == 22).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));


                query = "INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";

                dataBase.ExecuteCommand(query, parameters);
            }

            var teste = LeggiDatiScadenze(dataBase);

            dataBase.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");

            dataBase.Close();

            return teste;
        }

        /// <summary>
        /// Walks forward through the evasion links. It finds every document whose evasion detail
        /// points at (tipoDocumento, idDoc), appends the results to documentiSuccessivi, and then
        /// recurses on each result with livelloLink + 1. The recursion ends on any branch where the
        /// query returns no rows, and the same list instance is returned.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // Rows with TipoRiga 3 are excluded, and because the result is per line (IdRigaLink is
            // r.IdRiga), a document with several linked lines appears once per line.
            string sql = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, DataDocumento = t.{DataDoc}, td.Colore, td.Descrizione, @Livello As LivelloLink,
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

            DataDB dataBase = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            parameters.Add(new DataParameter("Livello", DataType.Int, livelloLink));

            // The document family of tipoDocumento chooses which table set fills the placeholders.
            // Only the three families below get table names substituted, and consignment documents
            // take their date from DataRegistrazione.
            switch (UtilityGestionale.TipoFamiglia(tipoDocumento))
            {
                case TipoFamigliaDocumento.CicloPassivo:
                    sql = sql.Replace("{T}", "ATTDocTeste");
                    sql = sql.Replace("{R}", "ATTDocRighe");
                    sql = sql.Replace("{DE}", "ATTDocDettaglioEvasione");
                    sql = sql.Replace("{DataDoc}", "DataDocumento");
                    break;
                case TipoFamigliaDocumento.CicloAttivo:
                    sql = sql.Replace("{T}", "PASDocTeste");
                    sql = sql.Replace("{R}", "PASDocRighe");
                    sql = sql.Replace("{DE}", "PASDocDettaglioEvasione");
                    sql = sql.Replace("{DataDoc}", "DataDocumento");
                    break;
                case TipoFamigliaDocumento.DocumentoConsegna:
                    sql = sql.Replace("{T}", "PRDDocTeste");
                    sql = sql.Replace("{R}", "PRDDocRighe");
                    sql = sql.Replace("{DE}", "PRDDocDettaglioEvasione");
                    sql = sql.Replace("{DataDoc}", "DataRegistrazione");
                    break;
            }


            var documentiList = dataBase.ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, parameters);

            // Worked levels: called with livelloLink 1, a DDT found here is stored at level 1, and
            // a document generated from that DDT is stored at level 2 by the recursive call.
            if (documentiList.Count() > 0)
            {
                documentiSuccessivi.AddRange(documentiList);

                foreach (var documento in documentiList)
                {
                    AggiungiLinkDocumenti(documento);

                    // The integer type read from the row is cast back to TipologiaDocumento so it
                    // can drive both the parameter and the table-family choice in the nested call.
                    LeggiDocumentiSuccessivi(documento.IdDocLink, (TipologiaDocumento)documento.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1);
                }
            }


            return documentiSuccessivi;

        }

        /// <summary>
        /// Every path ends by returning the receipt's own rows from LeggiLinkDocumentoCorrente. The
        /// ancestor query is added in front of them only when the filter is checked, the receipt
        /// module is licensed, the receipt header exists and its TipoDocumento is not the enum's
        /// default.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            if (Entity.Filtri.Where(a => a.Text == "Offerte e Ordini Cliente").FirstOrDefault().IsChecked)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
                {
                    DataParameters parameters = new DataParameters();

                    DataDB dataBase = DataDBFactory.DBCreate();
                    DataTable tipoDocumento = new DataTable();

                    parameters.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));


                    var sqlTipoDoc = @"SELECT IdDoc, TipoDocumento FROM MAGScontriniTeste WHERE IdDoc = @IdDoc";

                    // Reads the receipt header to check that the document exists and has a type
                    // before running the recursive query.
                    dataBase.ExecuteRead(tipoDocumento, sqlTipoDoc, parameters);

                    if (tipoDocumento.Rows.Count > 0)
                    {
                        var tipo = tipoDocumento.Rows[0].GetField<TipologiaDocumento>("TipoDocumento");

                        // default(TipologiaDocumento) is the enum value 0, treated here as "no
                        // type", which falls through to returning only the current document.
                        if (tipo != default(TipologiaDocumento))
                        {
                            // Recursive CTE that walks backwards. The anchor takes the distinct
                            // links in the receipt's evasion detail at level -1. Each recursive
                            // step follows the linked ATT document's own evasion links one level
                            // further back, for example order at -1 and offer at -2. ORDER BY
                            // LivelloLink ASC therefore lists the oldest ancestor first.
                            // MAXRECURSION 1000 limits the depth, and SQL Server raises an error
                            // if it is exceeded.
                            string sql = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink, IdRigaLink, -1                    
                                        FROM {T} t
                                        INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                                        INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                                        WHERE t.IdDoc = @IdDoc  
                                              AND IdDocumentoLink <> 0   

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
                                                td.Descrizione, ta.NumeroDocumento, DataDocumento = ta.{DataDoc}, td.Colore, 
                                                ItemName =  CASE td.TipoDocumento                                                                 
                                                                WHEN 1 THEN 'OfferteVendita'
                                                                WHEN 2 THEN 'OrdiniCliente'                                                                
                                                            END


                                        FROM PrimoDocumento p
                                        INNER JOIN STDTipologieDocumento td on TipoDocumentoLink = td.TipoDocumento
                                        INNER JOIN ATTDocTeste ta ON p.IdDocumentoLink = ta.IdDoc AND TipoDocumentoLink = ta.TipoDocumento 
                                        WHERE TipoDocumentoLink > 0
                                        ORDER BY LivelloLink ASC
                                        OPTION(MAXRECURSION 1000)";

                            // Only the anchor uses the receipt tables; the recursive member and
                            // the final join are written directly against the ATT tables, whose
                            // date column is DataRegistrazione here.
                            sql = sql.Replace("{T}", "MAGScontriniTeste");
                            sql = sql.Replace("{R}", "MAGScontriniRighe");
                            sql = sql.Replace("{DE}", "MAGScontriniDettaglioEvasione");
                            sql = sql.Replace("{DataDoc}", "DataRegistrazione");


                            var documenti = dataBase.ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, parameters);

                            // The current receipt's rows are appended after its ancestors, keeping
                            // the backwards-to-current order in the list.
                            documenti.AddRange(LeggiLinkDocumentoCorrente(Entity.IdDoc));

                            // Both the ancestors and the current receipt's rows pass through
                            // AggiungiLinkDocumenti before being returned.
                            foreach (RecordNavigazioneDocumenti item in documenti)
                            {
                                AggiungiLinkDocumenti(item);
                            }


                            return documenti;

                        }


                        return LeggiLinkDocumentoCorrente(Entity.IdDoc);

                    }

                    return LeggiLinkDocumentoCorrente(Entity.IdDoc);
                }


                return LeggiLinkDocumentoCorrente(Entity.IdDoc);
            }

            return LeggiLinkDocumentoCorrente(Entity.IdDoc);
        }

        /// <summary>
        /// Returns one record per row of document idDoc at level 0, with IdRigaLink set to the row
        /// id. The inner join on the rows table means a document with no rows yields an empty list,
        /// and ItemName is set only for document type 32.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            string sql = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento AS NumeroDocumento, t.DataRegistrazione AS DataDocumento, 
                                    td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 32 THEN 'Scontrini'
                                                END
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdDoc = @IdDoc ";

            // The header and row tables come from the entity rather than being fixed, so the same
            // query serves whatever tables the entity names.
            sql = sql.Replace("{T}", this.Entity.TabellaTeste);
            sql = sql.Replace("{R}", this.Entity.TabellaRighe);


            DataDB dataBase = DataDBFactory.DBCreate();

            return dataBase.ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, parameters);
        }

    }
}
