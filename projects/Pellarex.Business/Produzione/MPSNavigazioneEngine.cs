/*
 * Builds the document-navigation list for an MPS head, whose id is Entity.IdDoc. Action sends
 * "Read" to EseguiLettura. When "Ordini Cliente" is checked, EseguiLettura follows a recursive
 * query backwards through the fulfilment chains of the MPS lines. Otherwise it lists only the
 * MPS's own rows. In both cases the rows are copied through ConvertiLista. Production orders
 * linked to the MPS are appended after them, at LivelloLink 1, when "Ordini Produzione" is
 * checked.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Common;
using System.Linq;

namespace Pellarex.Produzione
{
    public class MPSNavigazioneEngine : DocumentoCommonNavigazioneDocEngine
    {
        /// <summary>
        /// Protected, so only derived engines construct it; itemName goes to the base engine.
        /// </summary>
        protected MPSNavigazioneEngine(string itemName)
           : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity; the cast throws if the engine holds another entity type.
        /// </summary>
        protected new MPSNavigazioneEntity Entity
        {
            get
            {
                return (MPSNavigazioneEntity)this.mEntity;
            }
        }
        #region Action handler
        #region ExecuteAction
        /// <summary>
        /// Only "Read" and "ReadDocumentDetail" are handled here; any other action name is resolved
        /// by the base class.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var lResult = new ResultEntity();

            switch (actionName)
            {
                case "Read":
                    var lNavigazioneDocumenti = EseguiLettura();
                    lResult.Data.Add("NavigazioneDocumenti", lNavigazioneDocumenti);
                    break;
                case "ReadDocumentDetail":
                    var lDettaglioDocumentoCorrente = LeggiDettagliDocumenti();
                    lResult.Data.Add("DettaglioDocumentoCorrente", lDettaglioDocumentoCorrente);
                    break;
                default:
                    lResult = base.Action(actionName);
                    break;
            }
            return lResult;
        }

        
        /// <summary>
        /// The two branches are exclusive. With "Ordini Cliente" checked, LeggiDocumentiPrecedenti
        /// already includes the current MPS rows, so AggiungiDocumentoCorrente is not called again
        /// in that case.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            var lListaDocumenti = new List<RecordNavigazioneDocumenti>();
            if (Entity.Filtri.Where(a => a.Text == "Ordini Cliente").FirstOrDefault().IsChecked)
            {
                var lOrdiniClienti = LeggiDocumentiPrecedenti();
                lListaDocumenti.AddRange(ConvertiLista(lOrdiniClienti));
            }
            else
            {
                lListaDocumenti.AddRange(ConvertiLista(AggiungiDocumentoCorrente(Entity.IdDoc)));
            }

            var lOrdiniProduzione = new List<RecordNavigazioneDocumenti>();

            if (Entity.Filtri.Where(a => a.Text == "Ordini Produzione").FirstOrDefault().IsChecked)
            {
                lOrdiniProduzione = LeggiOrdiniProduzione();
            }
            
            // lOrdiniProduzione stays empty when the filter is unchecked, so this adds nothing.
            lListaDocumenti.AddRange(lOrdiniProduzione);

            return lListaDocumenti;
        }

        /// <summary>
        /// Copies each record into a new instance, field by field. IdRigaLink is selected by both
        /// queries but is not copied, so the new records keep its default value.
        /// </summary>
        private List<RecordNavigazioneDocumenti> ConvertiLista(List<RecordNavigazioneDocumenti> documentiRiga)
        {
            var lLista = new List<RecordNavigazioneDocumenti>();

            foreach (var lDocumentoRiga in documentiRiga)
            {
                var lLinea = new RecordNavigazioneDocumenti();
                lLinea.IdDocLink = lDocumentoRiga.IdDocLink;
                lLinea.TipoDocumentoLink = lDocumentoRiga.TipoDocumentoLink;
                lLinea.LivelloLink = lDocumentoRiga.LivelloLink;
                lLinea.IdDoc = lDocumentoRiga.IdDoc;
                lLinea.TipoDocumento = lDocumentoRiga.TipoDocumento;
                lLinea.Livello = lDocumentoRiga.Livello;
                lLinea.Descrizione = lDocumentoRiga.Descrizione;
                lLinea.ItemName = lDocumentoRiga.ItemName;
                lLinea.Colore = lDocumentoRiga.Colore;
                lLinea.NumeroDocumento = lDocumentoRiga.NumeroDocumento;
                lLinea.DataDocumento = lDocumentoRiga.DataDocumento;
                lLista.Add(lLinea);
            }

            return lLista;
        }

        /// <summary>
        /// Walks the fulfilment chain backwards from the MPS. The anchor takes the distinct nonzero
        /// IdDocumentoLink of the MPS lines at level -1. Each recursive step matches a found
        /// document in ATTDocTeste by type, id and row, skips rows with TipoRiga 3, and follows
        /// that row's own link one level lower. For example, MPS → document A at -1 → A's source B
        /// at -2. The final select keeps positive types and sorts with the deepest level first.
        /// MAXRECURSION 1000 lifts the SQL Server default limit of 100 levels.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            var lParams = new DataParameters();
            lParams.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));

            string lCommand = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink, IdRigaLink, -1                    
                                        FROM PRDMPSTeste t
                                        INNER JOIN PRDMPSRighe r ON T.IdMPS = R.IdMPS
                                        INNER JOIN PRDMPSDettaglioEvasione ra ON R.IdMPS = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.IdMPS = @IdDoc                    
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
                                               td.Descrizione, ta.NumeroDocumento, ta.DataDocumento, td.Colore, 
                                               ItemName =  'OrdiniCliente'
                                        FROM PrimoDocumento p
                                        INNER JOIN STDTipologieDocumento td on TipoDocumentoLink = td.TipoDocumento
                                        INNER JOIN ATTDocTeste ta ON p.IdDocumentoLink = ta.IdDoc AND TipoDocumentoLink = ta.TipoDocumento 
                                        WHERE TipoDocumentoLink > 0
                                        ORDER BY LivelloLink ASC
                                        OPTION(MAXRECURSION 1000)";

            var lResults = DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(lCommand, lParams);
            // The current MPS rows are appended after the chain, and every record, including
            // these, is then passed to the inherited AggiungiLinkDocumenti.
            lResults.AddRange(AggiungiDocumentoCorrente(Entity.IdDoc));
            foreach (var lRecord in lResults)
            {
                AggiungiLinkDocumenti(lRecord);
            }

            return lResults;
        }

        /// <summary>
        /// Finds PRDDocLink rows of link type 96 that point at this MPS, together with their
        /// production heads. It keeps only heads whose CodArt appears on an MPS line, so a head
        /// matching two lines yields two rows. The MPS itself is the source, with type 96, and
        /// these rows are not passed through ConvertiLista.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOrdiniProduzione()
        {
            var lDataDB = DataDBFactory.DBCreate();
            var lParams = new DataParameters();
            lParams.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDoc));

            string lCommand = @"SELECT   @IdDoc As IdDoc, 96 As TipoDocumento, 0 As Livello, TDE.IdDoc As IdDocLink, 
                                 t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroDocumento, 
                                 DataDocumento = t.DataRegistrazione,
                                 td.Colore, td.Descrizione, 1 As LivelloLink,
                                 ItemName = 'OrdineProduzione'                                                 
                            FROM PRDDocLink TDE
                             INNER JOIN PRDDocTeste T ON TDE.IdDoc = T.IdDoc
                             INNER JOIN STDTipologieDocumento TD ON T.TipoDocumento =  TD.TipoDocumento
                             INNER JOIN PRDMPSRighe MPSR ON TDE.IdDocLink =  MPSR.IdMPS AND T.CodArt = MPSR.CodArt
                             WHERE TDE.IdDocLink = @IdDoc AND TDE.TipoLink = 96";

            return lDataDB.ExecuteRead<List<RecordNavigazioneDocumenti>>(lCommand, lParams);
        }

        /// <summary>
        /// Returns one level-0 row per MPS line, because of the inner join on PRDMPSRighe. An MPS
        /// with three lines gives three rows that differ only in IdRigaLink, and an MPS with no
        /// lines gives none.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            var lParams = new DataParameters();
            lParams.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            string lCommand = @"SELECT t.IdMPS As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroMPS As NumeroDocumento, t.DataRegistrazione As DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName = 'MPS'
                           FROM PRDMPSTeste t
                           INNER JOIN PRDMPSRighe r ON t.IdMPS = r.IdMPS
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdMPS = @IdDoc ";

            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(lCommand, lParams);
        }
        #endregion
        #endregion
    }
}
