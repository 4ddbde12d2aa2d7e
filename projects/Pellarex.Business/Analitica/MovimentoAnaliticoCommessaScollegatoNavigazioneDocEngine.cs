/*
 * Builds the document-navigation tree for an analytic job movement by gathering the documents
 * around it into one growing list. EseguiLettura first asks LeggiDocumentiPrecedenti for the
 * upstream documents. These are found through the movement's header table and, depending on
 * filters and licensed modules, can include a job estimate or a production-progress chain. When
 * the root upstream record is a job estimate, LeggiDocumentiSuccessivi walks the downstream
 * documents recursively. Later readers receive the list built so far, so accounting entries, due
 * dates, stock movements and analytic movements are looked up from what came before them, and
 * found documents are registered through AggiungiLinkDocumenti.
 */
using System;
using System.Linq;
using Pellarex.Enum;
using Pellarex.Common;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Data;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine generico per la navigazione documenti collegati a un movimento analitico
    /// </summary>
    public class MovimentoAnaliticoCommessaScollegatoNavigazioneDocEngine : MovimentoAnaliticoNavigazioneDocEngine
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        protected MovimentoAnaliticoCommessaScollegatoNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Oggetto entity della classe
        /// </summary>
        protected MovimentoAnaliticoCommessaNavigazioneDocEntity Entity
        {
            get
            {
                // The base entity is cast explicitly, so accessing Entity throws
                // InvalidCastException when mEntity holds another type; every filter and id read
                // below goes through it.
                return (MovimentoAnaliticoCommessaNavigazioneDocEntity)this.mEntity;
            }
        }

        /// <summary>
        /// Metodo generico di lettura delle informazioni dei documenti precedenti e successivi
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Upstream documents come first because the successor walk and every later reader work
            // from what is already in the list.
            List<RecordNavigazioneDocumenti> documentiPrecedenti = LeggiDocumentiPrecedenti();

            List<RecordNavigazioneDocumenti> lst = new List<RecordNavigazioneDocumenti>();
            lst.AddRange(documentiPrecedenti);

            List<RecordNavigazioneDocumenti> documentiSuccessivi = new List<RecordNavigazioneDocumenti>();
            
            // The root upstream record is the one at level -1; both the estimate branch and the
            // production branch of LeggiDocumentiPrecedenti can produce such records, and
            // FirstOrDefault keeps only the first.
            RecordNavigazioneDocumenti documentoPrecedente = lst.Where(a => a.LivelloLink == -1).FirstOrDefault();

            if (documentoPrecedente != null)
            {
                // Downstream documents are followed only from a job estimate, starting at level 0
                // so they sit below the estimate's -1; for any other root the list holds upstream
                // records only.
                if (documentoPrecedente.TipoDocumentoLink == (int)TipologiaDocumento.PreventivoCommessa)
                {
                    LeggiDocumentiSuccessivi(documentoPrecedente.IdDocLink, (TipologiaDocumento)documentoPrecedente.TipoDocumentoLink, ref documentiSuccessivi, 0);

                    lst.AddRange(documentiSuccessivi);
                }
            }

            // Accounting readers run only with the accounting module licensed; the
            // auto-invoice/split reader runs after LeggiPrimeNote so it receives the entries
            // already added, and due dates are read only when the second filter is checked.
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                lst.AddRange(LeggiPrimeNote(lst));
                lst.AddRange(LeggiPrimeNoteAutoFattSplit(lst));
                if (Entity.Filtri[1].IsChecked)
                    lst.AddRange(LeggiScadenze(lst));
            }

            // Stock movements need both the first filter and the warehouse module.
            if (Entity.Filtri[0].IsChecked && Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                lst.AddRange(LeggiMovimentiMagazzino(lst));
            }

            //leggo i movimenti analitici del tipo analisi per commessa
            lst.AddRange(LeggiMovimentiAnaliticiCommessa(lst));

            //leggo i movimenti analitici del tipo centro di costo/ricavo
            lst.AddRange(LeggiMovimentiAnaliticiCdC(lst));

            return lst;
        }

        
        /// <summary>
        /// Metodo generico di lettura delle informazioni dei documenti successivi da confrontare
        /// </summary>
        /// <param name="idDoc">Identificativo del documento di cui si vuole leggere i documenti a esso collegati</param>
        /// <param name="tipoDocumento">tipologia del documento cui si vuole leggere i documenti a esso collegati</param>
        /// <param name="documentiSuccessivi">lista di eventuali documenti a cui il documento in questione ha generato</param>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // Selects every document line whose evasion detail points at the given document and
            // type, skipping lines of TipoRiga 3; the join yields one row per matching line, so a
            // document linked by several lines comes back several times. ItemName maps the type
            // code to a form name and is NULL for codes not listed.
            string strSQL =
                        @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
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
                                            END
                        FROM ATTDocTeste t
                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                        WHERE TipoDocumentoLink > 0 AND ra.TipoDocumentoLink = @TipoDocumento
                                AND ra.IdDocumentoLink = @IdDoc                                                                            
                                AND r.TipoRiga <> 3 ";
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();
            // Livello is echoed as LivelloLink so each row carries the depth at which it was
            // found, e.g. 0 for direct children of the estimate, 1 for their children.
            dp.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            dp.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            dp.Add(new DataParameter("Livello", DataType.Int, livelloLink));

            List<RecordNavigazioneDocumenti> docSuccessivi = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(strSQL, dp);

            // An empty result ends this branch of the recursion; otherwise the rows are appended
            // to the shared list before descending.
            if (docSuccessivi.Count() > 0)
            {
                documentiSuccessivi.AddRange(docSuccessivi);

                foreach (RecordNavigazioneDocumenti docS in docSuccessivi)
                {
                    this.AggiungiLinkDocumenti(docS);
                    // Depth-first: each child is registered, then its own successors are read at
                    // livelloLink + 1 into the same list, so grandchildren follow the child they
                    // came from.
                    LeggiDocumentiSuccessivi(docS.IdDocLink, (TipologiaDocumento)docS.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1);
                }
            }

            // Returns the same list passed by ref, which the caller already holds.
            return documentiSuccessivi;
        }

        /// <summary>
        /// Metodo generico di lettura delle informazioni dei documenti precedenti da confrontare
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            DataParameters dp = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            dp.Add(new DataParameter("IdDoc", DataType.Int, this.Entity.IdDoc));

            // Finds which document generated this analytic movement; the table name varies by
            // entity, so it is spliced in through {T}, since a table name cannot be a SQL
            // parameter.
            string strSQL = "SELECT IdDoc, TipoDocumento FROM {T} WHERE IdMovCommessa = @IdDoc";

            strSQL = strSQL.Replace("{T}", Entity.TabellaTeste);

            db.ExecuteRead(dt, strSQL, dp);

            // Only the first row is examined; with no rows the method falls through to the links
            // of the current document alone.
            if (dt.Rows.Count > 0)
            {

                if (DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") == TipologiaDocumento.PreventivoCommessa)
                {
                    // The estimate is added only when the third filter is checked and the
                    // forecast-cost module is licensed; otherwise control leaves the if/else and
                    // the final return gives the current document's links.
                    if (this.Entity.Filtri[2].IsChecked && Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali))
                    {
                        dp = new DataParameters();
                        dp.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "IdDoc")));

                        // Builds one record for the job estimate with type 20 and LivelloLink -1,
                        // which EseguiLettura then treats as the root; DataDocumento is the
                        // registration date when an estimate row exists.
                        string sqlAddOn = @"SELECT IdDoc = 0, TipoDocumento = 0, Livello = 0, t.IdPreventivo As IdDocLink, 
                           20 As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroPreventivo AS NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdPreventivo IS NOT NULL THEN t.DataRegistrazione
                                               END,
                               td.Colore, td.Descrizione, -1 As LivelloLink,
                               ItemName =  CASE td.TipoDocumento 
                                                 WHEN 20 THEN 'PreventiviPerCommessa'                                                
                                            END
                               FROM ANAPreventiviCommessa t
                               INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 20
                               WHERE t.IdPreventivo = @IdDoc";

                        List<RecordNavigazioneDocumenti> docPrecedentiAddOn = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlAddOn, dp);
                        // The current document's own links are appended after the estimate, and
                        // every record in the combined list is registered.
                        docPrecedentiAddOn.AddRange(this.LeggiLinkDocumentoCorrente(this.Entity.IdDoc));

                        foreach (RecordNavigazioneDocumenti documento in docPrecedentiAddOn)
                        {
                            this.AggiungiLinkDocumenti(documento);
                        }

                        return docPrecedentiAddOn;
                    }
                }
                else if (DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") == TipologiaDocumento.AvanzamentoFeedBack)
                {
                    // The production branch is gated by the filter found by its Text rather than
                    // by index, and by the production module license.
                    if (this.Entity.Filtri.Where(a => a.Text == "Avanzamento Fasi/Ord. Prod.").FirstOrDefault().IsChecked && Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
                    {
                        dp = new DataParameters();
                        dp.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "IdDoc")));

                        // Recursive CTE: the anchor takes this feedback's progress rows as type 94
                        // at level -1 and keeps their production order (93) as the next key, or 0
                        // when there is none. The recursive part joins that key to PRDDocTeste and
                        // emits the order as type 93 at level -2, with key 0/0 for any further
                        // step. Sorting by level puts the order before the progress rows, and
                        // MAXRECURSION caps depth at 1000.
                        string sqlAddOn = @"WITH PrimoDocumento(TipoDocumento, IdDoc, IdRiga, TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink, NumeroDocumento, DataDocumento)
                                    AS(
                                        SELECT DISTINCT CASE WHEN IdDocLink = 0 THEN 0 ELSE 93 END AS TipoDocumento, CASE WHEN IdDocLink = 0 THEN 0 ELSE IdDocLink END AS IdDoc,
											CASE WHEN IdRigaLink = 0 THEN 0 ELSE IdRigaLink END AS IdRiga,
											 94 AS TipoDocumentoLink, IdFeedback AS IdDocumentoLink, 0 AS IdRigaLink, -1,
                                                        CAST ('' AS varchar(20)) AS NumeroDocumento, DataReg AS DataDocumento
                                        FROM PRDDocAvanzamentoFasi t                
                                        WHERE t.IdFeedback = @IdDoc                   
                                              
                                        UNION ALL
                                        SELECT 0 AS TipoDocumento, 0 AS IdDoc, 0 AS IdRiga, 93 as TipoDocumentoLink, t.IdDoc AS IdDocumentoLink, 0 AS IdRigaLink, P.LivelloLink - 1, t.NumeroDocumento, t.DataRegistrazione AS DataDocumento
                                        FROM PRDDocTeste t
                                        INNER JOIN PrimoDocumento P ON t.TipoDocumento = P.TipoDocumento                    
                                            AND t.IdDoc = P.IdDoc                                                                                                                                                                      
                                        )

                                        SELECT p.TipoDocumento, IdDoc, IdRiga,TipoDocumentoLink, IdDocumentoLink As IdDocLink, IdRigaLink, LivelloLink,
                                               td.Descrizione, p.NumeroDocumento, p.DataDocumento, td.Colore, 
                                               ItemName =  CASE td.TipoDocumento 
                                                            WHEN 93 THEN 'OrdineProduzione'    
                                                            WHEN 94 THEN 'AvanzamentoFasi'
                                                            END

                                        FROM PrimoDocumento p
                                        INNER JOIN STDTipologieDocumento td on TipoDocumentoLink = td.TipoDocumento
                                        WHERE TipoDocumentoLink > 0
                                        ORDER BY LivelloLink ASC
                                        OPTION(MAXRECURSION 1000)";

                        List<RecordNavigazioneDocumenti> docPrecedentiAddOn = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlAddOn, dp);
                        docPrecedentiAddOn.AddRange(this.LeggiLinkDocumentoCorrente(this.Entity.IdDoc));

                        // Records whose link type is AvanzamentoFeedBack are returned but not
                        // registered; the other records, such as the production order and the
                        // current document's links, go through AggiungiLinkDocumenti.
                        foreach (RecordNavigazioneDocumenti documento in docPrecedentiAddOn.Where(a => a.TipoDocumentoLink != (int)TipologiaDocumento.AvanzamentoFeedBack))
                        {
                            this.AggiungiLinkDocumenti(documento);
                        }

                        return docPrecedentiAddOn;
                    }
                }
                else
                    return LeggiLinkDocumentoCorrente(this.Entity.IdDoc);
            }
            return LeggiLinkDocumentoCorrente(this.Entity.IdDoc);
        }
    }
}
