/*
 * Builds the navigation list for the movement identified by Entity.IdDoc: the chain of documents
 * before it, the documents that follow on from that chain, and the ledger entries, due dates,
 * warehouse movements and analytic movements linked to them, depending on licensed modules and the
 * filter checkboxes. EseguiLettura runs the whole read. It calls LeggiDocumentiPrecedenti first,
 * picks a starting record at level -1 or -2, and walks forward recursively with
 * LeggiDocumentiSuccessivi. It then passes the growing list to each further reader, so each one
 * can key on what was added before it. Levels are signed: negative for earlier documents, zero or
 * more for the movement and the documents after it. SQL text is built from templates whose {T},
 * {R}, {DE} and {PK} placeholders are replaced by table and key names chosen from the document
 * family or from the entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    /// <summary>
    /// The constructor is protected, so this engine is used only through derived types. It
    /// overrides the base readers for prime note, due dates and earlier documents, and adds its own
    /// forward walk.
    /// </summary>
    public class MovimentoAnaliticoNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
    {
        protected MovimentoAnaliticoNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base field mEntity. The cast throws InvalidCastException if the engine
        /// holds any other entity type. Every reader below relies on it for IdDoc, TipoDocumento,
        /// the table names and Filtri.
        /// </summary>
        protected MovimentoAnaliticoNavigazioneDocEntity Entity => (MovimentoAnaliticoNavigazioneDocEntity)this.mEntity;

        /// <summary>
        /// Order matters here. Each reader after the forward walk receives listaTotale as it stands
        /// at that moment. LeggiPrimeNoteAutoFattSplit therefore also sees the prime note records
        /// that LeggiPrimeNote just added, and the due-date and warehouse readers see everything
        /// added before them. Records are only appended, never merged or deduplicated.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            var documentiPrecedenti = this.LeggiDocumentiPrecedenti();
            var listaTotale = new List<RecordNavigazioneDocumenti>();
            listaTotale.AddRange(documentiPrecedenti);

            var documentiSuccessiviTotali = new List<RecordNavigazioneDocumenti>();
            // The starting point for the forward walk is the first record at level -1, which is
            // the document the movement links to directly. With no such record, no following
            // documents are read.
            if ((listaTotale.Where(a => a.LivelloLink == -1).FirstOrDefault()) != null)
            {
                var primoDocPrecedente = listaTotale.Where(a => a.LivelloLink == -1).FirstOrDefault();
                // Types 21, 22 and 26 are the ones the ItemName CASE in LeggiPNCollegata names as
                // prime note. When the nearest record is a prime note, the walk starts instead
                // from the first level -2 record, the document reached from the prime note. If
                // there is none, the walk is skipped.
                if (primoDocPrecedente.TipoDocumentoLink == 21 || primoDocPrecedente.TipoDocumentoLink == 22 || primoDocPrecedente.TipoDocumentoLink == 26)
                {
                    primoDocPrecedente = listaTotale.Where(a => a.LivelloLink == -2).FirstOrDefault();
                    if (primoDocPrecedente != null)
                    {
                        // documentiSuccessiviTotali is filled in place through the ref parameter.
                        // It is appended to listaTotale once, after the whole recursive walk has
                        // finished.
                        this.LeggiDocumentiSuccessivi(primoDocPrecedente.IdDocLink, (TipologiaDocumento)primoDocPrecedente.TipoDocumentoLink, ref documentiSuccessiviTotali, 0);
                        listaTotale.AddRange(documentiSuccessiviTotali);
                    }
                }
                else
                {
                    // Example: the nearest record is type 4 with IdDocLink 100. The walk reads the
                    // documents whose evasion details point to document 100 of type 4 and stores
                    // them at level 0, then their own followers at level 1, and so on.
                    this.LeggiDocumentiSuccessivi(primoDocPrecedente.IdDocLink, (TipologiaDocumento)primoDocPrecedente.TipoDocumentoLink, ref documentiSuccessiviTotali, 0);
                    listaTotale.AddRange(documentiSuccessiviTotali);
                }
            }

            // The ledger readers run only with the Contabilita licence. Filtri[1] gates due dates
            // on top of that, so with the module off no due dates are read even when the box is
            // checked.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                listaTotale.AddRange(this.LeggiPrimeNote(listaTotale));
                listaTotale.AddRange(this.LeggiPrimeNoteAutoFattSplit(listaTotale));

                if (this.Entity.Filtri[1].IsChecked)
                {
                    listaTotale.AddRange(this.LeggiScadenze(listaTotale));
                }
            }

            // Warehouse movements need both Filtri[0] checked and the Magazzino licence.
            if (this.Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                listaTotale.AddRange(this.LeggiMovimentiMagazzino(listaTotale));
            }

            // Both kinds of analytic movement are read unconditionally, each from the full list
            // built so far, including the records added just above.
            listaTotale.AddRange(this.LeggiMovimentiAnaliticiCommessa(listaTotale));
            listaTotale.AddRange(this.LeggiMovimentiAnaliticiCdC(listaTotale));
            return listaTotale;
        }

        /// <summary>
        /// Copies the accounting documents from the list into a connection-local temporary table,
        /// lets LeggiTestePrimeNote read prime note heads against it, then drops the table and
        /// closes the connection. Only records of the ten invoice, credit note and receipt codes
        /// are copied. The ItemName CASE names these as FattureEmesse, NoteAccreditoEmesse,
        /// RicevuteFiscali, FattureRicevute and NoteAccreditoRicevute, plus their provisional
        /// forms. If nothing matches, the table is still created and dropped, and the read runs
        /// against an empty table.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            var t = string.Empty;

            var db = DataDBFactory.DBCreate();
            db.Open();

            // Tabella documenti contenenti il loro livello di navigazione
            t = "CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            // Every column defaults to 0. The # prefix makes SQL Server keep the table private to
            // this connection.
            db.ExecuteCommand(t);
            // ToList takes a snapshot of the matching records before the loop. Each one is written
            // with its own parameterised INSERT.
            foreach (var d in documenti.Where(a => a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 54 || a.TipoDocumentoLink == 5 || a.TipoDocumentoLink == 55 || a.TipoDocumentoLink == 6 || a.TipoDocumentoLink == 56 || a.TipoDocumentoLink == 13 || a.TipoDocumentoLink == 63 || a.TipoDocumentoLink == 14 || a.TipoDocumentoLink == 64).ToList())
            {
                // A fresh parameter set per row, because each INSERT binds its own id, type and
                // level.
                DataParameters p = new DataParameters();
                p.Add(new DataParameter("@IdDoc", DataType.Int, d.IdDocLink));
                p.Add(new DataParameter("@TipoDocumento", DataType.Int, d.TipoDocumentoLink));
                p.Add(new DataParameter("@Livello", DataType.Int, d.LivelloLink));
                t = "INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(t, p);
            }

            // The same connection is passed on so that the reader sees the rows inserted above: the
            // temporary table belongs to this session alone.
            var prenote = this.LeggiTestePrimeNote(db);
            // The drop comes only after LeggiTestePrimeNote has returned, because that reader
            // depends on the rows in the table.
            db.ExecuteCommand("DROP TABLE #DocumentiContabili");
            db.Close();
            return prenote;
        }

        /// <summary>
        /// Uses the same staging steps as LeggiPrimeNote, but with its own temporary table and a
        /// wider filter. Besides the ten invoice, credit note and receipt codes, it also copies
        /// types 21 and 22. Those are prime note types, so prime note records already added by
        /// LeggiPrimeNote also take part in the due-date read.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            var t = string.Empty;

            var db = DataDBFactory.DBCreate();
            db.Open();

            // Tabella documenti contenenti il loro livello di navigazione
            t = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            // This is a separate table name from the one LeggiPrimeNote uses, and it is created on
            // this method's own connection.
            db.ExecuteCommand(t);
            foreach (var d in documenti.Where(a => a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 54 || a.TipoDocumentoLink == 5 || a.TipoDocumentoLink == 55 || a.TipoDocumentoLink == 6 || a.TipoDocumentoLink == 56 || a.TipoDocumentoLink == 13 || a.TipoDocumentoLink == 63 || a.TipoDocumentoLink == 14 || a.TipoDocumentoLink == 64 || a.TipoDocumentoLink == 21 || a.TipoDocumentoLink == 22).ToList())
            {
                DataParameters p = new DataParameters();
                p.Add(new DataParameter("@IdDoc", DataType.Int, d.IdDocLink));
                p.Add(new DataParameter("@TipoDocumento", DataType.Int, d.TipoDocumentoLink));
                p.Add(new DataParameter("@Livello", DataType.Int, d.LivelloLink));
                t = "INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(t, p);
            }

            // db is passed on because the table exists only on this connection. The drop must come
            // after the read.
            var scadenze = this.LeggiDatiScadenze(db);
            db.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
            db.Close();
            return scadenze;
        }

        /// <summary>
        /// Depth-first forward walk. It finds documents whose evasion-detail rows point back to
        /// (tipoDocumento, idDoc) and appends them at level livelloLink. Each one is registered
        /// with AggiungiLinkDocumenti and then walked in turn at livelloLink + 1. Each query's
        /// whole batch is appended before its children, so siblings come before the children of the
        /// first sibling. The accumulator is passed by ref and also returned, and both refer to the
        /// same list.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // {T}, {R} and {DE} are filled from tipoDocumento's family, so only successors held in
            // the same family's tables are found. Rows with TipoRiga 3 are left out. ItemName is
            // null for any type code outside the CASE.
            var t = "SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,\r\n" +
                                @"ItemName =  CASE td.TipoDocumento 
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
                                            END\r\n" +
                        @"FROM {T} t
                        INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                        INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                        WHERE TipoDocumentoLink > 0 AND ra.TipoDocumentoLink = @TipoDocumento
                                AND ra.IdDocumentoLink = @IdDoc                                                                            
                                AND r.TipoRiga <> 3 ";

            var db = DataDBFactory.DBCreate();
            var p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            p.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            // The level is selected as a constant, so every row from one query gets the same
            // LivelloLink.
            p.Add(new DataParameter("Livello", DataType.Int, livelloLink));

            // Example: a CicloAttivo type fills the template with ATTDocTeste, ATTDocRighe and
            // ATTDocDettaglioEvasione. Magazzino is not handled here.
            switch (UtilityGestionale.TipoFamiglia(tipoDocumento))
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    {
                        t = t.Replace("{T}", "ATTDocTeste");
                        t = t.Replace("{R}", "ATTDocRighe");
                        t = t.Replace("{DE}", "ATTDocDettaglioEvasione");
                        break;
                    }

                case TipoFamigliaDocumento.CicloPassivo:
                    {
                        t = t.Replace("{T}", "PASDocTeste");
                        t = t.Replace("{R}", "PASDocRighe");
                        t = t.Replace("{DE}", "PASDocDettaglioEvasione");
                        break;
                    }

                case TipoFamigliaDocumento.Produzione:
                    {
                        t = t.Replace("{T}", "PRDDocTeste");
                        t = t.Replace("{R}", "PRDDocRighe");
                        t = t.Replace("{DE}", "PRDDocDettaglioEvasione");
                        break;
                    }

                default:
                    // Returning here also ends the recursion on this branch, leaving the list
                    // unchanged.
                    return documentiSuccessivi;
            }

            // The whole level is read into a list before any recursion, so the deeper queries run
            // after this result is complete.
            var dataTable = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(t, p);

            if (dataTable.Count() > 0)
            {
                documentiSuccessivi.AddRange(dataTable);
                foreach (var d in dataTable)
                {
                    this.AggiungiLinkDocumenti(d);
                    // A branch ends when a document has no successors, or when its family is not
                    // one of the three handled above.
                    this.LeggiDocumentiSuccessivi(d.IdDocLink, (TipologiaDocumento)d.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1);
                }
            }

            return documentiSuccessivi;
        }

        /// <summary>
        /// Reads the linked IdDoc and TipoDocumento from the movement head and branches on that
        /// type. For a non prime-note type it walks the chain before that document. For the three
        /// prime note types it reads the prime note head, walks back from the prime note's source
        /// document and adds the prime note itself. The movement's own rows come from
        /// LeggiLinkDocumentoCorrente. If the head is not found, only that last call runs, and it
        /// returns nothing for a missing head.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            var p = new DataParameters();
            var db = DataDBFactory.DBCreate();
            var dt = new DataTable();

            p.Add(new DataParameter("IdDoc", DataType.Int, this.Entity.IdDoc));
            // {T} is the entity's head table. {PK} is its key: IdMovCommessa for
            // MovimentoCommessa, IdMovCdc otherwise.
            var t = "SELECT IdDoc, TipoDocumento FROM {T} WHERE {PK} = @IdDoc";
            t = t.Replace("{T}", this.Entity.TabellaTeste);
            if (this.Entity.TipoDocumento == TipologiaDocumento.MovimentoCommessa)
            {
                t = t.Replace("{PK}", "IdMovCommessa");
            }
            else
            {
                t = t.Replace("{PK}", "IdMovCdc");
            }

            db.ExecuteRead(dt, t, p);

            if (dt.Rows.Count > 0)
            {
                // TipoDocumento here is the type of the document the movement links to, not the
                // movement's own type.
                if (DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") != TipologiaDocumento.PrimaNotaDefinitiva && DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") != TipologiaDocumento.PrimaNotaProvvisoria && DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") != TipologiaDocumento.PrimaNotaDocumentoRettificativa)
                {
                    // p still binds @IdDoc to the movement key, which the chain reader's anchor
                    // needs. dt supplies the linked type that selects the table family.
                    var documentiPrecedenti = this.LeggiDocumentiPrecedentiDaCicloAttivoPassivoMagazzino(p, db, dt);
                    // The movement's own rows, at level 0, are appended after the chain.
                    // AggiungiLinkDocumenti is then called on every record, these included.
                    documentiPrecedenti.AddRange(this.LeggiLinkDocumentoCorrente(this.Entity.IdDoc));

                    foreach (var d in documentiPrecedenti)
                        this.AggiungiLinkDocumenti(d);

                    return documentiPrecedenti;
                }

                else if (DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") == TipologiaDocumento.PrimaNotaDefinitiva || DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") == TipologiaDocumento.PrimaNotaProvvisoria || DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") == TipologiaDocumento.PrimaNotaDocumentoRettificativa)
                {
                    // A new parameter set binds the linked IdDoc, which in this branch is a prime
                    // note id.
                    p = new DataParameters();
                    p.Add(new DataParameter("IdDoc", DataType.Int, DataTableHelper.GetField<int>(dt.Rows[0], "IdDoc")));
                    // The aliases swap the columns. In dt, IdDoc becomes the prime note id and
                    // IdDocLink the prime note's IdDoc column, while TipoDocumento is the type
                    // paired with that IdDoc, as in the anchor of LeggiDocumentiPrecedentiDaPN.
                    t = "SELECT IdPrimaNota AS IdDoc, IdDoc AS IdDocLink, TipoDocumento FROM COGPrimeNoteTeste WHERE IdPrimaNota = @IdDoc";

                    dt = new DataTable();
                    db.ExecuteRead(dt, t, p);

                    p = new DataParameters();
                    if (dt.Rows.Count > 0)
                    {
                        var documentiPrecedenti = new List<RecordNavigazioneDocumenti>();
                        // If the prime note id is zero, both the chain and the movement's own rows
                        // are skipped, and only LeggiPNCollegata adds a record.
                        if (DataTableHelper.GetField<int>(dt.Rows[0], "IdDoc") != 0)
                        {
                            p.Add(new DataParameter("IdDoc", DataType.Int, DataTableHelper.GetField<int>(dt.Rows[0], "IdDoc")));
                            p.Add(new DataParameter("TipoDocumento", DataType.Int, DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento")));
                            // -2 is the anchor level, one step further back than the prime note,
                            // which LeggiPNCollegata places at -1.
                            p.Add(new DataParameter("Livello", DataType.Int, -2));

                            // For a Contabile family no document chain is read, but the movement's
                            // own rows are still added.
                            if (UtilityGestionale.TipoFamiglia(DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento")) != TipoFamigliaDocumento.Contabile)
                            {
                                documentiPrecedenti.AddRange(this.LeggiDocumentiPrecedentiDaPN(p, db, dt));
                            }

                            documentiPrecedenti.AddRange(this.LeggiLinkDocumentoCorrente(this.Entity.IdDoc));

                            foreach (var d in documentiPrecedenti)
                                this.AggiungiLinkDocumenti(d);
                        }

                        // dt has at least one row here, which LeggiPNCollegata needs. The prime
                        // note record is added whether or not the chain above was read.
                        documentiPrecedenti.AddRange(this.LeggiPNCollegata(dt));

                        return documentiPrecedenti;
                    }

                    else
                    {
                        // The prime note head was not found, so only the movement's own rows are
                        // returned.
                        return this.LeggiLinkDocumentoCorrente(this.Entity.IdDoc);
                    }
                }
                else
                {
                    return this.LeggiLinkDocumentoCorrente(this.Entity.IdDoc);
                }
            }
            else
            {
                // The movement head was not found. Because the query below joins that head, this
                // returns an empty list.
                return this.LeggiLinkDocumentoCorrente(this.Entity.IdDoc);
            }
        }

        /// <summary>
        /// Returns the prime note whose id is in dt's IdDoc as a record at level -1. The IdDoc and
        /// TipoDocumento columns are set from parameters, so the record points at the document in
        /// IdDocLink. DISTINCT collapses the one row per COGPrimeNoteRCont line into a single
        /// record, and a prime note with no such lines yields an empty list. DataDocumento falls
        /// back to dataregistrazione. dt must have a row, or dt.Rows[0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPNCollegata(DataTable dt)
        {
            var p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, DataTableHelper.GetField<int>(dt.Rows[0], "IdDoc")));
            p.Add(new DataParameter("IdDocLink", DataType.Int, DataTableHelper.GetField<int>(dt.Rows[0], "IdDocLink")));
            p.Add(new DataParameter("TipoDocumento", DataType.Int, DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento")));

            // Example: prime note 500 of type 21 with TipoRegIva 0, pointing to document 100 of
            // type 4, yields IdDocLink 500, TipoDocumentoLink 21, ItemName PrimeNoteContabili,
            // IdDoc 100 and TipoDocumento 4. With type 22 and a non-zero TipoRegIva, ItemName
            // would be PrimeNoteDocumentiProvv.
            var t = "SELECT DISTINCT t.IdPrimaNota As IdDocLink, t.TipoDocumentoPrimaNota As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, ISNULL(t.DataDocumento, t.dataregistrazione) AS DataDocumento, td.Colore, td.Descrizione, -1 As LivelloLink,\r\n" +
                                    @" IdDoc = @IdDocLink, TipoDocumento = @TipoDocumento, 0 As Livello,
                                            ItemName =  CASE td.TipoDocumento 
                                                    WHEN 21 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabili' ELSE 'PrimeNoteDocumenti' END 
                                                    WHEN 22 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabiliProvv' ELSE 'PrimeNoteDocumentiProvv' END
                                                    WHEN 26 THEN 'PrimeNoteContabiliRett'
                                                END\r\n" +
                           @" FROM COGPrimeNoteTeste t
                           INNER JOIN COGPrimeNoteRCont r ON T.IdPrimaNota = R.IdPrimaNota
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumentoPrimaNota = td.TipoDocumento
                           WHERE t.IdPrimaNota = @IdDoc ";
            // The query runs on its own connection from the factory.
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(t, p);
        }

        /// <summary>
        /// Walks backward from the movement with a recursive CTE. The anchor takes the documents
        /// the movement's rows link to, at level -1. Each recursive step follows one chain document
        /// to the one it came from, one level lower. The final SELECT adds the number, date, colour
        /// and ItemName from the family's head table, and sorts from the farthest level up to -1.
        /// The family is that of the linked type in dt.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedentiDaCicloAttivoPassivoMagazzino(DataParameters parameters, DataDB db, DataTable dt)
        {
            var tipoFamiglia = UtilityGestionale.TipoFamiglia(DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento"));
            var t = ";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)\r\n" +
                                    @"AS(
                                        SELECT DISTINCT CAST(TipoDocumento AS int) AS TipoDocumentoLink, IdDoc AS IdDocumentoLink, LinkIdRiga, -1                    
                                        FROM {TA} t
                                        INNER JOIN {RA} r ON T.{PK} = R.{PK}
                                        WHERE t.{PK} = @IdDoc                    
                                              AND IdDoc <> 0       

                                        UNION ALL ";

            // The recursive member has two shapes chosen by family. Placeholders are replaced only
            // after the whole text is built.
            if (tipoFamiglia != TipoFamigliaDocumento.Magazzino)
            {
                t += " SELECT ra.TipoDocumentoLink, ra.IdDocumentoLink, ra.IdRigaLink, P.LivelloLink - 1  ";
            }
            else
            {
                // For Magazzino, the next link comes from the warehouse head's own TipoDocumento
                // and IdDoc columns and the row's RigaLinkDoc, not from the evasion details.
                t += " SELECT CAST(t.TipoDocumento AS int) AS TipoDocumentoLink, t.IdDoc AS IdDocumentoLink, r.RigaLinkDoc AS LinkIdRiga, P.LivelloLink - 1  ";
            }

            t += @"              FROM {T} t
                                        INNER JOIN {R} r ON T.{PK_T} = R.{PK_T}                
                                        INNER JOIN {DE} ra ON R.{PK_T} = ra.IdDoc AND R.IdRiga = RA.IdRiga   ";

            if (tipoFamiglia != TipoFamigliaDocumento.Magazzino)
            {
                t += " INNER JOIN PrimoDocumento P ON t.TipoDocumento = P.TipoDocumentoLink ";
            }
            else
            {
                // For Magazzino the join accepts only chain records of type 31. t.TipoDocumento is
                // not compared with P here.
                t += " INNER JOIN PrimoDocumento P ON P.TipoDocumentoLink = 31 ";
            }

            t += @"                  AND t.{PK_T} = P.IdDocumentoLink   
                                            AND ra.IdRiga = P.IdRigaLink   ";

            if (tipoFamiglia != TipoFamigliaDocumento.Magazzino)
            {
                // Non-warehouse steps stop at evasion rows with no link, and rows with TipoRiga 3
                // are skipped.
                t += " AND ra.IdDocumentoLink <> 0 AND r.TipoRiga <> 3 ";
            }

            t += @"             )

                                        SELECT TipoDocumentoLink, IdDocumentoLink As IdDocLink, IdRigaLink, LivelloLink, ";

            if (tipoFamiglia != TipoFamigliaDocumento.Magazzino)
            {
                t += " td.Descrizione, ta.NumeroDocumento, ta.DataDocumento, td.Colore,  ";
            }
            else
            {
                // Warehouse heads use NumDoc and DataDoc, with DataReg used when DataDoc is null.
                t += " td.Descrizione, ta.NumDoc AS NumeroDocumento, ISNULL(ta.DataDoc, ta.DataReg) AS DataDocumento, td.Colore,  ";
            }

            // The ItemName CASE here also maps type 97. If the chain is deeper than the
            // MAXRECURSION limit of 1000, SQL Server stops the statement with an error instead of
            // returning a partial result.
            t += @"                             ItemName =  CASE td.TipoDocumento 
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

            // {PK_T} is the head key of the chain tables: Iddoc for document families and IdMovMag
            // for warehouse movements.
            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    {
                        t = t.Replace("{T}", "ATTDocTeste");
                        t = t.Replace("{R}", "ATTDocRighe");
                        t = t.Replace("{DE}", "ATTDocDettaglioEvasione");
                        t = t.Replace("{PK_T}", "Iddoc");
                        break;
                    }

                case TipoFamigliaDocumento.CicloPassivo:
                    {
                        t = t.Replace("{T}", "PASDocTeste");
                        t = t.Replace("{R}", "PASDocRighe");
                        t = t.Replace("{DE}", "PASDocDettaglioEvasione");
                        t = t.Replace("{PK_T}", "Iddoc");
                        break;
                    }

                case TipoFamigliaDocumento.Magazzino:
                    {
                        t = t.Replace("{T}", "MAGMovTeste");
                        t = t.Replace("{R}", "MAGMovRighe");
                        t = t.Replace("{DE}", "MAGMovDettaglioEvasione");
                        t = t.Replace("{PK_T}", "IdMovMag");
                        break;
                    }

                case TipoFamigliaDocumento.Produzione:
                    {
                        t = t.Replace("{T}", "PRDDocTeste");
                        t = t.Replace("{R}", "PRDDocRighe");
                        t = t.Replace("{DE}", "PRDDocDettaglioEvasione");
                        t = t.Replace("{PK_T}", "Iddoc");
                        break;
                    }
            }

            // {TA}, {RA} and {PK} refer to the movement's own tables and key and are used only by
            // the anchor. Replacing {PK} cannot touch {PK_T}, because that placeholder has an
            // underscore where {PK} has its closing brace.
            t = t.Replace("{TA}", this.Entity.TabellaTeste);
            t = t.Replace("{RA}", this.Entity.TabellaRighe);
            if (this.Entity.TipoDocumento == TipologiaDocumento.MovimentoCommessa)
            {
                t = t.Replace("{PK}", "IdMovCommessa");
            }
            else
            {
                t = t.Replace("{PK}", "IdMovCdc");
            }

            // Runs on the caller's connection with the caller's parameters, whose @IdDoc is the
            // movement key.
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(t, parameters);
        }

        protected List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedentiDaPN(DataParameters parameters, DataDB db, DataTable dt)
        {
            var t = ";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)\r\n" +
                                    @"AS(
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

            // The family comes from dt's TipoDocumento, the type paired with the IdDoc stored on
            // the prime note.
            switch (UtilityGestionale.TipoFamiglia(DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento")))
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    {
                        t = t.Replace("{T}", "ATTDocTeste");
                        t = t.Replace("{R}", "ATTDocRighe");
                        t = t.Replace("{DE}", "ATTDocDettaglioEvasione");
                        break;
                    }

                case TipoFamigliaDocumento.CicloPassivo:
                    {
                        t = t.Replace("{T}", "PASDocTeste");
                        t = t.Replace("{R}", "PASDocRighe");
                        t = t.Replace("{DE}", "PASDocDettaglioEvasione");
                        break;
                    }

                case TipoFamigliaDocumento.Magazzino:
                    {
                        t = t.Replace("{T}", "MAGMovTeste");
                        t = t.Replace("{R}", "MAGMovRighe");
                        t = t.Replace("{DE}", "MAGMovDettaglioEvasione");
                        break;
                    }

                case TipoFamigliaDocumento.Produzione:
                    {
                        t = t.Replace("{T}", "PRDDocTeste");
                        t = t.Replace("{R}", "PRDDocRighe");
                        t = t.Replace("{DE}", "PRDDocDettaglioEvasione");
                        break;
                    }
            }

            // Runs on the caller's connection. parameters must bind @IdDoc, @TipoDocumento and
            // @Livello.
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(t, parameters);
        }

        /// <summary>
        /// Returns the movement itself, one record per row, all at level 0. TipoDocumentoLink is
        /// the entity's type written as a literal, and NrReg is cast to text for the number. For
        /// MovimentoCommessa, ItemName is MovCommesse when the head's TipoDocumento is 0, 20 or 94.
        /// It is also MovCommesse when the type is 31 and a MAGMovTeste head of type 0 or 93 links
        /// back to this movement. Otherwise it is MovCommesseCollegati.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
        {
            var p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            var t = string.Empty;

            if (this.Entity.TipoDocumento == TipologiaDocumento.MovimentoCommessa)
            {
                t = "SELECT t.IdMovCommessa As IdDocLink, {TD} As TipoDocumentoLink, r.IdRiga As IdRigaLink, CAST(t.NrReg AS varchar(16)) AS NumeroDocumento, t.DataReg AS DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,\r\n" +
                                @"ItemName =  CASE td.TipoDocumento 
                                                    WHEN 42 THEN CASE WHEN t.TipoDocumento IN (0, 20, 94) 
                                                                        THEN 'MovCommesse' 
                                                                        ELSE CASE WHEN t.TipoDocumento = 31 AND EXISTS (SELECT * 
                                                                                                                            FROM MAGMovTeste 
                                                                                                                            WHERE MAGMovTeste.LinkMovimentoANACommesse = t.IdMovCommessa AND MAGMovTeste.TipoDocumento IN (0,93)) 
                                                                                THEN 'MovCommesse' 
                                                                                ELSE 'MovCommesseCollegati' 
                                                                            END
                                                                    END
                                            END\r\n" +
                           @"FROM {T} t
                           INNER JOIN {R} r ON T.IdMovCommessa = R.IdMovCommessa
                           INNER JOIN STDTipologieDocumento td ON td.TipoDocumento = {TD}
                           WHERE t.IdMovCommessa = @IdDoc ";
            }
            else
            {
                // For the other entity type, ItemName is MovCdc or MovCdcCollegati, depending on
                // whether TipoDocumento is 0 or 94, with a Dettagli suffix when ANADettaglio is 1.
                // Example: TipoDocumento 94 with ANADettaglio 1 gives MovCdcDettagli;
                // TipoDocumento 12 with ANADettaglio 0 gives MovCdcCollegati.
                t = "SELECT t.{PK} As IdDocLink, {TD} As TipoDocumentoLink, r.IdRiga As IdRigaLink, CAST(t.NrReg AS varchar(16)) AS NumeroDocumento, t.DataReg AS DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,\r\n" +
                                @"ItemName =  CASE td.TipoDocumento 
                                                    WHEN 41 THEN CASE WHEN t.TipoDocumento IN (0, 94) 
                                                      THEN  CASE t.ANADettaglio WHEN 1 THEN 'MovCdcDettagli' ELSE 'MovCdc' END
                                                      ELSE CASE t.ANADettaglio WHEN 1 THEN 'MovCdcCollegatiDettagli' ELSE'MovCdcCollegati' END 
                                                      END
                                            END\r\n" +
                           @"FROM {T} t
                           INNER JOIN {R} r ON T.{PK} = R.{PK}
                           INNER JOIN STDTipologieDocumento td ON td.TipoDocumento = {TD}
                           WHERE t.{PK} = @IdDoc ";
            }


            t = t.Replace("{T}", this.Entity.TabellaTeste);
            t = t.Replace("{R}", this.Entity.TabellaRighe);
            // {TD} is the entity's enum value written as an integer literal. The join to
            // STDTipologieDocumento therefore uses the movement's type, not the head's
            // TipoDocumento column.
            t = t.Replace("{TD}", Convert.ToString((int)this.Entity.TipoDocumento));
            if (this.Entity.TipoDocumento == TipologiaDocumento.MovimentoCommessa)
            {
                t = t.Replace("{PK}", "IdMovCommessa");
            }
            else
            {
                t = t.Replace("{PK}", "IdMovCdc");
            }

            // Uses its own connection from the factory, separate from any connection a caller
            // holds open.
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(t, p);
        }
    }
}
