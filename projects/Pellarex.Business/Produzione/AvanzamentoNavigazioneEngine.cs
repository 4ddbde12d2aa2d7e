/*
 * Builds the document-navigation list around one phase-progress feedback record, whose id is
 * Entity.IdDoc. Action sends "Read" to EseguiLettura and "ReadDocumentDetail" to the inherited
 * LeggiDettagliDocumenti. EseguiLettura starts with the upstream document heads and the current
 * record. Then, for each filter in Entity.Filtri that is checked, it appends work-order documents,
 * analytic movements or test reports. Each reader opens its own connection through DataDBFactory
 * and selects PRDDocAvanzamentoFasi rows by IdFeedback. The order of steps matters, because later
 * steps search the list built so far.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Produzione
{
    public class AvanzamentoNavigazioneEngine : DocumentoCommonNavigazioneDocEngine
    {
        /// <summary>
        /// Protected, so only derived engines construct it; itemName is passed straight to the base
        /// engine.
        /// </summary>
        protected AvanzamentoNavigazioneEngine(string itemName)
           : base(itemName)
        {
        }

        #region Private field/property
        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; the cast throws InvalidCastException
        /// if the engine was given any other entity type.
        /// </summary>
        protected new AvanzamentoNavigazioneEntity Entity
        {
            get
            {
                return (AvanzamentoNavigazioneEntity)this.mEntity;
            }
        }
        #endregion
        #region Action handler
        #region ExecuteAction
        /// <summary>
        /// Handles the two navigation actions here and passes every other action name to the base
        /// class unchanged.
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
        /// Builds the list from records at LivelloLink -1 (upstream heads), 0 (current record) and
        /// 1 (test reports), plus whatever the filtered readers add. Each filter is located by its
        /// display Text.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            var lListaDocumenti = new List<RecordNavigazioneDocumenti>();
            lListaDocumenti.AddRange(LeggiDocumentiPrecedenti());
            lListaDocumenti.AddRange(AggiungiDocumentoCorrente(Entity.IdDoc));
            
            // In this branch, rows at LivelloLink -1 and -2 for the received DDT and the work
            // order are added.
            if (Entity.Filtri.Where(a => a.Text == "Ordini Lavorazione").FirstOrDefault().IsChecked)
            {
                var lLavorazioni = LeggiDocumentiPrecedentiMRP();
                lListaDocumenti.AddRange(lLavorazioni);

                // The relinking runs only when the MRP readers returned something. It searches the
                // whole accumulated list in insertion order, so the first match for each type code
                // wins.
                if (lLavorazioni.Count > 0)
                {
                    var lFeedback = lListaDocumenti.Where(a => a.TipoDocumentoLink == 94).FirstOrDefault();
                    var lDocumentoProduzione = lListaDocumenti.Where(a => a.TipoDocumentoLink == 12).FirstOrDefault();
                    // Re-parents the current-record row (link type 94) under the first row whose
                    // link type is 12, by copying that row's IdDocLink and TipoDocumentoLink into
                    // its source fields.
                    lFeedback.IdDoc = lDocumentoProduzione.IdDocLink;
                    lFeedback.TipoDocumento = lDocumentoProduzione.TipoDocumentoLink;

                    var lOrdineLavorazione = lListaDocumenti.Where(a => a.TipoDocumentoLink == 93).FirstOrDefault();

                    // The first row with link type 93 moves from its query level down to -3, so it
                    // sits before the -2 and -1 levels.
                    if (lOrdineLavorazione != null)
                        lOrdineLavorazione.LivelloLink = -3;
                }
            }

            if (Entity.Filtri.Where(a => a.Text == "Movimentazione Analitica Extr").FirstOrDefault().IsChecked)
            {
                // Both analytic readers receive the list built so far, so they must run after the
                // document rows above have been added.
                lListaDocumenti.AddRange(LeggiMovimentiAnaliticiCommessa(lListaDocumenti));
                lListaDocumenti.AddRange(LeggiMovimentiAnaliticiCdC(lListaDocumenti));
            }

            if (Entity.Filtri.Where(a => a.Text == "Rapporti di Collaudo").FirstOrDefault().IsChecked && 
                LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                // The first row at LivelloLink 0 is normally the current-record row, whose
                // IdDocLink is the feedback id that the reports link to. When there is no such
                // row, no reports are read.
                var lRapportoPrincipale = lListaDocumenti.Where(a => a.LivelloLink == 0).FirstOrDefault();  

                if (lRapportoPrincipale != null)
                {
                    lListaDocumenti.AddRange(LeggiRapportiDiCollaudoSuccessivi(lRapportoPrincipale.IdDocLink));
                }
            }

            return lListaDocumenti;
        }

        /// <summary>
        /// Returns one row per phase-progress row of this feedback, joined to its PRDDocTeste head.
        /// The source is fixed at id 0 and type 93, at LivelloLink -1. If two progress rows point
        /// at the same head, that head appears twice.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            var lDataDB = DataDBFactory.DBCreate();
            var lParams = new DataParameters();
            lParams.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDoc));

            string lCommand = @"SELECT   0 As IdDoc, 93 As TipoDocumento, 0 As Livello, t.IdDoc As IdDocLink, 
		                            t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroDocumento, 
		                            DataDocumento = t.DataRegistrazione,
		                            td.Colore, td.Descrizione, -1 As LivelloLink,
		                            ItemName = 'OrdineProduzione'                                                 
                            FROM PRDDocAvanzamentoFasi a
                            INNER JOIN PRDDocTeste t ON a.IdDocLink = t.IdDoc
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE a.IdFeedback = @IdDoc";

            return lDataDB.ExecuteRead<List<RecordNavigazioneDocumenti>>(lCommand, lParams);
        }

        /// <summary>
        /// Returns the DDT rows followed by the work-order rows. An empty result skips the
        /// relinking in EseguiLettura.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedentiMRP()
        {
            var lNavigazioneDocumenti = new List<RecordNavigazioneDocumenti>();
            
            lNavigazioneDocumenti.AddRange(LeggiDDTRicevuto());
            lNavigazioneDocumenti.AddRange(LeggiOrdineLavorazione());

            return lNavigazioneDocumenti;
        }

        /// <summary>
        /// The inner join on IdDocDDTRicevutoLink drops progress rows that have no received DDT.
        /// The work-order link becomes the source id, with type 17.
        /// </summary>
        private List<RecordNavigazioneDocumenti> LeggiDDTRicevuto()
        {
            var lDataDB = DataDBFactory.DBCreate();
            var lParams = new DataParameters();
            lParams.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDoc));

            string lCommand = @"SELECT  t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 0 As Livello, a.IdDocOrdineLavorazioneLink As IdDoc, 
		                            17 As TipoDocumento, 1 As IdRigaLink, t.NumeroDocumento, 
		                            DataDocumento = t.DataRegistrazione,
		                            td.Colore, td.Descrizione, -1 As LivelloLink,
		                            ItemName = 'DdtRicevuti'                                                 
                            FROM PRDDocAvanzamentoFasi a
                            INNER JOIN PASDocTeste t ON a.IdDocDDTRicevutoLink = t.IdDoc
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE a.IdFeedback = @IdDoc";

            return lDataDB.ExecuteRead<List<RecordNavigazioneDocumenti>>(lCommand, lParams);
        }

        /// <summary>
        /// Targets the PASDocTeste head named by IdDocOrdineLavorazioneLink, one level further out
        /// (-2). The progress row's own IdDocLink becomes the source, with type 93.
        /// </summary>
        private List<RecordNavigazioneDocumenti> LeggiOrdineLavorazione()
        {
            var lDataDB = DataDBFactory.DBCreate();
            var lParams = new DataParameters();
            lParams.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDoc));

            string lCommand = @"SELECT   t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 0 As Livello, a.IdDocLink As IdDoc, 
		                            93 As TipoDocumento, 1 As IdRigaLink, t.NumeroDocumento, 
		                            DataDocumento = t.DataRegistrazione,
		                            td.Colore, td.Descrizione, -2 As LivelloLink,
		                            ItemName = 'OrdineLavorazione'                                                 
                            FROM PRDDocAvanzamentoFasi a
                            INNER JOIN PASDocTeste t ON a.IdDocOrdineLavorazioneLink = t.IdDoc
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE a.IdFeedback = @IdDoc";

            return lDataDB.ExecuteRead<List<RecordNavigazioneDocumenti>>(lCommand, lParams);
        }

        /// <summary>
        /// Represents the current feedback as the level-0 target, with type 94 and a blank number.
        /// It is dated from DataReg and hung under the progress row's IdDocLink as type 93. The
        /// description row is joined on the fixed type 94.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            var lParams = new DataParameters();
            lParams.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            string lCommand = @"SELECT t.IdFeedback As IdDocLink, 94 As TipoDocumentoLink, 1 As IdRigaLink, '' As NumeroDocumento, t.DataReg As DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName = 'AvanzamentoFasi', t.IdDocLink As IdDoc, 93 As TipoDocumento
                           FROM PRDDocAvanzamentoFasi t
                           INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 94
                           WHERE t.IdFeedback = @IdDoc ";
            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(lCommand, lParams);
        }

        /// <summary>
        /// The format arguments are literal constants, and only idFeedback is bound as a parameter.
        /// The method selects test reports that point at this feedback with link type 94, places
        /// them at LivelloLink 1, and also carries the report's IdRiga.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiRapportiDiCollaudoSuccessivi(int idFeedback)
        {
            var lDataDB = DataDBFactory.DBCreate();
            var lParams = new DataParameters();
            lParams.Add(new DataParameter("@IdFeedback", DataType.Int, idFeedback));

            string lCommand = string.Format(@"SELECT  a.IdRapporto As IdDocLink, 
		                                    {0} As TipoDocumentoLink, 1 As IdRigaLink, a.NumeroRapporto As NumeroDocumento, 
		                                    DataDocumento = a.DataRapporto, a.TipoDocumentoLink As TipoDocumento, a.IdDocLink As IdDoc, a.IdRigaLink As IdRiga,
		                                    td.Colore, td.Descrizione, 1 As LivelloLink,
		                                    ItemName = '{1}'                                                      
                                    FROM QLTRapportoCollaudoTesta a
                                    INNER JOIN STDTipologieDocumento td ON td.TipoDocumento = {2}
                                    WHERE a.IdDocLink = @IdFeedback AND a.TipoDocumentoLink = {3}",
                                    (short)75, "RapportoCollaudo", (short)75, (short)94);
            return lDataDB.ExecuteRead<List<RecordNavigazioneDocumenti>>(lCommand, lParams);
        }

        #endregion
        #endregion
    }
}
