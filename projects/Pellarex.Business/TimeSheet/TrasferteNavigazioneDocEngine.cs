/*
 * Assembles the document navigation list for a trip. The trip's own header is read as the
 * predecessor entry, and LeggiDocumentiSuccessivi then adds, at level 1, the TSHNotaSpese and
 * TSHTimesheet lines that reference the trip. When the first filter is checked and the analytic
 * job module is licensed, job and cost-centre movements are appended. Each of these readers opens
 * one connection, stages the keys of the collected documents in its own # table and joins that
 * table against the movement, timesheet header and hour-row tables. Every successor record is also
 * passed to AggiungiLinkDocumenti.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

using System.Data;

namespace Pellarex.TimeSheet
{
   public class TrasferteNavigazioneDocEngine : DocumentoCommonNavigazioneDocEngine
   {
      #region Constructors

      protected TrasferteNavigazioneDocEngine(string itemName)
         : base(itemName)
      {
      }
      #endregion

      #region Entity Property
      protected TrasferteNavigazioneDocEntity Entity
      {
         // A direct cast, so an mEntity of another type throws InvalidCastException.
         get { return (TrasferteNavigazioneDocEntity)mEntity; }
      }

      #endregion

      #region AbstractDocumentNavigationEngine

      protected override List<RecordNavigazioneDocumenti> EseguiLettura()
      {
         List<RecordNavigazioneDocumenti> documenti = new List<RecordNavigazioneDocumenti>();

         //prendi precedenti
         List<RecordNavigazioneDocumenti> precedenti = LeggiDocumentiPrecedenti();
         documenti.AddRange(precedenti);

         //prendi seguenti
         List<RecordNavigazioneDocumenti> seguenti = new List<RecordNavigazioneDocumenti>();
         // seguenti is filled through the ref parameter, so the returned reference is not needed;
         // level 1 places these records one step below the trip, which is read at level 0.
         LeggiDocumentiSuccessivi(Entity.IdDoc , Entity.TipoDocumento, ref seguenti, 1);
         documenti.AddRange(seguenti);

         // Filtri must hold at least one element; the analytic reads run only when the first one
         // is checked and the module is licensed.
         if (Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.AnaliticaCommesse))
         {
            documenti.AddRange(LeggiMovimentiAnaliticiCommessa(documenti));
            // Receives documenti after the job movements were added, so those rows are staged for
            // the cost-centre read too, unless their TipoDocumentoLink is 20.
            documenti.AddRange(LeggiMovimentiAnaliticiCdC(documenti));
         }

         return documenti;
      }

      /// <summary>
      /// Returns only the trip's own header record from LeggiLinkDocumentoCorrente; no earlier
      /// documents are searched.
      /// </summary>
      protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
      {
         //prendi precedenti
         DataParameters parameters = new DataParameters();
         DataDB db = DataDBFactory.DBCreate();
         DataTable dt = new DataTable();

         //cerca link sul documento corrente
         parameters.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDoc));

         List<RecordNavigazioneDocumenti> documentiPrecedenti = new List<RecordNavigazioneDocumenti>();            
         documentiPrecedenti.AddRange( LeggiLinkDocumentoCorrente(Entity.IdDoc));
         return documentiPrecedenti;
      }
      
      /// <summary>
      /// Appends to documentiSuccessivi and returns that same list. An empty read leaves the list
      /// unchanged and makes no AggiungiLinkDocumenti calls.
      /// </summary>
      protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi(int idDoc, Pellarex.Enum.TipologiaDocumento tipoDocumento, ref List<RecordNavigazioneDocumenti> documentiSuccessivi, int livelloLink)
      {
         DataParameters parameters = new DataParameters();

         // UNION ALL of two branches, TSHNotaSpese and TSHTimesheet, each giving one record per
         // line whose IdTrasferta equals @IdDoc, all tagged with the caller's level. Example: a
         // trip with two note lines and three hour lines yields five records at level 1.
         string select =
         @"SELECT t.IdNotaSpese As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
                                    ItemName =  'NoteSpese'
                           FROM TSHNotaSpeseTeste t
                           INNER JOIN TSHNotaSpeseRighe r ON T.IdNotaSpese = R.IdNotaSpese
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE IdTrasferta > 0 
                           AND r.IdTrasferta = @IdDoc                                                                            
						   UNION ALL 
                    	SELECT t.IdTimesheet As IdDocLink, t.TipoDocumento As TipoDocumentoLink, r.IdRiga As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, @Livello As LivelloLink,
                                    ItemName =  'TimeSheet'
                           FROM TSHTimesheetTeste t
                           INNER JOIN TSHTimesheetRigheOre r ON T.IdTimesheet = R.IdTimesheet
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE IdTrasferta > 0 
                           AND r.IdTrasferta = @IdDoc";

         DataDB db = DataDBFactory.DBCreate();
         parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
         parameters.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
         parameters.Add(new DataParameter("Livello", DataType.Int, livelloLink));

         List<RecordNavigazioneDocumenti> documentiJoin = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(select, parameters);
         if (documentiJoin.Count() > 0)
         {
            documentiSuccessivi.AddRange(documentiJoin);

            foreach (RecordNavigazioneDocumenti link in documentiJoin)
            {
               // Only the records just read are passed on; entries already in documentiSuccessivi
               // are not visited again.
               AggiungiLinkDocumenti(link);
            }
         }

         return documentiSuccessivi;
      }

      /// <summary>
      /// Reads the trip header alone, with row id 0 and level 0. There is no row join, so it gives
      /// one record per matching header row.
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
         @"SELECT t.IdTrasferta As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  'Trasferte'
                           FROM {T} t
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdTrasferta = @IdDoc ";

         select = select.Replace("{T}", Entity.TabellaTeste);
         select = select.Replace("{R}", Entity.TabellaRighe);
         select = select.Replace("{DE}", Entity.TabellaDettaglioEvasione);

         DataDB db = DataDBFactory.DBCreate();
         return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(select, parameters);
      }

      protected virtual List<RecordNavigazioneDocumenti> LeggiLinkDocumentoCorrente(int idDoc)
      {
         DataParameters parameters = new DataParameters();

         //la precedenza passa dal documento all'evasione
         //PRECEDENZA e SUCCESSIVITA' non possono avere la stessa query, dato che i documenti navigabili sono diversi fra di loro
         //[t] e [r] hanno parte della query in comune             
         parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
         // ItemName is 'Trasferte' for type 72 and NULL for any other type; the other columns
         // match AggiungiDocumentoCorrente.
         string select =
         @"SELECT t.IdTrasferta As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento AS NumeroDocumento, t.DataDocumento AS DataDocumento, 
                                    td.Colore, td.Descrizione, 0 As LivelloLink,
                                    ItemName =  CASE td.TipoDocumento 
                                                    WHEN 72 THEN 'Trasferte'
                                                END
                           FROM {T} t
                           INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                           WHERE t.IdTrasferta = @IdDoc ";
         select = select.Replace("{T}", Entity.TabellaTeste);
         select = select.Replace("{R}", Entity.TabellaRighe);

         DataDB db = DataDBFactory.DBCreate();
         return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(select, parameters);
      }

      /// <summary>
      /// Copies each document key into a session temp table and joins it with the cost-centre
      /// entries. The CREATE, the INSERTs and the read run on one open connection. The # table
      /// lives only while its creating session is open, and other sessions cannot see it.
      /// </summary>
      protected override List<RecordNavigazioneDocumenti> LeggiMovimentiAnaliticiCdC(List<RecordNavigazioneDocumenti> documenti)
      {
         //leggi 
         string sqlTemp;

         DataDB db = DataDBFactory.DBCreate();
         db.Open();

         // All four columns default to 0. TipoDocumento is SMALLINT, so a type value outside the
         // SMALLINT range would make its INSERT fail.
         sqlTemp = "CREATE TABLE #MovimentiAnaliticiCdC (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Idriga INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
         db.ExecuteCommand(sqlTemp);

         // ToList takes a snapshot of the filtered input. Records with TipoDocumentoLink 20 are
         // not staged; all others are, and repeated keys become separate rows, so they repeat
         // their matches in the join.
         foreach (RecordNavigazioneDocumenti a in (from a in documenti where a.TipoDocumentoLink != 20 select a).ToList())
         {
            DataParameters parameters = new DataParameters();
            // Each record's link id, type, row id and level become one staged row; the read then
            // reports its matches one level deeper.
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, a.IdDocLink));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, a.TipoDocumentoLink));
            parameters.Add(new DataParameter("@Idriga", DataType.Int, a.IdRigaLink));
            parameters.Add(new DataParameter("@Livello", DataType.Int, a.LivelloLink));
            sqlTemp = "INSERT INTO #MovimentiAnaliticiCdC(IdDoc, TipoDocumento,IDRiga, Livello)" +
                                      " VALUES (@IdDoc, @TipoDocumento, @Idriga, @Livello)";
            // One INSERT round trip per staged record, all on the same open db.
            db.ExecuteCommand(sqlTemp, parameters); 
         }

         List<RecordNavigazioneDocumenti> retDoc = LeggiTesteMovimentiAnaliticiCdC(db);
         db.Close();

         return retDoc;
      }
       
      /// <summary>
      /// Same sequence as the cost-centre read, using its own # table. The connection stays open
      /// from CREATE to read so the table survives.
      /// </summary>
      protected override List<RecordNavigazioneDocumenti> LeggiMovimentiAnaliticiCommessa(List<RecordNavigazioneDocumenti> documenti)
      {
         //leggi 
         string sqlTemp;

         DataDB db = DataDBFactory.DBCreate();
         db.Open();

         sqlTemp = "CREATE TABLE #MovimentiAnaliticiCommessa (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Idriga INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
         db.ExecuteCommand(sqlTemp);
 
         // Same filter as the cost-centre staging: records whose TipoDocumentoLink is 20 are
         // skipped.
         foreach (RecordNavigazioneDocumenti a in (from a in documenti where a.TipoDocumentoLink != 20 select a).ToList())
         {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, a.IdDocLink));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, a.TipoDocumentoLink));
            parameters.Add(new DataParameter("@Idriga", DataType.Int, a.IdRigaLink));
            parameters.Add(new DataParameter("@Livello", DataType.Int, a.LivelloLink));
            sqlTemp = "INSERT INTO #MovimentiAnaliticiCommessa(IdDoc, TipoDocumento,IDRiga, Livello)" +
                                      " VALUES (@IdDoc, @TipoDocumento, @Idriga, @Livello)";
            db.ExecuteCommand(sqlTemp, parameters); 
         }

         List<RecordNavigazioneDocumenti> retDoc = LeggiTesteMovimentiAnaliticiCommessa(db);
         db.Close();

         return retDoc;
      }
      
      /// <summary>
      /// Selects cost-centre movement headers whose IdDoc and TipoDocumento name a timesheet. It
      /// joins them to that timesheet's hour rows on DataComp = Data, and to the staged keys on
      /// document, type and row id. A staged key therefore matches only through an hour row whose
      /// IdRiga equals its Idriga.
      /// </summary>
      protected override List<RecordNavigazioneDocumenti> LeggiTesteMovimentiAnaliticiCdC(DataDB db)
      {
         // Each result sits one level below its staged source: a key staged at Livello 1 comes
         // back with LivelloLink 2. ItemName is 'MovCdc' when t.TipoDocumento is 0 or 94 and
         // 'MovCdcCollegati' otherwise, each taking its 'Dettagli' form when ANADettaglio is 1.
         string select =
         @"SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdMovCDC As IdDocLink, 
                           TipoDocumentoLink = 41, 0 As IdRigaLink, NumeroDocumento = convert(varchar(16), t.NrReg), 
                               DataDocumento = CASE    
                                                  WHEN t.IdMovCDC IS NOT NULL THEN ISNULL(t.DataComp, t.DataReg)
                                               END,
                               td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                               ItemName =  CASE td.TipoDocumento 
                                                WHEN 41 THEN CASE WHEN t.TipoDocumento IN (0, 94) 
                                                      THEN  CASE t.ANADettaglio WHEN 1 THEN 'MovCdcDettagli' ELSE 'MovCdc' END
                                                      ELSE CASE t.ANADettaglio WHEN 1 THEN 'MovCdcCollegatiDettagli' ELSE'MovCdcCollegati' END 
                                                      END
                                            END
                               FROM ANAMovCDCTesta t
                               INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 41
                                inner join AnaMovCdcRighe r
	                                on t.IDMovCdc = r.IDMovCdc
                                inner join TSHTimesheetTeste ts
	                                on ts.TipoDocumento = t.TipoDocumento
	                                and ts.IdTimesheet = t.IdDoc
                                inner join TSHTimesheetRigheOre tr
	                                on tr.IdTimesheet = ts.IdTimesheet
	                                and t.DataComp = tr.Data
                               INNER JOIN #MovimentiAnaliticiCdC d ON t.IdDoc = d.IdDoc AND t.TipoDocumento = d.TipoDocumento and tr.idriga = d.idriga";

         // No parameters are bound because the keys come from the # table, which must already
         // exist on db's session when this runs.
         return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(select);
      }

      protected override List<RecordNavigazioneDocumenti> LeggiTesteMovimentiAnaliticiCommessa(DataDB db)
      {
         // Same joins and level + 1 rule as the cost-centre read, against the job movement tables
         // and #MovimentiAnaliticiCommessa, with type 42. ItemName is 'MovCommesse' when
         // t.TipoDocumento is 0, 20 or 94, or when it is 31 and some MAGMovTeste row of type 0 or
         // 93 has LinkMovimentoANACommesse equal to this movement; any other case gives
         // 'MovCommesseCollegati'.
         string select =
         @"SELECT IdDoc = d.IdDoc, TipoDocumento = d.TiPoDocumento, Livello = d.Livello, t.IdMovCommessa As IdDocLink, 
                           TipoDocumentoLink = 42, 0 As IdRigaLink, NumeroDocumento = convert(varchar(16), t.NrReg), 
                               DataDocumento = CASE    
                                                  WHEN t.IdMovCommessa IS NOT NULL THEN ISNULL(t.DataComp, t.DataReg)
                                               END,
                               td.Colore, td.Descrizione, d.Livello + 1 As LivelloLink,
                               ItemName =  CASE td.TipoDocumento 
                                                WHEN 42 THEN CASE WHEN t.TipoDocumento IN (0, 20, 94) 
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
                                inner join ANAMovCommessaRighe r
	                                on t.IdMovCommessa = r.IdMovCommessa
                                inner join TSHTimesheetTeste ts
	                                on ts.TipoDocumento = t.TipoDocumento
	                                and ts.IdTimesheet = t.IdDoc
                                inner join TSHTimesheetRigheOre tr
	                                on tr.IdTimesheet = ts.IdTimesheet
	                                and t.DataComp = tr.Data
                                INNER JOIN #MovimentiAnaliticiCommessa d ON t.IdDoc = d.IdDoc AND t.TipoDocumento = d.TipoDocumento and tr.idriga = d.idriga";

         // Needs a db whose session already holds a filled #MovimentiAnaliticiCommessa; with a
         // fresh connection the table name would not resolve.
         return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(select);
      }

      #endregion
   }
}
