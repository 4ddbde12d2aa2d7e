/*
 * Extends the operational-document navigation read for purchase documents. EseguiLettura starts
 * from the base list of linked records. For each checked filter whose module is licensed, it
 * appends cross-area links: client orders, sales offers, supplier-issued DDTs and analytic
 * movements. Each SQL reader opens its own connection, stages the relevant linked ids in a session
 * temp table and runs its final query on that same connection. LeggiPrimeNote and LeggiScadenze
 * pass the open connection to the base readers and drop their staging table only after those
 * readers return.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Navigazione Doc.
	/// </summary>
	public abstract class DocumentoAcquistoNavigazioneDocEngine:Pellarex.Operativi.DocumentoOperativoNavigazioneDocEngine
	{
		protected DocumentoAcquistoNavigazioneDocEngine(string itemName ) : base(itemName)
		        {
		        }
		
		/// <summary>
		/// Order matters: each block passes the growing result list to its reader, so later readers
		/// also see records appended by earlier blocks. The returned list holds the base records
		/// first, then the additions block by block.
		/// </summary>
		protected override List<RecordNavigazioneDocumenti> EseguiLettura()
		{
			List<RecordNavigazioneDocumenti> result = base.EseguiLettura();

			// Filters are matched by exact Text, and the FirstOrDefault result is dereferenced
			// directly, so a filter with this text must exist in Entity.Filtri. The block runs
			// only when that filter is checked and the OrdiniCliente module is licensed.
			if(Entity.Filtri.Where(a => a.Text == "Ordini Cliente").FirstOrDefault().IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente))
			{
				result.AddRange(LeggiOrdiniClienteCrossArea(result));

				if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
				{
					// Only for DDTs received from a client, a second lookup starts from this
					// document itself, using its type and IdDoc at level 1, rather than from the
					// collected links.
					result.AddRange(LeggiOrdiniClienteCrossAreaDaDDTRicevutoDaCliente((int)Entity.TipoDocumento, Entity.IdDoc, 1));
				}
			}

			if(Entity.Filtri.Where(a => a.Text == "Offerta Vendita").FirstOrDefault().IsChecked  && LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
			{
				// This call receives result after the client-order additions above, so it also
				// sees those records.
				result.AddRange(LeggiOffertaVenditaCrossArea(result));
			}

			if(Entity.Filtri.Where(a => a.Text == "DDT Eme. Forn. Ciclo Incrociato").FirstOrDefault().IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
			{
				result.AddRange(LeggiDDTEmeFornitoreCrossArea(result));
			}

            // Unlike the blocks above, this filter is taken by position, so Entity.Filtri needs at
            // least four entries. Commessa and cost-centre movements are then read in turn from
            // the same growing list.
            if (Entity.Filtri[3].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                result.AddRange(this.LeggiMovimentiAnaliticiCommessa(result));
                result.AddRange(this.LeggiMovimentiAnaliticiCdC(result));
            }
            
            return result;
		}

		/// <summary>
		/// Finds supplier-issued DDTs (type 7) whose fulfilment lines point to a supplier order
		/// already in documenti, and returns them one level deeper. Example: an order reached at
		/// LivelloLink 2 is staged with Livello 2, and each DDT found for it comes back with
		/// Livello 2 and LivelloLink 3.
		/// </summary>
		protected virtual List<RecordNavigazioneDocumenti> LeggiDDTEmeFornitoreCrossArea(List<RecordNavigazioneDocumenti> documenti)
		{			
			var strSql = string.Empty;
			DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
			db.Open();
			
			// Creo una tabella di appoggio
			strSql = "CREATE TABLE #DDTEmeFornCrossArea (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
			// The # table lives only as long as this connection, so the inserts and the final
			// select must run on this same db before Close.
			db.ExecuteCommand(strSql);

			// Only links to supplier orders are staged; when there are none, the temp table stays
			// empty and the final select returns an empty list.
			foreach(RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineAFornitore).ToList())
			{
				DataParameters Parameters = new DataParameters();
				Parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
				Parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
				Parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

				// Copies the order's fulfilment links from the PAS tables, skipping rows with
				// TipoRiga 3. IdDoc is the order id from the parameter, and TipoDocumento comes
				// from the header row, which the WHERE pins to the order's type.
				strSql = "INSERT INTO #DDTEmeFornCrossArea(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) \r\n                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    \r\n                                        FROM PASDocTeste t\r\n                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc\r\n                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    \r\n                                        WHERE t.TipoDocumento = @TipoDocumento                   \r\n                                              AND t.IdDoc = @IdDoc                    \r\n                                              AND r.TipoRiga <> 3";

				db.ExecuteCommand(strSql, Parameters);
			}


			// Joins ATT fulfilment lines back to the staged orders on id and type, so each row
			// links a staged order (IdDoc, TipoDocumento, Livello) to a type-7 DDT. DISTINCT
			// collapses duplicates when an order has several staged rows, and the WHERE guarantees
			// that the CASE always yields an ItemName.
			strSql = "SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS  IdRigaLink, o.Livello + 1 AS LivelloLink,\r\n                                        IdDoc = o.IdDoc, TipoDocumento = o.TipoDocumento, Livello = o.Livello, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,\r\n                                        ItemName =  CASE td.TipoDocumento \r\n                                                WHEN 7 THEN 'DdtEmessiAFornitore'                                                 \r\n                                            END\r\n                                        FROM ATTDocTeste t\r\n                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc\r\n                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga \r\n                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento\r\n                                        INNER JOIN #DDTEmeFornCrossArea o ON ra.IdDocumentoLink = o.IdDoc AND ra.TipoDocumentoLink = o.TipoDocumento\r\n                                        WHERE t.TipoDocumento = 7";
			
			List<RecordNavigazioneDocumenti> documentiTemp = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(strSql);
			db.Close();

			return documentiTemp;
		}
		
		protected new DocumentoAcquistoNavigazioneDocEntity Entity
		{
			get
			{
				return (DocumentoAcquistoNavigazioneDocEntity)this.mEntity;
			}
		}

		/// <summary>
		/// Stages the accounting documents (Fattura, PrecFattura, NotaAccredito, PrecNotaAccredito)
		/// in #DocumentiContabili, keyed by their link id, type and level. LeggiTestePrimeNote
		/// then reads that table through the same connection.
		/// </summary>
		protected override List<RecordNavigazioneDocumenti>  LeggiPrimeNote(List<RecordNavigazioneDocumenti> documenti)
		{
			var strSql = string.Empty;
			DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
			db.Open();
			strSql = "CREATE TABLE #DocumentiContabili (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
			db.ExecuteCommand(strSql);		
			
			// Rows are inserted as they come, without DISTINCT, so a document listed twice in
			// documenti is staged twice. The stored Livello is the link's level, not the record's
			// own level.
			foreach(RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaRicevuta || a.TipoDocumentoLink == (int)TipologiaDocumento.PrecFattura || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoRicevuta || a.TipoDocumentoLink == (int)TipologiaDocumento.PrecNotaAccredito).ToList())
			{
				DataParameters Parameters = new DataParameters();
				Parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
				Parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
				Parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));
				strSql = "INSERT INTO #DocumentiContabili(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
				db.ExecuteCommand(strSql, Parameters);
			}
			
			// The db passed here must be the one that created #DocumentiContabili, or the table
			// does not exist for it.
			var primeNote = LeggiTestePrimeNote(db);
			
			// Dropped only after LeggiTestePrimeNote has returned, because that method reads the
			// table on this connection.
			db.ExecuteCommand("DROP TABLE #DocumentiContabili");
			db.Close();
			
			return primeNote;
		}

		/// <summary>
		/// Same staging as LeggiPrimeNote but in a separate table, #DocumentiContabiliScadenze.
		/// The type list also includes RicevutaFiscale and NotaCredito.
		/// </summary>
		protected override List<RecordNavigazioneDocumenti>  LeggiScadenze(List<RecordNavigazioneDocumenti> documenti)
		{
			var strSql = string.Empty;
			DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
			db.Open();
			strSql = "CREATE TABLE #DocumentiContabiliScadenze (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
			db.ExecuteCommand(strSql);		
			
			// Only links whose TipoDocumentoLink is one of the listed types are staged; when there
			// are none, LeggiDatiScadenze runs against an empty table.
			foreach(RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.FatturaRicevuta || a.TipoDocumentoLink == (int)TipologiaDocumento.PrecFattura || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoRicevuta || a.TipoDocumentoLink == (int)TipologiaDocumento.PrecNotaAccredito || a.TipoDocumentoLink == (int)TipologiaDocumento.RicevutaFiscale || a.TipoDocumentoLink == (int)TipologiaDocumento.NotaDiCreditoRicevuta).ToList())
			{
				DataParameters Parameters = new DataParameters();
				Parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
				Parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
				Parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));
				strSql = "INSERT INTO #DocumentiContabiliScadenze(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
				db.ExecuteCommand(strSql, Parameters);
			}
			
			// Receives this same connection so that it can see #DocumentiContabiliScadenze; the
			// table is dropped only after this call returns.
			var primeNote = LeggiDatiScadenze(db);
			
			db.ExecuteCommand("DROP TABLE #DocumentiContabiliScadenze");
			db.Close();
			
			return primeNote;
		}
		
	}
}
