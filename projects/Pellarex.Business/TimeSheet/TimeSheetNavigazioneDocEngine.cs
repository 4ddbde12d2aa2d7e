/*
 * Assembles the document navigation list for a timesheet. EseguiLettura takes the linked
 * predecessors from LeggiDocumentiPrecedenti and then, only when the first filter is checked and
 * the analytic job module is licensed, appends the job and cost-centre movements that the
 * inherited readers find for the list built so far. The predecessor read first looks for trips
 * referenced by the timesheet's hour rows. When there are some, it returns those trips followed by
 * the timesheet's own rows and passes each to AggiungiLinkDocumenti; otherwise it returns only the
 * timesheet rows from LeggiLinkDocumentoCorrente.
 */
using System;
using System.Collections.Generic;

//assemblies aggiunti
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Data;

namespace Pellarex.TimeSheet
{
   public class TimeSheetNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine

   {
      #region Constructors

      protected TimeSheetNavigazioneDocEngine(string itemName)
         : base(itemName)
      {
      }
      #endregion

      #region Entity Property
      protected TimeSheetNavigazioneDocEntity Entity
      {
         // A direct cast, so an mEntity of any other type throws InvalidCastException here instead
         // of yielding null.
         get { return (TimeSheetNavigazioneDocEntity)mEntity; }
      }

      #endregion

      #region AbstractDocumentNavigationEngine

      protected override List<RecordNavigazioneDocumenti> EseguiLettura()
      {
         List<RecordNavigazioneDocumenti> documenti = new List<RecordNavigazioneDocumenti>();

         //prendi precedenti
         List<RecordNavigazioneDocumenti> precedenti = LeggiDocumentiPrecedenti();
         documenti.AddRange(precedenti);

         // Filtri must hold at least one element; index 0 decides whether analytic movements are
         // added at all.
         if (Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.AnaliticaCommesse))
         {
            documenti.AddRange(LeggiMovimentiAnaliticiCommessa(documenti));
            // Runs after the job movements were appended, so the documenti passed here already
            // contains them as well as the predecessors.
            documenti.AddRange(LeggiMovimentiAnaliticiCdC(documenti));
         }
         return documenti;
      }

      protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
      {
         //prendi precedenti
         DataParameters parameters = new DataParameters();
         DataDB db = DataDBFactory.DBCreate();
         DataTable dt = new DataTable();

         //cerca link sul documento corrente
         parameters.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));
         // DISTINCT gives one row per trip referenced by an hour row; rows with IdTrasferta 0
         // carry no trip and are left out.
         string select = "SELECT Distinct IdTrasferta, TipoDocumento=72 FROM TSHTimeSheetRigheOre WHERE IdTimeSheet = @IdDoc and IdTrasferta <> 0";

         db.ExecuteRead(dt, select, parameters);

         // With no referenced trip, the list holds only the timesheet's own rows.
         if (dt.Rows.Count > 0)
         {
            if (DataTableHelper.GetField<TipologiaDocumento>(dt.Rows[0], "TipoDocumento") != 0)
            {
               // The CTE groups the timesheet's hour rows by IdTrasferta, so each trip appears
               // once, with row id 0 and level -1; the outer query joins the trip header on both
               // id and type, and ORDER BY keeps level -1 first.
               select =
               @";WITH PrimoDocumento(TipoDocumentoLink, IdDocumentoLink, IdRigaLink, LivelloLink)
                                    AS(
                                        SELECT CAST(72 AS int) AS TipoDocumentoLink, IdTrasferta AS IdDocumentoLink, 0 AS IdRigaLink, -1                    
                                        FROM TSHTimesheetTeste t
                                        INNER JOIN TSHTimesheetRigheOre r ON T.IdTimesheet = R.IdTimesheet
                                        WHERE t.IdTimesheet = @IdDoc                    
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
               // The trip header table name is put into the {t} slot as plain text.
               select = select.Replace("{t}", "TSHTrasferteTeste");
               List<RecordNavigazioneDocumenti> documentiPrecedenti = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(select, parameters);
               // The current timesheet's level 0 records follow the trips, one per row of the
               // entity's row table. Example: two trips and three such rows give five records,
               // with the trips first.
               documentiPrecedenti.AddRange(AggiungiDocumentoCorrente(Entity.IdDoc));

               foreach (RecordNavigazioneDocumenti link in documentiPrecedenti)
               {
                  // Every record, the current document included, goes to AggiungiLinkDocumenti
                  // before the list is returned.
                  AggiungiLinkDocumenti(link);
               }

               return documentiPrecedenti;
            }
            else
            {
               // Reached when the first row's TipoDocumento reads as zero; it falls back to the
               // timesheet's own rows.
               return LeggiLinkDocumentoCorrente(Entity.IdDoc);
            }
            
         }
         else
         {
            return LeggiLinkDocumentoCorrente(Entity.IdDoc);
         }
      }

      /// <summary>
      /// Reads the current timesheet as level 0 records. Because of the inner join there is one
      /// record per row of Entity.TabellaRighe, so a header with no rows gives an empty list;
      /// ItemName is always 'TimeSheet'.
      /// </summary>
      protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
      {
         DataParameters parameters = new DataParameters();

         //la precedenza passa dal documento all'evasione
         //PRECEDENZA e SUCCESSIVITA' non possono avere la stessa query, dato che i documenti navigabili sono diversi fra di loro
         //NORD
         //[t] e [r] hanno parte della query in comune                         
         parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
         string select =
         @"SELECT t.IdTimeSheet As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  'TimeSheet'
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdTimeSheet = R.IdTimeSheet
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdTimeSheet = @IdDoc ";

         // Table names are inserted into the SQL as text taken from the entity; only @IdDoc is
         // bound as a parameter.
         select = select.Replace("{T}", Entity.TabellaTeste);
         select = select.Replace("{R}", Entity.TabellaRighe);
         select = select.Replace("{DE}", Entity.TabellaDettaglioEvasione);

         DataDB db = DataDBFactory.DBCreate();
         return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(select, parameters);
      }

      /// <summary>
      /// Same read as AggiungiDocumentoCorrente, except that ItemName comes from a CASE:
      /// 'TimeSheet' for type 73 and NULL for any other type.
      /// </summary>
      protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
      {
         DataParameters parameters = new DataParameters();

         //la precedenza passa dal documento all'evasione
         //PRECEDENZA e SUCCESSIVITA' non possono avere la stessa query, dato che i documenti navigabili sono diversi fra di loro
         //[t] e [r] hanno parte della query in comune             
         parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
         string select =
         @"SELECT t.IdTimeSheet As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento AS NumeroDocumento, t.DataDocumento AS DataDocumento, 
                                    td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 73 THEN 'TimeSheet'
                                                END
                           FROM {T} t
                           INNER JOIN {R} r ON T.IdTimeSheet = R.IdTimeSheet
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdTimeSheet = @IdDoc ";

         select = select.Replace("{T}", Entity.TabellaTeste);
         select = select.Replace("{R}", Entity.TabellaRighe);

         DataDB db = DataDBFactory.DBCreate();
         return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(select, parameters);
      }

      #endregion
   }
}
