/*
 * Builds and runs SQL against the selection table (Entity.TabellaSelezioni) when documents are
 * generated from packing lists. InserisciRigheMaster groups the selected rows into one master row
 * per future document, and LeggiRigheDaInserire reads the detail rows in a matching order with
 * break counters. Both queries change shape depending on the Entity settings: origin and
 * destination document types, IsFatturazione with AbilitaGestioneDestini, and
 * ConsideraNoteDocumento. The three break-criteria strings come from the caller and are spliced in
 * as raw SQL, so the insert column list, the select list and the group-by list have to line up
 * column for column.
 */
using System;
using System.Data;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Enum;

using Pellarex.Common;

namespace Pellarex.Vendite
{
	public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
	{
		/// <summary>
		/// Returns an error message only when both properties resolve as valid and differ in
		/// TipoValoreUnitario or CalcoliSuImponibile; otherwise it returns null.
		/// </summary>
		private MessageItem CheckCongruenzaProprietà(string proprietaOrigine, String proprietaDestinazione)
		{
			ProprietaDocumentoVendita propDocOrigine = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, proprietaOrigine);
			ProprietaDocumentoVendita propDocDestinazione = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, proprietaDestinazione);
						
			// If either property is not valid, no comparison is made and the method returns null,
			// so that case counts as congruent.
			if (propDocOrigine.IsValid && propDocDestinazione.IsValid)
			{
				if (propDocOrigine.TipoValoreUnitario != propDocDestinazione.TipoValoreUnitario ||
					propDocOrigine.CalcoliSuImponibile != propDocDestinazione.CalcoliSuImponibile)
				{
					return new MessageItem("La Proprietà di Destinazione {0} non è congruente con la proprietà di origine {1} ", -1, "ProprietaDestinazione", MessageType.Error, proprietaDestinazione, proprietaOrigine);
				}
			}

