/*
 * Extends the base document-navigation read by adding rows for documents linked to the ones
 * already found, each only when its filter is checked and its module is licensed. EseguiLettura
 * passes one growing list through the readers in a fixed order, so a reader also sees the rows
 * added by the readers before it. Each reader opens its own DataDB and fills a # table with one
 * row per matching list entry, keyed by IdDocLink, TipoDocumentoLink and LivelloLink. It then
 * reads the targets with one join against that table. PAS documents come back one level below
 * their source (Livello + 1), while contracts, opportunities, preventivi and scontrini come back
 * one level above it (Livello - 1).
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Tabelle;
using Pellarex.Contabilita;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Abstract, so a concrete engine supplies the itemName. Every reader here is virtual or an
    /// override, so a subclass can replace one kind of link without changing EseguiLettura.
    /// </summary>
    public abstract class DocumentoVenditaNavigazioneDocEngine : DocumentoOperativoNavigazioneDocEngine
    {

        protected DocumentoVenditaNavigazioneDocEngine(string itemName)
            : base(itemName)
        {
        }
        /// <summary>
        /// Hides the base Entity with an explicit cast of mEntity, so mEntity must hold a
        /// DocumentoVenditaNavigazioneDocEntity, or null, whenever a member reads Entity; any other
        /// type makes the cast throw InvalidCastException.
        /// </summary>
        protected new DocumentoVenditaNavigazioneDocEntity Entity { get { return (DocumentoVenditaNavigazioneDocEntity)mEntity; } }
        
        /// <summary>
        /// Builds on the base result: each block adds rows only when both its filter and its
        /// licence allow it, and &amp;&amp; means the licence is asked only after the filter is
        /// found checked.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // These base rows are the seeds. Every reader below picks its sources from them by
            // TipoDocumentoLink and reads each source's IdDocLink and LivelloLink.
            var documenti = base.EseguiLettura();
            
            // Filters are found by their exact Text, so the strings here must match the entries in
            // Entity.Filtri character for character.
            if ((Entity.Filtri.Where(a => a.Text == "Contratti").FirstOrDefault().IsChecked) && (LicenseHelper.IsEnabled(ModuliGestionali.Contratti)))
                documenti.AddRange(LeggiContratti(documenti));
            // Opportunity rows come back with TipoDocumentoLink 600 and are built only from rows
            // of type 1.
            if ((Entity.Filtri.Where(a => a.Text == "Opportunità").FirstOrDefault().IsChecked) && (LicenseHelper.IsEnabled(ModuliGestionali.Opportunita)))
                documenti.AddRange(LeggiOpportunita(documenti));
            if ((Entity.Filtri.Where(a => a.Text == "DDT Ric. Cliente Ciclo Incrociato").FirstOrDefault().IsChecked) && (LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente)))
                documenti.AddRange(LeggiDDTRicevutiClienteCrossArea(documenti));
            // Reads from type 2 rows, so it also sees any type 2 rows added by the DDT reader just
            // above.
            if ((Entity.Filtri.Where(a => a.Text == "Preventivi per Commessa").FirstOrDefault().IsChecked) && (LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali)))
                documenti.AddRange(LeggiPreventivi(documenti));
            // A single filter drives two readers, and the second one also receives the rows the
            // first one added.
            if ((Entity.Filtri.Where(a => a.Text == "Movimentazione Analitica").FirstOrDefault().IsChecked) && (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)))
            {
                documenti.AddRange(LeggiMovimentiAnaliticiCommessa(documenti));
                documenti.AddRange(LeggiMovimentiAnaliticiCdC(documenti));
            }
            // Supplier orders and requests for quotation are both gated on the Acquisti module but
            // take different sources: type 2 rows for the orders and type 1 rows for the requests.
            if ((Entity.Filtri.Where(a => a.Text == "Ordini Fornitore").FirstOrDefault().IsChecked) && (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti)))
                documenti.AddRange(LeggiOrdiniFornitoreCrossArea(documenti));
            if ((Entity.Filtri.Where(a => a.Text == "Richiesta di Offerta a Fornitore").FirstOrDefault().IsChecked) && (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti)))
                documenti.AddRange(LeggiRichiesteOffertaFornitoreCrossArea(documenti));
            // Scontrini are read only when the entity's TipoDocumento is FatturaDifferita or
            // FatturaImmediata; for any other type the Scontrini filter is ignored even when
            // checked.
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita || Entity.TipoDocumento == TipologiaDocumento.FatturaImmediata)
                if ((Entity.Filtri.Where(a => a.Text == "Scontrini").FirstOrDefault().IsChecked) && (LicenseHelper.IsEnabled(ModuliGestionali.Vendite)))
                    documenti.AddRange(LeggiScontriniDaFatturaDTTEmesso(documenti));

            // The list returned is the one base.EseguiLettura produced, now with every appended
            // row in it.
            return documenti;

        }

        /// <summary>
        /// Finds PAS documents of type 18 whose evasion details point at a type 1 document in the
        /// list. It returns them as children one level deeper than that document.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiRichiesteOffertaFornitoreCrossArea(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlQuery = string.Empty;

            // Each reader creates and opens its own DataDB, so its # table is new and cannot clash
            // with the same name used by another reader.
            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            // A # table is private to the connection that created it and lives with that
            // connection. The create, the inserts and the final read must all run on this one db.
            sqlQuery = "CREATE TABLE #OfferteCrossArea (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(sqlQuery);

            // ToList takes a snapshot of the type 1 rows. With none, the table stays empty and the
            // final join returns an empty list.
            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == 1).ToList())
            {
                DataParameters parameters = new DataParameters();
                // The row's IdDocLink and LivelloLink become the source IdDoc and Livello; the
                // linked side of the row is the starting point for the next level.
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));
                // Inserts one row for each evasion detail of the ATT document, leaving out rows
                // with TipoRiga 3. A document with no such detail rows inserts nothing, so it
                // yields no PAS document, because the final join needs a row here.
                sqlQuery = @"INSERT INTO #OfferteCrossArea(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                               
                                              AND r.TipoRiga <> 3";
                db.ExecuteCommand(sqlQuery, parameters);
            }

            // Joins back on o.IdDoc and o.TipoDocumento only; IdDocLink and IdRigaLink are stored
            // but never matched. DISTINCT collapses the copies this creates when a source has
            // several detail rows. Example: source 120, type 1, level 2 gives each linked type 18
            // row with IdDoc 120 and LivelloLink 3.
            sqlQuery = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello + 1 AS LivelloLink,
                                        IdDoc = o.IdDoc, TipoDocumento = o.TipoDocumento, Livello = o.Livello, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 18 THEN 'RichiesteOffertaFornitore'                                                 
                                            END
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #OfferteCrossArea o ON ra.IdDocumentoLink = o.IdDoc AND ra.TipoDocumentoLink = o.TipoDocumento
                                        WHERE t.TipoDocumento = 18";
            var risultato = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlQuery);
            db.Close();
            return risultato;
        }

        /// <summary>
        /// Same shape as the request-for-quotation reader. The sources are type 2 documents in the
        /// list and the targets are PAS documents of type 11, again returned one level deeper.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOrdiniFornitoreCrossArea(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlQuery = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            sqlQuery = "CREATE TABLE #OrdiniCrossArea (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(sqlQuery);

            // Only rows whose linked document is type 2 are sources; the snapshot keeps the loop
            // independent of the list it reads.
            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == 2).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));
                // Again excludes TipoRiga 3 detail rows. A type 2 document with no remaining
                // evasion detail inserts nothing and yields no order.
                sqlQuery = @"INSERT INTO #OrdiniCrossArea(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND r.TipoRiga <> 3";
                db.ExecuteCommand(sqlQuery, parameters);
            }

            // WHERE fixes the type to 11, so the CASE always gives 'OrdiniFornitore'. Each PAS row
            // produces its own record through IdRigaLink, and LivelloLink is the source level plus
            // one.
            sqlQuery = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello + 1 AS LivelloLink,
                                        IdDoc = o.IdDoc, TipoDocumento = o.TipoDocumento, Livello = o.Livello, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 11 THEN 'OrdiniFornitore'                                                 
                                            END
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #OrdiniCrossArea o ON ra.IdDocumentoLink = o.IdDoc AND ra.TipoDocumentoLink = o.TipoDocumento
                                        WHERE t.TipoDocumento = 11";
            var risultato = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlQuery);
            db.Close();
            return risultato;
        }

        /// <summary>
        /// Places the contract named on a source document's ATT header one level above that
        /// document. The sources are list rows of type 2, 4 or 97.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiContratti(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlQuery = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            // Pairs each source document with its contract id, so the final read can join
            // contracts to the level of the document that cites them.
            sqlQuery = "CREATE TABLE #ordiniFatturazione (IdDocContratto INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(sqlQuery);

            foreach (var item in documenti.Where(a => (a.TipoDocumentoLink == 2 || a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 97)).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));
                // Reads from the header only, so there is at most one row per source, and none
                // when no header matches the IdDoc and type.
                sqlQuery = @"INSERT INTO #ordiniFatturazione(IdDocContratto, IdDoc, TipoDocumento, Livello) 
                        SELECT IdDocContratto, @IdDoc, @TipoDocumento, @Livello
                        FROM ATTDocTeste
                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDocumento";
                db.ExecuteCommand(sqlQuery, parameters);
            }

            // IdDoc, TipoDocumento and Livello are set to 0 rather than to the source, so a row
            // carries only the contract and its level; a source at LivelloLink 1 gives a contract
            // at 0. The inner join on t.IdDoc makes the CASE always pick DataRegistrazione.
            // Without DISTINCT, two sources citing one contract give two rows.
            sqlQuery = @"SELECT IdDoc = 0, TipoDocumento = 0, Livello = 0, t.IdDoc As IdDocLink, 
                           98 As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroContratto AS NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdDoc IS NOT NULL THEN t.DataRegistrazione
                                               END,
                               td.Colore, td.Descrizione, d.Livello - 1 As LivelloLink,
                               ItemName =  CASE td.TipoDocumento 
                                                WHEN 98 THEN 'Contratti'                                                 
                                            END
                               FROM CRMContratti t
                               INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 98
                               INNER JOIN #ordiniFatturazione d ON t.IdDoc = d.IdDocContratto";
            var risultato = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlQuery);
            db.Close();
            return risultato;
        }

        /// <summary>
        /// Places the opportunity named on an ATT header one level above each type 1 document in
        /// the list, with TipoDocumentoLink 600.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOpportunita(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlQuery = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            sqlQuery = "CREATE TABLE #offertaOpportunita (IdOpportunita INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(sqlQuery);

            // Uses the same type 1 sources as the request-for-quotation reader, but here the temp
            // row comes from the header alone.
            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == 1).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));
                sqlQuery = @"INSERT INTO #offertaOpportunita(IdOpportunita, IdDoc, TipoDocumento, Livello) 
                        SELECT IdOpportunita, @IdDoc, @TipoDocumento, @Livello
                        FROM ATTDocTeste
                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDocumento";
                db.ExecuteCommand(sqlQuery, parameters);
            }

            // No type table is joined here: Colore, Descrizione and ItemName are literals and
            // NumeroDocumento is empty. As with contracts, IdDoc, TipoDocumento and Livello are 0,
            // and a source at LivelloLink 2 yields an opportunity at 1.
            sqlQuery = @"SELECT IdDoc = 0, TipoDocumento = 0, Livello = 0, t.IdOpportunita As IdDocLink, 
                           600 As TipoDocumentoLink, 0 As IdRigaLink, '' AS NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdOpportunita IS NOT NULL THEN t.DataInserimento
                                               END,
                               Colore = 'Green', Descrizione = 'Opportunita', d.Livello - 1 As LivelloLink,
                               ItemName =  'Opportunita'                                                 
                               FROM CRMOpportunita t                               
                               INNER JOIN #offertaOpportunita d ON t.IdOpportunita = d.IdOpportunita";
            var risultato = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlQuery);
            db.Close();
            return risultato;
        }

        /// <summary>
        /// Places the scontrino named by IdDocScontrino on an ATT header one level above each type
        /// 3 or type 4 document in the list.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiScontriniDaFatturaDTTEmesso(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlQuery = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            sqlQuery = "CREATE TABLE #fatturaScontrino (IdDocScontrino INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(sqlQuery);

            // Types 3 and 4 are the only sources; a list without them leaves #fatturaScontrino
            // empty and returns nothing.
            foreach (var item in documenti.Where(a => (a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 3)).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));
                sqlQuery = @"INSERT INTO #fatturaScontrino(IdDocScontrino, IdDoc, TipoDocumento, Livello) 
                        SELECT IdDocScontrino, @IdDoc, @TipoDocumento, @Livello
                        FROM ATTDocTeste
                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDocumento";
                db.ExecuteCommand(sqlQuery, parameters);
            }

            // Unlike the other readers, TipoDocumentoLink is the receipt's own TipoDocumento from
            // MAGScontriniTeste, and Colore and Descrizione are looked up by that type. A receipt
            // whose type has no STDTipologieDocumento row is dropped by the inner join.
            sqlQuery = @"SELECT IdDoc = 0, TipoDocumento = 0, Livello = 0, t.IdDoc As IdDocLink, 
                           t.TipoDocumento As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdDoc IS NOT NULL THEN t.DataRegistrazione
                                               END,
                               Colore = td.Colore, Descrizione = td.Descrizione , d.Livello - 1 As LivelloLink,
                               ItemName =  'Scontrini'                                                 
                               FROM MAGScontriniTeste t                               
                               INNER JOIN #fatturaScontrino d ON t.IdDoc = d.IdDocScontrino
                               INNER JOIN STDTipologieDocumento td ON t.TipoDocumento = td.TipoDocumento ";
            var risultato = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlQuery);
            db.Close();
            return risultato;
        }

        /// <summary>
        /// Collects the preventivi reached from a type 2 document's evasion details and returns
        /// each of them one level above that document.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPreventivi(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlQuery = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            sqlQuery = "CREATE TABLE #preventivi (IdDocPreventivo INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(sqlQuery);

            foreach (var item in documenti.Where(a => a.TipoDocumentoLink == 2).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));
                // Inserts one row per evasion detail row whose TipoDocumentoLink is 20, so a
                // single preventivo linked from three rows is stored three times.
                sqlQuery = @"INSERT INTO #preventivi(IdDocPreventivo, IdDoc, TipoDocumento, Livello) 
                        SELECT IdDocumentoLink AS IdDocPreventivo, @IdDoc, @TipoDocumento, @Livello
                        FROM ATTDocTeste t
                        INNER JOIN ATTDocRighe r ON t.IdDoc = r.IdDoc
                        INNER JOIN ATTDocDettaglioEvasione e ON r.IdDoc = e.IdDoc AND r.IdRiga = e.IdRiga
                        WHERE t.IdDoc = @IdDoc AND t.TipoDocumento = @TipoDocumento AND e.TipoDocumentoLink = 20";
                db.ExecuteCommand(sqlQuery, parameters);
            }

            // DISTINCT merges those copies, because they differ in nothing once IdDoc and
            // TipoDocumento are set to 0. Rows at different levels stay separate, since
            // LivelloLink differs.
            sqlQuery = @"SELECT DISTINCT IdDoc = 0, TipoDocumento = 0, Livello = 0, t.IdPreventivo As IdDocLink, 
                           20 As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroPreventivo AS NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdPreventivo IS NOT NULL THEN t.DataRegistrazione
                                               END,
                               td.Colore, td.Descrizione, d.Livello - 1 As LivelloLink,
                               ItemName =  CASE td.TipoDocumento 
                                                 WHEN 20 THEN 'PreventiviPerCommessa'                                                
                                            END
                               FROM ANAPreventiviCommessa t
                               INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 20
                               INNER JOIN #preventivi d ON t.IdPreventivo = d.IdDocPreventivo";
            var risultato = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlQuery);
            db.Close();
            return risultato;
        }

        /// <summary>
        /// Overrides the base reader: it fills #DocumentiContabili with the accounting-type rows of
        /// the list and hands the open connection to LeggiTestePrimeNote, which reads from that
        /// table.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlQuery = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            sqlQuery = "CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(sqlQuery);

            // Only types 4, 54, 5, 55, 6 and 56 are stored; any other row in the list has no
            // effect on the result.
            foreach (var item in documenti.Where(a => (a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 54 || a.TipoDocumentoLink == 5 ||
                                                            a.TipoDocumentoLink == 55 || a.TipoDocumentoLink == 6 || a.TipoDocumentoLink == 56)).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));
                // Stores the list values directly, with no lookup in ATTDocTeste, so every
                // qualifying row produces exactly one temp row.
                sqlQuery = @"INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(sqlQuery, parameters);
            }

            // Receives the open db that owns #DocumentiContabili, which is filled before this
            // call.
            var risultato = LeggiTestePrimeNote(db);

            // The table is dropped only after LeggiTestePrimeNote has returned its list, so the
            // read never runs against a missing table.
            db.ExecuteCommand("DROP TABLE #DocumentiContabili");
            db.Close();

            return risultato;
        }

        /// <summary>
        /// Same flow as LeggiPrimeNote, but for LeggiDatiScadenze. The set of document types is
        /// wider, so it gets its own temp table.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            string sqlQuery = string.Empty;

            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            // Separate from #DocumentiContabili so due dates and journal entries can be read with
            // different document sets.
            sqlQuery = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(sqlQuery);

            // Adds types 21 and 22 to the six accounting types used for LeggiPrimeNote, so those
            // two types reach only this reader.
            foreach (var item in documenti.Where(a => (a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 54 || a.TipoDocumentoLink == 5 ||
                                                            a.TipoDocumentoLink == 55 || a.TipoDocumentoLink == 6 || a.TipoDocumentoLink == 56 ||
                                                            a.TipoDocumentoLink == 21 || a.TipoDocumentoLink == 22)).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, item.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, item.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, item.LivelloLink));
                sqlQuery = @"INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(sqlQuery, parameters);
            }

            // Receives the open db that owns #DocumentiContabiliScadenze, which is filled before
            // this call.
            var risultato = LeggiDatiScadenze(db);

            // Dropped after LeggiDatiScadenze has read it, and before the connection is closed.
            db.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
            db.Close();

            return risultato;
        }
    }
}
