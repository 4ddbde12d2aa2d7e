/*
 * Builds the document-navigation list for an expense note. LeggiDocumentiPrecedenti finds the
 * trips linked from the note's lines and lists each one at level -1, followed by the note's own
 * lines at level 0. If no line is linked, only the note itself is read. When the first filter is
 * checked and the Cantieri module is licensed, EseguiLettura then appends analytic movements by
 * job and by cost centre.
 */
using System.Collections.Generic;
using System.Data;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.TimeSheet
{
	public class NoteSpeseNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
	{
        #region Costruttori

        protected NoteSpeseNavigazioneDocEngine(string itemName) : base(itemName)
		{
		}

		#endregion

		#region Proprietà

		protected NoteSpeseNavigazioneDocEntity Entity => (NoteSpeseNavigazioneDocEntity)mEntity;

        #endregion

        #region Operazioni sui dati

        /// <summary>
        /// The job movements are added to records before the cost-centre call.
        /// LeggiMovimentiAnaliticiCdC therefore receives the linked documents plus any job
        /// movements already found.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            List<RecordNavigazioneDocumenti> records = new List<RecordNavigazioneDocumenti>();
            var recordDoc = LeggiDocumentiPrecedenti();

            records.AddRange(recordDoc);
            if (Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(Enum.ModuliGestionali.Cantieri))
            {
                records.AddRange(LeggiMovimentiAnaliticiCommessa(records));
                records.AddRange(LeggiMovimentiAnaliticiCdC(records));
            }

            return records;
        }

        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            DataParameters parameters = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();

            parameters.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));

            // Lists each distinct trip id used on the note's lines. Lines with IdTrasferta 0 are
            // not linked to a trip and are skipped. Every row carries the literal type 71.
            string selectTrasferta =
@"SELECT Distinct IdTrasferta, TipoDocumento=71 FROM TSHNotaSpeseRighe WHERE IdNotaSpese = @IdDoc and IdTrasferta <> 0";

            db.ExecuteRead(tabella, selectTrasferta, parameters);

            // With no linked trip, the method falls back to listing only the current note.
            if (tabella.Rows.Count > 0)
            {
                // Only the first row's TipoDocumento is read. It is the literal from the query
                // above, so this branch depends on how that constant maps to the enum, not on
                // stored data.
                if (DataTableHelper.GetField<Enum.TipologiaDocumento>(tabella.Rows[0], "TipoDocumento") != Enum.TipologiaDocumento.NonGestito)
                {
                    // The leading semicolon ends any preceding statement, which T-SQL requires
                    // before a WITH. PrimoDocumento yields one row per distinct trip, typed 72,
                    // with row 0 and level -1. Each row is joined to its trip header on
                    // IdTrasferta and type, and to the type table for description and colour.
                    // Types 71 and 72 map to 'NoteSpese' and 'Trasferte'.
                    string scriptCTE =

                                    @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT CAST(72 AS int) AS TipoDocumentoLink, IdTrasferta AS IdDocumentoLink, 0 AS IdRigaLink, -1                    
                                        FROM TSHNotaSpeseTeste t
                                        INNER JOIN TSHNotaSpeseRighe r ON T.IdNotaSpese = R.IdNotaSpese
                                        WHERE t.IdNotaSpese = @IdDoc                    
                                        AND IdTrasferta <> 0
                                        GROUP BY IdTrasferta
                                        )

                                        SELECT TipoDocumentoLink, IdDocumentoLink As IdDocLink, IdRigaLink, LivelloLink,
                                               td.Descrizione, ta.NumeroDocumento, ta.DataDocumento, td.Colore, 
                                               ItemName =  CASE td.TipoDocumento 
                                                                WHEN 71 THEN 'NoteSpese'
                                                                WHEN 72 THEN 'Trasferte'
                                                                WHEN 72 THEN 'TimeSheet'
                                                            END


                                        FROM PrimoDocumento p
                                        INNER JOIN STDTipologieDocumento td on TipoDocumentoLink = td.TipoDocumento
                                        INNER JOIN {t} ta ON p.IdDocumentoLink = ta.IdTrasferta AND TipoDocumentoLink = ta.TipoDocumento 
                                        WHERE TipoDocumentoLink > 0
                                        ORDER BY LivelloLink ASC
                                        OPTION(MAXRECURSION 1000)";

                    // The {t} placeholder becomes the trip header table, TSHTrasferteTeste.
                    string scriptRigheOrdineVenditaTemp = scriptCTE.Replace("{t}", "TSHTrasferteTeste");

                    var retVal = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(scriptRigheOrdineVenditaTemp, parameters);

                    // The current note's lines are appended after the trips, so a note with two
                    // linked trips and three lines yields two level -1 rows followed by three
                    // level 0 rows.
                    retVal.AddRange(AggiungiDocumentoCorrente(Entity.IdDoc));
                    foreach (var rec in retVal)
                    {
                        // Each record, trip or note line, is passed to AggiungiLinkDocumenti after
                        // the list is complete.
                        AggiungiLinkDocumenti(rec);
                    }

                    return retVal;
                }

                else
                {
                    return LeggiLinkDocumentoCorrente(Entity.IdDoc);
                }
            }
            else
            {
                return LeggiLinkDocumentoCorrente(Entity.IdDoc);
            }
        }

        /// <summary>
        /// Returns one row per line of the note, each with the note's id, number and date, and with
        /// its own IdRiga, at level 0 and with ItemName fixed to 'NoteSpese'. A note with no lines
        /// returns nothing, because of the inner join on the line table.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            string script =
@"SELECT t.IdNotaSpese As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  'NoteSpese'
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdNotaSpese = R.IdNotaSpese
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdNotaSpese = @IdDoc ";

            // The header and line table names come from the entity, so the same script reads
            // whichever tables it names.
            script = script.Replace("{T}", Entity.TabellaTeste);
            script = script.Replace("{R}", Entity.TabellaRighe);
            script = script.Replace("{DE}", Entity.TabellaDettaglioEvasione);

            DataDB db = DataDBFactory.DBCreate();

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(script, parameters);
        }

        /// <summary>
        /// Used when no trip is linked. It reads the same per-line rows as
        /// AggiungiDocumentoCorrente, but ItemName comes from a CASE that names only type 71. For
        /// any other type the CASE has no ELSE, so ItemName is NULL. The caller returns these rows
        /// directly, without calling AggiungiLinkDocumenti.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
        {
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            string script =
@"SELECT t.IdNotaSpese As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento AS NumeroDocumento, t.DataDocumento AS DataDocumento, 
                                    td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 71 THEN 'NoteSpese'
                                                END
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdNotaSpese = R.IdNotaSpese
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdNotaSpese = @IdDoc ";

            script = script.Replace("{T}", Entity.TabellaTeste);
            script = script.Replace("{R}", Entity.TabellaRighe);

            DataDB db = DataDBFactory.DBCreate();

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(script, parameters);
        }
        #endregion
    }
}
