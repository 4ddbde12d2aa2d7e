/*
 * Collects the documents linked to the document behind a prima nota, for document navigation.
 * EseguiLettura starts from the predecessors that the base engine reads at negative levels. It
 * takes the nearest one (level -1, or -2 when the level -1 record has type code 21) and walks
 * forward from it through the evasion-detail tables with the recursive LeggiDocumentiSuccessivi.
 * Then it appends split/auto-invoice prime note, closing prime note and packing lists.
 * LeggiMovimentiMagazzino loads the selected documents into a session temp table and reads
 * warehouse movement heads from it on the same connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class PrimaNotaDocumentoNavigazioneDocEngine : PrimaNotaNavigazioneDocEngine
    {
        /// <summary>
        /// Protected, so only derived engines create instances; the item name is handed unchanged
        /// to the base engine.
        /// </summary>
        protected PrimaNotaDocumentoNavigazioneDocEngine(String itemName) : base(itemName) { }

        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; the cast throws InvalidCastException
        /// if the engine was given a different entity type.
        /// </summary>
        protected new PrimaNotaDocumentoNavigazioneDocEntity Entity
        {
            get
            {
                return (PrimaNotaDocumentoNavigazioneDocEntity)mEntity;
            }
        }

        /// <summary>
        /// The result keeps this order: predecessors, then successors, then the extra readers. Two
        /// of the extras receive the list built so far, so appending them earlier would hide linked
        /// records from them.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Predecessors are read starting at level -1, so they carry negative levels, which the
            // level filters below depend on.
            List<RecordNavigazioneDocumenti> documentiPrecedenti = LeggiDocumentiPrecedenti(Entity.IdDoc, -1);

            List<RecordNavigazioneDocumenti> documentiSuccessivi = new List<RecordNavigazioneDocumenti>();
            // Copies the predecessors so the returned list starts with them; successors are
            // gathered separately into solaLetturaDoc.
            documentiSuccessivi.AddRange(documentiPrecedenti);
            List<RecordNavigazioneDocumenti> solaLetturaDoc = new List<RecordNavigazioneDocumenti>();

            // The nearest predecessor is the root of the forward walk; with no level -1 record no
            // successors are read and only predecessors plus the extras are returned.
            RecordNavigazioneDocumenti primoLivelloDocumento = documentiSuccessivi.Where(a => a.LivelloLink == -1).FirstOrDefault();
            if (primoLivelloDocumento != null)
            {
                // For type code 21 the walk starts one level further back, at -2; if no level -2
                // record exists, no successors are read.
                if (primoLivelloDocumento.TipoDocumentoLink == 21)
                {
                    primoLivelloDocumento = documentiSuccessivi.Where(a => a.LivelloLink == -2).FirstOrDefault();
                    if (primoLivelloDocumento != null)
                    {
                        // Successors are numbered from level 0 upward, starting from the chosen
                        // predecessor.
                        LeggiDocumentiSuccessivi(primoLivelloDocumento.IdDocLink, (TipologiaDocumento)primoLivelloDocumento.TipoDocumentoLink, ref solaLetturaDoc, 0);
                        documentiSuccessivi.AddRange(solaLetturaDoc);
                    }

                } else
                {
                    LeggiDocumentiSuccessivi(primoLivelloDocumento.IdDocLink, (TipologiaDocumento)primoLivelloDocumento.TipoDocumentoLink, ref solaLetturaDoc, 0);
                    documentiSuccessivi.AddRange(solaLetturaDoc);
                }
            }
            
            // Receives predecessors and successors so far, so split/auto-invoice prime note are
            // found for any of them.
            documentiSuccessivi.AddRange(LeggiPrimeNoteAutoFattSplit(documentiSuccessivi));
            documentiSuccessivi.AddRange(LeggiPNChiusura((int)Entity.TipoDocumento, Entity.IdDoc, 1));
            // Runs last so it also sees the prime note records added just above.
            documentiSuccessivi.AddRange(LeggiPackingListDaDdtEmessoFatturaEFornitori(documentiSuccessivi, true));

            return documentiSuccessivi;
        }

        /// <summary>
        /// Only type codes 3, 7, 4, 5, 6, 12, 15, 13 and 14 enter the temp table; by the CASE in
        /// LeggiDocumentiSuccessivi these are the issued and received DDTs, invoices, credit notes
        /// and fiscal receipts, while the provisional codes such as 54 or 63 are left out.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiMovimentiMagazzino(List<RecordNavigazioneDocumenti> documenti)
        {
            String query = String.Empty;

            // A #table lives only in its own SQL Server session, so creation, inserts and the
            // final read must share this one open connection.
            DataDB database = DataDBFactory.DBCreate();
            database.Open();

            //CREO TABELLA TEMPORANEA E INSERISCO TUTTI I DOCUMENTI CHE STO CERCANDO

            query = "CREATE TABLE #MovimentiMagazzino (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            database.ExecuteCommand(query);
            // One parameterised INSERT per matching document; if none match, the table stays empty
            // and the read runs on an empty set.
            foreach (RecordNavigazioneDocumenti documento in documenti.Where(a => a.TipoDocumentoLink == 3 || a.TipoDocumentoLink == 7 || a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 5 || a.TipoDocumentoLink == 6 ||
                                                                                   a.TipoDocumentoLink == 12 || a.TipoDocumentoLink == 15 || a.TipoDocumentoLink == 13 || a.TipoDocumentoLink == 14).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, (Object)documento.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (Object)documento.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, (Object)documento.LivelloLink));
                query = "INSERT INTO #MovimentiMagazzino(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                database.ExecuteCommand(query, parameters);
            }

            // The reader gets the same connection that holds the temp table, and the connection is
            // closed only after it returns.
            List<RecordNavigazioneDocumenti> righeMovimentiMagazzino = LeggiTesteMovimentiMagazzino(database);
            database.Close();

            return righeMovimentiMagazzino;
        }

        /// <summary>
        /// Depth-first recursion: each call finds documents whose evasion detail rows point to
        /// idDoc/tipoDocumento, adds them to the shared ref list, then recurses on each with
        /// livelloLink + 1. It returns the same list it was given.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(Int32 idDoc, TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
        {
            // {T}, {R} and {DE} are placeholders for the head, row and evasion-detail tables of
            // the document's family; rows with TipoRiga 3 are excluded, and type codes missing
            // from the CASE give a NULL ItemName.
            String query = @"SELECT t.IdDoc As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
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

            DataDB database = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, (Object)idDoc));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, (Object)tipoDocumento));
            parameters.Add(new DataParameter("Livello", DataType.Int, (Object)livelloLink));

            // The family of the starting document picks the table prefix: ATT for the active
            // cycle, PAS for the passive cycle, PRD for production.
            switch (UtilityGestionale.TipoFamiglia(tipoDocumento))
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    query = query.Replace("{T}", "ATTDocTeste");
                    query = query.Replace("{R}", "ATTDocRighe");
                    query = query.Replace("{DE}", "ATTDocDettaglioEvasione");
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    query = query.Replace("{T}", "PASDocTeste");
                    query = query.Replace("{R}", "PASDocRighe");
                    query = query.Replace("{DE}", "PASDocDettaglioEvasione");
                    break;
                case TipoFamigliaDocumento.Produzione:
                    query = query.Replace("{T}", "PRDDocTeste");
                    query = query.Replace("{R}", "PRDDocRighe");
                    query = query.Replace("{DE}", "PRDDocDettaglioEvasione");
                    break;
            }

            // Several rows of one document yield duplicate records, so the first one per
            // level/type/id is kept. The "\0" separator keeps keys distinct: level 1, type 12, id
            // 3 and level 11, type 2, id 3 would both give "1123" without it.
            List<RecordNavigazioneDocumenti> documenti = database.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parameters)
                                                                  .GroupBy(a => a.LivelloLink + "\0" + a.TipoDocumentoLink + "\0" + a.IdDocLink)
                                                                  .Select(a => a.First())
                                                                  .ToList();

            // Recursion stops at a document with no successors.
            if (documenti.Count() > 0)
            {
                documentiSuccessivi.AddRange(documenti);

                foreach (RecordNavigazioneDocumenti documento in documenti)
                {
                    // Each document goes to the inherited AggiungiLinkDocumenti before its own
                    // successors are read.
                    AggiungiLinkDocumenti(documento);
                    // Example: a DDT found from the root gets level 0, and an invoice that evades
                    // that DDT is then read at level 1.
                    LeggiDocumentiSuccessivi(documento.IdDocLink, (TipologiaDocumento)documento.TipoDocumentoLink, ref documentiSuccessivi, (livelloLink + 1));
                }
            }

            return documentiSuccessivi;
        }
    }
}
