/*
 * Collects the data for a document-navigation view. Starting from a current document, it finds the
 * documents and records linked to it through the header, row and evasion-detail tables of the ATT,
 * PAS, packing, warehouse, accounting and analytic areas. Action sends "Read" to the overridable
 * EseguiLettura, sends "ReadDocumentDetail" to LeggiDettagliDocumenti, and passes any other action
 * to the base engine. The list readers open one DataDB, create a # temporary table, insert one row
 * per qualifying record, run a SELECT that joins that table and only then close, so all these
 * steps share one open session. Cross-area and packing-list predecessors are placed one or more
 * levels below their source, prime notes and analytic or warehouse movements one level above, and
 * AggiungiLinkDocumenti fills a record's IdDoc and TipoDocumento with the first document its
 * linked row points to.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Abstract base for navigation engines. The list for "Read" comes from EseguiLettura, which
    /// returns null here, so a subclass has to supply it. The other readers are protected virtual,
    /// so a subclass can replace one step, such as the type filter in FiltraTipoDocumento or a
    /// single cross-area lookup, and keep the rest. CancellaTemporaneo is the only non-virtual
    /// helper.
    /// </summary>
    public abstract class DocumentoCommonNavigazioneDocEngine : DocumentNavigationEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">Il nome dell'item da passare al costruttore base.</param>
        protected DocumentoCommonNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Mette a disposizione l'entity castata del report
        /// </summary>
        protected DocumentoCommonNavigazioneDocEntity Entity
        {
            get
            {
                // The explicit cast throws InvalidCastException if the base engine holds an entity
                // of another type. A null entity passes the cast, and the failure then shows up at
                // the first member access. DocumentoCorrente, TabellaTeste, TabellaRighe and
                // TabellaDettaglioEvasione are all read through this property.
                return (DocumentoCommonNavigazioneDocEntity)mEntity;
            }
        }

        #region Gestioni Action

        /// <summary>
        /// Gestisce invocando il metodo opportuno tra le actions del report
        /// </summary>
        /// <param name="actionName">Il codice dello browser/action da gestire</param>
        protected override ResultEntity Action(string actionName)
        {
            // Starts empty for the two actions handled here. The default branch throws this object
            // away and returns whatever the base Action builds instead.
            ResultEntity df = new ResultEntity();

            switch (actionName)
            {
                case "Read":
                    // EseguiLettura returns null in this class, and Enumerable.Count throws
                    // ArgumentNullException on null. A subclass serving "Read" must therefore
                    // override it and return an empty list, not null, when nothing is found.
                    List<RecordNavigazioneDocumenti> documenti = EseguiLettura();
                    // The NavigazioneDocumenti key is added only for a non-empty list, so a
                    // consumer has to treat a missing key as "no documents". ReadDocumentDetail
                    // below adds its key even when its list is empty.
                    if(documenti.Count() != 0){
                        df.Data.Add("NavigazioneDocumenti", documenti);
                    }
                    break;
                case "ReadDocumentDetail":
                    // LeggiDettagliDocumenti reads Entity.DocumentoCorrente throughout, so the
                    // entity must already hold the selected navigation record when this action
                    // arrives.
                    List<DettaglioDocumentoNavigazione> dettagli= LeggiDettagliDocumenti();
                    df.Data.Add("DettaglioDocumentoCorrente", dettagli);
                    break;
                default:
                    // Any other action name goes to the base engine unchanged, and its result
                    // replaces the empty df created above.
                    df = base.Action(actionName);
                    break;
            }

            return df;
        }
        #endregion

        #region Metodi protetti

        /// <summary>
        /// Metodo da implementare che permette di leggere le scadenze del documento corrente
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
        {
            // Returns null unless a subclass overrides it. A caller that uses this method must
            // handle a null list as well as an empty one.
            return null;
        }

        /// <summary>
        /// Metodo da implementare che permette di leggere i documenti precedenti del documento corrente
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            // Returns null unless a subclass overrides it. Nothing in this class gives the current
            // document's predecessors a default.
            return null;
        }

        /// <summary>
        /// Metodo da implementare che permette di aggiungere il documento corrente
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            // Returns null unless a subclass overrides it. The packing-list variant,
            // AggiungiDocumentoCorrentePackingList, does provide a query of its own.
            return null;
        }


        /// <summary>
        /// Finds the PAS headers of type 17, which the final query labels OrdineLavorazione,
        /// reached from DDTEmessoAFornitore records. It stores those DDTs' evasion links in
        /// #OrdiniLavorazioneCrossArea, then returns the type 17 rows the links name, one level
        /// below each DDT. The input list is only read, never changed. With no qualifying record
        /// the temp table stays empty and the final SELECT finds nothing.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOrdineLavorazioneTerzistaCrossArea(List<RecordNavigazioneDocumenti> documenti)
        {
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();

            db.Open();
            // # makes this a local temporary table, visible only to the session that creates it.
            // CREATE TABLE fails if a table with this name already exists. The inserts and the
            // final SELECT must all run on this one open db, before Close, because the table has
            // to exist for all of them.
            cmd = @"CREATE TABLE #OrdiniLavorazioneCrossArea (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);

            // The filter tests TipoDocumentoLink, which is the document the record points to, not
            // the record's own TipoDocumento. ToList fixes the set of records before the inserts
            // start.
            foreach (RecordNavigazioneDocumenti record in documenti.Where(a=>a.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmessoAFornitore).ToList()){
                // A new parameter set is built per record, because each INSERT binds that record's
                // id, type and level.
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                // Copies every non-zero evasion link of the DDT's rows, skipping rows with
                // TipoRiga 3. The DDT's id and level go into IdDoc and Livello so that the final
                // query can derive the level of what it finds. DISTINCT stops a link that repeats
                // across evasion details from being stored twice for the same DDT.
                cmd = @"INSERT INTO #OrdiniLavorazioneCrossArea(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND IdDocumentoLink <> 0                    
                                              AND r.TipoRiga <> 3";
                // One round trip per qualifying record, all on the same open connection as the
                // CREATE.
                db.ExecuteCommand(cmd, par);
            }

            // Matches each stored link to the PAS row it names and keeps only headers of type 17.
            // LivelloLink is the stored level minus one, so a DDT at level -1 gives work rows at
            // -2. IdDoc, TipoDocumento and Livello come back as 0. The join on
            // PASDocDettaglioEvasione keeps only rows that have at least one evasion detail of
            // their own, and DISTINCT removes the repeats that join creates.
            cmd = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello - 1 AS LivelloLink,
                                        IdDoc = 0, TipoDocumento = 0, Livello = 0, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 17 THEN 'OrdineLavorazione'                                                 
                                            END
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #OrdiniLavorazioneCrossArea o ON t.IdDoc = o.IdDocLink AND t.TipoDocumento = 17 AND r.IdRiga = o.IdRigaLink";

            List<RecordNavigazioneDocumenti> ris = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);

            db.Close();

            return ris;
        }

        /// <summary>
        /// Metodo da definire per la restituzione dei packing list quando sono collegati ad un ddt emesso o ad una fattura
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPackingListDaDdtEmessoFatturaEFornitori(List<RecordNavigazioneDocumenti> documenti, bool fromMagazzino)
        {
            string cmd = string.Empty;
            // check becomes true when the input holds any FatturaEmessa record. It is passed on as
            // fromFattura and moves every packing-list level one step lower.
            bool check = false;
            DataDB db = DataDBFactory.DBCreate();
            db.Open();
            
            // Local temporary table: CREATE TABLE fails if #PackingList already exists. It must
            // stay alive until the grouping SELECT below has run on the same db.
            cmd = @"CREATE TABLE #PackingList (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);
            
            // Only records linked to a DDTEmesso, FatturaEmessa or DDTEmessoAFornitore are
            // searched for packing lists. Records of all other types are ignored.
            foreach (RecordNavigazioneDocumenti record in documenti.Where(a=>a.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmesso 
                                                                            || a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa 
                                                                            || a.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmessoAFornitore).ToList()){
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));

                // Keeps only the evasion links whose Tipodocumentolink is 74, which is the type
                // AggiungiDocumentoCorrentePackingList labels PackingList. The same row filters
                // apply as in the other cross-area inserts: non-zero links only, and no TipoRiga 3
                // rows.
                cmd = @"INSERT INTO #PackingList(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc 
                                              AND IdDocumentoLink <> 0 
                                              AND r.TipoRiga <> 3
                                              AND ra.Tipodocumentolink = 74 ";
                db.ExecuteCommand(cmd, par);
            }

            // Reduces the stored links to one row per source document and packing list. IdDoc is a
            // grouping key, so a packing list reached from two source documents comes back twice
            // and is expanded twice in the loop below.
            cmd = @"SELECT IdDoc, TipoDocumento, IdDocLink  FROM #PackingList group by IdDoc, TipoDocumento, IdDocLink ";

            List<RecordNavigazioneDocumenti> ris = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);

            // The connection can be closed before the expansion, because the packing-list readers
            // below run their queries on new DataDB objects of their own.
            db.Close();
            
            // Any FatturaEmessa anywhere in the input switches check on for every packing list
            // found, not only for the one linked to that invoice.
            if(documenti.Where(a=>a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa).Count() > 0){
                check = true;
            }
            // Each packing list is expanded through both the ATT chain and the PAS chain. Each of
            // the two calls also appends the packing list's own rows, so those rows enter
            // documenti once per call.
            foreach (RecordNavigazioneDocumenti ruow in ris ){
                documenti.AddRange(LeggiDocumentiPrecedentiPackingList(TipologiaDocumento.PackingList, ruow.IdDocLink, fromMagazzino, check));
                documenti.AddRange(LeggiDocumentiPrecedentiPackingListPassivo(TipologiaDocumento.PackingList, ruow.IdDocLink, fromMagazzino, check));
            }
            // Returns the same list object it received, extended in place. The caller's list now
            // holds the original records first, followed by the packing lists and their
            // predecessors.
            return documenti;
        }

        /// <summary>
        /// Walks back from one packing list through the ATT documents it was evaded from, level by
        /// level. It then appends the packing list's own rows and resolves each record's back-link
        /// with AggiungiLinkDocumenti. Setting fromMagazzino or fromFattura moves the whole chain
        /// one level lower.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedentiPackingList(TipologiaDocumento tipoDocumento, int idDoc, bool fromMagazzino, bool fromFattura)
        {
            DataParameters par = new DataParameters();
            int contatore = 0;

            // The packing list sits one level above its first predecessors (see
            // AggiungiDocumentoCorrentePackingList). With fromFattura true the packing list is at
            // -2, the documents it came from at -3, and their own predecessors at -4. With both
            // flags false each of these is one level higher.
            if(fromMagazzino || fromFattura){
                contatore = -3;
            }else {
                contatore = -2;
            }
            par.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            par.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            par.Add(new DataParameter("@LivelloLink", DataType.Int, contatore));
            

            //Per prima cosa ricerco l'elenco di tutti i record dove il record corrente compare come record collegato in evasione
            //Uso un CTE per ricercare tutto l'elenco dall'attuale head verso i precedenti
            //Poi effettuo una join per recuperare tutti i campi di TestaCollegata e DataSourceCollegata
            string cmd = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink, IdRigaLink, @LivelloLink                    
                                        FROM ATTPackingTeste t
                                        INNER JOIN ATTPackingRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTPackingDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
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

            cmd = cmd.Replace("{T}", this.Entity.TabellaTeste);
            cmd = cmd.Replace("{R}", this.Entity.TabellaRighe);
            cmd = cmd.Replace("{DE}", this.Entity.TabellaDettaglioEvasione);

            // The anchor of PrimoDocumento takes the packing list's non-zero evasion links,
            // skipping TipoRiga 3 rows, at the anchor level. Each recursive step follows the
            // evasion links of the linked ATT row one level lower: if packing row 1 came from
            // document A row 2, and that row came from document B, then A is at the anchor level
            // and B one level below. Only links with a positive type and an existing ATT header
            // reach the result. MAXRECURSION 1000 makes the server stop the query rather than
            // recurse past 1000 steps.
            List<RecordNavigazioneDocumenti> ris =  DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd, par);
            // Appending keeps the list in ascending level order, because the packing list's level
            // is always one above the chain's anchor level.
            ris.AddRange(AggiungiDocumentoCorrentePackingList(idDoc, fromMagazzino, fromFattura));

            // One extra query per record fills its IdDoc and TipoDocumento, so a chain of N
            // records costs N more round trips.
            foreach (RecordNavigazioneDocumenti item in ris){
                AggiungiLinkDocumenti(item);
            }
            return ris;
        }

        /// <summary>
        /// Same walk as LeggiDocumentiPrecedentiPackingList, but the recursive step and the final
        /// header lookup use PASDocTeste, PASDocRighe and PASDocDettaglioEvasione. The anchor still
        /// starts from the ATTPacking tables.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedentiPackingListPassivo(TipologiaDocumento tipoDocumento, int idDoc, bool fromMagazzino, bool fromFattura)
        {
            DataParameters par = new DataParameters();
            int contatore = 0;

            // Same offsets as the ATT variant, so the records from both walks of one packing list
            // line up on the same levels.
            if(fromMagazzino || fromFattura){
                contatore = -3;
            }else {
                contatore = -2;
            }
            par.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            par.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            par.Add(new DataParameter("@LivelloLink", DataType.Int, contatore));
            

            //Per prima cosa ricerco l'elenco di tutti i record dove il record corrente compare come record collegato in evasione
            //Uso un CTE per ricercare tutto l'elenco dall'attuale head verso i precedenti
            //Poi effettuo una join per recuperare tutti i campi di TestaCollegata e DataSourceCollegata
            string cmd = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink, IdRigaLink, @LivelloLink                    
                                        FROM ATTPackingTeste t
                                        INNER JOIN ATTPackingRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTPackingDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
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

            cmd = cmd.Replace("{T}", this.Entity.TabellaTeste);
            cmd = cmd.Replace("{R}", this.Entity.TabellaRighe);
            cmd = cmd.Replace("{DE}", this.Entity.TabellaDettaglioEvasione);

            // Anchor links whose document is not in PASDocTeste are dropped by the final join. A
            // packing list evaded only from ATT documents therefore returns just its own rows
            // here.
            List<RecordNavigazioneDocumenti> ris =  DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd, par);
            // Passes the same flags on, so the packing list's rows get the same level as in the
            // ATT variant.
            ris.AddRange(AggiungiDocumentoCorrentePackingList(idDoc, fromMagazzino, fromFattura));

            foreach (RecordNavigazioneDocumenti item in ris){
                AggiungiLinkDocumenti(item);
            }
            return ris;
        }

        /// <summary>
        /// Returns one record per row of the packing list, skipping TipoRiga 3 rows. Each record
        /// carries the header's number, date, colour and description. The level is one above the
        /// anchor its callers use: -2 with fromMagazzino or fromFattura, -1 otherwise.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrentePackingList(int idDoc, bool fromMagazzino, bool fromFattura)
        {
            int contatore = 0;

            if(fromMagazzino || fromFattura){
                contatore = -2;
            }else {
                contatore = -1;
            }
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            par.Add(new DataParameter("@LivelloLink", DataType.Int, contatore));

            //Aggiungo il documento corrente
            string cmd = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @LivelloLink As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 74 THEN 'PackingList'
                                                END
                           FROM ATTPackingTeste t
                           INNER JOIN ATTPackingRighe r ON T.IdDoc = R.IdDoc
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdDoc = @IdDoc AND r.TipoRiga <> 3 ";

            // The query filters on IdDoc only, not on the document type. ItemName is 'PackingList'
            // only when the header's type is 74; any other type gets NULL.
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd, par);
        }


        /// <summary>
        /// Finds the PAS headers of type 15, which the final query labels DdtRicevutiDaCliente,
        /// linked from the ATT documents in the list. Each is placed one level below its source,
        /// using the same temp-table steps as the other cross-area readers.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDDTRicevutiClienteCrossArea(List<RecordNavigazioneDocumenti> documenti)
        {
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();

            db.Open();
            // Local temporary table shared by the insert loop and the final SELECT. CREATE TABLE
            // fails if the name is already in use.
            cmd = @"CREATE TABLE #DDTRicevutiClienteCrossArea (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);

            // A record qualifies when its linked document is a DDTEmesso, a NotaDiCreditoEmessa
            // (final or provisional) or an OrdineDaCliente. The inner if adds a second condition:
            // the record's own TipoDocumento must be DDTRicevutoDaCliente. Records passing only
            // the outer filter are skipped without an insert.
            foreach (RecordNavigazioneDocumenti record in documenti.Where(a=>a.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmesso 
            || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessaProvvisoria 
            || a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineDaCliente).ToList()){
            if(record.TipoDocumento == (int)TipologiaDocumento.DDTRicevutoDaCliente){
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                // Keeps only evasion links whose Tipodocumentolink is 15, the type the final
                // SELECT looks for in PASDocTeste.
                cmd = @"INSERT INTO #DDTRicevutiClienteCrossArea(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND IdDocumentoLink <> 0                    
                                              AND r.TipoRiga <> 3
                                              AND ra.Tipodocumentolink = 15 ";
                db.ExecuteCommand(cmd, par);
            }
            }

            // LivelloLink is the stored level minus one, so a source at level 1 gives the type 15
            // row at level 0. The join fixes TipoDocumento to 15, so the CASE always finds its
            // single branch.
            cmd = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello - 1 AS LivelloLink,
                                        IdDoc = 0, TipoDocumento = 0, Livello = 0, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 15 THEN 'DdtRicevutiDaCliente'                                             
                                            END
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #DDTRicevutiClienteCrossArea o ON t.IdDoc = o.IdDocLink AND t.TipoDocumento = 15 AND r.IdRiga = o.IdRigaLink";

            List<RecordNavigazioneDocumenti> ris = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);

            db.Close();

            return ris;
        }


        /// <summary>
        /// Finds the ATT headers of type 2, labelled OrdiniCliente, that OrdineAFornitore documents
        /// were evaded from. It collects the suppliers' evasion links that point to type 2 and then
        /// matches them to ATT rows, one level below each source.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOrdiniClienteCrossArea(List<RecordNavigazioneDocumenti> documenti)
        {
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();

            db.Open();
            // Local temporary table shared by the insert loop and the final SELECT. CREATE TABLE
            // fails if the name is already in use.
            cmd = @"CREATE TABLE #OrdiniCrossArea (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);

            foreach (RecordNavigazioneDocumenti record in documenti.Where(a=>a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineAFornitore).ToList()){
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                // This insert reads the PAS tables, not the ATT tables used by most other
                // cross-area inserts, because the starting documents are OrdineAFornitore records.
                // Only links whose Tipodocumentolink is 2 are stored.
                cmd = @"INSERT INTO #OrdiniCrossArea(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND IdDocumentoLink <> 0                    
                                              AND r.TipoRiga <> 3
                                              AND ra.Tipodocumentolink = 2";
                db.ExecuteCommand(cmd, par);
            }

            // The lookup goes to ATTDocTeste restricted to type 2, with LivelloLink set to the
            // stored level minus one. The join on ATTDocDettaglioEvasione keeps only rows that
            // have evasion details of their own.
            cmd = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello - 1 AS LivelloLink,
                                        IdDoc = 0, TipoDocumento = 0, Livello = 0, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 2 THEN 'OrdiniCliente'                                                 
                                            END
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #OrdiniCrossArea o ON t.IdDoc = o.IdDocLink AND t.TipoDocumento = 2 AND r.IdRiga = o.IdRigaLink";

            List<RecordNavigazioneDocumenti> ris = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);

            db.Close();

            return ris;
        }

        /// <summary>
        /// Works in the other direction from the cross-area readers. It lists the ATT documents
        /// whose evasion details point at the given document and row, rather than the documents the
        /// given one points to. The query does not filter the ATT type: only type 2 gets an
        /// ItemName, and other linking types come back with ItemName NULL.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOrdiniClienteCrossAreaDaDDTRicevutoDaCliente(int tipologiaDocumento, int idDoc, int livello)
        {
            DataParameters par = new DataParameters();

            DataDB db = DataDBFactory.DBCreate();// Crea una connessione al database
            par.Add(new DataParameter("TipoDocumento", DataType.Int, tipologiaDocumento));
            par.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            par.Add(new DataParameter("Livello", DataType.Int, livello));
            // IdDocLink is the linking ATT document's IdDoc, and IdRigaLink is the row of the
            // given document that the detail refers to. LivelloLink is simply the livello
            // argument.
            string cmd = @"SELECT DISTINCT T.TipoDocumento As TipoDocumentoLink, DE.IdDoc As IdDocLink, DE.IdRigaLink As IdRigaLink, @Livello As LivelloLink, 
                                        td.Descrizione, T.NumeroDocumento, T.DataDocumento, td.Colore,
                                        ItemName =  CASE td.TipoDocumento 
                                                 WHEN 2 THEN 'OrdiniCliente'                                                 
                                             END
                        FROM ATTDocTeste t
                            INNER JOIN ATTDocRighe R ON T.IdDoc = R.IdDoc
                            INNER JOIN ATTDocDettaglioEvasione DE ON R.IdDoc = DE.IdDoc AND R.IdRiga = DE.IdRiga 
                            INNER JOIN STDTipologieDocumento TD on T.TipoDocumento = TD.TipoDocumento             
                        WHERE DE.TipoDocumentoLink = @TipoDocumento 
                            AND DE.IdDocumentoLink = @IdDoc
                            AND IdDocumentoLink <> 0 
                            AND R.TipoRiga <> 3";

            List<RecordNavigazioneDocumenti> documenti = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd, par);
            // Stamps every record with the given type, id and level, so that each result points
            // back to the document it was found from. No deduplication is done beyond the query's
            // DISTINCT.
            foreach (RecordNavigazioneDocumenti doc in documenti){
                doc.TipoDocumento = tipologiaDocumento;
                doc.IdDoc = idDoc;
                doc.LivelloLink = livello;
                doc.ItemName = doc.ItemName;
            }
            return documenti;
        }

        /// <summary>
        /// Finds the ATT headers of type 1, labelled OfferteVendita, that
        /// RichiestaDiOffertaFornitore documents were evaded from. Each is placed one level below
        /// the request it was reached from.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOffertaVenditaCrossArea(List<RecordNavigazioneDocumenti> documenti)
        {
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();

            db.Open();
            // Local temporary table shared by the insert loop and the final SELECT. CREATE TABLE
            // fails if the name is already in use.
            cmd = @"CREATE TABLE #OffertaCrossArea (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);

            foreach (RecordNavigazioneDocumenti record in documenti.Where(a=>a.TipoDocumentoLink == (int)TipologiaDocumento.RichiestaDiOffertaFornitore).ToList()){
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                // This insert has no Tipodocumentolink filter: every non-zero link of the
                // request's rows is stored. The final query's type 1 condition then discards links
                // to any other type.
                cmd = @"INSERT INTO #OffertaCrossArea(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND IdDocumentoLink <> 0                    
                                              AND r.TipoRiga <> 3";
                db.ExecuteCommand(cmd, par);
            }

            // Matches the stored links to ATT rows of type 1, with LivelloLink set to the stored
            // level minus one. A request at level 0 therefore yields offers at level -1.
            cmd = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello - 1 AS LivelloLink,
                                        IdDoc = 0, TipoDocumento = 0, Livello = 0, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 1 THEN 'OfferteVendita'                                               
                                            END
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #OffertaCrossArea o ON t.IdDoc = o.IdDocLink AND t.TipoDocumento = 1 AND r.IdRiga = o.IdRigaLink";

            List<RecordNavigazioneDocumenti> ris = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);

            db.Close();

            return ris;
        }

        /// <summary>
        /// Metodo da implementare che permette di leggere le prime note contabili del documento corrente
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
        {
            // Returns null unless a subclass overrides it. The prime-note query itself is in
            // LeggiTestePrimeNote, which an override can call once it has created
            // #DocumentiContabili on its db.
            return null;
        }

        /// <summary>
        /// Legge la testata dei movimenti analitici collegati ai documenti elencati da "documenti"
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiMovimentiAnaliticiCdC(List<RecordNavigazioneDocumenti> documenti)
        {
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();

            db.Open();
            // Unlike the cross-area tables, this one holds only the source document's id, type and
            // level, because the movements are matched by the document's own IdDoc and
            // TipoDocumento. CREATE TABLE fails if the name is already in use on this session.
            cmd = @"CREATE TABLE #MovimentiAnaliticiCdC (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);

            // Records linked to type 1, type 16 or RichiestaDiOffertaFornitore are skipped, and
            // every other record is stored. Repeats are stored too, so a document present twice in
            // the list gets its CdC movements twice, since that query has no DISTINCT.
            foreach (RecordNavigazioneDocumenti record in documenti.Where(a => a.TipoDocumentoLink != 1 && a.TipoDocumentoLink != 16 && a.TipoDocumentoLink != (int)TipologiaDocumento.RichiestaDiOffertaFornitore).ToList()){
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                cmd = @"INSERT INTO #MovimentiAnaliticiCdC(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(cmd, par);
            }

            // The read must use this db, because LeggiTesteMovimentiAnaliticiCdC joins
            // #MovimentiAnaliticiCdC, which lives only in this open session.
            List<RecordNavigazioneDocumenti> ris = LeggiTesteMovimentiAnaliticiCdC(db);

            db.Close();

            return ris;
        }

        /// <summary>
        /// Legge la testata dei movimenti analitici collegati ai documenti elencati da "documenti"
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiMovimentiAnaliticiCommessa(List<RecordNavigazioneDocumenti> documenti)
        {
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();

            db.Open();
            // Same layout as #MovimentiAnaliticiCdC: source id, type and level only, with no link
            // columns. CREATE TABLE fails if the name is already in use on this session.
            cmd = @"CREATE TABLE #MovimentiAnaliticiCommessa (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);

            // Same exclusions as the CdC reader. Repeated records collapse in the result here,
            // because LeggiTesteMovimentiAnaliticiCommessa joins its two SELECTs with UNION, which
            // drops identical rows.
            foreach (RecordNavigazioneDocumenti record in documenti.Where(a => a.TipoDocumentoLink != 1 && a.TipoDocumentoLink != 16 && a.TipoDocumentoLink != (int)TipologiaDocumento.RichiestaDiOffertaFornitore).ToList()){
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                cmd = @"INSERT INTO #MovimentiAnaliticiCommessa(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(cmd, par);
            }

            // Must run before Close, because the commessa query joins #MovimentiAnaliticiCommessa
            // on this session.
            List<RecordNavigazioneDocumenti> ris = LeggiTesteMovimentiAnaliticiCommessa(db);

            db.Close();

            return ris;
        }

        /// <summary>
        /// Follows PrimaNotaSplittingI_V records to the prime notes named by their IdLink. If the
        /// current document qualifies, it repeats the step once from the notes it found. The result
        /// therefore reaches at most two levels beyond the input.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPrimeNoteAutoFattSplit(List<RecordNavigazioneDocumenti> documenti)
        {
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();
            // allegato gathers the results of both passes and is what the method returns. The
            // input list is only read.
            List<RecordNavigazioneDocumenti> allegato = new List<RecordNavigazioneDocumenti>();
            db.Open();

            // IdLink holds the split note's IdLink. IdDoc, TipoDocumento and Livello hold the
            // source record's values, so the SELECT can put the found note one level above its
            // source.
            cmd = @"CREATE TABLE #DocumentiContabiliAutoFatt (IdLink INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);


            // Only records linked to a PrimaNotaSplittingI_V note are followed; every other record
            // produces nothing here.
            foreach (RecordNavigazioneDocumenti record in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.PrimaNotaSplittingI_V).ToList()){
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                // @IdDoc is bound to record.IdDocLink, so the WHERE finds the split note by
                // IdPrimaNota and copies that note's IdLink. The same id is stored as IdDoc.
                cmd = @"INSERT INTO #DocumentiContabiliAutoFatt(IdLink, IdDoc, TipoDocumento, Livello) 
                        SELECT IdLink, @IdDoc, @TipoDocumento, @Livello 
                        FROM COGPrimeNoteTeste t 
                        WHERE t.IdPrimaNota = @IdDoc";
                db.ExecuteCommand(cmd, par);
            }

            // Returns the notes whose IdPrimaNota equals a stored IdLink, whose TipoDocumento
            // equals the stored type and whose IdDoc is 0, with LivelloLink one above the source.
            // DataDocumento falls back to the registration date when the document date is NULL.
            // ItemName depends on note types 21, 22 and 26 and on whether TipoRegIva is 0.
            cmd = @" SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdPrimaNota As IdDocLink, 
                    t.TipoDocumentoPrimaNota As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, 
                        DataDocumento = CASE    
                                            WHEN t.IdDoc IS NOT NULL THEN ISNULL(t.DataDocumento, t.dataregistrazione)
                                        END,
                        td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                        ItemName =  CASE td.TipoDocumento 
                                        WHEN 21 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabili' ELSE 'PrimeNoteDocumenti' END 
                                        WHEN 22 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabiliProvv' ELSE 'PrimeNoteDocumentiProvv' END
                                        WHEN 26 THEN 'PrimeNoteContabiliRett'
                                    END
                        FROM COGPrimeNoteTeste t
                        INNER JOIN STDTipologieDocumento td on t.TipoDocumentoPrimaNota = td.TipoDocumento
                        INNER JOIN #DocumentiContabiliAutoFatt d ON t.IdPrimaNota = d.IdLink AND t.TipoDocumento = d.TipoDocumento AND t.IdDoc = 0";

            allegato = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);

            // Closing ends the session that held the first #DocumentiContabiliAutoFatt, which is
            // what lets the second pass create a table with the same name.
            db.Close();

            // The record at level 0 is taken as the current document. If there is none, the second
            // pass is skipped and only the first level is returned.
            RecordNavigazioneDocumenti recordResult = documenti.FirstOrDefault(a => a.LivelloLink == 0);
            if (recordResult != null){
                // The second pass runs unless the current document is in the Contabile family with
                // TipoDocumento 0. Any other family, or a Contabile record with a non-zero
                // TipoDocumento, goes one level further.
                if (UtilityGestionale.TipoFamiglia((TipologiaDocumento)recordResult.TipoDocumentoLink) != TipoFamigliaDocumento.Contabile || (UtilityGestionale.TipoFamiglia((TipologiaDocumento)recordResult.TipoDocumentoLink) == TipoFamigliaDocumento.Contabile && recordResult.TipoDocumento != 0)){
                    db.Open();
                    // Recreates the same # table name after Close. The first table is gone by then:
                    // its session ended, or was reset when the pooled connection was taken again.
                    cmd = @"CREATE TABLE #DocumentiContabiliAutoFatt (IdLink INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
                    db.ExecuteCommand(cmd);

                    // The second pass starts from the notes found in the first pass. It follows
                    // only those that are themselves PrimaNotaSplittingI_V, using their
                    // LivelloLink, which is already one above the input.
                    foreach (RecordNavigazioneDocumenti record in allegato.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.PrimaNotaSplittingI_V).ToList()){
                        DataParameters par = new DataParameters();
                        par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                        par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                        par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                        cmd = @"INSERT INTO #DocumentiContabiliAutoFatt(IdLink, IdDoc, TipoDocumento, Livello) 
                        SELECT IdLink, @IdDoc, @TipoDocumento, @Livello 
                        FROM COGPrimeNoteTeste t 
                        WHERE t.IdPrimaNota = @IdDoc";
                        db.ExecuteCommand(cmd, par);
                    }

                    // Same SELECT as in the first pass. With a first-pass note at level 1, the
                    // notes found now get level 2.
                    cmd = @"SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdPrimaNota As IdDocLink, 
                    t.TipoDocumentoPrimaNota As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, 
                        DataDocumento = CASE    
                                            WHEN t.IdDoc IS NOT NULL THEN ISNULL(t.DataDocumento, t.dataregistrazione)
                                        END,
                        td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                        ItemName =  CASE td.TipoDocumento 
                                        WHEN 21 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabili' ELSE 'PrimeNoteDocumenti' END 
                                        WHEN 22 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabiliProvv' ELSE 'PrimeNoteDocumentiProvv' END
                                        WHEN 26 THEN 'PrimeNoteContabiliRett'
                                    END
                        FROM COGPrimeNoteTeste t
                        INNER JOIN STDTipologieDocumento td on t.TipoDocumentoPrimaNota = td.TipoDocumento
                        INNER JOIN #DocumentiContabiliAutoFatt d ON t.IdPrimaNota = d.IdLink AND t.TipoDocumento = d.TipoDocumento AND t.IdDoc = 0";

                    List<RecordNavigazioneDocumenti> ris = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);
                    db.Close();
                    // Second-pass records are appended after the first-pass records, so the list
                    // is grouped by pass rather than sorted by level.
                    allegato.AddRange(ris);
                }
            }
            return allegato;


        }

        /// <summary>
        /// Legge la testata delle righe del magazzino collegate ai documenti elencati da "documenti"
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiMovimentiMagazzino(List<RecordNavigazioneDocumenti> documenti)
        {
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();
            // Runs a conditional drop of #MovimentiMagazzino on a separate connection first. The
            // table below is local to this db's session, so other sessions cannot use its name.
            CancellaTemporaneo("#MovimentiMagazzino");

            // Opens the session that will hold #MovimentiMagazzino for the create, the inserts and
            // the read, all before Close.
            db.Open();
            cmd = @"CREATE TABLE #MovimentiMagazzino (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(cmd);

            // FiltraTipoDocumento is virtual, so a subclass changes which documents have their
            // warehouse movements read by overriding that predicate, not this method.
            foreach (RecordNavigazioneDocumenti record in documenti.Where(a => FiltraTipoDocumento(a)).ToList()){
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdDoc", DataType.Int, record.IdDocLink));
                par.Add(new DataParameter("@TipoDocumento", DataType.Int, record.TipoDocumentoLink));
                par.Add(new DataParameter("@Livello", DataType.Int, record.LivelloLink));
                cmd = @"INSERT INTO #MovimentiMagazzino(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                // Stores the source document's id, type and level. LeggiTesteMovimentiMagazzino
                // matches MAGMovTeste.IdDoc and TipoDocumento against them and adds one to the
                // level.
                db.ExecuteCommand(cmd, par);
            }

            // LeggiTesteMovimentiMagazzino joins #MovimentiMagazzino, so it must run on this db
            // before Close.
            List<RecordNavigazioneDocumenti> ris = LeggiTesteMovimentiMagazzino(db);

            db.Close();

            return ris;
        }

        /// <summary>
        /// Accepts a record when its linked type is one of the listed TipologiaDocumento values:
        /// OrdineDaCliente, the DDT, invoice and credit-note types, RicevutaFiscale,
        /// OrdineProduzione, Scontrini and RapportoIntervento. Any other type, such as offers or
        /// prime notes, is not looked up in the warehouse tables.
        /// </summary>
        protected virtual bool FiltraTipoDocumento(RecordNavigazioneDocumenti record)
        {
            return record.TipoDocumentoLink == (int)TipologiaDocumento.OrdineDaCliente || record.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmesso || record.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmessoAFornitore
                                                            || record.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa || record.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoEmessa 
                                                            || record.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale || record.TipoDocumentoLink == (int)TipologiaDocumento.DDTRicevuto 
                                                            || record.TipoDocumentoLink == (int)TipologiaDocumento.DDTRicevutoDaCliente || record.TipoDocumentoLink == (int)TipologiaDocumento.FatturaRicevuta 
                                                            || record.TipoDocumentoLink == (int)TipologiaDocumento.DDTRicevuto || record.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoRicevuta 
                                                            || record.TipoDocumentoLink == (int)TipologiaDocumento.OrdineProduzione || record.TipoDocumentoLink == (int)TipologiaDocumento.Scontrini 
                                                            || record.TipoDocumentoLink == (int)TipologiaDocumento.RapportoIntervento;
        }

        /// <summary>
        /// Metodo da implementare che permette di leggere i dati per popolare la cartella dei dettagli del documento corrente
        /// </summary>
        protected virtual List<DettaglioDocumentoNavigazione> LeggiDettagliDocumenti()
        {
            // Builds the label and value pairs for the detail panel of Entity.DocumentoCorrente.
            // The family from UtilityGestionale.TipoFamiglia, and within some families the exact
            // type, picks the table. One row is read by IdDocLink and its fields become
            // DettaglioDocumentoNavigazione items labelled through TextItem. When no row is found,
            // or the family has no case, only the final IdDoc item is returned, and for
            // DatiScadenza nothing at all.
            string cmd = string.Empty;
            DataDB db = DataDBFactory.DBCreate();// Crea una connessione al database
            // risultato and par are shared by all branches. Only one query runs per call, so each
            // branch adds its parameters to an empty set and reads into an empty table.
            DataTable risultato = new DataTable();
            DataParameters par = new DataParameters();

            List<DettaglioDocumentoNavigazione> dettagliDocumenti = new List<DettaglioDocumentoNavigazione>();

            // The family decides which header table is read. Types in the Nessuno family are then
            // split further by their exact TipologiaDocumento.
            TipoFamigliaDocumento tipoFamDoc = UtilityGestionale.TipoFamiglia((TipologiaDocumento)Entity.DocumentoCorrente.TipoDocumentoLink);

            switch (tipoFamDoc){
                case TipoFamigliaDocumento.Nessuno:
                    // Each Nessuno branch reads one row and adds its fields only when the row
                    // exists. A Nessuno type matching none of the branches adds nothing before the
                    // final IdDoc item.
                    if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.Movimenti_Costi_Acquisti){
                        // DataRegistrazione is the competence date when set and the registration
                        // date otherwise (ISNULL(DataComp, DataReg)). The LEFT JOIN keeps a
                        // movement whose causale has no row in ANACausaliMovimenti.
                        cmd = @"SELECT DataRegistrazione = ISNULL(t.DataComp, t.DataReg), Commento, t.CodCausale, c.Descrizione, t.TipoRipartizione
                                        FROM ANAMovCommessaTeste t
                                        LEFT JOIN ANACausaliMovimenti c ON t.CodCausale = c.CodCausale
                                        WHERE t.IdMovCommessa = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));

                        db.ExecuteRead(risultato, cmd, par);

                        // Only the first row is used. Dates are formatted with the "Data" entry of
                        // UserContext.Current.FormatInfoList.
                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                                Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            // Data Documento and Numero Documento come from the navigation record
                            // held in DocumentoCorrente, not from the query, so they match what
                            // the navigation list shows.
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                                Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                                Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Causale", -1).Text,
                                                                Valore = risultato.Rows[0].GetField<string>("CodCausale") + " - " + risultato.Rows[0].GetField<string>("Descrizione")});
                            string ripartizione = string.Empty;
                            // TipoRipartizione is read as short. Value 0 shows Costo\Attività and
                            // 1 shows Ricavo\Passività; -1 and any other value show "Nessuno". The
                            // doubled backslash in the literal is a single character.
                            switch (risultato.Rows[0].GetField<short>("TipoRipartizione")){
                                case -1:
                                    ripartizione = "Nessuno";
                                    break;
                                case 0:
                                    ripartizione = "Costo\\Attività";
                                    break;
                                case 1:
                                    ripartizione = "Ricavo\\Passività";
                                    break;
                                default:
                                    ripartizione = "Nessuno";
                                    break;
                            }
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Tipo Ripartizione", -1).Text,
                                                                Valore = ripartizione });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Commento", -1).Text,
                                                                Valore = risultato.Rows[0].GetField<string>("Commento")});
                        }

                    }else if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.Movimenti_Costi_CdC){
                        // Same date rule as the commessa branch. The two LEFT JOINs keep the
                        // movement even when its riparto model or its causale is missing.
                        cmd = @"SELECT DataRegistrazione = ISNULL(t.DataComp, t.DataReg), Commento, t.CodRiparto, r.Descrizione, t.CodCausale, c.Descrizione AS DescrizioneCausale, 
                                        t.TipoRipartizione, ANADettaglio
                                    FROM ANAMovCDCTesta t
                                    LEFT JOIN ANAModRipCdcTesta r ON t.CodRiparto = r.CodRiparto
                                    LEFT JOIN ANACausaliMovimenti c ON t.CodCausale = c.CodCausale
                                    WHERE t.IdMovCdc = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));

                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            // ANADettaglio picks which item is shown: true shows the causale as
                            // code " - " description, false shows the riparto model as code and
                            // description joined by a space.
                            if(risultato.Rows[0].GetField<bool>("ANADettaglio")){
                                dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Causale", -1).Text,
                                        Valore = risultato.Rows[0].GetField<string>("CodCausale") + " - " + risultato.Rows[0].GetField<string>("DescrizioneCausale")});
                            }else {
                                dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Modello di Riparto", -1).Text,
                                        Valore = risultato.Rows[0].GetField<string>("CodRiparto") + " " + risultato.Rows[0].GetField<string>("Descrizione")});
                            }
                            string ripartizione = string.Empty;
                            // Same mapping as in the commessa branch: 0 and 1 have their own text,
                            // and everything else shows "Nessuno".
                            switch (risultato.Rows[0].GetField<short>("TipoRipartizione")){
                                case -1:
                                    ripartizione = "Nessuno";
                                    break;
                                case 0:
                                    ripartizione = "Costo\\Attività";
                                    break;
                                case 1:
                                    ripartizione = "Ricavo\\Passività";
                                    break;
                                default:
                                    ripartizione = "Nessuno";
                                    break;
                            }
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Tipo Ripartizione", -1).Text,
                                                            Valore = ripartizione});
                                                            
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Commento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Commento")});
                        }

                    }else if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.Contratto){
                        // The INNER JOIN to STDAnagrafiche means a contract without a matching
                        // anagrafica returns no row, and the panel then shows only the IdDoc item.
                        cmd = @"SELECT DataRegistrazione, t.IdAnagrafica, RagioneSociale, Descrizione
                                        FROM CRMContratti t
                                        INNER JOIN STDAnagrafiche a ON t.IdAnagrafica = a.IdAnagrafica
                                        WHERE t.IdDoc = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));

                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Descrizione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Descrizione")});
                        }

                    }else if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.DatiScadenza){
                        // The scadenza and rate are recovered from IdDocLink, which
                        // LeggiDatiScadenze builds as IdScadenza followed by NrRata in two digits.
                        cmd = @"SELECT DataScadenza, S.NrRata, S.IdAnagrafica, RagioneSociale, Annotazioni,
                                        ImportoScadenza = CASE WHEN ImportoDare <> 0 THEN ImportoDare ELSE ImportoAvere END, S.CodDivisa 
                                        FROM COGScadenze S
                                        INNER JOIN STDAnagrafiche a ON S.IdAnagrafica = a.IdAnagrafica
                                        WHERE S.IdScadenza = @IdScadenza AND S.NrRata = @NrRata";
                    
                        // The last two digits of IdDocLink are the rate number, and integer
                        // division by 100 gives the scadenza id: IdDocLink 123405 gives NrRata 5
                        // and IdScadenza 1234. An IdDocLink with fewer than two digits makes
                        // Substring throw ArgumentOutOfRangeException.
                        int nrRata = Convert.ToInt16(Entity.DocumentoCorrente.IdDocLink.ToString().Substring((Entity.DocumentoCorrente.IdDocLink.ToString().Length - 2)));
                        int idScadenza = Entity.DocumentoCorrente.IdDocLink/100;
                        
                        par.Add(new DataParameter("@IdScadenza", DataType.Int, idScadenza));
                        par.Add(new DataParameter("@NrRata", DataType.Int, nrRata));

                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Scadenza", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataScadenza").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Nr. Rata", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<Int16>("NrRata").ToString()});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Annotazioni", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Annotazioni")});

                            // The currency comes from AlbeTorCommon.GetValuta for the row's
                            // CodDivisa. When it is valid, its decimals and symbol are written
                            // into the "Valuta" entry of UserContext.Current.FormatInfoList before
                            // the amount is formatted, and the entry is not reset afterwards. An
                            // invalid currency falls back to the "ValutaBase" format.
                            Pellarex.Common.Valuta valuta = AlbeTorCommon.GetValuta(this.AlbeTor, risultato.Rows[0].GetField<string>("CodDivisa"));
                            if (valuta.IsValid){
                                UserContext.Current.FormatInfoList["Valuta"].DecimalNumber = (int)valuta.NumeroDecimali;
                                UserContext.Current.FormatInfoList["Valuta"].Symbol = valuta.Simbolo;

                                dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Importo Scadenza", -1).Text,
                                                                Valore = risultato.Rows[0].GetField<decimal>("ImportoScadenza").ToString(UserContext.Current.FormatInfoList["Valuta"])});
                            }else {
                                dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Importo Scadenza", -1).Text,
                                                                Valore = risultato.Rows[0].GetField<decimal>("ImportoScadenza").ToString(UserContext.Current.FormatInfoList["ValutaBase"])});
                            }
                            // For DatiScadenza the IdDoc item shows the scadenza id without the
                            // rate digits, and the generic IdDoc item at the end is skipped for
                            // this type.
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("IdDoc", -1).Text,
                                                            Valore = idScadenza.ToString()});
                           

                        }

                    }else if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.CRMOpportunita){
                        // The join on STDViewAnagraficheClientiFornitoriLeads uses both
                        // IdAnagrafica and TipoAnagrafica, so the opportunity's anagrafica type
                        // must match as well as its id.
                        cmd = @"SELECT DataInserimento, t.IdAnagrafica, RagioneSociale, Descrizione, DataInizio, DataFine, Ricavo, t.CodDivisa
                                        FROM CRMOpportunita t
                                        INNER JOIN STDViewAnagraficheClientiFornitoriLeads a ON t.IdAnagrafica = a.IdAnagrafica AND t.TipoAnagrafica = a.TipoAnagrafica 
                                        WHERE t.IdOpportunita = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));

                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Inserimento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataInserimento").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Descrizione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Descrizione")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Inizio", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataInizio").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Fine", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataFine").ToString(UserContext.Current.FormatInfoList["Data"]) });

                            // Same currency handling as in the DatiScadenza branch, applied here
                            // to Ricavo.
                            Pellarex.Common.Valuta valuta = AlbeTorCommon.GetValuta(this.AlbeTor, risultato.Rows[0].GetField<string>("CodDivisa"));
                            if (valuta.IsValid){
                                UserContext.Current.FormatInfoList["Valuta"].DecimalNumber = (int)valuta.NumeroDecimali;
                                UserContext.Current.FormatInfoList["Valuta"].Symbol = valuta.Simbolo;

                                dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ricavo", -1).Text,
                                                                Valore = risultato.Rows[0].GetField<decimal>("Ricavo").ToString(UserContext.Current.FormatInfoList["Valuta"])});
                            }else {
                                dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ricavo", -1).Text,
                                                                Valore = risultato.Rows[0].GetField<decimal>("Ricavo").ToString(UserContext.Current.FormatInfoList["ValutaBase"])});
                            }
                        }

                    }else if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.CRMPreventivoCommessa){
                        // No currency is read for this type; the total is always formatted with
                        // "ValutaBase".
                        cmd = @"SELECT t.IdAnagrafica, RagioneSociale, TotalePreventivo
                                    FROM ANAPreventiviCommessa t
                                    INNER JOIN STDViewAnagraficheClientiFornitoriLeads a ON t.IdAnagrafica = a.IdAnagrafica AND t.TipoAnagrafica = a.TipoAnagrafica 
                                    WHERE t.IdPreventivo = @IdDoc";

                        cmd = cmd.Replace("{T}", UtilityGestionale.TipoFamiglia((TipologiaDocumento)Entity.DocumentoCorrente.TipoDocumentoLink) == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));

                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale Preventivo", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("TotalePreventivo").ToString(UserContext.Current.FormatInfoList["ValutaBase"])});
                        }

                    }else if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.AvanzamentoFeedBack){
                        // Only codes are shown for causale, centro, macchina and operaio; no
                        // description tables are joined.
                        cmd = @"SELECT DataReg, CodCausale, CodCentro, CodMacchina, CodOperaio
                                FROM PRDDocAvanzamentoFasi
                                WHERE IdFeedback = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));

                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataReg").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Causale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("CodCausale")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Centro", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("CodCentro")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Macchina", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("CodMacchina")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Personale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("CodOperaio")});
                        }

                    }
                    // This is a separate if after the else-if chain. A document has exactly one
                    // type, so at most one Nessuno query runs either way.
                    if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.RapportoCollaudo){
                        // The numeric codes are turned into text inside SQL. TipoCollaudo and
                        // Provenienza fall back to 'Nessuno', while StatoRapporto has no ELSE and
                        // is NULL for any other value. RagioneSociale is '' when the LEFT JOIN
                        // finds no anagrafica for IdFornitore.
                        cmd = @"SELECT  DataRapporto, NumeroRapporto, Riferimento, CodArt, 
                                        TipoCollaudo = CASE 
					                                     WHEN TipoCollaudo = 1 THEN 'Ingresso' 
					                                     WHEN TipoCollaudo = 2 THEN 'Produzione' 
					                                     WHEN TipoCollaudo = 3 THEN 'Versamento' 
					                                     WHEN TipoCollaudo = 4 THEN 'Reso Cliente' 
					                                     ELSE 'Nessuno'
				                                       END,
					                    Provenienza = CASE 
					                                     WHEN Provenienza = 1 THEN 'Interna' 
					                                     WHEN Provenienza = 2 THEN 'Fornitore/Terzista' 
					                                     ELSE 'Nessuno'
				                                      END,
                                        RagioneSociale = ISNULL(RagioneSociale,''),
					                    StatoRapporto = CASE 
					                                      WHEN StatoRapporto = 0 THEN 'Da Iniziare' 
					                                      WHEN StatoRapporto = 1 THEN 'In Corso'
					                                      WHEN StatoRapporto = 2 THEN 'Completato'
					                                      WHEN StatoRapporto = 3 THEN 'Chiuso'
				                                        END
                                        FROM QLTRapportoCollaudoTesta   
                                        LEFT JOIN STDAnagrafiche ON QLTRapportoCollaudoTesta.IdFornitore = STDAnagrafiche.IdAnagrafica
                                        WHERE IdRapporto = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                        db.ExecuteRead(risultato, cmd, par);
                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Rapporto", -1).Text,
                                Valore = risultato.Rows[0].GetField<DateTime>("DataRapporto").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Rapporto", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("NumeroRapporto")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Riferimento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Riferimento")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Articolo", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("CodArt")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Tipo Collaudo", -1).Text,
                                Valore = risultato.Rows[0].GetField<string>("TipoCollaudo")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Provenienza", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Provenienza")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Stato Rapporto", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("StatoRapporto")});
                        }
                    }

                    break;
                // CicloAttivo and CicloPassivo documents share one query and one set of items;
                // only the header table differs.
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.CicloPassivo:
                    cmd = @"SELECT DataRegistrazione, t.IdAnagrafica, RagioneSociale, Commento, TotDocumento, t.CodDivisa 
                                    FROM {T} t
                                    INNER JOIN STDViewAnagraficheClientiFornitoriLeads a ON t.IdAnagrafica = a.IdAnagrafica AND t.TipoAnagrafica = a.TipoAnagrafica 
                                    WHERE t.IdDoc = @IdDoc";

                    // {T} becomes ATTDocTeste for CicloAttivo and PASDocTeste otherwise. Only
                    // these two families reach this case, so PASDocTeste is used exactly for
                    // CicloPassivo.
                    cmd = cmd.Replace("{T}", UtilityGestionale.TipoFamiglia((TipologiaDocumento)Entity.DocumentoCorrente.TipoDocumentoLink) == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");

                    par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                    db.ExecuteRead(risultato, cmd, par);

                    if(risultato.Rows.Count > 0){
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                        Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                        Valore = Entity.DocumentoCorrente.NumeroDocumento});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Commento", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<string>("Commento")});

                        // Same currency handling as above: a valid CodDivisa updates and uses the
                        // "Valuta" entry, and an invalid one uses "ValutaBase".
                        Pellarex.Common.Valuta valuta = AlbeTorCommon.GetValuta(this.AlbeTor, risultato.Rows[0].GetField<string>("CodDivisa"));
                        if (valuta.IsValid){
                            UserContext.Current.FormatInfoList["Valuta"].DecimalNumber = (int)valuta.NumeroDecimali;
                            UserContext.Current.FormatInfoList["Valuta"].Symbol = valuta.Simbolo;

                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale Documento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("TotDocumento").ToString(UserContext.Current.FormatInfoList["Valuta"])});
                        }else {
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale Documento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("TotDocumento").ToString(UserContext.Current.FormatInfoList["ValutaBase"])});
                        }
                    }

                    break;
                case TipoFamigliaDocumento.Contabile:
                    // Prime notes are found by IdPrimaNota. The LEFT JOIN keeps notes that have no
                    // anagrafica.
                    cmd = @"SELECT DataRegistrazione, t.IdAnagrafica, RagioneSociale, Commento, TotDocumento, t.CodDivisa
                                    FROM COGPrimeNoteTeste t
                                    LEFT JOIN STDAnagrafiche a ON t.IdAnagrafica = a.IdAnagrafica
                                    WHERE t.IdPrimaNota = @IdDoc";

                    par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                    db.ExecuteRead(risultato, cmd, par);

                    if(risultato.Rows.Count > 0){
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                        Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                        Valore = Entity.DocumentoCorrente.NumeroDocumento});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Commento", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<string>("Commento")});

                        Pellarex.Common.Valuta valuta = AlbeTorCommon.GetValuta(this.AlbeTor, risultato.Rows[0].GetField<string>("CodDivisa"));
                        if (valuta.IsValid){
                            UserContext.Current.FormatInfoList["Valuta"].DecimalNumber = (int)valuta.NumeroDecimali;
                            UserContext.Current.FormatInfoList["Valuta"].Symbol = valuta.Simbolo;

                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale Documento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("TotDocumento").ToString(UserContext.Current.FormatInfoList["Valuta"])});
                        }else {
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale Documento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("TotDocumento").ToString(UserContext.Current.FormatInfoList["ValutaBase"])});
                        }
                    }
                    break;
                case TipoFamigliaDocumento.Magazzino:
                    // Three warehouse sources: Scontrini read MAGScontriniTeste, PackingList reads
                    // ATTPackingTeste, and every other warehouse type reads MAGMovTeste by
                    // IdMovMag.
                    if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.Scontrini){
                        cmd = @"SELECT DataRegistrazione, t.IdAnagrafica, RagioneSociale, TotDocumentoVB
                                    FROM MAGScontriniTeste t
                                    LEFT JOIN STDAnagrafiche a ON t.IdAnagrafica = a.IdAnagrafica
                                    WHERE t.IdDoc = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                            // TotDocumentoVB is formatted with "ValutaBase"; no currency is looked
                            // up for Scontrini.
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale Documento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("TotDocumentoVB").ToString(UserContext.Current.FormatInfoList["ValutaBase"])});
                        }

                    }else if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.PackingList){
                        // Packing lists show only dates, number and anagrafica, with no total or
                        // comment.
                        cmd = @"SELECT DataRegistrazione, t.IdAnagrafica, RagioneSociale
                                    FROM ATTPackingTeste t
                                    LEFT JOIN STDAnagrafiche a ON t.IdAnagrafica = a.IdAnagrafica
                                    WHERE t.IdDoc = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                        }
                    }else {
                        // MAGMovTeste is keyed by IdMovMag and stores its date as DataReg, which
                        // is why these names differ from the other headers.
                        cmd = @"SELECT DataReg, t.IdAnagrafica, RagioneSociale, Commento, Totale
                                    FROM MAGMovTeste t
                                    LEFT JOIN STDAnagrafiche a ON t.IdAnagrafica = a.IdAnagrafica
                                    WHERE t.IdMovMag = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataReg").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Commento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Commento")});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("Totale").ToString(UserContext.Current.FormatInfoList["ValutaBase"])});
                        }
                    }
                    break;
                case TipoFamigliaDocumento.Produzione:
                    // OrdineProduzione reads PRDDocTeste and Mps reads PRDMPSTeste. Any other
                    // production type adds nothing before the IdDoc item.
                    if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.OrdineProduzione){
                        cmd = @"SELECT DataRegistrazione, DataPresConsegna, CodArt, QtaDaProdurre, QtaProdotta, Commento
                                FROM PRDDocTeste
                                WHERE IdDoc = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            // When DBHelper.IsNullDate reports the delivery date as null, it is
                            // shown as an empty string instead of being formatted.
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Pres. Consegna", -1).Text,
                                                            Valore = !DBHelper.IsNullDate(risultato.Rows[0].GetField<DateTime>("DataPresConsegna"))
                                                                        ? risultato.Rows[0].GetField<DateTime>("DataPresConsegna").ToString(UserContext.Current.FormatInfoList["Data"]) : "" });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Prodotto Finito", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("CodArt")});
                            // Quantities use the "Quantita" entry of FormatInfoList.
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Quantità da Produrre", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("QtaDaProdurre").ToString(UserContext.Current.FormatInfoList["Quantita"])});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Quantità Prodotta", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("QtaProdotta").ToString(UserContext.Current.FormatInfoList["Quantita"])});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Commento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Commento")});
                        }

                    }else if(Entity.DocumentoCorrente.TipoDocumentoLink == (int)TipologiaDocumento.Mps){
                        cmd = @"SELECT DataRegistrazione, DataPresConsegna, Descrizione
                            FROM PRDMPSTeste
                            WHERE IdMPS = @IdDoc";

                        par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                        db.ExecuteRead(risultato, cmd, par);

                        if(risultato.Rows.Count > 0){
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Pres. Consegna", -1).Text,
                                                            Valore = !DBHelper.IsNullDate(risultato.Rows[0].GetField<DateTime>("DataPresConsegna"))
                                                                        ? risultato.Rows[0].GetField<DateTime>("DataPresConsegna").ToString(UserContext.Current.FormatInfoList["Data"]) : "" });
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                            Valore = Entity.DocumentoCorrente.NumeroDocumento});
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Descrizione", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<string>("Descrizione")});
                        }
                    }
                    break;
                case TipoFamigliaDocumento.Gestionale:
                        // Gestionale documents are read from ATTDocTeste. The INNER JOIN drops the
                        // row when the anagrafica is missing, and only the IdDoc item is shown
                        // then.
                        cmd = @"SELECT DataRegistrazione, t.IdAnagrafica, RagioneSociale, TotDocumento, t.CodDivisa
                                    FROM ATTDocTeste t
                                    INNER JOIN STDAnagrafiche a ON t.IdAnagrafica = a.IdAnagrafica
                                    WHERE t.IdDoc = @IdDoc";
                    par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                    db.ExecuteRead(risultato, cmd, par);

                    if(risultato.Rows.Count > 0){
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Registrazione", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<DateTime>("DataRegistrazione").ToString(UserContext.Current.FormatInfoList["Data"]) });
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                        Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                        Valore = Entity.DocumentoCorrente.NumeroDocumento});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Id Anagrafica", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<int>("IdAnagrafica").ToString()});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Ragione Sociale", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<string>("RagioneSociale")});

                        Pellarex.Common.Valuta valuta = AlbeTorCommon.GetValuta(this.AlbeTor, risultato.Rows[0].GetField<string>("CodDivisa"));
                        if (valuta.IsValid){
                            UserContext.Current.FormatInfoList["Valuta"].DecimalNumber = (int)valuta.NumeroDecimali;
                            UserContext.Current.FormatInfoList["Valuta"].Symbol = valuta.Simbolo;

                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale Documento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("TotDocumento").ToString(UserContext.Current.FormatInfoList["Valuta"])});
                        }else {
                            dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Totale Documento", -1).Text,
                                                            Valore = risultato.Rows[0].GetField<decimal>("TotDocumento").ToString(UserContext.Current.FormatInfoList["ValutaBase"])});
                        }
                    }
                    break;
                case TipoFamigliaDocumento.TimeSheet:
                    // Each TimeSheet type has its own header table and id column. The three
                    // queries return the same columns, so the code after the switch serves all of
                    // them.
                    switch ((TipologiaDocumento)Entity.DocumentoCorrente.TipoDocumentoLink){
                        case TipologiaDocumento.NotaSpese:
                                cmd = @"SELECT DataDocumento, t.NumeroDocumento, T.Descrizione
                                    FROM TSHNotaSpeseTeste t
                                    WHERE t.IdNotaSpese = @IdDoc";
                            break;
                        case TipologiaDocumento.Trasferta:
                                cmd = @"SELECT DataDocumento, t.NumeroDocumento, T.Descrizione
                                    FROM TSHTrasferteTeste t
                                    WHERE t.IdTrasferta = @IdDoc";
                            break;
                        case TipologiaDocumento.TimeSheet:
                                cmd = @"SELECT DataDocumento, t.NumeroDocumento, T.Descrizione
                                    FROM TSHTimeSheetTeste t
                                    WHERE t.IdTimesheet = @IdDoc";
                            break;
                    }
                    par.Add(new DataParameter("@IdDoc", DataType.Int, Entity.DocumentoCorrente.IdDocLink));
                    db.ExecuteRead(risultato, cmd, par);

                    if(risultato.Rows.Count > 0){
                        // Only Descrizione comes from the query; the date and number come from
                        // DocumentoCorrente.
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Data Documento", -1).Text,
                                                        Valore = Entity.DocumentoCorrente.DataDocumento.ToString(UserContext.Current.FormatInfoList["Data"]) });
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Numero Documento", -1).Text,
                                                        Valore = Entity.DocumentoCorrente.NumeroDocumento});
                        dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("Descrizione", -1).Text,
                                                        Valore = risultato.Rows[0].GetField<string>("Descrizione")});
                    }
                    break;
            }

            // Every type except DatiScadenza ends with the raw IdDocLink, even when no detail row
            // was found.
            if(Entity.DocumentoCorrente.TipoDocumentoLink != (int)TipologiaDocumento.DatiScadenza){
                dettagliDocumenti.Add(new DettaglioDocumentoNavigazione(){ Testo = new TextItem("IdDoc", -1).Text,
                                                Valore = Entity.DocumentoCorrente.IdDocLink.ToString()});

            }
			
			return dettagliDocumenti;
        }

        /// <summary>
        /// Reads the prime note linked to the documents in #DocumentiContabili, one level after
        /// each. That table is not created here: the caller must create and fill it on the same db
        /// first. ItemName depends on the document type (21, 22, 26) and on whether TipoRegIva is
        /// 0.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiTestePrimeNote(DataDB db)
        {
            // The CASE yields NULL only when t.IdDoc is NULL; otherwise it gives the document
            // date, falling back to the registration date.
            string cmd = @"SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdPrimaNota As IdDocLink, 
                           t.TipoDocumentoPrimaNota As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdDoc IS NOT NULL THEN ISNULL(t.DataDocumento, t.dataregistrazione)
                                               END,
                               td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                               ItemName =  CASE td.TipoDocumento 
                                                WHEN 21 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabili' ELSE 'PrimeNoteDocumenti' END 
                                                WHEN 22 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabiliProvv' ELSE 'PrimeNoteDocumentiProvv' END
                                                WHEN 26 THEN 'PrimeNoteContabiliRett'
                                            END
                               FROM COGPrimeNoteTeste t
                               INNER JOIN STDTipologieDocumento td on t.TipoDocumentoPrimaNota = td.TipoDocumento
                               INNER JOIN #DocumentiContabili d ON t.IdDoc = d.IdDoc AND t.TipoDocumento = d.TipoDocumento";

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);
        }


        /// <summary>
        /// Reads the commessa analytic movements for the documents in #MovimentiAnaliticiCommessa,
        /// which the caller must create and fill on the same open db. Every record gets
        /// TipoDocumentoLink 42 and LivelloLink one above its source.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiTesteMovimentiAnaliticiCommessa(DataDB db)
        {
            // The first SELECT matches movements by the document's IdDoc and TipoDocumento. The
            // second adds TipoDocumento 0 movements whose IdMovimentoCostoAcquisto equals a stored
            // IdDoc. UNION merges the two and drops identical rows, so a movement found both ways
            // appears once.
            string cmd = @"SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdMovCommessa As IdDocLink, 
                           TipoDocumentoLink = 42, 0 As IdRigaLink, NumeroDocumento = convert(varchar(16), t.NrReg), 
                           DataDocumento = CASE    
                                            WHEN t.IdMovCommessa IS NOT NULL THEN ISNULL(t.DataComp, t.DataReg)
                                            END,
                            td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                            ItemName =  CASE td.TipoDocumento 
                                            WHEN 42 THEN CASE WHEN t.TipoDocumento IN (0, 20, 94, 71, 73, 93) 
                                                                THEN 'MovCommesse' 
                                                                ELSE CASE WHEN t.TipoDocumento = 31 AND EXISTS (SELECT * 
                                                                                                                    FROM MAGMovTeste 
                                                                                                                    WHERE MAGMovTeste.LinkMovimentoANACommesse = t.IdMovCommessa AND MAGMovTeste.TipoDocumento IN (0,93)) 
                                                                        THEN 'MovCommesse' 
                                                                        ELSE 'MovCommesseCollegati' 
                                                                    END
                                                            END
                                        END
                            FROM ANAMovCommessaTeste t
                            INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 42
                            INNER JOIN #MovimentiAnaliticiCommessa d ON t.IdDoc = d.IdDoc AND t.TipoDocumento = d.TipoDocumento

                            UNION 

							SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdMovCommessa As IdDocLink, 
                            TipoDocumentoLink = 42, 0 As IdRigaLink, NumeroDocumento = convert(varchar(16), t.NrReg), 
                            DataDocumento = CASE    
                                                WHEN t.IdMovCommessa IS NOT NULL THEN ISNULL(t.DataComp, t.DataReg)
                                            END,
                            td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                            ItemName =  CASE td.TipoDocumento 
                                            WHEN 42 THEN CASE WHEN t.TipoDocumento IN (0, 20, 94, 71, 73, 93) 
                                                                THEN 'MovCommesse' 
                                                                ELSE CASE WHEN t.TipoDocumento = 31 AND EXISTS (SELECT * 
                                                                                                                    FROM MAGMovTeste 
                                                                                                                    WHERE MAGMovTeste.LinkMovimentoANACommesse = t.IdMovCommessa AND MAGMovTeste.TipoDocumento IN (0,93)) 
                                                                        THEN 'MovCommesse' 
                                                                        ELSE 'MovCommesseCollegati' 
                                                                    END
                                                            END
                                        END
                            FROM ANAMovCommessaTeste t
                            INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 42
                            INNER JOIN #MovimentiAnaliticiCommessa d ON t.IdMovimentoCostoAcquisto = d.IdDoc 
							where t.TipoDocumento = 0";

            // ItemName is 'MovCommesse' when the movement's TipoDocumento is 0, 20, 94, 71, 73 or
            // 93. It is also 'MovCommesse' when the type is 31 and a MAGMovTeste row of type 0 or
            // 93 points to the movement through LinkMovimentoANACommesse. Otherwise it is
            // 'MovCommesseCollegati'. NumeroDocumento is NrReg as text of up to 16 characters.
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);
        }

        /// <summary>
        /// Reads the CdC analytic movements for the documents in #MovimentiAnaliticiCdC, which the
        /// caller must create and fill on this db. Every record gets TipoDocumentoLink 41 and
        /// LivelloLink one above its source.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiTesteMovimentiAnaliticiCdC(DataDB db)
        {
            // A movement TipoDocumento of 0, 94, 71 or 73 gives MovCdc, and any other type gives
            // MovCdcCollegati. ANADettaglio 1 turns these into MovCdcDettagli and
            // MovCdcCollegatiDettagli.
            string cmd = @"SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdMovCDC As IdDocLink, 
                           TipoDocumentoLink = 41, 0 As IdRigaLink, NumeroDocumento = convert(varchar(16), t.NrReg), 
                               DataDocumento = CASE    
                                                  WHEN t.IdMovCDC IS NOT NULL THEN ISNULL(t.DataComp, t.DataReg)
                                               END,
                               td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                               ItemName =  CASE td.TipoDocumento 
                                                WHEN 41 THEN CASE WHEN t.TipoDocumento IN (0, 94, 71, 73) 
                                                      THEN  CASE t.ANADettaglio WHEN 1 THEN 'MovCdcDettagli' ELSE 'MovCdc' END
                                                      ELSE CASE t.ANADettaglio WHEN 1 THEN 'MovCdcCollegatiDettagli' ELSE'MovCdcCollegati' END 
                                                      END
                                            END
                               FROM ANAMovCDCTesta t
                               INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 41
                               INNER JOIN #MovimentiAnaliticiCdC d ON t.IdDoc = d.IdDoc AND t.TipoDocumento = d.TipoDocumento";

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);
        }

        /// <summary>
        /// Reads the scadenze with IdDistinta 0 for the documents in #DocumentiContabiliScadenze,
        /// which the caller must create and fill on this db. Each record is one rate, with
        /// TipoDocumentoLink 500, colour Silver, description Scadenze, an empty ItemName and the
        /// level one above its source.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDatiScadenze(DataDB db)
        {
            // IdDocLink joins IdScadenza and NrRata, padded to two digits, as text and casts the
            // result back to INT: IdScadenza 1234 with NrRata 5 gives '1234' + '0' + '5' = 123405,
            // which LeggiDettagliDocumenti splits again. The INT cast fails once the joined digits
            // exceed the INT range.
            string cmd = @"SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, CAST(CAST(S.IdScadenza AS Varchar(255)) +  REPLICATE('0', 2 - LEN(S.NrRata)) + CAST(S.NrRata AS Varchar(2)) AS INT) AS IdDocLink, 
                                500 As TipoDocumentoLink, S.NrRata As IdRigaLink, S.NumeroDocumento, 
                                DataDocumento = CASE    
                                                    WHEN S.IdDoc IS NOT NULL THEN S.DataDoc
                                                END,
                                Colore = 'Silver', 'Scadenze' AS Descrizione , d.Livello + 1 As LivelloLink,
                                ItemName = ''
                            FROM COGScadenze S
                                INNER JOIN #DocumentiContabiliScadenze d ON S.IdDoc = d.IdDoc AND S.TipoDocumento = d.TipoDocumento
                            WHERE S.IdDistinta = 0";

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);
        }

        /// <summary>
        /// Reads the warehouse movement headers for the documents in #MovimentiMagazzino on the
        /// caller's open db. TipoDocumentoLink is the movement's TipoDocumentoMagazzino, and
        /// ItemName is always MovimentiMagazzino.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiTesteMovimentiMagazzino(DataDB db)
        {
            // The movement's NumDoc and DataReg give the number and date. The INNER JOIN on
            // STDTipologieDocumento drops movements whose TipoDocumentoMagazzino has no row there.
            string cmd = @"SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdMovMag As IdDocLink, 
                           t.TipoDocumentoMagazzino As TipoDocumentoLink, 0 As IdRigaLink, t.NumDoc AS NumeroDocumento, 
                           DataDocumento = t.DataReg,
                           td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                           ItemName = 'MovimentiMagazzino'                                                 
                           FROM MAGMovTeste t
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumentoMagazzino = td.TipoDocumento
                           INNER JOIN #MovimentiMagazzino d ON t.IdDoc = d.IdDoc AND t.TipoDocumento = d.TipoDocumento";

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd);
        }

        /// <summary>
        /// Metodo da implementare che permette di leggere e restituire l'elenco dei documenti da navigare
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Returns null unless a subclass overrides it, and Action's "Read" branch requires
            // that override to return a list.
            return null;
        }

        /// <summary>
        /// Returns the current prime note as level 0 records, with the same ItemName rules as the
        /// other prime-note readers. {T} and {R} come from Entity.TabellaTeste and TabellaRighe, so
        /// those tables must have IdPrimaNota and TipoDocumentoPrimaNota columns. The LEFT JOIN
        /// plus DISTINCT gives one record per note, also for a note with no rows.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
        {

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            string cmd = @"SELECT DISTINCT t.IdPrimaNota As IdDocLink, t.TipoDocumentoPrimaNota As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, ISNULL(t.DataDocumento, t.dataregistrazione) AS DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                        ItemName =  CASE td.TipoDocumento 
                                        WHEN 21 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabili' ELSE 'PrimeNoteDocumenti' END 
                                        WHEN 22 THEN CASE WHEN t.TipoRegIva = 0 THEN 'PrimeNoteContabiliProvv' ELSE 'PrimeNoteDocumentiProvv' END
                                        WHEN 26 THEN 'PrimeNoteContabiliRett'
                                    END
                FROM {T} t
                LEFT JOIN {R} r ON T.IdPrimaNota = R.IdPrimaNota
                INNER JOIN STDTipologieDocumento td on t.TipoDocumentoPrimaNota = td.TipoDocumento
                WHERE t.IdPrimaNota = @IdDoc ";
            cmd = cmd.Replace("{T}", Entity.TabellaTeste);
            cmd = cmd.Replace("{R}", Entity.TabellaRighe);
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd, par);
        }

        /// <summary>
        /// Finds the closing prime notes for the scadenze opened by note idDoc. The path runs from
        /// the opening note's rows to their scadenze, then to the scadenze whose LinkApertura and
        /// RataApertura point back at them, then to the rows and headers holding those. The opening
        /// note itself is excluded. tipologiaDocumento is not used in the query; it is only written
        /// into the results.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPNChiusura(int tipologiaDocumento, int idDoc, int livello)
        {
            DataParameters par = new DataParameters();

            DataDB db = DataDBFactory.DBCreate();// Crea una connessione al database
            par.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            par.Add(new DataParameter("Livello", DataType.Int, livello));
            // IdRigaLink is the opening note's row. ItemName depends on the note type only,
            // without the TipoRegIva split the other prime-note readers use.
            // SChiusura.LinkApertura <> 0 keeps only scadenze that point at an opening one.
            string cmd = @"SELECT       
							DISTINCT TChiusura.TipoDocumentoPrimaNota As TipoDocumentoLink, TChiusura.IdPrimaNota As IdDocLink, RApertura.IdRiga As IdRigaLink, @Livello As LivelloLink,
								 td.Descrizione, TChiusura.NumeroDocumento, TChiusura.DataDocumento, td.Colore,
                                 ItemName =  CASE td.TipoDocumento 
                                                WHEN 21 THEN 'PrimeNoteContabili' 
                                                WHEN 22 THEN 'PrimeNoteContabiliProvv' 
                                                WHEN 26 THEN 'PrimeNoteContabiliRett'
                                             END
							FROM COGPrimeNoteTeste TChiusura
							INNER JOIN COGPrimeNoteRCont RChiusura
									ON TChiusura.IdPrimaNota = RChiusura.IdPrimaNota
							INNER JOIN COGScadenze SChiusura
									ON RChiusura.IdScadenza = SChiusura.IdScadenza
							INNER JOIN COGScadenze SApertura
									on SChiusura.LinkApertura = SApertura.IdScadenza
									and SChiusura.RataApertura = SApertura.NrRata
							INNER JOIN COGPrimeNoteRCont RApertura
									ON SApertura.IdScadenza = RApertura.IdScadenza
							INNER JOIN COGPrimeNoteTeste TApertura
									ON RApertura.IdPrimaNota = TApertura.IdPrimaNota
                            INNER JOIN STDTipologieDocumento td on TChiusura.TipoDocumentoPrimaNota = td.TipoDocumento
							WHERE SChiusura.LinkApertura <> 0
							    AND TChiusura.IdPrimaNota <> TApertura.IdPrimaNota
							    AND TApertura.IdPrimaNota = @IdDoc";
            List<RecordNavigazioneDocumenti> documenti = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd, par);
            // Every record gets the arguments as its source fields, so each closing note points
            // back to the opening note at the given level.
            foreach (RecordNavigazioneDocumenti doc in documenti){
                doc.TipoDocumento = tipologiaDocumento;
                doc.IdDoc = idDoc;
                doc.LivelloLink = livello;
                doc.ItemName = doc.ItemName;
            }
            return documenti;
        }

        /// <summary>
        /// Sets doc.TipoDocumento and doc.IdDoc to the document that doc's linked document, or
        /// linked row, points to. The query is chosen by the linked type and the tables by its
        /// family. doc is changed in place, and nothing changes when no row is found.
        /// </summary>
        protected virtual void AggiungiLinkDocumenti(RecordNavigazioneDocumenti doc)
        {
            DataParameters par = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            par = new DataParameters();
            // All queries get the same three parameters. An IdRigaLink of 0 means "any row" in
            // queries that test (r.IdRiga = @IdRiga OR @IdRiga = 0), while the others need an
            // exact row match.
            par.Add(new DataParameter("TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
            par.Add(new DataParameter("IdDoc", DataType.Int, doc.IdDocLink));
            par.Add(new DataParameter("IdRiga", DataType.Int, doc.IdRigaLink));
            string cmd = string.Empty;

            switch ((TipologiaDocumento)doc.TipoDocumentoLink){
                // A warehouse movement points to its document through MAGMovTeste.TipoDocumento
                // and IdDoc, not through evasion links. Only movements with a non-zero IdDoc give
                // a result.
                case TipologiaDocumento.MovimentoDiMagazzino:
                    cmd = @"SELECT DISTINCT CAST(t.TipoDocumento AS int) AS TipoDocumentoLink, t.IdDoc As IdDocLink
                                FROM {T} t
                                INNER JOIN {R} r ON T.IdMovMag = R.IdMovMag
                                INNER JOIN {DE} ra ON R.IdMovMag = ra.IdDoc AND R.IdRiga = RA.IdRiga
                                WHERE t.TipoDocumentoMagazzino = @TipoDocumento
                                        AND t.IdMovMag = @IdDoc
                                        AND r.IdRiga = @IdRiga
                                        AND t.IdDoc <> 0";
                    break;
                // Scontrini follow their own evasion-detail links. The MAGScontrini tables are
                // filled in by the Magazzino family below.
                case TipologiaDocumento.Scontrini:
                    cmd = @"SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink As IdDocLink
                                FROM {T} t
                                INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                                INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                                WHERE t.TipoDocumento = @TipoDocumento
                                        AND t.IdDoc = @IdDoc
                                        AND r.IdRiga = @IdRiga
                                        AND IdDocumentoLink <> 0
                                        AND t.IdDoc <> 0";
                    break;
                // Both prime-note types return the header's own TipoDocumento and IdDoc. {T} and
                // {R} are filled by the family switch below.
                case TipologiaDocumento.PrimaNotaSplittingI_V:
                case TipologiaDocumento.PrimaNotaProvvisoria_I_V:
                    cmd = @"SELECT DISTINCT CAST(t.TipoDocumento AS int) AS TipoDocumentoLink, t.IdDoc As IdDocLink
                                                        FROM {T} t
                                                        INNER JOIN {R} r ON T.IdPrimaNota = R.IdPrimaNota
                                                        WHERE t.TipoDocumentoPrimaNota = @TipoDocumento
                                                                AND t.IdPrimaNota = @IdDoc
                                                                AND (r.IdRiga = @IdRiga OR @IdRiga = 0) ";
                    break;
                // Analytic movements give their source document through their own TipoDocumento
                // and IdDoc. The tables are named directly, so no placeholder needs filling.
                case TipologiaDocumento.Movimenti_Costi_Acquisti:
                    cmd = @"SELECT DISTINCT CAST(t.TipoDocumento AS int) AS TipoDocumentoLink, t.IdDoc As IdDocLink
                                        FROM ANAMovCommessaTeste t
                                        INNER JOIN ANAMovCommessaRighe r ON T.IdMovCommessa = R.IdMovCommessa
                                        WHERE t.IdMovCommessa = @IdDoc
                                                AND (r.IdRiga = @IdRiga OR @IdRiga = 0)
                                                AND t.IdDoc <> 0";
                    break;

                case TipologiaDocumento.Movimenti_Costi_CdC:
                    cmd = @"SELECT DISTINCT CAST(t.TipoDocumento AS int) AS TipoDocumentoLink, t.IdDoc As IdDocLink
                                        FROM ANAMovCDCTesta t
                                        INNER JOIN ANAMovCDCRighe r ON T.IdMovCdc = R.IdMovCdc
                                        WHERE t.IdMovCdc = @IdDoc
                                                AND r.IdRiga = @IdRiga
                                                AND t.IdDoc <> 0";
                    break;

                // A preventivo gives type 20 and its own id, and only when the given SAL row
                // exists.
                case TipologiaDocumento.CRMPreventivoCommessa:
                    cmd = @"SELECT DISTINCT CAST(20 AS int) AS TipoDocumentoLink, t.IdPreventivo As IdDocLink
                                        FROM ANAPreventiviCommessa t
                                        INNER JOIN ANAPreventiviCommessaSAL r ON T.IdPreventivo = R.IdPreventivo
                                        WHERE t.IdPreventivo = @IdDoc
                                                AND r.IdRiga = @IdRiga";
                    break;
                    
                case TipologiaDocumento.Mps:
                    cmd = @"SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink As IdDocLink
                                    FROM {T} t
                                    INNER JOIN {R} r ON T.IdMPS = R.IdMPS
                                    INNER JOIN {DE} ra ON R.IdMPS = ra.IdDoc AND R.IdRiga = RA.IdRiga
                                    WHERE t.TipoDocumento = @TipoDocumento
                                            AND t.IdMPS = @IdDoc
                                            AND (r.IdRiga = @IdRiga OR @IdRiga = 0)
                                            AND IdDocumentoLink <> 0";
                    break;
                // Returns type 12 with the feedback's IdDocDDTRicevutoLink, whatever its value,
                // including 0.
                case TipologiaDocumento.AvanzamentoFeedBack:
                    cmd = @"SELECT 12 As TipoDocumentoLink, t.IdDocDDTRicevutoLink As IdDocLink
                                   FROM PRDDocAvanzamentoFasi t
                                   WHERE t.IdFeedback = @IdDoc ";
                    break;
                // Nota spese rows with a non-zero IdTrasferta give type 72 and that trasferta.
                // With no such row, doc keeps its current values.
                case TipologiaDocumento.NotaSpese:
                    cmd = @"SELECT 72 As TipoDocumentoLink, R.IdTrasferta As IdDocLink
                                   FROM TSHNotaSpeseRighe r
                                   WHERE R.IdNotaSpese = @IdDoc
                                   AND (r.IdRiga = @IdRiga OR @IdRiga = 0)
                                   AND R.IdTrasferta <> 0  ";
                    break;
                // A Trasferta whose header exists gives a 0/0 pair, so its IdDoc and TipoDocumento
                // become 0 rather than staying as they were.
                case TipologiaDocumento.Trasferta:
                    cmd = @"SELECT 0 As TipoDocumentoLink, 0 As IdDocLink
                                   FROM TSHTrasferteTeste t
                                   WHERE t.IdTrasferta = @IdDoc ";
                    break;
                // Same rule as NotaSpese, read from the TSHTimesheetRigheOre rows of the time
                // sheet.
                case TipologiaDocumento.TimeSheet:
                    cmd = @"SELECT 72 As TipoDocumentoLink, R.IdTrasferta As IdDocLink
                                   FROM TSHTimesheetRigheOre r
                                   WHERE R.IdTimeSheet = @IdDoc
                                   AND (r.IdRiga = @IdRiga OR @IdRiga = 0)
                                   AND R.IdTrasferta <> 0 ";
                    break;
                // Packing lists use the generic evasion query, without the TipoRiga filter, on the
                // ATTPacking tables chosen below.
                case TipologiaDocumento.PackingList:
                    cmd = @"SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink As IdDocLink
                                    FROM {T} t
                                    INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                                    INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                                    WHERE t.TipoDocumento = @TipoDocumento
                                            AND t.IdDoc = @IdDoc
                                            AND (r.IdRiga = @IdRiga OR @IdRiga = 0)
                                            AND IdDocumentoLink <> 0";
                    break;
                // Reads TipoLinkDoc and TestaLinkDoc from the TRADocumentiResoRighe rows whose
                // IdDocReso is the document, skipping rows with TestaLinkDoc 0.
                case TipologiaDocumento.DichiarazioneIntento:
                    cmd = @"SELECT DISTINCT R.TipoLinkDoc As TipoDocumentoLink, R.TestaLinkDoc As IdDocLink
                                   FROM TRADocumentiResoRighe r 
                                   WHERE r.IdDocReso = @IdDoc
                                   AND (r.IdRiga = @IdRiga OR @IdRiga = 0)
                                   AND R.TestaLinkDoc <> 0";
                    break;
                default:
                    // The default is the evasion links of the document's rows, skipping TipoRiga 3
                    // rows, with tables chosen by family below.
                    cmd = @"SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink As IdDocLink
                                    FROM {T} t
                                    INNER JOIN {R} r ON T.IdDoc = R.IdDoc
                                    INNER JOIN {DE} ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                                    WHERE t.TipoDocumento = @TipoDocumento
                                            AND t.IdDoc = @IdDoc
                                            AND (r.IdRiga = @IdRiga OR @IdRiga = 0)
                                            AND IdDocumentoLink <> 0
                                            AND r.TipoRiga <> 3";
                            // For OrdineDaCliente, FatturaEmessa, RapportoIntervento and
                            // DDTEmesso, the contract is added as a type 98 row when the ATT
                            // header's IdDocContratto is positive.
                            if (doc.TipoDocumentoLink == (int)TipologiaDocumento.OrdineDaCliente 
                                || doc.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa 
                                || doc.TipoDocumentoLink == (int)TipologiaDocumento.RapportoIntervento
                                || doc.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmesso)
                            {
                                cmd += Environment.NewLine + @" UNION ALL
                                                                        SELECT 98, C.IdDoc
                                                                        FROM CRMContratti C
                                                                        INNER JOIN ATTDocTeste t ON C.IdDoc = T.IdDocContratto AND T.IdDocContratto > 0
                                                                        WHERE t.IdDoc = @IdDoc";

                                // FatturaEmessa and DDTEmesso also add their scontrino as a type
                                // 32 row when the header's IdDocScontrino is positive.
                                if(doc.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa || doc.TipoDocumentoLink == (int)TipologiaDocumento.DDTEmesso){
                                    cmd += Environment.NewLine + @" UNION ALL
                                                                        SELECT 32, S.IdDoc
                                                                        FROM MAGScontriniTeste S
                                                                        INNER JOIN ATTDocTeste t ON S.IdDoc = T.IdDocScontrino AND T.IdDocScontrino > 0
                                                                        WHERE t.IdDoc = @IdDoc";
                                }
                            }
                            // OffertaDiVendita adds its CRMOpportunita as a type 600 row when the
                            // header's IdOpportunita is positive.
                            if (doc.TipoDocumentoLink == (int)TipologiaDocumento.OffertaDiVendita)
                            {
                                cmd += Environment.NewLine + @" UNION ALL
                                                                        SELECT 600, C.IdOpportunita
                                                                        FROM CRMOpportunita C
                                                                        INNER JOIN ATTDocTeste t ON C.IdOpportunita = T.IdOpportunita AND T.IdOpportunita > 0
                                                                        WHERE t.IdDoc = @IdDoc";
                            }
                        
                    break;
            }

            // Fills {T}, {R} and {DE} from the family of the linked type. The Contabile case fills
            // only {T} and {R}, the two names its queries use. Any family without a case leaves
            // the text unchanged.
            switch (UtilityGestionale.TipoFamiglia((TipologiaDocumento)doc.TipoDocumentoLink)){
                case TipoFamigliaDocumento.CicloAttivo:
                    cmd = cmd.Replace("{T}", "ATTDocTeste");
                    cmd = cmd.Replace("{R}", "ATTDocRighe");
                    cmd = cmd.Replace("{DE}", "ATTDocDettaglioEvasione");
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    cmd = cmd.Replace("{T}", "PASDocTeste");
                    cmd = cmd.Replace("{R}", "PASDocRighe");
                    cmd = cmd.Replace("{DE}", "PASDocDettaglioEvasione");
                    break;
                // In the Magazzino family, Scontrini and PackingList have their own tables, and
                // every other type uses the MAGMov tables.
                case TipoFamigliaDocumento.Magazzino:
                    if (doc.TipoDocumentoLink == (int)TipologiaDocumento.Scontrini){
                        cmd = cmd.Replace("{T}", "MAGScontriniTeste");
                        cmd = cmd.Replace("{R}", "MAGScontriniRighe");
                        cmd = cmd.Replace("{DE}", "MAGScontriniDettaglioEvasione");
                    } else if (doc.TipoDocumentoLink == (int)TipologiaDocumento.PackingList){
                        cmd = cmd.Replace("{T}", "ATTPackingTeste");
                        cmd = cmd.Replace("{R}", "ATTPackingRighe");
                        cmd = cmd.Replace("{DE}", "ATTPackingDettaglioEvasione");
                    } else {
                        cmd = cmd.Replace("{T}", "MAGMovTeste");
                        cmd = cmd.Replace("{R}", "MAGMovRighe");
                        cmd = cmd.Replace("{DE}", "MAGMovDettaglioEvasione");
                    }
                    break;
                // OrdineProduzione uses the PRDDoc tables; any other production type uses the
                // PRDMPS tables.
                case TipoFamigliaDocumento.Produzione:
                    if (doc.TipoDocumentoLink == (int)TipologiaDocumento.OrdineProduzione){
                        cmd = cmd.Replace("{T}", "PRDDocTeste");
                        cmd = cmd.Replace("{R}", "PRDDocRighe");
                        cmd = cmd.Replace("{DE}", "PRDDocDettaglioEvasione");
                    } else {
                        cmd = cmd.Replace("{T}", "PRDMPSTeste");
                        cmd = cmd.Replace("{R}", "PRDMPSRighe");
                        cmd = cmd.Replace("{DE}", "PRDMPSDettaglioEvasione");
                    }
                    break;
                case TipoFamigliaDocumento.Gestionale:
                    cmd = cmd.Replace("{T}", "ATTDocTeste");
                    cmd = cmd.Replace("{R}", "ATTDocRighe");
                    cmd = cmd.Replace("{DE}", "ATTDocDettaglioEvasione");
                    break;
                case TipoFamigliaDocumento.Contabile:
                    cmd = cmd.Replace("{T}", "COGPrimeNoteTeste");
                    cmd = cmd.Replace("{R}", "COGPrimeNoteRCont");
                    break;
            }

            // Only the first returned row is used. With several links and no ORDER BY, which one
            // comes first is decided by the database. With no row, doc keeps its IdDoc and
            // TipoDocumento.
            RecordNavigazioneDocumenti temp = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(cmd, par).FirstOrDefault();
            if(temp != null){
                doc.TipoDocumento = temp.TipoDocumentoLink;
                doc.IdDoc = temp.IdDocLink;
            }

        }

        /// <summary>
        /// Drops a temporary table by name if it exists, running the command through a new DataDB
        /// from the factory.
        /// </summary>
        protected void CancellaTemporaneo(String tempTable)
        {

            // tempTable goes unquoted into both the OBJECT_ID lookup and DROP TABLE, so it must be
            // a plain name such as #MovimentiMagazzino. Type N'U' limits the match to user tables.
            string cmd = String.Format("IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[tempDB].[dbo].[{0}]') AND type = N'U') DROP TABLE {0}"
                    , tempTable);
            DataDBFactory.DBCreate().ExecuteCommand(cmd);
        }

        #endregion Metodi protetti
    }
}
