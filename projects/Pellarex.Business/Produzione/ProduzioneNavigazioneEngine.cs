/*
 * Builds the flat list of linked documents shown when navigating from a production order. Each row
 * names a node (IdDocLink, TipoDocumentoLink, LivelloLink) and its parent (IdDoc, TipoDocumento).
 * EseguiLettura starts with the current order, adds its ancestors through a recursive C# walk of
 * PRDDocRighe.IdDocFiglio and its descendants through a recursive SQL query, then appends further
 * rows depending on which filters are checked: work orders with their delivery notes, MPS and
 * customer-order commitments, phase progress, warehouse and analytic movements. Later steps read
 * rows added by earlier ones, so the order of steps matters. Each reader opens its own DataDB,
 * except the phase-progress step, which keeps one open connection for its temporary table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Public, but its only constructor is protected, so instances come from derived classes, which
    /// pass the item name on to the base engine.
    /// </summary>
    public class ProduzioneNavigazioneEngine : DocumentoCommonNavigazioneDocEngine
	{
		protected ProduzioneNavigazioneEngine(string itemName)
			: base(itemName)
		{

        }

		/// <summary>
		/// Typed view of the base field mEntity; the cast throws InvalidCastException if the engine
		/// holds any other entity type. Every reader below starts from Entity.IdDoc.
		/// </summary>
		protected ProduzioneNavigazioneEntity Entity
		{
			get
			{
				return (ProduzioneNavigazioneEntity)this.mEntity;
			}
		}

		protected override List<RecordNavigazioneDocumenti> EseguiLettura()
		{
			List<RecordNavigazioneDocumenti> documenti = new List<RecordNavigazioneDocumenti>();

            // The current order comes first, at LivelloLink 0 with its parent fields left unset.
            documenti.AddRange(AggiungiDocumentoCorrente(this.Entity.IdDoc));

            List<RecordNavigazioneDocumenti> rPrecedenti = new List<RecordNavigazioneDocumenti>();
            // The ancestor walk fills rPrecedenti through the ref parameter, so its return value,
            // the same list, is not needed. Starting at -1 puts direct parents at LivelloLink -1,
            // grandparents at -2, and so on.
            LeggiDocumentiPrecedenti(this.Entity.IdDoc, ref rPrecedenti, -1);

            List<RecordNavigazioneDocumenti> rSuccessivi = LeggiDocumentiSuccessiviProduzione(this.Entity.IdDoc);

            documenti.AddRange(rPrecedenti);
            documenti.AddRange(rSuccessivi);

            // The filter list must contain an entry with exactly this text; the same holds for
            // every filter lookup below.
            if (this.Entity.Filtri.Where(a => a.Text == "Ordini Lavorazione").FirstOrDefault().IsChecked)
            {
                List<RecordNavigazioneDocumenti> rOrdiniLavorazione = LeggiORLCicloMisto(this.Entity.IdDoc);
                documenti.AddRange(rOrdiniLavorazione);

                // Delivery notes are read once per work order, with that work order's id as
                // parent, and sit at LivelloLink 2.
                foreach (RecordNavigazioneDocumenti r in rOrdiniLavorazione)
                    documenti.AddRange(LeggiDDTRicevuto(r.IdDocLink));
            }

            // MPS commitments are read before customer orders because LeggiImpegniCliente scans
            // documenti for rows of type 96, which it only sees if an earlier step added them.
            if (this.Entity.Filtri.Where(a => a.Text == "Piani MPS").FirstOrDefault().IsChecked)
                documenti.AddRange(LeggiImpegniMPS(documenti));

            if (this.Entity.Filtri.Where(a => a.Text == "Ordini Cliente").FirstOrDefault().IsChecked)
                documenti.AddRange(LeggiImpegniCliente(documenti));

            // Relinking runs after both commitment readers, so rows from either one at LivelloLink
            // -1 are moved above the topmost order together.
            if (  (this.Entity.Filtri.Where(a => a.Text == "Ordini Cliente").FirstOrDefault().IsChecked || this.Entity.Filtri.Where(a => a.Text == "Piani MPS").FirstOrDefault().IsChecked) )
                AggiornaLinkImpegni(documenti);
                  
            // Phase progress keys on rows of type 93 or 12 gathered so far, so it must follow the
            // readers that add them.
            if (this.Entity.Filtri.Where(a => a.Text == "Avanzamenti Fase").FirstOrDefault().IsChecked)
                documenti.AddRange(LeggiAvanzamentiFase(documenti));

            // Receives the whole list built so far, so it only sees rows added by the steps above
            // it.
            if (this.Entity.Filtri.Where(a => a.Text == "Movimenti Magazzino").FirstOrDefault().IsChecked)
                documenti.AddRange(LeggiMovimentiMagazzino(documenti));

            if (this.Entity.Filtri.Where(a => a.Text == "Movimentazione Analitica").FirstOrDefault().IsChecked)
            {
                documenti.AddRange(LeggiMovimentiAnaliticiCommessa(documenti));
                documenti.AddRange(LeggiMovimentiAnaliticiCdC(documenti));
            }


            return documenti;
        }

        /// <summary>
        /// Moves commitment rows (types 2 and 96 at LivelloLink -1) one level above the topmost
        /// order and hangs that order under them. Needs at least one type-93 row, because Min
        /// throws on an empty sequence.
        /// </summary>
        private void AggiornaLinkImpegni(List<RecordNavigazioneDocumenti> documenti)
        {
            List<RecordNavigazioneDocumenti> documentiDaModificare = documenti.Where(a => (a.TipoDocumentoLink == 2 || a.TipoDocumentoLink == 96) && a.LivelloLink == -1).ToList();
            // The lowest level held by any type-93 row marks the topmost order.
            int minLivelloLink = documenti.Where(a => a.TipoDocumentoLink == 93).Min(a => a.LivelloLink);

            // primoOP is the first row at that level in list order, whatever its type.
            RecordNavigazioneDocumenti primoOP = documenti.Where(a => a.LivelloLink == minLivelloLink).FirstOrDefault();
            if (documentiDaModificare.Count() > 0)
            {
                // The topmost order becomes a child of the first commitment; its parent fields are
                // overwritten in place.
                primoOP.IdDoc = documentiDaModificare.FirstOrDefault().IdDocLink;
                primoOP.TipoDocumento = documentiDaModificare.FirstOrDefault().TipoDocumentoLink;
            }
            
            foreach (var doc in documentiDaModificare)
            {
                // Example: topmost order at -2 and commitments A and B at -1; both commitments
                // move to -3.
                doc.LivelloLink = minLivelloLink - 1;
            }

            // Every other commitment gets its own copy of the topmost order as a child. Continuing
            // the example, primoOP points to A and one clone points to B. Rows whose id equals the
            // first commitment's are skipped, so a repeated A is not cloned.
            foreach (RecordNavigazioneDocumenti impegno in documentiDaModificare.Where(a => a.IdDocLink != primoOP.IdDoc))
            {
                RecordNavigazioneDocumenti rd = ClonaNodo(primoOP);

                rd.IdDoc = impegno.IdDocLink;
                rd.TipoDocumento = impegno.TipoDocumentoLink;

                documenti.Add(rd);
            }
        }

        /// <summary>
        /// Depth-first walk: each call reads the orders that have a line whose IdDocFiglio equals
        /// idDoc, adds them at LivelloLink = livelloLink, then recurses on each one level lower.
        /// Example: 500 has parent 400, which has parent 300; the first call adds 400 at -1 and the
        /// recursive call adds 300 at -2.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti(int idDoc, ref List<RecordNavigazioneDocumenti> documentiPrecedenti, int livelloLink)
		{
 			// IdDoc comes from the LEFT JOIN on lines pointing at the parent, that is, the
 			// parent's own parent, and Livello is one below LivelloLink. A parent yields one row
 			// per line pointing at idDoc and per grandparent, and each row triggers its own
 			// recursion, so an ancestor reached by several paths is added once per path.
 			string QRY = @"SELECT DISTINCT  @Livello - 1 As Livello, rl.IdDoc As IdDoc, 93 As TipoDocumento, 
                                            @Livello As LivelloLink, t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, 
                                            t.NumeroDocumento, t.DataRegistrazione As DataDocumento, td.Colore, td.Descrizione, 
                                            ItemName =  'OrdineProduzione'
                           FROM PRDDocTeste t
                           INNER JOIN PRDDocRighe r ON T.IdDoc = R.IdDoc
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           LEFT JOIN PRDDocRighe rl ON T.IdDoc = rl.IdDocFiglio
                           WHERE r.IdDocFiglio = @IdDoc";

            DataDB db = DataDBFactory.DBCreate();
			DataParameters p = new DataParameters();

			p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            p.Add(new DataParameter("Livello", DataType.Int, livelloLink));
            List<RecordNavigazioneDocumenti> lista = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);
			
			if (lista.Count() > 0)
			{
				documentiPrecedenti.AddRange(lista);
                foreach(RecordNavigazioneDocumenti doc in lista)
                {
                    LeggiDocumentiPrecedenti(doc.IdDocLink, ref documentiPrecedenti, livelloLink - 1);
                }
			}
            // Runs only on the call for this.Entity.IdDoc, whether or not parents were found, and
            // reads the parents of this.Entity.IdDoc.
            if (idDoc == this.Entity.IdDoc)
                documentiPrecedenti.AddRange(AggiungiDocumentoCorrentePerDocumentiPrecedenti(this.Entity.IdDoc, livelloLink));
            // The returned list is the same object passed in through ref.
            return documentiPrecedenti;
		}

        /// <summary>
        /// Work orders whose lines carry the order in IdDocFaseEXT, returned as children of the
        /// order at LivelloLink 1 with parent type fixed at 93. With no DISTINCT, a work order with
        /// several matching lines appears once per line.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiORLCicloMisto(int idDoc)
        {            
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            
            string QRY = @"SELECT @IdDoc As IdDoc, 93 As TipoDocumento, 0 As Livello, t.IdDoc As IdDocLink, 
                                  t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroDocumento, 
                                  t.DataDocumento,
                                  td.Colore, td.Descrizione, 1 As LivelloLink, ItemName = 'OrdineLavorazione'
                           FROM PASDocTeste t
                           INNER JOIN PASDocRighe r ON t.IdDoc = r.IdDoc 
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE r.IdDocFaseEXT = @IdDoc ";
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);        
        }

        /// <summary>
        /// Documents whose evasion detail lines reference idDoc, returned at LivelloLink 2 under
        /// idDoc with parent type 17. Colour and description always come from document type 12, not
        /// from the document's own type. DISTINCT leaves one row per document, since every selected
        /// column depends only on the header.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDDTRicevuto(int idDoc)
        {


            string QRY = @"SELECT DISTINCT @IdDoc As IdDoc, 17 As TipoDocumento, t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, 
                                           t.NumeroDocumento, t.DataDocumento, 
                                           td.Colore, td.Descrizione, 2 As LivelloLink,
                                           ItemName =  'DdtRicevuti'
                           FROM PASDocTeste t
                           INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                           INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                           INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 12
                           WHERE ra.IdDocumentoLink = @IdDoc";

            DataDB db = DataDBFactory.DBCreate();
            DataParameters p = new DataParameters();

            p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);
        }
        /// <summary>
        /// Root row taken from the order header at LivelloLink 0. IdDoc and TipoDocumento are not
        /// selected, so they keep their defaults. The list is empty if the header is missing or its
        /// type has no STDTipologieDocumento entry.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            
            string QRY = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, 
                                t.NumeroDocumento, t.DataRegistrazione As DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName = 'OrdineProduzione'
                           FROM PRDDocTeste t
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdDoc = @IdDoc ";
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);
        }

        /// <summary>
        /// Links each parent of idDoc to idDoc: the parent header becomes IdDoc/TipoDocumento at
        /// Livello -1, and idDoc is the node at LivelloLink 0 with type 93. Number, date and
        /// description come from idDoc itself (tl). One row is returned per parent line pointing at
        /// idDoc.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrentePerDocumentiPrecedenti(int idDoc, int livello)
        {
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            p.Add(new DataParameter("Livello", DataType.Int, livello));
            
            string QRY = @"SELECT   t.IdDoc As IdDoc, t.TipoDocumento As TipoDocumento, -1 As Livello,
                                    @IdDoc As IdDocLink, 93 As TipoDocumentoLink, 1 As IdRigaLink, 0 As LivelloLink,
                                    tl.NumeroDocumento, tl.DataRegistrazione As DataDocumento, td.Colore, td.Descrizione, 
                                    ItemName = 'OrdineProduzione'
                           FROM PRDDocTeste t
                           INNER JOIN PRDDocRighe r on t.IdDoc = r.IdDoc
                           INNER JOIN PRDDocTeste tl ON r.IdDocFiglio = tl.IdDoc
                           INNER JOIN STDTipologieDocumento td on tl.TipoDocumento = td.TipoDocumento
                           WHERE r.IdDocFiglio = @IdDoc ";

            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);
        }

        /// <summary>
        /// One row for the current order per line that has a child order, with IdRigaLink set to
        /// that line's id and LivelloLink 0. An order without such lines adds nothing.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrentePerDocumentiSuccessivi(int idDoc)
        {
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            string QRY = @"SELECT   t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, R.idRiga As IdRigaLink, 0 As LivelloLink,
                                    t.NumeroDocumento, t.DataRegistrazione As DataDocumento, td.Colore, td.Descrizione, 
                                    ItemName = 'OrdineProduzione'
                           FROM PRDDocTeste t
                           INNER JOIN PRDDocRighe r on t.IdDoc = r.IdDoc
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdDoc = @IdDoc AND r.IdDocFiglio <> 0";

            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);
        }


        /// <summary>
        /// Sets doc's parent to a child order read from the lines of doc.IdDocLink, with type 93.
        /// With no child, doc is left unchanged. With several children, only the first row returned
        /// is used, and the query has no ORDER BY.
        /// </summary>
        protected override void AggiungiLinkDocumenti(RecordNavigazioneDocumenti doc)
        {
            string QRY = @"SELECT DISTINCT 93 As TipoDocumentoLink, R.IdDocFiglio As IdDocLink
						   FROM PRDDocTeste t
						   INNER JOIN PRDDocRighe r ON T.IdDoc = R.IdDoc                                 
						   WHERE T.IdDoc = @IdDoc And R.IdDocFiglio <> 0";

            DataDB db = DataDBFactory.DBCreate();
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, doc.IdDocLink));
            List<RecordNavigazioneDocumenti> links = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);

            RecordNavigazioneDocumenti link = links.FirstOrDefault();

            if (link != null)
            {
                doc.TipoDocumento = link.TipoDocumentoLink;
                doc.IdDoc = link.IdDocLink;
            }

        }


        /// <summary>
        /// Recursive CTE over child orders. The anchor emits one row per line of idDoc with
        /// IdDocFiglio &gt; 0, at LivelloLink 1; the recursive part repeats this for every child
        /// found, one level higher. Example: 500 → 510 → 520 gives 500→510 at 1 and 510→520 at 2.
        /// The final select keeps only descendants whose header type is 93, uses DataInserimento as
        /// the date, and sorts by LivelloLink. SQL Server stops with an error beyond 1000 recursion
        /// levels.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessiviProduzione(int idDoc)
        {
            string QRY = @";WITH PrimoDocumento(IdDoc, TipoDocumento, Livello, TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
								 AS(
									 SELECT DISTINCT @IdDoc As IdDoc, 93 As TipoDocumento, 0 As Livello, 
                                        93 As TipoDocumentoLink, r.IdDocFiglio As IdDocumentoLink, r.IdRiga As IdRigaLink, 1                    
									 FROM PRDDocTeste t
									 INNER JOIN PRDDocRighe r ON T.IdDoc = R.IdDoc                                 
									 WHERE t.IdDoc = @IdDoc And IdDocFiglio > 0                   
		
									 UNION ALL

									 SELECT P.IdDocumentoLink As IdDoc, P.TipoDocumentoLink As TipoDocumento, P.LivelloLink As Livello, 
                                        93 As TipoDocumentoLink, r.IdDocFiglio As IdDocumentoLink, r.IdRiga As IdRigaLink, P.LivelloLink + 1                                    
									 FROM PRDDocTeste t
									 INNER JOIN PRDDocRighe r ON T.IdDoc = R.IdDoc    
									 INNER JOIN PrimoDocumento P ON t.IdDoc = P.IdDocumentoLink    
									 WHERE IdDocFiglio > 0                           
									 )

									SELECT P.IdDoc, P.TipoDocumento, P.Livello, 
                                        P.TipoDocumentoLink, P.IdDocumentoLink As IdDocLink, P.IdRigaLink, P.LivelloLink,
										td.Descrizione, ta.NumeroDocumento, ta.DataInserimento As DataDocumento, td.Colore, 'OrdineProduzione' As ItemName
									FROM PrimoDocumento p
									INNER JOIN STDTipologieDocumento td on TipoDocumentoLink = td.TipoDocumento
									INNER JOIN PRDDocTeste ta ON p.IdDocumentoLink = ta.IdDoc AND TipoDocumentoLink = ta.TipoDocumento 
									WHERE TipoDocumentoLink > 0
									ORDER BY LivelloLink ASC
									OPTION(MAXRECURSION 1000);";

            DataDB dc = DataDBFactory.DBCreate();
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            List<RecordNavigazioneDocumenti> documenti = dc.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);
            // Current-order rows are appended after the sorted descendants, so the returned list
            // is not ordered by level as a whole.
            documenti.AddRange(AggiungiDocumentoCorrentePerDocumentiSuccessivi(this.Entity.IdDoc));
            
            return documenti;
		}

        /// <summary>
        /// Collects phase-progress records hanging under the order rows and type-12 rows in
        /// documenti, staging their keys in a temporary table so the lookup needs two joined
        /// queries instead of one query per row.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiAvanzamentiFase(List<RecordNavigazioneDocumenti> documenti)
        {
            string QRY = string.Empty;
            DataDB db = DataDBFactory.DBCreate();

            // #AvanzamentiFase is a session temporary table, so any leftover copy on this
            // connection is dropped first. The single connection opened here is kept for the inserts and both readers,
            // so the table stays available until Close.
            db.Open();
            db.ExecuteCommand(@"IF OBJECT_ID('tempdb..#AvanzamentiFase') IS NOT NULL DROP TABLE #AvanzamentiFase");
            QRY = @"CREATE TABLE #AvanzamentiFase (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            db.ExecuteCommand(QRY);

            // Each row of type 93 or 12 becomes one key in the temporary table; a row present
            // twice in documenti is inserted twice.
            List<RecordNavigazioneDocumenti> timbrature = documenti.Where(a => a.TipoDocumentoLink == 93 || a.TipoDocumentoLink == 12).ToList();
            foreach (RecordNavigazioneDocumenti ordini in timbrature)
            {
                DataParameters p = new DataParameters();
                p.Add(new DataParameter("@IdDoc", DataType.Int, ordini.IdDocLink));
                p.Add(new DataParameter("@TipoDocumento", DataType.Int, ordini.TipoDocumentoLink));
                // Livello is the highest LivelloLink among those rows, the same for every insert,
                // so all progress rows land one level below it. Example: maximum 2 puts every
                // progress row at 3.
                p.Add(new DataParameter("@Livello", DataType.Int, documenti.Where(a => a.TipoDocumentoLink == 93 || a.TipoDocumentoLink == 12).Max(a => a.LivelloLink)));
                
                QRY = @"INSERT INTO #AvanzamentiFase(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                db.ExecuteCommand(QRY, p);
            }

            // Both readers must use db, the connection that created #AvanzamentiFase; another
            // connection could not see the table.
            List<RecordNavigazioneDocumenti> avanzamenti = LeggiTesteAvanzamentiFaseOP(db);
            avanzamenti.AddRange(LeggiTesteAvanzamentiFaseDDTRicevuto(db));

            // A progress record found through both an order and a type-12 document loses its copy
            // under the order (TipoDocumento 93). Iterating a snapshot allows removal. Once no
            // type-93 copy is left, Remove gets null and the list stays as it is.
            foreach (RecordNavigazioneDocumenti avanzamento in avanzamenti.ToList())
            {
                if (avanzamenti.Where(a => a.IdDocLink == avanzamento.IdDocLink).Count() > 1)
                {
                    RecordNavigazioneDocumenti ddt = avanzamenti.Where(a => a.IdDocLink == avanzamento.IdDocLink && a.TipoDocumento == 93).FirstOrDefault();
                    avanzamenti.Remove(ddt);
                }
            }

            db.Close();

            return avanzamenti;
        }


        /// <summary>
        /// Progress records (type 94) matched through IdDocLink to type-93 keys, placed under that
        /// order at the key's Livello plus one.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiTesteAvanzamentiFaseOP(DataDB db)
        {
            string QRY = @"SELECT IdDoc = d.IdDoc, 93 As TipoDocumento, Livello = d.Livello, t.IdFeedback As IdDocLink, 
                           94 As TipoDocumentoLink, 1 As IdRigaLink, '' AS NumeroDocumento, 
                           DataDocumento = DataReg,
                           td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                           ItemName = 'AvanzamentoFasi'                                                 
                           FROM PRDDocAvanzamentoFasi t
                           INNER JOIN STDTipologieDocumento td ON td.TipoDocumento = 94
                           INNER JOIN #AvanzamentiFase d ON t.IdDocLink = d.IdDoc
                           WHERE d.TipoDocumento = 93 ";
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY);
        }

        /// <summary>
        /// Progress records matched through IdDocDDTRicevutoLink to type-12 keys, placed under that
        /// document at the key's Livello plus one.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiTesteAvanzamentiFaseDDTRicevuto(DataDB db)
        {
            string QRY = @"SELECT IdDoc = d.IdDoc, 12 As TipoDocumento, Livello = d.Livello, t.IdFeedback As IdDocLink, 
                           94 As TipoDocumentoLink, 1 As IdRigaLink, '' AS NumeroDocumento, 
                           DataDocumento = DataReg,
                           td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                           ItemName = 'AvanzamentoFasi'                                                 
                           FROM PRDDocAvanzamentoFasi t
                           INNER JOIN STDTipologieDocumento td ON td.TipoDocumento = 94
                           INNER JOIN #AvanzamentiFase d ON t.IdDocDDTRicevutoLink = d.IdDoc
                           WHERE d.TipoDocumento = 12 ";
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY);
        }

        /// <summary>
        /// Customer orders linked to the topmost order through PRDDocLink are returned at
        /// LivelloLink -1 with no parent (IdDoc 0). For each type-96 row already in documenti, the
        /// customer orders reached through its PRDMPSDettaglioEvasione lines are added at
        /// LivelloLink -2. Needs at least one type-93 row, because Min throws on an empty sequence.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiImpegniCliente(List<RecordNavigazioneDocumenti> documenti)
        {
            List<RecordNavigazioneDocumenti> ordini = new List<RecordNavigazioneDocumenti>();

            int minLivelloLink = documenti.Where(a => a.TipoDocumentoLink == 93).Min(a => a.LivelloLink);
            // The topmost order is the first row, in list order, at the lowest type-93 level.
            int idOP = documenti.Where(a => a.LivelloLink == minLivelloLink).FirstOrDefault().IdDocLink;
            
            DataDB db = DataDBFactory.DBCreate();
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("@IdDoc", DataType.Int, idOP));
            string QRY = @"SELECT 0 As IdDoc, 0 As TipoDocumento, 0 As Livello, t.IdDoc As IdDocLink, 
	                              t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroDocumento,
	                              DataDocumento = t.DataDocumento,
	                              td.Colore, td.Descrizione, -1 As LivelloLink,
	                              ItemName = 'OrdiniCliente'                                                 
                            FROM PRDDocLink l
                            INNER JOIN ATTDocTeste t ON l.IdDocLink = t.IdDoc AND l.TipoLink = t.TipoDocumento 
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE l.IdDoc = @IdDoc";
            ordini.AddRange(db.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p));


            // DISTINCT is used here because one customer order can be referenced by several
            // evasion lines of the same row.
            foreach (RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == 96))
            {
                minLivelloLink = doc.LivelloLink;
                idOP = doc.IdDocLink;

                db = DataDBFactory.DBCreate();
                p = new DataParameters();
                p.Add(new DataParameter("@IdDoc", DataType.Int, idOP));
                QRY = @"SELECT DISTINCT 0 As IdDoc, 0 As TipoDocumento, 0 As Livello, t.IdDoc As IdDocLink, 
	                              t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroDocumento,
	                              DataDocumento = t.DataDocumento,
	                              td.Colore, td.Descrizione, -2 As LivelloLink,
	                              ItemName = 'OrdiniCliente'                                                 
                            FROM PRDMPSDettaglioEvasione DE
                            INNER JOIN ATTDocTeste t ON DE.IdDocumentoLink = t.IdDoc AND DE.TipoDocumentoLink = t.TipoDocumento 
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE DE.IdDoc = @IdDoc";
                ordini.AddRange(db.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p));
            }

            return ordini;

        }


        /// <summary>
        /// MPS documents linked to the topmost order through PRDDocLink, at LivelloLink -1. Each
        /// row takes a document referenced in the MPS evasion details as parent at Livello -2. An
        /// MPS with several referenced documents yields one row per document. An MPS without
        /// evasion lines yields nothing, because the join is inner.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiImpegniMPS(List<RecordNavigazioneDocumenti> documenti)
        {
            int minLivelloLink = documenti.Where(a => a.TipoDocumentoLink == 93).Min(a => a.LivelloLink);
            int idOP = documenti.Where(a => a.LivelloLink == minLivelloLink).FirstOrDefault().IdDocLink;

            DataDB db = DataDBFactory.DBCreate();
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("@IdDoc", DataType.Int, idOP));
            
            string QRY = @"SELECT DISTINCT de.IdDocumentoLink As IdDoc, de.TipoDocumentoLink As TipoDocumento, -2 As Livello, 
                                    t.IdMPS As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroMPS As NumeroDocumento, 
                                    DataDocumento = t.DataRegistrazione,
                                    td.Colore, td.Descrizione, -1 As LivelloLink,
                                    ItemName = 'MPS'                                                 
                            FROM PRDDocLink l
                            INNER JOIN PRDMPSTeste t ON l.IdDocLink = t.IdMPS AND l.TipoLink = t.TipoDocumento 
                            INNER JOIN PRDMPSDettaglioEvasione de ON t.IdMPS = de.IdDoc
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE l.IdDoc = @IdDoc";
                       
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(QRY, p);

        }

        /// <summary>
        /// Builds a new record with the listed properties copied, so AggiornaLinkImpegni can change
        /// the clone's parent without touching primoOP. IdRigaLink is not among them, so the clone
        /// keeps its default.
        /// </summary>
        private RecordNavigazioneDocumenti ClonaNodo(RecordNavigazioneDocumenti docCorrente)
        {
            return new RecordNavigazioneDocumenti()
            {
                IdDoc = docCorrente.IdDoc,
                IdDocLink = docCorrente.IdDocLink,
                TipoDocumento = docCorrente.TipoDocumento,
                TipoDocumentoLink = docCorrente.TipoDocumentoLink,
                ItemName = docCorrente.ItemName,
                Livello = docCorrente.Livello,
                LivelloLink = docCorrente.LivelloLink,
                NumeroDocumento = docCorrente.NumeroDocumento,
                DataDocumento = docCorrente.DataDocumento,
                Descrizione = docCorrente.Descrizione,
                Colore = docCorrente.Colore
            };

        }



    }
}