			return null;
		}

		/// <summary>
		/// Creates an empty link table with six int columns by running SELECT INTO against the
		/// temp-table placeholder.
		/// </summary>
		private TempTable CreaTemporaneoEvasioneDocumenti()
		{
			StringBuilder tempTable = new StringBuilder();

			tempTable.Append("SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDoc, CAST(0 As Int) AS IdRiga, CAST (0 As Int) As IdRigaElaborazione, ");
			tempTable.Append("CAST(0 As Int) As IdDocPacking, CAST(0 As Int) AS IdRigaPacking ");
			tempTable.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			// The always-false filter means only the column layout is copied and no row is
			// inserted.
			tempTable.Append("WHERE 0 = 1 ");

			return CreateTempTable<LinkChiusuraDocumenti>("TabelleLinkEvasioneDocumenti", tempTable.ToString());
		}

		/// <summary>
		/// On entry idDocRelationInfo holds the last id already used, and new master rows are
		/// numbered from it plus one. For example, entering with 10 and producing three groups
		/// gives ids 11, 12 and 13, and the ref comes back as 13.
		/// </summary>
		private void InserisciRigheMaster(string criteriRotturaInsertInto, string criteriRotturaSelect, string criteriRotturaGroupBy, string tempTableMaster, TipologiaDocumento tipoDocumentoDestinazione, ref int idDocRelationInfo)
		{
			StringBuilder querySelect = new StringBuilder();

			// Because && binds tighter than ||, the supplier column is used either for
			// ConfermaOrdineCliente combined with FatturaAcquistoDifferita, or for
			// ListaDelleCarrozzatureDiReso with any destination.
			if(Entity.TipoDocumentoOrigine == TipologiaDocumento.ConfermaOrdineCliente && Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAcquistoDifferita 
				|| Entity.TipoDocumentoOrigine == TipologiaDocumento.ListaDelleCarrozzatureDiReso)
			{
				querySelect.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, TipoDocumento, RagioneSocialeFornitore, NrProgressivoRiga, IdAnagraficaInput, ", tempTableMaster);
			}
			else
			{
				querySelect.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, TipoDocumento, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput, ", tempTableMaster);
			}
						
			// The criteria text is used as a format string with no arguments, so it must not
			// contain brace characters.
			querySelect.AppendFormat(criteriRotturaInsertInto);
			// The comma is added only when criteria are present, so an empty string leaves a valid
			// column list.
			if (!string.IsNullOrWhiteSpace(criteriRotturaInsertInto))
			{
				querySelect.Append(", ");
			}
			querySelect.Append("ClasseNumerazione, DataDocumentoInput, TotaleNrColli, TotalePesoNetto, TotalePesoLordo, TotaleCubaggio ");
						
			// This column must be matched by the CASE expression in the select list and by the one
			// in the group-by list further down.
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				querySelect.Append(", RotturaDocumento ");
			}

			querySelect.Append(") ");

			if (Entity.IsFatturazione && Entity.AbilitaGestioneDestini)
			{
				// Adding the incoming counter to ROW_NUMBER keeps ids unique across repeated calls
				// on the same master table. With destination management, the company name comes
				// from the reference registry row (alias A).
				querySelect.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY A.RagioneSociale) As Int) + {0} , TipoDocumento = {1}, A.RagioneSociale, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagrafica, ", idDocRelationInfo, (int)tipoDocumentoDestinazione);
			}
			else
			{
				querySelect.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSociale) As Int) + {0} , TipoDocumento = {1}, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagrafica, ", idDocRelationInfo, (int)tipoDocumentoDestinazione);
			}

			querySelect.AppendFormat(criteriRotturaSelect);
			if (!string.IsNullOrWhiteSpace(criteriRotturaSelect))
			{
				querySelect.Append(", ");
			}
			
			// Every master row starts with an empty numbering class and a 1900-01-01 document
			// date. The totals treat null colli, weights and volume as zero.
			querySelect.Append(" CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, ");
			querySelect.Append("SUM(IsNull(NrColli, 0)) As TotaleNrColli, SUM(IsNull(PesoNetto, 0)) As TotalePesoNetto, SUM(IsNull(PesoLordo, 0)) As TotalePesoLordo, SUM(IsNull(Cubaggio, 0)) As TotaleCubaggio ");
			
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				// Because of the left join, a customer with no STDAnagraficaClienti row gives a
				// NULL flag, which does not match WHEN 0 and falls to ELSE 0.
				querySelect.Append(", CASE STDAnagraficaClienti.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END AS RotturaDocumento ");
			}

			querySelect.Append("FROM " + Entity.TabellaSelezioni + " TS ");
		
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				querySelect.AppendFormat("LEFT JOIN STDAnagraficaClienti ON TS.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
			}
			if (Entity.IsFatturazione && Entity.AbilitaGestioneDestini)
			{
				querySelect.AppendFormat("LEFT JOIN STDAnagrafiche A ON TS.IdAnagraficaRiferimento = A.IdAnagrafica ");
			}
		
			if (Entity.ConsideraNoteDocumento)
			{
				// With document notes enabled, note rows (TipoRiga 3) are kept even when they have
				// no quantity left to process.
				querySelect.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
			}
			else
			{
				querySelect.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
			}
			
			if (Entity.IsFatturazione && Entity.AbilitaGestioneDestini)
			{
				querySelect.Append("GROUP BY TS.RagioneSociale, A.RagioneSociale, NrProgressivoRiga ");
			}
			else
			{
				querySelect.Append("GROUP BY TS.RagioneSociale, NrProgressivoRiga ");
			}

			if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
			{
				querySelect.Append(", ");
			}
			querySelect.Append(criteriRotturaGroupBy);
			
			//Se flaggaato fatture riepilogate flag si comporta come se ci fosse uno documento per riga
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				querySelect.Append(", CASE STDAnagraficaClienti.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END ");
			}
			
			if (Entity.IsFatturazione && Entity.AbilitaGestioneDestini)
			{
				querySelect.Append("ORDER BY TS.RagioneSociale, A.RagioneSociale ");
			}
			else
			{
				querySelect.Append("ORDER BY TS.RagioneSociale ");
			}
			// Executes the INSERT ... SELECT as a single command.
			DataDBFactory.DBCreate().ExecuteCommand(querySelect.ToString());
			
			// The counter is reread from the whole table, so it also covers rows that earlier
			// calls inserted.
			idDocRelationInfo = LeggiMaxIdDocRealationInfo(tempTableMaster);
		}

		/// <summary>
		/// Returns the highest IdDocRelationInfo in the given table, or 0 when the read returns no
		/// row.
		/// </summary>
		private int LeggiMaxIdDocRealationInfo(string tempTableMaster)
		{
			int result = 0;
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder selectSql = new StringBuilder();
			selectSql.AppendFormat("SELECT MAX(IdDocRelationInfo) AS MaxIdDocRealationInfo FROM {0} ", tempTableMaster);
			DataTable result_temp = new DataTable();
			
			db.ExecuteRead(result_temp, selectSql.ToString());
			if (result_temp.Rows.Count > 0)
			{
				result = result_temp.Rows[0].GetField<int>("MaxIdDocRealationInfo");
			}

			return result;
		}

		/// <summary>
		/// Returns one row per selected source line. OrdinamentoRottura numbers the break groups
		/// with DENSE_RANK, and Rottura numbers the lines inside each group. For example, lines A1
		/// and A2 in one group and B1 in the next get OrdinamentoRottura 1, 1, 2 and Rottura 1, 2,
		/// 1. Since NrProgressivoRiga is always followed by a comma, criteriRotturaGroupBy must be
		/// non-empty here.
		/// </summary>
		private DataTable LeggiRigheDaInserire(string criteriRotturaSelect, String criteriRotturaGroupBy,TipologiaDocumento tipoDocumentoDestinazione)
		{
			StringBuilder selectSql = new StringBuilder();
		
			//Ordinamento rotture
			selectSql.Clear();
			selectSql.Append("SELECT OrdinamentoRottura = CAST (DENSE_RANK() OVER (ORDER BY  ");
		
			selectSql.Append("NrProgressivoRiga, ");
			// In this call any {0} in the criteria is replaced with the selection table name.
			selectSql.AppendFormat(criteriRotturaGroupBy, Entity.TabellaSelezioni);
			
			//Se flaggaato fatture riepilogate flag si comporta come se ci fosse uno documento per riga
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				// This uses the same per-document split as the master rows, so ranks here match
				// the master grouping.
				selectSql.Append(", CASE A.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END ");
			}


			selectSql.Append(")As INT), NrProgressivoRiga, ");
			
			//rotture delle righe raggruppate per ragione sociale
			selectSql.Append("Rottura = CAST(ROW_NUMBER() OVER (PARTITION BY ");

			selectSql.Append("NrProgressivoRiga, ");
			selectSql.AppendFormat(criteriRotturaGroupBy);
			
			// The order inside each partition matches the final ORDER BY, so Rottura follows the
			// order in which the rows are returned.
			selectSql.Append("ORDER BY IdDoc, NrRiga, IdRiga ");
			selectSql.Append(")As INT), ");
			
			selectSql.Append("RotturaArticolo = 0, ");

			selectSql.Append(" CodUnMis, CodIva, ValoreUnitarioIvato, ");
			selectSql.Append("IdRigaElaborazione, IdDoc, IdRiga, NrRiga, NumeroDocumento, DataDocumento, NrColli, PesoNetto, PesoLordo, Cubaggio, ");
			selectSql.Append("ImballaggioAutomatico, CodClasse, CodBollettario, TS.IdAnagrafica, QtaEvadibile, Qta,TipoRiga, CodDivisa, Fixing, CodArt, ValoreUnitario ");

			// The CONAI columns are read only for these customer delivery-note families and for
			// ListaCaricoSpecializzato.
			if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.BolleAllaClienteINuovoCarico || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.BolleClienteInScaricoMerce || Entity.TipoDocumentoOrigine == TipologiaDocumento.ListaCaricoSpecializzato)
			{
				selectSql.Append(", TS.PercEsenzConai, ImportoContributoConaiTONEURO ");
			}

			selectSql.Append(", ImportoScontoRiga ");

			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				selectSql.Append(",NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti ");
			}

			//QtaNonFatturata serve per ricalcola le qta in caso di fatturazione parziale
			selectSql.Append(", QtaNonFatturata, TS.IdDocPacking, TS.IdRigaPacking ");
			selectSql.AppendFormat("FROM {0} TS ", Entity.TabellaSelezioni);

			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				selectSql.Append("LEFT JOIN STDAnagraficaClienti A ON TS.IdAnagrafica = A.IdAnagrafica ");
			}
					
			if (Entity.ConsideraNoteDocumento)
			{
				selectSql.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
			}
			else
			{
				selectSql.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
			}
			
			// The query has no aggregates. The GROUP BY repeats every plain selected column, which
			// makes identical rows collapse into one.
			selectSql.Append("GROUP BY RagioneSociale, NrProgressivoRiga, IdRigaElaborazione, IdDoc, IdRiga, NrRiga,  IdRigaElaborazione, IdDocPacking, IdRigaPacking ");

			if(!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
				selectSql.Append(", ");
			
			selectSql.AppendFormat(criteriRotturaGroupBy);
		
			//Se flaggaato fatture riepilogate flag si comporta come se ci fosse uno documento per riga
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				selectSql.Append(", CASE A.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END ");
			}
			
			selectSql.AppendFormat(", NumeroDocumento, DataDocumento, NrColli, PesoNetto, PesoLordo, Cubaggio, ImballaggioAutomatico, CodClasse, CodBollettario, TS.IdAnagrafica, QtaEvadibile, Qta, TipoRiga, CodDivisa, Fixing, CodArt, ValoreUnitario ");
			
			if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.BolleAllaClienteINuovoCarico || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.BolleClienteInScaricoMerce || Entity.TipoDocumentoOrigine == TipologiaDocumento.ListaCaricoSpecializzato)
			{
				selectSql.AppendFormat(", TS.PercEsenzConai, ImportoContributoConaiTONEURO ");
			}
			
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
			{
				// The invoice-only fields come from the customer registry (alias A) and from the
				// selection row, and they must also appear in the select list.
				selectSql.AppendFormat(", A.AccorpaArticoli, A.AccorpaServizi, TS.RigheAgenti, TS.IdMovCdcManuale, TS.IdMovComManuale, TS.IdMovCdcDettagliManuale, TS.DettagliManuali, TS.CodConto, CodIva, TS.PercEsenzConai, ImportoContributoConaiTONEURO, TS.IdListino, TS.IdListinoAcquisto, TS.IdAnagraficaFornitore ");
				selectSql.Append(",NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti, TS.TipoOrdine, CodCommessa, CodSottocommessa, TS.CodCDC, TS.CodSottoCDC, TS.SoggettoARitenutaAccontoAttivaRighe, TS.ServizioPrepagato ");
			}

			selectSql.AppendFormat(",TS.PercSconto1, TS.PercSconto2, TS.PercSconto3, TS.PercSconto4, TS.ScontoAValore, ImportoScontoRiga, CodUnMis , CodIva, ValoreUnitarioIvato, QtaNonFatturata ");
			
			// Rows are sorted by company name, then by break group, then by source line, so each
			// future document's lines arrive together.
			selectSql.Append("ORDER BY RagioneSociale, ");
			
			selectSql.Append(" OrdinamentoRottura, RotturaArticolo, ");
			
			selectSql.Append("TS.IdDoc, TS.NrRiga, TS.IdRiga ");

			DataTable dt = new DataTable();

			DataDBFactory.DBCreate().ExecuteRead(dt, selectSql.ToString());

			return dt;
		}

		/// <summary>
		/// Sets IdAnagraficaSimulazione to the registry id whose company name sorts first in the
		/// table. If the table is empty, the previous value stays. In both cases the value is then
		/// added to mResult.Data.
		/// </summary>
		private void ImpostaPrimoIdAnagrafica(string tableName)
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder selectSql = new StringBuilder();
			
			selectSql.AppendFormat("SELECT TOP 1 IdAnagrafica FROM {0} ORDER BY RagioneSociale", tableName);

			DataTable result_temp = new DataTable();
			
			db.ExecuteRead(result_temp, selectSql.ToString());
			if (result_temp.Rows.Count > 0)
			{
				Entity.IdAnagraficaSimulazione = result_temp.Rows[0].GetField<int>("IdAnagrafica");
			}

			mResult.Data.Add("IdAnagraficaSimulazione", Entity.IdAnagraficaSimulazione);
		}
	}
}
