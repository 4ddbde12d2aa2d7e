/*
 * Builds the navigation tree for a sales return. It walks back from the return to the documents
 * its rows link to, adds the return itself at level 0, and walks forward adding cross-cycle DDTs
 * received from customers on top of the base successors. Levels order the tree: ancestors get
 * negative levels, the return gets 0, and successors get the level the caller passes, raised by
 * one at each step. The head, row and evasion-detail table names come from the Entity and are put
 * into the SQL text before it runs. Each filter in Entity.Filtri is matched by its exact Text and
 * can drop or add one kind of document.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine per effettuare la navigazione del documento 
    /// </summary>
    public class DocumentoResoVenditeNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
    {
        #region Constructors

        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="DocumentoResoVenditeNavigazioneDocEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome dell'ITEM</param>
        protected DocumentoResoVenditeNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        ///  Ottiene l'entità
        /// </summary>
        protected DocumentoResoVenditeNavigazioneDocEntity Entity => (DocumentoResoVenditeNavigazioneDocEntity)mEntity;

        #endregion

        #region Methods

        /// <summary>
        /// Legge i documenti precedenti
        /// </summary>
        /// <returns>Elenco dei documenti precedenti</returns>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            var param = new DataParameters();
            param.Add(new DataParameter("TipoDocumento", DataType.Int, Entity.TipoDocumento));
            param.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));

            // Recursive CTE: the anchor takes the documents that the return's rows link to, at
            // level -1. Each recursive step follows those documents' evasion details one link
            // further back and lowers the level by one, so a directly linked document gets -1, the
            // one it was evaded from -2, and so on. In the recursive step, rows with TipoRiga 3
            // and links with IdDocumentoLink 0 end the walk, and MAXRECURSION 1000 caps its depth.
            // The final select maps each type code to the item name used to open it, keeps only
            // positive types, and sorts from the lowest level up.
            string sql = @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
										SELECT DISTINCT CAST(R.TipoLinkDoc AS INT), R.TestaLinkDoc, CAST(R.RigaLinkDoc AS INT), -1
										FROM TRADocumentiResoRighe R
										INNER JOIN STDTipologieDocumento S
											ON R.TipoLinkDoc = S.TipoDocumento
										INNER JOIN ATTDocTeste T
											ON R.TestaLinkDoc = T.IdDoc
										WHERE IdDocReso = @IdDoc    
                    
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
            // The placeholders are swapped as plain text, so the three Entity properties must hold
            // table names. {T} is used both in the recursion and in the final join.
            sql = sql.Replace("{T}", Entity.TabellaTeste);
            sql = sql.Replace("{R}", Entity.TabellaRighe);
            sql = sql.Replace("{DE}", Entity.TabellaDettaglioEvasione);

            List<RecordNavigazioneDocumenti> items = DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, param);

            // When the 'DDT Emessi' filter is off, every record of type
            // DocumentoAccompagnatorioVendita is removed, whatever its level.
            var filtro = Entity.Filtri.Where(a => a.Text == "DDT Emessi").FirstOrDefault();
            if (!(filtro.IsChecked))
            {
                // elimino il ddt emesso dall'elenco
                items.RemoveAll((RecordNavigazioneDocumenti a) => a.TipoDocumentoLink == (int)TipologiaDocumento.DocumentoAccompagnatorioVendita);
            }

            // The same rule applies to FatturaEmessa records under the 'Fatture Emesse' filter.
            filtro = Entity.Filtri.Where(a => a.Text == "Fatture Emesse").FirstOrDefault();
            if (!(filtro.IsChecked))
            {
                // elimino la fatture emessa dall'elenco
                items.RemoveAll((RecordNavigazioneDocumenti a) => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaEmessa);
            }

            // Aggiungo il documento in archivio per la navigazione
            items.AddRange(AggiungiDocumentoCorrente(Entity.IdDoc));

            // Aggiungo i permessi per aprire i documenti
            foreach (RecordNavigazioneDocumenti item in items)
            {
                // Links are added only after filtering, so removed records get none, while the
                // current document added just above gets them too.
                AggiungiLinkDocumenti(item);
            }
            return items;
        }

        /// <summary>
        /// Aggiungi il documento corrente nell'elenco dei documenti attuale
        /// </summary>
        /// <param name="idDoc">Id del documento.</param>
        /// <returns>I documenti con i nuovi documenti</returns>
        protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            var param = new DataParameters();
            param.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            // Returns one record per row of the return, skipping TipoRiga 3, each with type code
            // 102, level 0 and item name DocumentoReso. The LEFT JOIN keeps the rows even when no
            // type 102 exists in STDTipologieDocumento, in which case colour and description come
            // back null.
            string sql = @"SELECT t.IdDocReso As IdDocLink, 102 As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroRitiroMerci As NumeroDocumento, DataRitiro As DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                  ItemName = 'DocumentoReso'
                           FROM TRADocumentiResoTesta T
                           INNER JOIN TRADocumentiResoRighe R
	                          ON T.IdDocReso = R.IdDocReso
                           LEFT JOIN STDTipologieDocumento td ON td.TipoDocumento = 102
                           WHERE T.IdDocReso = @IdDoc AND R.TipoRiga <> 3";

            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, param);
        }

        /// <summary>
        /// Legge i documenti successivi
        /// </summary>
        /// <param name="idDoc">Id del documento</param>
        /// <param name="tipoDocumento">Tipo del documento</param>
        /// <param name="documentiSuccessivi">Documenti successivi</param>
        /// <param name="livelloLink">Livello del link</param>
        /// <returns>Elenco dei documenti successivi</returns>
        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // The base successors are read first and are the only records this method returns; the
            // cross-cycle documents found below reach the caller only through the
            // documentiSuccessivi list passed by ref.
            var records = base.LeggiDocumentiSuccessivi(idDoc, tipoDocumento, ref documentiSuccessivi, livelloLink);

            var filtro = Entity.Filtri.Where(a => a.Text == "DDT Ric. Cliente Ciclo Incrociato").FirstOrDefault();

            // The query runs only when the 'DDT Ric. Cliente Ciclo Incrociato' filter is checked
            // and the Vendite module is licensed.
            if (filtro.IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
            {
                // Finds received-from-customer documents whose evasion details point at the given
                // document id and type, leaving out rows with TipoRiga 3. The caller's level is
                // echoed back as LivelloLink on every record.
                string sql = @"SELECT DISTINCT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
                                    ItemName = 'DdtRicevutiDaCliente'
                           FROM PASDocTeste t
                           INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                           INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE TipoDocumentoLink > 0 AND ra.TipoDocumentoLink = @TipoDocumento
                                 AND ra.IdDocumentoLink = @IdDoc                                                                            
                                 AND r.TipoRiga <> 3 ";
                DataDB dataDB = DataDBFactory.DBCreate();

                // The document id, its type and the level are bound as integer parameters rather
                // than written into the SQL text.
                DataParameters collection = new DataParameters();
                collection.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
                collection.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
                collection.Add(new DataParameter("Livello", DataType.Int, livelloLink));

                // Keeps one record per level, type and document id, taking the first row, so only
                // that row's IdRigaLink survives. The '\0' separators keep keys apart: without
                // them level 1 with type 15 and level 11 with type 5 would both start with "115".
                var items = dataDB.ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, collection).GroupBy(a => $"{a.LivelloLink.ToString()}" +
                                                                                                                '\0' +
                                                                                                                $"{a.TipoDocumentoLink.ToString()}" +
                                                                                                                '\0' +
                                                                                                                $"{a.IdDocLink.ToString()}").Select(a => a.First()).ToList();

                if (items.Count() > 0)
                {
                    // Aggiungo i documenti e i relativi successivi
                    documentiSuccessivi.AddRange(items);
                    foreach (RecordNavigazioneDocumenti item in items)
                    {
                        AggiungiLinkDocumenti(item);
                        // The recursive call is virtual, so it comes back into this override. Each
                        // document found gets the base successors plus its own cross-cycle search
                        // one level deeper, and the recursion stops when a search finds nothing.
                        LeggiDocumentiSuccessivi(item.IdDocLink, (TipologiaDocumento)item.TipoDocumentoLink, ref documentiSuccessivi, livelloLink + 1);
                    }
                }
            }

            return records;
        }

        #endregion
    }
}
